/*
 * Declares platform-invoke bindings to the native driver library, plus the sequentially laid out,
 * 4-byte-packed structures and stdcall callback delegates that cross that boundary. Callers build
 * a structure through its ID constructor or Default factory so its leading Size and ID fields are
 * filled, then pass it by ref or through an unmanaged buffer to the matching import, and read the
 * results back out of it. Continuous reads, continuous writes and interrupts hand a managed
 * delegate to native code, which later calls it with raw pointers and an opaque user context. The
 * class keeps no state of its own beyond constants, so any open, configure, stop and close
 * ordering is kept by the native library and its callers, not here.
 */
using System;
using System.Runtime.InteropServices;

namespace PELRERIO.Devices.Boards
{
    /// <summary>
    /// Holds only constants, static extern imports, static size helpers and nested interop types;
    /// with no instance members it is used purely through static access, and being sealed nothing
    /// can extend it.
    /// </summary>
    public sealed class AdqDriver
    {
        /// <summary>
        /// Every DllImport below names this constant, so pointing the wrapper at a different native
        /// file means changing only this value; the library is loaded on the first call to any
        /// import, and a missing file surfaces then as DllNotFoundException rather than at startup.
        /// </summary>
        public const string ADQDEVICE_DLL = "adqDevice_64.dll";

        // Constants
        public const UInt32 ADQSystemInfo_ID = 0x00010000;
        /// <summary>
        /// These ID constants are what the struct constructors and Default factories store in each
        /// struct's ID field next to its marshaled Size; a struct created with a plain new() or
        /// default instead leaves both header fields at zero.
        /// </summary>
        public const UInt32 ADQBoardInfo_ID = 0x00020001;
        public const UInt32 ADQBoardPCIInfo_ID = 0x000D0000;
        public const UInt32 ADQGeneralModuleInfo_ID = 0x00030001;

        /// <summary>
        /// This value sizes the FilterTimePicoseconds array allocated in the ADQDIModuleInfo
        /// constructor, while that field's MarshalAs attribute uses the literal 4, so the two must
        /// change together or marshaling the struct no longer matches the allocated array.
        /// </summary>
        public const UInt32 ADQ_MAX_DI_FILTERS = 0x4;
        public const UInt32 ADQDIModuleInfo_ID = 0x00040001;
        public const UInt32 ADQDOModuleInfo_ID = 0x00040000;
        public const UInt32 ADQDIOModuleInfo_ID = 0x00040000;

        public const UInt32 ADQCNTRModuleInfo_ID = 0x00050000;

        /// <summary>
        /// Sets the SizeConst of ADQAIModuleInfo.Ranges, so that struct always carries this many
        /// inline ADQAIRange slots whatever NumberOfRanges says, and also sets the array length its
        /// constructor allocates.
        /// </summary>
        public const UInt32 ADQ_MAX_AI_RANGES = 0x8;
        public const UInt32 ADQAIModuleInfo_ID = 0x00060000;
        
        public const UInt32 ADQ_MAX_AO_RANGES = 0x8;
        public const UInt32 ADQAOModuleInfo_ID = 0x000A0000;

        public const UInt32 ADQI2CModuleInfo_ID = 0x000E0000;

        public const UInt32 ADQPWMModuleInfo_ID = 0x000F0000;

        public const UInt32 ADQHWTriggerInfo_ID = 0x000B0000;
        public const UInt32 ADQHWTriggerEnable_ID = 0x000C0000;

        public const UInt32 ADQIRQInfo_ID = 0x00070001;
        public const UInt32 ADQIRQEnable_ID = 0x00080001;
        public const UInt32 ADQIRQStatus_ID = 0x00090001;

        public const UInt32 ADQConfigCNTR8254_ID = 0x00100000;
        public const UInt32 ADQConfigCNTRCountDown32Bit_ID = 0x00200000;

        public const UInt32 SADQBoardSynchronStartInfo_ID = 0x00300000;

        /// <summary>
        /// Every import returns the native status as a raw UInt32; this wrapper never inspects it
        /// or throws, so each caller must check the returned value itself before trusting any out
        /// or ref results.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqOpen();

        /// <summary>
        /// With CharSet.Unicode, the string array is marshaled as an array of pointers to UTF-16
        /// copies made for the duration of the call; no element count is passed alongside it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqOpenEx(string[] hostNameOrIPAddress);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqClose();

        /// <summary>
        /// An out parameter needs no initialization by the caller; the marshaler copies the native
        /// value into the variable after the call returns.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetNumberOfUsers(out UInt32 numberOfUsers);

        /// <summary>
        /// All six are ref parameters, so C# requires each variable to be assigned before the call,
        /// even though the values of interest are the ones present after it returns.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetInternalError(ref UInt32 component, ref UInt32 file, ref UInt32 lineNumber, ref UInt32 aType, ref UInt32 errorParameter1, ref UInt32 errorParameter2);

        /// <summary>
        /// ADQSystemInfo contains only four UInt32 fields, so it is blittable and passed by ref as
        /// a pinned 16-byte block; build it with its constructor so Size and ID are set before the
        /// call.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetSystemInfo(ref ADQSystemInfo systemInfo);

        /// <summary>
        /// A raw-buffer alternative to the typed info calls: the byte array is pinned and
        /// bufferSize is sent separately, so bufferSize must not exceed buffer.Length; a buffer for
        /// ADQBoardPCIInfo, for example, needs the 20 bytes SizeOfBoardPCIInfo returns, and
        /// infoSize reports the size the native side gives back.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqQuery(UInt32 boardIndex, UInt32 moduleIndex, UInt32 Id, UInt32 subId, UInt32 bufferSize, [Out] byte[] buffer, out UInt32 infoSize);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetNumberOfBoards(out UInt32 numberOfBoards);

