using PELRERIO.Devices.Boards;
using static PELRERIO.Devices.Boards.AdqDriver;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using AIReadContinuous.Utility;

namespace AIReadContinuous.CYNOTEC
{
	public class AnalogInputModule
	{
		//constants
		private const int _notificationsPerSecond = 10;

		//variables
		private readonly Double _maxFrequencyHz;
		ADQAIChannel[] _channelList;
		BackgroundWorker _worker;
		UInt32 _notifyAfterFrames;
		UInt32 _adqError;
		String _errorFunctionName;
		UInt32[] _frames;
		Double[] _physicalFrames;
		Double[] _physicalFrames1;
		Double[] _physicalFrames2;
		UInt32 _physicalIndex;

		public Boolean AutoRange;

		public event EventHandler<InfoTextChangedEventArgs> ModuleInfoTextChanged;
		public event EventHandler<ModulePropertyChangedEventArgs> ModulePropertyChanged;


		public Double[] ValueRangeDown = new Double[2];
		public Int32[] WaitAfterHardwareRangeUp = new Int32[2];


		public List<ChannelSetting> ChannelSettings { get; } = new List<ChannelSetting>();

		public List<AnalogRange> Ranges { get; } = new List<AnalogRange>();


		public AnalogInputModule(String  boardName, UInt32 boardIndex, UInt32 moduleIndex,
			ref ADQGeneralModuleInfo generalInfo, ref ADQAIModuleInfo aiModuleInfo)
		{
			ModelName = AdqCommon.GetModelName(boardName);
			BoardIndex = boardIndex;
			ModuleIndex = moduleIndex;
			NumberOfChannels = aiModuleInfo.NumberOfChannels;
			NumberOfRanges = aiModuleInfo.NumberOfRanges;
			
			_maxFrequencyHz = generalInfo.ClockBaseFrequencyHz / generalInfo.ClockMinimumDivider;
			DesiredSampleFrequency = Math.Round(_maxFrequencyHz * AdqCommon.DefaultDesiredSampleFrequencyFactor);
			BuildModuleName();

			DisplaySeconds = AdqCommon.DefaultDisplayNumberOfFrames / DesiredSampleFrequency; // 1000/f

			AddRanges(ref aiModuleInfo);
			DefaultRange = Ranges[0];

			GetTriggerInfo(boardIndex, moduleIndex);
		}

		private void AddRanges(ref ADQAIModuleInfo adqAiModuleInfo)
		{
			for(UInt32 i = 0; i < adqAiModuleInfo.NumberOfRanges; i++)
			{
				var adqRange = adqAiModuleInfo.Ranges[i];
				var aiRange = new AnalogRange(i, adqRange.PhysicalUnit,
					adqRange.DigitalMin, adqRange.DigitalMax, adqRange.PhysicalMin, adqRange.PhysicalMax);
				Ranges.Add(aiRange);
			}
		}

		public String ModelName { get; }

		public UInt32 BoardIndex { get; }

		public UInt32 ModuleIndex { get; }

		public String ModuleName { get; private set; }

		public UInt32 NumberOfChannels { get; }

		public UInt32 NumberOfRanges { get; }

		public HardwareTrigger HardwareTrigger { get; private set; }

		public ChannelSetting GetChannelSetting(UInt32 channel)
		{
			Boolean ok = false;
			ChannelSetting channelSetting = null;

			do
			{

				try
				{
					channelSetting = ChannelSettings[(Int32)channel];
					ok = true;
				}
				catch
				{ }
			} while(!ok);

			return channelSetting;

		}

		public String TriggerDescription
		{
			get
			{
				if(HardwareTrigger == null)
				{
					return "No hardware trigger supported";
				}

				return HardwareTrigger.TriggerDescription;
			}
		}

		private void BuildModuleName()
		{
			ModuleName = $"{ModelName}, Board {BoardIndex}, Module {ModuleIndex}, {NumberOfChannels} {(NumberOfChannels == 1 ? "Channel" : "Channels")}," +
				$" {NumberOfRanges} {(NumberOfRanges == 1 ? "Range" : "Ranges")}, max. {AdqCommon.FormatFrequency(_maxFrequencyHz)}";
		}

