using AIReadInterval.Utility;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELRERIO.Utilities;
using PELRERIO.Devices.Boards;

namespace AIReadInterval.CYNOTEC
{
    /// <summary>
    /// Represents a class with some useful API functions how to calculate signal values from the sampled data.
    /// </summary>
    public class SignalUtility
    {
        #region constants **************************************************************************

        private const double _dBuRelativeSize = 0.7746;

        #endregion

        #region fields *****************************************************************************

        private AnalogInputModule _aiModule;
        private List<ChannelSetting> _channelSettings;
        private double _sineFrequencyHz;
        private double _sampleFrequency;

        private double _overlap;
        private double _frequencyIgnoreBelow;
        private double _frequencyIgnoreAbove;

        private double _frequencyStep;
        private double _frequencyStepCoherent;
        
        SignalValuesType _signalValuesType;
        #endregion

        #region events *****************************************************************************

        /// <summary>
        /// Occurs when text is sent which can be displayed to the user.
        /// </summary>
        public event EventHandler<InfoTextChangedEventArgs> OnInfoTextChanged;

        #endregion

        #region properties *************************************************************************

        /// <summary>
        /// Gets the length of a data frame per channel.
        /// </summary>
        public uint FrameLength { get; private set; }

        /// <summary>
        /// Gets the size of a frequency spectrum.
        /// </summary>
        public uint SpectrumSize { get; private set; }

        /// <summary>
        /// Gets the used window function.
        /// </summary>
        public StringValueItem<uint> WindowFunctionItem { get; private set; }

        /// <summary>
        /// Returns the hardware channel index for a give signal channel number.
        /// </summary>
        public uint GetChannelIndex(int idx)
        {
            return _channelSettings[idx].ChannelIndex;
        }

        /// <summary>
        /// Gets the frequency difference between two values of the frequency scale.
        /// This value relates to the uncoherent frequency spectrum.
        /// </summary>
        public double FrequencyStep
        {
            get { return _frequencyStep; }
        }

        /// <summary>
        /// Gets the frequency difference between two values of the frequency scale.
        /// This value relates to the coherent frequency spectrum.
        /// </summary>
        public double FrequencyStepCoherent
        {
            get { return _frequencyStepCoherent; }
        }

        /// <summary>
        /// Gets the array of time domain signal rms values.
        /// </summary>
        public double[] RmsValues { get; private set; }

        /// <summary>
        /// Gets the array of time domain signal minimum values.
        /// </summary>
        public double[] MinValues { get; private set; }

        /// <summary>
        /// Gets the array of time domain signal maximum values.
        /// </summary>
        public double[] MaxValues { get; private set; }

        /// <summary>
        /// Gets the array of time domain signal average values.
        /// </summary>
        public double[] AverageValues { get; private set; }