        /// <summary>
        /// ADQBoardInfo holds inline strings and a one-byte bool, so it is not blittable: the
        /// marshaler copies it into a native block, makes the call, then copies back, turning each
        /// UTF-16 character array into a string cut at its first null.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardInfo(UInt32 boardIndex, ref ADQBoardInfo boardInfo);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardPCIInfo(UInt32 boardIndex, ref ADQBoardPCIInfo boardPCIInfo);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardTTLVoltage(UInt32 boardIndex, out UInt32 voltage);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqSetBoardTTLVoltage(UInt32 boardIndex, UInt32 voltage);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetNumberOfModules(UInt32 boardIndex, out UInt32 numberOfModules);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetModuleType(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 moduleType);

        /// <summary>
        /// Takes the general info by ref and a separate caller-owned unmanaged block for the
        /// module-specific struct; the wrapper neither allocates nor frees that block, so a caller
        /// allocates moduleInfoSize bytes, for an AI module the 244 from SizeOfADQAIModuleInfo,
        /// writes a constructed struct into it with StructureToPtr so Size and ID are present,
        /// reads it back with PtrToStructure and frees it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetModuleInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQGeneralModuleInfo generalInfo, UInt32 moduleInfoSize, IntPtr moduleInfo, out UInt32 infoSize);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadSingle(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 value);

        /// <summary>
        /// UInt32[] is blittable, so the array is pinned and native code writes straight into it;
        /// its length is not passed, so it must hold at least numberOfValuesRequired elements, and
        /// numberOfValuesReturned tells how many were filled.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesRequired, UInt32[] values, out UInt32 numberOfValuesReturned);

        /// <summary>
        /// The delegate is turned into a stdcall function pointer that the garbage collector cannot
        /// see, so the caller must keep the delegate instance referenced, for example in a field,
        /// for as long as native code may call it; stopAfterValues is UInt64, so the count may
        /// exceed the UInt32 range used elsewhere.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 notifyAfterValues, UInt64 stopAfterValues, adqReadContinuousCallback readContinuousCallback, IntPtr readContinuousUserContext);

        /// <summary>
        /// waitForData has no MarshalAs, so it travels as a 4-byte Win32 BOOL, unlike the one-byte
        /// U1 booleans declared inside the structs.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesRequired, UInt32[] values, bool waitForData, out UInt32 numberOfValuesReturned);

        /// <summary>
        /// The out bool running is likewise read back from a 4-byte BOOL, with any nonzero value
        /// becoming true.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, bool waitForIdle, out UInt32 numberOfValuesAvailable, out bool running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteSingle(UInt32 boardIndex, UInt32 moduleIndex, UInt32 value);

        /// <summary>
        /// The values array is pinned and read in place; bufferSizeValues must not exceed
        /// values.Length because the array length itself is not sent.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, out UInt32 numberOfValuesWritten);

        /// <summary>
        /// Combines a first pinned buffer write with registering a callback; the same
        /// delegate-lifetime rule as adqReadContinuousStart applies, and the array is pinned only
        /// while this call runs.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, bool waitForWrite, UInt32 notifyAfterValues, out UInt32 numberOfValuesWritten, adqWriteContinuousCallback writeContinuousCallback, IntPtr writeContinuousUserContext);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, bool waitForWrite, out UInt32 numberOfValuesWritten);

        /// <summary>
        /// Mirrors adqWriteContinuous's counterpart for reads: waitForIdle goes in as a 4-byte
        /// BOOL, and numberOfValuesAcceptable and running come back as out values.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, bool waitForIdle, out UInt32 numberOfValuesAcceptable, out bool running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqStop(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDIOGetDirection(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 direction);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDIOSetDirection(UInt32 boardIndex, UInt32 moduleIndex, UInt32 direction);

        /// <summary>
        /// The filter time is a 64-bit value in both the getter and the setter, matching the UInt64
        /// element type of ADQDIModuleInfo.FilterTimePicoseconds.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDIOGetFilterPicoseconds(UInt32 boardIndex, UInt32 moduleIndex, out UInt64 filterPicoseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDIOSetFilterPicoseconds(UInt32 boardIndex, UInt32 moduleIndex, UInt64 filterPicoseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqResetBoard(UInt32 boardIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqResetModule(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadWithAdditionalInformation(UInt32 boardIndex, UInt32 moduleIndex, UInt32 informationID);

        /// <summary>
        /// Both results are UInt64, so transfer counts and timestamps are not limited to the 32-bit
        /// range used by most other counters in this file.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetNumberOfValuesTransferred(UInt32 boardIndex, UInt32 moduleIndex, out UInt64 numberOfValuesTransferred, out UInt64 timestampMicroseconds);

        /// <summary>
        /// The requested frequency goes in by value and the frequency actually set comes back
        /// separately in actualFrequency, which is the value to use for any later timing
        /// arithmetic.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqSetFrequency(UInt32 boardIndex, UInt32 moduleIndex, double nominalFrequency, out double actualFrequency);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetMaximumSampleFrequency(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfChannels, out double maximumSampleFrequency);

        /// <summary>
        /// ADQHWTriggerInfo contains a one-byte bool, so it is copied to native memory and back
        /// rather than pinned; its Size and ID must be set first, for example through
        /// ADQHWTriggerInfo.Default().
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetHWTriggerInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQHWTriggerInfo hwTriggerInfo);

