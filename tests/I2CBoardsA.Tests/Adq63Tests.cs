/*
 * ADQ_63_153 bus boxes (PCF8574 at 0x38 behind the box's switch, channel 0): ADQ-63 behind 0x73 on
 * the I2C module, ADQ-153 on its USB box. Bus functions, activation during the search by the
 * callbacks (ADQ-Link default, SettingManager settings, ADQBoxConfig.xml), mux paths, and the
 * WinForms control and pop-up that set the functions.
 */
using PELRERIO.Cards;
using PELRERIO.Cards.Modules;
using PELRERIO.Cards.Modules.USB_Modules;
using PELRERIO.Settings;
using PELRERIO.Utilities;
using PELRERIO.WinForms_Components;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static PELRERIO.Cards.ADQ_63_153;

namespace I2CBoardsA.Tests
{
    public class Adq63Tests
    {
        const string Box = "usbEC18-1A153001";
        static I2CModule BoxModule => Bus.Factory.I2CModules.OfType<McpI2CModule>().Single(m => m.Description.StartsWith("ADQ-153"));
        static ADQ_63_153 Adq(string sn) => Bus.Factory.ADQ_63s.Single(b => b.FactorySignature.StringSerialNumber == sn);
        static byte Latch63 => Bus.Peek("/73.0", 0x38, 0, 1)[0];
        static byte Latch153 => Bus.Peek("/70.0", 0x38, 0, 1, Box)[0];

        static void SearchBox(SearchCallback cb)
        {
            Bus.Factory.RemoveI2CBoards(BoxModule);
#pragma warning disable CS0618
            Bus.Factory.SearchI2CBoards(BoxModule, cb);
#pragma warning restore CS0618
        }

        static FUNCTION[] Functions(ADQ_63_153 adq)
        {
            adq.IsActivated(out FUNCTION[] f);
            return f;
        }

        [Fact]
        public void BusFunctionsAreSetInTheExpander()
        {
            // found with the default search callback: every bus an ADQ-Link (bits 1-3 and 4-6 low)
            SearchBox(ADQLinkCallback);
            Assert.Equal(new[] { FUNCTION.AdqLink, FUNCTION.AdqLink, FUNCTION.AdqLink }, Functions(Adq("A1530001")));
            Assert.Equal(0, Latch153 & 0x7E);

            // the box's boards were removed; the I2C module, searched again, still lists its own once
            Bus.Factory.SearchI2CBoards(Bus.Module);
            Assert.Single(Bus.Factory.ADQ_63s, b => b.FactorySignature.StringSerialNumber == "AD630001");

            ADQ_63_153 adq63 = Adq("AD630001");

            adq63.Activate(new[] { FUNCTION.I2C, FUNCTION.AdqLink, FUNCTION.I2CWithPullup });
            Assert.Equal(0x12 | 0x08, Latch63 & 0x7E);
            Assert.True(adq63.IsActivated(BUS.Bus2, FUNCTION.I2CWithPullup));
            adq63.Activate(BUS.Bus1, FUNCTION.I2C);
            Assert.Equal(new[] { FUNCTION.I2C, FUNCTION.I2C, FUNCTION.I2CWithPullup }, Functions(adq63));
            Assert.Throws<ArgumentException>(() => adq63.Activate(new[] { FUNCTION.I2C }));

            // a mux path opens one bus behind the box's switch; the functions are still reached
            adq63.SelectMuxPath(0x73, I2C_PATHS.Path_1);
            Assert.Equal((byte)I2C_PATHS.Path_1, Bus.Peek("/", 0x73, 0, 1)[0]);
            adq63.Activate(BUS.Bus0, FUNCTION.AdqLink);
            Assert.Equal(new[] { FUNCTION.AdqLink, FUNCTION.I2C, FUNCTION.I2CWithPullup }, Functions(adq63));
            Assert.Equal(0, Bus.Peek("/", 0x73, 0, 1)[0]);
        }

