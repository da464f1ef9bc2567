/*
 * Provides the abstract base for card modules and a small holder for a board's PCI location. A
 * module's constructor records its board and index and opens a named mutex keyed by board and
 * module index. It then asks the subclass's InitializeInfo for type, clock and buffer data, and
 * probes the driver for an IRQ source and a hardware trigger. Acquire and Release wrap the mutex,
 * so every Module object with the same board and module index, in any process, takes turns on the
 * hardware. The static GetModuleInfo helpers let subclasses fetch that info from the native
 * driver, and they turn a failing return code into an AdqDriverException.
 */
using PELRERIO.Cards.Exceptions;
using PELRERIO.Devices.Boards;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using static PELRERIO.Devices.Boards.AdqDriver;
using static PELRERIO.Devices.Boards.AdqConstants;

namespace PELRERIO.Cards.Modules
{
    /// <summary>
    /// Abstract Module class. This class is the base for all Modules. It prvides the primary reference for Module communication (via IRQ, Start Triggers, Stop Triggers, ...) and has functions to Aquire and release a module.
    /// Only one Module in Acquired status can access the Module at a time and will wait for the other Module to finish.
    /// </summary>
    public abstract class Module
    {
        #region constants and variables
        /// <summary>
        /// The default string format for the Module mutex name.
        /// </summary>
        private const string DEFAULT_MUTEX_STRING_FORMAT = "CYNOTEC Board: {0} Module {1}";

        /// <summary>
        /// Mutex for Acquire and Release implementation.
        /// </summary>
        protected Mutex mutex;

        private const string SEMAPHORE_STRING_FORMATE = "CYNOTEC B: {0} M {1}";

        private Semaphore semaphore;
        #endregion
        #region Properties
        /// <summary>
        /// Gets a value indicating whether this <see cref="Module"/> is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsConnected { get => true; }

        /// <summary>
        /// Gets the name of the Module. The Name is composed of the board name, serial number, board index and module index.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name {  get => $"{BoardName}, SN: {ADQBoard.SerialNumber:X}, Bord: {BoardIndex}, Module: {ModuleIndex:00}, Type: {TypeAsString}"; }
        /// <summary>
        /// Gets the name of the board.
        /// </summary>
        /// <value>
        /// The name of the board.
        /// </value>
        public string BoardName
        {
            get
            {
                // Cuts the short board name out of the driver's board name: the cut starts at the
                // first "ADQ" and ends before the next space after it, so "XY ADQ-12 rev" gives
                // "ADQ-12".
                int i_start = ADQBoard.BoardName.IndexOf("ADQ");
                // Without "ADQ" the cut starts at the first character, so the result is the board
                // name up to its first space.
                if (i_start < 0) { i_start = 0; }
                int i_stop = ADQBoard.BoardName.IndexOf(" ", i_start);
                // Without a following space the cut runs to the end of the string, which keeps the
                // Substring length within range.
                if (i_stop < 0) { i_stop = ADQBoard.BoardName.Length; }
                return ADQBoard.BoardName.Substring(i_start, i_stop - i_start);
            }
        }
        /// <summary>
        /// Gets the Boards serial number as hex-alpha string like "4ABC1025".
        /// </summary>
        /// <value>
        /// The board serial number (hex).
        /// </value>
        public string BoardSN { get => $"{ADQBoard.SerialNumber:X}"; }
        /// <summary>
        /// Gets the index of the board.
        /// </summary>
        /// <value>
        /// The index of the board.
        /// </value>
        public uint BoardIndex { get { return ADQBoard.BoardIndex; } }
        /// <summary>
        /// Gets the index of the module.
        /// </summary>
        /// <value>
        /// The index of the module.
        /// </value>
        public uint ModuleIndex { get; private set; }
        /// <summary>
        /// Gets the description of the module.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; private set; }
        /// <summary>
        /// Gets the type (hex id).
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public uint Type { get; private set; }
        /// <summary>
        /// Gets the type (hex id) as string.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string TypeAsString
        {
            get
            {
                // Maps the module type id read in the constructor to a short tag, which Name also
                // shows; any id outside 0x30000 to 0x3000A gives "unknown".
                switch (Type)
                {
                    case 0x30000:
                        return "DI";
                    case 0x30001:
                        return "DO";
                    case 0x30002:
                        return "DIO";
                    case 0x30003:
                        return "CNTR";
                    case 0x30004:
                        return "EXTINT";
                    case 0x30005:
                        return "AI";
                    case 0x30006:
                        return "AO";
                    case 0x30007:
                        return "I2C";
                    case 0x30008:
                        return "PWM";
                    case 0x30009:
                        return "FIN";
                    case 0x3000A:
                        return "I2SO";
                    default:
                        return "unknown";
                }
            }
        }