        /// <summary>
        /// The enable struct is copied in and out by ref; waitForTrigger marshals as a 4-byte BOOL,
        /// and timeoutMilliseconds is passed alongside it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqEnableHWTrigger(UInt32 boardIndex, UInt32 moduleIndex, ref ADQHWTriggerEnable hwTriggerEnable, bool waitForTrigger, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDisableHWTrigger(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// ADQIRQInfo is 2072 marshaled bytes, mostly its 1024-character UTF-16 description, and is
        /// copied both ways because of its string and bool fields.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetIRQInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQInfo irqInfo);

        /// <summary>
        /// The IRQ callback follows the same lifetime rule as the continuous-transfer callbacks;
        /// the status-structure ID is passed as its own argument next to the callback and the
        /// opaque userContext pointer.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqEnableIRQ(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQEnable irqEnable, adqIrqCallback irqCallback, UInt32 adqIRQStatusID, IntPtr userContext);

        /// <summary>
        /// The status struct is passed by ref and filled on return; construct it with
        /// ADQIRQStatus.Default() so its Size and ID header is in place before the wait.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWaitIRQ(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQStatus irqStatus, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetIRQCount(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 irqCount);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDisableIRQ(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRConfig(UInt32 boardIndex, UInt32 moduleIndex, UInt32 clockSource, UInt32 counterMode, UInt32 startValue);

        /// <summary>
        /// The extended form takes an untyped pointer plus a byte count: a caller places a
        /// constructed ADQConfigCNTR8254 of 20 bytes or an ADQConfigCNTRCountDown32Bit of 32 bytes
        /// in unmanaged memory and passes the matching size from the helpers below.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRConfigEx(UInt32 boardIndex, UInt32 moduleIndex, UInt32 counterConfigSize, IntPtr counterConfig);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTREnable(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRDisable(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelAndRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIGetChannelHardwareRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, out UInt32 rangeIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelHardwareRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        /// <summary>
        /// Calls to this import are flagged by the Obsolete attribute;
        /// adqAISetChannelListAndFrequency takes the same channel array and count and additionally
        /// returns the actual frequency achieved.
        /// </summary>
        [Obsolete("adqAISetChannelList is deprecated, please use adqAISetChannelListAndFrequency instead.")]
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelList(UInt32 boardIndex, UInt32 moduleIndex, ADQAIChannel[] channels, UInt32 numberOfChannels);

        /// <summary>
        /// ADQAIChannel contains a U1 bool, so the array is not blittable: it is copied into native
        /// memory for the call as input only, each element taking 8 bytes, and numberOfChannels
        /// must not exceed the array length.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelListAndFrequency(UInt32 boardIndex, UInt32 moduleIndex, ADQAIChannel[] channels, UInt32 numberOfChannels, double nominalFrequency, out double actualFrequency);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelAveragingFactor(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 averagingFactor);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetHardwareAveragingFactor(UInt32 boardIndex, UInt32 moduleIndex, UInt32 hardwareAveragingFactor);

        /// <summary>
        /// The frame array is pinned and written in place; because only frameLength is passed, the
        /// array must be at least that long.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadSingle(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32[] frame);

        /// <summary>
        /// Only frameLength and numberOfFramesRequired reach native code, not the array length, so
        /// the caller must size the pinned frames array to cover everything the call may write;
        /// numberOfFramesReturned reports how many frames arrived.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32 numberOfFramesRequired, UInt32[] frames, out UInt32 numberOfFramesReturned);

        /// <summary>
        /// Continuous analog acquisition counts in frames rather than single values, with a 64-bit
        /// stop count; the delegate must stay referenced while acquisition may still call it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 notifyAfterFrames, UInt64 stopAfterFrames, adqAIReadContinuousCallback aiReadContinuousCallback, IntPtr readContinuousUserContext);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32 numberOfFramesRequired, UInt32[] frames, bool waitForData, out UInt32 numberOfFramesReturned);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, bool waitForIdle, out UInt32 numberOfFramesAvailable, out bool running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetSelectedCalibration(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 calibrationID);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogSelectCalibration(UInt32 boardIndex, UInt32 moduleIndex, UInt32 calibrationID);

        /// <summary>
        /// Takes two pairs of nominal and actual physical values for one channel and range, all as
        /// doubles.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogSetTemporaryCalibration(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex, double nominalPhysicalValue1, double actualPhysicalValue1, double nominalPhysicalValue2, double actualPhysicalValue2);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetCalibrationZero(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        /// <summary>
        /// The calibration date comes back as three separate out UInt32 parts rather than as a
        /// DateTime.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetCalibrationDate(UInt32 boardIndex, UInt32 moduleIndex, UInt32 calibrationId, out UInt32 year, out UInt32 month, out UInt32 day);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAOSendPulse(UInt32 boardIndex, UInt32 moduleIndex, UInt32 rangeIndex, double basePhysicalValue, UInt32 baseWidthMilliseconds, double pulsePhysicalValue, UInt32 pulseWidthMilliseconds, UInt32 repeatPulse);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetNumberOfUserCalibrations(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 numberOfUserCalibrations);

        /// <summary>
        /// Both the calibration factor and the constant come back as out doubles for the chosen
        /// channel, range and calibration ID.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetCalibrationFactorAndConstant(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex, UInt32 calibrationID, out double calibrationFactor, out double calibrationConstant);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CSetSlaveAddress(UInt32 boardIndex, UInt32 moduleIndex, UInt32 slaveAddress);