        /// <summary>
        /// Gets the array of time domain signal peak to peak values.
        /// </summary>
        public double[] P2PValues { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal main frequency values.
        /// </summary>
        public double[] MainFrequencies { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal frequency proportion values.
        /// </summary>
        public double[] FrequProportions { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal total harmonic distortion values.
        /// </summary>
        public double[] ThdValues { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal THD-r with N values.
        /// </summary>
        public double[] ThdrPlusNValues { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal THD-f with N values.
        /// </summary>
        public double[] ThdfPlusNValues { get; private set; }

        /// <summary>
        /// Gets the array of frequency domain signal average rms values.
        /// </summary>
        public double[] RmsValuesSpectrum { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal main frequency values.
        /// </summary>
        public double[] MainFrequenciesCoherent { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal frequency proportion values.
        /// </summary>
        public double[] FrequProportionsCoherent { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal total harmonic distortion values.
        /// </summary>
        public double[] ThdValuesCoherent { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal THD-r with N values.
        /// </summary>
        public double[] ThdrPlusNValuesCoherent { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal THD-f with N values.
        /// </summary>
        public double[] ThdfPlusNValuesCoherent { get; private set; }

        /// <summary>
        /// Gets the array of coherent frequency domain signal average rms values.
        /// </summary>
        public double[] RmsValuesSpectrumCoherent { get; private set; }

        /// <summary>
        /// Gets the array of signal values of the specific signal type which is selected.
        /// </summary>
        public double[] SelectedValuesType { get; private set; }

        /// <summary>
        /// Gets or sets the signal values type.
        /// </summary>
        public SignalValuesType SignalValuesType
        {
            get { return _signalValuesType; }
            set
            {
                if (_signalValuesType != value)
                {
                    _signalValuesType = value;
                    SetSelectedValueType();
                }
            }
        }

        /// <summary>
        /// Sets the signal values of the selected type.
        /// </summary>
        private void SetSelectedValueType()
        {
            switch (_signalValuesType)
            {
                case SignalValuesType.AverageValues:
                    SelectedValuesType = AverageValues;
                    break;
                case SignalValuesType.RMSValues:
                    SelectedValuesType = RmsValues;
                    break;
                case SignalValuesType.MinimumValues:
                    SelectedValuesType = MinValues;
                    break;
                case SignalValuesType.MaximumValues:
                    SelectedValuesType = MaxValues;
                    break;
                case SignalValuesType.P2PValues:
                    SelectedValuesType = P2PValues;
                    break;
                case SignalValuesType.MainFrequencies:
                    SelectedValuesType = MainFrequencies;
                    break;
                case SignalValuesType.FrequProportions:
                    SelectedValuesType = FrequProportions;
                    break;
                case SignalValuesType.ThdValues:
                    SelectedValuesType = ThdValues;
                    break;
                case SignalValuesType.ThdrPlusNValues:
                    SelectedValuesType = ThdrPlusNValues;
                    break;
                case SignalValuesType.ThdfPlusNValues:
                    SelectedValuesType = ThdfPlusNValues;
                    break;
                case SignalValuesType.RMSValuesSpectrum:
                    SelectedValuesType = RmsValuesSpectrum;
                    break;
                case SignalValuesType.MainFrequenciesCoherent:
                    SelectedValuesType = MainFrequenciesCoherent;
                    break;
                case SignalValuesType.FrequProportionsCoherent:
                    SelectedValuesType = FrequProportionsCoherent;
                    break;
                case SignalValuesType.ThdValuesCoherent:
                    SelectedValuesType = ThdValuesCoherent;
                    break;
                case SignalValuesType.ThdrPlusNValuesCoherent:
                    SelectedValuesType = ThdrPlusNValuesCoherent;
                    break;
                case SignalValuesType.ThdfPlusNValuesCoherent:
                    SelectedValuesType = ThdfPlusNValuesCoherent;
                    break;
                case SignalValuesType.RMSValuesSpectrumCoherent:
                    SelectedValuesType = RmsValuesSpectrumCoherent;
                    break;

                default:
                    SelectedValuesType = AverageValues;
                    break;
            }
        }

        /// <summary>
        /// Gets the frequency spectrums the selected data channel.
        /// </summary>
        public List<double[]> FrequencySpectrums { get; } = new List<double[]>();


        /// <summary>
        /// Gets the frequency spectrums the selected data channel.
        /// </summary>
        public List<double[]> FrequencySpectrumsCoherent { get; } = new List<double[]>();

        /// <summary>
        /// Gets the frequency spectrums the selected data channel.
        /// </summary>
        public List<double[]> FrequencySpectrumsCoherentDBU { get; } = new List<double[]>();

        /// <summary>
        /// Gets the frequency spectrums the selected data channel.
        /// </summary>
        public List<double[]> FrequencySpectrumsDBU { get; } = new List<double[]>();

        #endregion

        #region methods ****************************************************************************

        /// <summary>
        /// Initializes the FFT settings.
        /// </summary>
        /// <param name="aiModule">The current selecteded analog input module.</param>
        /// <param name="spectrumSize">The size of a frequency spectrum.</param>
        /// <param name="sineFrequencyHz">The signal frequency value in Hz for coherent spectrum calculation.</param>
        /// <param name="windowFunctionItem">The window function.</param>
        /// <param name="overlap">The overlap to use for spectrum calculation.</param>
        /// <param name="frequencyIgnoreBelow">The frequency values below this frequency is not used for the signal values calculation.</param>
        /// <param name="frequencyIgnoreAbove">The frequency values above this frequency is not used for the signal values calculation.</param>
        /// <exception cref="System.ApplicationException">Occurs when the passed FFT values are not valid values.</exception>
        public void InitFftSettings(AnalogInputModule aiModule, uint spectrumSize, double sineFrequencyHz, StringValueItem<uint> windowFunctionItem, double overlap, double frequencyIgnoreBelow, double frequencyIgnoreAbove)
        {
            CheckFftValues(spectrumSize, sineFrequencyHz, overlap, frequencyIgnoreBelow, frequencyIgnoreAbove);

            _aiModule = aiModule;
            _channelSettings = aiModule.ChannelSettings;
            _sampleFrequency = aiModule.ActualSampleFrequency;
            _sineFrequencyHz = sineFrequencyHz;

            WindowFunctionItem = windowFunctionItem;
            _overlap = overlap;
            _frequencyIgnoreBelow = frequencyIgnoreBelow;
            _frequencyIgnoreAbove = frequencyIgnoreAbove;

            InitFrequencySpectrums(spectrumSize, aiModule.FrameLength);
        }

        /// <summary>
        /// Checks the passed FFT values.
        /// </summary>
        /// <param name="spectrumSize">The size of a frequency spectrum.</param>
        /// <param name="sineFrequencyHz">The signal frequency value in Hz for coherent spectrum calculation.</param>
        /// <param name="overlap">The overlap to use for spectrum calculation.</param>
        /// <param name="frequencyIgnoreBelow">The frequency values below this frequency is not used for the signal values calculation.</param>
        /// <param name="frequencyIgnoreAbove">The frequency values above this frequency is not used for the signal values calculation.</param>
        /// <exception cref="System.ApplicationException">Occurs when the passed FFT values are not valid values.</exception>
        private static void CheckFftValues(uint spectrumSize, double sineFrequencyHz, double overlap, double frequencyIgnoreBelow, double frequencyIgnoreAbove)
        {
            if (spectrumSize == 0)
            {
                throw new ApplicationException("The spectrum size must be greater than 0.");
            }
            if(sineFrequencyHz < 0)
            {
                throw new ApplicationException("The sine frequency must not be negative.");
            }
            if (overlap < 0 || overlap > 0.98)
            {
                throw new ApplicationException("The overlap value is not within the valid range from 0 to 0.98.");
            }
            if (frequencyIgnoreBelow < 0 || frequencyIgnoreAbove < 0)
            {
                throw new ApplicationException("The filter frequency values must not be negative.");
            }
        }

        /// <summary>
        /// Initializes the frequency spectrums.
        /// </summary>
        /// <param name="spectrumSize">The size of a frequency spectrum.</param>
        /// <param name="frameLength">The number of channels to read.</param>
        private void InitFrequencySpectrums(uint spectrumSize, uint frameLength)
        {
            if (SpectrumSize != spectrumSize || FrameLength != frameLength)
            {
                FrequencySpectrums.Clear();
                FrequencySpectrumsCoherent.Clear();
                FrequencySpectrumsCoherentDBU.Clear();
                FrequencySpectrumsDBU.Clear();

                if (spectrumSize > 0)
                {
                    for (uint i = 0; i < frameLength; i++)
                    {
                        FrequencySpectrums.Add(new double[spectrumSize]);
                        FrequencySpectrumsCoherent.Add(new double[spectrumSize]);
                        FrequencySpectrumsDBU.Add(new double[spectrumSize]);
                        FrequencySpectrumsCoherentDBU.Add(new double[spectrumSize]);

                    }
                }
                SpectrumSize = spectrumSize;
                if (FrameLength != frameLength)
                {
                    FrameLength = frameLength;

                    RmsValues = new double[frameLength];
                    MinValues = new double[frameLength];
                    MaxValues = new double[frameLength];
                    AverageValues = new double[frameLength];
                    P2PValues = new double[frameLength];
                    MainFrequencies = new double[frameLength];
                    FrequProportions = new double[frameLength];
                    ThdValues = new double[frameLength];
                    ThdrPlusNValues = new double[frameLength];
                    ThdfPlusNValues = new double[frameLength];
                    RmsValuesSpectrum = new double[frameLength];
                    MainFrequenciesCoherent = new double[frameLength];
                    FrequProportionsCoherent = new double[frameLength];
                    ThdValuesCoherent = new double[frameLength];
                    ThdrPlusNValuesCoherent = new double[frameLength];
                    ThdfPlusNValuesCoherent = new double[frameLength];
                    RmsValuesSpectrumCoherent = new double[frameLength];

                    SetSelectedValueType();
                }
            }
        }

        /// <summary>
        /// Calculates the signal values. This could be time intensive for a large spectrum size.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        public void CalculateSignalValues()
        {
            CalculateFft();
            CalculateSignalSpectrumValues();
            CalculateSignalSpectrumValuesCoherent();
            CalculateSignalSpectrumValuesCoherentDBU();
            CalculateSignalSpectrumValuesDBU();
            CalculateSignalValues2();
        }

        /// <summary>
        /// Calculates the frequency spectrums.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateFft()
        {
            AnalogRange range;
            uint windowFunction = WindowFunctionItem.Value;

            // Calculate frequency spectrums for uncoherent signals
            for (int i = 0; i < FrameLength; i++)
            {
                double[] frequSpectrum = FrequencySpectrums[i];
                GCHandle gcHandleFrequSpectrum = GCHandle.Alloc(frequSpectrum, GCHandleType.Pinned);
                range = _channelSettings[i].Range;

                uint error = AdqUtility.adqUtilityFrequencySpectrum(_sampleFrequency, _aiModule.Frames, (uint)i, FrameLength,
                    _aiModule.NumberOfFramesRead, range.DigitalMin, range.DigitalMax, range.PhysicalMin, range.PhysicalMax,
                    frequSpectrum, out _frequencyStep, SpectrumSize, windowFunction, _overlap);

                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityFrequencySpectrum", error);
                }
                gcHandleFrequSpectrum.Free();
            }

            // Calculate frequency spectrues for coherent or semi-coherent signals
            for (int i = 0; i < FrameLength; i++)
            {
                double[] frequSpectrum = FrequencySpectrumsCoherent[i];
                GCHandle gcHandleFrequSpectrum = GCHandle.Alloc(frequSpectrum, GCHandleType.Pinned);
                range = _channelSettings[i].Range;

                uint error = AdqUtility.adqUtilityFrequencySpectrumCoherentSampling(
                    _sampleFrequency, _sineFrequencyHz, _aiModule.Frames, (uint)i, FrameLength,
                    _aiModule.NumberOfFramesRead, range.DigitalMin, range.DigitalMax, range.PhysicalMin, range.PhysicalMax,
                    frequSpectrum, out _frequencyStepCoherent, SpectrumSize, windowFunction, _overlap);

                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityFrequencySpectrumCoherentSampling", error);
                }
                gcHandleFrequSpectrum.Free();
            }
        }

        /// <summary>
        /// Calculates the signal values in frequency domain.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateSignalSpectrumValues()
        {
            int i = 0;
            foreach (double[] frequSpectrum in FrequencySpectrums)
            {
                GCHandle gcHandleFrequSpectrum = GCHandle.Alloc(frequSpectrum, GCHandleType.Pinned);

                uint error = AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(
                    frequSpectrum, FrequencyStep, SpectrumSize, _frequencyIgnoreBelow, _frequencyIgnoreAbove,
                    out double mainFrequency, out double frequProportion, out double thd, out double thdrPlusN,
                    out double thdfPlusN, out double rmsValue);
                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum", error);
                }
                gcHandleFrequSpectrum.Free();

                MainFrequencies[i] = mainFrequency;
                FrequProportions[i] = frequProportion;
                ThdValues[i] = thd;
                ThdrPlusNValues[i] = thdrPlusN;
                ThdfPlusNValues[i] = thdfPlusN;
                RmsValuesSpectrum[i] = rmsValue;
                i++;
            }
        }

        /// <summary>
        /// Calculates the coherent signal values in frequency domain.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateSignalSpectrumValuesCoherent()
        {
            int i = 0;
            foreach (double[] frequSpectrum in FrequencySpectrumsCoherent)
            {
                GCHandle gcHandleFrequSpectrum = GCHandle.Alloc(frequSpectrum, GCHandleType.Pinned);

                uint error = AdqUtility.adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum(
                    frequSpectrum, FrequencyStepCoherent, SpectrumSize, _frequencyIgnoreBelow, _frequencyIgnoreAbove,
                    out double mainFrequency, out double frequProportion, out double thd, out double thdrPlusN,
                    out double thdfPlusN, out double rmsValue);
                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityCalculateCharacteristicValuesFromFrequencySpectrum", error);
                }
                gcHandleFrequSpectrum.Free();

                MainFrequenciesCoherent[i] = mainFrequency;
                FrequProportionsCoherent[i] = frequProportion;
                ThdValuesCoherent[i] = thd;
                ThdrPlusNValuesCoherent[i] = thdrPlusN;
                ThdfPlusNValuesCoherent[i] = thdfPlusN;
                RmsValuesSpectrumCoherent[i] = rmsValue;
                i++;
            }
        }

        /// <summary>
        /// Calculates the dbU signal values of the coherent frequency spectrums.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateSignalSpectrumValuesCoherentDBU()
        {
            int i = 0;
            double[] dbuSpectrum;
            foreach (double[] frequSpectrum in FrequencySpectrumsCoherent)
            {
                dbuSpectrum = FrequencySpectrumsCoherentDBU[i];

                for (int j = 1; j < frequSpectrum.Length; j++)
                {
                    uint error = AdqUtility.adqUtilityConvertLinearTodBu(_dBuRelativeSize, frequSpectrum[j], out dbuSpectrum[j]);
                    if (error != AdqErrors.ADQ_ERROR_NONE)
                    {
                        SetFunctionErrorInfo("adqUtilityConvertLinearTodBu", error);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Calculates the dbU signal values of the uncoherent frequency spectrums.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateSignalSpectrumValuesDBU()
        {
            int i = 0;
            double[] dbuSpectrum;
            foreach (double[] frequSpectrum in FrequencySpectrums)
            {
                dbuSpectrum = FrequencySpectrumsDBU[i];

                for (int j = 1; j < frequSpectrum.Length; j++)
                {
                    uint error = AdqUtility.adqUtilityConvertLinearTodBu(_dBuRelativeSize, frequSpectrum[j], out dbuSpectrum[j]);
                    if (error != AdqErrors.ADQ_ERROR_NONE)
                    {
                        SetFunctionErrorInfo("adqUtilityConvertLinearTodBu", error);
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Calculates the signal values in time domain.
        /// </summary>
        /// <exception cref="System.ApplicationException">occurs when there is an error returned from an API function.</exception>
        private void CalculateSignalValues2()
        {
            AnalogRange range;
            GCHandle gcHandle = GCHandle.Alloc(_aiModule.Frames, GCHandleType.Pinned);

            for (int i = 0; i < FrameLength; i++)
            {
                range = _channelSettings[i].Range;

                uint error = AdqUtility.adqUtilityCalculateRMSValue(_aiModule.Frames, (uint)i, FrameLength, _aiModule.NumberOfFramesRead,
                    range.DigitalMin, range.DigitalMax, range.PhysicalMin, range.PhysicalMax, out double rmsResult);
                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityCalculateRMSValue", error);
                }
                RmsValues[i] = rmsResult;


                error = AdqUtility.adqUtilityCalculateMinMaxAverageAndP2PValue(_aiModule.Frames, (uint)i, FrameLength, _aiModule.NumberOfFramesRead,
                    range.DigitalMin, range.DigitalMax, range.PhysicalMin, range.PhysicalMax, out double resultMin, out double resultMax,
                    out double resultAvg, out double resultP2P);
                if (error != AdqErrors.ADQ_ERROR_NONE)
                {
                    SetFunctionErrorInfo("adqUtilityCalculateMinMaxAverageAndP2PValue", error);
                }
                MinValues[i] = resultMin;
                MaxValues[i] = resultMax;
                AverageValues[i] = resultAvg;
                P2PValues[i] = resultP2P;
            }
            gcHandle.Free();
        }
        #endregion

        #region event handling *********************************************************************

        /// <summary>
        /// Sets the function error info.
        /// </summary>
        /// <param name="functionName">The name of the function in which the error occurred.</param>
        /// <param name="adqError">The error code.</param>
        private void SetFunctionErrorInfo(string functionName, uint adqError)
        {
            RaiseInfoTextChanged(string.Format("Utility function {0} returned Error number: 0x{1:X}", functionName, adqError));
        }

        #endregion

        #region event invoking *********************************************************************

        /// <summary>
        /// Raises the info text changed event if any handler is registered.
        /// </summary>
        /// <param name="infoText">The info text.</param>
        protected virtual void RaiseInfoTextChanged(string infoText)
        {
            OnInfoTextChanged?.Invoke(this, new InfoTextChangedEventArgs { InfoText = infoText });
        }

        #endregion
    }
}