		private UInt32 GetTriggerInfo(UInt32 boardIndex, UInt32 moduleIndex)
		{
			// get trigger info
			var triggerInfo = new ADQHWTriggerInfo(0x000B0000);

			var result = AdqDriver.adqGetHWTriggerInfo(boardIndex, moduleIndex, ref triggerInfo);
			if(result != AdqErrors.ADQ_ERROR_NONE)
			{
				SetErrorInfo(nameof(AdqDriver.adqGetHWTriggerInfo), result);
			}
			else if((triggerInfo.HWTriggerStartSource != 0) || (triggerInfo.HWTriggerStopSource != 0))
			{
				HardwareTrigger = new HardwareTrigger(BoardIndex, ModuleIndex, ref triggerInfo);

			}

			return result;

		}

		public void AddChannelSetting(UInt32 channelIndex, AnalogRange range)
		{
			ChannelSettings.Add(new ChannelSetting(channelIndex, range));

		}

		public void UpdateChannelList()
		{
			if(_channelList == null)
			{
				_channelList = new ADQAIChannel[NumberOfChannels];
			}

			for(var i = 0; i < _channelList.Length; i++)
			{
				_channelList[i].AcquireChannel = false;
				_channelList[i].RangeIndex = 0; // 0 is the first range
			}

			MinResolution = double.MaxValue;
			foreach(var chanSetting in ChannelSettings)
			{
				_channelList[chanSetting.ChannelIndex].AcquireChannel = true;
				_channelList[chanSetting.ChannelIndex].RangeIndex = chanSetting.Range.RangeIndex;

				if(MinResolution > chanSetting.Range.PhysicalResolution)
				{
					MinResolution = chanSetting.Range.PhysicalResolution;
				}
			}

			FrameLength = (UInt32) ChannelSettings.Count;
		}

		public void InitAcquisition()
		{
			if(ModuleIsBusy)
			{
				return;
			}

			Reset();

			ConfigureModule();

			ModuleIsBusy = true;

			if (_worker == null)
			{
				_worker = new BackgroundWorker
				{
					WorkerReportsProgress = true,
					WorkerSupportsCancellation = true
				};

				_worker.DoWork += Worker_DoWork;
				_worker.ProgressChanged += Worker_ProgressChanged;
				_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
			}
		}

		private void ConfigureModule()
		{
			CheckCommonSettings();

			SetChannelListAndFrequencySampleTime();

			// Since the buffers for display has to hold an integer number of frames, the size
			// buffer has to be selected according to the actual sample frequency.
			// One buffer is displayed while another is being filled. Every buffer requested
			// from the ADQ API refers to an integer number of frames.
			// If the number of displayed frames is lesser than what the device returns at every request
			// the device will drop samples, since they will not be requested.

			if(DisplaySeconds < SampleTime)
			{
				throw new ApplicationException($"The display time ({DisplaySeconds} sec) should be larger than the sample time {SampleTime} sec.");
			}

			var numberOfFrames = (UInt32)(DisplaySeconds * ActualSampleFrequency);

			_notifyAfterFrames = Math.Min(numberOfFrames, (UInt32)((ActualSampleFrequency / _notificationsPerSecond)));

			// If the user has specified a limit on the number of frames to capture, make sure the
			// notification interval is not greater than this limit.
			if((StopAfterFrames > 0) && (StopAfterFrames < _notifyAfterFrames))
			{
				_notifyAfterFrames = (UInt32) StopAfterFrames;
			}

			// Allocate buffer to receive frames from board
			var bufferSize = _notifyAfterFrames * FrameLength;
			if((_frames == null) || (_frames.Length != bufferSize))
			{
				_frames = new UInt32[bufferSize];
			}

			// IMPORTANT: GUI update performance is limited by the Invoke() method. Hence there is no point in updating the
			// GUI more often than 5-30 times per second. This means that the display buffer should be at most of size
			// SPS/5 to SPS/30 where SPS is the sample frequency in samples per second.
			if((StopAfterFrames > 0) && (StopAfterFrames < numberOfFrames))
			{
				numberOfFrames = (UInt32) StopAfterFrames;
			}

			DisplayBufferNumberOfFrames = numberOfFrames;
			var length = numberOfFrames * FrameLength;
			if((_physicalFrames1 == null) || (_physicalFrames1.Length != length))
			{
				_physicalFrames1 = new Double[length];
				_physicalFrames2 = new Double[length];
			}

			DisplayBufferLength = length;
			RaisePropertyChanged(AdqCommon.PropertyType.DisplayBufferLength);
		}

		private void CheckCommonSettings()
		{
			if(DesiredSampleFrequency == 0)
			{
				throw new ApplicationException("Please enter a valid sample frequency.");
			}
			if(DisplaySeconds == 0)
			{
				throw new ApplicationException("Please enter a valid display time.");
			}
			if(FrameLength == 0)
			{
				throw new ApplicationException("Please select channels in the channel list.");
			}
		}