        /// <summary>
        /// The byte array is pinned and filled in place, so its length must be at least
        /// numberOfBytesRequired; numberOfBytesReturned gives the count actually read.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CRead(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesRequired, byte[] data, out UInt32 numberOfBytesReturned);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CWrite(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesToWrite, byte[] data, out UInt32 numberOfBytesWritten);

        /// <summary>
        /// Uses two separate pinned arrays, one read from and one written to, each with its own
        /// requested count and its own out count of bytes actually transferred.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CWriteThenRead(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesToWrite, byte[] writeData, out UInt32 numberOfBytesWritten, UInt32 numberOfBytesRequired, byte[] readData, out UInt32 numberOfBytesReturned);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMGetMaximumFrequency(UInt32 boardIndex, UInt32 moduleIndex, out double maximumFrequency);

        /// <summary>
        /// invert and hardwareTrigger marshal as 4-byte BOOLs; the requested frequency and on time
        /// go in, and the values the hardware settles on come back in actualFrequency and
        /// actualOnTime.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMConfig(UInt32 boardIndex, UInt32 moduleIndex, double nominalFrequency, double nominalOnTime, bool invert, bool hardwareTrigger, out double actualFrequency, out double actualOnTime);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMEnable(UInt32 boardIndex, UInt32 moduleIndex, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMDisable(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// Blocks for up to timeoutMilliseconds and returns the measured frequency and on time as
        /// out doubles.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqFINRead(UInt32 boardIndex, UInt32 moduleIndex, out double frequency, out double onTime, UInt32 timeoutMilliseconds);

        /// <summary>
        /// Left and right channels are configured independently with precision, two's-complement
        /// flag, signal frequency and amplitude, while the shared output frequency is returned as
        /// the actual value achieved.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineConfig(UInt32 boardIndex, UInt32 moduleIndex, double nominalOutputFrequency, UInt32 signalLeftPrecisionBits, bool signalLeftTwosComplement, double signalLeftSignalFrequency, double signalLeftAmplitude, UInt32 signalRightPrecisionBits, bool signalRightTwosComplement, double signalRightSignalFrequency, double signalRightAmplitude, out double actualOutputFrequency);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineStart(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// Changes only the per-channel signal frequency and amplitude; the precision and output
        /// frequency set by adqI2SOSineConfig are not part of this call.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineModify(UInt32 boardIndex, UInt32 moduleIndex, double signalLeftSignalFrequency, double signalLeftAmplitude, double signalRightSignalFrequency, double signalRightAmplitude);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineStop(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// ADQBoardSynchronStartInfo is five UInt32 fields, so it is blittable and passed by ref as
        /// a pinned 20-byte block.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardSynchronStartInfo(UInt32 boardIndex, ref ADQBoardSynchronStartInfo boardSynchronStartInfo);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqConfigBoardSynchronStart(UInt32 boardIndex, UInt32 groupIndex, UInt32 moduleMap);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqBoardSynchronStart(UInt32 boardIndex, UInt32 groupIndex);

