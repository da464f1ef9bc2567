/*
 * Load boxes: ADQ_LB_UCM (the two ADQ-UCM-40 controllers behind 0x72/1, paired by the search, with
 * five ADQ_LB_BM modules: reference relays on controller A, load relays on controller B, module
 * IDs from the INA226s behind B) and ADQ_LB_BB (behind 0x71/3, 0x77: relays on four PCA9698s, six
 * slots identified by their INA226s, VLM resistor values, fans, temperature, serial number).
 */
using PELRERIO.Cards;
using System;
using System.Linq;
using Xunit;
using static PELRERIO.Cards.ADQ_LB_UCM;
using static PELRERIO.Cards.Constants.GlobalEnums;

namespace I2CBoardsA.Tests
{
    public class LoadBoxTests
    {
        [Fact]
        public void LbUcmSwitchesRelaysAndIdentifiesItsModules()
        {
            ADQ_LB_UCM lb = Assert.Single(Bus.Factory.ADQ_LB_UCMs);
            Assert.Equal("UCMB0001", lb.ADQ_UCM_X_B.FactorySignature.StringSerialNumber);   // the one with the INA226s
            lb.Reset();
            lb.SetRefRelay(1, ChannelLB.C0 | ChannelLB.C7, RelayValue.On);
            lb.SetLoadRelay(1, ChannelLB.C1, RelayValue.On);
            lb.SetLoadRelay(0, ChannelLB.All, RelayValue.On);
            lb.SetLoadRelay(0, ChannelLB.C2, RelayValue.Off);
            lb.GetRefRelay(1, out ChannelLB ref1);
            lb.GetLoadRelay(1, out ChannelLB load1);
            lb.GetLoadRelay(0, out ChannelLB load0);
            Assert.Equal((ChannelLB.C0 | ChannelLB.C7, ChannelLB.C1, ChannelLB.All & ~ChannelLB.C2), (ref1, load1, load0));
            Assert.Equal(0x81, Bus.Peek("/72.1/74.0", 0x60, 0x0B, 1)[0]);   // slot 1's reference relays: port 3 of A, reversed
            Assert.Equal(0x04, Bus.Peek("/72.1/75.0", 0x60, 0x09, 1)[0]);   // slot 1's load relays: port 1 of B

            lb.SetCustomPort(2, ChannelCustom.C0 | ChannelCustom.C9, RelayValue.On);
            lb.GetCustomPort(2, out ChannelCustom custom);
            Assert.Equal(ChannelCustom.C0 | ChannelCustom.C9, custom);
            lb.SetCustomPort(1, ChannelCustom.C8, RelayValue.On);   // slot 1's load C0, as SetLoadRelay drives it
            lb.GetLoadRelay(1, out load1);
            lb.GetCustomPort(1, out custom);
            Assert.Equal((ChannelLB.C0 | ChannelLB.C1, ChannelCustom.C8 | ChannelCustom.C9 | ChannelCustom.C0 | ChannelCustom.C7), (load1, custom));
            Assert.Throws<ArgumentException>(() => lb.GetRefRelay(5, out _));

            lb.GetID(0, out double[] r0, out double[] p0);
            lb.GetID(1, out double[] r1, out _);
            Assert.Equal(new double[] { 2, 2, 2, 2, 2, 2, 2, 2 }, r0);
            Assert.Equal(new double[] { 100, 100, 100, 100, 200, 200, 200, 200 }, p0);
            Assert.Equal(new double[] { 8, 8, 10, 2, 0, 0, 0, 0 }, r1);
            lb.GetPhysicalID(1, out double[] v1, out double tol);
            Assert.Equal(5.25, v1[0], 3);
            lb.GetReferenceVoltage(out double uRef);
            Assert.Equal(11.9, uRef, 3);
            lb.ADQ_UCM_X_A.GetTemperature(out double t);
            Assert.Equal(28, t);
        }

        static ADQ_LB_BB LbBb => Assert.Single(Bus.Factory.ADQ_LB_BBs);

