/*
 * Drives a live acquisition window for analog input modules. On load it locates the modules and
 * fills the module list. Selecting a module rebinds its events and fills the channel, range and
 * trigger controls. Start copies the list-view ranges and the trigger checkboxes into the module,
 * builds axis labels and chart series, then starts acquisition. Module property events are
 * marshalled to the UI thread with BeginInvoke, and two timers pace a request/response handshake,
 * so the chart and the frame counters refresh only after the form sets RequestFramesToDisplay or
 * RequestUpdateNumberOfFrames again. For one model, each counter update also tracks, and with
 * autorange switches, the two channel ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadContinuous.CYNOTEC;
using AIReadContinuous.Utility;
using System.Linq;

namespace AIReadContinuous
{
    public partial class FormMain : Form
    {
        private Color gridLineColor = Color.DarkSlateGray;
        private Color labelColor = Color.LightSkyBlue;

        /// <summary>
        /// Column index of the range text in each channel list-view row; column 0 holds the channel
        /// name.
        /// </summary>
        private const int _rangeSubItemIndex=1;
        /// <summary>
        /// These chart-type and x-axis indices must match the item order of coBoxChartType ("Line",
        /// "Line + Markers", "Point") and coBoxXAxisLabels ("Time", "Value index") set in the
        /// designer.
        /// </summary>
        private const int _idxChartTypeLine = 0;
        private const int _idxChartTypeLineAndMarkers = 1;
        private const int _idxXAxisLabelsTime = 0;
        private const int _bit0Mask=1;
        private const int _bit1Mask=2;
        
        private const int          _defaultHysteresisCurrentmA = 10;

        /// <summary>
        /// Button captions are picked by range index alone: index 0 gets the first text and any
        /// other index gets the second, whatever the module's own range text says.
        /// </summary>
        private const string _BTN_TEXT_50A = ": 50 A";
        private const string _BTN_TEXT_25mA = ": 25 mA";
        /// <summary>
        /// Threshold compared with ValueRangeDown: a channel in range 0 with a value below it
        /// counts toward an automatic switch, or lights its toggle button when autorange is off.
        /// </summary>
        private const double _mABorder = 20d;

        private readonly List<AnalogInputModule> _aiModules = new List<AnalogInputModule>();
        /// <summary>
        /// Starts at -1, so the first real selection never matches it and is always processed.
        /// </summary>
        private int _selectedModuleItemIndex = -1;
        /// <summary>
        /// A single in-place editor shared by all rows; it is shown over the clicked range cell and
        /// hidden again once the choice is committed.
        /// </summary>
        private readonly ComboBox _coBoxRanges = new ComboBox();
        /// <summary>
        /// Unit appended to tooltip values; taken from the module's default range when a module is
        /// selected.
        /// </summary>
        private string _selectedUnitSymbol;
        private ModuleLocator _moduleLocator;
        private const string _fmtStringPhysValues = "{0:0.000000}";
        private const string _txtInfinite = "Infinite";
        private const string _txtStartingAcquisition = "Starting acquisition...";
        private const string _txtWaitingForStartTrigger = "Waiting for start trigger...";
        private const string _txtStartTriggerEventOccured = "Start trigger event occurred.";
        private const string _txtAcquisitionStarted = "Acquisition started.";
        private const string _txtErrorOccurred = "Error occurred.";
        private const string _txtReady = "Ready";
        /// <summary>
        /// Last folder used to save a chart image, so the next save dialog opens there.
        /// </summary>
        private string _imgInitialDirectory = String.Empty;

        private AnalogInputModule _selectedAiModule;
        /// <summary>
        /// Set once the form is really closing; event handlers check it so late module events do
        /// not touch controls.
        /// </summary>
        private bool _isAppClosing;
        /// <summary>
        /// Hit-test result from the last mouse-down on the channel list; the mouse-up and the range
        /// editor's commit both use it to find the row being edited.
        /// </summary>
        private ListViewHitTestInfo _hitinfoChannelList;
        /// <summary>
        /// Reused label array, one per displayed frame, indexed by point index in
        /// DisplayChartValues.
        /// </summary>
        private string[] _xAxisLabels;

        /// <summary>
        /// Delegates are created once in FormMain_Load and reused for every BeginInvoke, so no new
        /// delegate is allocated per module event.
        /// </summary>
        private DisplayChartValuesDelegate _updateChartDelegate;
        private UpdatePropertyDelegate _updatePropertyDelegate;

        private delegate void DisplayChartValuesDelegate();
        private delegate void UpdatePropertyDelegate(AdqCommon.PropertyType changedProperty);

        /// <summary>
        /// Last range index this form knows for channels 0 and 1; UpdateNumberOfFrames compares
        /// hardware values against it to detect a range change made outside the form.
        /// </summary>
        uint[] actRangeIndex = new uint[2]; // range index with ch. index

        public FormMain()
        {
            InitializeComponent();
            // Sets up the in-place range editor and default selections before Load runs; index 0
            // makes the chart type "Line" and the x-axis labels "Time".
            lvChannelList.SetDoubleBuffered();
            InitRangeComboBox();
            coBoxChartType.SelectedIndex = 0;
            coBoxXAxisLabels.SelectedIndex = 0;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // The UI stays disabled until a module is selected; SelectFirstComboboxItem fires
            // CoBoxModules_SelectedIndexChanged, which enables it again.
            DisableComboBoxMouseWheel();
            EnableUI(false);
            InitChart();
            _updateChartDelegate = UpdateChartGraphic;
            _updatePropertyDelegate = UpdateProperty;

            try
            {
                // The locator fills _aiModules. A missing native driver library shows up here as
                // DllNotFoundException, which leaves the form disabled and switches to the Info
                // tab.
                _moduleLocator = new ModuleLocator(_aiModules, OnModuleInfoTextChanged);
                _moduleLocator.FindModules();
                FillModuleCombobox();
                SelectFirstComboboxItem(coBoxModules);
                AddInfoTextLine("Number of analog input modules found: " + _aiModules.Count);
            }
            catch (DllNotFoundException ex)
            {
                AddInfoTextLine("The device driver is not properly installed." + Environment.NewLine + ex.Message);
                tabControlMain.SelectedTab = tpInfo;
                return;
            }
        }

        private void FillModuleCombobox()
        {
            coBoxModules.Items.Clear();
            foreach (var module in _aiModules)
            {
                coBoxModules.Items.Add(module.ModuleName);
            }
        }

        private void DisableComboBoxMouseWheel()
        {
            // Only the module combo is blocked, because a wheel turn over it would silently switch
            // to another module.
            coBoxModules.MouseWheel += ComboBox_MouseWheel;
        }

        private void ComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true; // Disable mouse wheel function
        }


        private void InitChart()
        {
            chart1.BackColor = Color.Black;
            chart1.ChartAreas[0].BackColor = Color.Black;
        }

        private void UpdateChart(AnalogInputModule aiModule)
        {
            // The tooltip handler is detached while acquisition runs and attached again in
            // AcquisitionEnded through EnableChartTooltipFunction.
            chart1.GetToolTipText -= Chart_GetToolTipText; // Remove the function
            // Series, legends and areas are all rebuilt on each start, so chart type, x-axis mode
            // and the channel set take effect fresh.
            chart1.Series.Clear();
            chart1.Legends.Clear();
            chart1.ChartAreas.Clear();

            var chartArea = new ChartArea();
            chart1.ChartAreas.Add(chartArea);
            // The y-axis title uses the unit of the first channel setting only, so it reads
            // correctly only while all checked channels share one unit.
            InitChartTitles(chartArea, aiModule.ModuleName, aiModule.ChannelSettings[0].Range.UnitName);
            InitChartArea(chartArea, aiModule.MinResolution);
            InitLegend(chart1, chartArea, chkBoxShowLegend.Checked);

            // One series is created per channel setting, in the order of ChannelSettings;
            // DisplayChartValues relies on series position equalling the channel's position within
            // a frame.
            foreach (var channelSetting in aiModule.ChannelSettings)
            {
                ChartValueType xValueType = GetChartXValueType(coBoxXAxisLabels.SelectedIndex);
                InitSeries(channelSetting.ChannelIndex, chart1,
                    coBoxChartType.SelectedIndex, xValueType);
            }
        }

        private void InitChartTitles(ChartArea chartArea, string chartTitle, string yAxisTitle)
        {
            // Suspending updates lets the three titles be added without a redraw after each one.
            chart1.Titles.SuspendUpdates();
            chart1.Titles.Clear();

            var title = new Title();
            chart1.Titles.Add(title);
            InitChartTitle(title, chartArea, chartTitle);

            title = new Title();
            chart1.Titles.Add(title);
            InitYAxisTitle(title, chartArea, yAxisTitle);

            title = new Title();
            chart1.Titles.Add(title);
            var xTitle = GetXAxisTitle();
            InitXAxisTitle(title, chartArea, xTitle);

            chart1.Titles.ResumeUpdates();
        }

        private void InitChartTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Top;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = labelColor;
            // With Auto off, the position values are percentages of the chart: this title takes
            // the top 5% strip and spans X 3..97%.
            title.Position.Auto = false;
            title.Position.X = 3;
            title.Position.Y = 0;
            title.Position.Width = 94;
            title.Position.Height = 5;
        }

        private void InitYAxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            // The y-axis title is a 5%-wide strip on the left, rotated so it reads bottom to top.
            title.Position.X = 0.5f;
            title.Position.Y = 0;
            title.Position.Width = 5;
            title.Position.Height = 95;
            title.Alignment = ContentAlignment.TopCenter;
            title.Docking = Docking.Left;
            title.IsDockedInsideChartArea = false;
            title.TextOrientation = TextOrientation.Rotated270;
            title.ForeColor = labelColor;
        }

        private void InitXAxisTitle(Title title, ChartArea chartArea, string titleText)
        {
            title.DockedToChartArea = chartArea.Name;
            title.Text = titleText;
            title.Position.Auto = false;
            title.Position.X = 3;
            // The x-axis title takes the bottom 5% strip, from Y 95% to 100%.
            title.Position.Y = 95;
            title.Position.Width = 94;
            title.Position.Height = 5;
            title.Alignment = ContentAlignment.BottomCenter;
            title.Docking = Docking.Bottom;
            title.IsDockedInsideChartArea = false;
            title.ForeColor = labelColor;
        }

        private void InitChartArea(ChartArea chartArea, double resolutionYAxis)
        {
            chartArea.BackColor = Color.Black;

            chartArea.AxisX.MajorGrid.LineColor = gridLineColor;
            chartArea.AxisX.MajorTickMark.LineColor = gridLineColor;
            chartArea.AxisX.MinorGrid.LineColor = gridLineColor;
            chartArea.AxisX.MinorTickMark.LineColor = gridLineColor;
            chartArea.AxisX.LineColor = gridLineColor;
            chartArea.AxisX.LineWidth = 1;
            chartArea.AxisX.LabelStyle.ForeColor = labelColor;
            chartArea.AxisX.ScrollBar.ButtonColor = Color.DarkGray;
            chartArea.AxisX.ScrollBar.BackColor = Color.Gray;

            chartArea.CursorX.IsUserSelectionEnabled = true;

            chartArea.AxisY.MajorGrid.LineColor = gridLineColor;
            chartArea.AxisY.MajorTickMark.LineColor = gridLineColor;
            chartArea.AxisY.MinorGrid.LineColor = gridLineColor;
            chartArea.AxisY.MinorTickMark.LineColor = gridLineColor;
            chartArea.AxisY.LineColor = gridLineColor;
            chartArea.AxisY.LineWidth = 1;
            chartArea.AxisY.IsLabelAutoFit = false;
            chartArea.AxisY.LabelStyle.ForeColor = labelColor;
            chartArea.AxisY.LabelStyle.Format = _fmtStringPhysValues;
            chartArea.AxisY.ScrollBar.ButtonColor = Color.DarkGray;     
            chartArea.AxisY.ScrollBar.BackColor = Color.Gray;

            // The y scroll step and the cursor snap are a quarter of the module's minimum
            // resolution; for example a resolution of 0.0004 gives steps of 0.0001.
            double minimumScrollSize = resolutionYAxis / 4.0;
            chartArea.AxisY.ScaleView.SmallScrollMinSize = minimumScrollSize;
            chartArea.AxisY.ScaleView.SmallScrollSize = minimumScrollSize;
            
            chartArea.CursorY.Interval = minimumScrollSize;
            chartArea.CursorY.IsUserSelectionEnabled = true;
        }

        private void InitSeries(uint channelIndex, Chart chart,
            int chartTypeIndex, ChartValueType chartXValueType)
        {
            // The series name carries the hardware channel number, not the position in the frame,
            // so the legend shows the real channel.
            var series = new Series()
            {
                Name = "Channel " + channelIndex
            };

            if (chartTypeIndex == _idxChartTypeLine)
            {
                series.ChartType = SeriesChartType.Line;
            }
            else if (chartTypeIndex == _idxChartTypeLineAndMarkers)
            {
                series.ChartType = SeriesChartType.Line;
                // Markers and colours are picked by channel index modulo the table length, so
                // channels beyond the table size reuse entries.
                series.MarkerStyle = AdqCommon.MarkerStyles[channelIndex % AdqCommon.MarkerStyles.Length];
            }
            else
            {
                series.ChartType = SeriesChartType.Point;
            }

            // Uses the same colour table as the list-view row text in FillChannels, so each curve
            // matches its row.
            series.Color = AdqCommon.ChannelColors[channelIndex % AdqCommon.ChannelColors.Length];
            series.YValueType = ChartValueType.Double;
            series.XValueType = chartXValueType;
            // X values are the plain point index set in DisplayChartValues; the time or index text
            // comes from AxisLabel.
            series.IsXValueIndexed = false;
            chart.Series.Add(series);
        }

        private void InitLegend(Chart chart, ChartArea chartArea, bool isEnabled)
        {
            var series = new Legend("Legend1")
            {
                ForeColor = Color.Gray,
                BackColor = Color.Transparent,
                DockedToChartArea = chartArea.Name,
                Enabled = isEnabled
            };
            chart.Legends.Add(series);
        }

        private ChartValueType GetChartXValueType(int selectedIndex)
        {
            // Time mode shows text labels, so x values are typed as strings; index mode uses
            // integer indices.
            return (selectedIndex == _idxXAxisLabelsTime) ? ChartValueType.String : ChartValueType.UInt32;
        }

        private string GetXAxisTitle()
        {
            return (coBoxXAxisLabels.SelectedIndex == _idxXAxisLabelsTime) ? "Time" : "Value index";
        }

        private void AddInfoTextLine(string text)
        {
            // The timestamp has seven fractional second digits, so closely spaced module messages
            // keep their order visibly.
            textBoxInfo.AppendText(String.Format("[{0}] {1}" + Environment.NewLine,
                DateTime.Now.ToString("HH:mm:ss.fffffff"), text));
        }

        private void OnModuleInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            if (_isAppClosing) return;
            AddInfoTextLine(e.InfoText);
        }

        private void OnModulePropertyChanged(object sender, ModulePropertyChangedEventArgs e)
        {
            if (_isAppClosing) return;

            // Display-buffer events redraw the chart; every other property goes through
            // UpdateProperty. BeginInvoke queues both on the form's UI thread and returns without
            // waiting.
            if (e.ChangedProperty == AdqCommon.PropertyType.DisplayBuffer)
            {
                BeginInvoke(_updateChartDelegate);
            }
            else
            {
                BeginInvoke(_updatePropertyDelegate, e.ChangedProperty);
            }
        }

        private void UpdateProperty(AdqCommon.PropertyType changedProperty)
        {
            // Maps each property notification to its UI update; notifications of any other type
            // are ignored.
            if (changedProperty == AdqCommon.PropertyType.UpdateNumberOfFrames)
            {
                UpdateNumberOfFrames();
            }
            else if (changedProperty == AdqCommon.PropertyType.ActualSampleFrequency)
            {
                UpdateActualSampleFrequency();
            }
            else if (changedProperty == AdqCommon.PropertyType.DisplayBufferLength)
            {
                UpdateNumberOfFramesToDisplay();
            }
            else if (changedProperty == AdqCommon.PropertyType.AcquisitionStarting)
            {
                UpdateAcquisitionStarting();
            }
            else if (changedProperty == AdqCommon.PropertyType.AcquisitionStarted)
            {
                UpdateAcquisitionStarted();
            }
            else if (changedProperty == AdqCommon.PropertyType.AcquisitionEnded)
            {
                AcquisitionEnded();
            }
            else if (changedProperty == AdqCommon.PropertyType.WaitingForStartTrigger)
            {
                UpdateWaitingForStartTrigger();
            }
            else if (changedProperty == AdqCommon.PropertyType.StartTriggerEventOccured)
            {
                UpdateStartTriggerEventOccured();
            }
            else if (changedProperty == AdqCommon.PropertyType.AcquisitionErrorOccurred)
            {
                UpdateAcquisitionErrorOccured();
            }
        }

        private bool _adq412InUse
        {
            get { 
                // True only for a selected module whose model name equals the special-cased model;
                // that model gets the two-range toggle buttons and autorange.
                return (_selectedAiModule!=null) ? _selectedAiModule.ModelName.Equals("ADQ-412") : false; 
            }
        }

        private void UpdateNumberOfFrames()
        {
            // "N0" formats with thousands separators and no decimals; for example 1234567 shows as
            // "1,234,567" under an English culture.
            textBoxFramesAcquired.Text = _selectedAiModule.TotalFramesAcquired.ToString("N0");
            textBoxFramesDisplayed.Text = _selectedAiModule.TotalFramesDisplayed.ToString("N0");
            textBoxFramesSkipped.Text = _selectedAiModule.TotalFramesSkipped.ToString("N0");
            // Arms the progress timer; its tick requests the next counter update, so counters
            // refresh about every 500 ms, not for every frame.
            progressUpdateTimer.Start();

            // ADQ-412, or adapt to other devices
            if (_adq412InUse)
            {
                uint val0, val1;
                // Reads the live hardware range for channels 0 and 1; a value differing from
                // actRangeIndex means the range changed without this form (for example in
                // hardware), so the button text, cache, list view and module channel list are
                // brought into line.
                _selectedAiModule.GetRange(0, out val0);
                _selectedAiModule.GetRange(1, out val1);
                if (val0 != actRangeIndex[0])
                {
                    btnToggleRangeCh0.Text = (val0 == 0) ? $"ch0 {_BTN_TEXT_50A}" : $"ch0 {_BTN_TEXT_25mA}";
                    actRangeIndex[0] = val0;
                    listViewWithComboBoxSelectRange(lvChannelList, 0, _selectedAiModule.Ranges[(int) val0]);
                    UpdateChannelSettings();
                }
                if (val1 != actRangeIndex[1])
                {
                    btnToggleRangeCh1.Text = (val1 == 0) ? $"ch1 {_BTN_TEXT_50A}" : $"ch1 {_BTN_TEXT_25mA}";
                    actRangeIndex[1] = val1;
                    listViewWithComboBoxSelectRange(lvChannelList, 1, _selectedAiModule.Ranges[(int) val1]);
                    UpdateChannelSettings();
                }
                // Autorange counts only while a channel is in range 0 (shown as 50 A). Each update
                // where ValueRangeDown is below _mABorder adds one to the module-held counter;
                // channel 0 switches at 2 counts and channel 1 at 5. Example: channel 0 reads 12
                // on two updates, so the counter goes 1 then 2, toggleRange moves it to range 1
                // and the counter resets to 0.
                if(_selectedAiModule.AutoRange)
                { 
                    if(val0 == 0)
                    {
                        //50A range
                        if(_selectedAiModule.ValueRangeDown[0] < _mABorder)
                        {
                            _selectedAiModule.WaitAfterHardwareRangeUp[0]++;
                        }
                        //Switch to 25mA range after some time with small input values
                        if(_selectedAiModule.WaitAfterHardwareRangeUp[0] >= 2)
                        {
                            toggleRange(_selectedAiModule, 0, btnToggleRangeCh0);
                            _selectedAiModule.WaitAfterHardwareRangeUp[0] = 0;
                        }
                    }
                    if(val1 == 0)
                    {
                        //50A range
                        if(_selectedAiModule.ValueRangeDown[1] < _mABorder)
                        {
                            _selectedAiModule.WaitAfterHardwareRangeUp[1]++;
                        }
                        //Switch to 25mA range after some time with small input values
                        if(_selectedAiModule.WaitAfterHardwareRangeUp[1] >= 5)
                        {
                            toggleRange(_selectedAiModule, 1, btnToggleRangeCh1);                   
                            _selectedAiModule.WaitAfterHardwareRangeUp[1] = 0;
                        }
                    }     
                }
                else // autorange off - highlight button if the lower range could be used
                {                    
                    // With autorange off, a button turns light green when its channel is in range
                    // 0 and its value is below the border, hinting that the other range could be
                    // used.
                    btnToggleRangeCh0.BackColor = (val0==0 && _selectedAiModule.ValueRangeDown[0] < _mABorder )? Color.LightGreen : SystemColors.Control;
                    btnToggleRangeCh1.BackColor = (val1==0 && _selectedAiModule.ValueRangeDown[1] < _mABorder )? Color.LightGreen : SystemColors.Control;
                }

                // Shows channel 1's ValueRangeDown in tbAverageValue, which the designer creates
                // hidden.
                tbAverageValue.Text = _selectedAiModule.ValueRangeDown[1].ToString();
            }
        }

        private void UpdateActualSampleFrequency()
        {
            textBoxActualFrequency.Text = AdqCommon.FormatFrequency(_selectedAiModule.ActualSampleFrequency);
        }

        private void UpdateNumberOfFramesToDisplay()
        {
            textBoxFramesToDisplay.Text = _selectedAiModule.DisplayBufferNumberOfFrames.ToString();
        }

        private void UpdateAcquisitionStarting()
        {
            AddInfoTextLine(_txtStartingAcquisition);
            lblAcquisitionStatus.BackColor = Color.LimeGreen;
            lblAcquisitionStatus.Text = _txtStartingAcquisition;
        }

        private void UpdateAcquisitionStarted()
        {
            AddInfoTextLine(_txtAcquisitionStarted);
            lblAcquisitionStatus.BackColor = Color.Lime;
            lblAcquisitionStatus.Text = _txtAcquisitionStarted;
        }

        private void UpdateWaitingForStartTrigger()
        {
            AddInfoTextLine(_txtWaitingForStartTrigger);
            lblAcquisitionStatus.BackColor = Color.Gold;
            lblAcquisitionStatus.Text = _txtWaitingForStartTrigger;
        }

        private void UpdateStartTriggerEventOccured()
        {
            AddInfoTextLine("Start trigger event occurred. Acquisition started.");
            lblAcquisitionStatus.BackColor = Color.LightGreen;
            lblAcquisitionStatus.Text = _txtStartTriggerEventOccured + Environment.NewLine + _txtAcquisitionStarted;
        }

        private void UpdateAcquisitionErrorOccured()
        {
            lblAcquisitionStatus.BackColor = Color.OrangeRed;
            lblAcquisitionStatus.Text = _txtErrorOccurred;
        }

        private void ProgressUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Re-arms the counter request only after the module has cleared
            // RequestUpdateNumberOfFrames, so a request is never stacked on one still pending; the
            // timer then waits for the next UpdateNumberOfFrames to start it again.
            if (!_selectedAiModule.RequestUpdateNumberOfFrames)
            {
                progressUpdateTimer.Stop();
                _selectedAiModule.RequestUpdateNumberOfFrames = true;
            }
        }

        private void GenerateAxisLabels(uint numberOfFrames)
        {
            // The array is reallocated only when the frame count changes; otherwise labels are
            // overwritten in place.
            if (_xAxisLabels == null || _xAxisLabels.Length != numberOfFrames)
            {
                _xAxisLabels = new string[numberOfFrames];
            }

            double timeValue = 0;
            double timeDelta = GetXValueDelta();

            // Time mode adds SampleTime per frame, so with SampleTime 0.001 the labels are
            // FormatSampleTime of 0, 0.001, 0.002 and so on; index mode adds 1 and prints "0",
            // "1", "2". The value is accumulated by addition, not computed as i * delta.
            if (coBoxXAxisLabels.SelectedIndex == _idxXAxisLabelsTime)
            {
                for (int i = 0; i < numberOfFrames; i++)
                {
                    _xAxisLabels[i] = AdqCommon.FormatSampleTime(timeValue);
                    timeValue += timeDelta;
                }
            }
            else
            {
                for (int i = 0; i < numberOfFrames; i++)
                {
                    _xAxisLabels[i] = ((int)timeValue).ToString();
                    timeValue += timeDelta;
                }
            }
        }

        private double GetXValueDelta()
        {
            // Step between labels: the module's sample time in time mode, else 1 per frame.
            return (coBoxXAxisLabels.SelectedIndex == _idxXAxisLabelsTime) ? _selectedAiModule.SampleTime	: 1;
        }

        private void UpdateChartGraphic()
        {
            // Every series is emptied before the new buffer is drawn, so the chart always shows
            // exactly one display buffer.
            chart1.SuspendLayout();
            for (int i = 0; i < chart1.Series.Count; i++)
            {
                RemovePoints(chart1.Series[i]);
            }
            chart1.ResumeLayout();
            DisplayChartValues();
        }

 
        private void RemovePoints(Series series)
        {
            // Points are removed from the last index backwards, then Clear runs on the empty
            // collection.
            while (series.Points.Count > 0)
            {
                series.Points.RemoveAt(series.Points.Count - 1);
            }
            series.Points.Clear();
        }

        private void DisplayChartValues()
        {
            // The display buffer is frame-interleaved: sample k of frame-position c sits at c + k
            // * frameLength. With frameLength 2 and a buffer length of 6, position 0 gets samples
            // 0, 2, 4 and position 1 gets 1, 3, 5, each as points 0..2.
            uint frameLength = _selectedAiModule.FrameLength;
            uint displayBufferLength = _selectedAiModule.DisplayBufferLength;
            double[] displayBuffer = _selectedAiModule.DisplayBuffer;

            chart1.SuspendLayout();

            for (uint channelIndex = 0; channelIndex < frameLength; channelIndex++)
            {
                Series series = chart1.Series[(int)channelIndex];
                uint sampleIndex = channelIndex;
                int pointIndex = 0;
                while (sampleIndex < displayBufferLength)
                {
                    double y = displayBuffer[sampleIndex];
                    var dataPoint = new DataPoint(pointIndex, y);
                    // Needs _xAxisLabels to hold at least displayBufferLength / frameLength
                    // entries; it is sized from DisplayBufferNumberOfFrames at start.
                    dataPoint.AxisLabel = _xAxisLabels[pointIndex];
                    series.Points.Add(dataPoint);
                    sampleIndex += frameLength;
                    pointIndex++;
                }
            }
            // Rescales the axes to the new values before layout resumes.
            chart1.ChartAreas[0].RecalculateAxesScale();
            chart1.ResumeLayout();

            // After drawing, the graphic timer waits 250 ms before asking for the next buffer, so
            // redraws never queue faster than the UI can paint them.
            graphicUpdateTimer.Start();

        }

        private void GraphicUpdateTimer_Tick(object sender, EventArgs e)
        {
            graphicUpdateTimer.Stop();
            // One-shot: the timer stops itself and signals the module that the form is ready for
            // another display buffer.
            _selectedAiModule.RequestFramesToDisplay = true;
        }

        private void SelectFirstComboboxItem(ComboBox coBox)
        {
            if (coBox.Items.Count > 0)
            {
                coBox.SelectedIndex = 0;
            }
        }

        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reselecting the same entry does nothing, so the current module's resources and
            // events stay untouched.
            if (coBoxModules.SelectedIndex == _selectedModuleItemIndex) return;

            _selectedModuleItemIndex = coBoxModules.SelectedIndex;
            ClearDisplayedValues();

            chart1.Titles.Clear();
            btnStartStop.Enabled = (coBoxModules.SelectedIndex >= 0);

            // Events from the previous module are detached and its resources released before
            // switching, so it cannot update the form afterwards.
            if (_selectedAiModule != null)
            {
                _selectedAiModule.ModuleInfoTextChanged -= OnModuleInfoTextChanged;
                _selectedAiModule.ModulePropertyChanged -= OnModulePropertyChanged;
                _selectedAiModule.ClearModuleResources();
            }

            if (coBoxModules.SelectedIndex < 0)
            {
                _selectedAiModule = null;
                textBoxSampleFrequency.Text = String.Empty;
                textBoxDisplaySeconds.Text = String.Empty;
                _selectedUnitSymbol = String.Empty;
            }
            else
            {
                _selectedAiModule = _aiModules[coBoxModules.SelectedIndex];
                _selectedAiModule.ModuleInfoTextChanged += OnModuleInfoTextChanged;
                _selectedAiModule.ModulePropertyChanged += OnModulePropertyChanged;

                // Setting these texts raises their TextChanged handlers, which write the parsed
                // value back into the now-selected module. With "0.###" a desired frequency of
                // 1000.12345 shows as "1000.123", and that rounded value is what the module gets
                // back.
                SetStopAfterFramesText(_selectedAiModule.StopAfterFrames);

                textBoxSampleFrequency.Text = String.Format("{0:0.###}", _selectedAiModule.DesiredSampleFrequency);
                textBoxDisplaySeconds.Text = String.Format("{0:0.###}", _selectedAiModule.DisplaySeconds);

                _selectedUnitSymbol = _selectedAiModule.DefaultRange.UnitSymbol;
                // special case for ADQ-412 // set range
                if (_selectedAiModule.ModelName.Equals("ADQ-412"))
                {
                    _selectedAiModule.SetRange(0, 0);// Current range 50 A
                    _selectedAiModule.SetRange(1, 1);// Current range 25 mA
                }
            }

            // EnableUI reads _selectedAiModule, so it must run after the new module is assigned.
            EnableUI(coBoxModules.SelectedIndex >= 0);
            textBoxActualFrequency.Text = String.Empty;
            textBoxFramesToDisplay.Text = String.Empty;

            FillChannelsAndRanges(_selectedAiModule);
            EnableHardwareTriggerSettings(_selectedAiModule);
        }

        private void FillChannelsAndRanges(AnalogInputModule aiModule)
        {
            // FillChannels checks rows, which raises ItemChecked and sets the module's
            // FrameLength, so ranges are filled first and the module is already assigned.
            FillRanges(aiModule);
            FillChannels(aiModule);
            UpdateRangesToolstripMenuItems(aiModule);
        }

        private void FillChannels(AnalogInputModule aiModule)
        {
            lvChannelList.Items.Clear();
            if (aiModule == null) return;

            for (uint i = 0; i < aiModule.NumberOfChannels; i++)
            {
                // The item Name "Channel i" is what listViewWithComboBoxSelectRange looks up; the
                // Tag holds the AnalogRange that UpdateChannelSettings later reads.
                var listViewItem = lvChannelList.Items.Add("Channel " + i);
                listViewItem.Name = "Channel " + i;
                listViewItem.SubItems.Add(aiModule.DefaultRange.RangeText);
                listViewItem.Tag = aiModule.DefaultRange;
                listViewItem.BackColor = Color.Black;
                listViewItem.ForeColor = AdqCommon.ChannelColors[i % AdqCommon.ChannelColors.Length];
            }
            // Channels 0 and 1 start checked; with 8 channels this leaves FrameLength at 2, with 1
            // channel at 1.
            CheckFirstChannels(2);
        }

        private void CheckFirstChannels(int count)
        {
            for (int i = 0; i < lvChannelList.Items.Count; i++)
            {
                lvChannelList.Items[i].Checked = (i < count);
            }
        }

        private void FillRanges(AnalogInputModule aiModule)
        {
            _coBoxRanges.Items.Clear();
            if (aiModule == null) return;

            foreach (var analogRange in aiModule.Ranges)
            {
                // Items follow the order of Ranges; LvChannelList_MouseUp selects by RangeIndex,
                // which needs each range's RangeIndex to equal its position in this list.
                _coBoxRanges.Items.Add(new RangeComboBoxItem(analogRange));
            }
            SelectFirstComboboxItem(_coBoxRanges);
        }

        private void UpdateRangesToolstripMenuItems(AnalogInputModule aiModule)
        {
            tsMnuItemSetRange.DropDownItems.Clear();

            // The range submenu gets one entry per range only when there are at least two;
            // otherwise it shows a single disabled placeholder.
            if (aiModule != null && aiModule.NumberOfRanges > 1)
            {
                foreach (var range in aiModule.Ranges)
                {
                    var menuItem = new ToolStripMenuItem(range.RangeText, null, TsMnuItemSetRange_Click)
                    {
                        Tag = range
                    };
                    tsMnuItemSetRange.DropDownItems.Add(menuItem);
                }
            }
            else
            {
                var menuItem = new ToolStripMenuItem("No selection available")
                {
                    Enabled = false
                };
                tsMnuItemSetRange.DropDownItems.Add(menuItem);
            }
        }

        private void TsMnuItemSetRange_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem menuItem)
            {
                var range = (AnalogRange)menuItem.Tag;
                // The menu item's Tag carries the AnalogRange chosen in
                // UpdateRangesToolstripMenuItems.
                SetChannelsToRange(range);
            }
        }

        private void SetChannelsToRange(AnalogRange range)
        {
            // Applies to every row, checked or not; the module only receives the ranges at the
            // next start or range toggle through UpdateChannelSettings.
            foreach (ListViewItem listViewItem in lvChannelList.Items)
            {
                listViewItem.Tag = range;
                listViewItem.SubItems[_rangeSubItemIndex].Text = range.RangeText;
            }
        }

        private void LvChannelList_MouseDown(object sender, MouseEventArgs e)
        {
            _hitinfoChannelList = lvChannelList.HitTest(e.X, e.Y);
        }

        private void LvChannelList_MouseUp(object sender, MouseEventArgs e)
        {
            // The editor opens only for a left click with a module selected, not acquiring, and
            // offering more than one range.
            if (e.Button != MouseButtons.Left) return;
            if (_selectedAiModule == null) return;
            if (_selectedAiModule.ModuleIsBusy) return;
            if (_selectedAiModule.Ranges.Count <= 1) return;
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null) return;
            var hitInfoMouseUp = lvChannelList.HitTest(e.X, e.Y);
            // The press and the release must both land on the same row's range cell, so a drag
            // across cells opens nothing.
            if (_hitinfoChannelList.Item == hitInfoMouseUp.Item && _hitinfoChannelList.Item.SubItems[1] == hitInfoMouseUp.SubItem)
            {
                var range = (AnalogRange)_hitinfoChannelList.Item.Tag;
                // SubItem.Bounds are list-view client coordinates, which match because the
                // editor's parent is the list view.
                _coBoxRanges.Bounds = hitInfoMouseUp.SubItem.Bounds;
                _coBoxRanges.SelectedIndex = (int)range.RangeIndex;
                _coBoxRanges.Visible = true;
                _coBoxRanges.BringToFront();
                _coBoxRanges.Focus();
            }
        }

        private void InitRangeComboBox()
        {
            _coBoxRanges.DropDownStyle = ComboBoxStyle.DropDownList;
            // Parenting to the list view makes the editor's Bounds relative to it and draws it
            // over the cells.
            _coBoxRanges.Parent = lvChannelList;
            _coBoxRanges.Visible = false;
            _coBoxRanges.DropDownClosed += CoBoxRanges_DropDownClosed;
            _coBoxRanges.Leave += CoBoxRanges_Leave;
            _coBoxRanges.KeyPress += CoBoxRanges_KeyPress;
        }

        private void CoBoxRanges_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter commits the choice; Escape resets the selection to the row's current range
            // before hiding, so any later commit writes back the unchanged range.
            if (e.KeyChar == '\r')
            {
                UpdateListViewItemChannelList();
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                var range = (AnalogRange)_hitinfoChannelList.Item.Tag;
                _coBoxRanges.SelectedIndex = (int)range.RangeIndex;
                _coBoxRanges.Visible = false;
            }
        }

        private void CoBoxRanges_DropDownClosed(object sender, EventArgs e)
        {
            // Closing the drop-down and losing focus both commit, so a choice is applied whether
            // picked from the list or left by clicking elsewhere.
            UpdateListViewItemChannelList();
        }

        private void CoBoxRanges_Leave(object sender, EventArgs e)
        {
            UpdateListViewItemChannelList();
        }

        private void UpdateListViewItemChannelList()
        {
            // Nothing is committed without a remembered range cell and a selected item.
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null || _coBoxRanges.SelectedItem == null) return;
            var range = (RangeComboBoxItem)_coBoxRanges.SelectedItem;
            // Only the row's Tag and text change here; the module sees the range at the next
            // UpdateChannelSettings.
            _hitinfoChannelList.Item.Tag = range.Range;
            _hitinfoChannelList.Item.SubItems[_rangeSubItemIndex].Text = range.ToString();
            _coBoxRanges.Visible = false;
            lvChannelList.Focus();
        }

        private void ContextMnuStripChanList_Opening(object sender, CancelEventArgs e)
        {
            // Hides the in-place range editor when the context menu opens.
            if (_coBoxRanges.Visible) _coBoxRanges.Visible = false;
        }

        private void EnableUI(bool enabled)
        {
            coBoxModules.Enabled = enabled;
            textBoxSampleFrequency.Enabled = enabled;
            textBoxDisplaySeconds.Enabled = enabled;
            coBoxStopAfterFrames.Enabled = enabled;
            coBoxChartType.Enabled = enabled;
            coBoxXAxisLabels.Enabled = enabled;
            btnReset.Enabled = enabled;
            tsMnuItemSelectAll.Enabled = enabled;
            tsMnuItemSelectNone.Enabled = enabled;
            tsMnuItemInvertSelection.Enabled = enabled;
            btnClear.Enabled = enabled;
            // The range-options group is enabled only for the special-cased model and only when
            // the UI is enabled; the toggle buttons follow the model alone and stay enabled during
            // acquisition.
            gbAdq412.Enabled = (_selectedAiModule==null || !_selectedAiModule.ModelName.Equals("ADQ-412")) ? false : enabled  ;
            btnToggleRangeCh0.Enabled = (_selectedAiModule!=null && _selectedAiModule.ModelName.Equals("ADQ-412")) ? true : false  ;
            btnToggleRangeCh1.Enabled = (_selectedAiModule!=null && _selectedAiModule.ModelName.Equals("ADQ-412")) ? true : false  ;
        }

        private void TextBoxSampleFrequency_TextChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;
            _selectedAiModule.DesiredSampleFrequency = ParseDoubleValue(textBoxSampleFrequency.Text);
        }

        private void TextBoxDisplaySeconds_TextChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;
            _selectedAiModule.DisplaySeconds = ParseDoubleValue(textBoxDisplaySeconds.Text);
        }

        private double ParseDoubleValue(string valueText)
        {
            // Unparsable, zero or negative text gives 0; for example "abc" and "-5" both give 0.
            // Parsing follows the current culture.
            return (double.TryParse(valueText, out double value) && (value > 0))
                ? value
                : 0;
        }

        private void SetStopAfterFramesText(ulong stopAfterFrames)
        {
            // 0 frames means no limit and is shown as "Infinite".
            coBoxStopAfterFrames.Text = (stopAfterFrames == 0) ? _txtInfinite : stopAfterFrames.ToString();
        }

        private void CoBoxStopAfterFrames_Leave(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;
            // The value reaches the module only when focus leaves the combo, not while typing.
            _selectedAiModule.StopAfterFrames = ParseStopAfterFrames(coBoxStopAfterFrames.Text);
        }

        private ulong ParseStopAfterFrames(string stopAfterFramesText)
        {
            if (stopAfterFramesText == _txtInfinite)
            {
                return 0;
            }

            // Text that is not "Infinite" and not an unsigned number, such as "12k", is rewritten
            // to "Infinite" and taken as 0.
            if (!ulong.TryParse(stopAfterFramesText, out ulong stopAfterFrames))
            {
                coBoxStopAfterFrames.Text = _txtInfinite;
                return 0;
            }
            return stopAfterFrames;
        }

        private void ChkBoxShowLegend_CheckedChanged(object sender, EventArgs e)
        {
            if (chart1.Legends.Count > 0)
            {
                chart1.Legends[0].Enabled = chkBoxShowLegend.Checked;
            }
        }

        private void LvChannelList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_selectedAiModule.ModuleIsBusy)
            {
                // While the module is busy the check change is undone, so the channel set cannot
                // change mid-acquisition.
                e.NewValue = e.CurrentValue;
            }
        }

        private void LvChannelList_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The number of checked channels becomes the frame length, one sample per channel per
            // frame.
            _selectedAiModule.FrameLength = (uint)lvChannelList.CheckedItems.Count;
            textBoxNumberOfSelectedChannels.Text = _selectedAiModule.FrameLength.ToString();
        }

        private void EnableHardwareTriggerSettings(AnalogInputModule aiModule)
        {
            textBoxTriggerDescription.Text = (aiModule != null) ? aiModule.TriggerDescription : String.Empty;
            bool supportsTriggers = (aiModule != null) && (aiModule.HardwareTrigger != null);

            chkBoxTriggerStartRisingEdge0.Enabled = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartSource & _bit0Mask)!=0;
            chkBoxTriggerStartRisingEdge1.Enabled = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartSource & _bit1Mask) !=0;
            chkBoxTriggerStartFallingEdge0.Enabled = chkBoxTriggerStartRisingEdge0.Enabled;
            chkBoxTriggerStartFallingEdge1.Enabled = chkBoxTriggerStartRisingEdge1.Enabled;
            
            chkBoxTriggerStopRisingEdge0.Enabled = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopSource & _bit0Mask)!=0;
            chkBoxTriggerStopRisingEdge1.Enabled = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopSource & _bit1Mask)!=0;
            chkBoxTriggerStopFallingEdge0.Enabled = chkBoxTriggerStopRisingEdge0.Enabled;
            chkBoxTriggerStopFallingEdge1.Enabled = chkBoxTriggerStopRisingEdge1.Enabled;

            chkBoxTriggerStartRisingEdge0.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartRisingEdges & _bit0Mask)!=0;
            chkBoxTriggerStartRisingEdge1.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartRisingEdges & _bit1Mask)!=0;
            chkBoxTriggerStartFallingEdge0.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartFallingEdges & _bit0Mask)!=0;
            chkBoxTriggerStartFallingEdge1.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStartFallingEdges & _bit1Mask)!=0;
            
            chkBoxTriggerStopRisingEdge0.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopRisingEdges & _bit0Mask)!=0;
            chkBoxTriggerStopRisingEdge1.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopRisingEdges & _bit1Mask)!=0;
            chkBoxTriggerStopFallingEdge0.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopFallingEdges & _bit0Mask)!=0;
            chkBoxTriggerStopFallingEdge1.Checked = supportsTriggers && (aiModule.HardwareTrigger.TriggerStopFallingEdges & _bit1Mask)!=0;

            // These run after the edge boxes are set, so the conditions read the restored checks.
            chkBoxTriggerTimeout.Enabled = supportsTriggers && CheckStartTriggerEnabledCondition();
            chkBoxTriggerTimeout.Checked = supportsTriggers && aiModule.HardwareTrigger.UseTriggerTimeout;
            textBoxTriggerTimeout.Enabled = chkBoxTriggerTimeout.Checked;
            textBoxTriggerTimeout.Text = (supportsTriggers) ? aiModule.HardwareTrigger.TriggerTimeoutMilliseconds.ToString() : String.Empty;
            
            chkBoxChannelListPerTrigger.Enabled = supportsTriggers && CheckChanListPerTriggerCondition();
            chkBoxChannelListPerTrigger.Checked = supportsTriggers && aiModule.HardwareTrigger.ChannelListPerTrigger;
            
            chkBoxAutomaticRearm.Enabled = supportsTriggers && CheckRearmConditions();
            chkBoxAutomaticRearm.Checked = supportsTriggers && aiModule.HardwareTrigger.TriggerAutomaticRearm;
        }

        private void ChkBoxTriggerTimeout_CheckedChanged(object sender, EventArgs e)
        {
            textBoxTriggerTimeout.Enabled = chkBoxTriggerTimeout.Checked;
        }

        private void ChkBoxTriggerStartEdge_CheckedChanged(object sender, EventArgs e)
        {
            chkBoxChannelListPerTrigger.Enabled = CheckChanListPerTriggerCondition();
            chkBoxAutomaticRearm.Enabled = CheckRearmConditions();
            chkBoxTriggerTimeout.Enabled = CheckStartTriggerEnabledCondition();            
        }

        private void ChkBoxTriggerStopEdge_CheckedChanged(object sender, EventArgs e)
        {
            chkBoxAutomaticRearm.Enabled = CheckRearmConditions();
        }

        private bool CheckChanListPerTriggerCondition()
        {
            // Channel list per trigger needs hardware support and at least one start edge.
            return (_selectedAiModule.HardwareTrigger != null && _selectedAiModule.HardwareTrigger.SupportsChannelListPerTrigger
                && (chkBoxTriggerStartRisingEdge0.Checked || chkBoxTriggerStartRisingEdge1.Checked || chkBoxTriggerStartFallingEdge0.Checked || chkBoxTriggerStartFallingEdge1.Checked));            
        }

        private bool CheckRearmConditions()
        {
            // Automatic rearm needs at least one start edge and at least one stop edge.
            return 
                CheckStartTriggerEnabledCondition() 
                && (chkBoxTriggerStopRisingEdge0.Checked || chkBoxTriggerStopRisingEdge1.Checked || chkBoxTriggerStopFallingEdge0.Checked|| chkBoxTriggerStopFallingEdge1.Checked);
        }

       private bool CheckStartTriggerEnabledCondition()
       {
            // True when any start edge on either line is checked; the timeout option needs this.
            return chkBoxTriggerStartRisingEdge0.Checked || chkBoxTriggerStartRisingEdge1.Checked || chkBoxTriggerStartFallingEdge0.Checked || chkBoxTriggerStartFallingEdge1.Checked;
       }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            _selectedAiModule.Reset();
        }

        private void BtnStartStop_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;

            // Stopping only cancels; the UI is restored later when the module reports
            // AcquisitionEnded.
            if (_selectedAiModule.ModuleIsBusy)
            {
                btnToggleRangeCh0.Enabled = false;
                btnToggleRangeCh1.Enabled = false;
                _selectedAiModule.CancelAcquisition();
            }
            else
            {
                // Autorange is copied from the checkbox at start; cbAutoRange_CheckedChanged keeps
                // it current during acquisition.
                _selectedAiModule.AutoRange = cbAutoRange.Checked;
                btnToggleRangeCh0.Enabled = true;
                btnToggleRangeCh1.Enabled = true;
                
                ClearDisplayedValues();
                EnableUI(false);
                btnStartStop.Text = "Stop";
                try
                {   // special case for ADQ-412
                    // For the special-cased model both channels start in range 0 (labelled 50 A).
                    // actRangeIndex is not changed here, so if it still held 1 the first counter
                    // update sees a change and brings the list view and module channel list into
                    // line.
                    if (_adq412InUse)
                    {
                        uint valRange0, valRange1;
                        _selectedAiModule.GetRange(0, out valRange0); 
                        _selectedAiModule.GetRange(1, out valRange1);
                        if (valRange0 != 0)
                            { _selectedAiModule.SetRange(0, 0); valRange0 = 0; } // Current range 50 A
                        if (valRange1 != 0)
                            { _selectedAiModule.SetRange(1, 0); valRange1 = 0; } // Current range 50 A
                        btnToggleRangeCh0.Text = ((valRange0 == 0) ? $"ch0 {_BTN_TEXT_50A}" : $"ch0 {_BTN_TEXT_25mA}");
                        btnToggleRangeCh1.Text = ((valRange1 == 0) ? $"ch1 {_BTN_TEXT_50A}" : $"ch1 {_BTN_TEXT_25mA}");
                    }
                    // Order matters: channel ranges and trigger settings go into the module before
                    // InitAcquisition, the frame count is read after it, and the chart is built
                    // after UpdateChannelSettings so its series match the new ChannelSettings.
                    UpdateChannelSettings();
                    UpdateModuleTriggerSettings();
                    _selectedAiModule.InitAcquisition();
                    GenerateAxisLabels(_selectedAiModule.DisplayBufferNumberOfFrames);
                    UpdateChart(_selectedAiModule);
                    // Both request flags are set before starting so the first display buffer and
                    // the first counter update are delivered without waiting for a timer.
                    _selectedAiModule.RequestFramesToDisplay = true;
                    _selectedAiModule.RequestUpdateNumberOfFrames = true;
                    _selectedAiModule.StartAcquisition();
                }
                catch (Exception ex)
                {
                    // Any failure, such as an invalid trigger timeout, restores the idle UI and
                    // shows the message on the Info tab.
                    ResetUiStatus();
                    textBoxInfo.AppendText(ex.Message + Environment.NewLine);
                    tabControlMain.SelectedTab = tpInfo;
                }
            }
        }

        private void ResetUiStatus()
        {
            EnableUI(true);
            btnStartStop.Text = "Start";
            lblAcquisitionStatus.BackColor = Color.White;
            lblAcquisitionStatus.Text = _txtReady;
        }

        private void AcquisitionEnded()
        {
            // The progress timer is stopped before the closing check so no counter request follows
            // the end of acquisition.
            progressUpdateTimer.Stop();
            if (_isAppClosing) return;

            if (!_selectedAiModule.ModuleIsBusy)
            {
                ResetUiStatus();
                // The tooltip handler is attached only once acquisition has stopped and the chart
                // has series.
                EnableChartTooltipFunction();
            }
        }

        private void EnableChartTooltipFunction()
        {
            if (chart1.Series.Count > 0)
            {
                chart1.GetToolTipText += Chart_GetToolTipText;
            }
        }

        private void Chart_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
            {
                var series = e.HitTestResult.Series;
                if (series != null)
                {
                    var dp = series.Points[e.HitTestResult.PointIndex];
                    e.Text = FormatTooltipText(dp);
                }
            }
            else if (e.HitTestResult.ChartElementType == ChartElementType.Axis || e.HitTestResult.ChartElementType == ChartElementType.TickMarks)
            {
                // When the cursor is over an axis or tick mark, a second hit test limited to data
                // points finds a point lying on top of it.
                if (sender is Chart chart)
                {
                    var dataPointHit = chart.HitTest(e.X, e.Y, ChartElementType.DataPoint);
                    if (dataPointHit.ChartElementType == ChartElementType.DataPoint)
                    {
                        var dp = dataPointHit.Series.Points[dataPointHit.PointIndex];
                        e.Text = FormatTooltipText(dp);
                    }
                }
            }
        }

        private string FormatTooltipText(DataPoint dp)
        {
            // X is the point index from DisplayChartValues, not the time label; Y uses the
            // six-decimal format plus the selected unit symbol.
            return string.Format("X={0}, Y={1}", dp.XValue, AdqCommon.FormatPhysicalValue(_fmtStringPhysValues, dp.YValues[0]) + _selectedUnitSymbol);
        }

        private void UpdateChannelSettings()
        {
            // Rebuilds the module's channel list from checked rows in list order; each row's index
            // is the hardware channel and its Tag the range, so unchecked rows are left out.
            _selectedAiModule.ChannelSettings.Clear();
            foreach (ListViewItem listViewItem in lvChannelList.CheckedItems)
            {
                var range = (AnalogRange)listViewItem.Tag;
                _selectedAiModule.AddChannelSetting((uint)listViewItem.Index, range);
            }
            _selectedAiModule.UpdateChannelList();
        }

        private void UpdateModuleTriggerSettings()
        {
            if (_selectedAiModule.HardwareTrigger == null) return;

            uint triggerTimeoutMilliseconds = 0;
            // An option counts only if its checkbox is both enabled and checked, so a box left
            // checked while its condition is unmet has no effect.
            var isTriggerTimeoutEnabled = (chkBoxTriggerTimeout.Enabled && chkBoxTriggerTimeout.Checked);

            if(isTriggerTimeoutEnabled)
            {
                try
                {
                    // Text that is not a valid unsigned number, such as "-1" or "abc", is rethrown
                    // as ApplicationException and handled by BtnStartStop_Click.
                    triggerTimeoutMilliseconds = uint.Parse(textBoxTriggerTimeout.Text);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error trigger Time-out value: " + textBoxTriggerTimeout.Text
                        + Environment.NewLine + ex.Message);
                }
            }

            _selectedAiModule.HardwareTrigger.TriggerTimeoutMilliseconds = triggerTimeoutMilliseconds;
            _selectedAiModule.HardwareTrigger.UseTriggerTimeout = isTriggerTimeoutEnabled;
            _selectedAiModule.HardwareTrigger.ChannelListPerTrigger = (chkBoxChannelListPerTrigger.Enabled && chkBoxChannelListPerTrigger.Checked);
            _selectedAiModule.HardwareTrigger.TriggerAutomaticRearm = (chkBoxAutomaticRearm.Enabled && chkBoxAutomaticRearm.Checked);

            uint startRisingEdges = 0;
            uint startFallingEdges = 0;

            // Edge bits are set only for lines present in the source mask; with source 1 and both
            // rising boxes checked, startRisingEdges is 1.
            if (_selectedAiModule.HardwareTrigger.TriggerStartSource != 0)
            {
                if ((_selectedAiModule.HardwareTrigger.TriggerStartSource & _bit0Mask) != 0)
                {
                    if (chkBoxTriggerStartRisingEdge0.Checked) startRisingEdges |= _bit0Mask;
                    if (chkBoxTriggerStartFallingEdge0.Checked) startFallingEdges |= _bit0Mask;
                }
                if ((_selectedAiModule.HardwareTrigger.TriggerStartSource & _bit1Mask) != 0)
                {
                    if (chkBoxTriggerStartRisingEdge1.Checked) startRisingEdges |= _bit1Mask;
                    if (chkBoxTriggerStartFallingEdge1.Checked) startFallingEdges |= _bit1Mask;
                }
            }
            
            _selectedAiModule.HardwareTrigger.TriggerStartRisingEdges = startRisingEdges;
            _selectedAiModule.HardwareTrigger.TriggerStartFallingEdges = startFallingEdges;

            uint stopRisingEdges = 0;
            uint stopFallingEdges = 0;

            if (_selectedAiModule.HardwareTrigger.TriggerStopSource != 0)
            {
                if ((_selectedAiModule.HardwareTrigger.TriggerStopSource & _bit0Mask) != 0)
                {
                    if (chkBoxTriggerStopRisingEdge0.Checked) stopRisingEdges |= _bit0Mask;
                    if (chkBoxTriggerStopFallingEdge0.Checked) stopFallingEdges |= _bit0Mask;
                }
                if ((_selectedAiModule.HardwareTrigger.TriggerStopSource & _bit1Mask) != 0)
                {
                    if (chkBoxTriggerStopRisingEdge1.Checked) stopRisingEdges |= _bit1Mask;
                    if (chkBoxTriggerStopFallingEdge1.Checked) stopFallingEdges |= _bit1Mask;
                }
            }
            
            _selectedAiModule.HardwareTrigger.TriggerStopRisingEdges = stopRisingEdges;
            _selectedAiModule.HardwareTrigger.TriggerStopFallingEdges = stopFallingEdges;
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A running acquisition needs confirmation. On yes, display requests and timers stop
            // and events are detached before StopAcquisition, so nothing redraws while the form
            // closes.
            if (_selectedAiModule != null && _selectedAiModule.ModuleIsBusy)
            {
                if (MessageBox.Show("The acquisition is still running." + Environment.NewLine + "Do you want to close the program?",
                    "Module busy", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    _isAppClosing = true;
                    _selectedAiModule.RequestFramesToDisplay = false;
                    graphicUpdateTimer.Stop();
                    progressUpdateTimer.Stop();
                    _selectedAiModule.ModuleInfoTextChanged -= OnModuleInfoTextChanged;
                    _selectedAiModule.ModulePropertyChanged -= OnModulePropertyChanged;
                    _selectedAiModule.StopAcquisition();
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // With no acquisition running the flag is still set, so queued events that arrive
                // during shutdown are ignored.
                _isAppClosing = true;
            }
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            CloseAdqDriver();
        }

        private void CloseAdqDriver()
        {
            // The locator is null when its construction failed in FormMain_Load, for example on
            // DllNotFoundException.
            if (_moduleLocator != null)
            {
                _moduleLocator.CloseAdqDriver();
            }
        }

        private void ClearDisplayedValues()
        {
            // Also removes all chart series and clears the Info log, not only the frame counters.
            chart1.Series.Clear();
            textBoxInfo.Clear();
            textBoxFramesAcquired.Text = String.Empty;
            textBoxFramesSkipped.Text = String.Empty;
            textBoxFramesDisplayed.Text = String.Empty;
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            ClearDisplayedValues();
        }

        private void TextBoxInfo_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects the whole Info text.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                textBoxInfo.SelectionStart = 0;
                textBoxInfo.SelectionLength = textBoxInfo.Text.Length;
            }
        }

        private void TsMnuItemSelectAll_Click(object sender, EventArgs e)
        {
            CheckListViewItems(true);
        }

        private void TsMnuItemInvertSelection_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lvChannelList.Items.Count; i++)
            {
                lvChannelList.Items[i].Checked = (!lvChannelList.Items[i].Checked);
            }
        }

        private void TsMnuItemSelectNone_Click(object sender, EventArgs e)
        {
            CheckListViewItems(false);
        }

        private void CheckListViewItems(bool check)
        {
            for (int i = 0; i < lvChannelList.Items.Count; i++)
            {
                lvChannelList.Items[i].Checked = check;
            }
        }

        private void BtnInfo_Click(object sender, EventArgs e)
        {
            using (var aboutBox = new AboutBox())
            {
                aboutBox.ShowDialog();
            }
        }

        private string GetImageFileName(AnalogInputModule aiModule, string fileExt)
        {
            string header = String.Empty;
            if (aiModule != null)
            {
                header = String.Format("{0}, Board {1}, Module {2}, ",
                    aiModule.ModelName, aiModule.BoardIndex, aiModule.ModuleIndex);
            }

            // The timestamp uses dots as time separators, because colons are not allowed in
            // Windows file names.
            return header + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + fileExt;
        }

        private ChartImageFormat GetImageFormat(int filterIndex)
        {
            // FilterIndex is 1-based and follows the filter string order in
            // TsMenuItemSaveGraphic_Click; any other value falls back to PNG.
            switch (filterIndex)
            {
                case 1:
                    return ChartImageFormat.Png;
                case 2:
                    return ChartImageFormat.Gif;
                case 3:
                    return ChartImageFormat.Bmp;
                case 4:
                    return ChartImageFormat.Tiff;
                case 5:
                    return ChartImageFormat.Jpeg;
                default:
                    return ChartImageFormat.Png;
            }
        }

        private void TsMenuItemSaveGraphic_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = GetImageFileName(_selectedAiModule, ".png");
            saveFileDialog1.InitialDirectory = _imgInitialDirectory;
            saveFileDialog1.Filter = "PNG files (*.png)|*.png|Gif files (*.gif)|*.gif|BMP files (*.bmp)|*.bmp|Tiff files (*.tif)|*.tif|Jpeg files (*.jpg)|*.jpg";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Remembers the chosen folder for the next save dialog.
                _imgInitialDirectory = Path.GetDirectoryName(saveFileDialog1.FileName);
                ChartImageFormat format = GetImageFormat(saveFileDialog1.FilterIndex);
                chart1.SaveImage(saveFileDialog1.FileName, format);
            }
        }

        private void TsMnuItemCopyToClipboard_Click(object sender, EventArgs e)
        {
            using (var imageStream = new MemoryStream())
            {
                // The chart is rendered to PNG in memory and loaded as a Bitmap for the clipboard.
                chart1.SaveImage(imageStream, ChartImageFormat.Png);
                using (var bitmap = new Bitmap(imageStream))
                {
                    Clipboard.SetImage(bitmap);
                }
            }
        }

        private void cbAutoRange_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule != null)
            {
                // Applied to the module immediately, so autorange can be switched on or off during
                // acquisition.
                _selectedAiModule.AutoRange = cbAutoRange.Checked;
            }
        }


        private void btnToggleRangeCh0_Click(object sender, EventArgs e)
        {
            toggleRange(_selectedAiModule, 0, btnToggleRangeCh0);
        }

        private void btnToggleRangeCh1_Click(object sender, EventArgs e)
        {
            toggleRange(_selectedAiModule, 1, btnToggleRangeCh1);
        }

        private void toggleRange(AnalogInputModule aiModule, uint ch, Button btn)
        {
            uint range;
            // Toggles between the first two ranges: from range 0 to Ranges[1], from any other
            // index back to Ranges[0].
            aiModule.GetRange(ch, out range);
            AnalogRange newRange = (range == 0) ? aiModule.Ranges[1] : aiModule.Ranges[0];
            aiModule.SetRange(ch, newRange.RangeIndex);
            // The cache is updated so the next UpdateNumberOfFrames does not treat this as an
            // outside change.
            actRangeIndex[ch] = newRange.RangeIndex;
            btn.Text = (newRange.RangeIndex == 0)? $"ch{ch} {_BTN_TEXT_50A}" : $"ch{ch} {_BTN_TEXT_25mA}";
            
            listViewWithComboBoxSelectRange(lvChannelList, ch, newRange);
            // Sends the changed range to the module through its channel list.
            UpdateChannelSettings();
        }
       
        private void listViewWithComboBoxSelectRange(ListViewWithComboBox lvwc, uint channel, AnalogRange range)
        {
            // Finds the row by its Name "Channel n" set in FillChannels; First throws if no such
            // row exists.
            var relevantItem = lvChannelList.Items.Find("Channel " + channel, false).First();
            relevantItem.Tag = range;
            relevantItem.SubItems[_rangeSubItemIndex].Text = range.RangeText;
        }
    }
}
