/*
 * Writes acquisition results from an analog input module and its signal-analysis object to up to
 * four semicolon-separated CSV files: raw and physical samples, calculated metrics, FFT spectra
 * and coherent FFT spectra. UpdateCsvFileWriter has to run first. It copies the save flags, format
 * strings and data sources from a CsvProperties, creates the target folder when the module or
 * folder changed, and derives fresh timestamped file names. WriteCsvFileHeader then appends one
 * header row to each enabled file. Each WriteCsvFileValues call appends the current data block.
 * Changes to a file name are reported through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using AIReadInterval.Utility;

namespace AIReadInterval.CYNOTEC
{
    public class CsvFileWriter
    {
        /// <summary>
        /// Raised by each file-name setter only when its value actually changes; InfoText carries
        /// the property name, not the file name.
        /// </summary>
        public event EventHandler<InfoTextChangedEventArgs> PropertyChanged;
        #region const fields

        /// <summary>
        /// Time of day down to 100 ns ticks, the same resolution DateTime.AddTicks uses to advance
        /// row timestamps.
        /// </summary>
        private const string _fmtTime = "HH:mm:ss.fffffff";
        #endregion

        #region private fields
        /// <summary>
        /// Save flags copied from CsvProperties; each one enables one output file, its header and
        /// its data rows.
        /// </summary>
        private bool _saveAllValues;
        private bool _saveCalculatedValues;
        private bool _saveFftValues;
        private bool _saveFftCoherentValues;
        /// <summary>
        /// Composite format strings from CsvProperties. The digital-and-physical one receives the
        /// raw frame as {0} and the physical value as {1}, and must supply its own leading
        /// separator, because WriteCsvFileAllValues appends nothing between channels.
        /// </summary>
        private string _fmtStringDigitalAndPhysical;
        private string _fmtStringPhysValues;
        private string _fmtStringFftValues;

        /// <summary>
        /// Source of raw and physical frames and of the channel layout; a change here or in
        /// _folderName makes UpdateCsvFileWriter check and create the folder again.
        /// </summary>
        private AnalogInputModule _aiModule;
        /// <summary>
        /// Source of calculated values and spectra; while null, FFT headers and FFT rows are
        /// skipped.
        /// </summary>
        private SignalUtility _signalUtility;

        private string _folderName;

        /// <summary>
        /// Backing fields for the file-name properties; an empty string means that file is
        /// disabled.
        /// </summary>
        private string _csvFileNameAllValues;
        private string _csvFileNameCalculatedValues;
        private string _csvFileNameFftValues;
        private string _csvFileNameFftCoherentValues;
        #endregion

        #region public methods
        /// <summary>
        /// Must be called before writing headers or values. Flags, formats and the signal utility
        /// are replaced on every call, but the folder is only checked and created when the module
        /// reference or folder name differs from the previous call. File names are rebuilt every
        /// time, so with any save flag on, a call in a later second yields new files.
        /// </summary>
        public void UpdateCsvFileWriter(CsvProperties csvProperties)
        {
            _saveAllValues = csvProperties.SaveAllValues;
            _saveCalculatedValues = csvProperties.SaveCalculatedValues;
            _saveFftValues = csvProperties.SaveFftValues;
            _saveFftCoherentValues = csvProperties.SaveFftCoherentValues;

            _fmtStringDigitalAndPhysical = csvProperties.FormatStringDigitalAndPhysical;
            _fmtStringPhysValues = csvProperties.FormatStringPhysValues;
            _fmtStringFftValues = csvProperties.FormatStringFftValues;

            _signalUtility = csvProperties.SignalUtility;

            if (_aiModule != csvProperties.AiModule || _folderName != csvProperties.FolderName)
            {
                _aiModule = csvProperties.AiModule;
                _folderName = csvProperties.FolderName;

                CreateCsvFolder();
            }

            UpdateFileNames();
        }

        /// <summary>
        /// Full file name to CSV file containing values read from every A/D converter.
        /// </summary>
        public string CsvFileNameAllValues
        {
            get { return _csvFileNameAllValues; }
            private set
            {
                if (_csvFileNameAllValues != value)
                {
                    _csvFileNameAllValues = value;
                    RaisePropertyChanged("CsvFileNameAllValues");
                }
            }
        }

        /// <summary>
        /// Full file name to CSV file containing values calculated from the actual data read from the A/D converters.
        /// </summary>
        public string CsvFileNameCalculatedValues
        {
            get { return _csvFileNameCalculatedValues; }
            private set
            {
                if (_csvFileNameCalculatedValues != value)
                {
                    _csvFileNameCalculatedValues = value;
                    RaisePropertyChanged("CsvFileNameCalculatedValues");
                }
            }
        }

        /// <summary>
        /// Full file name to CSV file containing fast Fourier transform values.
        /// </summary>
        public string CsvFileNameFftValues
        {
            get { return _csvFileNameFftValues; }
            private set
            {
                if (_csvFileNameFftValues != value)
                {
                    _csvFileNameFftValues = value;
                    RaisePropertyChanged("CsvFileNameFftValues");
                }
            }
        }

        /// <summary>
        /// Full file name to CSV file containing coherent fast Fourier transform values.
        /// </summary>
        public string CsvFileNameFftCoherentValues
        {
            get { return _csvFileNameFftCoherentValues; }
            private set
            {
                if (_csvFileNameFftCoherentValues != value)
                {
                    _csvFileNameFftCoherentValues = value;
                    RaisePropertyChanged("CsvFileNameFftCoherentValues");
                }
            }
        }

        /// <summary>
        /// Retrieves the number separator for decimals.
        /// </summary>
        public string NumberDecimalSeparator
        {
            // The current thread's culture separator, the same culture that string.Format and
            // StringBuilder.Append(double) use for every number written to the files.
            get { return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        private void CreateCsvFolder()
        {
            // Directory.CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(_folderName))
            {
                Directory.CreateDirectory(_folderName);
            }
        }

        private void UpdateFileNames()
        {
            var fileName = string.Empty;
            
            // The base name is built only when some file is enabled, so an empty folder name
            // raises an error only in that case.
            if (_saveAllValues || _saveCalculatedValues || _saveFftValues || _saveFftCoherentValues)
            {
                fileName = GetBaseFileName();
            }

            // Each enabled file gets the shared base plus its own suffix, e.g. "<folder>\<model>
            // Board 0 <timestamp> all values.csv". Disabled files get an empty name, which also
            // raises PropertyChanged if a name was set before.
            CsvFileNameAllValues = _saveAllValues ? fileName + " all values.csv" : string.Empty;
            CsvFileNameCalculatedValues = _saveCalculatedValues ? fileName + " calculated.csv" : string.Empty;
            CsvFileNameFftValues = _saveFftValues ? fileName + " FFT values.csv" : string.Empty;
            CsvFileNameFftCoherentValues = _saveFftCoherentValues ? fileName + " FFT coherent values.csv" : string.Empty;
        }

        private string GetBaseFileName()
        {
            // The timestamp has one-second resolution and uses dots in the time part, because
            // colons are not allowed in Windows file names. Two calls within the same second yield
            // the same names, so their headers and data go into the same files.
            return
                $"{EnsureTrailingPathSeperator(_folderName)}{_aiModule.ModelName} Board {_aiModule.BoardIndex} {System.DateTime.Now:yyyy-MM-dd HH.mm.ss}";
        }

        private string EnsureTrailingPathSeperator(string folderName)
        {
            // Reached from UpdateCsvFileWriter when any save flag is set but no folder was given;
            // the message is meant to be shown to the user.
            if (string.IsNullOrEmpty(folderName))
            {
                throw new ApplicationException("Please enter a folder to save the CSV files.");
            }

            // Only the platform's primary separator is checked: "data" becomes "data" plus that
            // separator, and a name already ending in it is returned unchanged.
            if (folderName[folderName.Length - 1] == Path.DirectorySeparatorChar)
            {
                return folderName;
            }

            return folderName + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Appends one header row to each enabled file; call it once after UpdateCsvFileWriter and
        /// before the first WriteCsvFileValues. Both FFT files share the same header layout.
        /// </summary>
        public void WriteCsvFileHeader()
        {
            if (_saveAllValues)
            {
                WriteCsvHeaderAllValues();
            }

            if (_saveCalculatedValues)
            {
                WriteCsvHeaderCalculatedValues();
            }

            if (_saveFftValues)
            {
                WriteCsvHeaderFftValues(CsvFileNameFftValues);
            }

            if (_saveFftCoherentValues)
            {
                WriteCsvHeaderFftValues(CsvFileNameFftCoherentValues);
            }
        }

        private void WriteCsvHeaderAllValues()
        {
            var sb = new StringBuilder();

            // Columns are frame number, time, then a digital and a physical column per channel in
            // ChannelSettings order, which matches the row layout in WriteCsvFileAllValues. Units
            // come from each channel's own range.
            sb.Append("Frame;Time");

            foreach (var channelSetting in _aiModule.ChannelSettings)
            {
                sb.AppendFormat(";Ch{0} digital;Ch{0} [{1}]", channelSetting.ChannelIndex, channelSetting.Range.UnitSymbol);
            }

            // AppendText creates the file if it is missing and otherwise writes at its end, so an
            // existing file keeps its earlier content.
            using (var sw = File.AppendText(CsvFileNameAllValues))
            {
                sw.WriteLine(sb.ToString());
             }
        }

        private void WriteCsvHeaderCalculatedValues()
        {
            var sb = new StringBuilder();

            sb.Append("Time");

            // Seventeen columns per channel, in the exact order WriteCsvFileCalculatedValues emits
            // them. Units come from the module's default range, and the [%] columns match the ×100
            // scaling in the row writer.
            foreach (var channelSetting in _aiModule.ChannelSettings)
            {
                sb.AppendFormat(";Ch{0} Avg [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} RMS [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} Min [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} Max [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} P2P [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} Freq [Hz]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} FreqProp [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THD [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THDr+N [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THDf+N [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} RMS spect [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
                sb.AppendFormat(";Ch{0} Freq coh [Hz]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} FreqProp coh [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THD coh [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THDr+N coh [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} THDf+N coh [%]", channelSetting.ChannelIndex);
                sb.AppendFormat(";Ch{0} RMS spect coh [{1}]", channelSetting.ChannelIndex, _aiModule.DefaultRange.UnitSymbol);
            }

            using (var sw = File.AppendText(CsvFileNameCalculatedValues))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        private void WriteCsvHeaderFftValues(string csvFileName)
        {
            // Without a signal utility no FFT header is written, which mirrors the null checks in
            // WriteCsvFileValues.
            if (_signalUtility == null)
            {
                return;
            }

            var sb = new StringBuilder();

            sb.Append("Frequency step");

            // One column for each index below FrameLength, labelled with the channel index the
            // utility reports for that position.
            for (var index = 0; index < _signalUtility.FrameLength; index++)
            {
                sb.AppendFormat(";Ch{0} Frequency", _signalUtility.GetChannelIndex(index));
            }

            using (var sw = File.AppendText(csvFileName))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Appends the current data block to each enabled file, skipping the FFT files while no
        /// signal utility is set. Returns 0 in every case.
        /// </summary>
        public int WriteCsvFileValues()
        {
            if (_saveAllValues)
            {
                WriteCsvFileAllValues();
            }

            if (_saveCalculatedValues)
            {
                WriteCsvFileCalculatedValues();
            }

            if (_saveFftValues && _signalUtility != null)
            {
                WriteCsvFileFftValues(CsvFileNameFftValues, _signalUtility.FrequencySpectrums, _signalUtility.SpectrumSize, _signalUtility.FrequencyStep);
            }

            if (_saveFftCoherentValues && _signalUtility != null)
            {
                WriteCsvFileFftValues(_csvFileNameFftCoherentValues, _signalUtility.FrequencySpectrumsCoherent, _signalUtility.SpectrumSize, _signalUtility.FrequencyStepCoherent);
            }

            return 0;
        }

        private void WriteCsvFileAllValues()
        {
            // When no frames have been read, nothing is written, not even an empty line.
            if (_aiModule.NumberOfFramesRead == 0)
            {
                return;
            }

            // The first row carries DateTimeFirstFrame, and each later row adds one sample period.
            var timeOfRecord = _aiModule.DateTimeFirstFrame;
            var channelCount = (uint) _aiModule.ChannelSettings.Count;

            var sb = new StringBuilder();
            // Converts the sample period to 100 ns ticks and drops any fraction. For example,
            // SampleTime 0.0001 s gives 1000 ticks, while 2.5e-7 s gives 2 ticks rather than 2.5.
            var step = (long) Math.Truncate(_aiModule.SampleTime*10000000.0);
            // Frames and PhysicalFrames are read as interleaved arrays: frame n, channel ch sits
            // at n × channelCount + ch, so with 3 channels frame 2 uses indices 6, 7 and 8. i
            // holds the n × channelCount offset.
            uint i = 0;
            var frameNumber = 0u;
            while (frameNumber < _aiModule.NumberOfFramesRead)
            {
                sb.Append($"{frameNumber};");

                sb.Append(timeOfRecord.ToString(_fmtTime));

                for (var ch = 0; ch < channelCount; ch++)
                {
                    var frame = _aiModule.Frames[i + ch];
                    var physicalFrame = _aiModule.PhysicalFrames[i + ch];
                    sb.Append(string.Format(_fmtStringDigitalAndPhysical, frame, physicalFrame));
                }

                sb.AppendLine();

                timeOfRecord = timeOfRecord.AddTicks(step);
                i += channelCount;

                ++frameNumber;
            }

            using (var sw = File.AppendText(CsvFileNameAllValues))
            {
                // WriteLine after the last AppendLine leaves an empty line after each block.
                sw.WriteLine(sb.ToString());
            }
        }
        
        private void WriteCsvFileCalculatedValues()
        {
            if (_aiModule.NumberOfFramesRead == 0)
            {
                return;
            }

            // Writes one row per call: the first-frame time followed by 17 values per channel, in
            // header order.
            var channelCount = (uint) _aiModule.ChannelSettings.Count;
            var sb = new StringBuilder();

            sb.Append(_aiModule.DateTimeFirstFrame.ToString(_fmtTime));

            for (var i = 0; i < channelCount; i++)
            {
                sb.Append(";");
                // Each per-channel array of the signal utility is read at the channel's position
                // in ChannelSettings.
                sb.Append(FormatPhysicalValue(_signalUtility.AverageValues[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.RmsValues[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.MinValues[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.MaxValues[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.P2PValues[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.MainFrequencies[i]));
                sb.Append(";");
                // Proportions and distortion ratios are multiplied by 100 to match the [%]
                // headers, so 0.015 is written as 1.5 before formatting.
                sb.Append(FormatPhysicalValue(_signalUtility.FrequProportions[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdValues[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdrPlusNValues[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdfPlusNValues[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.RmsValuesSpectrum[i]));

                // The second group repeats the same metrics from the coherent analysis, in the
                // order of the coherent header columns.
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.MainFrequenciesCoherent[i]));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.FrequProportionsCoherent[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdValuesCoherent[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdrPlusNValuesCoherent[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.ThdfPlusNValuesCoherent[i] * 100));
                sb.Append(";");
                sb.Append(FormatPhysicalValue(_signalUtility.RmsValuesSpectrumCoherent[i]));
            }

            using (var sw = File.AppendText(CsvFileNameCalculatedValues))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Writes spectrumSize rows, each starting with a frequency that begins at 0 and grows by
        /// frequencyStep per row, followed by one column per spectrum in list order. Each spectrum
        /// needs at least spectrumSize entries.
        /// </summary>
        private void WriteCsvFileFftValues(string csvFileName, IList<double[]> frequencySpectrums, uint spectrumSize, double frequencyStep)
        {
            if (_signalUtility == null)
            {
                return;
            }

            var sb = new StringBuilder();

            var frequency = 0.0;

            for (var i = 0; i < spectrumSize; i++)
            {
                // The frequency uses default current-culture formatting, unlike the spectrum
                // values, which use _fmtStringFftValues.
                sb.Append(frequency);

                foreach (var spectrum in frequencySpectrums)
                {
                    sb.Append(";");
                    sb.Append(string.Format(_fmtStringFftValues, spectrum[i]));
                }

                sb.AppendLine();

                frequency += frequencyStep;
            }

            using (var sw = File.AppendText(csvFileName))
            {
                sw.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Uses the configured format string in the current culture; a format of "{0:0.000}" turns
        /// 1.23456 into "1.235".
        /// </summary>
        private string FormatPhysicalValue(double value)
        {
            return string.Format(_fmtStringPhysValues, value);
        }
        #endregion

        /// <summary>
        /// Only raised when at least one handler is attached; the event argument carries the
        /// property name.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                var eventArgs = new InfoTextChangedEventArgs
                {
                    InfoText = propertyName
                };

                PropertyChanged(this, eventArgs);
            }
        }
    }
}