		private bool SetChannelListAndFrequencySampleTime()
		{
			// Set the sample clock frequency
			var ok = AdqDriver.adqAISetChannelListAndFrequency(BoardIndex, ModuleIndex, _channelList, NumberOfChannels, DesiredSampleFrequency,
																		 out var actualSampleFrequency);
			if(ok == AdqErrors.ADQ_ERROR_NONE)
			{
				UpdateActualSampleFrequencyAndSampleTime(actualSampleFrequency);
			}
			else
			{
				throw new ApplicationException($"Function adqAISetChannelListAndFrequency returned Error number: 0x{ok:X}");
			}
 
			return ok == AdqErrors.ADQ_ERROR_NONE;
		}

		private bool IsUsingStartTrigger()
		{
			return (HardwareTrigger != null) && (HardwareTrigger.StartTriggerEnabled);
		}

		private void EnableHardwareTrigger()
		{
			HardwareTrigger?.EnableHardwareTrigger();
		}

		public void StartAcquisition()
		{
			// This method may be called from the GUI thread, but has to be called from worker thread.
			UpdateModuleInfo("Acquisition initialized");
			_worker.RunWorkerAsync();
		}

		/// <summary>
		/// DoWork eventhandler that starts the continuous data capture and calculates physical values.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			var worker = sender as BackgroundWorker;

			_errorFunctionName = string.Empty;

			TotalFramesAcquired = 0;
			TotalFramesDisplayed = 0;
			TotalFramesSkipped = 0;

			worker.ReportProgress((Int32) AdqCommon.PropertyType.AcquisitionStarting);

			// Start with this display buffer.
			_physicalFrames = _physicalFrames1;
			_physicalIndex = 0;

			// Pin the digital memory
			var handle = GCHandle.Alloc(_frames, GCHandleType.Pinned);

			if(IsUsingStartTrigger())
			{
				worker.ReportProgress((Int32) AdqCommon.PropertyType.WaitingForStartTrigger);
			}
			
			EnableHardwareTrigger();
		
			if(ModelName.Equals("ADQ-412"))
			{
				// ADQ412
				var ADQ412SetupWord = 0x01100001;  // Set ADQ412 in Forced data mode
				_adqError = AdqDriver.adqReadWithAdditionalInformation(BoardIndex, ModuleIndex, (UInt32)ADQ412SetupWord);
				if(_adqError != AdqErrors.ADQ_ERROR_NONE)
				{
					handle.Free();
					_errorFunctionName = nameof(AdqDriver.adqReadWithAdditionalInformation);
					return;
				}
			}

			// Setup and start continuous data capture			
			_adqError = AdqDriver.adqAIReadContinuousStart(BoardIndex, ModuleIndex, _notifyAfterFrames, StopAfterFrames,
																			null, IntPtr.Zero);
			if(_adqError != AdqErrors.ADQ_ERROR_NONE)
			{
				handle.Free();
				_errorFunctionName = nameof(AdqDriver.adqAIReadContinuousStart);
				return;
			}

			if(IsUsingStartTrigger())
			{
				worker.ReportProgress((Int32) AdqCommon.PropertyType.StartTriggerEventOccured);
			}
			else
			{
				worker.ReportProgress((Int32) AdqCommon.PropertyType.AcquisitionStarted);
			}

			// Continuously read to fifo until stop condition occur. Diplay updated frames.
			while(true)
			{
				if(worker.CancellationPending)
				{
					e.Cancel = true;
					break;
				}

				_adqError = AdqDriver.adqAIReadContinuous(BoardIndex, ModuleIndex, FrameLength, _notifyAfterFrames, _frames, true,
																						out var framesReturned);
				TotalFramesAcquired += framesReturned;
				if(_adqError != AdqErrors.ADQ_ERROR_NONE)
				{
					if(framesReturned > 0)
					{
						ProcessAcquiredFrames(worker, framesReturned);
					}
					if((StopAfterFrames > 0) && (StopAfterFrames == TotalFramesAcquired))
					{
						_adqError = AdqErrors.ADQ_ERROR_NONE;
						break;
					}
					_errorFunctionName = nameof(AdqDriver.adqAIReadContinuous);
					break;
				}

				if(framesReturned > 0)
				{
					ProcessAcquiredFrames(worker, framesReturned);
				}

			}

			// Remove pin from the memory.
			handle.Free();

			// Stop
			AdqDriver.adqStop(BoardIndex, ModuleIndex);
		}

