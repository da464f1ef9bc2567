/*
 * Runs repeated analog-input reads and shows, computes and saves their results. The start/stop
 * button copies the UI settings into the selected module, the signal utility and the CSV writer,
 * writes any CSV headers, prepares the charts and the value list, and then starts a background
 * read. A single-shot timer starts each later read for as long as the interval-reading flag stays
 * set. The FFT button recomputes spectra on demand from the last acquired data, and a save button
 * writes the last interval to CSV. All handlers share _selectedAiModule, _signalUtility,
 * _csvFileWriter, the busy and reading flags and the format strings built from the decimal-place
 * controls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadInterval.CYNOTEC;
using AIReadInterval.Properties;
using AIReadInterval.Utility;

namespace AIReadInterval
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Turns every configuration control on or off together: false at start so settings can't
        /// change during acquisition, true when a start fails. The start/stop button is not in this
        /// list, so it stays clickable for stopping.
        /// </summary>
        private void EnableUI(bool enabled)
        {

            coBoxChartGraphicCoherent.Enabled = enabled;
            coBoxChartTypeGraphicCoherent.Enabled = enabled;
            chkBoxShowGraphicCoherent.Enabled = enabled;

            coBoxModules.Enabled = enabled;
            textBoxSampleFrequency.Enabled = enabled;
            coBoxNumOfFrames.Enabled = enabled;
            textBoxTime.Enabled = enabled;

            coBoxChartTypeCalculated.Enabled = enabled;
            coBoxTimeUnit.Enabled = enabled;
            coBoxXAxisLabelsCalcValues.Enabled = enabled;
            coBoxWindowFunction.Enabled = enabled;

            chkBoxShowGraphicUserConfigurable.Enabled = enabled;
            coBoxChartTypeUserConfigurable.Enabled = enabled;
            coBoxXAxisLabelsUserConfigurable.Enabled = enabled;
            coBoxChartGraphicToDisplay.Enabled = enabled;

            chkBoxWriteCsvFileCalculated.Enabled = enabled;
            chkBoxWriteCsvFileAllValues.Enabled = enabled;
            chkBoxWriteFftValues.Enabled = enabled;
            chkBoxWriteFftCoherentValues.Enabled = enabled;
            chkBoxShowGraphicCalculated.Enabled = enabled;
            chkBoxDisplayFftValues.Enabled = enabled;
            chkBoxDisplayFftCoherentValues.Enabled = enabled;
            coBoxCalculatedType.Enabled = enabled;

            numUDMaxIntervalsToDisplay.Enabled = enabled;
            numUDStopAfterIntervals.Enabled = enabled;
            numUDDecimalPlaces.Enabled = enabled;
            numUDDecimalPlacesFft.Enabled = enabled;

            textBoxOverlap.Enabled = enabled;
            textBoxSineSignalFrequency.Enabled = enabled;
            textBoxFrequIgnoreBelow.Enabled = enabled;
            textBoxFrequIgnoreAbove.Enabled = enabled;

            btnSetConfig.Enabled = enabled;
            btnReset.Enabled = enabled;

            tsMnuItemSelectAll.Enabled = enabled;
            tsMnuItemSelectNone.Enabled = enabled;
            tsMnuItemInvertSelection.Enabled = enabled;
            tsMnuItemSetRange.Enabled = enabled;

            btnClear.Enabled = enabled;
            btnSelectCsvFolder.Enabled = enabled;
            textBoxCsvFileFolder.Enabled = enabled;
            btnSaveInfo.Enabled = enabled;
            tsMenuItemSaveGraphic.Enabled = enabled;
            btnCalculateFft.Enabled = enabled;

            btnSaveLastInterval.Enabled = enabled;
            coBoxColor.Enabled = enabled;
        }

        private void CoBoxNumOfFrames_TextChanged(object sender, EventArgs e)
        {
            // Without a selected module there is nothing to update, so edits to the frame count
            // are ignored.
            if (_selectedAiModule == null)
                return;

            // Text that is not a valid unsigned number becomes 0 frames rather than raising an
            // error.
            _selectedAiModule.NumberOfFrames = ParseNumberOfFrames(coBoxNumOfFrames.Text);
            UpdateNumberOfValues();
            // The FFT button is turned off whenever the frame count text changes.
            EnableFftUi(false);
        }

        /// <summary>
        /// Shows the total sample count as frames times FrameLength, which AddIntervalInfo reports
        /// as the number of selected channels; for example 1000 frames with 4 channels gives 4000.
        /// </summary>
        private void UpdateNumberOfValues()
        {
            if (_selectedAiModule == null)
            {
                textBoxNumberOfValues.Text = string.Empty;
                return;
            }

            textBoxNumberOfValues.Text = (_selectedAiModule.NumberOfFrames*_selectedAiModule.FrameLength).ToString();
        }

        private void EnableFftUi(bool enabled)
        {
            btnCalculateFft.Enabled = enabled;
        }

        private void TxtBoxSampleFrequency_TextChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule == null)
                return;

            // Invalid or non-positive text stores a desired frequency of 0.
            _selectedAiModule.DesiredSampleFrequency = ParseFrequency(textBoxSampleFrequency.Text);
        }

        /// <summary>
        /// Parses with the current culture. Writing the test as !(frequency &gt; 0) also rejects
        /// NaN, because NaN &gt; 0 is false, so "0", "-5" and NaN all return 0.
        /// </summary>
        private double ParseFrequency(string sampleFrequency)
        {
            double frequency;
            if (!double.TryParse(sampleFrequency, out frequency) || !(frequency > 0))
                return 0;

            return frequency;
        }

        /// <summary>
        /// uint.TryParse fails on negative numbers, on values above uint.MaxValue and on
        /// non-numeric text, and every failure returns 0.
        /// </summary>
        private uint ParseNumberOfFrames(string numberOfFrames)
        {
            uint frames;
            if (!uint.TryParse(numberOfFrames, out frames))
                return 0;

            return frames;
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null)
                return;

            _selectedAiModule.Reset();
        }

        /// <summary>
        /// Any configuration error goes to the info tab with its stack trace instead of escaping
        /// the click handler.
        /// </summary>
        private void BtnSetConfig_Click(object sender, EventArgs e)
        {
            try
            {
                SetAiModuleConfiguration();
            }
            catch (Exception ex)
            {
                DisplayExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The channel list must be rebuilt before ConfigureModule so the module is configured for
        /// the current selection. UpdateUI runs afterwards because it reads the actual frequency
        /// that configuration produces. Both callers wrap this in try/catch, so any exception
        /// reaches DisplayExceptionMessage.
        /// </summary>
        private void SetAiModuleConfiguration()
        {
            UpdateChannelSettings();
            _selectedAiModule.ConfigureModule();
            UpdateUI();
        }

        /// <summary>
        /// Shows the frequency the module actually uses, which is read back and can differ from the
        /// desired value, plus the wait time from GetSecondsToWait.
        /// </summary>
        private void UpdateUI()
        {
            textBoxActualFrequency.Text = AdqCommon.FormatFrequency(_selectedAiModule.ActualSampleFrequency);
            double timeToWait = _selectedAiModule.GetSecondsToWait();
            lblDuration.Text = AdqCommon.FormatTimeToWait(timeToWait);
        }

        private void BtnCalculate_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null)
                return;


            // A nonzero AdqError from the last read means there is no data to transform, so the
            // FFT is refused and the code is shown in hex.
            if (_selectedAiModule.AdqError != 0)
            {
                MessageBox.Show(string.Format("The API-function adqAIReadBuffer returned error 0x{0:X}.\nThere are no values acquired.\nThe FFT cannot be calculated.",
                    _selectedAiModule.AdqError), "AIReadInterval",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // Settings are re-read from the UI on every click, so edits to spectrum size,
                // window or limits apply without a new acquisition.
                InitFftSettings();
                _signalUtility.CalculateSignalValues();

                // The flag is cleared before the charts are rebuilt, so the rebuild happens only
                // once per request even if a later step throws.
                if (_updateFftChartNeeded)
                {
                    _updateFftChartNeeded = false;
                    InitChartCoherentValues(chartFftCoherent, _selectedAiModule);
                    InitChartUserConfigurable(_selectedAiModule);
                }

                DisplayCoherentAsChart(chartFftCoherent, _signalUtility.FrameLength, _signalUtility.FrequencySpectrumsCoherent,
                    _signalUtility.FrequencySpectrumsCoherentDBU,
                    _signalUtility.SpectrumSize, _signalUtility.FrequencyStepCoherent);

                DisplayUserConfigurableAsChart(_selectedAiModule, chartUserConfigurable,
                    _signalUtility.FrameLength, _signalUtility.FrequencySpectrumsDBU,
                    _signalUtility.FrequencySpectrums,
                    _signalUtility.SpectrumSize, _signalUtility.FrequencyStep);

                DisplayFftValuesAsText();
            }
            catch (Exception ex)
            {
                AddInfoTextLine(ex.Message);
            }
        }

        private void CalculateFft()
        {
            _signalUtility.CalculateSignalValues();
        }

        /// <summary>
        /// Creates the utility lazily and only once, so the info-text handler is subscribed exactly
        /// one time and repeated starts never add duplicate handlers.
        /// </summary>
        private void InitSignalUtility()
        {
            if (_signalUtility == null)
            {
                _signalUtility = new SignalUtility();
                _signalUtility.OnInfoTextChanged += OnModuleInfoTextChanged;
            }
        }

        /// <summary>
        /// Every field is parsed with the current culture by Parse, so empty or malformed text
        /// throws FormatException. Both callers catch it.
        /// </summary>
        private void InitFftSettings()
        {
            var fftSize = uint.Parse(coBoxSpectrumSize.Text);
            var sineSignalFrequency = double.Parse(textBoxSineSignalFrequency.Text);
            var overlap = double.Parse(textBoxOverlap.Text);
            var ignoreBelow = double.Parse(textBoxFrequIgnoreBelow.Text);
            var ignoreAbove = double.Parse(textBoxFrequIgnoreAbove.Text);

            _signalUtility.InitFftSettings(
                _selectedAiModule, 
                fftSize, 
                sineSignalFrequency, 
                (StringValueItem<uint>)coBoxWindowFunction.SelectedItem, 
                overlap,
                ignoreBelow, ignoreAbove
            );
        }

        /// <summary>
        /// Toggles between starting and stopping interval reading. The gain text is checked first
        /// in both cases.
        /// </summary>
        private void BtnStartStop_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null)
                return;

            double gain;
            // Unlike the other numeric fields, the gain is parsed with the invariant culture and
            // NumberStyles.Any, so "1.5" means 1.5 whatever the system decimal separator is.
            if (!double.TryParse(tbSCUGain.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out gain))
            {
                AddInfoTextLine($"Gain value can not be converted to a double value !");
                EnableChartsTooltipFunctions();
                if (!_isIntervalReading)
                    return;
            }
            else
            {
                SCUGain = gain;
            }

            if (_isIntervalReading)
            {
                // Stops the interval loop first. The module itself is stopped only while a read is
                // actually in progress.
                StopReading();

                if (_moduleIsBusy)
                    _selectedAiModule.Stop();

                AddInfoTextLine(string.Format("Stopped by user. Read intervals: {0}", _intervalsRead));
                EnableChartsTooltipFunctions();
            }
            else
            {
                // The UI is locked and the button relabelled before any configuration step, so the
                // catch block below always has a consistent state to undo.
                _selectedAiModule.Starting = true;
                ClearDisplayedValues();
                EnableUI(false);
                btnStartStop.Text = "Stop";
                try
                {
                    // This order matters: the signal utility must exist before the value type and
                    // FFT settings are written into it; the module is configured before
                    // InitFftSettings receives it; and SetCsvProperties runs after both because
                    // CsvProperties keeps references to the module and the utility.
                    InitSignalUtility();
                    SetCalculatedValueType();
                    SetAiModuleConfiguration();
                    InitFftSettings();
                    SetCsvProperties();

                    GenerateTimeAxisLabels(coBoxXAxisLabelsUserConfigurable, _selectedAiModule.NumberOfFrames,
                        ref _xAxisLabelsUserConfigurable);

                    BeginIntervalAiRead();
                    // The frame count is added to the combo box history only after the start
                    // succeeded.
                    AddTextToCombobox(coBoxNumOfFrames, coBoxNumOfFrames.Text);
                }
                catch (Exception ex)
                {
                    // Clears both flags, because a failure inside BeginIntervalAiRead or
                    // StartAiRead can happen after they were set, and then restores the UI.
                    _moduleIsBusy = false;
                    _isIntervalReading = false;
                    EnableUI(true);
                    btnStartStop.Text = "Start";
                    DisplayExceptionMessage(ex);
                }
            }
        }

        private void DisplayExceptionMessage(Exception ex)
        {
            // Appends the message and stack trace with no trailing newline, then switches to the
            // info tab so the error is visible.
            textBoxInfo.AppendText(ex.Message + Environment.NewLine + ex.StackTrace);
            tabControl1.SelectedTab = tpInfo;
        }

        /// <summary>
        /// Rebuilds the channel settings from scratch in the order of the checked items. A
        /// channel's index is its row position in the list, and each item's Tag must hold an
        /// AnalogRange or the cast throws.
        /// </summary>
        private void UpdateChannelSettings()
        {
            _selectedAiModule.ChannelSettings.Clear();
            foreach (ListViewItem item in lvChannelList.CheckedItems)
            {
                AnalogRange range = (AnalogRange) item.Tag;
                _selectedAiModule.ChannelSettings.Add(new ChannelSetting((uint) item.Index, range));
            }

            _selectedAiModule.UpdateChannelList();
        }

        private void SetCalculatedValueType()
        {
            // The selected combo item must be a StringValueItem<SignalValuesType>; its Value
            // decides which signal values the utility computes.
            SignalValuesType signalValueType = ((StringValueItem<SignalValuesType>) coBoxCalculatedType.SelectedItem).Value;
            _signalUtility.SignalValuesType = signalValueType;
        }

        private string GetInfoTextFileName(AnalogInputModule aiModule, string fileExt)
        {
            // The time uses dots instead of colons because colons are not allowed in Windows file
            // names.
            return string.Format("{0}, Board {1} Info {2}{3}", aiModule.ModelName, aiModule.BoardIndex,
                DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss"), fileExt);
        }

        private void SetCsvProperties()
        {
            // The writer is created on first use and reused afterwards, so its PropertyChanged
            // handler is attached only once.
            if (CsvWritingEnabled())
            {
                if (_csvFileWriter == null)
                {
                    _csvFileWriter = new CsvFileWriter();
                    _csvFileWriter.PropertyChanged += OnPropertyChanged;
                }

                // A new property set is built on every call, so the writer picks up the current
                // checkboxes, folder and format strings.
                var csvProperties = new CsvProperties
                {
                    AiModule = _selectedAiModule,
                    SignalUtility = _signalUtility,
                    FolderName = _csvFilesFolder,
                    
                    SaveAllValues = chkBoxWriteCsvFileAllValues.Checked,
                    SaveCalculatedValues = chkBoxWriteCsvFileCalculated.Checked,
                    SaveFftValues = chkBoxWriteFftValues.Checked,
                    SaveFftCoherentValues = chkBoxWriteFftCoherentValues.Checked,

                    FormatStringDigitalAndPhysical = _fmtStringDigitalPhysical,
                    FormatStringPhysValues = _fmtStringPhysValues,
                    FormatStringFftValues = _fmtStringFftValues
                };

                _csvFileWriter.UpdateCsvFileWriter(csvProperties);
            }
            else
            {
                // With all CSV output off, the displayed file names are blanked.
                textBoxCsvFileNameAllValues.Text = string.Empty;
                textBoxCsvFileNameCalculated.Text = string.Empty;
                textBoxCsvFileNameFftValues.Text = string.Empty;
                textBoxCsvFileNameFftCoherentValues.Text = string.Empty;
            }
        }

        /// <summary>
        /// CSV output is active if any of the four file types is checked.
        /// </summary>
        private bool CsvWritingEnabled()
        {
            return chkBoxWriteCsvFileAllValues.Checked || chkBoxWriteCsvFileCalculated.Checked || chkBoxWriteFftValues.Checked || chkBoxWriteFftCoherentValues.Checked;
        }

        private int GetTimeIntervalMilliseconds()
        {
            // Multiplies the entered number by the unit item's Value to get the timer interval in
            // milliseconds; for example "2" with a unit whose Value is 1000 gives 2000. int.Parse
            // throws on non-numeric text, and a result of zero or less is rejected by
            // BeginIntervalAiRead.
            return int.Parse(textBoxTime.Text) * ((StringValueItem<int>) (coBoxTimeUnit.SelectedItem)).Value;
        }

        private void SetFormatStrings(int decimalPlaces)
        {
            // Builds fixed-decimal format strings; with 3 places the physical format is
            // "{0:0.000}" and the digital/physical pair is ";{0};{1:0.000}", which starts with the
            // semicolon separator before the digital value.
            var valuesAfterDecimalText = new string('0', decimalPlaces);
            _fmtStringDigitalPhysical = ";{0};{1:0." + valuesAfterDecimalText + "}"; // Digital, Physical
            _fmtStringPhysValues = "{0:0." + valuesAfterDecimalText + "}";
            _fmtStringDBValues = "{0:0." + valuesAfterDecimalText + "}";
        }

        private void SetFormatStringFft(int decimalPlacesFft)
        {
            // Same pattern for FFT values, controlled by its own decimal-place setting.
            var valuesAfterDecimalText = new string('0', decimalPlacesFft);
            _fmtStringFftValues = "{0:0." + valuesAfterDecimalText + "}";
        }

        private void NumUDDecPlaces_ValueChanged(object sender, EventArgs e)
        {
            SetFormatStrings((int)numUDDecimalPlaces.Value);
        }

        private void NumUDDecimalPlacesFft_ValueChanged(object sender, EventArgs e)
        {
            SetFormatStringFft((int)numUDDecimalPlacesFft.Value);
        }

        private void BeginIntervalAiRead()
        {
            int intervalMs = GetTimeIntervalMilliseconds();
            // A zero or negative interval is rejected before any state is changed.
            if (intervalMs <= 0)
            {
                throw new ApplicationException("The timer interval must be greater than 0.");
            }

            timerPause.Interval = intervalMs;
            // Counters are reset for each run; a stop-after value of 0 means reading continues
            // until the user stops it.
            _intervalsRead = 0;
            _stopAfterIntervals = (int) numUDStopAfterIntervals.Value;
            _maxIntervalsToDisplay = (int) numUDMaxIntervalsToDisplay.Value;

            // Headers are written once per start, before the first read produces any values.
            if (CsvWritingEnabled())
            {
                _csvFileWriter.WriteCsvFileHeader();
            }

            InitChartUserConfigurable(_selectedAiModule);
            InitChartCalculatedValues(_selectedAiModule);
            InitChartCoherentValues(chartFftCoherent, _selectedAiModule);

            UpdateLvValuesNameColumn();
            UpdateLvValuesColumns(_selectedAiModule);
            AddIntervalInfo(_selectedAiModule, chkBoxWriteCsvFileAllValues.Checked, chkBoxWriteCsvFileCalculated.Checked, chkBoxWriteFftValues.Checked,
                chkBoxWriteFftCoherentValues.Checked, textBoxTime.Text + coBoxTimeUnit.Text);
            AddStartInfo();
            textBoxProgress.Text = " Please wait...";
            SetProgressBarStyle(true);

            // The reading flag must be true before the first read, because TimerPause_Tick starts
            // the next read only while it stays set.
            _isIntervalReading = true;
            _startDateTime = DateTime.Now;

            StartAiRead();
        }

        private void SetProgressBarStyle(bool start)
        {
            pBarIntervals.Value = 0;
            // Uses the non-short-circuit &, which gives the same result for two bools. Marquee
            // style is used only when starting an unlimited run; otherwise the bar is a normal
            // 0–100 percentage.
            pBarIntervals.Style = (_stopAfterIntervals == 0 & start) ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
        }

        private void AddStartInfo()
        {
            string text = "Start reading";
            // For example, 0 gives "Start reading..." and 1 gives "Start reading, stop after 1
            // interval.".
            text += (_stopAfterIntervals == 0) ? "..." : string.Format(", stop after {0} {1}.", _stopAfterIntervals, GetIntervalsText());

            AddInfoTextLine(text);
        }

        private string GetIntervalsText()
        {
            return (_stopAfterIntervals == 1) ? "interval" : "intervals";
        }

        private void UpdateLvValuesNameColumn()
        {
            _lvItemAvgValue.Text = string.Format(_fmtNames, _lvNameAvg, _selectedUnitSymbol);
            _lvItemRmsValue.Text = string.Format(_fmtNames, _lvNameRms, _selectedUnitSymbol);
            _lvItemMinValue.Text = string.Format(_fmtNames, _lvNameMin, _selectedUnitSymbol);
            _lvItemMaxValue.Text = string.Format(_fmtNames, _lvNameMax, _selectedUnitSymbol);
            _lvItemP2PValue.Text = string.Format(_fmtNames, _lvNameP2P, _selectedUnitSymbol);
            _lvItemRmsValueSpectrumValue.Text = string.Format(_fmtNames, "RMS spectrum", _selectedUnitSymbol);
            _lvItemRmsValueSpectrumCoherentValue.Text = string.Format(_fmtNames, "RMS spectrum Coherent", _selectedUnitSymbol);
        }

        private void UpdateLvValuesColumns(AnalogInputModule aiModule)
        {
            // Columns are rebuilt on every start so they match the currently selected channels.
            RemoveChannelColumns(lvValues);
            AddCheckedChannelColumns(lvValues, aiModule);
            InitListViewSubItems(lvValues, aiModule);
        }

        private void RemoveChannelColumns(ListView listView)
        {
            // Removes columns from the end down to index 1, which keeps the remaining indices
            // valid and leaves column 0 holding the row names.
            for (int idx = listView.Columns.Count - 1; idx > 0; idx--)
            {
                listView.Columns.RemoveAt(idx); // don't remove the first column !
            }
        }

        private void AddCheckedChannelColumns(ListView listView, AnalogInputModule aiModule)
        {
            const int width = 85;
            foreach (ChannelSetting setting in aiModule.ChannelSettings)
            {
                listView.Columns.Add("Channel " + setting.ChannelIndex, width);
            }
        }

        /// <summary>
        /// Gives each row FrameLength empty sub-items, so SubItems[channel + 1] exists when
        /// DisplayNumericSignalValues writes into it.
        /// </summary>
        private void InitListViewSubItems(ListView listView, AnalogInputModule aiModule)
        {
            for (int row = 0; row < listView.Items.Count; row++)
            {
                // add some sub items to display the channel data
                var subItems = new string[aiModule.FrameLength];
                for (int idx = 0; idx < aiModule.FrameLength; idx++)
                {
                    subItems[idx] = string.Empty;
                }

                listView.Items[row].SubItems.AddRange(subItems);
            }
        }

        private void AddIntervalInfo(AnalogInputModule aiModule, bool saveCsvAllValues, bool saveCsvAverageValues, bool saveCsvFftValues, bool saveCsvFftCoherentValues, string intervalPauseTime)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Interval read: ");
            sb.AppendLine(aiModule.ModuleName);
            // The serial number is shown as eight hex digits with leading zeros.
            sb.AppendFormat("Serial number: 0x{0:X8}", aiModule.SerialNumber);
            sb.AppendLine();
            sb.Append("Number of selected channels: ");
            sb.Append(aiModule.FrameLength);
            sb.AppendLine();
            sb.Append(GetSelectedChannelsText(aiModule));

            sb.Append("Sample frequency: ");
            sb.AppendLine(AdqCommon.FormatFrequency(aiModule.ActualSampleFrequency));
            sb.Append("Number of frames: ");
            sb.Append(aiModule.NumberOfFrames);
            sb.AppendLine();
            sb.Append("Pause before next read operation: ");
            sb.Append(intervalPauseTime);
            sb.AppendLine();

            // Window function and spectrum size are reported only when FFT values are written to
            // CSV.
            if (saveCsvFftValues)
            {
                sb.Append("FFT window function: ");
                sb.AppendLine(_signalUtility.WindowFunctionItem.ToString());

                sb.Append("FFT spectrum size: ");
                sb.Append(_signalUtility.SpectrumSize);
                sb.AppendLine();
            }

            // File names are listed only when a writer exists, so they are left out for a run with
            // CSV output off unless an earlier run created one.
            if (_csvFileWriter != null)
            {
                if (saveCsvAllValues)
                {
                    sb.Append("File name all values: ");
                    sb.AppendLine(_csvFileWriter.CsvFileNameAllValues);

                    sb.Append("  - Number decimal separator: ");
                    sb.AppendLine(_csvFileWriter.NumberDecimalSeparator);
                }

                if (saveCsvAverageValues)
                {
                    sb.Append("File name calculated values: ");
                    sb.AppendLine(_csvFileWriter.CsvFileNameCalculatedValues);

                    sb.Append("  - Number decimal separator: ");
                    sb.AppendLine(_csvFileWriter.NumberDecimalSeparator);
                }

                if (saveCsvFftValues)
                {
                    sb.Append("File name FFT values: ");
                    sb.AppendLine(_csvFileWriter.CsvFileNameFftValues);

                    sb.Append("  - Number decimal separator: ");
                    sb.AppendLine(_csvFileWriter.NumberDecimalSeparator);
                }

                if (saveCsvFftCoherentValues)
                {
                    sb.Append("File name FFT coherent values: ");
                    sb.AppendLine(_csvFileWriter.CsvFileNameFftCoherentValues);

                    sb.Append("  - Number decimal separator: ");
                    sb.AppendLine(_csvFileWriter.NumberDecimalSeparator);
                }
            }

            textBoxInfo.AppendText(sb.ToString());
        }

        private string GetSelectedChannelsText(AnalogInputModule aiModule)
        {
            var sb = new StringBuilder();
            foreach (ChannelSetting setting in aiModule.ChannelSettings)
            {
                sb.Append("  - Channel ");
                sb.Append(setting.ChannelIndex);
                sb.Append(", Range ");
                sb.Append(setting.Range.RangeText);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        private void StartAiRead()
        {
            // The error code is cleared before every read, so the FFT button's check reflects only
            // the latest read.
            _selectedAiModule.AdqError = 0;
            _moduleIsBusy = true;
            // The module is passed as the worker argument, so the background read works on the
            // instance that was selected at start.
            backgroundWorker1.RunWorkerAsync(_selectedAiModule);
        }

        private void TimerPause_Tick(object sender, EventArgs e)
        {
            // The timer fires once per pause: it is stopped here, and the next read is started
            // only if reading has not been stopped in the meantime.
            timerPause.Stop();

            if (_isIntervalReading)
            {
                StartAiRead();
            }
        }

        private void AddInfoTextLine(string text)
        {
            // Each line gets a timestamp with seven fractional-second digits, and the line ends
            // with a newline.
            textBoxInfo.AppendText(string.Format("[{0}] {1}" + Environment.NewLine, 
                DateTime.Now.ToString("HH:mm:ss.fffffff"), text));
        }

        /// <summary>
        /// Refreshes the progress display and every result view from the signal utility after an
        /// interval has been read.
        /// </summary>
        private void DisplayValues(AnalogInputModule aiModule, int mumIntervalsRead)
        {
            DisplayNumberOfIntervalsRead(mumIntervalsRead, aiModule.NumberOfFramesRead);
            UpdateProgressBar(mumIntervalsRead);

            DisplayCoherentAsChart(chartFftCoherent, _signalUtility.FrameLength, _signalUtility.FrequencySpectrumsCoherent, 
                _signalUtility.FrequencySpectrumsCoherentDBU,
                _signalUtility.SpectrumSize, _signalUtility.FrequencyStepCoherent);
            DisplayFftValuesAsText();
            DisplayNumericSignalValues();
            DisplayCalculatedValuesAsChart(aiModule);

            DisplayUserConfigurableAsChart(aiModule, chartUserConfigurable,
                _signalUtility.FrameLength, _signalUtility.FrequencySpectrumsDBU,
                _signalUtility.FrequencySpectrums,
                _signalUtility.SpectrumSize, _signalUtility.FrequencyStep);
        }

        /// <summary>
        /// Returns 0 when there is no writer; otherwise the CSV writing runs on a thread-pool
        /// thread so the UI thread stays responsive, and the result is whatever WriteCsvFileValues
        /// returns.
        /// </summary>
        private static async Task<int> WriteCsvValuesAsync(CsvFileWriter csvFileWriter)
        {
            if (csvFileWriter == null)
                return 0;

            return await Task.Run(() => csvFileWriter.WriteCsvFileValues());
        }

        /// <summary>
        /// Because the write is awaited inside the try block, exceptions thrown on the worker
        /// thread are still reported in the info tab.
        /// </summary>
        private async void BtnSaveLastInterval_Click(object sender, EventArgs e)
        {
            try
            {
                if (CsvWritingEnabled())
                {
                    // Saving needs at least one acquired frame; otherwise there are no values to
                    // write.
                    if (_selectedAiModule.NumberOfFramesRead == 0)
                    {
                        MessageBox.Show("To save any values please acquire frames for the selected module.",
                            "AIReadInterval", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Properties and header are rebuilt on every click, so each save uses the
                    // current checkboxes and starts with a fresh header.
                    SetCsvProperties();
                    _csvFileWriter.WriteCsvFileHeader();
                    await WriteCsvValuesAsync(_csvFileWriter);
                }
                else
                {
                    MessageBox.Show("Please select at least one csv file to write.",
                        "AIReadInterval", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                DisplayExceptionMessage(ex);
            }
        }

        private void DisplayNumericSignalValues()
        {
            // List values are refreshed only while this checkbox is ticked.
            if (!chkBoxDisplayFftValues.Checked)
                return;

            for (int idx = 0; idx < _signalUtility.FrameLength; idx++)
            {
                // Column 0 holds the row names, so channel idx goes into sub-item idx + 1.
                var column = idx + 1;

                _lvItemAvgValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.AverageValues[idx]);
                _lvItemRmsValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.RmsValues[idx]);
                _lvItemMinValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.MinValues[idx]);
                _lvItemMaxValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.MaxValues[idx]);
                _lvItemP2PValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.P2PValues[idx]);

                // Ratio values are multiplied by 100 to show percent; with 3 decimals a ratio of
                // 0.0125 is shown as "1.250".
                _lvItemThdValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.ThdValues[idx]*100.0);
                _lvItemThdrPlusNValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.ThdrPlusNValues[idx]*100.0);
                _lvItemThdfPlusNValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.ThdfPlusNValues[idx]*100.0);

                _lvItemMainFrequencyValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.MainFrequencies[idx]);
                _lvItemFrequencyProportionValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.FrequProportions[idx] *100.0);

                _lvItemRmsValueSpectrumValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.RmsValuesSpectrum[idx]);

                _lvItemThdCoherentValue.SubItems[column].Text = FormatPhysicalValue(_signalUtility.ThdValuesCoherent[idx]*100.0);
                _lvItemThdrPlusNCoherentValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.ThdrPlusNValuesCoherent[idx]*100.0);
                _lvItemThdfPlusNCoherentValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.ThdfPlusNValuesCoherent[idx]* 100.0);

                _lvItemMainFrequencyCoherentValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.MainFrequenciesCoherent[idx]);
                _lvItemFrequencyProportionCoherentValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.FrequProportionsCoherent[idx] *100.0);

                _lvItemRmsValueSpectrumCoherentValue.SubItems[column].Text =
                    FormatPhysicalValue(_signalUtility.RmsValuesSpectrumCoherent[idx]);
            }
        }

        private string FormatPhysicalValue(double value)
        {
            return string.Format(_fmtStringPhysValues, value);
        }

        /// <summary>
        /// Uses the dB format string, which SetFormatStrings builds the same way as the
        /// physical-value format.
        /// </summary>
        private string FormatDBValue(double value)
        {
            return string.Format(_fmtStringDBValues, value);
        }

        private void DisplayNumberOfIntervalsRead(int numIntervalsRead, uint numFramesRead)
        {
            textBoxProgress.Text = string.Format("Interval {0}: read {1} frames", numIntervalsRead, numFramesRead);
        }

        private void UpdateProgressBar(int numIntervalsRead)
        {
            // With no stop limit there is no end point, so the bar stays in marquee style and is
            // not updated.
            if (_stopAfterIntervals == 0)
                return;

            // Shows the completed share of the run, truncated; for example 3 of 8 intervals is
            // 37.5 percent, shown as 37.
            pBarIntervals.Value = (int)(((double)numIntervalsRead / _stopAfterIntervals) * 100);
        }

        private ChartValueType GetChartXValueType(int selectedIndex)
        {
            // Label option 0 uses string X values; every other option uses unsigned integers.
            return (selectedIndex == 0) ? ChartValueType.String : ChartValueType.UInt32;
        }

        private void InitChartUserConfigurable(AnalogInputModule aiModule)
        {
            // Builds the user chart for the selected graphic type; an index outside 0–4 leaves the
            // chart unchanged.
            switch (coBoxChartGraphicToDisplay.SelectedIndex)
            {
                case 0:
                    InitChartUserConfigurableGraphAllValues(aiModule);
                    break;

                case 1:
                    InitChartUserConfigurableGraphDBU(aiModule);
                    break;

                case 2:
                    InitChartUserConfigurableGraphDB(aiModule);
                    break;

                case 3:
                    InitChartUserConfigurableGraphAllValuesAndDBUSeparated(aiModule);
                    break;

                case 4:
                    InitChartUserConfigurableGraphAllValuesAndDBUTogether(aiModule);
                    break;
            }
        }

        private void InitChartUserConfigurableGraphAllValues(AnalogInputModule aiModule)
        {
            // Detaching the tooltip handler first means it is never attached twice after a
            // rebuild; removing a handler that is not attached does nothing.
            chartUserConfigurable.GetToolTipText -= Chart_GetToolTipText;
            chartUserConfigurable.Series.Clear();
            chartUserConfigurable.ChartAreas.Clear();
            chartUserConfigurable.BackColor = System.Drawing.Color.Black;

            var chartArea = new ChartArea();
            chartUserConfigurable.ChartAreas.Add(chartArea);
            // The axis title takes its unit from the first channel, so at least one channel must
            // be selected.
            InitChartAllValuesTitles(chartUserConfigurable, chartArea, aiModule.ChannelSettings[0].Range.UnitName, coBoxXAxisLabelsUserConfigurable);
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, aiModule.MinResolution, _fmtStringPhysValues);

            foreach (ChannelSetting setting in aiModule.ChannelSettings)
            {
                // The X value type depends only on the label combo box, so every series gets the
                // same X value type.
                ChartValueType valueTypeX = GetChartXValueType(coBoxXAxisLabelsUserConfigurable.SelectedIndex);

                InitSeries(setting.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, valueTypeX, ChartValueType.Double, chartArea,
                    _SeriesConstAllValues);
            }
        }

        private void InitChartUserConfigurableGraphDBU(AnalogInputModule aiModule)
        {
            chartUserConfigurable.GetToolTipText -= Chart_GetToolTipText;
            chartUserConfigurable.Series.Clear();
            // This variant also clears titles before InitChartDBUTitles sets them again.
            chartUserConfigurable.Titles.Clear();
            chartUserConfigurable.ChartAreas.Clear();
            chartUserConfigurable.BackColor = System.Drawing.Color.Black;

            var chartArea = new ChartArea();
            chartUserConfigurable.ChartAreas.Add(chartArea);

            InitChartDBUTitles(chartArea);
            // The Y axis gets grid steps of 10 units.
            chartArea.AxisY.Interval = 10;

            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, 0.001, _fmtStringDBIndex);

            foreach (ChannelSetting setting in aiModule.ChannelSettings)
            {
                // Every selected channel gets a series in the same chart area, with Double as the
                // X value type and String as the Y value type.
                InitSeries(setting.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartArea, _SeriesConstDBU);
            }
        }
    }
}