        /// <summary>
        /// Marshal.SizeOf reports the unmanaged size produced by the StructLayout and MarshalAs
        /// attributes, not the managed footprint; for ADQSystemInfo that is four UInt32 fields, so
        /// 16 bytes.
        /// </summary>
        public static UInt32 SizeOfSystemInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQSystemInfo));
        }

        public static UInt32 SizeOfBoardInfo()
        {
            // Strings dominate this size: 64 + 256 + 16 + 256 UTF-16 characters take 1184 bytes
            // before any numeric field is counted.
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardInfo));
        }

        public static UInt32 SizeOfBoardPCIInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardPCIInfo));
        }

        public static UInt32 SizeOfGeneralModuleInfo()
        {
            // The 1024-character description alone is 2048 bytes, and with the Pack = 4 layout the
            // whole struct comes to 2084 bytes.
            return (UInt32)Marshal.SizeOf(typeof(ADQGeneralModuleInfo));
        }

        public static UInt32 SizeOfDIModuleInfo()
        {
            // Traced through the layout below, this returns 52 bytes.
            return (UInt32)Marshal.SizeOf(typeof(ADQDIModuleInfo));
        }

        public static UInt32 SizeOfDOModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQDOModuleInfo));
        }

        public static UInt32 SizeOfDIOModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQDIOModuleInfo));
        }

        public static UInt32 SizeOfADQCNTRModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQCNTRModuleInfo));
        }

        public static UInt32 SizeOfADQAIModuleInfo()
        {
            // Traced through the layout below, this returns 244 bytes: a 20-byte header followed
            // by eight 28-byte ranges.
            return (UInt32)Marshal.SizeOf(typeof(ADQAIModuleInfo));
        }

        public static UInt32 SizeOfADQAOModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQAOModuleInfo));
        }

        public static UInt32 SizeOfADQI2CModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQI2CModuleInfo));
        }

        public static UInt32 SizeOfADQPWMModuleInfo()
        {
            // Returns 20 under Pack = 4, where natural 8-byte alignment would give 24.
            return (UInt32)Marshal.SizeOf(typeof(ADQPWMModuleInfo));
        }

        public static UInt32 SizeOfHWTriggerInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerInfo));
        }

        public static UInt32 SizeOfHWTriggerEnable()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerEnable));
        }

        public static UInt32 SizeOfADQIRQInfo()
        {
            // Returns 2072 bytes for the IRQ info struct with its 1024-character description.
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQInfo));
        }

        public static UInt32 SizeOfADQIRQEnable()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQEnable));
        }

        public static UInt32 SizeOfADQIRQStatus()
        {
            // Returns 44 bytes for the IRQ status struct, as traced at its declaration.
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQStatus));
        }

        public static UInt32 SizeOfADQConfigCNTR8254()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTR8254));
        }

        public static UInt32 SizeOfADQConfigCNTRCountDown32Bit()
        {
            // Returns 32 bytes for the count-down configuration struct, as traced at its
            // declaration.
            return (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTRCountDown32Bit));
        }

        public static UInt32 SizeOfADQBoardSynchronStartInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardSynchronStartInfo));
        }

        /// <summary>
        /// Four UInt32 fields with no padding, so the struct is blittable and occupies 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQSystemInfo
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt32 DLLVersion;

            public UInt32 NumberOfBoards;

            /* Constructor */
            public ADQSystemInfo(UInt32 ID)
            {
                // Size comes from the same Marshal.SizeOf call that SizeOfSystemInfo uses, so the
                // header always matches the layout declared here.
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQSystemInfo));
                this.ID = ID;
                this.DLLVersion = 0;
                this.NumberOfBoards = 0;
            }
        }

        /// <summary>
        /// CharSet.Unicode makes each ByValTStr field an inline array of UTF-16 characters;
        /// SizeConst counts characters including the terminating null, so BoardName holds at most
        /// 63 visible characters and occupies 128 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct ADQBoardInfo
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt16 VendorID;
            public UInt16 DeviceID;
            public UInt32 SerialNumber;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] /* TCHAR */
			public String BoardName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] /* TCHAR */
			public String BoardDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] /* TCHAR */
			public String DriverName;

			public UInt32 DriverVersion;

			public UInt32 TTLVoltageLevel;
			public UInt32 BusType;

			/// <summary>
			/// U1 stores the flag in a single byte instead of the 4-byte BOOL the marshaler would
			/// otherwise use for a bool field.
			/// </summary>
			[MarshalAs(UnmanagedType.U1)]
			public Boolean Remote;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] /* TCHAR */
			public String RemoteIPAddressOrHostName;

			public UInt32 FirmwareVersion;

			public UInt32 NumberOfModules;


            /* Constructor */
            public ADQBoardInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQBoardInfo));
                this.ID = ID;
                this.VendorID = 0;
                this.DeviceID = 0;
                this.SerialNumber = 0;
                this.BoardName = "";
                this.BoardDescription = "";
                this.DriverName = "";
                this.DriverVersion = 0;
                this.TTLVoltageLevel = 0;
                this.BusType = 0;
                this.Remote = false;
                this.RemoteIPAddressOrHostName = "";
                this.FirmwareVersion = 0;
                this.NumberOfModules = 0;
            }
        }

        /// <summary>
        /// Five UInt32 fields and no padding, so this struct is blittable and 20 bytes long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQBoardPCIInfo
        {
            public UInt32 Size;
            public UInt32 ID;

			public UInt32 BusNumber;
			public UInt32 DeviceNumber;
			public UInt32 FunctionNumber;

			/* Constructor */
			public ADQBoardPCIInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQBoardPCIInfo));
				this.ID = ID;
				this.BusNumber = 0;
				this.DeviceNumber = 0;
				this.FunctionNumber = 0;
			}


			/// <summary>
			/// Pairs the struct with ADQBoardPCIInfo_ID, so callers don't have to pick the ID
			/// constant themselves.
			/// </summary>
			public static ADQBoardPCIInfo Default()
			{
				return new ADQBoardPCIInfo(ADQBoardPCIInfo_ID);
			}
        }

		/// <summary>
		/// Offsets under Pack = 4: the description ends at 2056, ModuleType sits at 2056, the
		/// one-byte IsIRQSource at 2060, ClockType at 2064, and the double at 2068 instead of the
		/// 2072 natural alignment would choose, for a total of 2084 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct ADQGeneralModuleInfo
        {
            public UInt32 Size;

            public UInt32 ID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)] /* TCHAR */
			public String ModuleDescription;

			public UInt32 ModuleType;
			[MarshalAs(UnmanagedType.U1)]
			public Boolean IsIRQSource;

			public UInt32 ClockType;
			public Double ClockBaseFrequencyHz;
			public UInt32 ClockMinimumDivider;

            public UInt32 InternalDataBufferSizeValues;

			/// <summary>
			/// Default passes the ID explicitly; writing new ADQGeneralModuleInfo() with no
			/// argument picks the implicit parameterless struct constructor instead, which leaves
			/// Size and ID at zero despite the optional parameter.
			/// </summary>
			public static ADQGeneralModuleInfo Default()
			{
				return new ADQGeneralModuleInfo(ADQGeneralModuleInfo_ID);
			}

			/* Constructor */
			public ADQGeneralModuleInfo(UInt32 ID = ADQGeneralModuleInfo_ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQGeneralModuleInfo));

				this.ID = ID;

				this.ModuleDescription = "";
				this.ModuleType = 0;
				this.IsIRQSource = false;
				this.ClockType = 0x00080000;
				this.ClockBaseFrequencyHz = 0.0;
				this.ClockMinimumDivider = 0;

                this.InternalDataBufferSizeValues = 0;
			}
        }

        /// <summary>
        /// Layout trace: the two one-byte flags sit at 12 and 13, NumberOfFilters is padded to 16,
        /// and the four UInt64 entries start at 20 because Pack = 4 caps their alignment at 4,
        /// ending at 52 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQDIModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;

			public UInt32 PortWidthBits;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean IsOptoIsolated;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean IsTTL;

			public UInt32 NumberOfFilters;

            /// <summary>
            /// Marshaled inline as exactly four 64-bit values; a struct made with default() leaves
            /// the array null instead of allocating it the way the constructor does.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public UInt64[] FilterTimePicoseconds;

			public static ADQDIModuleInfo Default()
			{
				return new ADQDIModuleInfo(ADQDIModuleInfo_ID);
			}

            /* Constructor */
            public ADQDIModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQDIModuleInfo));

                this.ID = ID;

                this.PortWidthBits = 0;
                this.IsOptoIsolated = false;
				this.IsTTL = false;

				this.NumberOfFilters = 0;
                this.FilterTimePicoseconds = new UInt64[ADQ_MAX_DI_FILTERS];
            }
        }

        /// <summary>
        /// PortWidthBits at 8, then two one-byte flags at 12 and 13, padded up to a 16-byte total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQDOModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;

			public UInt32 PortWidthBits;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean IsOptoIsolated;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean IsTTL;

			public static ADQDOModuleInfo Default()
			{
				return new ADQDOModuleInfo(ADQDOModuleInfo_ID);
			}

			/* Constructor */
			public ADQDOModuleInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQDOModuleInfo));

				this.ID = ID;

                this.PortWidthBits = 0;
                this.IsOptoIsolated = false;
                this.IsTTL = false;
            }
        }

        /// <summary>
        /// Same field sequence and 16-byte marshaled size as ADQDOModuleInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQDIOModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;

			public UInt32 PortWidthBits;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean IsOptoIsolated;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean IsTTL;

			public static ADQDIOModuleInfo Default()
			{
				return new ADQDIOModuleInfo(ADQDIOModuleInfo_ID);
			}

			/* Constructor */
			public ADQDIOModuleInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQDIOModuleInfo));

				this.ID = ID;

				this.PortWidthBits = 0;
                this.IsOptoIsolated = false;
                this.IsTTL = false;
            }
        }

		/// <summary>
		/// Five UInt32 fields, blittable, 20 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ADQCNTRModuleInfo
		{
			public UInt32 Size;
			public UInt32 ID;
			
			public UInt32 CounterType;
			public UInt32 WidthBits;
			public UInt32 ClockSources;

			public static ADQCNTRModuleInfo Default()
			{
				return new ADQCNTRModuleInfo(ADQCNTRModuleInfo_ID);
			}

			/* Constructor */
			public ADQCNTRModuleInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQCNTRModuleInfo));

				this.ID = ID;
				this.CounterType = 0;
				this.WidthBits = 0;
				this.ClockSources = 0;
			}
		}

        /// <summary>
        /// The U1 flag takes one byte and RangeIndex is aligned to offset 4, so each element is 8
        /// bytes; the bool also makes the type non-blittable, so arrays of it are copied rather
        /// than pinned.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAIChannel
        {
            [MarshalAs(UnmanagedType.U1)]
            public Boolean AcquireChannel;
            public UInt32 RangeIndex;
        }

        /// <summary>
        /// Three UInt32 fields at 0, 4 and 8 put the doubles at 12 and 20 under Pack = 4, so each
        /// range is 28 bytes; natural alignment would give 16, 24 and a 32-byte total. With no
        /// constructor, instances start zeroed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAIRange
        {
            public UInt32 DigitalMin;
            public UInt32 DigitalMax;
            public UInt32 PhysicalUnit;
            public Double PhysicalMin;
            public Double PhysicalMax;
        }

        /// <summary>
        /// Same 28-byte layout as ADQAIRange.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAORange
        {
            public UInt32 DigitalMin;
            public UInt32 DigitalMax;
            public UInt32 PhysicalUnit;
            public Double PhysicalMin;
            public Double PhysicalMax;
        }

        /// <summary>
        /// Layout trace: NumberOfChannels at 8, the two one-byte flags at 12 and 13, NumberOfRanges
        /// padded to 16, and Ranges from 20 through 244.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAIModuleInfo
        {
            public UInt32 Size;

            public UInt32 ID;

            public UInt32 NumberOfChannels;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean SharedDataRate;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean RangeInfoPerChannel;
            public UInt32 NumberOfRanges;

            /// <summary>
            /// ByValArray places all eight ranges inline, 8 × 28 = 224 bytes, rather than as a
            /// pointer to a separate array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ADQ_MAX_AI_RANGES)]
            public ADQAIRange[] Ranges;

            public static ADQAIModuleInfo Default()
            {
                return new ADQAIModuleInfo(ADQAIModuleInfo_ID);
            }

            /* Constructor */
            public ADQAIModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQAIModuleInfo));

                this.ID = ID;

                this.NumberOfChannels = 0;
                this.SharedDataRate = false;
                this.RangeInfoPerChannel = false;
                this.NumberOfRanges = 0;
                // The constructor allocates exactly ADQ_MAX_AI_RANGES slots;
                // default(ADQAIModuleInfo) would leave Ranges null.
                this.Ranges = new ADQAIRange[ADQ_MAX_AI_RANGES];
            }
        }

        /// <summary>
        /// Size, ID and NumberOfRanges take 12 bytes, followed by the inline range slots.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAOModuleInfo
        {
            public UInt32 Size;
 
            public UInt32 ID;

            public UInt32 NumberOfRanges;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ADQ_MAX_AI_RANGES)]
            public ADQAORange[] Ranges;

            public static ADQAOModuleInfo Default()
            {
                return new ADQAOModuleInfo(ADQAOModuleInfo_ID);
            }

            /* Constructor */
            public ADQAOModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQAOModuleInfo));

                this.ID = ID;

                this.NumberOfRanges = 0;
                this.Ranges = new ADQAORange[ADQ_MAX_AO_RANGES];
            }
        }

        /// <summary>
        /// Three UInt32 fields, then two one-byte flags at 12 and 13, padded to a 16-byte total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQI2CModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;

			public UInt32 SpeedBitsPerSecond;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean Supports7BitAddresses;
			[MarshalAs(UnmanagedType.U1)]
			public Boolean Supports10BitAddresses;

            /// <summary>
            /// A static field rather than a factory method, built once when the type is first used;
            /// reading it yields a copy, but assigning to a member through ADQI2CModuleInfo.Default
            /// changes the shared value for every later reader.
            /// </summary>
            public static ADQI2CModuleInfo Default = new ADQI2CModuleInfo(ADQI2CModuleInfo_ID);

			/* Constructor */
			public ADQI2CModuleInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQI2CModuleInfo));
				this.ID = ID;
				this.SpeedBitsPerSecond = 0;
				this.Supports7BitAddresses = false;
				this.Supports10BitAddresses = false;
			}
        }

		/// <summary>
		/// Blittable; the double sits at 8 and MinimumDivider at 16, for 20 bytes under Pack = 4
		/// where natural alignment would pad the struct to 24.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ADQPWMModuleInfo
		{
			public UInt32 Size;
			public UInt32 ID;

			public Double BaseFrequencyHz;
			public UInt32 MinimumDivider;

			public static ADQPWMModuleInfo Default()
			{
				return new ADQPWMModuleInfo(ADQPWMModuleInfo_ID);
			}

			/* Constructor */
			public ADQPWMModuleInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQPWMModuleInfo));

				this.ID = ID;

				this.BaseFrequencyHz = 0.0;
				this.MinimumDivider = 0;
			}
		}

        /// <summary>
        /// Four UInt32 fields followed by a one-byte flag at 16, padded to 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQHWTriggerInfo
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt32 HWTriggerStartSource;
            public UInt32 HWTriggerStopSource;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean SupportsChannelListPerTrigger;

			/* Constructor */
			public ADQHWTriggerInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerInfo));
				this.ID = ID;
				this.HWTriggerStartSource = 0;
				this.HWTriggerStopSource = 0;
                this.SupportsChannelListPerTrigger = false;
			}

			
			public static ADQHWTriggerInfo Default()
			{
				return new ADQHWTriggerInfo(ADQHWTriggerInfo_ID);
			}
        }

        /// <summary>
        /// Six UInt32 fields fill 24 bytes; the two one-byte flags at 24 and 25 bring the padded
        /// total to 28.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQHWTriggerEnable
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt32 HWTriggerStartRisingEdge;
            public UInt32 HWTriggerStartFallingEdge;

			public UInt32 HWTriggerStopRisingEdge;
			public UInt32 HWTriggerStopFallingEdge;

			[MarshalAs(UnmanagedType.U1)]
			public Boolean ChannelListPerTrigger;
			[MarshalAs(UnmanagedType.U1)]
			public Boolean AutomaticRearm;

			/* Constructor */
			public ADQHWTriggerEnable(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerEnable));
				this.ID = ID;
				this.HWTriggerStartRisingEdge = 0;
				this.HWTriggerStartFallingEdge = 0;
				this.HWTriggerStopRisingEdge = 0;
				this.HWTriggerStopFallingEdge = 0;
                this.ChannelListPerTrigger = false;
                this.AutomaticRearm = false;
			}

			
			public static ADQHWTriggerEnable Default()
			{
				return new ADQHWTriggerEnable(ADQHWTriggerEnable_ID);
			}
        }

        /// <summary>
        /// Layout trace: the description spans 8 to 2056, the two one-byte flags sit at 2056 and
        /// 2057, and the three UInt32 fields start at 2060, for 2072 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct ADQIRQInfo
        {
            public UInt32 Size;
            public UInt32 ID;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public String IRQDescription;

            [MarshalAs(UnmanagedType.U1)]
            public Boolean SupportsBitChange;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean SupportsBitPatternCompare;
            public UInt32 SupportsExternal;
            public UInt32 SupportsPortStatusError;
            public UInt32 SupportsFaultRecovery;


            public static ADQIRQInfo Default()
            {
                return new ADQIRQInfo(ADQIRQInfo_ID);
            }

            /* Constructor */
            public ADQIRQInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQIRQInfo));
                this.ID = ID;
                this.IRQDescription = "";
                this.SupportsBitChange = false;
                this.SupportsBitPatternCompare = false;
                this.SupportsExternal = 0;
                this.SupportsPortStatusError = 0;
                this.SupportsFaultRecovery = 0;
            }
        }

        /// <summary>
        /// Layout trace: PortBitPatternCompare is one byte at 16, PortBitPatternValue resumes at
        /// 20, and ResetIRQCount lands at 40, so the struct pads out to 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQIRQEnable
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt32 PortBitChangeRisingEdge;
            public UInt32 PortBitChangeFallingEdge;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean PortBitPatternCompare;
            public UInt32 PortBitPatternValue;
            public UInt32 ExternalRisingEdge;
            public UInt32 ExternalFallingEdge;
            public UInt32 PortStatusError;
            public UInt32 FaultRecovery;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean ResetIRQCount;


            public static ADQIRQEnable Default()
            {
                return new ADQIRQEnable(ADQIRQEnable_ID);
            }
            /* Constructor */
            public ADQIRQEnable(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQIRQEnable));
                this.ID = ID;
                this.PortBitChangeRisingEdge = 0;
                this.PortBitChangeFallingEdge = 0;
                this.PortBitPatternCompare = false;
                this.PortBitPatternValue = 0;
                this.ExternalRisingEdge = 0;
                this.ExternalFallingEdge = 0;
                this.PortStatusError = 0;
                this.FaultRecovery = 0;
                this.ResetIRQCount = false;
            }
        }

        /// <summary>
        /// Layout trace: the one-byte PortBitPatternCompare at 20 is followed by the remaining
        /// UInt32 fields from 24 to TriggerValue at 40, for 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQIRQStatus
        {
            public UInt32 Size;
            public UInt32 ID;

            public UInt32 IRQCount;
            public UInt32 PortBitChangeRisingEdge;
            public UInt32 PortBitChangeFallingEdge;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean PortBitPatternCompare;
            public UInt32 ExternalRisingEdge;
            public UInt32 ExternalFallingEdge;
            public UInt32 PortStatusError;
            public UInt32 FaultRecovery;
            public UInt32 TriggerValue;


            /// <summary>
            /// This is the form adqWaitIRQ expects to receive, with Size and ID already set.
            /// </summary>
            public static ADQIRQStatus Default()
            {
                return new ADQIRQStatus(ADQIRQStatus_ID);
            }

            /* Constructor */
            public ADQIRQStatus(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQIRQStatus));
                this.ID = ID;
                this.IRQCount = 0;
                this.PortBitChangeRisingEdge = 0;
                this.PortBitChangeFallingEdge = 0;
                this.PortBitPatternCompare = false;
                this.ExternalRisingEdge = 0;
                this.ExternalFallingEdge = 0;
                this.PortStatusError = 0;
                this.FaultRecovery = 0;
                this.TriggerValue = 0;
            }
        }

		/// <summary>
		/// Five UInt32 fields, blittable, 20 bytes; it reaches the driver through the pointer
		/// argument of adqCNTRConfigEx.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ADQConfigCNTR8254
		{
			public UInt32 Size;
			public UInt32 ID;
			
			public UInt32 ClockSource;
			public UInt32 CNTR8254Mode;
			public UInt32 StartValue;

			/* Constructor */
			public ADQConfigCNTR8254(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTR8254));
				this.ID = ID;
				this.ClockSource = 0;
				this.CNTR8254Mode = 0;
				this.StartValue = 0;
			}
		}

		/// <summary>
		/// Layout trace: OneShot is one byte at 20, StrobeValue resumes at 24, and the three
		/// one-byte flags sit at 28, 29 and 30, for a padded total of 32 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ADQConfigCNTRCountDown32Bit
		{
			public UInt32 Size;
			public UInt32 ID;
			
			public UInt32 ClockSource;
			public UInt32 StartValue;
			public UInt32 ThresholdValue;
			
			[MarshalAs(UnmanagedType.U1)]
			public Boolean OneShot;
			
			public UInt32 StrobeValue;
			
			[MarshalAs(UnmanagedType.U1)]
			public Boolean StrobeInvert;
			[MarshalAs(UnmanagedType.U1)]
			public Boolean HardwareGate;
			[MarshalAs(UnmanagedType.U1)]
			public Boolean HardwareTrigger;

			/* Constructor */
			public ADQConfigCNTRCountDown32Bit(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTRCountDown32Bit));
				this.ID = ID;
				this.ClockSource = 0;
				this.StartValue = 0;
				this.ThresholdValue = 0;
				this.OneShot = false;
				this.StrobeValue = 0;
				this.StrobeInvert = false;
				this.HardwareGate = false;
				this.HardwareTrigger = false;
			}
		}

		/// <summary>
		/// Five UInt32 fields, so the struct is blittable and 20 bytes long.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct ADQBoardSynchronStartInfo
		{
			public UInt32 Size;
			public UInt32 ID;

			public UInt32 NumberOfGroups;
			public UInt32 SizeOfGroup;

			public UInt32 ModuleMap;

			/* Constructor */
			public ADQBoardSynchronStartInfo(UInt32 ID)
			{
				this.Size = (UInt32)Marshal.SizeOf(typeof(ADQBoardSynchronStartInfo));
				this.ID = ID;
				this.NumberOfGroups = 0;
				this.SizeOfGroup = 0;
				this.ModuleMap = 0;
			}
		}

        /// <summary>
        /// Native code calls this through a stdcall pointer; values arrives as a raw pointer, so a
        /// handler copies the data out, for example with Marshal.Copy using numberOfValuesAvailable
        /// as the count, and userContext is the IntPtr given to adqReadContinuousStart.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqReadContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesAvailable, IntPtr values, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// Because numberOfValuesWritten is an out parameter, every handler must assign it on all
        /// paths before returning, and that count flows back to the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqWriteContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesAcceptable, IntPtr values, out UInt32 numberOfValuesWritten, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// Same pattern as the value callback, but counts and data are in frames, and frames is a
        /// raw pointer to native memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqAIReadContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfFramesAvailable, IntPtr frames, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// The status is handed to the delegate by ref, so the marshaler converts the native
        /// pointer into an ADQIRQStatus for the handler to read.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqIrqCallback(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQStatus irqStatus, UInt32 adqError, IntPtr userContext);
    }
}