		private void ProcessAcquiredFrames(BackgroundWorker worker, UInt32 numberOfFramesReturned)
		{
			// Do phisical value conversion.
			CalculatePhysicalFrames(numberOfFramesReturned);

			// Update amount of acquired frames.
			if(RequestUpdateNumberOfFrames)
			{
				RequestUpdateNumberOfFrames = false;
				worker.ReportProgress((Int32) AdqCommon.PropertyType.UpdateNumberOfFrames);
			}
		}

		/// <summary>
		/// Calculate physical values and swap display buffer as needed.
		/// </summary>
		/// <param name="numberOfFramesReturned"></param>
		private void CalculatePhysicalFrames(uint numberOfFramesReturned)
		{
			// Number of physical values in _frames buffer.
			var numberOfValuesReturned = numberOfFramesReturned * FrameLength;

			var digitalIndex = (uint) 0;
			while(digitalIndex < numberOfValuesReturned)
			{
				var processed = ProcessFrames(numberOfValuesReturned, digitalIndex);
				digitalIndex += processed;

				_physicalIndex += processed;
				if(_physicalIndex >= DisplayBufferLength)
				{
					SwitchDisplayFrameBuffer();
					_physicalIndex = 0;
				}
			}
		}

		private uint ProcessFrames(uint numberOfValuesReturned, uint digitalIndex)
		{
			var numberOfProcessed = (UInt32) 0;
			for(uint channel = 0; channel < FrameLength; channel++)
			{
				var range = GetChannelSetting(channel).Range;

				var physicalIndex = _physicalIndex + channel;
				var valueIndex = digitalIndex + channel;
				while((valueIndex < numberOfValuesReturned) && (physicalIndex < DisplayBufferLength)) // Limit indexing to within range of physicalFrames
				{
					if(ModelName.Equals("ADQ-412"))
					{
						_physicalFrames[physicalIndex] = range.DigitalToPhysical(_frames[valueIndex] & (UInt32)0x3FFFF);
					}
					else
					{
						_physicalFrames[physicalIndex] = range.DigitalToPhysical(_frames[valueIndex]);
					}
					valueIndex += FrameLength;
					physicalIndex += FrameLength;
					numberOfProcessed++;
				}
				// Chech range to auto-switch
				if(ModelName.Equals("ADQ-412"))
				{
					// The frame position names the channel setting; the hardware channel is its index
					var hardwareChannel = GetChannelSetting(channel).ChannelIndex;
					GetRange(hardwareChannel, out var rangeIndex);
					if(rangeIndex == 0)
					{
						var j = channel;
						double valueSum = 0;
						int pointsForAverage = 0;
						for(int i = 0; i < 25; i++)
						{
							if((_frames[j] & 0x40000) != 0)
							{
								// Overrange
								valueSum =  Double.MaxValue/1001;
								break;
							}
							else
							{
								if((_frames[j] & 0x80000) != 0)
								{
									valueSum += _physicalFrames[j];
								}
								else
								{
									valueSum += _physicalFrames[j];
								}
							}
							pointsForAverage++;
							j = j + FrameLength;
						}
						double ratio = (Double)((valueSum * 1000.0) / pointsForAverage);
						ValueRangeDown[hardwareChannel] = ratio;
					}
				}
			}

			return numberOfProcessed;
		}

		private void SwitchDisplayFrameBuffer()
		{
			if(RequestFramesToDisplay)
			{
				RequestFramesToDisplay = false;
				if(_physicalFrames == _physicalFrames1)
				{
					DisplayBuffer = _physicalFrames1;
					_physicalFrames = _physicalFrames2;
				}
				else
				{
					DisplayBuffer = _physicalFrames2;
					_physicalFrames = _physicalFrames1;
				}

				TotalFramesDisplayed += DisplayBufferNumberOfFrames;
				RaisePropertyChanged(AdqCommon.PropertyType.DisplayBuffer);
			}
			else
			{
				TotalFramesSkipped += DisplayBufferNumberOfFrames;
			}
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			RaisePropertyChanged((AdqCommon.PropertyType) e.ProgressPercentage);
		}

		/*
		 * Called when the BackgroundWorker is finished i.e. either worker_DoWork() has finished
		 * or the call to cancelAsync() has been handled.
		 *
		 * cancelAsync() only requests cancellation of any background operation and this event
		 * will be called by the BackgroundWorker when:
		 *
		 * 1) the CancelledPending flag in DoWorkEventArgs has been set to true from worker_DoWork() or
		 * 2) a zero has been returned from worker_DoWork()
		 *
		 * There's no guarantee here in which thread this function is called in
		 */
		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			ModuleIsBusy = false;

