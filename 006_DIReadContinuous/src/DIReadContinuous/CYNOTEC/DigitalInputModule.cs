/*
 * Drives one digital input module through a continuous acquisition. InitAcquisition resets the
 * module, checks the settings, sets direction and sample rate, sizes two equal buffers and creates
 * a BackgroundWorker. StartAcquisition then runs the read loop on that worker. The loop reads
 * blocks of _notifyAfterValues samples into one buffer; whenever the consumer has set
 * RequestValuesToDisplay, it hands that buffer out as NewValuesDisplayBuffer and points the next
 * read at the other one. Status text and PropertyType notifications go out through InfoTextChanged
 * and ModulePropertyChanged, and ModuleIsBusy stays true from a successful InitAcquisition until
 * the worker completes.
 */
using System;
using System.Runtime.InteropServices;
using PELRERIO.Devices.Boards;
using CommonSettings.Utility;
using System.ComponentModel;
using DIReadContinuous.Utility;

namespace DIReadContinuous.CYNOTEC
{
    class DigitalInputModule
    {
        // ReSharper disable once InconsistentNaming
        private const int _notificationsPerSecond = 10;

        /// <summary>
        /// Compared with the module type from the general module info; only a module of this type
        /// gets its direction set in SetDirection.
        /// </summary>
        private const uint ModuleTypeDio = 0x30002;
        /// <summary>
        /// Direction argument passed to adqDIOSetDirection for ModuleTypeDio modules.
        /// </summary>
        private const uint DioDirectionDataAndControlOut = 0x40000;

        /// <summary>
        /// The worker thread writes this and _adqError, and Worker_RunWorkerCompleted reads them
        /// after the loop to report a failure.
        /// </summary>
        private string _errorFunctionName;
        private uint _adqError;
        private readonly uint _moduleType;
        /// <summary>
        /// Number of values asked for in each driver read, and the length of both buffers; set in
        /// ConfigureModule.
        /// </summary>
        private uint _notifyAfterValues;
        private BackgroundWorker _worker;
        /// <summary>
        /// Buffer the next read writes into; during acquisition it refers to _bufferValues1 or
        /// _bufferValues2, while the other may be held by the display as NewValuesDisplayBuffer.
        /// </summary>
        private uint[] _bufferValues;
        private uint[] _bufferValues1;
        private uint[] _bufferValues2;

        public event EventHandler<InfoTextChangedEventArgs> InfoTextChanged;
        public event EventHandler<ModulePropertyChangedEventArgs> ModulePropertyChanged;

        /// <summary>
        /// Takes the module type and clock limits from the general module info; for example a
        /// 10,000,000 Hz base clock with minimum divider 2 gives MaxFrequency 5,000,000, and
        /// DesiredFrequency starts at the default rate capped to that maximum.
        /// </summary>
        public DigitalInputModule(string boardName, uint boardIndex, uint moduleIndex, ref AdqDriver.ADQGeneralModuleInfo generalModuleInfo, uint portWidthBits)
        {
            ModelName = AdqCommon.GetModelName(boardName);
            BoardIndex = boardIndex;
            ModuleIndex = moduleIndex;
            PortWidthBits = portWidthBits;
            _moduleType = generalModuleInfo.ModuleType;
            DisplayNumberOfValues = AdqCommon.DefaultDisplayNumberOfValues;
            MaxFrequency = generalModuleInfo.ClockBaseFrequencyHz / generalModuleInfo.ClockMinimumDivider;
            DesiredFrequency = MaxFrequency < AdqCommon.DefaultDesiredSampleFrequency ? MaxFrequency : AdqCommon.DefaultDesiredSampleFrequency;
            // Runs last because the name includes MaxFrequency.
            BuildModuleName();
        }

        public string ModelName { get; }
        public uint BoardIndex { get; }
        public uint ModuleIndex { get; }
        public string ModuleName { get; private set; }
        public uint PortWidthBits { get; }
        /// <summary>
        /// Zero turns off the local caps in ConfigureModule and the end-of-count check in the read
        /// loop; the value is also passed to adqReadContinuousStart.
        /// </summary>
        public ulong StopAfterValues { get; set; }
        public bool ModuleIsBusy { get; private set; }
        public double DesiredFrequency { get; set; }
        public double MaxFrequency { get; }
        public double ActualSampleFrequency { get; private set; }
        public uint DisplayNumberOfValues { get; set; }
        /// <summary>
        /// Set by the consumer to ask for the next block; the worker clears it when it hands a
        /// buffer over, and reads arriving while it is false are counted as skipped.
        /// </summary>
        public bool RequestValuesToDisplay { get; set; }
        /// <summary>
        /// Consumer request that makes the worker report UpdateNumberOfValues after its next read;
        /// the worker clears it.
        /// </summary>
        public bool RequestUpdateNumberOfValues { get; set; }
        public uint DisplayBufferNumberOfValues { get; private set; }
        public int BitsSelected { get; set; }

