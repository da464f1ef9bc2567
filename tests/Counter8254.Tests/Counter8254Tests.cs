using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Counter8254.CYNOTEC;
using PELRERIO.Devices.Boards;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Counter8254.Tests
{
  public class Counter8254Tests
  {
    static readonly string Dir = Path.GetDirectoryName(typeof(Counter8254Tests).Assembly.Location);

    static Counter8254Tests()
    {
      // The simulated device of these tests: its own population and state file.
      Environment.SetEnvironmentVariable("ADQSIM_CONFIG", Path.Combine(Dir, "adqsim.conf"));
      Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Dir, "Counter8254.Tests.state"));
    }

    /// <summary>Runs the body on a thread of its own as the program's UI thread, with the form shown.</summary>
    static void WithForm(Action<FormMain> body)
    {
      Exception error = null;
      var t = new Thread(() =>
      {
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        try
        {
          using (var form = new FormMain())
          {
            form.Show();
            Pump(() => Field<ComboBox>(form, "coBoxCounters").SelectedIndex >= 0, 3);
            try { body(form); } finally { form.Close(); }
          }
        }
        catch (Exception e) { error = e; }
      });
      t.SetApartmentState(ApartmentState.STA);
      t.Start();
      t.Join();
      if (error != null) throw new Exception("UI thread: " + error.Message, error);
    }

    static void Pump(Func<bool> until, double seconds)
    {
      var sw = Stopwatch.StartNew();
      while (!until() && sw.Elapsed.TotalSeconds < seconds) { Application.DoEvents(); Thread.Sleep(10); }
    }

    static T Field<T>(object o, string name) =>
      (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    static void Click(FormMain form, string button) => Field<Button>(form, button).PerformClick();
    static string Value(FormMain form, int counter) => Field<TextBox>(form, "txtBoxCtrValue" + counter).Text;
    static string Info(FormMain form) => Field<TextBox>(form, "textBoxInfo").Text;

    [Fact]
    public void Locator_GroupsConsecutive8254CountersInThrees()
    {
      var groups = new List<Counter8254Modules>();
      var info = new List<string>();
      var locator = new ModuleLocator(groups, AdqConstants.ADQ_MODULE_TYPE_CNTR, (s, e) => info.Add(e.InfoText));
      locator.InitModuleLocator();
      locator.CloseAdqDriver();
      // Board 0: four counters, a DI, a count-down counter (not an 8254: ends the board's scan), a counter.
      Assert.Equal(new[]
      {
        "ADQ-T1, Board 0, Counter module 0, 1, 2",
        "ADQ-T1, Board 0, Counter module 3",
        "ADQ-T2, Board 1, Counter module 0",
      }, groups.Select(g => g.ToString()));
      Assert.Contains("Board 0, Module 5, counter type is not supported by this program.", info);
      Assert.Equal(65535u, groups[0].GetCounter(1).CounterMaxValue);
    }

    [Fact]
    public void ConfigureThenRead_ShowsTheCountBelowTheStartValue()
    {
      WithForm(form =>
      {
        Field<ComboBox>(form, "coBoxCntrStartValue0").Text = "5000";
        Click(form, "btnSetConfig0");
        Assert.Contains("Configure module 0, Counter mode: Mode 0", Info(form));
        Pump(() => false, 0.1);
        Click(form, "btnRead0");
        Assert.InRange(uint.Parse(Value(form, 0)), 1u, 4999u);
        Assert.Contains("Read single value from module 0", Info(form));
      });
    }

    [Fact]
    public void ReadInInterval_ValueChangesUntilStop()
    {
      WithForm(form =>
      {
        Click(form, "btnReadInInterval0");
        Assert.True(Field<System.Windows.Forms.Timer>(form, "timer0").Enabled);
        Pump(() => false, 0.4);
        string first = Value(form, 0);
        Pump(() => false, 0.4);
        Assert.NotEqual(first, Value(form, 0));

        Click(form, "btnStop0");
        Assert.False(Field<System.Windows.Forms.Timer>(form, "timer0").Enabled);
        Assert.Contains("Stop interval reading from module 0", Info(form));
        string stopped = Value(form, 0);
        Pump(() => false, 0.4);
        Assert.Equal(stopped, Value(form, 0));
      });
    }

    [Fact]
    public void Reset_LeavesTheCounterUnconfigured()
    {
      WithForm(form =>
      {
        Click(form, "btnSetConfig2");
        Click(form, "btnReset2");
        Assert.Contains("Reset module 2", Info(form));
        Click(form, "btnRead2");
        Assert.StartsWith("Error", Value(form, 2));
      });
    }

    [Fact]
    public void ReadInInterval_StopsOnACriticalError()
    {
      WithForm(form =>
      {
        Click(form, "btnReadInInterval1");
        Pump(() => false, 0.3);
        // The counter loses its configuration behind the program's back: the next read fails.
        Assert.Equal(0u, AdqDriver.adqResetModule(0, 1));
        Pump(() => !Field<System.Windows.Forms.Timer>(form, "timer1").Enabled, 2);
        Assert.False(Field<System.Windows.Forms.Timer>(form, "timer1").Enabled);
        Assert.Contains("Error on counter module 1, Error 0x40020024", Info(form));
        Assert.True(Field<Button>(form, "btnReadInInterval1").Enabled);
      });
    }
  }
}
