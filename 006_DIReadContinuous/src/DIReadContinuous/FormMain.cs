/*
 * Continuous acquisition window for clocked digital input modules. On load the locator finds the
 * modules; Start hands frequency, values to display, stop count and the checked bits to the
 * module, builds one chart series per selected bit and starts the acquisition. Module property
 * events arrive on the worker thread and are marshalled to the UI thread with BeginInvoke; after
 * each drawn buffer or counter update the form asks the module for the next one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using CommonSettings.Utility;
using DIReadContinuous.CYNOTEC;
using DIReadContinuous.Utility;

namespace DIReadContinuous
{
    public partial class FormMain : Form
    {
        private const string _txtReady = "Ready";
        private const string _txtAcquisitionStarted = "Acquisition started.";
        private const string _txtAcquisitionEnded = "Acquisition ended.";
        private const string _txtErrorOccurred = "Error occurred.";
        /// <summary>Vertical distance of the bit traces in the chart.</summary>
        private const double _bitTraceOffset = 1.5;

        private readonly List<DigitalInputModule> _diModules = new List<DigitalInputModule>();
        private ModuleLocator _moduleLocator;
        private DigitalInputModule _selectedModule;
        private bool _isAppClosing;
        private readonly List<int> _chartBits = new List<int>();
        private long _chartPointIndex;

        private DisplayChartValuesDelegate _updateChartDelegate;
        private UpdatePropertyDelegate _updatePropertyDelegate;

        private delegate void DisplayChartValuesDelegate();
        private delegate void UpdatePropertyDelegate(PropertyType changedProperty);

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            EnableUI(false);
            btnStartStop.Enabled = false;
            chart1.BackColor = AdqCommon.DefaultBackgroundColor;
            _updateChartDelegate = UpdateChartGraphic;
            _updatePropertyDelegate = UpdateProperty;

            try
            {
                _moduleLocator = new ModuleLocator(_diModules, OnModuleInfoTextChanged);
                _moduleLocator.FindModules();
            }
            catch (DllNotFoundException ex)
            {
                AddInfoTextLine("The device driver is not properly installed." + Environment.NewLine + ex.Message);
                return;
            }

            foreach (var module in _diModules)
            {
                coBoxModules.Items.Add(module.ModuleName);
            }

            AddInfoTextLine("Number of digital input modules found: " + _diModules.Count);

            if (coBoxModules.Items.Count > 0)
            {
                coBoxModules.SelectedIndex = 0;
            }
        }

        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedModule != null)
            {
                _selectedModule.InfoTextChanged -= OnModuleInfoTextChanged;
                _selectedModule.ModulePropertyChanged -= OnModulePropertyChanged;
                _selectedModule.ClearModuleResources();
            }

            _selectedModule = coBoxModules.SelectedIndex < 0 ? null : _diModules[coBoxModules.SelectedIndex];
            clbBits.Items.Clear();

            if (_selectedModule != null)
            {
                _selectedModule.InfoTextChanged += OnModuleInfoTextChanged;
                _selectedModule.ModulePropertyChanged += OnModulePropertyChanged;

                textBoxSampleFrequency.Text = _selectedModule.DesiredFrequency.ToString(CultureInfo.InvariantCulture);
                textBoxDisplayValues.Text = _selectedModule.DisplayNumberOfValues.ToString();
                textBoxStopAfterValues.Text = _selectedModule.StopAfterValues.ToString();

                for (int bit = 0; bit < _selectedModule.PortWidthBits; bit++)
                {
                    clbBits.Items.Add("Bit " + bit, bit < 8);
                }
            }

            EnableUI(_selectedModule != null);
            btnStartStop.Enabled = _selectedModule != null;
        }

        private void BtnStartStop_Click(object sender, EventArgs e)
        {
            if (_selectedModule == null) return;

            // Stopping ends the blocking read; the UI is restored when the module reports
            // AcquisitionEnded.
            if (_selectedModule.ModuleIsBusy)
            {
                _selectedModule.StopAcquisition();
                return;
            }

            try
            {
                double.TryParse(textBoxSampleFrequency.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double frequency);
                uint.TryParse(textBoxDisplayValues.Text, out uint displayValues);
                ulong.TryParse(textBoxStopAfterValues.Text, out ulong stopAfterValues);

                int bitsSelected = 0;
                foreach (int bit in clbBits.CheckedIndices)
                {
                    bitsSelected |= 1 << bit;
                }

                _selectedModule.DesiredFrequency = frequency;
                _selectedModule.DisplayNumberOfValues = displayValues;
                _selectedModule.StopAfterValues = stopAfterValues;
                _selectedModule.BitsSelected = bitsSelected;

                _selectedModule.InitAcquisition();

                ClearDisplayedValues();
                UpdateChart(_selectedModule);
                EnableUI(false);
                btnStartStop.Text = "Stop";

                _selectedModule.RequestValuesToDisplay = true;
                _selectedModule.RequestUpdateNumberOfValues = true;
                _selectedModule.StartAcquisition();
            }
            catch (Exception ex)
            {
                ResetUiStatus();
                AddInfoTextLine(ex.Message);
            }
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            _selectedModule?.Reset();
        }

        private void UpdateChart(DigitalInputModule module)
        {
            chart1.Series.Clear();
            chart1.Legends.Clear();
            chart1.ChartAreas.Clear();
            _chartBits.Clear();
            _chartPointIndex = 0;

            var chartArea = new ChartArea("ChartArea0");
            chartArea.BackColor = AdqCommon.DefaultBackgroundColor;
            chartArea.AxisX.LineColor = AdqCommon.DefaultAxisColor;
            chartArea.AxisX.MajorGrid.LineColor = AdqCommon.DefaultAxisColor;
            chartArea.AxisX.LabelStyle.ForeColor = AdqCommon.DefaultLabelColor;
            chartArea.AxisY.LineColor = AdqCommon.DefaultAxisColor;
            chartArea.AxisY.MajorGrid.LineColor = AdqCommon.DefaultAxisColor;
            chartArea.AxisY.LabelStyle.ForeColor = AdqCommon.DefaultLabelColor;
            chart1.ChartAreas.Add(chartArea);

            var legend = new Legend("Legend0") { BackColor = AdqCommon.DefaultBackgroundColor, ForeColor = AdqCommon.DefaultLabelColor };
            chart1.Legends.Add(legend);

            for (int bit = 0; bit < module.PortWidthBits; bit++)
            {
                if ((module.BitsSelected & (1 << bit)) == 0) continue;

                var series = new Series("Bit " + bit)
                {
                    ChartArea = chartArea.Name,
                    ChartType = SeriesChartType.StepLine,
                    Color = AdqCommon.BitColors[bit % AdqCommon.BitColors.Length],
                    Legend = legend.Name,
                    LegendText = "Bit " + bit
                };
                chart1.Series.Add(series);
                _chartBits.Add(bit);
            }

            chartArea.AxisY.Minimum = -0.5;
            chartArea.AxisY.Maximum = _chartBits.Count * _bitTraceOffset;
        }

        private void UpdateChartGraphic()
        {
            if (_isAppClosing || _selectedModule == null) return;

            uint[] values = _selectedModule.NewValuesDisplayBuffer;
            uint count = Math.Min(_selectedModule.NumberOfValidValues, (uint)values.Length);
            uint displayValues = _selectedModule.DisplayBufferNumberOfValues;

            // The chart keeps the last DisplayBufferNumberOfValues values: new ones are appended,
            // the oldest dropped.
            for (int i = 0; i < chart1.Series.Count; i++)
            {
                Series series = chart1.Series[i];
                int bit = _chartBits[i];
                double offset = i * _bitTraceOffset;

                for (uint n = 0; n < count; n++)
                {
                    series.Points.Add(new DataPoint(_chartPointIndex + n, offset + ((values[n] >> bit) & 1)));
                }

                while (series.Points.Count > displayValues)
                {
                    series.Points.RemoveAt(0);
                }
            }

            _chartPointIndex += count;
            chart1.ChartAreas[0].RecalculateAxesScale();
            chart1.Invalidate();

            _selectedModule.RequestValuesToDisplay = true;
        }

        private void OnModuleInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            if (_isAppClosing) return;
            AddInfoTextLine(e.InfoText);
        }

        private void OnModulePropertyChanged(object sender, ModulePropertyChangedEventArgs e)
        {
            if (_isAppClosing) return;

            // DisplayBuffer comes from the worker thread: both are queued on the UI thread.
            if (e.ChangedProperty == PropertyType.DisplayBuffer)
            {
                BeginInvoke(_updateChartDelegate);
            }
            else
            {
                BeginInvoke(_updatePropertyDelegate, e.ChangedProperty);
            }
        }

        private void UpdateProperty(PropertyType changedProperty)
        {
            if (_isAppClosing) return;

            switch (changedProperty)
            {
                case PropertyType.UpdateValuesToDisplay:
                    textBoxDisplayValues.Text = _selectedModule.DisplayBufferNumberOfValues.ToString();
                    break;
                case PropertyType.ActualSampleFrequency:
                    textBoxActualFrequency.Text = AdqCommon.FormatFrequency(_selectedModule.ActualSampleFrequency);
                    textBoxSampleTime.Text = AdqCommon.FormatSampleTime(_selectedModule.ActualSampleTime);
                    break;
                case PropertyType.AcquisitionStarted:
                    _selectedModule.RequestValuesToDisplay = true;
                    lblAcquisitionStatus.BackColor = Color.Lime;
                    lblAcquisitionStatus.Text = _txtAcquisitionStarted;
                    break;
                case PropertyType.UpdateNumberOfValues:
                    textBoxValuesAcquired.Text = _selectedModule.TotalValuesAcquired.ToString("N0");
                    textBoxValuesDisplayed.Text = _selectedModule.TotalValuesDisplayed.ToString("N0");
                    textBoxValuesSkipped.Text = _selectedModule.TotalValuesSkipped.ToString("N0");
                    _selectedModule.RequestUpdateNumberOfValues = true;
                    break;
                case PropertyType.AcquisitionEnded:
                    ResetUiStatus();
                    lblAcquisitionStatus.Text = _txtAcquisitionEnded;
                    break;
                case PropertyType.AcquisitionErrorOccurred:
                    lblAcquisitionStatus.BackColor = Color.OrangeRed;
                    lblAcquisitionStatus.Text = _txtErrorOccurred;
                    break;
            }
        }

        private void ClearDisplayedValues()
        {
            textBoxValuesAcquired.Text = "0";
            textBoxValuesDisplayed.Text = "0";
            textBoxValuesSkipped.Text = "0";
        }

        private void ResetUiStatus()
        {
            EnableUI(true);
            btnStartStop.Text = "Start";
            lblAcquisitionStatus.BackColor = Color.White;
            lblAcquisitionStatus.Text = _txtReady;
        }

        private void EnableUI(bool enabled)
        {
            coBoxModules.Enabled = enabled;
            textBoxSampleFrequency.Enabled = enabled;
            textBoxDisplayValues.Enabled = enabled;
            textBoxStopAfterValues.Enabled = enabled;
            clbBits.Enabled = enabled;
            btnReset.Enabled = enabled;
        }

        private void AddInfoTextLine(string text)
        {
            textBoxInfo.AppendText(String.Format("[{0}] {1}" + Environment.NewLine,
                DateTime.Now.ToString("HH:mm:ss.fff"), text));
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Queued events that arrive while the form closes are ignored.
            _isAppClosing = true;

            if (_selectedModule != null && _selectedModule.ModuleIsBusy)
            {
                _selectedModule.InfoTextChanged -= OnModuleInfoTextChanged;
                _selectedModule.ModulePropertyChanged -= OnModulePropertyChanged;
                _selectedModule.StopAcquisition();
            }
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            _selectedModule?.ClearModuleResources();
            _moduleLocator?.CloseAdqDriver();
        }
    }
}
