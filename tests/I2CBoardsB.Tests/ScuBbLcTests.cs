/*
 * ADQ_SCU_BB_LC on the second bus (switch 0x70 on the bus itself): temperature and its limits
 * (LM75A at 0x4F), AI gain by revision, its EEPROM at 0x52, and the mux ports MuxConfig.xml
 * names to skip in the search.
 */
using PELRERIO.Cards;
using PELRERIO.Circuits.Chips.LM75A;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace I2CBoardsB.Tests
{
    public class ScuBbLcTests
    {
        static ADQ_SCU_BB_LC Lc => Assert.Single(Bus.Factory.ADQ_SCU_BB_LCs);

        [Fact]
        public void TemperatureAndItsLimitsGoToTheLM75A()
        {
            ADQ_SCU_BB_LC lc = Lc;
            lc.GetTemperature(out double t);
            Assert.Equal(30.0, t);
            lc.SetHysteresisTemperature(65.0, out double hyst);
            lc.SetOverTemperatureShutdown(70.3, out double os);
            lc.SetPolarityOverTemperatureShutdown(LM75A.PolarityOvertemperatureShutdown.High);
            Assert.Equal((70.5, 65.0), (os, hyst));   // 0.5 degree steps
            lc.GetOverTemperatureShutdown(out os);
            lc.GetHysteresisTemperature(out hyst);
            lc.GetPolarityOverTemperatureShutdown(out LM75A.PolarityOvertemperatureShutdown pol);
            Assert.Equal((70.5, 65.0, LM75A.PolarityOvertemperatureShutdown.High), (os, hyst, pol));
            Assert.Equal(new byte[] { 70, 0x80 }, Bus.Peek("/70.0", 0x4F, 3, 2, "module5-0"));
        }

        [Fact]
        public void GainComesFromTheRevisionAndTheEepromIsAt0x52()
        {
            ADQ_SCU_BB_LC lc = Lc;
            lc.GetAIOverallGain(out double gain);
            Assert.Equal(0.25, gain);

            lc.WriteEeprom(0x3FD0, new byte[] { 1, 2, 3 });
            lc.ReadEeprom(0x3FD0, 3, out byte[] back);
            Assert.Equal(new byte[] { 1, 2, 3 }, back);
            string file = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eeprom"), "*5-0*70.0-52.bin").Single();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file).Skip(0x3FD0).Take(3));
        }

        [Fact]
        public void MuxPortsNamedInMuxConfigAreNotSearched()
        {
            string behindChannel1 = "path: 0x70|2->0x74|1";
            Assert.Contains(Bus.Factory.UnidentifiedDevices, d => ((I2CDevice)d).StringI2CPath() == behindChannel1);
            string xml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MuxConfig.xml");
            File.WriteAllText(xml, "<I2CDevice><nrSCLC0001 muxpath2=\"skip\" muxpath4=\"no\"/></I2CDevice>");
            try
            {
                Bus.Factory.RemoveI2CBoards();
#pragma warning disable 618
                Bus.Factory.SearchI2CBoards(Bus.LcModule, null, I2CDevice.cbMuxDefault);
#pragma warning restore 618
                Assert.Equal(new uint[] { 2 }, Lc.ListMuxPortsToSkip);
                Assert.DoesNotContain(Bus.Factory.UnidentifiedDevices, d => ((I2CDevice)d).StringI2CPath() == behindChannel1);
            }
            finally
            {
                File.Delete(xml);
                Bus.Search();
            }
            Assert.Contains(Bus.Factory.UnidentifiedDevices, d => ((I2CDevice)d).StringI2CPath() == behindChannel1);
        }
    }
}