        public double ActualSampleTime { get; private set; }

        public ulong TotalValuesAcquired { get; private set; }
        public ulong TotalValuesDisplayed { get; private set; }
        public ulong TotalValuesSkipped { get; private set; }

        /// <summary>
        /// One of the two driver buffers, not a copy. NumberOfValidValues is updated on every read,
        /// including skipped ones.
        /// </summary>
        public uint[] NewValuesDisplayBuffer { get; private set; }

        public uint NumberOfValidValues { get; private set; }

        private void BuildModuleName()
        {
            ModuleName = String.Format("{0}, Board {1}, Module {2}, Type {3}, {4} Bit, max. {5}", ModelName, BoardIndex,
                                       ModuleIndex, AdqCommon.GetModuleTypeName(_moduleType), PortWidthBits,
                                       AdqCommon.FormatFrequency(MaxFrequency));
        }

        private void SetErrorInfo(string functionName, uint adqError)
        {
            // Reports only through InfoTextChanged; it does not throw.
            UpdateModuleInfo(String.Format("Function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }

        private void UpdateModuleInfo(string info)
        {
            if(InfoTextChanged != null)
            {
                var args = new InfoTextChangedEventArgs { InfoText = info };
                InfoTextChanged(this, args);
            }
        }

        private void RaisePropertyChanged(PropertyType propertyType)
        {
            if(ModulePropertyChanged != null)
            {
                var args = new ModulePropertyChangedEventArgs { ChangedProperty = propertyType };
                ModulePropertyChanged(this, args);
            }
        }

        private void SetDirection()
        {
            // DI-only modules skip this step. A driver error here throws an ApplicationException
            // out of InitAcquisition.
            if(_moduleType == ModuleTypeDio)
            {
                uint adqError = AdqDriver.adqDIOSetDirection(BoardIndex, ModuleIndex, DioDirectionDataAndControlOut);

                if(adqError != AdqErrors.ADQ_ERROR_NONE)
                {
                    throw new ApplicationException(String.Format("Function adqSetDirection returned Error number: 0x{0:X}", adqError));
                }
            }
        }

        private void ConfigureModule()
        {
            // SetFrequency must come before the block size is computed, because that computation
            // uses ActualSampleFrequency.
            SetDirection();
            CheckCommonSettings();
            SetFrequency();

            // Block size is about a tenth of a second of samples, capped by the display count: at
            // 1000 Hz with DisplayNumberOfValues 500, min(500, 100) gives 100.
            _notifyAfterValues = Math.Min(DisplayNumberOfValues, (uint)(ActualSampleFrequency / _notificationsPerSecond));

            if(_notifyAfterValues < AdqCommon.DefaultMinNotifyAfterValues)
            {
                _notifyAfterValues = AdqCommon.DefaultMinNotifyAfterValues;
            }

            // A positive StopAfterValues below the block size shrinks the block, so 60 with a
            // 100-value block gives 60, even if that falls below DefaultMinNotifyAfterValues.
            if(StopAfterValues > 0 && StopAfterValues < _notifyAfterValues)
            {
                _notifyAfterValues = (uint)StopAfterValues;
            }

            // Overwrites the user's DisplayNumberOfValues, so the smaller value persists into
            // later runs.
            if(StopAfterValues > 0 && StopAfterValues < DisplayNumberOfValues)
            {
                DisplayNumberOfValues = (uint)StopAfterValues;
            }

            uint count = _notifyAfterValues;

            // Buffers are reallocated only when the block size changes; otherwise both arrays are
            // reused.
            if(_bufferValues1 == null
               || _bufferValues1.Length != count)
            {
                _bufferValues1 = new uint[count];
                _bufferValues2 = new uint[count];
            }

            // Snapshot of the display count for this run, announced through UpdateValuesToDisplay.
            DisplayBufferNumberOfValues = DisplayNumberOfValues;
            RaisePropertyChanged(PropertyType.UpdateValuesToDisplay);
        }

        private void CheckCommonSettings()
        {
            // Each failed check throws an ApplicationException, which reaches the caller of
            // InitAcquisition before ModuleIsBusy is set.
            if(DesiredFrequency <= 0)
            {
                throw new ApplicationException("Please enter a valid sample frequency.");
            }

            if(DisplayNumberOfValues == 0)
            {
                throw new ApplicationException("Please enter a valid number of values to display.");
            }

            if(BitsSelected == 0)
            {
                throw new ApplicationException("Please select bits in the bit list.");
            }
        }

        protected void SetFrequency()
        {
            // The driver may choose a rate other than DesiredFrequency; only the returned rate is
            // used afterwards.
            uint adqError = AdqDriver.adqSetFrequency(BoardIndex, ModuleIndex, DesiredFrequency, out double actualFrequency);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                throw new ApplicationException(String.Format("Function adqSetFrequency returned Error number: 0x{0:X}", adqError));
            }

            ActualSampleFrequency = actualFrequency;
            // Sample period in seconds, e.g. 1000 Hz gives 0.001.
            ActualSampleTime = 1 / (double)actualFrequency;

            RaisePropertyChanged(PropertyType.ActualSampleFrequency);
        }

        public void InitAcquisition()
        {
            // A second call during a run does nothing.
            if(ModuleIsBusy)
            {
                return;
            }

            // The reset result is reported but not checked, so configuration continues even after
            // a reset error.
            Reset();

            ConfigureModule();

            // Reached only if ConfigureModule did not throw.
            ModuleIsBusy = true;

            // The worker is created once and reused, so its handlers are attached only once;
            // ClearModuleResources drops it and the next InitAcquisition builds a new one.
            if(_worker == null)
            {
                _worker = new BackgroundWorker
                          {
                              WorkerReportsProgress = true,
                              WorkerSupportsCancellation = true,
                          };

                _worker.DoWork += Worker_DoWork;
                _worker.ProgressChanged += Worker_ProgressChanged;
                _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            }
        }

        public void StartAcquisition()
        {
            UpdateModuleInfo("Acquisition initialized");
            // Requires a prior InitAcquisition, since _worker is created there.
            _worker.RunWorkerAsync();
        }

        public void CancelAcquisition()
        {
            // Only raises the flag; the loop sees it before its next read.
            _worker.CancelAsync();
        }

        public uint StopAcquisition()
        {
            // Requests cancellation and stops the driver at once; the worker calls adqStop again
            // when its loop exits.
            CancelAcquisition();

            uint adqError = AdqDriver.adqStop(BoardIndex, ModuleIndex);

            if(adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetErrorInfo("adqStop", adqError);
            }

            return adqError;
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            // Run state is reset at the start of every run, on the worker thread.
            _errorFunctionName = string.Empty;
            TotalValuesAcquired = 0;
            TotalValuesDisplayed = 0;
            TotalValuesSkipped = 0;

            // ProgressPercentage carries a PropertyType value, which Worker_ProgressChanged casts
            // back.
            worker.ReportProgress((int)PropertyType.AcquisitionStarted);

            // The first read always goes into _bufferValues1.
            _bufferValues = _bufferValues1;
            // Pinning keeps both arrays at fixed addresses until they are freed after the loop.
            var myPinnedArray1 = GCHandle.Alloc(_bufferValues1, GCHandleType.Pinned);
            var myPinnedArray2 = GCHandle.Alloc(_bufferValues2, GCHandleType.Pinned);

            _adqError = AdqDriver.adqReadContinuousStart(BoardIndex,
                                                         ModuleIndex,
                                                         _notifyAfterValues,
                                                         StopAfterValues,
                                                         null,
                                                         IntPtr.Zero);

            // On a start failure the handles are freed and the error is left for
            // Worker_RunWorkerCompleted to report.
            if(_adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                _errorFunctionName = "adqReadContinuousStart";
                myPinnedArray1.Free();
                myPinnedArray2.Free();
                return;
            }
            
            worker.ReportProgress((int)PropertyType.AcquisitionInited);

            while(true)
            {
                // Cancellation is checked only between reads.
                if(worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                // ReSharper disable once RedundantAssignment
                _adqError = AdqDriver.adqReadContinuous(BoardIndex,
                                                        ModuleIndex,
                                                        _notifyAfterValues,
                                                        _bufferValues,
                                                        true,
                                                        out uint numberOfValuesReturned);

                TotalValuesAcquired += numberOfValuesReturned;

                // A nonzero result still processes any values delivered before it is sorted out.
                if(_adqError != 0)
                {
                    if(numberOfValuesReturned > 0)
                    {
                        ProcessAcquiredValues(worker, numberOfValuesReturned);
                    }

                    // With StopAfterValues 1000 and a 100-value block, the tenth read brings the
                    // total to exactly 1000, and the driver result at that point is treated as a
                    // normal end.
                    if(StopAfterValues > 0
                      && StopAfterValues == TotalValuesAcquired)
                    {
                        _adqError = AdqErrors.ADQ_ERROR_NONE;
                        break;
                    }

                    _errorFunctionName = "adqReadContinuous";
                    break;
                }

                // Normal path: the loop continues until cancellation or a driver error.
                if(numberOfValuesReturned > 0)
                {
                    ProcessAcquiredValues(worker, numberOfValuesReturned);
                }
            }

            // The handles are freed and the driver stopped on every exit from the loop.
            myPinnedArray1.Free();
            myPinnedArray2.Free();

            AdqDriver.adqStop(BoardIndex, ModuleIndex);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this on the synchronization context of the thread that
            // called RunWorkerAsync, so these notifications reach that thread.
            RaisePropertyChanged((PropertyType)e.ProgressPercentage);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run leaves _adqError at the last successful read, so no error is
            // reported for it.
            ModuleIsBusy = false;

            RaisePropertyChanged(PropertyType.AcquisitionEnded);
            RaisePropertyChanged(PropertyType.UpdateNumberOfValues);

            if(_adqError != AdqErrors.ADQ_ERROR_NONE)
            {
                SetErrorInfo(_errorFunctionName, _adqError);
                RaisePropertyChanged(PropertyType.AcquisitionErrorOccurred);
            }

            UpdateModuleInfo("Acquisition ended.");
        }

        private void ProcessAcquiredValues(BackgroundWorker worker, uint numberOfValuesReturned)
        {
            // Runs on the worker thread, so a DisplayBuffer notification raised inside is
            // delivered on that thread.
            SwitchDisplayValueBuffer(numberOfValuesReturned);

            if(RequestUpdateNumberOfValues)
            {
                RequestUpdateNumberOfValues = false;
                worker.ReportProgress((int)PropertyType.UpdateNumberOfValues);
            }
        }

        private void SwitchDisplayValueBuffer(uint numberOfValuesReturned)
        {
            // Set on every read, whether the block is displayed or skipped.
            NumberOfValidValues = numberOfValuesReturned;

            if(RequestValuesToDisplay)
            {
                RequestValuesToDisplay = false;

                // The just-filled buffer goes to the display and the next read targets the other
                // one.
                if(_bufferValues == _bufferValues1)
                {
                    NewValuesDisplayBuffer = _bufferValues1;
                    _bufferValues = _bufferValues2;
                }
                else if(_bufferValues == _bufferValues2)
                {
                    NewValuesDisplayBuffer = _bufferValues2;
                    _bufferValues = _bufferValues1;
                }

                // TotalValuesDisplayed plus TotalValuesSkipped equals the values processed in this
                // run.
                TotalValuesDisplayed += numberOfValuesReturned;

                RaisePropertyChanged(PropertyType.DisplayBuffer);
            }
            else
            {
                TotalValuesSkipped += numberOfValuesReturned;
            }
        }

        public void ClearModuleResources()
        {
            // After this, InitAcquisition builds a new worker, and ConfigureModule reallocates the
            // buffers because _bufferValues1 is null.
            _worker = null;
            _bufferValues = null;
            _bufferValues1 = null;
            _bufferValues2 = null;
        }

        public uint Reset()
        {
            // Returns the driver result instead of throwing, and reports success or failure as
            // info text.
            uint adqError = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);

            if(adqError == AdqErrors.ADQ_ERROR_NONE)
            {
                UpdateModuleInfo(string.Format("Reset board {0} module {1}", BoardIndex, ModuleIndex));
            }
            else
            {
                SetErrorInfo("adqResetModule", adqError);
            }

            return adqError;
        }
    }
}
