/*
 * Wraps one interrupt-capable board module. A single ADQIRQEnable record holds every setting that
 * the mask properties edit; it is checked and then handed to the driver to arm interrupts. Hits
 * arrive in one of two ways: the static driver callback finds the instance again through a
 * GCHandle passed as user context, or a BackgroundWorker loops on adqWaitIRQ. Both paths meet in
 * UpdateIrqStatus, which splits the status into per-category events plus one common event.
 * EnableInterrupt must run before any status can arrive, and DisableInterrupt, called directly or
 * when the wait loop ends, returns the module to idle.
 */
namespace Interrupt.Models
{
    using PELRERIO.Devices.Boards;
    using Interrupt.Utility;
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;
    using static PELRERIO.Devices.Boards.AdqDriver;

    public class IrqModule
    {
        /// <summary>
        /// Prefix for every info, error and status text; passed to DateTime.ToString it gives
        /// bracketed hours, minutes, seconds and milliseconds followed by a space.
        /// </summary>
        private const string _fmtDateTime = "[HH:mm:ss.fff] ";

        /// <summary>
        /// Holds every enable setting that the properties below read and write; the same struct is
        /// passed by reference to adqEnableIRQ, so whatever is stored here at enable time is what
        /// the driver receives.
        /// </summary>
        private ADQIRQEnable _irqEnable = new ADQIRQEnable(0x80001u);
        /// <summary>
        /// Kept in an instance field so the delegate handed to unmanaged code stays reachable while
        /// interrupts are enabled; its target is static and finds the instance through the user
        /// context.
        /// </summary>
        private readonly adqIrqCallback _irqCallbackFunction = AdqIrqCallbackFunction;
        /// <summary>
        /// Normal handle to this instance, allocated only in callback mode; its IntPtr form is the
        /// user context the callback turns back into the IrqModule, and while unallocated it
        /// converts to IntPtr.Zero, which the callback ignores.
        /// </summary>
        private GCHandle _objectHandle;
        /// <summary>
        /// Created on the first wait-mode enable and reused afterwards while it is not busy, so
        /// its handlers are attached only once per worker.
        /// </summary>
        private BackgroundWorker _worker;
        private bool _isModuleIdle = true;
        private string _errorText = string.Empty;
        private string _infoText = string.Empty;
        /// <summary>
        /// Largest value a port of PortWidthBits bits can hold; ValidatePortMaxValue checks against
        /// it.
        /// </summary>
        private readonly uint _portMaxValue;

        /// <summary>
        /// Raised for IsModuleIdle, ModuleInfoText and ModuleErrorText.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<BitChangeSettingsChangedEventArgs> BitChangeSettingsChanged;
        public event EventHandler<PortBitPatternCompareSettingsEventArgs> PortBitPatternCompareSettingsChanged;
        public event EventHandler<BitChangeStatusChangedEventArgs> BitChangeStatusChanged;
        public event EventHandler<CommonIrqStatusChangedEventArgs> CommonIrqStatusChanged;
        public event EventHandler<PortCompareStatusChangedEventArgs> PortCompareStatusChanged;
        public event EventHandler<PortStatusChangedEventArgs> PortStatusChanged; 
        public event EventHandler<ExternalStatusChangedEventArgs> ExternalStatusChanged;

        /// <summary>
        /// Capabilities are copied from the driver structures once and are read-only afterwards.
        /// Callback mode is the default. The name is built last because GetModuleName reads
        /// ModuleType, PortWidthBits and the supported masks assigned above.
        /// </summary>
        public IrqModule(string boardName, uint boardIndex, uint moduleIndex,
            ref ADQGeneralModuleInfo generalModuleInfo,
            ref ADQIRQInfo adqIrqInfo, uint portWidthBits)
        {
            this.BoardIndex = boardIndex;
            this.ModuleIndex = moduleIndex;

            this.ModuleType = generalModuleInfo.ModuleType;
            this.IrqDescription = adqIrqInfo.IRQDescription;

            this.SupportsBitChange = adqIrqInfo.SupportsBitChange;
            this.SupportsBitPatternCompare = adqIrqInfo.SupportsBitPatternCompare;
            this.SupportedPortStatusErrors = adqIrqInfo.SupportsPortStatusError;
            this.SupportedFaultRecovery = adqIrqInfo.SupportsFaultRecovery;
            this.SupportedExternalIrqs = adqIrqInfo.SupportsExternal;
            this.PortWidthBits = portWidthBits;

            this.UseIrqCallbackFunction = true;
            _portMaxValue = this.GetMaxPortValue(this.PortWidthBits);
            this.TimeoutMilliseconds = AdqCommon.DefaultIrqWaitTimeoutMilliseconds;

            this.ModuleName = this.GetModuleName(boardName);
        }

