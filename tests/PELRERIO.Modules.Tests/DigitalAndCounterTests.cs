using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using Xunit;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Modules.Tests
{
    /// <summary>Digital I/O (J6) and counters (J7).</summary>
    public class DigitalAndCounterTests
    {
        private const uint Called_for_start = 1, Called_for_data = 2, Called_for_stop = 4;

        [Fact]
        public void DI_reads_back_single_values_and_buffers_the_DO_port_writes()
        {
            var dout = Sim.Module<DOModule>(1006, 1);
            var di = Sim.Module<DIModule>(1006, 0);
            dout.WriteSingle(0xA5);
            di.ReadSingle(out uint single);
            di.SetFrequency(1000, out _);
            var values = new uint[20];
            di.ReadBuffer(20, values, out uint got);

            Assert.Equal(0xA5u, single);
            Assert.Equal(20u, got);
            Assert.All(values, v => Assert.Equal(0xA5u, v));
            Assert.Throws<AdqDriverException>(() => dout.WriteSingle(0x1A5));          // 8-bit port
        }

        [Fact]
        public void DI_continuous_read_hands_the_values_to_its_callback()
        {
            var di = Sim.Module<DIModule>(1006, 0);
            di.SetFrequency(2000, out _);
            var reasons = new List<uint>();
            long values = 0;
            adqReadContinuousCallback cb = (b, m, n, p, e, ctx, reason) => { lock (reasons) { reasons.Add(reason); values += n; } return 0; };

            di.ReadContinuousStart(25, 100, cb, IntPtr.Zero);

            Assert.True(Sim.Until(() => { lock (reasons) return reasons.Contains(Called_for_stop); }));
            Assert.Equal(100, values);
            Assert.Equal(new[] { Called_for_start, Called_for_data, Called_for_data, Called_for_data, Called_for_data, Called_for_stop }, reasons);
            GC.KeepAlive(cb);
        }

        [Fact]
        public void DI_continuous_read_ends_with_the_values_sampled_when_stopped()
        {
            var di = Sim.Module<DIModule>(1006, 0);
            di.SetFrequency(1000, out _);
            di.ReadContinuousStart(100, 0, null, IntPtr.Zero);
            var stopper = new Thread(() => { Thread.Sleep(150); di.Stop(); });
            stopper.Start();

            var values = new uint[10000];
            di.ReadContinuous(10000, values, true, out uint got);
            stopper.Join();
            di.ReadContinuousStatus(false, out _, out bool running);

            Assert.InRange(got, 100u, 1000u);
            Assert.False(running);
        }

        [Fact]
        public void DO_continuous_write_outputs_its_values_and_takes_more()
        {
            var dout = Sim.Module<DOModule>(1001, 1);                         // 16 bit, clocked, read back by the DI
            var di = Sim.Module<DIModule>(1001, 0);
            dout.SetFrequency(1000, out _);
            dout.WriteContinuousStart(Enumerable.Range(1, 50).Select(i => (uint)i).ToArray(), 50, 10, out uint first, null, IntPtr.Zero);
            dout.WriteContinuousStatus(out uint acceptable, out bool running);
            dout.WriteContinuous(Enumerable.Range(101, 50).Select(i => (uint)i).ToArray(), 50, out uint more);

            Assert.True(Sim.Until(() => { dout.WriteContinuousStatus(out _, out bool r); return !r; }));
            dout.ReadSingle(out uint last);
            di.ReadSingle(out uint input);

            Assert.Equal(50u, first);
            Assert.True(running);
            Assert.InRange(acceptable, 65536u - 50, 65536u);
            Assert.Equal(50u, more);
            Assert.Equal(150u, last);
            Assert.Equal(150u, input);
            Assert.Throws<AdqDriverException>(() => dout.WriteContinuous(new uint[] { 1 }, 1, out _));   // output ended
        }

        [Fact]
        public void DIO_direction_decides_between_output_and_input()
        {
            var dio = Sim.Module<DIOModule>(1001, 2);
            dio.SetDirectionToOutput();
            dio.GetDirection(out uint dir);
            dio.WriteSingle(0x3C);
            dio.ReadSingle(out uint value);
            dio.SetDirectionToInput();
            dio.GetDirection(out uint back);

            Assert.Equal(0x40001u, dir);
            Assert.Equal(0x3Cu, value);
            Assert.Equal(0x40000u, back);
            Assert.Throws<AdqDriverException>(() => dio.WriteContinuous(new uint[] { 1 }, 1, out _));   // an input
        }

        [Fact]
        public void DI_filter_takes_only_the_modules_filter_times()
        {
            var di = Sim.Module<DIModule>(1001, 0);
            di.SetFilterPicoseconds(di.FilterTimes[2]);
            di.GetFilterPicoseconds(out ulong ps);

            Assert.Equal(4, di.FilterTimes.Length);
            Assert.Equal(di.FilterTimes[2], ps);
            Assert.Throws<AdqDriverException>(() => di.SetFilterPicoseconds(12345));
            Assert.Throws<AdqDriverException>(() => Sim.Module<DOModule>(1006, 1).SetFilterPicoseconds(0));   // no filter
        }

        [Fact]
        public void Counter_8254_counts_down_from_its_start_value_while_enabled()
        {
            var cntr = Sim.Module<CNTR8254Module>(1004, 0);
            cntr.Configure(CNTRModule.ClockSource.EXTERNAL, 50000, CNTR8254Module.CTNR8254Mode.MODE_2);
            cntr.Enable();
            Thread.Sleep(50);
            uint a = cntr.ReadValue();
            Thread.Sleep(50);
            uint b = cntr.ReadValue();
            cntr.Disable();

            Assert.InRange(a, 40000u, 49999u);
            Assert.True(b < a);
            Assert.Throws<AdqDriverException>(() => cntr.ReadValue());              // disabled
            Assert.Throws<ArgumentException>(() => cntr.Configure(CNTRModule.ClockSource.EXTERNAL, 1, CNTR8254Module.CTNR8254Mode.MODE_2));
            Assert.Throws<ArgumentException>(() => cntr.Configure(CNTRModule.ClockSource.INTERNAL_66_MHZ, 10, CNTR8254Module.CTNR8254Mode.MODE_0));
        }

        [Fact]
        public void Counter_8254_takes_its_configuration_as_a_structure()
        {
            var cntr = Sim.Module<CNTR8254Module>(1004, 1);
            var config = new ADQConfigCNTR8254(ADQConfigCNTR8254_ID) { ClockSource = 0x50001, CNTR8254Mode = 0x60000, StartValue = 30000 };
            cntr.Configure(config);
            cntr.Enable();
            Thread.Sleep(20);

            Assert.InRange(cntr.ReadValue(), 20000u, 29999u);
            config.StartValue = 70000;                                               // above 16 bit
            Assert.Throws<AdqDriverException>(() => cntr.Configure(config));
            cntr.Disable();
        }

        [Fact]
        public void Counter_32_bit_count_down_counts_from_its_start_value()
        {
            var cntr = Sim.Module<CNTRCountdown32BitModule>(1008, 2);
            cntr.Configure(CNTRModule.ClockSource.INTERNAL_10_MHZ, 100000000, 0, false, 0, false, false, false);
            cntr.Enable();
            Thread.Sleep(50);
            uint value = cntr.ReadValue();
            cntr.Disable();

            Assert.Equal(32u, cntr.WidthBits);
            Assert.InRange(value, 100000000u - 1000000u, 100000000u - 10000u);      // 1 MHz for about 50 ms
            Assert.Throws<AdqDriverException>(() => cntr.Disable());                // not enabled
            Assert.Throws<AdqDriverException>(() => cntr.Configure(CNTRModule.ClockSource.EXTERNAL, 10, 20, false, 0, false, false, false));
        }
    }
}
