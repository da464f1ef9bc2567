using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELRERIO.Cards.Constants;
using PELRERIO.Cards.Exceptions;
using PELRERIO.Cards.Modules;
using PELRERIO.Devices;
using Xunit;
using static PELRERIO.Devices.Boards.AdqDriver;

namespace PELRERIO.Modules.Tests
{
    /// <summary>Analog input and output (J4, J5) through AIModule and AOModule.</summary>
    public class AnalogTests
    {
        private const uint Called_for_start = 1, Called_for_data = 2, Called_for_stop = 4;
        private static AIModule Ai => Sim.Module<AIModule>(1001, 5);          // 8 channels, 16 bit, +-10 V
        private static AIModule Ai300 => Sim.Module<AIModule>(1008, 0);       // ADQ-300: 4 channels, 8 gains
        private static AOModule Ao => Sim.Module<AOModule>(1008, 1);          // clocked, 16 bit

        [Fact]
        public void AI_reads_a_channel_a_frame_of_the_channel_list_and_a_buffer()
        {
            AIModule ai = Ai;
            ai.ReadSingleValue(3, GlobalEnums.ANALOG_RANGE.PLUSMINUS_10V24, out uint single);
            ai.AISetChannelListAndFrequency(1000, out double actual, channelsToUse: 0x05, rangeIndex: new uint[] { 0, 0, 2, 0, 0, 0, 0, 0 });
            var frame = new uint[2];
            ai.AIReadSingle(frame);
            var frames = new uint[2 * 50];
            ai.AIReadBuffer(frames, 2, out uint got);

            Assert.InRange(single, 1u, 65534u);
            Assert.Equal(1000, actual);
            Assert.Equal(50u, got);
            Assert.True(frames.Where((v, i) => i % 2 == 0).Distinct().Count() > 10);   // channel 0 varies
            Assert.Throws<AdqDriverException>(() => ai.AIReadSingle(new uint[3]));     // frame length of 2 channels
        }

        [Fact]
        public void AI_continuous_read_hands_every_frame_to_its_callback()
        {
            AIModule ai = Ai;
            ai.AISetChannelListAndFrequency(5000, out _);            // all 8 channels
            adqAIReadContinuousCallback cb = ai.GetDelegateToCallbackFunction();
            var reasons = new List<uint>();
            adqAIReadContinuousCallback recorder = (b, m, n, p, e, ctx, reason) => { lock (reasons) reasons.Add(reason); return cb(b, m, n, p, e, ctx, reason); };
            ai.lstNumFrames.Clear();
            foreach (var l in ai.arrListData) l.Clear();

            ai.AIReadContinuousStart(100, 500, recorder, IntPtr.Zero);

            Assert.True(Sim.Until(() => { lock (reasons) return reasons.Contains(Called_for_stop); }));
            Assert.Equal(500u, (uint)ai.lstNumFrames.Sum(n => n));
            Assert.All(ai.arrListData, l => Assert.Equal(500, l.Count));
            Assert.Equal(Called_for_start, reasons.First());
            Assert.Equal(5, reasons.Count(r => r == Called_for_data));
            ai.AIReadContinuousStatus(false, out _, out bool running);
            Assert.False(running);
            GC.KeepAlive(recorder);
        }

        [Fact]
        public void AI_continuous_read_without_stop_count_runs_until_stopped()
        {
            AIModule ai = Ai;
            ai.AISetChannelListAndFrequency(2000, out _);
            adqAIReadContinuousCallback cb = ai.GetDelegateToCbFuncEmpty();
            ai.AIReadContinuousStartAsync(50, cb);
            Assert.True(Sim.Until(() => ai.lstNumFrames.Count >= 3));
            ai.AIReadContinuousStatus(false, out _, out bool running);

            ai.Stop();
            Thread.Sleep(100);
            int calls = ai.lstNumFrames.Count;
            Thread.Sleep(200);

            Assert.True(running);
            Assert.Equal(calls, ai.lstNumFrames.Count);
            ai.AIReadContinuousStatus(false, out _, out running);
            Assert.False(running);
            GC.KeepAlive(cb);
        }

