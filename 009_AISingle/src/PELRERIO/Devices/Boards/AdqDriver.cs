/*
 * Declares the managed side of a native device library: constants, struct layouts, callback
 * delegate types and static extern entry points. The entry points cover system and board
 * discovery, per-module reads and writes, analog channel lists, hardware triggers, interrupts,
 * counters, calibration, I2C, PWM and sine output. Every struct that begins with Size and ID gets
 * both from its one-argument constructor, with Size taken from Marshal.SizeOf, so the native side
 * receives the marshaled byte count rather than the managed one. Structs travel by ref, so the
 * marshaler copies them in before each call and back out after it; a few imports take a raw IntPtr
 * plus a size instead. The static SizeOf helpers at the end return those same byte counts, and
 * native code calls back into managed code through the StdCall delegate types.
 */
using System;
using System.Runtime.InteropServices;

namespace PELRERIO.Devices.Boards
{
    public sealed class AdqDriver
    {
        /// <summary>
        /// Every DllImport below names this constant, so the runtime looks the library up by this
        /// file name the first time any import is invoked. If it cannot be found, that first call
        /// throws DllNotFoundException; nothing fails when the class itself is loaded.
        /// </summary>
        public const string ADQDEVICE_DLL = "adqDevice_64.dll";

        /// <summary>
        /// The struct constructors below each take an ID to store next to Size, and these constants
        /// carry names matching those structs. Their bit patterns are opaque here and pass through
        /// unchanged.
        /// </summary>
        public const UInt32 ADQSystemInfo_ID = 0x00010000;
        public const UInt32 ADQBoardInfo_ID = 0x00020001;
        public const UInt32 ADQBoardPCIInfo_ID = 0x000D0000;
        public const UInt32 ADQGeneralModuleInfo_ID = 0x00030001;
        public const UInt32 ADQHWTriggerInfo_ID = 0x000B0000;
        public const UInt32 ADQHWTriggerEnable_ID = 0x000C0000;
        /// <summary>
        /// Sets both the SizeConst of ADQDIModuleInfo.FilterTimePicoseconds and the array length
        /// its constructor allocates. Changing it changes that struct's marshaled size by 8 bytes
        /// per entry, so it has to agree with the native layout.
        /// </summary>
        public const UInt32 ADQ_MAX_DI_FILTERS = 4;
        public const UInt32 ADQDIModuleInfo_ID = 0x00040001;
        public const UInt32 ADQDOModuleInfo_ID = 0x00040000;
        public const UInt32 ADQDIOModuleInfo_ID = 0x00040000;
        public const UInt32 ADQCNTRModuleInfo_ID = 0x00050000;
        /// <summary>
        /// Plays the same role for ADQAIModuleInfo.Ranges: each of the 8 inline entries is a
        /// 28-byte ADQAIRange, so this constant accounts for 224 bytes of that struct.
        /// </summary>
        public const UInt32 ADQ_MAX_AI_RANGES = 8;
        public const UInt32 ADQAIModuleInfo_ID = 0x00060000;
        /// <summary>
        /// Counterpart for ADQAOModuleInfo.Ranges, also 8 inline 28-byte ADQAORange entries, 224
        /// bytes in all.
        /// </summary>
        public const UInt32 ADQ_MAX_AO_RANGES = 8;
        public const UInt32 ADQAOModuleInfo_ID = 0x000A0000;
        public const UInt32 ADQI2CModuleInfo_ID = 0x000E0000;
        public const UInt32 ADQPWMModuleInfo_ID = 0x000F0000;
        public const UInt32 ADQIRQInfo_ID = 0x00070001;
        public const UInt32 ADQIRQEnable_ID = 0x00080001;
        public const UInt32 ADQIRQStatus_ID = 0x00090001;
        public const UInt32 ADQConfigCNTR8254_ID = 0x00100000;
        public const UInt32 ADQConfigCNTRCountDown32Bit_ID = 0x00200000;
        public const UInt32 SADQBoardSynchronStartInfo_ID = 0x00300000;

        /* .NET wrappers around adqDevice_64.dll functions */
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqOpen();

        /// <summary>
        /// The string array is marshaled as a native array of pointers to null-terminated UTF-16
        /// strings, one per element. CharSet.Unicode matches the LPWStr element type.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqOpenEx([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] String[] hostNameOrIPAddress);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqClose();