			RaisePropertyChanged(AdqCommon.PropertyType.AcquisitionEnded);
			RaisePropertyChanged(AdqCommon.PropertyType.UpdateNumberOfFrames);

			if(_adqError != AdqErrors.ADQ_ERROR_NONE)
			{
				SetErrorInfo(_errorFunctionName, _adqError);
				RaisePropertyChanged(AdqCommon.PropertyType.AcquisitionErrorOccurred);
			}

			UpdateModuleInfo("Acquisition ended.");
		}

		public void CancelAcquisition()
		{
			_worker.CancelAsync();
		}

		/// <summary>
		/// This function stops the ADQ device.
		/// </summary>
		/// <returns></returns>
		public uint StopAcquisition()
		{
			CancelAcquisition();
			var ok = AdqDriver.adqStop(BoardIndex, ModuleIndex);
			if(ok != AdqErrors.ADQ_ERROR_NONE)
			{
				SetErrorInfo(nameof(AdqDriver.adqStop), ok);
			}

			return ok;
		}

		/// <summary>
		/// This function resets the specified device.
		/// </summary>
		/// <returns></returns>
		public uint Reset()
		{
			// Resets the device. If streaming mode is enabled and running, it is stopped.
			var ok = AdqDriver.adqResetModule(BoardIndex, ModuleIndex);
			if(ok == AdqErrors.ADQ_ERROR_NONE)
			{
				UpdateModuleInfo($"Reset board {BoardIndex} module {ModuleIndex}");
			}
			else
			{
				SetErrorInfo(nameof(AdqDriver.adqResetModule), ok);
			}

			return ok;
		}

		private void SetErrorInfo(String functionName, UInt32 adqError)
		{
			UpdateModuleInfo($"Function {functionName} returned Error number: 0x{adqError:X}");
		}

		private void UpdateModuleInfo(String info)
		{
			ModuleInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs{ InfoText = info });
		}

		// properties
		public Boolean ModuleIsBusy { get; private set; }
		public Boolean RequestFramesToDisplay { get; set; }
		public Boolean RequestUpdateNumberOfFrames { get; set; }
		public UInt64 TotalFramesAcquired { get; private set; }
		public UInt64 TotalFramesDisplayed { get; private set; }
		public UInt64 TotalFramesSkipped { get; private set; }
		public UInt64 StopAfterFrames { get; set; }
		public double DisplaySeconds { get; set; }
		public UInt32 FrameLength { get; set; }
		public UInt32 DisplayBufferNumberOfFrames { get; private set; }
		public UInt32 DisplayBufferLength { get; private set; }
		public Double[] DisplayBuffer { get; private set; }
		public Double MinResolution { get; private set; }

		private void RaisePropertyChanged(AdqCommon.PropertyType propertyType)
		{
			ModulePropertyChanged?.Invoke(this, new ModulePropertyChangedEventArgs{ ChangedProperty = propertyType });
		}

		private void UpdateActualSampleFrequencyAndSampleTime(double sampleFrequency)
		{
			ActualSampleFrequency = sampleFrequency;
			SampleTime = 1.0 / sampleFrequency;
			RaisePropertyChanged(AdqCommon.PropertyType.ActualSampleFrequency);
		}

		public Double ActualSampleFrequency { get; private set; }

		public Double SampleTime { get; private set; }
	
		public Double DesiredSampleFrequency { get; set; }

		public	AnalogRange DefaultRange { get; }

		public void ClearModuleResources()
		{
			_worker = null;
			_frames = null;
			_physicalFrames1 = null;
			_physicalFrames2 = null;
		}

		public void SetRange(UInt32 channel, UInt32 rangeIndex)
		{
			_adqError = AdqDriver.adqAISetChannelHardwareRange(BoardIndex, ModuleIndex, channel, rangeIndex);
			if (_adqError != AdqErrors.ADQ_ERROR_NONE)
			{
				_errorFunctionName = nameof(AdqDriver.adqAISetChannelHardwareRange);
				return;
			}
		}

		public void GetRange(UInt32 channel, out UInt32 rangeIndex)
		{
			do
			{
				_adqError = AdqDriver.adqAIGetChannelHardwareRange(BoardIndex, ModuleIndex, channel, out rangeIndex);
				
			} while (_adqError != AdqErrors.ADQ_ERROR_NONE || rangeIndex > 20);
		}

	}
}