        [Fact]
        public void AI_polled_continuous_read_reports_available_frames_and_the_values_transferred()
        {
            AIModule ai = Ai300;
            ai.AISetChannelListAndFrequency(1000, out _, channelsToUse: 0x03);
            ai.AIReadContinuousStart(10, 0, null, IntPtr.Zero);
            Thread.Sleep(200);
            ai.AIReadContinuousStatus(false, out uint available, out bool running);
            var frames = new uint[2 * 20];
            ai.AIReadContinuous(frames, 2, out uint got, true);
            ai.GetNumberOfValuesTransferred(out ulong transferred, out ulong micros);
            ai.Stop();

            Assert.True(running);
            Assert.InRange(available, 100u, 400u);
            Assert.Equal(20u, got);
            Assert.True(transferred >= 2 * available);
            Assert.True(micros >= 150000);
            Assert.Throws<NotSupportedException>(() => Ai.GetNumberOfValuesTransferred(out _, out _));  // only on the 214C boards
        }

        [Fact]
        public void AI_averaging_factors_are_powers_of_two_the_frequency_allows()
        {
            AIModule ai = Ai300;
            ai.AISetChannelListAndFrequency(1000, out _);
            ai.AISetChannelAveragingFactor(1, 8);
            ai.AISetHardwareAveragingFactor(16);

            Assert.Throws<AdqDriverException>(() => ai.AISetChannelAveragingFactor(1, 3));
            Assert.Throws<AdqDriverException>(() => ai.AISetChannelAveragingFactor(9, 2));        // no channel 9
            ai.AISetChannelListAndFrequency(200000, out _);
            Assert.Throws<AdqDriverException>(() => ai.AISetHardwareAveragingFactor(4));         // 800 kHz > 250 kHz
        }

        [Fact]
        public void AI_calibration_selects_user_calibrations_with_temporary_and_zero_corrections()
        {
            AIModule ai = Ai;
            ai.AnalogGetNumberOfUserCalibrations(out uint users);
            ai.AnalogSelectCalibration(GlobalEnums.CalibrationId.USER_1);
            ai.AnalogGetSelectedCalibration(out GlobalEnums.CalibrationId selected);
            ai.AnalogSetTemporaryCalibration(2, 1, 0.0, 100.0, 1000.0, 1100.0);
            ai.AnalogGetCalibrationFactorAndConstant(2, 1, (uint)GlobalEnums.CalibrationId.USER_1, out double f, out double c);
            ai.AISetCalibrationZero(3, 0);
            ai.AnalogGetCalibrationFactorAndConstant(3, 0, (uint)GlobalEnums.CalibrationId.USER_1, out double f0, out double c0);
            ai.AnalogGetCalibrationFactorAndConstant(2, 1, (uint)GlobalEnums.CalibrationId.FACTORY, out double ff, out double fc);
            ai.AnalogSelectCalibration(GlobalEnums.CalibrationId.FACTORY);

            Assert.Equal(1u, users);
            Assert.Equal(GlobalEnums.CalibrationId.USER_1, selected);
            Assert.Equal((1.0, -100.0), (f, c));
            Assert.Equal(1.0, f0);
            Assert.InRange(c0, -32768.0, 32768.0);
            Assert.NotEqual(0.0, c0);
            Assert.Equal((1.0, 0.0), (ff, fc));                     // the factory calibration stays
            Assert.Throws<AdqDriverException>(() => ai.AnalogSelectCalibration(GlobalEnums.CalibrationId.USER_2));
            Assert.Throws<AdqDriverException>(() => ai.AnalogSetTemporaryCalibration(2, 7, 0, 1, 2, 3));    // no range 7
        }

