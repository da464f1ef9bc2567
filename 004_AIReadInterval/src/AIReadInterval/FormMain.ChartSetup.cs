/*
 * Builds the layouts of several Windows Forms charts that plot analog-input channel data as raw
 * values, derived values, and dB or dBu spectra. Each layout method rebuilds its chart from
 * nothing: it detaches the tooltip handler, clears series and areas, adds fresh black chart areas,
 * adds titles, styles axes through InitChartArea and adds series per channel through InitSeries.
 * Titles are placed at fixed relative positions rather than laid out automatically. Combo box
 * selections for chart type, X-axis labelling, colour scheme and dB/dBu variant are read while a
 * layout is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadInterval.CYNOTEC;
using AIReadInterval.Utility;

namespace AIReadInterval
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Stacks two areas in one chart, the upper for values in the first channel's physical unit
        /// and the lower for dBu over frequency, with one series per channel in each area.
        /// ChannelSettings must hold at least one entry, because index 0 supplies the Y-axis unit.
        /// Titles are cleared and rebuilt inside InitChartAllValuesAndDBUSeparatedTitles, so this
        /// method does not clear them itself.
        /// </summary>
        private void InitChartUserConfigurableGraphAllValuesAndDBUSeparated(AnalogInputModule aiModule)
        {
            // Removing a handler that is not attached does nothing, so this is harmless on the
            // first build; nothing here attaches it again.
            chartUserConfigurable.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chartUserConfigurable.Series.Clear();
            chartUserConfigurable.ChartAreas.Clear();
            chartUserConfigurable.BackColor = Color.Black;

            ChartArea chartAreaAllValues = new ChartArea();
            ChartArea chartAreaDBU = new ChartArea();

            // Both areas go into the chart before any title or series reads their Name, because
            // titles dock to an area and series bind to it by that name.
            chartUserConfigurable.ChartAreas.Add(chartAreaAllValues);
            chartUserConfigurable.ChartAreas.Add(chartAreaDBU);

            // Puts dBu gridlines and labels every 10 units instead of an automatic step.
            chartAreaDBU.AxisY.Interval = 10f;

            InitChartAllValuesAndDBUSeparatedTitles(chartAreaAllValues, chartAreaDBU, aiModule.ChannelSettings[0].Range.UnitName);

            // The physical-value area gets a cursor step from the module's resolution, while the
            // dBu area uses a fixed 0.001 resolution and the dB-index label format.
            InitChartArea(chartAreaAllValues, chartAreaAllValues.AxisX, chartAreaAllValues.AxisY, aiModule.MinResolution, _fmtStringPhysValues);
            InitChartArea(chartAreaDBU, chartAreaDBU.AxisX, chartAreaDBU.AxisY, 0.001, _fmtStringDBIndex);

            // All-values series are added for every channel before any dBu series, so series order
            // groups by area rather than by channel.
            foreach (var x in aiModule.ChannelSettings)
            {
                // X values are typed from the label selection, for example time or frame index;
                // the result is the same on every pass.
                ChartValueType chartXValueType = GetChartXValueType(coBoxXAxisLabelsUserConfigurable.SelectedIndex);
                InitSeries(x.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, chartXValueType, ChartValueType.Double, chartAreaAllValues, _SeriesConstAllValues);
            }

            foreach (var x in aiModule.ChannelSettings)
            {
                // dBu series use a Double X (frequency) and a String Y value type.
                InitSeries(x.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartAreaDBU, _SeriesConstDBU);
            }
        }

        /// <summary>
        /// Overlays physical values and dBu in a single area: dBu uses the primary axes (frequency
        /// on the bottom), and physical values use the secondary axes (time or frame index on top,
        /// unit on the right). Each channel gets two series, so names must differ by the type
        /// constant.
        /// </summary>
        private void InitChartUserConfigurableGraphAllValuesAndDBUTogether(AnalogInputModule aiModule)
        {
            // Titles are cleared directly here because this path does not go through a title
            // helper that clears them.
            chartUserConfigurable.Titles.Clear();
            chartUserConfigurable.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chartUserConfigurable.Series.Clear();
            chartUserConfigurable.ChartAreas.Clear();
            chartUserConfigurable.BackColor = Color.Black;

            ChartArea chartArea = new ChartArea();

            chartUserConfigurable.ChartAreas.Add(chartArea);

            // Fixes the primary (dBu) Y-axis step at 10 units.
            chartArea.AxisY.Interval = 10f;

            // Titles
            var title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitChartTitle(title, chartArea, _titleAllValuesAndDBU);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitXAxisTitle(title, chartArea, "Frequency [Hz]");

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitYAxisTitle(title, chartArea, _titleDBU);

            title = new Title();
            // Index 0 of the X label combo chooses the time caption; any other index chooses the
            // frame-index caption.
            var xAxisLabel = GetXAxisTitle(coBoxXAxisLabelsUserConfigurable.SelectedIndex, _xAxisLabelTime, _xAxisLabelFrameIndex);

            chartUserConfigurable.Titles.Add(title);
            // The secondary X-axis title sits near the top, matching the all-values series drawn
            // on AxisX2.
            InitX2AxisTitle(title, chartArea, xAxisLabel);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitY2AxisTitle(title, chartArea, aiModule.ChannelSettings[0].Range.UnitName);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            // A narrow informational title (40% wide, 15% high) placed at the top left of the
            // chart.
            InitChartInfo(title, chartArea, "Use Mouse double click to change between Graph zooming, dBu Selected");

            // Primary axes receive dBu formatting and the fixed 0.001 resolution, while secondary
            // axes receive the physical-value format and the module's resolution.
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, 0.001, _fmtStringDBIndex);
            InitChartArea(chartArea, chartArea.AxisX2, chartArea.AxisY2, aiModule.MinResolution, _fmtStringPhysValues);

            foreach (var x in aiModule.ChannelSettings)
            {
                ChartValueType chartXValueType = GetChartXValueType(coBoxXAxisLabelsUserConfigurable.SelectedIndex);

                // Adds the physical-value series, which is the last item in Series until the next
                // Add.
                InitSeries(x.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, chartXValueType, ChartValueType.Double, chartArea, _SeriesConstAllValues);
                // Moves the just-added series to the secondary axes so it is scaled independently
                // from the dBu series.
                chartUserConfigurable.Series[chartUserConfigurable.Series.Count - 1].XAxisType = AxisType.Secondary;
                chartUserConfigurable.Series[chartUserConfigurable.Series.Count - 1].YAxisType = AxisType.Secondary;
                InitSeries(x.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartArea, _SeriesConstDBU);

                // Recolours only the dBu series that was just added; any index other than 0 or 1
                // keeps the colour InitSeries chose from ChannelColors.
                switch (coBoxColor.SelectedIndex)
                {

                    case 0:
                        // The modulo wraps channel indices past the palette length, e.g. channel 9
                        // with an 8-entry palette takes entry 1.
                        chartUserConfigurable.Series[chartUserConfigurable.Series.Count - 1].Color = AdqCommon.ChannelColorsDBUSimilar[x.ChannelIndex %
                            AdqCommon.ChannelColorsDBUSimilar.Length]; break;
                    case 1:
                        chartUserConfigurable.Series[chartUserConfigurable.Series.Count - 1].Color = AdqCommon.ChannelColorsRed; break;
                }
            }
        }

        /// <summary>
        /// Single-area spectrum in dB with the currently selected unit symbol appended to the chart
        /// and Y-axis titles; one series per channel.
        /// </summary>
        private void InitChartUserConfigurableGraphDB(AnalogInputModule aiModule)
        {
            chartUserConfigurable.Titles.Clear();
            chartUserConfigurable.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chartUserConfigurable.Series.Clear();
            chartUserConfigurable.ChartAreas.Clear();
            chartUserConfigurable.BackColor = Color.Black;

            ChartArea chartArea = new ChartArea();
            chartUserConfigurable.ChartAreas.Add(chartArea);

            var title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitChartTitle(title, chartArea, _titleFFTINDB + _selectedUnitSymbol);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitXAxisTitle(title, chartArea, "Frequency [Hz]");

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitYAxisTitle(title, chartArea, _titleDB + _selectedUnitSymbol);

            // Uses the physical-value label format with a fixed 0.001 resolution, unlike the dBu
            // layouts, which use the dB-index format.
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, 0.001, _fmtStringPhysValues);

            foreach (var x in aiModule.ChannelSettings)
            {
                InitSeries(x.ChannelIndex, chartUserConfigurable, coBoxChartTypeUserConfigurable.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartArea, _SeriesConstFFT);
            }
        }

        /// <summary>
        /// Rebuilds a chart's three titles for the all-values view: the chart title, a rotated
        /// Y-axis title and an X-axis title that depends on the given combo's selection.
        /// </summary>
        private void InitChartAllValuesTitles(Chart chart, ChartArea chartArea, string yAxisTitle, ComboBox coBoxXAxisLabels)
        {
            // Suspending updates batches the clear and the three additions into a single redraw
            // when ResumeUpdates runs.
            chart.Titles.SuspendUpdates();
            chart.Titles.Clear();

            var title = new Title();
            chart.Titles.Add(title);
            InitChartTitle(title, chartArea, _titleAllValues);

            title = new Title();
            chart.Titles.Add(title);
            InitYAxisTitle(title, chartArea, yAxisTitle);

            title = new Title();
            chart.Titles.Add(title);
            var titleText = GetXAxisTitle(coBoxXAxisLabels.SelectedIndex, _xAxisLabelTime, _xAxisLabelFrameIndex);
            InitXAxisTitle(title, chartArea, titleText);

            chart.Titles.ResumeUpdates();
        }

        /// <summary>
        /// Lays out titles for the stacked two-area view by splitting the chart height: the upper
        /// area uses Y 0 to 50, and the lower area uses Y 50 to 100.
        /// </summary>
        private void InitChartAllValuesAndDBUSeparatedTitles(ChartArea chartAreaAllValues, ChartArea chartAreaDBU, string yAxisTitle)
        {
            chartUserConfigurable.Titles.SuspendUpdates();
            chartUserConfigurable.Titles.Clear();

            var title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitChartTitle(title, chartAreaAllValues, _titleAllValuesAndDBU);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            // InitTitle sets only the shared properties, so each title's position and docking are
            // set right after it.
            InitTitle(title, chartAreaAllValues, yAxisTitle);
            // Rotated Y-axis caption for the upper area: 5% wide at the left edge, covering the
            // top 50% of the height.
            title.Position.X = 0.5f;
            title.Position.Y = 0f;
            title.Position.Width = 5f;
            title.Position.Height = 50f;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Left;
            title.TextOrientation = TextOrientation.Rotated270;

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            var titleText = GetXAxisTitle(coBoxXAxisLabelsUserConfigurable.SelectedIndex, _xAxisLabelTime, _xAxisLabelFrameIndex);
            InitTitle(title, chartAreaAllValues, titleText);
            // X-axis caption for the upper area sits at 45–50% height, just above the lower area.
            title.Position.X = 3f;
            title.Position.Y = 45f;
            title.Position.Width = 94f;
            title.Position.Height = 5f;
            title.Alignment = ContentAlignment.BottomCenter;
            title.Docking = Docking.Bottom;

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitTitle(title, chartAreaDBU, _titleDBU);
            // Y-axis caption for the lower dBu area covers the bottom half.
            title.Position.X = 0.5f;
            title.Position.Y = 50f;
            title.Position.Width = 5f;
            title.Position.Height = 50f;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Left;
            title.TextOrientation = TextOrientation.Rotated270;

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitTitle(title, chartAreaDBU, "Frequency [Hz]");
            // Frequency caption at 95–100% height, below the lower area.
            title.Position.X = 3f;
            title.Position.Y = 95f;
            title.Position.Width = 94f;
            title.Position.Height = 5f;
            title.Alignment = ContentAlignment.BottomCenter;
            title.Docking = Docking.Bottom;

            chartUserConfigurable.Titles.ResumeUpdates();
        }

        /// <summary>
        /// Applies the properties every title shares, including a fixed position, docking outside
        /// the area and the label colour, but leaves position values and orientation to the caller.
        /// </summary>
        private void InitTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = _labelColor;
        }

        /// <summary>
        /// Builds the title set for a single dBu spectrum area in the user-configurable chart: the
        /// chart title, a dBu Y-axis caption and a frequency X-axis caption.
        /// </summary>
        private void InitChartDBUTitles(ChartArea chartArea)
        {
            chartUserConfigurable.Titles.SuspendUpdates();
            chartUserConfigurable.Titles.Clear();

            var title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitChartTitle(title, chartArea, _titleFFTINDBU);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitYAxisTitle(title, chartArea, _titleDBU);

            title = new Title();
            chartUserConfigurable.Titles.Add(title);
            InitXAxisTitle(title, chartArea, "Frequency [Hz]");

            chartUserConfigurable.Titles.ResumeUpdates();
        }

        /// <summary>
        /// Rebuilds the calculated-values chart with one area and one series per channel. The X
        /// axis is pinned to the range 0 through _maxIntervalsToDisplay, so the view does not
        /// rescale as points arrive. ChannelSettings needs at least one entry for the Y-axis unit.
        /// </summary>
        private void InitChartCalculatedValues(AnalogInputModule aiModule)
        {
            chartCalculated.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chartCalculated.Series.Clear();
            chartCalculated.BackColor = Color.Black;
            chartCalculated.ChartAreas.Clear();

            ChartArea chartArea = new ChartArea();
            chartCalculated.ChartAreas.Add(chartArea);

            InitChartCalculatedTitles(chartArea, aiModule);
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, aiModule.MinResolution, _fmtStringPhysValues);

            // Fixed limits are set after InitChartArea, which does not touch Minimum or Maximum.
            chartArea.AxisX.Minimum = 0;
            chartArea.AxisX.Maximum = _maxIntervalsToDisplay;

            foreach (var x in aiModule.ChannelSettings)
            {
                ChartValueType chartXValueType = GetChartXValueType(coBoxXAxisLabelsCalcValues.SelectedIndex);
                InitSeries(x.ChannelIndex, chartCalculated, coBoxChartTypeCalculated.SelectedIndex, chartXValueType, ChartValueType.Double, chartArea, _SeriesConstCalculated);
            }
        }

        /// <summary>
        /// The chart title is the visible text of the calculated-type combo, and the Y-axis caption
        /// comes from the selected calculation type through GetYAxisUnitNameCalculatedTitle.
        /// </summary>
        private void InitChartCalculatedTitles(ChartArea chartArea, AnalogInputModule aiModule)
        {
            chartCalculated.Titles.SuspendUpdates();
            chartCalculated.Titles.Clear();

            var title = new Title();
            chartCalculated.Titles.Add(title);
            InitChartTitle(title, chartArea, coBoxCalculatedType.Text);
            title = new Title();
            chartCalculated.Titles.Add(title);

            InitYAxisTitle(title, chartArea, GetYAxisUnitNameCalculatedTitle(aiModule.ChannelSettings[0].Range.UnitName));
            title = new Title();
            chartCalculated.Titles.Add(title);
            var titleText = GetXAxisTitle(coBoxXAxisLabelsCalcValues.SelectedIndex, _xAxisLabelTime, _xAxisLabelFrameIndex);
            InitXAxisTitle(title, chartArea, titleText);

            chartCalculated.Titles.ResumeUpdates();
        }

        /// <summary>
        /// Maps the selected calculation type to a Y-axis caption. Amplitude-like results keep the
        /// physical unit, frequency results use "Hz", and every other type falls back to
        /// "Amplitude". SelectedItem must be a non-null StringValueItem&lt;SignalValuesType&gt;, or
        /// the cast fails.
        /// </summary>
        private string GetYAxisUnitNameCalculatedTitle(string physicalUnitName)
        {
            switch (((StringValueItem<SignalValuesType>)coBoxCalculatedType.SelectedItem).Value)
            {
                case SignalValuesType.AverageValues:
                case SignalValuesType.RMSValues:
                case SignalValuesType.MinimumValues:
                case SignalValuesType.MaximumValues:
                case SignalValuesType.P2PValues:
                case SignalValuesType.RMSValuesSpectrum:
                case SignalValuesType.RMSValuesSpectrumCoherent:
                    return physicalUnitName;

                case SignalValuesType.MainFrequencies:
                case SignalValuesType.FrequProportionsCoherent:
                    return "Hz";

                default:
                    return "Amplitude";
            }
        }

        /// <summary>
        /// Dispatches on the coherent graphic selection: 0 builds the dB view and 1 builds the dBu
        /// view. Any other index leaves the chart unchanged.
        /// </summary>
        private void InitChartCoherentValues(Chart chart, AnalogInputModule aiModule)
        {
            switch (coBoxChartGraphicCoherent.SelectedIndex)
            {
                case 0:
                    InitGraphicCoherentDB(chart, aiModule);
                    break;
                case 1:
                    InitGraphicCoherentDBU(chart, aiModule);
                    break;
            }
        }

        /// <summary>
        /// Coherent spectrum in dB with the selected unit symbol appended to both titles, using the
        /// same series constant as the other FFT views.
        /// </summary>
        private void InitGraphicCoherentDB(Chart chart, AnalogInputModule aiModule)
        {
            chart.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chart.Series.Clear();
            chart.Titles.Clear();
            chart.BackColor = Color.Black;
            chart.ChartAreas.Clear();

            ChartArea chartArea = new ChartArea();
            chart.ChartAreas.Add(chartArea);

            InitChartFftTitles(chart, chartArea, _titleDB + _selectedUnitSymbol, _titleFFTCoherentDB + _selectedUnitSymbol);
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, 0.001, _fmtStringPhysValues);

            foreach (var x in aiModule.ChannelSettings)
            {
                InitSeries(x.ChannelIndex, chart, coBoxChartTypeGraphicCoherent.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartArea, _SeriesConstFFT);
            }
        }

        /// <summary>
        /// Coherent spectrum in dBu; it differs from the dB view in its titles, its fixed Y step of
        /// 10 and its dB-index label format.
        /// </summary>
        private void InitGraphicCoherentDBU(Chart chart, AnalogInputModule aiModule)
        {
            chart.GetToolTipText -= new EventHandler<ToolTipEventArgs>(Chart_GetToolTipText);

            chart.Series.Clear();
            chart.Titles.Clear();
            chart.BackColor = Color.Black;
            chart.ChartAreas.Clear();

            ChartArea chartArea = new ChartArea();
            chart.ChartAreas.Add(chartArea);

            chartArea.AxisY.Interval = 10f;

            InitChartFftTitles(chart, chartArea, _titleDBU, _titleFFTCoherentDBU);
            InitChartArea(chartArea, chartArea.AxisX, chartArea.AxisY, 0.001, _fmtStringDBIndex);

            foreach (var x in aiModule.ChannelSettings)
            {
                InitSeries(x.ChannelIndex, chart, coBoxChartTypeGraphicCoherent.SelectedIndex, ChartValueType.Double, ChartValueType.String, chartArea, _SeriesConstFFT);
            }
        }

        /// <summary>
        /// Replaces a chart's titles with the chart caption, the given Y-axis caption and a
        /// frequency X-axis caption, all in one batched update.
        /// </summary>
        private void InitChartFftTitles(Chart chart, ChartArea chartArea, string yAxisTitle, string chartText)
        {
            chart.Titles.SuspendUpdates();
            chart.Titles.Clear();

            var title = new Title();
            chart.Titles.Add(title);
            InitChartTitle(title, chartArea, chartText);

            title = new Title();
            chart.Titles.Add(title);
            InitYAxisTitle(title, chartArea, yAxisTitle);

            title = new Title();
            chart.Titles.Add(title);
            InitXAxisTitle(title, chartArea, "Frequency [Hz]");

            chart.Titles.ResumeUpdates();
        }

        /// <summary>
        /// Selection 0 returns the time caption, and every other value returns valueTitle,
        /// including -1 when nothing is selected.
        /// </summary>
        private string GetXAxisTitle(int selectedIndex, string timeTitle, string valueTitle)
        {
            if (selectedIndex == 0)
            {
                return timeTitle;
            }
            else
            {
                return valueTitle;
            }
        }

        /// <summary>
        /// Main chart title across the top band: X from 3 to 97 and height 0 to 5, in percent of
        /// the chart.
        /// </summary>
        private void InitChartTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Top;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = _labelColor;

            title.Position.Auto = false;
            title.Position.X = 3f;
            title.Position.Y = 0f;
            title.Position.Width = 94f;
            title.Position.Height = 5f;
        }

        private void InitChartInfo(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Top;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = _labelColor;

            title.Position.Auto = false;
            title.Position.X = 3f;
            title.Position.Y = 0f;
            title.Position.Width = 40f;
            title.Position.Height = 15f;
        }

        /// <summary>
        /// Rotated caption on the left edge: 0.5–5.5% wide and covering the top 95% of the height,
        /// leaving the bottom 5% for the X caption.
        /// </summary>
        private void InitYAxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.Position.X = 0.5f;
            title.Position.Y = 0f;
            title.Position.Width = 5f;
            title.Position.Height = 95f;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Left;
            title.IsDockedInsideChartArea = false;
            title.TextOrientation = TextOrientation.Rotated270;
            title.ForeColor = _labelColor;
        }

        /// <summary>
        /// Right-edge counterpart of the Y caption for the secondary axis, placed at X = 100 with
        /// width 3.
        /// </summary>
        private void InitY2AxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.Position.X = 100f;
            title.Position.Y = 0f;
            title.Position.Width = 3f;
            title.Position.Height = 95f;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Right;
            title.IsDockedInsideChartArea = false;
            title.TextOrientation = TextOrientation.Rotated270;
            title.ForeColor = _labelColor;
        }

        /// <summary>
        /// Bottom caption spanning 3–97% horizontally at 95–100% height.
        /// </summary>
        private void InitXAxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.Position.X = 3f;
            title.Position.Y = 95f;
            title.Position.Width = 94f;
            title.Position.Height = 5f;
            title.Alignment = ContentAlignment.BottomCenter;
            title.Docking = Docking.Bottom;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = _labelColor;
        }

        /// <summary>
        /// Top caption at 2% height for the secondary X axis, just below the main title band at
        /// 0–5%.
        /// </summary>
        private void InitX2AxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.Position.X = 3f;
            title.Position.Y = 2f;
            title.Position.Width = 94f;
            title.Position.Height = 5f;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Top;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = _labelColor;
        }

        /// <summary>
        /// Styles one pair of axes, which may be primary or secondary, with grid colours, zooming
        /// and scrollbars. It enables mouse selection on both cursors and derives the cursor and
        /// scroll step from resolutionYAxis. The label format is applied only to the Y axis.
        /// </summary>
        private void InitChartArea(ChartArea chartArea, Axis axisX, Axis axisY, double resolutionYAxis, string labelStyleFormat)
        {
            chartArea.BackColor = Color.Black;
            axisX.MajorGrid.LineColor = _gridLineColor;
            axisX.MajorTickMark.LineColor = _gridLineColor;
            axisX.MinorGrid.LineColor = _gridLineColor;
            axisX.MinorTickMark.LineColor = _gridLineColor;
            axisX.LineColor = _gridLineColor;
            axisX.LineWidth = 1;
            axisX.LabelStyle.ForeColor = _labelColor;
            axisX.ScrollBar.ButtonColor = Color.DarkGray;
            axisX.ScrollBar.BackColor = Color.Gray;
            axisX.ScaleView.Zoomable = true;
            axisX.ScrollBar.Enabled = true;

            axisY.MajorGrid.LineColor = _gridLineColor;
            axisY.MajorTickMark.LineColor = _gridLineColor;
            axisY.MinorGrid.LineColor = _gridLineColor;
            axisY.MinorTickMark.LineColor = _gridLineColor;
            axisY.LineColor = _gridLineColor;
            axisY.LineWidth = 1;
            // With auto-fit off, Y labels keep a fixed font instead of shrinking or wrapping to
            // fit.
            axisY.IsLabelAutoFit = false;
            axisY.LabelStyle.ForeColor = _labelColor;
            axisY.LabelStyle.Format = labelStyleFormat;
            axisY.ScrollBar.ButtonColor = Color.DarkGray;
            axisY.ScrollBar.BackColor = Color.Gray;
            axisY.ScaleView.Zoomable = true;
            axisY.ScrollBar.Enabled = true;

            chartArea.CursorX.IsUserSelectionEnabled = true;
            chartArea.CursorY.IsUserSelectionEnabled = true;

            // The step is a quarter of the resolution; for example, 0.001 gives 0.00025, so
            // selections and small scrolls move in quarter-resolution steps. The same step is used
            // for the X cursor even though it comes from the Y resolution.
            double cursorInterval = resolutionYAxis / 4;

            axisY.ScaleView.SmallScrollMinSize = cursorInterval;
            axisY.ScaleView.SmallScrollSize = cursorInterval;
            chartArea.CursorY.Interval = cursorInterval;
            chartArea.CursorX.Interval = cursorInterval;
        }

        /// <summary>
        /// Creates one series bound to the given area and adds it to the chart. Its name joins the
        /// channel, the area name and the type constant, for example "Channel 2" + area name +
        /// type, and must be unique among the chart's series. The chart type index selects a plain
        /// line for 0, a line with per-channel markers for 1 and points for anything else.
        /// </summary>
        private void InitSeries(uint channelIndex, Chart chart, int chartTypeIndex, ChartValueType chartXValueType, ChartValueType chartYValueType, ChartArea chartArea, string type)
        {
            var series = new Series
            {
                Name = "Channel " + channelIndex.ToString() + chartArea.Name.ToString() + type
            };
            series.ChartArea = chartArea.Name;
            if (chartTypeIndex == 0)
            {
                series.ChartType = SeriesChartType.Line;
            }
            else if (chartTypeIndex == 1)
            {
                series.ChartType = SeriesChartType.Line;
                // Marker styles cycle per channel through the modulo, so channels beyond the array
                // length reuse earlier styles.
                series.MarkerStyle = AdqCommon.MarkerStyles[channelIndex % AdqCommon.MarkerStyles.Length];
            }
            else
            {
                series.ChartType = SeriesChartType.Point;
            }

            // The default colour also cycles per channel; a caller may overwrite it afterwards, as
            // the overlaid dBu view does.
            series.Color = AdqCommon.ChannelColors[channelIndex % AdqCommon.ChannelColors.Length];

            series.YValueType = chartYValueType;
            series.XValueType = chartXValueType;
            // With indexing off, points are placed at their actual X values rather than evenly by
            // insertion order.
            series.IsXValueIndexed = false;
            chart.Series.Add(series);
        }

        /// <summary>
        /// Fills one X-axis label per frame, starting at time 0 and stepping by the delta read from
        /// the combo. The array is reused when its length already matches and is replaced
        /// otherwise, which the ref parameter passes back to the caller. Zero frames yields an
        /// empty array.
        /// </summary>
        private void GenerateTimeAxisLabels(ComboBox coBoxXAxisLabels, uint numberOfFrames, ref string[] _xAxisLabels)
        {
            if (_xAxisLabels == null || _xAxisLabels.Length != numberOfFrames)
            {
                _xAxisLabels = new string[numberOfFrames];
            }

            double time = 0;
            // The delta depends on the combo selection, for example a time step or a frame step.
            double xAxisLabelDelta = GetXValueDelta(coBoxXAxisLabels);

            for (int i = 0; i < numberOfFrames; i++)
            {
                _xAxisLabels[i] = GetXAsixLabel(coBoxXAxisLabels, time);

                // Time is accumulated by repeated addition; with a delta of 0.5 and 4 frames, the
                // labels are made from 0, 0.5, 1.0 and 1.5.
                time = time + xAxisLabelDelta;
            }
        }
    }
}
