/*
 * Drives one analog-input module on an ADQBoard, adding a stored range, a digital full-scale value
 * and buffering for continuous acquisition to the Module base. Most public members hide a base
 * method of the same signature and rethrow any failure as a plain Exception wrapping the original.
 * For buffered continuous reads, a caller takes one of three callback delegates and passes it to
 * AIReadContinuousStartAsync, which replaces the per-channel lists and starts the driver. The
 * driver then invokes the callback, which copies each frame's eight 32-bit values into arrListData
 * and logs the frame count in lstNumFrames. Callers read those two public fields to get the data.
 */
namespace PELRERIO.Cards.Modules
{
    using System;
    using Exceptions;

    using static Constants.GlobalEnums;
    using static Devices.Boards.AdqDriver;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public sealed class AIModule : Module
    {
        /// <summary>
        /// Holds the last range requested through AISetChannelAndRange or ReadSingleValue. It is
        /// stored before the driver call, so it changes even when that call fails.
        /// </summary>
        public ANALOG_RANGE Range { get; private set; }

        /// <summary>
        /// Full-scale raw value, 2^bits - 1: 65535 for 16 bits, or 262143 for 18 bits, which is the
        /// constructor default.
        /// </summary>
        public uint DigitalMax { get; private set; }

        public ADQDIModuleInfo AnalogModuleInfo;

        /// <summary>
        /// Delegate handed to the driver for continuous acquisition
        /// </summary>
        private adqAIReadContinuousCallback continuousCallback;

        /// <summary>
        /// Arraylist from 8
        /// </summary>
	    public volatile List<UInt32>[] arrListData = new List<UInt32>[8];

        /// <summary>
        /// New Number of Frames
        /// </summary>
        public volatile List<UInt32> lstNumFrames = new List<UInt32>();

        /// <summary>
        /// Creates one empty list per channel for the eight-channel layout the callbacks write
        /// into; AIReadContinuousStartAsync creates fresh lists again before each run.
        /// </summary>
        internal AIModule(ADQBoard board, uint moduleIndex, uint digitalMax = 262143)
            : base(board, moduleIndex)
        {
            // Initialize all List for 8 Analog Channels                                    
            for (int i = 0; i < arrListData.Length; i++)
            {
                this.arrListData[i] = new List<UInt32>();
            }

            // Initialize List NumFrames
            this.lstNumFrames = new List<uint>();

            // Set Resolution als Digit                                  
            this.DigitalMax = digitalMax;
        }

        #region Funktionen Async AIModule

        /// <summary>
        /// Like each wrapper below, this hides the base method with new, so a caller holding the
        /// object as Module reaches the base version directly. Any exception, AdqDriverException
        /// included, is rethrown as a plain Exception with the same message and the original as
        /// InnerException, so callers must look at InnerException to see the driver error.
        /// </summary>
        public new void AISetChannelAndRange(int channel, ANALOG_RANGE range)
        {
            Range = range;

            try
            {
                base.AISetChannelAndRange(channel, range);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// By default it requests eight channels with channelsToUse 0xFF and a null rangeIndex; the
        /// rate actually set comes back in actSamplingRate.
        /// </summary>
        public new void AISetChannelListAndFrequency(double samplingRate, out double actSamplingRate, uint numChannels = 8, byte channelsToUse = 0xFF, uint[] rangeIndex = null)
        {
            try
            {
                base.AISetChannelListAndFrequency(samplingRate, out actSamplingRate, numChannels, channelsToUse, rangeIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }            
        }

        public new void AIGetChannelHardwareRange(uint channelIndex, out uint rangeIndex)
        {
            try
            {
                base.AIGetChannelHardwareRange(channelIndex, out rangeIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AISetChannelHardwareRange(uint channelIndex, uint rangeIndex)
        {
            try
            {
                base.AISetChannelHardwareRange(channelIndex, rangeIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AIReadSingle(uint[] frame)
        {
            try
            {
                base.AIReadSingle(frame);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AIReadBuffer(uint[] frames, uint lenFrame, out uint numFramesReturned)
        {
            try
            {
                base.AIReadBuffer(frames, lenFrame, out numFramesReturned);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// The callback goes to the base start without being stored here, and unlike
        /// AIReadContinuousStartAsync this path leaves arrListData and lstNumFrames as they are.
        /// </summary>
        public new void AIReadContinuousStart(uint notifyAfterFrames, uint stopAfterFrames, adqAIReadContinuousCallback callback, IntPtr userContext)
        {
            try
            {
                base.AIReadContinuousStart(notifyAfterFrames, stopAfterFrames, callback, userContext);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AIReadContinuous(uint[] frames, uint lenFrame, out uint numFramesReturned, bool waitForData)
        {
            try
            {
                base.AIReadContinuous(frames, lenFrame, out numFramesReturned, waitForData);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AIReadContinuousStatus(bool waitForIdle, out uint numFramesAvailable, out bool running)
        {
            try
            {
                base.AIReadContinuousStatus(waitForIdle, out numFramesAvailable, out running);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AnalogGetSelectedCalibration(out uint calibrationId)
        {
            try
            {
                base.AnalogGetSelectedCalibration(out calibrationId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AnalogSelectCalibration(uint calibrationId)
        {
            try
            {
                base.AnalogSelectCalibration(calibrationId);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AnalogSetTemporaryCalibration(uint channelIndex, uint rangeIndex, double nominalPhysicalValue1, double actualPhysicalValue1, double nominalPhysicalValue2, double actualPhysicalValue2)
        {
            try
            {
                base.AnalogSetTemporaryCalibration(channelIndex, rangeIndex, nominalPhysicalValue1, actualPhysicalValue1, nominalPhysicalValue2, actualPhysicalValue2);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AnalogGetNumberOfUserCalibrations(out uint numUserCalibrations)
        {
            try
            {
                base.AnalogGetNumberOfUserCalibrations(out numUserCalibrations);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AISetCalibrationZero(uint channelIndex, uint rangeIndex)
        {
            try
            {
                base.AISetCalibrationZero(channelIndex, rangeIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AnalogGetCalibrationFactorAndConstant(uint channelIndex, uint rangeIndex, uint calibrationId, out double calibrationFactor, out double calibrationConstant)
        {
            try
            {
                base.AnalogGetCalibrationFactorAndConstant(channelIndex, rangeIndex, calibrationId, out calibrationFactor, out calibrationConstant);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            try
            {
                base.SetFrequency(nominalFrequency, out actualFrequency);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void EnableHardwareTrigger(uint startRisingEdge, uint startFallingEdge, uint stopRisingEdge, uint stopFallingEdge, bool autoRearm, bool supportChannelListPerTrigger, uint timeOut)
        {
            try
            {
                base.EnableHardwareTrigger(startRisingEdge, startFallingEdge, stopRisingEdge, stopFallingEdge, autoRearm, supportChannelListPerTrigger, timeOut);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void DisableHardwareTrigger()
        {
            try
            {
                base.DisableHardwareTrigger();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void ReadWithAdditionalInformation(uint informationID)
        {
            try
            {
                base.ReadWithAdditionalInformation(informationID);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void GetNumberOfValuesTransferred(out ulong numberOfValuesTransferred, out ulong timestampMicroseconds)
        {
            try
            {
                base.GetNumberOfValuesTransferred(out numberOfValuesTransferred, out timestampMicroseconds);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AISetChannelAveragingFactor(uint channelIndex, uint averagingFactor)
        {
            try
            {
                base.AISetChannelAveragingFactor(channelIndex, averagingFactor);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void AISetHardwareAveragingFactor(uint hardwareAveragingFactor)
        {
            try
            {
                base.AISetHardwareAveragingFactor(hardwareAveragingFactor);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void GetBoardSynchronStartInfo(ref ADQBoardSynchronStartInfo boardSynchronStartInfo)
        {
            try
            {
                base.GetBoardSynchronStartInfo(ref boardSynchronStartInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void ConfigBoardSynchronStart(uint groupIndex, uint moduleMap)
        {
            try
            {
                base.ConfigBoardSynchronStart(groupIndex, moduleMap);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public new void BoardSynchronStart(uint groupIndex)
        {
            try
            {
                base.BoardSynchronStart(groupIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Digital Max verändert sich mit Bitanzahl der Digitalen Daten, gerechnet aus 2^n + Vorzeichen          
        /// </summary> 
        public void SetResolution(uint numBits)
        {
            // Only 16 and 18 bits are accepted, giving DigitalMax 2^16 - 1 = 65535 or 2^18 - 1 =
            // 262143. Any other width throws and leaves DigitalMax unchanged.
            switch (numBits)
            {
                case 16:
                    this.DigitalMax = 65535;
                    break;
                case 18:
                    this.DigitalMax = 262143;
                    break;               
                default:
                    throw new AdqDriverException($"AOModule.SetResolution(): Resolution '{numBits}bit' is not valid !");
            }
        }

        /// <summary>
        /// Fresh lists are created before starting, so data from a previous run is dropped. Any
        /// list reference a caller kept from before no longer receives new values.
        /// </summary>
        public void AIReadContinuousStartAsync(uint numFramesNotify, adqAIReadContinuousCallback delCbFunc)
        {
            // Reset      

            // Initialize all List for 8 Analog Channels                     
            this.arrListData = new List<UInt32>[8];
            for (int i = 0; i < 8; i++)
            {
                // Ein Liste pro Kanal                         
                this.arrListData[i] = new List<uint>();
            }

            // Initialize List NumFrames                 
            this.lstNumFrames = new List<uint>();

            // numFramesNotify is forwarded as the notify count, with 0 for the stop-after-frames
            // argument and IntPtr.Zero as user context, so the callbacks receive no context
            // pointer.
            uint ret = adqAIReadContinuousStart(BoardIndex, 
                                                ModuleIndex, 
                                                numFramesNotify, 
                                                0, 
                                                delCbFunc, 
                                                IntPtr.Zero);

            // Keeping the delegate in a field of this object holds a managed reference after the
            // method returns. Native code keeps only a function pointer, and a delegate collected
            // by the garbage collector must not be called back.
            this.continuousCallback = delCbFunc;

            if (ret != 0)

                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
        }

        /// <summary>
        /// Each of these three factories returns a new delegate bound to this instance. Pass the
        /// returned object to AIReadContinuousStartAsync, which keeps it referenced for the run.
        /// </summary>
        public adqAIReadContinuousCallback GetDelegateToCallbackFunction()
        {
            return new adqAIReadContinuousCallback(cbFunc);
        }

        public adqAIReadContinuousCallback GetDelegateToCbFuncReducedFrames()
        {
            return new adqAIReadContinuousCallback(cbFuncReducedFrames);
        }

        public adqAIReadContinuousCallback GetDelegateToCbFuncEmpty()
        {
            return new adqAIReadContinuousCallback(cbFuncEmpty);
        }

        #endregion Funktionen Async AIModule

        /// <summary>
        /// Selects the channel and range in the driver, then reads one value. The read runs only
        /// after the selection succeeds, and Range is updated before either call.
        /// </summary>
        public void ReadSingleValue(int channel, ANALOG_RANGE range, out uint value)
        {
            this.Range = range;

            uint ret = adqAISetChannelAndRange(this.BoardIndex, this.ModuleIndex, (uint)channel, (uint)range);

            if (ret != 0)
            {                
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }

            ret = adqReadSingle(this.BoardIndex, this.ModuleIndex, out value);

            if (ret != 0)
            {                
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }               

        #region Callback Functions for Asynchrone Operation

        /// <summary>
        /// CallbackFunction of delegate adqAIReadContinuousCallback, invoked on DataReady Event         
        /// </summary>  
        uint cbFunc(uint boardIndex, uint moduleIndex, uint numFrames, IntPtr piValues, uint _adqError, IntPtr piUserContext, uint reasonForCall)
        {
            // DataReady Event, read out Data from Driver to Framwork           
            IntPtr ptr;
            // Values arrive frame by frame, eight channels per frame, four bytes each. The byte
            // offset of channel c in frame f is (f * 8 + c) * 4, so frame 2, channel 3 sits at 76.
            int ModuleAmoundOfChannels = 8;
            int amountOfChannelReads = 4; // Read is with piValues = pointer to 4 bytes (1 int32 per channel)

            // A call with zero frames adds nothing, not even an entry in lstNumFrames. Otherwise
            // one entry per call marks block boundaries in the flat per-channel lists: entries 100
            // and 50 mean each channel's first 100 values came from one call and the next 50 from
            // the following one.
            if (numFrames > 0)
            {
                for (int frame = 0; frame < numFrames; ++frame)
                {
                    for (int channel = 0; channel < ModuleAmoundOfChannels; channel++)
                    {
                        ptr = IntPtr.Add(piValues, ((frame * ModuleAmoundOfChannels) + channel) * amountOfChannelReads);
                        // Each value is read as Int32 and cast to uint, which keeps the bit
                        // pattern; a negative Int32 becomes a large unsigned number.
                        arrListData[channel].Add((uint)Marshal.ReadInt32(ptr));
                    }                    
                }

                // numFrames um Lücken als carriage return zu beachten             
                this.lstNumFrames.Add(numFrames);                               
            }
            
            return 0;
        }

        /// <summary>
        /// CallbackFunction of delegate adqAIReadContinuousCallback, TEST       
        /// </summary>  
        uint cbFuncReducedFrames(uint boardIndex, uint moduleIndex, uint numFrames, IntPtr piValues, uint _adqError, IntPtr piUserContext, uint reasonForCall)
        {
            // DataReady Event, read out Data from Driver to Framwork           
            IntPtr ptr;
            int ModuleAmoundOfChannels = 8;
            int amountOfChannelReads = 4; // Read is with piValues = pointer to 4 bytes (1 int32 per channel)
            // Copies at most 10 frames per call while lstNumFrames still records the full count.
            // With numFrames 25, each channel gains 10 values but the log gains 25, so the sum of
            // lstNumFrames can exceed the values stored per channel.
            int test = 10;

            if (numFrames > 0)
            {
                for (int frame = 0; frame < test && frame < numFrames; ++frame)
                {
                    for (int channel = 0; channel < ModuleAmoundOfChannels; channel++)
                    {
                        ptr = IntPtr.Add(piValues, ((frame * ModuleAmoundOfChannels) + channel) * amountOfChannelReads);
                        arrListData[channel].Add((uint)Marshal.ReadInt32(ptr));
                    }
                }

                // numFrames um Lücken als carriage return zu beachten             
                this.lstNumFrames.Add(numFrames);
            }

            return 0;
        }

        /// <summary>
        /// Stores no samples and logs every call's frame count, including zero, so lstNumFrames
        /// shows how often the driver called back and with how many frames.
        /// </summary>
        uint cbFuncEmpty(uint boardIndex, uint moduleIndex, uint numFrames, IntPtr piValues, uint _adqError, IntPtr piUserContext, uint reasonForCall)
        {
            this.lstNumFrames.Add(numFrames);
            return 0;
        }

        #endregion Callback Functions for Asynchrone Operation
    }
}