        [Fact]
        public void ADQ300_channel_calibration_registers_are_read_written_and_saved()
        {
            AIModule ai = Ai300;
            var adjustment = new Adjustment();
            ai.AnalogSelectCalibration(GlobalEnums.CalibrationId.USER_2);
            AdqDriverInternal.adqGetBoardHandle(ai.BoardIndex, out IntPtr handle);
            uint module = ai.ModuleIndex;

            adjustment.AdqSetChannelCalibration(handle, module, 2, 1, 1000, 1010, 60000, 59990);
            adjustment.AdqSaveModuleCalibrationsToEEPROM(handle, ref module);
            adjustment.AdqGetChannelCalibration(handle, module, 2, 1, out uint n1, out uint a1, out uint n2, out uint a2);
            ai.AnalogGetCalibrationFactorAndConstant(1, 2, (uint)GlobalEnums.CalibrationId.USER_2, out double f, out _);
            uint year = 0, month = 0, day = 0;
            PELRERIO.Devices.Boards.AdqDriver.adqAnalogGetCalibrationDate(ai.BoardIndex, module, (uint)GlobalEnums.CalibrationId.USER_2, out year, out month, out day);
            ai.AnalogSelectCalibration(GlobalEnums.CalibrationId.FACTORY);

            Assert.Equal((1000u, 1010u, 60000u, 59990u), (n1, a1, n2, a2));
            Assert.Equal(59000.0 / 58980.0, f, 9);
            Assert.Equal(DateTime.Now.Date, new DateTime((int)year, (int)month, (int)day));
            Assert.Throws<AdqDriverException>(() => adjustment.AdqSetChannelCalibration(handle, module, 2, 1, 1, 2, 3, 4)); // factory selected
            Assert.Throws<AdqDriverException>(() => adjustment.AdqGetChannelCalibration(handle, module, 2, 9, out _, out _, out _, out _));
        }

        [Fact]
        public void Modules_of_a_synchronous_start_group_start_together()
        {
            AIModule ai = Ai300;
            ai.AISetChannelListAndFrequency(1000, out _, channelsToUse: 0x01);
            var ids = new List<uint>();
            adqAIReadContinuousCallback cb = (b, m, n, p, e, ctx, reason) => { lock (ids) ids.Add(reason); return 0; };
            var info = new ADQBoardSynchronStartInfo(SADQBoardSynchronStartInfo_ID);
            ai.GetBoardSynchronStartInfo(ref info);
            ai.ConfigBoardSynchronStart(1, 1u << (int)ai.ModuleIndex);
            try
            {
                ai.AIReadContinuousStart(10, 50, cb, IntPtr.Zero);
                Thread.Sleep(200);
                int before;
                lock (ids) before = ids.Count;

                ai.BoardSynchronStart(1);

                Assert.Equal(0, before);
                Assert.True(Sim.Until(() => { lock (ids) return ids.Contains(Called_for_stop); }));
                Assert.Equal(5, ids.Count(r => r == Called_for_data));
            }
            finally
            {
                ai.ConfigBoardSynchronStart(1, 0);
            }
            Assert.Throws<AdqDriverException>(() => ai.BoardSynchronStart(1));                 // no module in the group
            Assert.Throws<AdqDriverException>(() => ai.ConfigBoardSynchronStart(2, 1));        // two groups
            Assert.Throws<AdqDriverException>(() => ai.ConfigBoardSynchronStart(0, 1u << 2)); // the counter has no clock
            GC.KeepAlive(cb);
        }

        [Fact]
        public void AO_writes_single_values_buffers_and_a_continuous_stream()
        {
            AOModule ao = Ao;
            ao.WriteSingle(40000);
            ao.SetFrequency(2000, out double f);
            ao.WriteBuffer(Enumerable.Range(0, 100).Select(i => (uint)i * 600).ToArray(), 2, out uint written);
            bool bufferRunning = ao.Running;
            Assert.True(Sim.Until(() => !ao.Running));

            var reasons = new List<uint>();
            adqWriteContinuousCallback cb = (uint b, uint m, uint acceptable, IntPtr values, out uint w, uint e, IntPtr ctx, uint reason) =>
            {
                lock (reasons) reasons.Add(reason);
                w = 0;   // the repeats of the values fill the buffer
                return 0;
            };
            ao.WriteContinuousStartAsync(Enumerable.Range(0, 200).Select(i => (uint)i * 300).ToArray(), 3, 100, cb, 4000, out double actual);
            bool streamRunning = ao.Running;
            var t = DateTime.Now;
            Assert.True(Sim.Until(() => !ao.Running));
            double seconds = (DateTime.Now - t).TotalSeconds;
            Assert.True(Sim.Until(() => { lock (reasons) return reasons.Contains(Called_for_stop); }));
            Assert.Equal(Called_for_start, reasons.First());
            Assert.Contains(Called_for_data, reasons);   // called while the output runs
            GC.KeepAlive(cb);

            Assert.Equal(2000, f);
            Assert.Equal(100u, written);
            Assert.True(bufferRunning && streamRunning);
            Assert.Equal(4000, actual);
            Assert.InRange(seconds, 0.05, 1.0);                                     // 600 values at 4 kHz
            Assert.Throws<AdqDriverException>(() => ao.WriteContinuous(new uint[] { 1 }, 1, out _));  // not running
            Assert.Throws<ArgumentOutOfRangeException>(() => ao.WriteContinuousStartAsync(new uint[10], 1, 11, null, 1000, out _));

            // zero repeats: the values go out once and the call returns
            var zero = System.Threading.Tasks.Task.Run(() => ao.WriteContinuousStartAsync(new uint[100], 0, 50, null, 4000, out _));
            bool returned = zero.Wait(3000);
            ao.Stop();
            Assert.True(returned);
        }