        [Fact]
        public void SearchAppliesTheSettingsOfTheSerialNumber()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adq63settings.xml");
            SettingManager.SaveFile(file, SettingManager.ToXML(new List<ADQ_63_153_Settings>
            {
                new ADQ_63_153_Settings("A1530001", FUNCTION.I2C, FUNCTION.AdqLink, FUNCTION.I2CWithPullup),
                new ADQ_63_153_Settings("00000007", FUNCTION.AdqLink, FUNCTION.AdqLink, FUNCTION.AdqLink),
            }));
            try
            {
                Settings = SettingManager.FromXML<List<ADQ_63_153_Settings>>(SettingManager.LoadFile(file));
                SearchBox(SettingsCallback);
                Assert.Equal(new[] { FUNCTION.I2C, FUNCTION.AdqLink, FUNCTION.I2CWithPullup }, Functions(Adq("A1530001")));
                Assert.Equal(0x12 | 0x08, Latch153 & 0x7E);

                // no setting for the serial number: I2C with pull-ups; two settings: refused
                Settings = new List<ADQ_63_153_Settings>();
                BoxModule.Acquire();   // the callbacks run inside a search, with the module acquired
                try { SettingsCallback(Adq("A1530001")); } finally { BoxModule.Release(); }
                Assert.Equal(new[] { FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup }, Functions(Adq("A1530001")));
                Settings = new List<ADQ_63_153_Settings> { new ADQ_63_153_Settings { SerialNumber = "A1530001" }, new ADQ_63_153_Settings { SerialNumber = "A1530001" } };
                Assert.Throws<ArgumentException>(() => SettingsCallback(Adq("A1530001")));
            }
            finally
            {
                CurrentSearchCallback = ADQLinkCallback;
                Settings = new List<ADQ_63_153_Settings>();
            }
        }

        [Fact]
        public void SearchAppliesTheBoxConfigFile()
        {
#pragma warning disable CS0618
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new ADQ_63_153(BoxModule, null, 0x70, new List<PELRERIO.Cards.Constants.Structures.ItemHeader>()).XMLConfigFileName);
            string cwd = Environment.CurrentDirectory;
            try
            {
                File.WriteAllText(file, "<ADQ63><nrA1530001 bus0=\"adqlink\" bus2=\"i2c\"/></ADQ63>");
                SearchBox(cbAdq63Default);
                Assert.Equal(new[] { FUNCTION.AdqLink, FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup }, Functions(Adq("A1530001")));

                // after the search, buses the file leaves out are set to plain I2C
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                BoxModule.Acquire();   // it switches without acquiring, as the search does
                try { Bus.Factory.treatAdq63PullupsAfterSearch(); } finally { BoxModule.Release(); }
                Assert.Equal(new[] { FUNCTION.AdqLink, FUNCTION.I2C, FUNCTION.I2CWithPullup }, Functions(Adq("A1530001")));

                File.Delete(file);
                SearchBox(cbAdq63Default);
                Assert.Equal(new[] { FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup, FUNCTION.I2CWithPullup }, Functions(Adq("A1530001")));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                File.Delete(file);
                CurrentSearchCallback = ADQLinkCallback;
            }
#pragma warning restore CS0618
        }

        [Fact]
        public void ControlShowsAndSetsTheBusFunctions()
        {
            ADQ_63_153 adq = Adq("AD630001");
            adq.Activate(new[] { FUNCTION.I2C, FUNCTION.AdqLink, FUNCTION.I2CWithPullup });
            using (var popup = new frmAdq63Popup("ADQ-63 AD630001", adq))
            {
                popup.Show();
                Application.DoEvents();
                T Find<T>(string name) where T : Control => (T)popup.Controls.Find(name, true).Single();
                Assert.Equal("ADQ-63 AD630001", popup.Text);
                Assert.True(Find<RadioButton>("rbBus0I2C").Checked);
                Assert.False(Find<CheckBox>("cbBus0Pullup").Checked);
                Assert.True(Find<RadioButton>("rbBus1AdqLink").Checked);
                Assert.False(Find<CheckBox>("cbBus1Pullup").Enabled);
                Assert.True(Find<CheckBox>("cbBus2Pullup").Checked);
                // the control's construction leaves the functions as they were
                Assert.Equal(new[] { FUNCTION.I2C, FUNCTION.AdqLink, FUNCTION.I2CWithPullup }, Functions(adq));

                Find<CheckBox>("cbBus0Pullup").Checked = true;
                Find<RadioButton>("rbBus1I2C").Checked = true;
                Find<RadioButton>("rbBus2AdqLink").Checked = true;
                Assert.Equal(new[] { FUNCTION.I2CWithPullup, FUNCTION.I2C, FUNCTION.AdqLink }, Functions(adq));
                Assert.False(Find<CheckBox>("cbBus2Pullup").Enabled);

                popup.Controls.OfType<Button>().Single().PerformClick();
                Assert.False(popup.Visible);
            }
        }
    }
}
