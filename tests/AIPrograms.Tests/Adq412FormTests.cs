using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AIReadContinuous;
using Xunit;

namespace AIPrograms.Tests
{
    /// <summary>003 AIReadContinuous with the ADQ-412: its range toggle buttons and autorange, driven
    /// through the program's form on a UI thread of their own.</summary>
    public class Adq412FormTests
    {
        public Adq412FormTests() => Sim.Init();

        // Mono's Windows Forms serves the forms of one thread only well: every form test runs on this one.
        private static readonly BlockingCollection<Action> _uiWork = new BlockingCollection<Action>();

        static Adq412FormTests()
        {
            var thread = new Thread(() => { foreach (var work in _uiWork.GetConsumingEnumerable()) work(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private static void RunOnUiThread(Action<FormMain> test)
        {
            Exception failure = null;
            var done = new ManualResetEventSlim();
            _uiWork.Add(() =>
            {
                var form = new FormMain();
                try
                {
                    form.Show();
                    Pump(() => false, 300);
                    var modules = Find<ComboBox>(form, "coBoxModules");
                    // A start edge checked on the first module (ADQ-SIM-1), then the ADQ-412, which has no hardware trigger.
                    Find<CheckBox>(form, "chkBoxTriggerStartRisingEdge0").Checked = true;
                    modules.SelectedIndex = modules.Items.Cast<string>().ToList().FindIndex(s => s.StartsWith("ADQ-412"));
                    Pump(() => false, 100);
                    test(form);
                }
                catch (Exception ex) { failure = ex; }
                finally { form.Close(); form.Dispose(); Pump(() => false, 100); done.Set(); }
            });
            done.Wait();
            if (failure != null) throw new Xunit.Sdk.XunitException(failure.ToString());
        }

        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        private static bool Pump(Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                if (done()) return true;
                Thread.Sleep(20);
            }
            return done();
        }

        [Fact]
        public void ToggleButton_SwitchesTheChannelsHardwareRangeBetween50AAnd25mA()
        {
            RunOnUiThread(form =>
            {
                var toggle = Find<Button>(form, "btnToggleRangeCh1");
                var channels = Find<ListView>(form, "lvChannelList");
                Assert.True(toggle.Enabled);
                // Selecting the module puts channel 1 in the 25 mA range; the toggle starts here from 50 A.
                var module = (AIReadContinuous.CYNOTEC.AnalogInputModule)typeof(FormMain)
                    .GetField("_selectedAiModule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                module.SetRange(1, 0);

                toggle.PerformClick();
                Assert.Equal("ch1 : 25 mA", toggle.Text);
                Assert.Equal("1: -25mA...25mA", channels.Items["Channel 1"].SubItems[1].Text);

                toggle.PerformClick();   // reads the hardware range back: 25 mA, so it switches to 50 A
                Assert.Equal("ch1 : 50 A", toggle.Text);
                Assert.Equal("0: -50A...50A", channels.Items["Channel 1"].SubItems[1].Text);
            });
        }

        [Fact]
        public void RangeCheck_ReadsTheHardwareChannelOfEachFramePosition()
        {
            RunOnUiThread(form =>
            {
                var module = (AIReadContinuous.CYNOTEC.AnalogInputModule)typeof(FormMain)
                    .GetField("_selectedAiModule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                var start = Find<Button>(form, "btnStartStop");
                Find<ListView>(form, "lvChannelList").Items["Channel 0"].Checked = false;   // channel 1 alone, at frame position 0
                module.SetRange(0, 1);
                module.SetRange(1, 0);

                start.PerformClick();
                bool measured = Pump(() => module.ValueRangeDown[1] != 0, 3000);
                start.PerformClick();
                Assert.True(Pump(() => start.Text == "Start", 3000), "stop ends the acquisition");

                Assert.True(measured, "channel 1's 15 mA is averaged for its range check");
                Assert.Equal(0, module.ValueRangeDown[0]);
            });
        }

        [Fact]
        public void Autorange_SwitchesBothChannelsToThe25mARangeForSmallCurrents()
        {
            RunOnUiThread(form =>
            {
                var start = Find<Button>(form, "btnStartStop");
                var ch0 = Find<Button>(form, "btnToggleRangeCh0");
                var ch1 = Find<Button>(form, "btnToggleRangeCh1");
                Find<CheckBox>(form, "cbAutoRange").Checked = true;

                start.PerformClick();
                Assert.Equal("ch0 : 50 A", ch0.Text);
                Assert.Equal("ch1 : 50 A", ch1.Text);

                bool switched = Pump(() => ch0.Text == "ch0 : 25 mA" && ch1.Text == "ch1 : 25 mA", 8000);
                var frames = Find<TextBox>(form, "textBoxFramesAcquired").Text;
                start.PerformClick();
                Assert.True(Pump(() => start.Text == "Start", 3000), "stop ends the acquisition");

                Assert.True(switched, $"autorange switched to 25 mA: {ch0.Text}, {ch1.Text} after {frames} frames");
                var channels = Find<ListView>(form, "lvChannelList");
                Assert.Equal("1: -25mA...25mA", channels.Items["Channel 0"].SubItems[1].Text);
            });
        }
    }
}
