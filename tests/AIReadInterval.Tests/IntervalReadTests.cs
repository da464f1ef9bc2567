using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AIReadInterval.CYNOTEC;
using AIReadInterval.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AIReadInterval.Tests
{
    /// <summary>
    /// Interval reading through 004's own classes on the simulated device: its AI channel 3 carries a
    /// 20 Hz sine of 0.8 x half range plus a 7th harmonic of 0.05 x half range (stubs/adqsim.conf).
    /// </summary>
    public class IntervalReadTests
    {
        private const double SineHz = 20, Amplitude = 8, Harmonic = 0.5;   // range -10..10 V

        static IntervalReadTests()
        {
            Environment.SetEnvironmentVariable("ADQSIM_STATE", Path.Combine(Path.GetTempPath(), "AIReadInterval.Tests.adqsim.state"));
        }

        private static void WithOneInterval(double scuGain, Action<AnalogInputModule, SignalUtility> check)
        {
            var modules = new List<AnalogInputModule>();
            var locator = new ModuleLocator(modules, null);
            locator.FindModules();
            try
            {
                AnalogInputModule module = modules[0];
                module.ChannelSettings.Add(new ChannelSetting(3, module.DefaultRange));
                module.UpdateChannelList();
                module.NumberOfFrames = 4096;
                module.DesiredSampleFrequency = 4000;
                module.ConfigureModule();
                module.Starting = true;
                module.ReadValuesFromModule(false, scuGain);
                Assert.Equal(0u, module.AdqError);
                Assert.Equal(4096u, module.NumberOfFramesRead);

                var signalUtility = new SignalUtility();
                signalUtility.InitFftSettings(module, 2048, SineHz, new StringValueItem<uint>("Hann", 1), 0.5, 1, 0);
                signalUtility.CalculateSignalValues();
                check(module, signalUtility);
            }
            finally
            {
                locator.CloseAdqDriver();
            }
        }

        [Fact]
        public void ReadsAnIntervalAndComputesItsSignalValues()
        {
            double rms = Math.Sqrt((Amplitude * Amplitude + Harmonic * Harmonic) / 2);
            WithOneInterval(1.0, (module, values) =>
            {
                Assert.Equal(SineHz, values.MainFrequencies[0], 1);
                Assert.Equal(SineHz, values.MainFrequenciesCoherent[0], 1);
                Assert.InRange(values.RmsValues[0], rms * 0.99, rms * 1.01);
                Assert.InRange(values.RmsValuesSpectrum[0], rms * 0.99, rms * 1.01);
                Assert.InRange(values.ThdValues[0], 0.06, 0.065);
                Assert.InRange(values.MaxValues[0] - values.MinValues[0], 16, 17.2);
                Assert.True(values.FrequencySpectrumsDBU[0].Max() > 10);   // 5.66 V RMS = +17.3 dBu
            });
        }

        [Fact]
        public void AppliesTheScuGainToThePhysicalValues()
        {
            WithOneInterval(2.0, (module, values) =>
            {
                AnalogRange range = module.ChannelSettings[0].Range;
                for (int i = 0; i < 10; i++)
                {
                    Assert.Equal(range.DigitalToPhysical(module.Frames[i]) / 2.0, module.PhysicalFrames[i], 9);
                }
            });
        }

        [Fact]
        public void NoSwitchBackOnAModuleWithoutHardwareRangesReportsTheDriversError()
        {
            WithOneInterval(1.0, (module, values) =>
            {
                module.ReadValuesFromModule(true, 1.0);   // the next interval, "No switch back" checked
                Assert.NotEqual(0u, module.AdqError);     // ADQ-SIM-1 has no hardware ranges
            });
        }

        [Fact]
        public void RemoteOpensTheHostsTypedAndListsTheirModules()
        {
            var form = new FormMain();
            T Field<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            try
            {
                typeof(FormMain).GetMethod("FormMain_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                var modules = Field<ComboBox>("coBoxModules");
                int local = modules.Items.Count;
                Field<TextBox>("textBoxIPAddresses").Text = "hostA;hostB";
                typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<Button>("buttonRemote"), new object[] { EventArgs.Empty });
                // Each host serves the local boards and the LAN board ADQ-SIM-3 (host=*) with its AI module.
                Assert.Equal(2 * (local + 1), modules.Items.Count);
                Assert.Contains(modules.Items.Cast<string>(), m => m.StartsWith("ADQ-SIM-3"));
                Assert.Same(Field<List<AnalogInputModule>>("_aiModules")[0], Field<AnalogInputModule>("_selectedAiModule"));
            }
            finally
            {
                Field<ModuleLocator>("_moduleLocator").CloseAdqDriver();
                form.Dispose();
            }
        }

        [Fact]
        public void WritesCsvFilesThatReadBackAsTheValuesShown()
        {
            string folder = Path.Combine(Path.GetTempPath(), "AIReadInterval.Tests.csv");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            WithOneInterval(1.0, (module, values) =>
            {
                var writer = new CsvFileWriter();
                writer.UpdateCsvFileWriter(new CsvProperties
                {
                    AiModule = module, SignalUtility = values, FolderName = folder,
                    SaveAllValues = true, SaveCalculatedValues = true,
                    FormatStringDigitalAndPhysical = ";{0};{1:0.000}", FormatStringPhysValues = "{0:0.000}", FormatStringFftValues = "{0:0.000000}"
                });
                writer.WriteCsvFileHeader();
                writer.WriteCsvFileValues();

                string[] calculated = File.ReadAllLines(writer.CsvFileNameCalculatedValues);
                Assert.StartsWith("Time;Ch3 Avg [V];Ch3 RMS [V]", calculated[0]);
                string[] fields = calculated[1].Split(';');
                Assert.Equal(string.Format("{0:0.000}", values.RmsValues[0]), fields[2]);
                Assert.Equal(string.Format("{0:0.000}", values.MainFrequencies[0]), fields[6]);

                string[] all = File.ReadAllLines(writer.CsvFileNameAllValues).Where(l => l.Length > 0).ToArray();
                Assert.Equal(1 + 4096, all.Length);
                string[] first = all[1].Split(';');
                Assert.Equal(module.Frames[0].ToString(), first[2]);
                Assert.Equal(string.Format("{0:0.000}", module.PhysicalFrames[0]), first[3]);
            });
        }
    }
}