        [Fact]
        public void AO_continuous_write_asks_its_callback_for_values_until_it_gives_none()
        {
            AOModule ao = Ao;
            ao.SetFrequency(10000, out _);
            var reasons = new List<uint>();
            int total = 0;
            adqWriteContinuousCallback cb = (uint b, uint m, uint acceptable, IntPtr values, out uint w, uint e, IntPtr ctx, uint reason) =>
            {
                lock (reasons) reasons.Add(reason);
                w = (uint)Math.Min(acceptable, Math.Max(0, 1000 - total));
                for (int i = 0; i < w; i++) System.Runtime.InteropServices.Marshal.WriteInt32(values, i * 4, (total + i) * 10);
                total += (int)w;
                return 0;
            };

            ao.WriteContinuousStart(new uint[] { 1, 2, 3 }, 3, 256, out uint written, cb, IntPtr.Zero);

            Assert.True(Sim.Until(() => { lock (reasons) return reasons.Contains(Called_for_stop); }));
            Assert.Equal(3u, written);
            Assert.Equal(1000, total);
            Assert.Equal(Called_for_start, reasons.First());
            Assert.False(ao.Running);
            GC.KeepAlive(cb);
        }

        [Fact]
        public void AO_sends_pulses_within_its_range()
        {
            AOModule ao = Ao;
            var t = DateTime.Now;
            ao.SendPulse(0, 0.0, 20, 5.0, 30, 3);
            bool running = ao.Running;
            Assert.True(Sim.Until(() => !ao.Running));
            double seconds = (DateTime.Now - t).TotalSeconds;

            Assert.True(running);
            Assert.InRange(seconds, 0.14, 1.0);                                      // 3 x (20 + 30) ms
            Assert.Throws<AdqDriverException>(() => ao.SendPulse(1, 0.0, 20, -5.0, 30, 1));   // range 1 is 0..10 V
            Assert.Throws<AdqDriverException>(() => ao.SendPulse(0, 0.0, 0, 5.0, 30, 1));
            ao.SendPulse(0, 0.0, 1000, 1.0, 1000, 1);
            Assert.Throws<AdqDriverException>(() => ao.SendPulse(0, 0.0, 20, 1.0, 20, 1));    // still sending
            ao.Stop();
            Assert.True(Sim.Until(() => !ao.Running, 1));
        }

        [Fact]
        public void AO_calibration_and_the_AI_only_calls()
        {
            AOModule ao = Ao;
            ao.AnalogGetNumberOfUserCalibrations(out uint users);
            ao.AnalogSelectCalibration(GlobalEnums.CalibrationId.USER_1);
            ao.AnalogSetTemporaryCalibration(1, 0, -10, -9.9, 10, 9.9);
            ao.AnalogGetCalibrationFactorAndConstant(1, 0, (uint)GlobalEnums.CalibrationId.USER_1, out double f, out double c);
            ao.AnalogGetSelectedCalibration(out GlobalEnums.CalibrationId selected);
            ao.AnalogSelectCalibration(GlobalEnums.CalibrationId.FACTORY);

            Assert.Equal(1u, users);
            Assert.Equal(GlobalEnums.CalibrationId.USER_1, selected);
            Assert.Equal(20 / 19.8, f, 9);
            Assert.Equal(0, c, 9);
            Assert.Throws<AdqDriverException>(() => ao.AISetCalibrationZero(0, 0));         // unsupported on AO
            Assert.Throws<AdqDriverException>(() => ao.AnalogGetCalibrationFactorAndConstant(2, 0, (uint)GlobalEnums.CalibrationId.FACTORY, out _, out _));
        }
    }
}
