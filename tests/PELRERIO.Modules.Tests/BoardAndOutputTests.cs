using System;
using System.Collections.Generic;
using System.Threading;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using Xunit;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Modules.Tests
{
    /// <summary>PWM and frequency input (J8, J9), I2S sine output (J10), board level (J11) and raw I2C (J12).</summary>
    public class BoardAndOutputTests
    {
        private static PWMModule Pwm => Sim.Module<PWMModule>(1002, 3);
        private static FINModule Fin => Sim.Module<FINModule>(1002, 4);

        [Fact]
        public void PWM_output_is_measured_by_the_frequency_input_while_it_runs()
        {
            PWMModule pwm = Pwm;
            pwm.Configure(1000, 0.0002, false, false, out double f, out double on);
            pwm.Start();
            Fin.FINRead(out double measured, out double measuredOn);
            pwm.Configure(2000, 25.0, true, false);                 // duty cycle, inverted
            Fin.FINRead(out double measured2, out double measuredOn2);
            pwm.Stop();

            Assert.Equal((1000.0, 0.0002), (f, on));
            Assert.Equal((1000.0, 0.0002), (measured, measuredOn));
            Assert.Equal(2000.0, measured2);
            Assert.Equal(0.000375, measuredOn2, 9);
            Assert.Throws<ArgumentException>(() => pwm.Configure(6e6, 50.0, false, false));      // above the maximum
            Assert.Throws<ArgumentException>(() => pwm.Configure(1000, 120.0, false, false));
            Assert.Throws<AdqDriverException>(() => pwm.Configure(1000, 0.002, false, false, out _, out _));  // on-time > period
        }

        [Fact]
        public void FIN_read_times_out_without_a_signal()
        {
            Pwm.Stop();
            var t = DateTime.Now;
            var e = Assert.Throws<AdqDriverException>(() => Fin.FINRead(out _, out _));
            Assert.Equal(0x4000000Eu, e.ADQErrorCode);
            Assert.InRange((DateTime.Now - t).TotalSeconds, 4.5, 10);
        }

        [Fact]
        public void PWM_with_hardware_trigger_starts_on_the_trigger()
        {
            PWMModule pwm = Pwm;
            pwm.Configure(500, 50.0, false, true);

            Assert.Throws<AdqDriverException>(() => pwm.Start(50));     // the trigger comes after 200 ms
            pwm.Start(1000);
            Fin.FINRead(out double measured, out _);
            pwm.Stop();
            Assert.Equal(500.0, measured);
        }

        [Fact]
        public void I2SO_sine_output_is_configured_started_modified_and_stopped()
        {
            var i2so = Sim.Module<I2SOModule>(1002, 5);
            i2so.I2SOSineConfig(48000, 16, true, 1000, 0.5, 24, true, 2000, 0.25, out double actual);
            i2so.I2SOSineStart();
            i2so.WriteContinuousStatus(out _, out bool running);
            i2so.I2SPSineModify(440, 0.1, 880, 0.2);
            i2so.I2SOSineStop();
            i2so.WriteContinuousStatus(out _, out bool after);

            Assert.Equal(48000, actual);
            Assert.True(running);
            Assert.False(after);
            Assert.Throws<AdqDriverException>(() => i2so.I2SOSineStop());                         // not running
            Assert.Throws<AdqDriverException>(() => i2so.I2SPSineModify(30000, 0.1, 880, 0.2));  // above half the output rate
            Assert.Throws<AdqDriverException>(() => i2so.I2SOSineConfig(48000, 4, true, 1000, 0.5, 16, true, 1000, 0.5, out _));
        }

        [Fact]
        public void Board_TTL_voltage_PCI_location_reset_and_synchronous_start()
        {
            ADQBoard board = Sim.Board(1001);
            board.SetTTLVoltage(ADQBoard.TTLVoltageLevel.fiveDotZeroVolts);
            board.GetTTLVoltage(out ADQBoard.TTLVoltageLevel five);
            board.SetTTLVoltage(ADQBoard.TTLVoltageLevel.threeDotThreeVolts);
            board.GetTTLVoltage(out ADQBoard.TTLVoltageLevel three);
            var dout = Sim.Module<DOModule>(1001, 1);
            dout.WriteSingle(0x1234);
            board.Reset();
            dout.ReadSingle(out uint afterReset);
            var info = new ADQBoardSynchronStartInfo(SADQBoardSynchronStartInfo_ID);
            board.GetBoardSynchronStartInfo(ref info);
            board.ConfigBoardSynchronStart(0, 1u << 1);
            board.BoardSynchronStart(0);
            board.ConfigBoardSynchronStart(0, 0);

            Assert.Equal(ADQBoard.TTLVoltageLevel.fiveDotZeroVolts, five);
            Assert.Equal(ADQBoard.TTLVoltageLevel.threeDotThreeVolts, three);
            Assert.Equal(3u, board.PCIInfo.BusNumber);
            Assert.Null(Sim.Board(1002).PCIInfo);                                      // a USB board
            Assert.Equal(0u, afterReset);
            Assert.Throws<AdqDriverException>(() => Sim.Board(1004).SetTTLVoltage(ADQBoard.TTLVoltageLevel.fiveDotZeroVolts)); // 3.3 V only
            Assert.Throws<AdqDriverException>(() => board.ConfigBoardSynchronStart(0, 1u << 4));   // the IRQ module has no clock
        }

        [Fact]
        public void HW_start_trigger_delays_the_continuous_acquisition()
        {
            var ai = Sim.Module<AIModule>(1001, 5);
            ai.AISetChannelListAndFrequency(1000, out _, channelsToUse: 0x01);
            ai.HWTrigger.Enable(1, 0, 0, 0, false, false, 0);
            ai.AIReadContinuousStart(10, 0, null, IntPtr.Zero);
            Thread.Sleep(20);    // well before the simulated trigger fires (200 ms after Enable), even on a loaded machine
            ai.AIReadContinuousStatus(false, out uint before, out _);
            Thread.Sleep(330);
            ai.AIReadContinuousStatus(false, out uint after, out _);
            ai.Stop();
            ai.HWTrigger.Disable();

            Assert.Equal(3u, ai.HWTrigger.HWTriggerStartSource);
            Assert.Equal(0u, before);
            Assert.True(after > 0);
            Assert.Throws<AdqDriverException>(() => ai.HWTrigger.Enable(4, 0, 0, 0, false, false, 0));   // no start line 4
        }

        [Fact]
        public void IRQ_source_counts_bit_changes_by_callback_and_by_wait()
        {
            var di = Sim.Module<DIModule>(1001, 0);
            var dout = Sim.Module<DOModule>(1001, 1);
            IRQSource irq = di.IRQSource;
            var statuses = new List<uint>();
            adqIrqCallback cb = (uint b, uint m, ref ADQIRQStatus s, uint e, IntPtr ctx) => { lock (statuses) statuses.Add(s.PortBitChangeRisingEdge); return 0; };
            dout.WriteSingle(0);
            irq.Enable(new IRQSource.IRQConfiguration { PortBitChangeRisingEdge = 1, ResetIRQCount = true }, cb, IntPtr.Zero);
            dout.WriteSingle(1);
            Assert.True(Sim.Until(() => { lock (statuses) return statuses.Count == 1; }, 2));
            uint count = irq.GetIRQCount();
            irq.Disable();

            irq.Enable(new IRQSource.IRQConfiguration { PortBitChangeFallingEdge = 1 });
            dout.WriteSingle(0);
            ADQIRQStatus status = irq.Wait(2000);
            bool more = irq.TryWait(out _, 50);
            irq.Disable();

            Assert.Equal(new List<uint> { 1 }, statuses);
            Assert.Equal(1u, count);
            Assert.Equal(1u, status.PortBitChangeFallingEdge);
            Assert.False(more);
            Assert.Throws<AdqDriverException>(() => irq.Disable());                    // not enabled
            Assert.Throws<AdqDriverException>(() => irq.Enable(new IRQSource.IRQConfiguration { PortBitChangeRisingEdge = 1u << 16 }));
            GC.KeepAlive(cb);
        }

        [Fact]
        public void I2C_module_writes_and_reads_a_switch_on_the_simulated_bus()
        {
            var i2c = Sim.Module<I2CModule>(1002, 2);
            i2c.SetFrequency(100000, out double f);
            i2c.SetSlaveAddress(0x71);                                                 // PCA9546A at the root
            i2c.Write(new byte[] { 0x02 });
            i2c.Read(1, out byte[] mask);
            i2c.Write(new byte[] { 0x00 });

            Assert.Equal(100000, f);
            Assert.Equal(new byte[] { 0x02 }, mask);
            i2c.SetSlaveAddress(0x3A);                                                 // nobody answers
            Assert.Throws<AdqDriverException>(() => i2c.Write(new byte[] { 0x00 }));
            Assert.False(i2c.TryRead(1, out _));
            Assert.Throws<AdqDriverException>(() => i2c.SetSlaveAddress(0x78));        // reserved address
            Assert.Throws<NotSupportedException>(() => i2c.WriteThenRead(new byte[] { 0 }, 1, out _));
        }
    }
}