        /// <summary>
        /// Builds a mask of portWidthBits ones: 8 gives (1 &lt;&lt; 8) - 1 = 0xFF. Widths of 32 or
        /// more return uint.MaxValue directly, because C# masks a 32-bit shift count to five bits,
        /// so 1u &lt;&lt; 32 would be 1 and the result 0.
        /// </summary>
        private uint GetMaxPortValue(uint portWidthBits)
        {
            if (portWidthBits >= 32)
            {
                return uint.MaxValue;
            }

            return (1u << (int)portWidthBits) - 1;
        }

        public uint BoardIndex { get; }
        public uint ModuleIndex { get; }
        public uint ModuleType { get; }
        public string ModuleName { get; }
        public string IrqDescription { get; }
        public uint PortWidthBits { get; }
        public bool SupportsBitChange { get; }
        public bool SupportsBitPatternCompare { get; }
        public uint SupportedPortStatusErrors { get; }
        public uint SupportedFaultRecovery { get; }
        public uint SupportedExternalIrqs { get; }
        public bool UseIrqCallbackFunction { get; set; }
        public uint TimeoutMilliseconds { get; set; }

        /// <summary>
        /// True when either edge mask has any bit set; CheckIrqConfiguration uses the same test to
        /// keep bit change and pattern compare apart.
        /// </summary>
        public bool BitChangeIsEnabled
        {
            get
            {
                return _irqEnable.PortBitChangeRisingEdge != 0 || _irqEnable.PortBitChangeFallingEdge != 0;
            }
        }

        public bool BitPatternCompareIsEnabled
        {
            get
            {
                return _irqEnable.PortBitPatternCompare;
            }
        }

        public uint PortBitChangeRisingEdge
        {
            get
            {
                return _irqEnable.PortBitChangeRisingEdge;
            }
            set
            {
                // Writing an equal value does nothing, so no event fires.
                if (_irqEnable.PortBitChangeRisingEdge != value)
                {
                    // The enabled state is captured before the write so
                    // NotifyBitChangeMasksChanged can tell whether this write flipped it.
                    bool wasEnabled = this.BitChangeIsEnabled;
                    _irqEnable.PortBitChangeRisingEdge = value;
                    this.NotifyBitChangeMasksChanged(wasEnabled);
                }
            }
        }

        public uint PortBitChangeFallingEdge
        {
            get
            {
                return _irqEnable.PortBitChangeFallingEdge;
            }
            set
            {
                if (_irqEnable.PortBitChangeFallingEdge != value)
                {
                    bool wasEnabled = this.BitChangeIsEnabled;
                    _irqEnable.PortBitChangeFallingEdge = value;
                    this.NotifyBitChangeMasksChanged(wasEnabled);
                }
            }
        }

        /// <summary>
        /// Raises BitChangeSettingsChanged only when a mask write switched bit change between off
        /// and on. With the falling edge at 0, setting the rising edge from 0 to 0x1 flips false to
        /// true and fires; changing it from 0x1 to 0x3 keeps it true and fires nothing.
        /// </summary>
        private void NotifyBitChangeMasksChanged(bool wasEnabled)
        {
            if (wasEnabled != this.BitChangeIsEnabled)
            {
                this.BitChangeSettingsChanged?.Invoke(this, new BitChangeSettingsChangedEventArgs());
            }
        }

        public bool PortBitPatternCompare
        {
            get
            {
                return _irqEnable.PortBitPatternCompare;
            }
            set
            {
                // Unlike the edge masks, any real change of this flag raises its event.
                if (_irqEnable.PortBitPatternCompare != value)
                {
                    _irqEnable.PortBitPatternCompare = value;
                    this.PortBitPatternCompareSettingsChanged?.Invoke(this, new PortBitPatternCompareSettingsEventArgs());
                }
            }
        }