        /// <summary>
        /// Gets the IRQ source if available. If not available, the value is null.
        /// </summary>
        /// <value>
        /// The IRQ source.
        /// </value>
        public IRQSource IRQSource { get; private set; }
        /// <summary>
        /// Gets the type of the clock.
        /// </summary>
        /// <value>
        /// The type of the clock.
        /// </value>
        public uint ClockType { get; private set; }
        /// <summary>
        /// Gets the type of the clock as string.
        /// </summary>
        /// <value>
        /// The type of the clock as string.
        /// </value>
        public string ClockTypeAsString
        {
            get
            {
                // Maps the clock type id to text; any id other than the three listed gives
                // "unknown".
                switch (ClockType)
                {
                    case 0x80000:
                        return "None";
                    case 0x80001:
                        return "Software";
                    case 0x80002:
                        return "Hardware";
                    default:
                        return "unknown";
                }
            }
        }
        /// <summary>
        /// Gets the clock base frequency hz.
        /// </summary>
        /// <value>
        /// The clock base frequency hz.
        /// </value>
        public double ClockBaseFrequencyHz { get; private set; }
        /// <summary>
        /// Gets the clock minimum divider.
        /// </summary>
        /// <value>
        /// The clock minimum divider.
        /// </value>
        public uint ClockMinimumDivider { get; private set; }
        /// <summary>
        /// Gets the maximum usable frequency hz.
        /// </summary>
        /// <value>
        /// The maximum usable frequency hz.
        /// </value>
        public double MaximumUsableFrequencyHz { get => ClockBaseFrequencyHz / ClockMinimumDivider; }
        /// <summary>
        /// Gets the internal data buffer size values.
        /// </summary>
        /// <value>
        /// The internal data buffer size values.
        /// </value>
        public uint InternalDataBufferSizeValues { get; private set; }
        /// <summary>
        /// Gets the convenience info and configuration posibilities for the HWTrigger of the Module. If there is no HWTrigger for the Module this value is null
        /// </summary>
        /// <value>
        /// The HWTrigger.
        /// </value>
        public HWTrigger HWTrigger { get; private set; }
        /// <summary>
        /// Gets the convienece funkcitons for the ADQBoard on which the Module is asssigned.
        /// </summary>
        /// <value>
        /// The ADQ board.
        /// </value>
        public ADQBoard ADQBoard { get; private set; }
        #endregion
        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="board">The board.</param>
        /// <param name="moduleIndex">Index of the module.</param>
        /// <param name="mutex_name">An optional the Module mutex name. If not present use the default mutex name format.</param>
        protected Module(ADQBoard board, uint moduleIndex, string mutex_name = null)
        {
            //init values
            ADQBoard = board;
            // ModuleIndex must be set before InitializeInfo runs below, because subclasses read it
            // there (the DIO module indexes its description table with it).
            ModuleIndex = moduleIndex;
            // The default name joins board index and module index, so every Module object for the
            // same board and module, in this process or another, opens the same named system
            // mutex. It is created with initiallyOwned false, so nobody holds it until Acquire. A
            // caller-supplied name lets a subclass choose which modules share the lock.
            mutex = new Mutex(false, mutex_name ?? string.Format(DEFAULT_MUTEX_STRING_FORMAT, board.BoardIndex, moduleIndex));
            semaphore = new Semaphore(1, 1, string.Format(SEMAPHORE_STRING_FORMATE, board.BoardIndex, moduleIndex));

            // InitializeInfo is a virtual call made from this base constructor, so it runs before
            // the subclass constructor body. Fields the subclass assigns there, such as an I2C
            // module reference, are still unset and must not be used inside InitializeInfo.
            ADQGeneralModuleInfo info = InitializeInfo();
            Description = info.ModuleDescription;
            Type = info.ModuleType;

            // IRQSource stays null for modules whose info does not report IRQ support, so callers
            // must check it before use.
            if (info.IsIRQSource)
            {
                IRQSource = new IRQSource(BoardIndex, ModuleIndex);
            }
            // These clock values feed MaximumUsableFrequencyHz: a base of 12e6 Hz with a minimum
            // divider of 120 gives 100000 Hz. The division is done in double, so a divider of 0
            // gives infinity, or NaN when the base is also 0.
            ClockType = info.ClockType;
            ClockBaseFrequencyHz = info.ClockBaseFrequencyHz;
            ClockMinimumDivider = info.ClockMinimumDivider;
            InternalDataBufferSizeValues = info.InternalDataBufferSizeValues;

            //HWTrigger
            if (TryGetADQHWTrigger(out ADQHWTriggerInfo hwt_info))
            {
                // HWTrigger is created only when the driver query below succeeds; otherwise it
                // stays null.
                HWTrigger = new HWTrigger(BoardIndex, ModuleIndex, hwt_info);
            }
        }
        #endregion
        #region functions
        /// <summary>
        /// Returns a new instance of the <see cref="ADQGeneralModuleInfo"/> for this Module.
        /// </summary>
        /// <returns></returns>
        protected abstract ADQGeneralModuleInfo InitializeInfo();
        /// <summary>
        /// Resets this Module to the power up state. IRQ status registers are reset so any residual IRQ request that was generated prior to calling this function will be canceled.
        /// </summary>
        public abstract void Reset();
        /// <summary>
        /// Stops a currently running continuous acquisition or write. IRQ status registers are reset so any residual IRQ request that was generated prior to calling this function will be canceled.
        /// </summary>
        public abstract void Stop();
        /// <summary>
        /// Blocks execution until this Module can be accessed exclusively after calling a function on the module. Un-blocks once the module is released by the Module that aquired it.
        /// </summary>
        public virtual void Acquire()
        {
            // Blocks with no time limit. The mutex is owned by the calling thread, so Release must
            // run on that same thread. If a previous holder ended without releasing, WaitOne
            // throws AbandonedMutexException while still granting ownership.
            mutex.WaitOne();
        }
        /// <summary>
        /// Blocks execution until this Module can be accessed exclusively after calling a function on the module. Un-blocks once the module is released by the Module that aquired it; throws a TimeoutException once the specified timeout is elapsed.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds. Use -1 for infinite block</param>
        public virtual void Acquire(int timeout)
        {
            // Waits at most timeout milliseconds; -1 waits without limit, as the parameterless
            // overload does.
            if (!mutex.WaitOne(timeout))
            {
                throw new TimeoutException($"Module could not be acquired within {timeout} ms.");
            }
        }
        /// <summary>
        /// Releases the module so that it can be Acquired by a different function.
        /// </summary>
        public virtual void Release()
        {
            // ReleaseMutex throws ApplicationException when the calling thread does not own the
            // mutex, so each Release must pair with an Acquire on the same thread. The owner can
            // wait on a Mutex again without blocking, but each such wait needs its own Release.
            mutex.ReleaseMutex();
        }