        /// <summary>
        /// An out parameter needs no value before the call. The count comes back through
        /// numberOfUsers, separate from the UInt32 the function returns.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetNumberOfUsers(out UInt32 numberOfUsers);

        /// <summary>
        /// All six arguments are ref, so C# requires each to be assigned before the call. Their
        /// values are copied in, and the native results are copied back into the same variables.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetInternalError(ref UInt32 component, ref UInt32 file, ref UInt32 lineNumber, ref UInt32 aType, ref UInt32 errorParameter1, ref UInt32 errorParameter2);

        /// <summary>
        /// Four UInt32 fields with Pack 4 give a 16-byte block, so Size holds 16 after
        /// construction.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQSystemInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt32 DLLVersion;
            public UInt32 NumberOfBoards;

            public ADQSystemInfo(UInt32 ID)
            {
                // A struct built with new ADQSystemInfo() or default leaves Size and ID at 0,
                // because only this constructor fills them. The same holds for every struct below
                // that has a Size field.
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQSystemInfo));
                this.ID = ID;
                this.DLLVersion = 0;
                this.NumberOfBoards = 0;
            }
        }

        /// <summary>
        /// Because the struct is passed by ref, the caller's Size and ID go in, and DLLVersion and
        /// NumberOfBoards are copied back out after the call.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetSystemInfo(ref ADQSystemInfo systemInfo);

        /// <summary>
        /// buffer is a blittable byte array, pinned for the call and marked [Out], so native writes
        /// land in it directly. bufferSize travels separately, and nothing here ties it to
        /// buffer.Length, so the caller keeps the two consistent. infoSize comes back as a separate
        /// output.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqQuery(UInt32 boardIndex, UInt32 moduleIndex, UInt32 Id, UInt32 subId, UInt32 bufferSize, [Out] Byte[] buffer, out UInt32 infoSize);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetNumberOfBoards(out UInt32 numberOfBoards);

        /// <summary>
        /// CharSet.Unicode makes each ByValTStr field an inline block of UTF-16 characters at two
        /// bytes each, so BoardName alone takes 128 bytes. The struct is therefore not blittable
        /// and is converted field by field on every call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct ADQBoardInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt16 VendorID;
            public UInt16 DeviceID;
            public UInt32 SerialNumber;
            /// <summary>
            /// ByValTStr reserves SizeConst characters including the terminating null. At most 63
            /// characters of BoardName survive marshaling, and longer strings are truncated.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public String BoardName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public String BoardDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public String DriverName;
            public UInt32 DriverVersion;
            public UInt32 TTLVoltageLevel;
            public UInt32 BusType;
            /// <summary>
            /// Without U1, a Boolean field marshals as a 4-byte Win32 BOOL. U1 shrinks it to one
            /// byte, which moves the offset of every later field, so this attribute must match the
            /// native layout.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public Boolean Remote;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public String RemoteIPAddressOrHostName;
            public UInt32 FirmwareVersion;
            public UInt32 NumberOfModules;

            /// <summary>
            /// Apart from Size and ID, every field starts at zero or an empty string. All of them
            /// are replaced when the marshaler copies the struct back after a by-ref call.
            /// </summary>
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
        /// ADQBoardInfo is non-blittable, so the ref argument goes through a temporary native copy.
        /// The copy is filled from the managed struct before the call and converted back, strings
        /// included, afterwards.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetBoardInfo(UInt32 boardIndex, ref ADQBoardInfo boardInfo);
        
        /// <summary>
        /// Five UInt32 fields with no padding make 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQBoardPCIInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt32 BusNumber;
            public UInt32 DeviceNumber;
            public UInt32 FunctionNumber;

            public ADQBoardPCIInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQBoardPCIInfo));
                this.ID = ID;
                this.BusNumber = 0;
                this.DeviceNumber = 0;
                this.FunctionNumber = 0;
            }
        }

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetBoardPCIInfo(UInt32 boardIndex, ref ADQBoardPCIInfo boardPCIInfo);

        /// <summary>
        /// The voltage comes back through out here, while adqSetBoardTTLVoltage takes the same
        /// UInt32 by value.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetBoardTTLVoltage(UInt32 boardIndex, out UInt32 voltage);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqSetBoardTTLVoltage(UInt32 boardIndex, UInt32 voltage);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetNumberOfModules(UInt32 boardIndex, out UInt32 numberOfModules);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetModuleType(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 moduleType);

        /// <summary>
        /// The 1024-character description is 2048 bytes of UTF-16 and dominates the layout.
        /// IsIRQSource sits at 2060 with three padding bytes, and ClockType at 2064. With Pack 4
        /// the Double ClockBaseFrequencyHz sits at offset 2068 instead of the 2072 that 8-byte
        /// alignment would give, and the struct marshals to 2084 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct ADQGeneralModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public String ModuleDescription;
            public UInt32 ModuleType;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean IsIRQSource;
            public UInt32 ClockType;
            public Double ClockBaseFrequencyHz;
            public UInt32 ClockMinimumDivider;
            public UInt32 InternalDataBufferSizeValues;

            public ADQGeneralModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQGeneralModuleInfo));
                this.ID = ID;
                this.ModuleDescription = "";
                this.ModuleType = 0;
                this.IsIRQSource = false;
                // This is the only field besides Size and ID with a nonzero default. It is a
                // single set bit, 1 << 19 = 524288, which is what the native side receives as
                // ClockType unless the caller changes it.
                this.ClockType = 1 << 19;
                this.ClockBaseFrequencyHz = 0;
                this.ClockMinimumDivider = 0;
                this.InternalDataBufferSizeValues = 0;
            }
        }

        /// <summary>
        /// The general info is marshaled by ref, but the module-specific struct goes through a raw
        /// IntPtr. The caller allocates unmanaged memory, for example with Marshal.AllocHGlobal,
        /// and writes a constructed struct into it with Marshal.StructureToPtr. It then passes the
        /// matching SizeOf helper result as moduleInfoSize, reads the result back with
        /// Marshal.PtrToStructure, and frees the memory.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqGetModuleInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQGeneralModuleInfo generalInfo, UInt32 moduleInfoSize, IntPtr moduleInfo, out UInt32 infoSize); 
        
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqReadSingle(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 value);

        /// <summary>
        /// values is a blittable UInt32 array, pinned during the call so native writes go straight
        /// into it. numberOfValuesRequired is passed separately from values.Length, and
        /// numberOfValuesReturned reports its own count, so callers read that count rather than
        /// assume the whole array was written.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqReadBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesRequired, UInt32[] values, out UInt32 numberOfValuesReturned);

        /// <summary>
        /// values arrives as a raw pointer into native memory, so a handler copies the data out,
        /// for example with Marshal.Copy into an Int32 array, before using it. The UInt32 the
        /// handler returns is passed back to the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqReadContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesAvailable, IntPtr values, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// Once this call returns, only native code holds the delegate. Unless the caller also
        /// keeps it in a field or variable that stays reachable, the garbage collector can collect
        /// it, and a later callback would jump into freed memory. The user context is a plain
        /// IntPtr, so a managed object can only pass through it as a handle such as one from
        /// GCHandle.ToIntPtr.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqReadContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 notifyAfterValues, UInt64 stopAfterValues, adqReadContinuousCallback readContinuousCallback, IntPtr readContinuousUserContext);

        /// <summary>
        /// Boolean parameters without MarshalAs cross as 4-byte Win32 BOOL values. waitForData is
        /// therefore an int-sized 0 or 1, unlike the 1-byte U1 Boolean fields in the structs.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqReadContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesRequired, UInt32[] values, Boolean waitForData, out UInt32 numberOfValuesReturned);

        /// <summary>
        /// Both results come back together through out: the available count and the running flag,
        /// the flag marshaled as a 4-byte BOOL.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqReadContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, Boolean waitForIdle, out UInt32 numberOfValuesAvailable, out Boolean running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]       
        public static extern UInt32 adqWriteSingle(UInt32 boardIndex, UInt32 moduleIndex, UInt32 value);

        /// <summary>
        /// values is pinned for the call, and bufferSizeValues is passed separately from
        /// values.Length. The written count comes back through out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqWriteBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, out UInt32 numberOfValuesWritten);

        /// <summary>
        /// Because numberOfValuesWritten is an out parameter, C# forces every managed handler to
        /// assign it before returning. The assigned value is written back to the native caller when
        /// the handler returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqWriteContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfValuesAcceptable, IntPtr values, out UInt32 numberOfValuesWritten, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// The same lifetime rule as for the read callbacks applies: writeContinuousCallback must
        /// stay reachable from managed code for as long as native code may invoke it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqWriteContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, Boolean waitForWrite, UInt32 notifyAfterValues, out UInt32 numberOfValuesWritten, adqWriteContinuousCallback writeContinuousCallback, IntPtr writeContinuousUserContext);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqWriteContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 bufferSizeValues, UInt32[] values, UInt32 repeatBuffer, Boolean waitForWrite, out UInt32 numberOfValuesWritten);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWriteContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, Boolean waitForIdle, out UInt32 numberOfValuesAcceptable, out Boolean running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqStop(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqDIOGetDirection(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 direction);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqDIOSetDirection(UInt32 boardIndex, UInt32 moduleIndex, UInt32 direction);

        /// <summary>
        /// The filter time is a 64-bit count of picoseconds. UInt32 would stop at 4,294,967,295 ps,
        /// about 4.3 ms, while 10 ms is already 10,000,000,000 ps.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqDIOGetFilterPicoseconds(UInt32 boardIndex, UInt32 moduleIndex, out UInt64 filterPicoseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqDIOSetFilterPicoseconds(UInt32 boardIndex, UInt32 moduleIndex, UInt64 filterPicoseconds);

        /// <summary>
        /// Size, ID and PortWidthBits fill offsets 0 to 12, and the two 1-byte Booleans sit at 12
        /// and 13, followed by two padding bytes. NumberOfFilters is at 16 and the four UInt64
        /// filter times start at 20, which Pack 4 allows instead of 24, for 52 bytes in all.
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ADQ_MAX_DI_FILTERS)]
            public UInt64[] FilterTimePicoseconds;

            /// <summary>
            /// The constructor allocates exactly ADQ_MAX_DI_FILTERS elements, matching SizeConst,
            /// so the managed array lines up with the fixed inline native block.
            /// </summary>
            public ADQDIModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQDIModuleInfo));
                this.ID = ID;
                this.PortWidthBits = 0;
                this.IsOptoIsolated = false;
                this.IsTTL = false;
                this.NumberOfFilters = 0;
                this.FilterTimePicoseconds = new ulong[ADQ_MAX_DI_FILTERS];
            }
        }

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqResetBoard(UInt32 boardIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqResetModule(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqReadWithAdditionalInformation(UInt32 boardIndex, UInt32 moduleIndex, UInt32 informationID);

        /// <summary>
        /// Both the transferred count and the timestamp come back as UInt64 through out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetNumberOfValuesTransferred(UInt32 boardIndex, UInt32 moduleIndex, out UInt64 numberOfValuesTransferred, out UInt64 timestampMicroseconds);

        /// <summary>
        /// The requested frequency goes in as a Double, and a second Double, actualFrequency, comes
        /// back through out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]        
        public static extern UInt32 adqSetFrequency(UInt32 boardIndex, UInt32 moduleIndex, Double nominalFrequency, out Double actualFrequency);

        /// <summary>
        /// Twelve bytes of UInt32 fields plus two 1-byte Booleans make 14, padded to 16 for 4-byte
        /// alignment.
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
        /// numberOfChannels is an input, and the maximum frequency comes back as a Double through
        /// out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetMaximumSampleFrequency(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfChannels, out Double maximumSampleFrequency);

        /// <summary>
        /// Four UInt32 fields and one U1 Boolean make 17 bytes, padded to 20.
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

            public ADQHWTriggerInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerInfo));
                this.ID = ID;
                this.HWTriggerStartSource = 0;
                this.HWTriggerStopSource = 0;
                this.SupportsChannelListPerTrigger = false;
            }
        }

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetHWTriggerInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQHWTriggerInfo hwTriggerInfo);

        /// <summary>
        /// Six UInt32 fields and two 1-byte Booleans make 26 bytes, padded to 28.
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
        }

        /// <summary>
        /// The enable struct goes by ref, waitForTrigger crosses as a 4-byte BOOL, and the timeout
        /// is a plain UInt32 count of milliseconds.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqEnableHWTrigger(UInt32 boardIndex, UInt32 moduleIndex, ref ADQHWTriggerEnable hwTriggerEnable, Boolean waitForTrigger, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDisableHWTrigger(UInt32 boardIndex, UInt32 moduleIndex);


        /// <summary>
        /// Same fields and the same 16-byte layout as ADQDOModuleInfo.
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
        /// Five UInt32 fields, 20 bytes, with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQCNTRModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt32 CounterType;
            public UInt32 WidthBits;
            public UInt32 ClockSources;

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
        /// Marshals to 8 bytes: AcquireChannel at offset 0, three padding bytes, then RangeIndex at
        /// 4. Arrays of it use that 8-byte stride. It has no Size, ID or constructor.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAIChannel
        {
            [MarshalAs(UnmanagedType.U1)]
            public Boolean AcquireChannel;
            public UInt32 RangeIndex;
        }

        /// <summary>
        /// Pack 4 puts PhysicalMin at offset 12 and PhysicalMax at 20, for 28 bytes. Natural 8-byte
        /// alignment would give 16, 24 and 32 bytes instead, shifting every range array embedded in
        /// the module info structs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAIRange
        {
            public UInt32 DigitalMin;
            public UInt32 DigitalMax;
            public UInt32 PhysicalUnit; /* e.g., ADQ_AI_PHYSICAL_UNIT_VOLT */
            public Double PhysicalMin;
            public Double PhysicalMax;
        }

        /// <summary>
        /// Size, ID and NumberOfChannels fill offsets 0 to 12, the Booleans sit at 12 and 13, and
        /// NumberOfRanges is at 16. The eight 28-byte ranges start at 20, giving 244 bytes.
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
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=(int)ADQ_MAX_AI_RANGES)]
            public ADQAIRange[] Ranges;

            public ADQAIModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQAIModuleInfo));
                this.ID = ID;
                this.NumberOfChannels = 0;
                this.SharedDataRate = false;
                this.RangeInfoPerChannel = false;
                this.NumberOfRanges = 0;
                // The array always has ADQ_MAX_AI_RANGES zeroed entries, whatever NumberOfRanges
                // says, until the struct is copied back from a native call.
                this.Ranges = new ADQAIRange[ADQ_MAX_AI_RANGES];
            }
        }

        /// <summary>
        /// Same fields and the same 28-byte layout as ADQAIRange.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAORange
        {
            public UInt32 DigitalMin;
            public UInt32 DigitalMax;
            public UInt32 PhysicalUnit; /* e.g., ADQ_AO_PHYSICAL_UNIT_VOLT */
            public Double PhysicalMin;
            public Double PhysicalMax;
        }

        /// <summary>
        /// Size, ID and NumberOfRanges take 12 bytes, followed by 224 bytes of ranges, 236 in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQAOModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt32 NumberOfRanges;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=(int)ADQ_MAX_AO_RANGES)]
            public ADQAORange[] Ranges;

            public ADQAOModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQAOModuleInfo));
                this.ID = ID;
                this.NumberOfRanges = 0;
                this.Ranges = new ADQAORange[ADQ_MAX_AO_RANGES];
            }
        }

        /// <summary>
        /// Twelve bytes of UInt32 fields plus two 1-byte Booleans, padded to 16.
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
        /// BaseFrequencyHz sits at offset 8 and MinimumDivider at 16, so the struct is 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQPWMModuleInfo
        {
            public UInt32 Size;
            public UInt32 ID;
            public Double BaseFrequencyHz;
            public UInt32 MinimumDivider;

            public ADQPWMModuleInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQPWMModuleInfo));
                this.ID = ID;
                this.BaseFrequencyHz = 0;
                this.MinimumDivider = 0;
            }
        }

        /// <summary>
        /// Eight header bytes and a 2048-byte UTF-16 description come first. The two 1-byte
        /// Booleans sit at 2056 and 2057 with padding to 2060, followed by three UInt32 fields, for
        /// 2072 bytes.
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

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetIRQInfo(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQInfo irqInfo);

        /// <summary>
        /// irqStatus is a ref struct containing a U1 Boolean, so it is not blittable. The handler
        /// receives a managed copy, and its changes are written back when it returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqIrqCallback(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQStatus irqStatus, UInt32 adqError, IntPtr userContext);

        /// <summary>
        /// Four UInt32 fields end at 16, and PortBitPatternCompare sits at 16 with three padding
        /// bytes, so PortBitPatternValue lands at 20. Four more UInt32 fields end at 40, and
        /// ResetIRQCount at 40 brings the total to 44 bytes.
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
        /// Five UInt32 fields end at 20, and the Boolean at 20 is padded to 24. Five more UInt32
        /// fields follow, giving 44 bytes.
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
        /// irqCallback has to stay reachable from managed code for as long as interrupts may call
        /// it. The status ID is a separate UInt32 argument, apart from the enable struct passed by
        /// ref.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqEnableIRQ(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQEnable irqEnable, adqIrqCallback irqCallback, UInt32 adqIRQStatusID, IntPtr userContext);

        /// <summary>
        /// The status struct goes by ref, so building it with its constructor sends the correct
        /// Size; the results are copied back into the same variable.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqWaitIRQ(UInt32 boardIndex, UInt32 moduleIndex, ref ADQIRQStatus irqStatus, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetIRQCount(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 irqCount);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqDisableIRQ(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// Five UInt32 fields, 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQConfigCNTR8254
        {
            public UInt32 Size;
            public UInt32 ID;
            public UInt32 ClockSource;
            public UInt32 CNTR8254Mode;
            public UInt32 StartValue;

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
        /// Takes clock source, mode and start value as three separate UInt32 arguments rather than
        /// as a struct.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRConfig(UInt32 boardIndex, UInt32 moduleIndex, UInt32 clockSource, UInt32 counterMode, UInt32 startValue);

        /// <summary>
        /// ClockSource, StartValue and ThresholdValue end at 20 and OneShot sits at 20, so
        /// StrobeValue lands at 24. The last three Booleans occupy 28 to 30, and the struct pads to
        /// 32 bytes.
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
        /// Like adqGetModuleInfo, this takes a raw pointer plus a size. A config struct is copied
        /// into unmanaged memory with Marshal.StructureToPtr first, with counterConfigSize set from
        /// the matching SizeOf helper.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRConfigEx(UInt32 boardIndex, UInt32 moduleIndex, UInt32 counterConfigSize, IntPtr counterConfig);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTREnable(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqCNTRDisable(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelAndRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        /// <summary>
        /// The range index is returned through out here, while adqAISetChannelHardwareRange takes
        /// it by value for the same channel.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIGetChannelHardwareRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, out UInt32 rangeIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelHardwareRange(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        /// <summary>
        /// Calls to this import compile with a warning because of the Obsolete attribute. Unlike
        /// adqAISetChannelListAndFrequency, it takes no frequency.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        [Obsolete("adqAISetChannelList is deprecated, please use adqAISetChannelListAndFrequency instead.")]
        public static extern UInt32 adqAISetChannelList(UInt32 boardIndex, UInt32 moduleIndex, [MarshalAs(UnmanagedType.LPArray)] ADQAIChannel[] channels, UInt32 numberOfChannels);

        /// <summary>
        /// channels marshals as a C array of 8-byte ADQAIChannel elements, with its count passed
        /// separately as numberOfChannels. The frequency the call reports comes back through
        /// actualFrequency.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetChannelListAndFrequency(UInt32 boardIndex, UInt32 moduleIndex, [MarshalAs(UnmanagedType.LPArray)] ADQAIChannel[] channels, UInt32 numberOfChannels, Double nominalFrequency, out Double actualFrequency);

        /// <summary>
        /// frame is a blittable UInt32 array pinned for the call, and frameLength is passed
        /// separately from frame.Length.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadSingle(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32[] frame);

        /// <summary>
        /// frames is pinned like the other read buffers. The number of frames returned comes back
        /// through out, separate from numberOfFramesRequired.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadBuffer(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32 numberOfFramesRequired, UInt32[] frames, out UInt32 numberOfFramesReturned);

        /// <summary>
        /// frames arrives as a raw pointer into native memory, so a handler copies what it needs,
        /// for example with Marshal.Copy, before returning.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate UInt32 adqAIReadContinuousCallback(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfFramesAvailable, IntPtr frames, UInt32 adqError, IntPtr userContext, UInt32 reasonForCall);

        /// <summary>
        /// The same lifetime rule applies: aiReadContinuousCallback must stay reachable from
        /// managed code while native code may invoke it.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuousStart(UInt32 boardIndex, UInt32 moduleIndex, UInt32 notifyAfterFrames, UInt64 stopAfterFrames, adqAIReadContinuousCallback aiReadContinuousCallback, IntPtr readContinuousUserContext);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuous(UInt32 boardIndex, UInt32 moduleIndex, UInt32 frameLength, UInt32 numberOfFramesRequired, UInt32[] frames, Boolean waitForData, out UInt32 numberOfFramesReturned);

        /// <summary>
        /// Returns the available frame count and a running flag through out; waitForIdle and
        /// running cross as 4-byte BOOLs.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAIReadContinuousStatus(UInt32 boardIndex, UInt32 moduleIndex, Boolean waitForIdle, out UInt32 numberOfFramesAvailable, out Boolean running);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetSelectedCalibration(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 calibrationID);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogSelectCalibration(UInt32 boardIndex, UInt32 moduleIndex, UInt32 calibrationID);

        /// <summary>
        /// A channel and range index select the target, and two pairs of nominal and actual
        /// physical values follow as Doubles.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogSetTemporaryCalibration(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex, 
            Double nominalPhysicalValue1, Double actualPhysicalValue1, Double nominalPhysicalValue2, Double actualPhysicalValue2);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAISetCalibrationZero(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetNumberOfUserCalibrations(UInt32 boardIndex, UInt32 moduleIndex, out UInt32 numberOfUserCalibrations);

        /// <summary>
        /// The calibration factor and constant for one channel, range and calibration ID both come
        /// back through out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqAnalogGetCalibrationFactorAndConstant(UInt32 boardIndex, UInt32 moduleIndex, UInt32 channelIndex, UInt32 rangeIndex, UInt32 calibrationID, out Double calibrationFactor, out Double calibrationConstant);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CSetSlaveAddress(UInt32 boardIndex, UInt32 moduleIndex, UInt32 slaveAddress);

        /// <summary>
        /// Byte arrays with U1 elements are blittable and pinned for the call.
        /// numberOfBytesRequired is passed separately from data.Length.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CRead(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesRequired, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1)] Byte[] data, out UInt32 numberOfBytesReturned);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CWrite(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesToWrite, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] Byte[] data, out UInt32 numberOfBytesWritten);

        /// <summary>
        /// Writes and then reads in one call, using separate arrays. Each direction has its own
        /// requested count and its own count returned through out.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2CWriteThenRead(UInt32 boardIndex, UInt32 moduleIndex, UInt32 numberOfBytesToWrite, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] Byte[] writeData, out UInt32 numberOfBytesWritten, UInt32 numberOfBytesRequired, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] Byte[] readData, out UInt32 numberOfBytesReturned);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMGetMaximumFrequency(UInt32 boardIndex, UInt32 moduleIndex, out Double maximumFrequency);

        /// <summary>
        /// invert and hardwareTrigger cross as 4-byte BOOLs. The actual frequency and on-time come
        /// back through out next to the nominal inputs.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMConfig(UInt32 boardIndex, UInt32 moduleIndex, Double nominalFrequency, Double nominalOnTime, Boolean invert, Boolean hardwareTrigger, out Double actualFrequency, out Double actualOnTime);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMEnable(UInt32 boardIndex, UInt32 moduleIndex, UInt32 timeoutMilliseconds);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqPWMDisable(UInt32 boardIndex, UInt32 moduleIndex);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqFINRead(UInt32 boardIndex, UInt32 moduleIndex, out Double frequency, out Double onTime, UInt32 timeoutMilliseconds);

        /// <summary>
        /// The left and right signals each take precision bits, a two's-complement flag crossing as
        /// a 4-byte BOOL, a signal frequency and an amplitude. The output frequency goes in as
        /// nominal and comes back as actual.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineConfig(UInt32 boardIndex, UInt32 moduleIndex, 
            Double nominalOutputFrequency, 
            UInt32 signalLeftPrecisionBits, Boolean signalLeftTwosComplement, Double signalLeftSignalFrequency, Double signalLeftAmplitude,
            UInt32 signalRightPrecisionBits, Boolean signalRightTwosComplement, Double signalRightSignalFrequency, Double signalRightAmplitude,
            out Double actualOutputFrequency);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineStart(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// Modify takes only frequency and amplitude for each side, not the precision or
        /// two's-complement settings given to adqI2SOSineConfig.
        /// </summary>
        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineModify(UInt32 boardIndex, UInt32 moduleIndex, Double signalLeftSignalFrequency, Double signalLeftAmplitude, Double signalRightSignalFrequency, Double signalRightAmplitude);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqI2SOSineStop(UInt32 boardIndex, UInt32 moduleIndex);

        /// <summary>
        /// Five UInt32 fields, 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct ADQBoardSynchronStartInfo {
            UInt32 Size;
            UInt32 ID;
            UInt32 NumberOfGroups;
            UInt32 SizeOfGroup;
            UInt32 ModuleMap;
            public ADQBoardSynchronStartInfo(UInt32 ID)
            {
                this.Size = (UInt32)Marshal.SizeOf(typeof(ADQBoardSynchronStartInfo));
                this.ID = ID;
                this.NumberOfGroups = 0;
                this.SizeOfGroup = 0;
                this.ModuleMap = 0;
            }
        }

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqGetBoardSynchronStartInfo(UInt32 boardIndex, ref ADQBoardSynchronStartInfo boardSynchronStartInfo);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqConfigBoardSynchronStart(UInt32 boardIndex, UInt32 groupIndex, UInt32 moduleMap);

        [DllImport(ADQDEVICE_DLL, CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 adqBoardSynchronStart(UInt32 boardIndex, UInt32 groupIndex);

        /* Convenience functions for size of ADQ structs. */
        public static UInt32 SizeOfSystemInfo()
        {
            // Returns the same value the ADQSystemInfo constructor stores in Size, 16. These
            // helpers serve calls that take a size next to a raw pointer, such as adqGetModuleInfo
            // and adqCNTRConfigEx.
            return (UInt32)Marshal.SizeOf(typeof(ADQSystemInfo));
        }

        public static UInt32 SizeOfBoardInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardInfo));
        }

        public static UInt32 SizeOfBoardPCIInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardPCIInfo));
        }

        public static UInt32 SizeOfGeneralModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQGeneralModuleInfo));
        }

        public static UInt32 SizeOfHWTriggerInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerInfo));
        }

        public static UInt32 SizeOfHWTriggerEnable()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQHWTriggerEnable));
        }

        public static UInt32 SizeOfDIModuleInfo()
        {
            // Returns 52 for the layout of ADQDIModuleInfo shown above.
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
            // Returns 244: a 20-byte header plus eight 28-byte ranges.
            return (UInt32)Marshal.SizeOf(typeof(ADQAIModuleInfo));
        }

        public static UInt32 SizeOfADQAOModuleInfo()
        {
            // Returns 236: a 12-byte header plus eight 28-byte ranges.
            return (UInt32)Marshal.SizeOf(typeof(ADQAOModuleInfo));
        }

        public static UInt32 SizeOfADQI2CModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQI2CModuleInfo));
        }

        public static UInt32 SizeOfADQPWMModuleInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQPWMModuleInfo));
        }

        public static UInt32 SizeOfADQIRQInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQInfo));
        }

        public static UInt32 SizeOfADQIRQEnable()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQEnable));
        }

        public static UInt32 SizeOfADQIRQStatus()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQIRQStatus));
        }

        public static UInt32 SizeOfADQConfigCNTR8254()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTR8254));
        }

        public static UInt32 SizeOfADQConfigCNTRCountDown32Bit()
        {
            // Returns 32, the padded layout of ADQConfigCNTRCountDown32Bit.
            return (UInt32)Marshal.SizeOf(typeof(ADQConfigCNTRCountDown32Bit));
        }

        public static UInt32 SizeOfADQBoardSynchronStartInfo()
        {
            return (UInt32)Marshal.SizeOf(typeof(ADQBoardSynchronStartInfo));
        }


    }
}