        [Fact]
        public void LbBbSwitchesRelaysOfEachSlot()
        {
            ADQ_LB_BB lb = LbBb;
            lb.Reset();
            lb.SetRefRelay(0, ChannelLB.C0 | ChannelLB.C5, RelayValue.On);
            lb.SetLoadRelay(3, ChannelLB.C2, RelayValue.On);
            lb.SetLoadRelay(3, new[] { true, false, false, true, false, false, false, false });
            lb.GetRefRelay(0, out ChannelLB ref0);
            lb.GetLoadRelay(3, out ChannelLB load3);
            lb.GetRefRelay(3, out ChannelLB ref3);
            Assert.Equal((ChannelLB.C0 | ChannelLB.C5, ChannelLB.C0 | ChannelLB.C3, ChannelLB.None), (ref0, load3, ref3));
            Assert.Equal(0x84, Bus.Peek("/71.3/77.0", 0x60, 0x09, 1)[0]);   // slot 0's FTR0/FTR5: chip 0x60 port 1 bits 7, 2

            lb.SupressFan(1, true);
            lb.BypassLM(1, true);
            Assert.True(lb.IsFanSupressed(1));
            Assert.True(lb.IsLMByPassed(1));
            Assert.False(lb.IsFanSupressed(0));
            lb.SupressFan(1, false);
            Assert.False(lb.IsFanSupressed(1));
        }

        [Fact]
        public void LbBbIdentifiesSlotsAndSetsVlmResistors()
        {
            ADQ_LB_BB lb = LbBb;
            Assert.Equal(new[] { ADQ_LB_BB.BMModuleType.LM, ADQ_LB_BB.BMModuleType.VLM }, new[] { lb.GetModuleType(0, true), lb.GetModuleType(0, false) });
            Assert.True(lb.LMModuleConnected(1, true));
            Assert.False(lb.LMModuleConnected(2, true) || lb.VLMModuleConnected(2, false));
            lb.GetID(3, out double[] r3, out double[] p3);
            Assert.Equal(new double[] { 8, 8, 10, 2, 16, 16, 16, 16 }, r3);
            Assert.All(p3, p => Assert.Equal(200, p));
            Assert.Throws<Exception>(() => lb.GetID(5, out _, out _));   // 11.5 V is no ID
            lb.GetReferenceVoltage(out double uRef);
            Assert.Equal(12, uRef, 3);

            lb.SetVLMResistorValue(0, ADQ_LB_BB.ChannelVLM.K2, ADQ_LB_BB.ResistorValue._3_Ohm);
            lb.SetVLMResistorValue(0, ADQ_LB_BB.ChannelVLM.K6 | ADQ_LB_BB.ChannelVLM.K7, ADQ_LB_BB.ResistorValue._8_Ohm);
            lb.GetVLMResistorValues(0, out var k2, out var k3, out var k6, out var k7);
            Assert.Equal(new[] { ADQ_LB_BB.ResistorValue._3_Ohm, ADQ_LB_BB.ResistorValue.None, ADQ_LB_BB.ResistorValue._8_Ohm, ADQ_LB_BB.ResistorValue._8_Ohm }, new[] { k2, k3, k6, k7 });
        }

        [Fact]
        public void LbBbReadsFansTemperatureAndSerialNumber()
        {
            ADQ_LB_BB lb = LbBb;
            lb.GetFanStatus(ADQ_LB_BB.Fan.A, out var fanA);
            lb.GetFanStatus(ADQ_LB_BB.Fan.B, out var fanB);
            Assert.Equal((ADQ_LB_BB.FanStatus.PluggedAndOff, ADQ_LB_BB.FanStatus.NotPluggedOrRunning), (fanA, fanB));
            Assert.Equal(27.0, lb.GetFanVoltage(ADQ_LB_BB.Fan.A), 3);

            lb.GetTemperature(out double t);
            Assert.Equal(35, t);
            lb.GetUniqueSerialNumber(out ulong sn);
            Assert.Equal(0x4C4242B0UL, (sn >> 8) & 0xFFFFFFFFFFFF);
        }
    }
}
