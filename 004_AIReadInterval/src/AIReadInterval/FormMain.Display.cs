/*
 * Draws acquired analog-input values and their FFT spectra into three WinForms charts and two text
 * boxes, and handles the form's UI events. A BackgroundWorker reads from the module off the UI
 * thread. Its completion handler counts the interval, runs the FFT, displays the values, writes
 * CSV and then either stops or restarts the pause timer. The chart methods pick what to draw from
 * combo-box indices. They find series by position, by a name substring (_SeriesConstAllValues or
 * _SeriesConstDBU) or by chart area. The tooltip formatter branches on the same indices and name
 * substrings to choose the unit text. Shared flags such as _isIntervalReading, _moduleIsBusy and
 * _isFormClosing link the reading loop, the channel list and form shutdown.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using AIReadInterval.CYNOTEC;
using AIReadInterval.Utility;

namespace AIReadInterval
{
    public partial class FormMain : Form
    {
        #region Display values

        /// <summary>
        /// Chooses the user-configurable graphic from coBoxChartGraphicToDisplay (0 raw values, 1
        /// dBu, 2 dB, 3 raw and dBu in separate areas, 4 both in one area); any other index leaves
        /// the chart as it is. Cases 1, 2 and 4 clear chart area 0 here, while cases 0 and 3 clear
        /// it inside their callee.
        /// </summary>
        private void DisplayUserConfigurableAsChart(AnalogInputModule aiModule, Chart chart, uint frameLength, List<double[]> frequencySpectrumsDBU, List<double[]> frequencySpectrums, uint spectrumSize, double frequencyStep)
        {
            switch (coBoxChartGraphicToDisplay.SelectedIndex)
            {
                case 0:
                    DisplayUserConfigurableGraphAllValuesAsChart(aiModule, chart);
                    break;

                case 1:
                    RemoveSeriesPoints(chart, 0);
                    DisplayUserConfigurableGraphDBUAsChart(chart, frequencySpectrumsDBU, spectrumSize, frequencyStep);
                    break;

                case 2:
                    RemoveSeriesPoints(chart, 0);
                    DisplayUserConfigurableGraphDBAsChart(chart, frameLength, frequencySpectrums, spectrumSize, frequencyStep);
                    break;

                case 3:
                    DisplayUserConfigurableGraphAllValuesAndDBUSeperatedAsChart(aiModule, chart, frequencySpectrumsDBU, spectrumSize, frequencyStep);
                    break;

                case 4:
                    RemoveSeriesPoints(chart, 0);
                    DisplayUserConfigurableGraphAllValuesAndDBUTogetherAsChart(aiModule, frequencySpectrumsDBU, spectrumSize, frequencyStep);
                    break;
            }
        }

        private void DisplayUserConfigurableGraphAllValuesAsChart(AnalogInputModule aiModule, Chart chart)
        {
            // Clearing comes before the checkbox test, so an unchecked box leaves an empty chart
            // rather than the previous interval's curves.
            RemoveSeriesPoints(chart, 0);   // remove all points if no check has been made
            if (!chkBoxShowGraphicUserConfigurable.Checked)
            {
                return;
            }
            // One series per channel in the frame is expected; when the series count no longer
            // equals FrameLength, the chart stays empty instead of being fed into the wrong number
            // of series.
            if (chartUserConfigurable.Series.Count != aiModule.FrameLength)
            {
                return;
            }

            // Layout and series updates are suspended so the chart is not redrawn for every added
            // point; each suspend is paired with the resume at the end.
            chartUserConfigurable.SuspendLayout();
            chartUserConfigurable.Series.SuspendUpdates();

            DisplaySeriesAllValues(chartUserConfigurable, aiModule, ref _xAxisLabelsUserConfigurable);
            if (chkBoxAutoScaleUserConfig.Checked)
            {
                chartUserConfigurable.ChartAreas[0].RecalculateAxesScale();
            }

            chartUserConfigurable.Series.ResumeUpdates();
            chartUserConfigurable.ResumeLayout();
        }

        /// <summary>
        /// Feeds spectra in order to every series whose name contains _SeriesConstDBU, so the n-th
        /// matching series gets frequencySpectrumsDBU[n]. It does not clear points itself, so
        /// callers clear the area first or points are appended. Bin 0 is skipped, and the label
        /// counter starts at 0 on bin 1. With frequencyStep 10 and spectrumSize 4, points sit at
        /// x=1,2,3 labelled "0.0", "10.0", "20.0". A spectrumSize of 0 or 1 adds no points.
        /// </summary>
        private void DisplayUserConfigurableGraphDBUAsChart(Chart chart, List<double[]> frequencySpectrumsDBU, uint spectrumSize, double frequencyStep)
        {
            if (!chkBoxShowGraphicUserConfigurable.Checked)
            {
                return;
            }


            int frameCount = 0;
            foreach (Series series in chart.Series)
            {
                if (series.Name.Contains(_SeriesConstDBU))
                {
                    series.Points.SuspendUpdates();
                    var frameValues = frequencySpectrumsDBU[frameCount];
                    uint frameValuesIdx = 1;
                    double xLabel = 0.0;
                    for (; frameValuesIdx < spectrumSize; frameValuesIdx++)
                    {
                        double phVal = frameValues[frameValuesIdx];
                        // The x value is the bin index, and the frequency appears only as the axis
                        // label; the "0.0#####" format shows at least one and at most six
                        // decimals.
                        var dp = new DataPoint(frameValuesIdx, phVal)
                        {
                            AxisLabel = String.Format("{0:0.0#####}", xLabel)
                        };
                        series.Points.Add(dp);
                        xLabel += frequencyStep;
                    }
                    series.Points.ResumeUpdates();
                    frameCount++;
                }
            }

            if (chkBoxAutoScaleUserConfig.Checked)
            {
                chart.ChartAreas[0].RecalculateAxesScale();
            }
        }

        /// <summary>
        /// Raw values go to series in area 0 and dBu series to area 1, so both areas are cleared
        /// separately and both are rescaled.
        /// </summary>
        private void DisplayUserConfigurableGraphAllValuesAndDBUSeperatedAsChart(AnalogInputModule aiModule, Chart chart, List<double[]> frequencySpectrumsDBU, uint spectrumSize, double frequencyStep)
        {
            RemoveSeriesPoints(chart, 0);   // remove all points if no check has been made
            if (!chkBoxShowGraphicUserConfigurable.Checked)
            {
                return;
            }

            chartUserConfigurable.SuspendLayout();
            chartUserConfigurable.Series.SuspendUpdates();

            DisplaySeriesAllValues(chartUserConfigurable, aiModule, ref _xAxisLabelsUserConfigurable);

            // Area 1 must be cleared here because the dBu drawing method appends points without
            // clearing.
            RemoveSeriesPoints(chart, 1);
            DisplayUserConfigurableGraphDBUAsChart(chart, frequencySpectrumsDBU, spectrumSize, frequencyStep);

            if (chkBoxAutoScaleUserConfig.Checked)
            {
                chartUserConfigurable.ChartAreas[0].RecalculateAxesScale();
                chartUserConfigurable.ChartAreas[1].RecalculateAxesScale();
            }

            chartUserConfigurable.Series.ResumeUpdates();
            chartUserConfigurable.ResumeLayout();
        }

        /// <summary>
        /// Raw and dBu series share chartUserConfigurable. The caller has already cleared area 0,
        /// and only area 0 is rescaled because both kinds of series live there.
        /// </summary>
        private void DisplayUserConfigurableGraphAllValuesAndDBUTogetherAsChart(AnalogInputModule aiModule, List<double[]> frequencySpectrumsDBU, uint spectrumSize, double frequencyStep)
        {
            if (!chkBoxShowGraphicUserConfigurable.Checked)
            {
                return;
            }

            chartUserConfigurable.SuspendLayout();
            chartUserConfigurable.Series.SuspendUpdates();

            DisplaySeriesAllValues(chartUserConfigurable, aiModule, ref _xAxisLabelsUserConfigurable);

            DisplayUserConfigurableGraphDBUAsChart(chartUserConfigurable, frequencySpectrumsDBU, spectrumSize, frequencyStep);

            if (chkBoxAutoScaleUserConfig.Checked)
            {
                chartUserConfigurable.ChartAreas[0].RecalculateAxesScale();
            }

            chartUserConfigurable.Series.ResumeUpdates();
            chartUserConfigurable.ResumeLayout();
        }

        /// <summary>
        /// Takes series by position 0..frameLength-1 and gives each the spectrum at the same index,
        /// so the chart needs at least frameLength series and the list at least frameLength
        /// spectra. Binning and labelling follow the dBu method: bin 0 is skipped and the label
        /// lags the bin index by one step.
        /// </summary>
        private void DisplayUserConfigurableGraphDBAsChart(Chart chart, uint frameLength, List<double[]> frequencySpectrums, uint spectrumSize, double frequencyStep)
        {
            if (!chkBoxShowGraphicUserConfigurable.Checked)
            {
                return;
            }

            chartUserConfigurable.SuspendLayout();
            chartUserConfigurable.Series.SuspendUpdates();

            int sIdx = 0;
            for (; sIdx < frameLength; sIdx++)
            {
                var series = chart.Series[sIdx];
                series.Points.SuspendUpdates();
                var frameValues = frequencySpectrums[sIdx];
                uint frameValuesIdx = 1;
                double xLabel = 0.0;
                for (; frameValuesIdx < spectrumSize; frameValuesIdx++)
                {
                    double phVal = frameValues[frameValuesIdx];
                    var dp = new DataPoint(frameValuesIdx, phVal)
                    {
                        AxisLabel = String.Format("{0:0.0#####}", xLabel)
                    };
                    series.Points.Add(dp);
                    xLabel += frequencyStep;
                }
                series.Points.ResumeUpdates();
            }

            if (chkBoxAutoScaleUserConfig.Checked)
            {
                chart.ChartAreas[0].RecalculateAxesScale();
                chartUserConfigurable.ChartAreas[0].RecalculateAxesScale();
            }

            chartUserConfigurable.Series.ResumeUpdates();
            chartUserConfigurable.ResumeLayout();
        }

        /// <summary>
        /// PhysicalFrames holds samples interleaved by channel, so the k-th series whose name
        /// contains _SeriesConstAllValues takes indices k, k+frameLength, k+2*frameLength and so
        /// on. With frameLength 3 and 9 values read, series 0 gets 0,3,6 and series 1 gets 1,4,7,
        /// each plotted at x=0,1,2. The label array therefore needs at least
        /// TotalNumberOfValuesRead/frameLength entries.
        /// </summary>
        private void DisplaySeriesAllValues(Chart chart, AnalogInputModule aiModule, ref string[] _xAxisLabels)
        {
            uint frameLength = aiModule.FrameLength;
            uint startIndex = 0;
            foreach (Series series in chart.Series)
            {
                if (series.Name.Contains(_SeriesConstAllValues))
                {
                    series.Points.SuspendUpdates();

                    uint idx = startIndex;
                    int idx2 = 0;
                    // The start index rises by one per matching series, so series order in the
                    // chart must follow the channel order in the frame.
                    for (; idx < aiModule.TotalNumberOfValuesRead; idx += frameLength)
                    {
                        double phVal = aiModule.PhysicalFrames[idx];
                        var dp = new DataPoint(idx2, phVal)
                        {
                            AxisLabel = _xAxisLabels[idx2]
                        };
                        series.Points.Add(dp);
                        idx2++;
                    }
                    startIndex++;

                    series.Points.ResumeUpdates();
                }
            }
        }

        /// <summary>
        /// Clears area 0 before the checkbox test, so hiding the graphic leaves it empty. Index 0
        /// plots the coherent spectra and index 1 their dBu form; the tooltip formatter uses the
        /// same two indices to pick the unit.
        /// </summary>
        private void DisplayCoherentAsChart(Chart chart, uint frameLength, List<double[]> frequencySpectrumsCoherent, List<double[]> frequencySpectrumsCoherentDBU, uint spectrumSize, double frequencyStep)
        {
            RemoveSeriesPoints(chart, 0);   // remove all points if no check has been made
            if (!chkBoxShowGraphicCoherent.Checked)
            {
                return;
            }

            switch (coBoxChartGraphicCoherent.SelectedIndex)
            {
                case 0:
                    DisplayGraphicCoherent(chart, frameLength, frequencySpectrumsCoherent, spectrumSize, frequencyStep);
                    break;

                case 1:
                    DisplayGraphicCoherent(chart, frameLength, frequencySpectrumsCoherentDBU, spectrumSize, frequencyStep);
                    break;
            }
        }

        /// <summary>
        /// Draws one spectrum per series by position, skipping bin 0 with the same lagging
        /// frequency labels as the other spectrum charts. Unlike the user-configurable methods it
        /// does not suspend chart layout, and auto-scaling follows chkBoxAutoScaleCoherent.
        /// </summary>
        private void DisplayGraphicCoherent(Chart chart, uint frameLength, List<double[]> frequencySpectrums, uint spectrumSize, double frequencyStep)
        {
            int sIdx = 0;
            for (; sIdx < frameLength; sIdx++)
            {
                var series = chart.Series[sIdx];
                series.Points.SuspendUpdates();
                var frameValues = frequencySpectrums[sIdx];
                uint frameValuesIdx = 1;
                double xLabel = 0.0;
                for (; frameValuesIdx < spectrumSize; frameValuesIdx++)
                {
                    double phVal = frameValues[frameValuesIdx];
                    var dp = new DataPoint(frameValuesIdx, phVal)
                    {
                        AxisLabel = String.Format("{0:0.0#####}", xLabel)
                    };
                    series.Points.Add(dp);
                    xLabel += frequencyStep;
                }
                series.Points.ResumeUpdates();
            }

            if (chkBoxAutoScaleCoherent.Checked)
            {
                chart.ChartAreas[0].RecalculateAxesScale();
            }
        }

        /// <summary>
        /// Fills the plain and the coherent FFT text boxes, each with its own spectra list and
        /// frequency step.
        /// </summary>
        private void DisplayFftValuesAsText()
        {
            DisplayFftValuesAsText(textBoxFftValues, chkBoxDisplayFftValues.Checked, _signalUtility.FrequencySpectrums, _signalUtility.FrequencyStep);
            DisplayFftValuesAsText(textBoxFftValuesCoherent, chkBoxDisplayFftCoherentValues.Checked, _signalUtility.FrequencySpectrumsCoherent, _signalUtility.FrequencyStepCoherent);
        }

        /// <summary>
        /// The box is cleared first so an unchecked option leaves it empty. Frame length and
        /// spectrum size come from _signalUtility rather than from the list, so the list must hold
        /// FrameLength spectra of at least SpectrumSize values.
        /// </summary>
        private void DisplayFftValuesAsText(TextBox textBox, bool displayValues, List<double[]> frequencySpectrums, double frequencyStep)
        {
            textBox.Clear();
            if (!displayValues)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Channel; Frequency step; Frequency");
            int sIdx = 0;
            // Unlike the charts, this loop includes bin 0, and the frequency matches the bin index
            // times the step. With channel index 3 and step 2.5 it writes "3; 0.000000000; v0"
            // then "3; 2.500000000; v1".
            for (; sIdx < _signalUtility.FrameLength; sIdx++)
            {
                double frequ = 0.0;
                var signals = frequencySpectrums[sIdx];
                // The first column shows the channel index returned for this frame position, not
                // the position sIdx itself.
                uint chnIdx = _signalUtility.GetChannelIndex(sIdx);
                uint idx = 0;
                for (; idx < _signalUtility.SpectrumSize; idx++)
                {
                    double phVal = signals[idx];
                    sb.AppendFormat("{0}; {1:0.000000000}; ", chnIdx, frequ);
                    sb.AppendFormat(_fmtStringFftValues, phVal);
                    sb.AppendLine();
                    frequ += frequencyStep;
                }
            }
            // All lines are built in the StringBuilder and appended in one call, so the text box
            // updates once instead of once per line.
            textBox.AppendText(sb.ToString());
        }
        #endregion

        #region Displaying values as charts
        /// <summary>
        /// Index 0 formats x as a sample time; any other index truncates x to a whole number, so
        /// 12.9 becomes "12".
        /// </summary>
        private string GetXAsixLabel(ComboBox coBoxXAxisLabels, double xValue)
        {
            if (coBoxXAxisLabels.SelectedIndex == 0)
            {
                return AdqCommon.FormatSampleTime(xValue);
            }
            else
            {
                return ((int)xValue).ToString();
            }
        }

        /// <summary>
        /// Pairs with GetXAsixLabel: for index 0 each sample advances x by the module's sample
        /// time, otherwise by 1, so the labels show time or sample number to match.
        /// </summary>
        private double GetXValueDelta(ComboBox coBoxXAxisLabels)
        {
            if (coBoxXAxisLabels.SelectedIndex == 0)
            {
                return _selectedAiModule.SampleTime;
            }
            else
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Adds one point per channel per read interval, with the value taken from
        /// SelectedValuesType at that channel's frame position. The x value is _intervalsRead - 1
        /// because the counter is incremented before display, so the first interval plots at x=0.
        /// </summary>
        private void DisplayCalculatedValuesAsChart(AnalogInputModule aiModule)
        {
            if (!chkBoxShowGraphicCalculated.Checked)
            {
                return;
            }

            if (coBoxXAxisLabelsCalcValues.SelectedIndex == 0)
            {
                // Time-label mode labels the point with the elapsed time from _startDateTime to
                // the first frame of this interval.
                TimeSpan span = aiModule.DateTimeFirstFrame - _startDateTime;
                string xLabel = AdqCommon.FormatDuration(span.TotalSeconds);
                var sIdx = 0;
                for (; sIdx < aiModule.FrameLength; sIdx++)
                {
                    var series = chartCalculated.Series[sIdx];
                    // Oldest points are dropped until the series is below _maxIntervalsToDisplay,
                    // so with a positive limit each series keeps at most that many points after
                    // the add.
                    while (series.Points.Count >= _maxIntervalsToDisplay)
                    {
                        series.Points.RemoveAt(0);
                    }
                    var dp = new DataPoint(_intervalsRead - 1, _signalUtility.SelectedValuesType[sIdx])
                    {
                        AxisLabel = xLabel
                    };
                    series.Points.Add(dp);
                }
            }
            else
            {
                var sIdx = 0;
                for (; sIdx < aiModule.FrameLength; sIdx++)
                {
                    var series = chartCalculated.Series[sIdx];
                    while (series.Points.Count >= _maxIntervalsToDisplay)
                    {
                        series.Points.RemoveAt(0);
                    }
                    series.Points.AddXY(_intervalsRead - 1, _signalUtility.SelectedValuesType[sIdx]);
                }
            }
            // Once the window is full, the axis range slides with the newest interval. With a
            // limit of 100 and 150 intervals read, the axis spans 50 to 150 while points sit at
            // x=49..149 before trimming leaves 50..149.
            if (_intervalsRead >= _maxIntervalsToDisplay)
            {
                // move one index to right
                ChartArea chartArea = chartCalculated.ChartAreas[0];
                if (chartArea.AxisX.ScaleView.IsZoomed)
                {
                    double minValue = _intervalsRead - _maxIntervalsToDisplay;
                    double maxValue = _intervalsRead;

                    chartArea.AxisX.Minimum = minValue;
                    chartArea.AxisX.Maximum = maxValue;

                    // When zoomed, the view scrolls one unit right to follow the data, clamped
                    // into the new minimum and maximum so it cannot leave the visible range.
                    double curentPos = chartArea.AxisX.ScaleView.Position + 1.0;
                    chartArea.AxisX.ScaleView.Position = Math.Max(Math.Min(curentPos, maxValue), minValue);
                }
                else
                {
                    chartArea.AxisX.Minimum = _intervalsRead - _maxIntervalsToDisplay;
                    chartArea.AxisX.Maximum = _intervalsRead;
                }

                if (chBoxAutoScaleCalculated.Checked)
                {
                    chartArea.RecalculateAxesScale();
                }
            }
        }

        #endregion

        #region Event handling
        /// <summary>
        /// Clears only the series whose ChartArea name equals the area at chartAreaIndex; series in
        /// other areas keep their points. The index must exist in chart.ChartAreas.
        /// </summary>
        private void RemoveSeriesPoints(Chart chart, int chartAreaIndex)
        {
            for (int sIdx = 0; sIdx < chart.Series.Count; sIdx++)
            {
                if (chart.ChartAreas[chartAreaIndex].Name.Equals(chart.Series[sIdx].ChartArea))
                {
                    RemovePoints(chart.Series[sIdx]);
                }
            }
        }

        /// <summary>
        /// Removing from the end avoids moving the remaining points on each removal. The
        /// suspend/resume pair limits the chart to one redraw.
        /// </summary>
        private void RemovePoints(Series series)
        {
            series.Points.SuspendUpdates();
            while (series.Points.Count > 0)
            {
                series.Points.RemoveAt(series.Points.Count - 1);
            }
            series.Points.ResumeUpdates();
        }

        /// <summary>
        /// Attaches the tooltip handler only to charts that are shown and have series; it is called
        /// once reading has stopped after the configured number of intervals.
        /// </summary>
        private void EnableChartsTooltipFunctions()
        {
            if (chkBoxShowGraphicCalculated.Checked && chartCalculated.Series.Count > 0)
            {
                chartCalculated.GetToolTipText += this.Chart_GetToolTipText;
            }
            if (chkBoxShowGraphicUserConfigurable.Checked && chartUserConfigurable.Series.Count > 0)
            {
                chartUserConfigurable.GetToolTipText += this.Chart_GetToolTipText;
            }
            if (chkBoxShowGraphicCoherent.Checked && chartFftCoherent.Series.Count > 0)
            {
                chartFftCoherent.GetToolTipText += this.Chart_GetToolTipText;
            }
        }

        /// <summary>
        /// A direct hit on a point uses that point. Over an axis or tick marks, the chart is
        /// hit-tested again for a data point at the mouse position, so points drawn on an axis line
        /// still get a tooltip. Any other element leaves e.Text unchanged.
        /// </summary>
        private void Chart_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
            {
                HitTestResult result = e.HitTestResult;
                Series series = result.Series;
                if (series != null)
                {
                    DataPoint dp = series.Points[e.HitTestResult.PointIndex];
                    e.Text = FormatTooltipText(sender, dp);
                }
            }
            else if (e.HitTestResult.ChartElementType == ChartElementType.Axis || e.HitTestResult.ChartElementType == ChartElementType.TickMarks)
            {
                if (sender is Chart chart)
                {
                    var result = chart.HitTest(e.X, e.Y, ChartElementType.DataPoint);
                    if (result.ChartElementType == ChartElementType.DataPoint)
                    {
                        DataPoint dp = result.Series.Points[result.PointIndex];
                        e.Text = FormatTooltipText(sender, dp);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the text by sender and by the same combo index used to draw the chart, so the unit
        /// shown matches the plotted data. Spectrum points show their AxisLabel (frequency) and
        /// time-series points show their XValue (sample position). If no branch matches, or
        /// formatting throws, the exception is shown and an empty string is returned.
        /// </summary>
        private string FormatTooltipText(object sender, DataPoint dp)
        {
            string text = "";
            try
            {
                if (sender == chartFftCoherent && coBoxChartGraphicCoherent.SelectedIndex == 0)
                {
                    text = string.Format("X={0}, Y={1}dB{2}", dp.AxisLabel, FormatDBValue(dp.YValues[0]), _selectedUnitSymbol);
                }
                else if (sender == chartFftCoherent && coBoxChartGraphicCoherent.SelectedIndex == 1)
                {
                    text = string.Format("X={0}, Y={1}dBu", dp.AxisLabel, FormatDBValue(dp.YValues[0]));
                }
                else if (sender == chartUserConfigurable && coBoxChartGraphicToDisplay.SelectedIndex == 0)
                {
                    text = string.Format("X={0}, Y={1}{2}", dp.XValue, AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]), _selectedUnitSymbol);
                }
                else if (sender == chartUserConfigurable && coBoxChartGraphicToDisplay.SelectedIndex == 1)
                {
                    text = string.Format("X={0}, Y={1}dBu", dp.AxisLabel, FormatDBValue(dp.YValues[0]));
                }
                else if (sender == chartUserConfigurable && coBoxChartGraphicToDisplay.SelectedIndex == 2)
                {
                    text = string.Format("X={0}, Y={1}dB{2}", dp.AxisLabel, FormatDBValue(dp.YValues[0]), _selectedUnitSymbol);
                }
                else if (sender == chartUserConfigurable && coBoxChartGraphicToDisplay.SelectedIndex == 3)
                {
                    // Modes 3 and 4 hold both raw and dBu series, so the unit is decided by which
                    // named series actually contains the hovered point.
                    foreach (Series series in chartUserConfigurable.Series)
                    {
                        if (series.Name.Contains(_SeriesConstDBU) && series.Points.Contains(dp))
                        {
                            text = string.Format("X={0}, Y={1}dBu", dp.AxisLabel, FormatDBValue(dp.YValues[0]));
                            break;
                        }
                        else if (series.Name.Contains(_SeriesConstAllValues) && series.Points.Contains(dp))
                        {
                            text = string.Format("X={0}, Y={1}{2}", dp.XValue, AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]), _selectedUnitSymbol);
                            break;
                        }
                    }
                }
                else if (sender == chartUserConfigurable && coBoxChartGraphicToDisplay.SelectedIndex == 4)
                {
                    foreach (Series series in chartUserConfigurable.Series)
                    {
                        if (series.Name.Contains(_SeriesConstAllValues) && series.Points.Contains(dp))
                        {
                            text = string.Format("X={0}, Y={1}{2}", dp.XValue, AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]), _selectedUnitSymbol);
                            break;
                        }
                        else if (series.Name.Contains(_SeriesConstDBU) && series.Points.Contains(dp))
                        {
                            text = string.Format("X={0}, Y={1}dBu", dp.AxisLabel, FormatDBValue(dp.YValues[0]));
                            break;
                        }
                    }
                }
                else if (sender == chartCalculated)
                {
                    text = string.Format("X={0}, Y={1}{2}", dp.XValue, AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]), _selectedUnitSymbol);
                }
            }
            catch (Exception ex)
            {
                DisplayExceptionMessage(ex);
            }
            return text;
        }

        /// <summary>
        /// Runs on a worker thread, so it only performs the blocking module read and hands the
        /// module back through e.Result for the completion handler.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            var aiModule = e.Argument as AnalogInputModule;
            aiModule.ReadValuesFromModule(
                _noSwitchBackAfterAutoRangeChange,
                SCUGain,
                FilterCoefficients);
            e.Result = aiModule;
        }

        /// <summary>
        /// Runs when the read finishes. If the form is closing, the result is ignored because
        /// FormClosing has already stopped the module. async void lets the CSV write be awaited,
        /// and exceptions raised after the await still land in the catch below.
        /// </summary>
        private async void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_isFormClosing)
            {
                return;
            }
            if (e.Error != null)
            {
                // The busy flag is cleared on every path that continues, so FormClosing knows no
                // read is pending.
                _moduleIsBusy = false;
                StopReading();
                DisplayExceptionMessage(e.Error);
                return;
            }
            var aiModule = e.Result as AnalogInputModule;
            _moduleIsBusy = false;
            // An AdqError of zero marks a successful read; any other value reports the error,
            // stops reading and switches to the info tab.
            if (aiModule.AdqError == 0u)
            {
                try
                {
                    _intervalsRead++;
                    CalculateFft();
                    DisplayValues(aiModule, _intervalsRead);
                    await WriteCsvValuesAsync(_csvFileWriter);
                    // A _stopAfterIntervals of 0 means no limit. With 10, reading stops when the
                    // tenth interval completes, and tooltips are enabled only then.
                    if (_stopAfterIntervals > 0 && _stopAfterIntervals == _intervalsRead)
                    {
                        StopReading();
                        EnableChartsTooltipFunctions();
                        AddInfoTextLine(String.Format("Stopped after {0} {1}.", _stopAfterIntervals, GetIntervalsText()));
                        return;
                    }
                    if (_isIntervalReading)
                    {
                        // The pause timer is restarted only while interval reading is still on, so
                        // a stop during the read ends the loop here.
                        timerPause.Start();
                    }
                }
                catch (Exception exc)
                {
                    StopReading();
                    DisplayExceptionMessage(exc);
                }
            }
            else
            {
                DisplayErrorText("adqReadBuffer", aiModule.AdqError);
                StopReading();
                tabControl1.SelectedTab = tpInfo;
            }
        }

        /// <summary>
        /// Stops the interval loop first. If a read is still running, the form is marked as closing
        /// so the completion handler ignores the result, and the module is told to stop. Closing is
        /// never cancelled.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopReading();
            if (_moduleIsBusy)
            {
                _isFormClosing = true;
                _selectedAiModule.Stop();
            }
            e.Cancel = false;
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The driver is released only after the form has closed, after FormClosing has stopped
            // any running read; the null check covers a locator that was never created.
            CloseAdqDriver();
        }

        private void CloseAdqDriver()
        {
            if (_moduleLocator != null)
            {
                _moduleLocator.CloseAdqDriver();
            }
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            ClearDisplayedValues();
        }

        private void ClearDisplayedValues()
        {
            // Removes the series themselves, not only their points, so code that finds series by
            // index or name has nothing to draw into until series are created again.
            chartUserConfigurable.Series.Clear();
            chartCalculated.Series.Clear();
            chartFftCoherent.Series.Clear();     // just in case
            textBoxFftValues.Clear();
            textBoxFftValuesCoherent.Clear();
            textBoxProgress.Clear();
            SetProgressBarStyle(false);
            textBoxInfo.Clear();
        }

        private void TextBoxInfo_KeyDown(object sender, KeyEventArgs e)
        {
            // Text code for pressing Ctrl+A
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                // Ctrl+A is handled by selecting the whole text explicitly.
                textBoxInfo.SelectionStart = 0;
                textBoxInfo.SelectionLength = textBoxInfo.Text.Length;
            }
        }

        private void BtnInfo_Click(object sender, EventArgs e)
        {
            using (AboutBox abt = new AboutBox())
            {
                abt.ShowDialog();
            }
        }

        private void TsMnuItemSelectAll_Click(object sender, EventArgs e)
        {
            CheckListViewItems(true);
        }

        private void TsMnuItemInvertSelection_Click(object sender, EventArgs e)
        {
            // Each item is toggled on its own, which raises the ItemCheck and ItemChecked handlers
            // for every item.
            for (int idx = 0; idx < lvChannelList.Items.Count; idx++)
            {
                lvChannelList.Items[idx].Checked = !lvChannelList.Items[idx].Checked;
            }
        }

        private void TsMnuItemSelectNone_Click(object sender, EventArgs e)
        {
            CheckListViewItems(false);
        }

        private void CheckListViewItems(bool check)
        {
            for (int idx = 0; idx < lvChannelList.Items.Count; idx++)
            {
                lvChannelList.Items[idx].Checked = check;
            }
        }

        /// <summary>
        /// While interval reading runs, the new check state is replaced by the current one, so the
        /// channel selection cannot change in the middle of an acquisition.
        /// </summary>
        private void LvChannelList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_isIntervalReading)
            {
                e.NewValue = e.CurrentValue;
            }
        }

        private void LvChannelList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_selectedAiModule == null)
            {
                return;
            }
            // The frame length equals the number of checked channels: with 4 checked, each frame
            // holds 4 values. The FFT controls are disabled after every change of the selection.
            _selectedAiModule.FrameLength = (uint)lvChannelList.CheckedItems.Count;
            textBoxNumberOfSelectedChannels.Text = _selectedAiModule.FrameLength.ToString();
            UpdateNumberOfValues();
            EnableFftUi(false);
        }

        private void CbNoSwitchBackAfterAutoRangeChange_CheckedChanged(object sender, EventArgs e)
        {
            _noSwitchBackAfterAutoRangeChange = cbNoSwitchBackAfterAutoRangeChange.Checked;
        }

        private void CoBoxFftChart_Changed(object sender, EventArgs e)
        {
            // Only sets a flag; redrawing the FFT chart happens elsewhere when the flag is read.
            _updateFftChartNeeded = true;
        }

        /// <summary>
        /// FilterIndex is 1-based and follows the order of the filter string set in
        /// TsMenuItemSaveGraphic_Click, so 1 and any unknown index give PNG. Reordering the filter
        /// string requires changing this map.
        /// </summary>
        private ChartImageFormat GetImageFormat(int filterIndex)
        {
            switch (filterIndex)
            {
                case 2: return ChartImageFormat.Gif;
                case 3: return ChartImageFormat.Bmp;
                case 4: return ChartImageFormat.Tiff;
                case 5: return ChartImageFormat.Jpeg;
                default: return ChartImageFormat.Png;
            }
        }

        private void TsMenuItemSaveGraphic_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = GetInfoTextFileName(_selectedAiModule, ".png");
            saveFileDialog1.InitialDirectory = _imgInitialDirectory;
            saveFileDialog1.Filter = "PNG files (*.png)|*.png|Gif files (*.gif)|*.gif|BMP files (*.bmp)|*.bmp|Tiff files (*.tif)|*.tif|Jpeg files (*.jpg)|*.jpg";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The chosen folder is remembered so the next save dialog opens there.
                _imgInitialDirectory = Path.GetDirectoryName(saveFileDialog1.FileName);
                ((Chart)contextMnuStripChart.SourceControl).SaveImage(saveFileDialog1.FileName, GetImageFormat(saveFileDialog1.FilterIndex));
            }
        }

        private void TsMnuItemCopyToClipboard_Click(object sender, EventArgs e)
        {
            // The chart is rendered to PNG in memory and loaded as a Bitmap. The stream's using
            // block encloses the bitmap's, because a GDI+ bitmap made from a stream needs the
            // stream open for its whole lifetime.
            using (var imageStream = new MemoryStream())
            {
                ((Chart)contextMnuStripChart.SourceControl).SaveImage(imageStream, ChartImageFormat.Png);
                using (var bitmap = new Bitmap(imageStream))
                {
                    Clipboard.SetImage(bitmap);
                }
            }
        }

        private void BtnSelectCsvFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.SelectedPath = _csvFilesFolder;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // The folder is stored in the field and shown in the text box; later CSV writing
                // uses this field.
                _csvFilesFolder = folderBrowserDialog1.SelectedPath;
                textBoxCsvFileFolder.Text = _csvFilesFolder;
            }
        }

        private void BtnSaveInfo_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = GetInfoTextFileName(_selectedAiModule, ".txt");
            saveFileDialog1.Filter = "Text files (*.txt)|*.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Writes the info text exactly as shown, replacing any file with that name.
                File.WriteAllText(saveFileDialog1.FileName, textBoxInfo.Text);
            }
        }

        #endregion

        #region Methods
        private void AddTextToCombobox(ComboBox coBox, string text)
        {
            // New entries are inserted at the top and duplicates are skipped, so the newest
            // distinct text comes first.
            if (!coBox.Items.Contains(text))
            {
                coBox.Items.Insert(0, text);
            }
        }

        private void InitTimeValueComboBox()
        {
            coBoxTimeUnit.Items.Clear();
            // Each item's value is the unit's length in milliseconds: 1, 1000, 60000 and 3600000.
            coBoxTimeUnit.Items.Add(new StringValueItem<int>(_txtTimeMs, 1));
            coBoxTimeUnit.Items.Add(new StringValueItem<int>(_txtTimeSec, 1000));
            coBoxTimeUnit.Items.Add(new StringValueItem<int>(_txtTimeMin, 60 * 1000));
            coBoxTimeUnit.Items.Add(new StringValueItem<int>("h", 60 * 60 * 1000));
            coBoxTimeUnit.SelectedIndex = 0;
        }

        private void InitWindowFunctionComboBox()
        {
            coBoxWindowFunction.Items.Clear();
            // Display order differs from the stored codes, so the selected index is not the window
            // code: index 2 is rectangular with code 0.
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowHann, 1));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowHamming, 2));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowRectangular, 0));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowBartlett, 3));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowFlatTop, 4));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowHarrisNutall, 5));
            coBoxWindowFunction.Items.Add(new StringValueItem<uint>(_txtFftWindowBlackmanHarris7, 6));
            coBoxWindowFunction.SelectedIndex = 0;
        }

        private void InitCalculatedValuesComboBox()
        {
            string[] texts = { _txtAverageValues, _txtRmsValues, _txtMinValues, _txtMaxValues, _txtPeek2PeekValues, _txtMainFrequencies,
                _txtFrequencyProportions, _txtThdValues, _txtThdrNValues, _txtThdfNValues, _txtRmsSpectrum, _txtMainFrequCoh,
                _txtFrequPropCoh, _txtThdValuesCoh, _txtThdrNValuesCoh, _txtThdfNValuesCoh, _txtRmsSpectrumCoh };
            coBoxCalculatedType.Items.Clear();
            for (int i = 0; i < texts.Length; i++)
            {
                // Each text's enum value is its position in the array, so this array order must
                // match the SignalValuesType declaration order; reordering either changes which
                // calculation a label selects.
                coBoxCalculatedType.Items.Add(new StringValueItem<SignalValuesType>(texts[i], (SignalValuesType)i));
            }
            coBoxCalculatedType.SelectedIndex = 0;
        }

        /// <summary>
        /// Stops the pause timer and clears _isIntervalReading, which also unlocks the channel
        /// list. It then resets the progress bar, re-enables the UI and restores the button
        /// caption.
        /// </summary>
        private void StopReading()
        {
            timerPause.Stop();
            _isIntervalReading = false;
            SetProgressBarStyle(false);
            EnableUI(true);
            btnStartStop.Text = "Start";
        }

        #endregion
    }
}