        public uint PortBitPatternValue
        {
            get
            { 
                return _irqEnable.PortBitPatternValue; 
            }
            set
            {
                // User has to take care of correct bitPatternValue
                // Check IRQStatus.PortBitPatternCompare afterwards
                _irqEnable.PortBitPatternValue = value;
            }
        }

        /// <summary>
        /// This and the following mask setters store values unchecked; the Validate methods at the
        /// end give the matching range checks, and only callers decide whether to apply them first.
        /// </summary>
        public uint EnabledPortStatusErrors
        {
            get
            {
                return _irqEnable.PortStatusError;
            }
            set
            {
                _irqEnable.PortStatusError = value;
            }
        }

        public uint EnabledFaultRecovery
        {
            get
            {
                return _irqEnable.FaultRecovery;
            }
            set
            {
                _irqEnable.FaultRecovery = value;
            }
        }

        public uint ExternalRisingEdge
        {
            get
            {
                return _irqEnable.ExternalRisingEdge;
            }
            set
            {
                _irqEnable.ExternalRisingEdge = value;
            }
        }

        public uint ExternalFallingEdge
        {
            get
            {
                return _irqEnable.ExternalFallingEdge;
            }
            set
            {
                _irqEnable.ExternalFallingEdge = value;
            }
        }

        /// <summary>
        /// Passed to the driver with the other settings, but CheckIrqConfiguration does not count
        /// it as an enabled interrupt.
        /// </summary>
        public bool ResetIRQCount
        {
            get
            {
                return _irqEnable.ResetIRQCount;
            }
            set
            {
                _irqEnable.ResetIRQCount = value;
            }
        }

        public bool IsModuleIdle
        {
            get
            {
                return _isModuleIdle;
            }
            // Notifies listeners on every assignment, even when the value stays the same.
            private set
            {
                _isModuleIdle = value;
                this.NotifyPropertyChanged("IsModuleIdle");
            }
        }

        /// <summary>
        /// Driver entry point in callback mode. The status is forwarded to the instance found
        /// through the GCHandle only when error is 0 and a user context was given, and it runs on
        /// whatever thread calls this method. The error code is returned unchanged either way.
        /// </summary>
        private static uint AdqIrqCallbackFunction(uint boardIndex, uint moduleIndex, ref ADQIRQStatus irqStatus, uint error, IntPtr userContext)
        {
            if (error == 0)
            {
                if (userContext != IntPtr.Zero)
                {
                    IrqModule source = (IrqModule)GCHandle.FromIntPtr(userContext).Target;
                    source.UpdateIrqStatus(boardIndex, moduleIndex, ref irqStatus, DateTime.Now);
                }
            }

            return error;
        }

        /// <summary>
        /// The module is marked idle even when the driver call fails, so IsModuleIdle never stays
        /// false after a disable attempt.
        /// </summary>
        public void DisableInterrupt()
        {
            uint adqError = AdqDriver.adqDisableIRQ(this.BoardIndex, this.ModuleIndex);
            if (adqError != 0u)
            {
                this.SetErrorText("adqDisableIRQ", adqError);
            }
            else
            {
                this.ModuleInfoText = "Disabled IRQ on " + this.ModuleName;
            }

            this.IsModuleIdle = true;
        }

        /// <summary>
        /// Steps run in this order: check the settings and configure the port, disable everything
        /// on the module, allocate or free the callback handle so its IntPtr is current, then call
        /// adqEnableIRQ with _irqEnable. The module leaves idle only on success, and the wait
        /// thread starts only after a successful enable.
        /// </summary>
        public void EnableInterrupt()
        {
            if (!this.ConfigureModule())
            {
                return;
            }

            // Set before enabling, so the chosen masks are logged even if the enable fails; later
            // info texts replace this one, so only PropertyChanged listeners see each message.
            this.ModuleInfoText = this.GetIrqEnableInfoText();

            // Disable all IRQs first
            AdqDriver.adqDisableIRQ(this.BoardIndex, this.ModuleIndex);

            // Returns null in wait mode and then also frees any handle left from an earlier
            // callback-mode enable, so the user context passed below is IntPtr.Zero.
            adqIrqCallback irqCallback = this.SetupCallbackFunction();

            // Enable the selected IRQ
            uint adqError = AdqDriver.adqEnableIRQ(this.BoardIndex, this.ModuleIndex, ref _irqEnable, irqCallback, 0x90001u, (IntPtr)_objectHandle);
            if (adqError == 0u)
            {
                this.IsModuleIdle = false;
                this.ModuleInfoText = "IRQ enabled on " + this.ModuleName + ", selected option: " + (this.UseIrqCallbackFunction ? "IRQ-Callback" : "IRQ-Wait");
            }
            else
            {
                // On failure the module stays idle and no wait thread is started.
                this.SetErrorText("adqEnableIRQ", adqError);
                return;
            }

            if (!this.UseIrqCallbackFunction)
            {
                // Start worker-thread
                this.StartBackgroundWorker();
            }
        }