        public void AcquireAsync()
        {
            semaphore.WaitOne();
        }

        public void ReleaseAsync()
        {
            semaphore.Release();
        }

        public void SetFrequency(double nominalFrequency, out double actualFrequency)
        {
            uint ret = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, nominalFrequency, out actualFrequency);
            if (ret != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(ret, BoardIndex, ModuleIndex);
            }
        }
        /// <summary>
        /// Tries to gets the Trigger Information of a module.
        /// </summary>
        /// <param name="hwt_info">Outputs the HWTrigger info, if the Module has a HW-Trigger.</param>
        /// <returns></returns>
        private bool TryGetADQHWTrigger(out ADQHWTriggerInfo hwt_info)
        {
            // Starts from the default trigger info so the out value is defined on every return
            // path, including the exception path.
            hwt_info = ADQHWTriggerInfo.Default();
            try
            {
                // Only a return code equal to ADQ_EOK counts as having a hardware trigger; any
                // other code gives false.
                uint return_code = adqGetHWTriggerInfo(BoardIndex, ModuleIndex, ref hwt_info);
                return return_code == AdqErrors.ADQ_ERROR_NONE;
            }
            catch (Exception)
            {
                // Any exception from the native call, such as a missing driver entry point, is
                // treated as "no hardware trigger", so construction goes on with HWTrigger null.
                return false;
            }
        }
        public override bool Equals(object obj)
        {
            // Two modules are equal only when they have the same runtime type and the same board
            // and module indices; description, clock data and the other properties are not
            // compared.
            if (obj == null || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                Module mod = (Module)obj;
                return (BoardIndex == mod.BoardIndex) && (ModuleIndex == mod.ModuleIndex);
            }
        }
        public override int GetHashCode()
        {
            // Folds the property values into the hash with a multiply-and-add chain from a fixed
            // seed; overflow wraps, because C# integer arithmetic is unchecked by default.
            var hashCode = 810141567;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + BoardIndex.GetHashCode();
            hashCode = hashCode * -1521134295 + ModuleIndex.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TypeAsString);
            hashCode = hashCode * -1521134295 + EqualityComparer<IRQSource>.Default.GetHashCode(IRQSource);
            hashCode = hashCode * -1521134295 + ClockType.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ClockTypeAsString);
            hashCode = hashCode * -1521134295 + ClockBaseFrequencyHz.GetHashCode();
            hashCode = hashCode * -1521134295 + ClockMinimumDivider.GetHashCode();
            hashCode = hashCode * -1521134295 + MaximumUsableFrequencyHz.GetHashCode();
            hashCode = hashCode * -1521134295 + InternalDataBufferSizeValues.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<HWTrigger>.Default.GetHashCode(HWTrigger);
            hashCode = hashCode * -1521134295 + EqualityComparer<ADQBoard>.Default.GetHashCode(ADQBoard);
            return hashCode;
        }
        /// <summary>
        /// Gets the Module information.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="board_index">Index of the board.</param>
        /// <param name="module_index">Index of the module.</param>
        /// <param name="out_info">Some buffer for the Module information. Some modules will return specifics informations.</param>
        /// <returns></returns>
        protected static ADQGeneralModuleInfo GetModuleInfo<T>(uint board_index, uint module_index, ref T out_info)
            where T : struct
        {
            uint return_code = 0;
            //Module Info
            ADQGeneralModuleInfo info = new ADQGeneralModuleInfo(ADQ_MODULE_TYPE_DO);
            // Allocates unmanaged memory the size of T and copies the caller's struct into it, so
            // the driver receives the caller's initial values and can write module-specific data
            // back.
            IntPtr p_OutBuffer = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
            Marshal.StructureToPtr(out_info, p_OutBuffer, false);
            // Passes the buffer length in bytes together with the pointer; the general info is
            // filled in through the ref parameter.
            return_code = adqGetModuleInfo(board_index, module_index, ref info, (uint)Marshal.SizeOf<T>(), p_OutBuffer, out _);
            string return_code_as_string = AdqDriverException.BuildErrorMessage(return_code);
            // Copies the driver's output back into out_info and frees the buffer before the return
            // code is checked, so the caller's struct is updated even when the method then throws.
            out_info = Marshal.PtrToStructure<T>(p_OutBuffer);
            Marshal.FreeHGlobal(p_OutBuffer);
            // Any code other than ADQ_EOK becomes an AdqDriverException naming the driver call and
            // both indices.
            if (return_code != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(return_code, nameof(adqGetModuleInfo), board_index, module_index);
            }
            return info;
        }
        /// <summary>
        /// Gets the Module information.
        /// </summary>
        /// <param name="board_index">Index of the board.</param>
        /// <param name="module_index">Index of the module.</param>
        /// <returns>Returns the general Module info for the Module</returns>
        /// <exception cref="AdqDriverException"></exception>
        protected static ADQGeneralModuleInfo GetModuleInfo(uint board_index, uint module_index)
        {
            // Same query as the generic overload, but with no module-specific buffer: length 0 and
            // a null pointer.
            ADQGeneralModuleInfo info = new ADQGeneralModuleInfo(ADQ_MODULE_TYPE_DO);
            //Module Info
            uint return_code = adqGetModuleInfo(board_index, module_index, ref info, 0, IntPtr.Zero, out _);
            if (return_code != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(return_code, nameof(adqGetModuleInfo), board_index, module_index);
            }
            return info;
        }
        #endregion
    }



    /// <summary>
    /// Convenience class to show the PCI-Connection of an ADQ Card.
    /// </summary>
    public sealed class PCIInfo
    {
        #region Properties
        /// <summary>
        /// Gets the bus number.
        /// </summary>
        /// <value>
        /// The bus number.
        /// </value>
        public uint BusNumber { get; private set; }
        /// <summary>
        /// Gets the device number.
        /// </summary>
        /// <value>
        /// The device number.
        /// </value>
        public uint DeviceNumber { get; private set; }
        /// <summary>
        /// Gets the function number.
        /// </summary>
        /// <value>
        /// The function number.
        /// </value>
        public uint FunctionNumber { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PCIInfo"/> class.
        /// </summary>
        /// <param name="boardIndex">Index of the board.</param>
        /// <exception cref="AdqDriverException"></exception>
        internal PCIInfo(uint boardIndex)
        {
            // Reads the PCI bus, device and function numbers from the driver once, at
            // construction. A failing return code throws before any property is set, so no
            // half-filled object is ever returned.
            ADQBoardPCIInfo pciData = ADQBoardPCIInfo.Default();
            uint return_code = adqGetBoardPCIInfo(boardIndex, ref pciData);

            if (return_code != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new AdqDriverException(return_code, nameof(adqGetBoardPCIInfo), boardIndex);
            }

            BusNumber = pciData.BusNumber;
            DeviceNumber = pciData.DeviceNumber;
            FunctionNumber = pciData.FunctionNumber;
        }
    }
}
