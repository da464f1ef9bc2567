using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using PELRERIO.Devices.Boards;
using ReadBuffer.CYNOTEC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReadBuffer.Tests
{
  /// <summary>The simulated device of these tests: its own population and state file.</summary>
  static class Sim
  {
    public static readonly string Dir = Path.GetDirectoryName(typeof(Sim).Assembly.Location);

    static Sim()
    {
      Environment.SetEnvironmentVariable("ADQSIM_CONFIG", Path.Combine(Dir, "adqsim.conf"));
      Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Dir, "ReadBuffer.Tests.state"));
    }

    public static void Init() { }

    static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();

    /// <summary>
    /// Runs a WinForms test body on the one UI thread of these tests (Mono posts the
    /// BackgroundWorker's completion to the thread that made the first control).
    /// </summary>
    public static void OnUiThread(Action body)
    {
      lock (UiWork)
      {
        if (UiThread == null)
        {
          UiThread = new Thread(() =>
          {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            foreach (Action work in UiWork.GetConsumingEnumerable()) work();
          }) { IsBackground = true };
          UiThread.SetApartmentState(ApartmentState.STA);
          UiThread.Start();
        }
      }
      Exception error = null;
      using (var done = new ManualResetEventSlim())
      {
        UiWork.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
        done.Wait();
      }
      if (error != null) throw new Exception("UI thread: " + error.Message, error);
    }

    static Thread UiThread;

    public static void Pump(Func<bool> until, double seconds)
    {
      var sw = Stopwatch.StartNew();
      while (!until() && sw.Elapsed.TotalSeconds < seconds) { Application.DoEvents(); Thread.Sleep(10); }
    }

    public static T Field<T>(object o, string name) =>
      (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    public static object Call(object o, string name, params object[] args) =>
      o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
  }

  public class ModuleTests : IDisposable
  {
    readonly List<IInputModule> _modules = new List<IInputModule>();
    readonly List<string> _info = new List<string>();
    readonly ModuleLocator _locator;

    public ModuleTests()
    {
      Sim.Init();
      _locator = new ModuleLocator(_modules, new List<uint> { 0x30000, 0x30002, 0x30005, 0x30003 }, (s, e) => _info.Add(e.InfoText));
      _locator.FindInputModules();
    }

    public void Dispose() => _locator.CloseAdqDriver();

    T Module<T>(uint board, uint module) where T : class, IInputModule =>
      _modules.Single(m => m.BoardIndex == board && m.ModuleIndex == module) as T;

    static void Read(IInputModule m, double frequency, uint n)
    {
      m.DesiredSampleFrequency = frequency;
      m.NumberOfValues = n;
      m.ValidateConfigurationValues();
      m.InitValueBuffer();
      m.AdqError = 0;
      m.ReadValuesFromModule();
    }

    [Fact]
    public void Locator_ListsOnlyClockedInputModulesAnd8254Counters()
    {
      // Board 0: DI, DIO, counter, AI (the DO is no input); board 1: an unclocked DIO and a
      // count-down counter, both left out.
      Assert.Equal(new[] { "0.0", "0.2", "0.3", "0.4" }, _modules.Select(m => $"{m.BoardIndex}.{m.ModuleIndex}"));
      Assert.IsType<DigitalInputModule>(_modules[0]);
      Assert.IsType<CounterModule>(_modules[2]);
      Assert.IsType<AnalogInputModule>(_modules[3]);
      Assert.Contains("Board 1, CYNOTEC ADQ-T2 USB, Module 1 counter type not supported by this program.", _info);
    }

    [Fact]
    public void DigitalBuffer_ReadsTheInputBitsForNValuesOverFrequency()
    {
      // The simulated DI port reads back what the board's DO port drives.
      Assert.Equal(0u, AdqDriver.adqWriteSingle(0, 1, 0xA5C3));
      var di = Module<DigitalInputModule>(0, 0);
      Assert.Equal(0u, di.ConfigureModule());
      var sw = Stopwatch.StartNew();
      Read(di, 100, 20);
      Assert.Equal(0u, di.AdqError);
      Assert.True(sw.Elapsed.TotalSeconds >= 0.18, "the read takes n / frequency");
      Assert.Equal(20u, di.NumberOfValuesRead);
      Assert.All(di.Values, v => Assert.Equal(0xA5C3u, v));
    }

    [Fact]
    public void DigitalInOut_ConfigureSetsTheDirectionToInput()
    {
      Assert.Equal(0u, AdqDriver.adqDIOSetDirection(0, 2, 0x40001));
      Assert.Equal(0u, Module<DigitalInputModule>(0, 2).ConfigureModule());
      Assert.Equal(0u, AdqDriver.adqDIOGetDirection(0, 2, out uint direction));
      Assert.Equal(0x40000u, direction);
    }

    [Fact]
    public void AnalogBuffer_ReadsCodesOfTheChosenChannelWithinItsRange()
    {
      var ai = Module<AnalogInputModule>(0, 4);
      Assert.Equal(0u, ai.ConfigureModule(2, 0));
      Read(ai, 1000, 100);
      Assert.Equal(0u, ai.AdqError);
      Assert.Equal(100u, ai.NumberOfValuesRead);
      Assert.Equal(2u, ai.SelectedChannelIndex);
      Assert.All(ai.Values, v => Assert.InRange(v, 0u, 65535u));
      Assert.True(ai.Values.Max() - ai.Values.Min() > 10000, "a waveform, not a constant");
    }

    [Fact]
    public void CounterBuffer_ReadsTheCountDownFromTheStartValue()
    {
      var cntr = Module<CounterModule>(0, 3);
      Assert.Equal(0u, cntr.ConfigureModule(0, 2, 5000));
      Read(cntr, 20, 10);
      Assert.Equal(0u, cntr.AdqError);
      Assert.Equal(10u, cntr.NumberOfValuesRead);
      Assert.True(cntr.Values[0] <= 5000);
      for (int i = 1; i < 10; i++) Assert.True(cntr.Values[i] < cntr.Values[i - 1], "counts down with time");
    }

    [Fact]
    public void Reset_EndsTheModulesConfiguration()
    {
      var ai = Module<AnalogInputModule>(0, 4);
      ai.ModuleInfoTextChanged += (s, e) => _info.Add(e.InfoText);
      Assert.Equal(0u, ai.ConfigureModule(0, 0));
      ai.DesiredSampleFrequency = 1000;
      Assert.Equal(0u, ai.Reset());
      Assert.Contains("Reset Board 0, Module 4", _info);
      ai.InitValueBuffer();
      ai.ReadValuesFromModule();
      Assert.Equal(AdqErrors.ADQ_ERROR_TYPE_ERROR | AdqErrors.ADQ_ERROR_PARAMETER_2 | AdqErrors.ADQ_ERROR_FREQUENCY_NOT_SET, ai.AdqError);
    }
  }

  public class FormTests
  {
    public FormTests() { Sim.Init(); }

    static void StartRead(FormMain form, int module, string frequency, string values)
    {
      Sim.Field<ComboBox>(form, "coBoxModules").SelectedIndex = module;
      Sim.Field<TextBox>(form, "textBoxSampleFrequency").Text = frequency;
      Sim.Field<ComboBox>(form, "coBoxNumOfValues").Text = values;
      Sim.Field<Button>(form, "btnStartStop").PerformClick();
      Assert.True(Sim.Field<bool>(form, "_isModuleBusy"), Sim.Field<TextBox>(form, "textBoxInfo").Text);
    }

    [Fact]
    public void Form_ReadsAnAnalogBufferIntoTheChartAndSavesItAsImage()
    {
      string png = Path.Combine(Sim.Dir, "chart.png"), empty = Path.Combine(Sim.Dir, "empty.png"), gif = Path.Combine(Sim.Dir, "chart.gif");
      Sim.OnUiThread(() =>
      {
        using (var form = new FormMain())
        {
          form.Show();
          Sim.Pump(() => false, 0.3);
          StartRead(form, 3, "200", "100");
          Sim.Pump(() => !Sim.Field<bool>(form, "_isModuleBusy"), 5);
          var chart = Sim.Field<Chart>(form, "chart1");
          Assert.Equal(100, chart.Series[0].Points.Count);

          var dialog = Sim.Field<SaveFileDialog>(form, "saveFileDialog1");
          Action<string, int> save = (file, filterIndex) =>
          {
            dialog.FileName = file;
            dialog.FilterIndex = filterIndex;
            Sim.Call(form, "SaveFileDialog1_FileOk", dialog, new CancelEventArgs());
          };
          save(png, 1);
          save(gif, 2);
          Sim.Field<Button>(form, "btnClear").PerformClick();
          save(empty, 1);
          form.Close();
        }
      });
      // The curve is what the picture with the values has and the cleared chart has not.
      using (var withValues = new Bitmap(png))
      using (var cleared = new Bitmap(empty))
      {
        int differing = 0;
        for (int y = 0; y < withValues.Height; y++)
          for (int x = 0; x < withValues.Width; x++)
            if (withValues.GetPixel(x, y) != cleared.GetPixel(x, y)) differing++;
        Assert.True(differing > 1000, $"curve pixels: {differing}");
      }
      Assert.Equal("GIF8", new string(File.ReadAllBytes(gif).Take(4).Select(b => (char)b).ToArray()));
    }

    [Fact]
    public void Form_StopEndsALongRead()
    {
      Sim.OnUiThread(() =>
      {
        using (var form = new FormMain())
        {
          form.Show();
          Sim.Pump(() => false, 0.3);
          StartRead(form, 2, "2", "100");   // the counter, 50 s
          Sim.Pump(() => false, 1.2);
          var sw = Stopwatch.StartNew();
          Sim.Field<Button>(form, "btnStartStop").PerformClick();
          Sim.Pump(() => !Sim.Field<bool>(form, "_isModuleBusy"), 5);
          Assert.False(Sim.Field<bool>(form, "_isModuleBusy"), Sim.Field<TextBox>(form, "textBoxInfo").Text);
          Assert.True(sw.Elapsed.TotalSeconds < 2);
          int shown = Sim.Field<Chart>(form, "chart1").Series[0].Points.Count;
          Assert.InRange(shown, 1, 99);
          form.Close();
        }
      });
    }
  }
}