        /// <summary>
        /// Stops at the first failed step; each step writes its own error text.
        /// </summary>
        private bool ConfigureModule()
        {
            if (!this.CheckIrqConfiguration())
            {
                return false;
            }

            if (!this.SetDioDirectionToInput())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rejects two cases: nothing selected at all, where PortBitPatternValue and ResetIRQCount
        /// do not count, and pattern compare together with any bit-change edge. For example,
        /// PortBitPatternCompare true with a rising-edge mask of 0x1 fails with the second message.
        /// </summary>
        private bool CheckIrqConfiguration()
        {
            if (_irqEnable.PortBitChangeRisingEdge == 0
                && _irqEnable.PortBitChangeFallingEdge == 0
                && !_irqEnable.PortBitPatternCompare
                && _irqEnable.PortStatusError == 0
                && _irqEnable.FaultRecovery == 0
                && _irqEnable.ExternalRisingEdge == 0
                && _irqEnable.ExternalFallingEdge == 0)
            {
                this.ModuleErrorText = "Please select the interrupts that should be enabled.";
                return false;
            }

            if (_irqEnable.PortBitPatternCompare)
            {
                if (_irqEnable.PortBitChangeRisingEdge != 0
                    || _irqEnable.PortBitChangeFallingEdge != 0)
                {
                    this.ModuleErrorText = "Bit pattern compare and Bit-change cannot be enabled at the same time.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only module type 0x30002 gets a direction call, with driver value 0x40000; all other
        /// types pass unchanged. A driver error aborts the enable.
        /// </summary>
        private bool SetDioDirectionToInput()
        {
            if (this.ModuleType == 0x30002u)
            {
                uint adqError = AdqDriver.adqDIOSetDirection(this.BoardIndex, this.ModuleIndex, 0x40000u);
                if (adqError != 0u)
                {
                    this.SetErrorText("adqDIOSetDirection", adqError);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lists every enable field, zero or not, as hex masks and booleans; the last entry is
        /// appended without a trailing line break.
        /// </summary>
        private string GetIrqEnableInfoText()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Board {0}, Module {1} interrupt enable settings:" + Environment.NewLine, this.BoardIndex, this.ModuleIndex);
            builder.AppendLine("\tPortBitChangeRisingEdge = 0x" + _irqEnable.PortBitChangeRisingEdge.ToString("X"));
            builder.AppendLine("\tPortBitChangeFallingEdge = 0x" + _irqEnable.PortBitChangeFallingEdge.ToString("X"));
            builder.AppendLine("\tPortBitPatternCompare = " + _irqEnable.PortBitPatternCompare.ToString());
            builder.AppendLine("\tPortBitPatternValue = 0x" + _irqEnable.PortBitPatternValue.ToString("X"));
            builder.AppendLine("\tExternalRisingEdge = 0x" + _irqEnable.ExternalRisingEdge.ToString("X"));
            builder.AppendLine("\tExternalFallingEdge = 0x" + _irqEnable.ExternalFallingEdge.ToString("X"));
            builder.AppendLine("\tPortStatusError = 0x" + _irqEnable.PortStatusError.ToString("X"));
            builder.AppendLine("\tFaultRecovery = 0x" + _irqEnable.FaultRecovery.ToString("X"));
            builder.Append("\tResetIRQCount = " + _irqEnable.ResetIRQCount.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Chooses the delivery path for adqEnableIRQ. In callback mode it returns the stored
        /// delegate and allocates the handle only once, reusing it on later enables. In wait mode
        /// it returns null and frees an existing handle.
        /// </summary>
        private adqIrqCallback SetupCallbackFunction()
        {
            adqIrqCallback irqCallback = null;
            if (this.UseIrqCallbackFunction)
            {
                // We are using the adqEnableIRQ with callback function
                irqCallback = _irqCallbackFunction;

                // Create handle if it does not exist
                if (!_objectHandle.IsAllocated)
                {
                    // Create the handle for IrqModule instance to pass it to adqEnableIRQ.
                    _objectHandle = GCHandle.Alloc(this);
                }
            }
            else
            {
                if (_objectHandle.IsAllocated)
                {
                    _objectHandle.Free();
                }
            }

            return irqCallback;
        }

        /// <summary>
        /// The worker and its handlers are created on first use or when the previous worker is
        /// still busy, so repeated enables do not attach DoWork or RunWorkerCompleted twice.
        /// </summary>
        private void StartBackgroundWorker()
        {
            this.ModuleInfoText = string.Format("Starting IRQ-Wait thread, time-out {0} milliseconds", this.TimeoutMilliseconds);

            if (_worker == null || _worker.IsBusy)
            {
                _worker = new BackgroundWorker();
                _worker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
                _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_RunWorkerCompleted);
            }

            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker's thread, so every status event from this path is raised off the
        /// thread that started it. Each call waits up to TimeoutMilliseconds, each successful wait
        /// continues the loop, and the first non-zero result ends it.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            uint adqError;
            // One status struct is reused for every wait; adqWaitIRQ refills it by reference.
            ADQIRQStatus irqStatus = new ADQIRQStatus(0x90001u);
            while (true)
            {
                adqError = AdqDriver.adqWaitIRQ(this.BoardIndex, this.ModuleIndex, ref irqStatus, this.TimeoutMilliseconds);
                if (adqError != 0u)
                {
                    break;
                }
                this.UpdateIrqStatus(this.BoardIndex, this.ModuleIndex, ref irqStatus, DateTime.Now);
            }
            // Every result that ends the loop is written as an error text; code 14 additionally
            // gets an info text in time-out wording with the configured time-out.
            this.SetErrorText("adqWaitIRQ", adqError);
            if (adqError == 14u)
            {
                this.ModuleInfoText = string.Format("Error 0x{0:X}: Time-out reached after {1} milliseconds", adqError, this.TimeoutMilliseconds);
            }
        }

        /// <summary>
        /// Runs after DoWork returns and, for the current worker only, disables the module, which
        /// also sets it idle again, so a wait-mode session ends by itself after the loop stops.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (sender != _worker)
            {
                return;
            }

            this.DisableInterrupt();
            this.ModuleInfoText = "IRQ-Wait thread ended";
        }

        /// <summary>
        /// Common sink for both delivery paths, and its handlers run on the thread that called it.
        /// Each category event is raised only when its status fields are non-zero. The common event
        /// always comes last and carries the count, the trigger value and the full status text.
        /// </summary>
        private void UpdateIrqStatus(uint boardIndex, uint moduleIndex, ref ADQIRQStatus irqStatus, DateTime timeIrqDetected)
        {
            if (irqStatus.PortBitChangeRisingEdge != 0 || irqStatus.PortBitChangeFallingEdge != 0)
            {
                BitChangeStatusChangedEventArgs bcScArgs = new BitChangeStatusChangedEventArgs()
                {
                    StatusRisingEdge = irqStatus.PortBitChangeRisingEdge,
                    StatusFallingEdge = irqStatus.PortBitChangeFallingEdge,
                };
                this.OnBitChangeStatusChanged(bcScArgs);
            }

            if (irqStatus.PortBitPatternCompare)
            {
                // Only this event carries the detection time, which both callers take from
                // DateTime.Now when the status arrives.
                PortCompareStatusChangedEventArgs pcScArgs = new PortCompareStatusChangedEventArgs()
                {
                    StatusCompare = irqStatus.PortBitPatternCompare,
                    TimeCompareMatched = timeIrqDetected,
                };
                this.OnPortCompareStatusChanged(pcScArgs);
            }

            if (irqStatus.PortStatusError != 0 || irqStatus.FaultRecovery != 0)
            {
                PortStatusChangedEventArgs psScArgs = new PortStatusChangedEventArgs()
                {
                    StatusPortErrorValue = irqStatus.PortStatusError,
                    StatusFaultRecoveryValue = irqStatus.FaultRecovery,
                };
                this.OnPortStatusChanged(psScArgs);
            }

            if (irqStatus.ExternalFallingEdge != 0 || irqStatus.ExternalRisingEdge != 0)
            {
                ExternalStatusChangedEventArgs eScArgs = new ExternalStatusChangedEventArgs()
                {
                    ExternalStatusRisingEdge = irqStatus.ExternalRisingEdge,
                    ExternalStatusFallingEdge = irqStatus.ExternalFallingEdge,
                };
                this.OnExternalStatusChanged(eScArgs);
            }

            CommonIrqStatusChangedEventArgs commonScArgs = new CommonIrqStatusChangedEventArgs()
            {
                IrqCount = irqStatus.IRQCount,
                TriggerValue = irqStatus.TriggerValue,
                InfoText = this.GetIrqStatusInfoText(boardIndex, moduleIndex, ref irqStatus, timeIrqDetected)
            };
            this.OnCommonIrqStatusChanged(commonScArgs);
        }

        /// <summary>
        /// The text starts with the timestamp and lists only non-zero fields; count and trigger
        /// value are always appended. A status with only rising-edge bit 0x4 set yields the header,
        /// one PortBitChangeRisingEdge = 0x4 line, then the count and trigger lines.
        /// </summary>
        private string GetIrqStatusInfoText(uint boardIndex, uint moduleIndex, ref ADQIRQStatus irqStatus, DateTime timeIrqDetected)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(timeIrqDetected.ToString(_fmtDateTime));
            builder.AppendFormat("Board {0}, Module {1} interrupt status:" + Environment.NewLine, boardIndex, moduleIndex);
            if (irqStatus.PortBitChangeRisingEdge != 0)
            {
                builder.AppendLine("\tPortBitChangeRisingEdge = 0x" + irqStatus.PortBitChangeRisingEdge.ToString("X"));
            }

            if (irqStatus.PortBitChangeFallingEdge != 0)
            {
                builder.AppendLine("\tPortBitChangeFallingEdge = 0x" + irqStatus.PortBitChangeFallingEdge.ToString("X"));
            }

            if (irqStatus.PortBitPatternCompare)
            {
                builder.AppendLine("\tPortBitPatternCompare = " + irqStatus.PortBitPatternCompare.ToString());
            }

            if (irqStatus.PortStatusError != 0)
            {
                builder.AppendLine("\tPortStatusError = 0x" + irqStatus.PortStatusError.ToString("X"));
            }

            if (irqStatus.FaultRecovery != 0)
            {
                builder.AppendLine("\tFaultRecovery = 0x" + irqStatus.FaultRecovery.ToString("X"));
            }

            if (irqStatus.ExternalRisingEdge != 0)
            {
                builder.AppendLine("\tExternalRisingEdge = 0x" + irqStatus.ExternalRisingEdge.ToString("X"));
            }

            if (irqStatus.ExternalFallingEdge != 0)
            {
                builder.AppendLine("\tExternalFallingEdge = 0x" + irqStatus.ExternalFallingEdge.ToString("X"));
            }

            builder.AppendLine("\tIRQ Count = " + irqStatus.IRQCount.ToString());
            builder.Append("\tTrigger value = 0x" + irqStatus.TriggerValue.ToString("X"));

            return builder.ToString();
        }

        private void OnBitChangeStatusChanged(BitChangeStatusChangedEventArgs e)
        {
            this.BitChangeStatusChanged?.Invoke(this, e);
        }

        private void OnPortCompareStatusChanged(PortCompareStatusChangedEventArgs e)
        {
            this.PortCompareStatusChanged?.Invoke(this, e);
        }

        private void OnPortStatusChanged(PortStatusChangedEventArgs e)
        {
            this.PortStatusChanged?.Invoke(this, e);
        }

        private void OnExternalStatusChanged(ExternalStatusChangedEventArgs e)
        {
            this.ExternalStatusChanged?.Invoke(this, e);
        }

        private void OnCommonIrqStatusChanged(CommonIrqStatusChangedEventArgs e)
        {
            this.CommonIrqStatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Formats a driver error with board, module, function name and the code in hex; the
        /// ModuleErrorText setter then adds the timestamp.
        /// </summary>
        private void SetErrorText(string functionName, uint adqError)
        {
            this.ModuleErrorText = string.Format("Board {0}, Module {1}: API-function {2} returned error number: 0x{3:X}", this.BoardIndex, this.ModuleIndex, functionName, adqError);
        }

        public string ModuleErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                // A null or empty value clears the text without notifying listeners.
                if (string.IsNullOrEmpty(value))
                {
                    _errorText = string.Empty;
                    return;
                }

                // Each non-empty message gets the current time prefixed and replaces the previous
                // message.
                _errorText = DateTime.Now.ToString(_fmtDateTime) + value;
                this.NotifyPropertyChanged("ModuleErrorText");
            }
        }

        public string ModuleInfoText
        {
            get
            {
                return _infoText;
            }
            set
            {
                // Follows the same rule as ModuleErrorText: an empty value clears silently, and
                // anything else is timestamped and announced.
                if (string.IsNullOrEmpty(value))
                {
                    _infoText = string.Empty;
                    return;
                }

                _infoText = DateTime.Now.ToString(_fmtDateTime) + value;
                this.NotifyPropertyChanged("ModuleInfoText");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Adds a suffix that depends on the type. Types 0x30000, 0x30001 and 0x30002 get the
        /// width, as ", 16 Bit" for 16 bits. Type 0x30004 gets the supported external mask in hex,
        /// as ", 0x3". Type 0x30005 gets ", Port status" only when it supports port errors or fault
        /// recovery. Other types get no suffix.
        /// </summary>
        private string GetModuleName(string boardName)
        {
            string portWidthText = string.Empty;

            if (this.ModuleType == 0x30002u
                || this.ModuleType == 0x30000u
                || this.ModuleType == 0x30001u)
            {
                portWidthText = string.Format(", {0} Bit", this.PortWidthBits);
            }
            else if (this.ModuleType == 0x30004u)
            {
                portWidthText = string.Format(", 0x{0:X}", this.SupportedExternalIrqs);
            }
            else if (this.ModuleType == 0x30005u)
            {
                if (this.SupportedPortStatusErrors != 0 || this.SupportedFaultRecovery != 0)
                {
                    portWidthText = ", Port status";
                }
            }

            return string.Format("{0}, Board {1}, Module {2}, Type {3}{4}", 
                AdqCommon.GetModelName(boardName), 
                this.BoardIndex, 
                this.ModuleIndex,
                AdqCommon.GetModuleTypeName(this.ModuleType),
                portWidthText);
        }

        /// <summary>
        /// On a driver error it returns false and sets the error text; it never changes
        /// IsModuleIdle or the stored masks.
        /// </summary>
        public bool ResetModule()
        {
            uint adqError = AdqDriver.adqResetModule(this.BoardIndex, this.ModuleIndex);
            if (adqError != 0u)
            {
                this.SetErrorText("adqResetModule", adqError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string when the value fits, otherwise the message; for an 8-bit port
        /// the limit is 0xFF, so 0x100 is rejected.
        /// </summary>
        public string ValidatePortMaxValue(uint value)
        {
            string errorText = string.Empty;
            if (value > _portMaxValue)
            {
                errorText = string.Format("The value cannot be greater than 0x{0:X}", _portMaxValue);
            }

            return errorText;
        }

        public string ValidateExtIrqValue(uint value)
        {
            return this.ValidateEnabledBits(this.SupportedExternalIrqs, value);
        }

        public string ValidateEnabledPortStatusErrorValue(uint value)
        {
            return this.ValidateEnabledBits(this.SupportedPortStatusErrors, value);
        }

        public string ValidateEnabledFaultRecoveryValue(uint value)
        {
            return this.ValidateEnabledBits(this.SupportedFaultRecovery, value);
        }

        /// <summary>
        /// Flags any entered bit outside the supported mask. With supported 0x0F, entering 0x12
        /// gives ~0x0F &amp; 0x12 = 0x10, so it fails; 0x05 passes, and 0 always passes.
        /// </summary>
        private string ValidateEnabledBits(uint supportedValue, uint enteredValue)
        {
            string errorText = string.Empty;
            if ((~supportedValue & enteredValue) != 0)
            {
                errorText = string.Format("The entered value 0x{0:X} is out of the range of supported bits", enteredValue);
            }

            return errorText;
        }
    }
}
