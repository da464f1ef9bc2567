/*
 * Buffered analog input read: on load the AI modules are located and listed. The checked channels
 * of the channel list (each with its range, chosen in place), the sample frequency and the number
 * of frames configure the module; Read then reads one buffer on a background worker and shows it
 * in the chart (one series per channel, coloured and marked by channel) and as values. Stop ends a
 * running read, Reset resets the module, Close closes the driver.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadBuffer.CYNOTEC;
using AIReadBuffer.Utility;

namespace AIReadBuffer
{
    public partial class FormMain : Form
    {
        private const int _rangeSubItemIndex = 1;
        private const string _fmtStringPhysValues = "{0:0.000000}";

        private readonly List<AnalogInputModule> _aiModules = new List<AnalogInputModule>();
        private readonly ComboBox _coBoxRanges = new ComboBox();
        private ModuleLocator _moduleLocator;
        private AnalogInputModule _selectedAiModule;
        private ListViewHitTestInfo _hitinfoChannelList;
        private bool _moduleIsBusy;

        public FormMain()
        {
            InitializeComponent();
            AdqCommon.SetDoubleBuffered(lvChannelList);
            InitRangeComboBox();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            chart1.BackColor = Color.Black;
            chart1.ChartAreas[0].BackColor = Color.Black;
            try
            {
                _moduleLocator = new ModuleLocator(_aiModules, OnInfoTextChanged);
                _moduleLocator.FindModules();
                foreach (var module in _aiModules)
                {
                    coBoxModules.Items.Add(module.ModuleName);
                }
                if (coBoxModules.Items.Count > 0)
                {
                    coBoxModules.SelectedIndex = 0;
                }
                AddInfoTextLine("Number of analog input modules found: " + _aiModules.Count);
            }
            catch (DllNotFoundException ex)
            {
                AddInfoTextLine("The device driver is not properly installed." + Environment.NewLine + ex.Message);
                tabControlMain.SelectedTab = tpInfo;
            }
            EnableUI(_selectedAiModule != null);
        }

        private void CoBoxModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedAiModule != null)
            {
                _selectedAiModule.OnInfoTextChanged -= OnInfoTextChanged;
                _selectedAiModule.ClearFrameBuffers();
            }
            _selectedAiModule = _aiModules[coBoxModules.SelectedIndex];
            _selectedAiModule.OnInfoTextChanged += OnInfoTextChanged;

            textBoxSampleFrequency.Text = String.Format("{0:0.###}", _selectedAiModule.DesiredSampleFrequency);
            textBoxNumberOfFrames.Text = _selectedAiModule.NumberOfFrames.ToString();
            textBoxActualFrequency.Text = String.Empty;
            textBoxSampleTime.Text = String.Empty;
            textBoxDuration.Text = String.Empty;

            _coBoxRanges.Items.Clear();
            foreach (var analogRange in _selectedAiModule.Ranges)
            {
                _coBoxRanges.Items.Add(new RangeComboBoxItem(analogRange));
            }

            lvChannelList.Items.Clear();
            for (uint i = 0; i < _selectedAiModule.NumberOfChannels; i++)
            {
                var listViewItem = lvChannelList.Items.Add("Channel " + i);
                listViewItem.SubItems.Add(_selectedAiModule.DefaultRange.RangeText);
                listViewItem.Tag = _selectedAiModule.DefaultRange;
                listViewItem.BackColor = Color.Black;
                listViewItem.ForeColor = AdqCommon.ChannelColors[i % AdqCommon.ChannelColors.Length];
                listViewItem.Checked = i < 2;
            }
        }

        private void EnableUI(bool enabled)
        {
            coBoxModules.Enabled = enabled;
            lvChannelList.Enabled = enabled;
            textBoxSampleFrequency.Enabled = enabled;
            textBoxNumberOfFrames.Enabled = enabled;
            btnReset.Enabled = enabled;
            btnClear.Enabled = enabled;
        }

        private void LvChannelList_MouseDown(object sender, MouseEventArgs e)
        {
            _hitinfoChannelList = lvChannelList.HitTest(e.X, e.Y);
        }

        private void LvChannelList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (_selectedAiModule == null || _selectedAiModule.Ranges.Count <= 1) return;
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null) return;
            var hitInfoMouseUp = lvChannelList.HitTest(e.X, e.Y);
            if (_hitinfoChannelList.Item == hitInfoMouseUp.Item && _hitinfoChannelList.Item.SubItems[_rangeSubItemIndex] == hitInfoMouseUp.SubItem)
            {
                var range = (AnalogRange)_hitinfoChannelList.Item.Tag;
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
            _coBoxRanges.Parent = lvChannelList;
            _coBoxRanges.Visible = false;
            _coBoxRanges.DropDownClosed += CoBoxRanges_Commit;
            _coBoxRanges.Leave += CoBoxRanges_Commit;
        }

        private void CoBoxRanges_Commit(object sender, EventArgs e)
        {
            if (_hitinfoChannelList == null || _hitinfoChannelList.SubItem == null || _coBoxRanges.SelectedItem == null) return;
            var range = (RangeComboBoxItem)_coBoxRanges.SelectedItem;
            _hitinfoChannelList.Item.Tag = range.Range;
            _hitinfoChannelList.Item.SubItems[_rangeSubItemIndex].Text = range.ToString();
            _coBoxRanges.Visible = false;
        }

        private void UpdateChannelSettings()
        {
            // Checked rows in list order, i.e. ascending channel index; the row index is the channel.
            _selectedAiModule.ChannelSettings.Clear();
            foreach (ListViewItem listViewItem in lvChannelList.CheckedItems)
            {
                _selectedAiModule.AddChannelSetting((uint)listViewItem.Index, (AnalogRange)listViewItem.Tag);
            }
            _selectedAiModule.UpdateChannelList();
        }

        private static double ParseDoubleValue(string valueText)
        {
            return (double.TryParse(valueText, out double value) && (value > 0)) ? value : 0;
        }

        private void BtnStartStop_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule == null) return;

            if (_moduleIsBusy)
            {
                _selectedAiModule.StopAcquisition();
                return;
            }

            textBoxActualFrequency.Text = textBoxSampleTime.Text = textBoxDuration.Text = String.Empty;
            try
            {
                _selectedAiModule.DesiredSampleFrequency = ParseDoubleValue(textBoxSampleFrequency.Text);
                _selectedAiModule.NumberOfFrames = uint.TryParse(textBoxNumberOfFrames.Text, out uint frames) ? frames : 0;
                UpdateChannelSettings();
                _selectedAiModule.ConfigureModule();
            }
            catch (ApplicationException ex)
            {
                AddInfoTextLine(ex.Message);
                tabControlMain.SelectedTab = tpInfo;
                return;
            }

            if (_selectedAiModule.ActualSampleFrequency <= 0)
            {
                // The module has reported why in the info text.
                tabControlMain.SelectedTab = tpInfo;
                return;
            }

            textBoxActualFrequency.Text = AdqCommon.FormatFrequency(_selectedAiModule.ActualSampleFrequency);
            textBoxSampleTime.Text = AdqCommon.FormatSampleTime(_selectedAiModule.SampleTime);
            textBoxDuration.Text = AdqCommon.FormatTimeToWait(_selectedAiModule.GetSecondsToWait());

            _moduleIsBusy = true;
            EnableUI(false);
            btnStartStop.Text = "Stop";
            AddInfoTextLine($"Reading {_selectedAiModule.NumberOfFrames} frames of {_selectedAiModule.FrameLength} channels...");
            backgroundWorker1.RunWorkerAsync(_selectedAiModule);
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            var aiModule = (AnalogInputModule)e.Argument;
            aiModule.ReadFramesFromModule();
            e.Result = aiModule;
        }

        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _moduleIsBusy = false;
            btnStartStop.Text = "Read";
            EnableUI(true);

            if (e.Error != null)
            {
                AddInfoTextLine(e.Error.Message);
                return;
            }

            var aiModule = (AnalogInputModule)e.Result;
            if (aiModule.AdqError != 0)
            {
                AddInfoTextLine($"API-function adqAIReadBuffer returned Error number: 0x{aiModule.AdqError:X}");
            }
            AddInfoTextLine($"Frames read: {aiModule.NumberOfFramesRead}");
            DisplayChartValues(aiModule);
            DisplayValues(aiModule);
        }

        private void DisplayChartValues(AnalogInputModule aiModule)
        {
            chart1.Series.Clear();
            chart1.Titles.Clear();
            chart1.Titles.Add(new Title { Text = aiModule.ModuleName, ForeColor = Color.LightSkyBlue });
            var chartArea = chart1.ChartAreas[0];
            chartArea.AxisX.LabelStyle.ForeColor = Color.LightSkyBlue;
            chartArea.AxisY.LabelStyle.ForeColor = Color.LightSkyBlue;
            chartArea.AxisX.MajorGrid.LineColor = Color.DarkSlateGray;
            chartArea.AxisY.MajorGrid.LineColor = Color.DarkSlateGray;

            for (int position = 0; position < aiModule.FrameLength; position++)
            {
                uint channelIndex = aiModule.ChannelSettings[position].ChannelIndex;
                var series = new Series
                {
                    Name = "Channel " + channelIndex,
                    Legend = "Legend1",
                    ChartType = SeriesChartType.Line,
                    Color = AdqCommon.ChannelColors[channelIndex % AdqCommon.ChannelColors.Length],
                    MarkerStyle = AdqCommon.MarkerStyles[channelIndex % AdqCommon.MarkerStyles.Length],
                    YValueType = ChartValueType.Double
                };
                for (uint frame = 0; frame < aiModule.NumberOfFramesRead; frame++)
                {
                    series.Points.AddXY(frame * aiModule.SampleTime, aiModule.PhysicalFrames[frame * aiModule.FrameLength + position]);
                }
                chart1.Series.Add(series);
            }
            chartArea.RecalculateAxesScale();
        }

        private void DisplayValues(AnalogInputModule aiModule)
        {
            var sb = new StringBuilder();
            sb.Append("Time");
            foreach (var channelSetting in aiModule.ChannelSettings)
            {
                sb.Append("\tChannel ").Append(channelSetting.ChannelIndex);
            }
            sb.AppendLine();
            for (uint frame = 0; frame < aiModule.NumberOfFramesRead; frame++)
            {
                sb.Append(AdqCommon.FormatSampleTime(frame * aiModule.SampleTime));
                for (int position = 0; position < aiModule.FrameLength; position++)
                {
                    var range = aiModule.ChannelSettings[position].Range;
                    sb.Append('\t').Append(AdqCommon.FormatPhysicalValue(_fmtStringPhysValues,
                        aiModule.PhysicalFrames[frame * aiModule.FrameLength + position])).Append(range.UnitSymbol);
                }
                sb.AppendLine();
            }
            textBoxValues.Text = sb.ToString();
        }

        private void OnInfoTextChanged(object sender, InfoTextChangedEventArgs e)
        {
            AddInfoTextLine(e.InfoText);
        }

        private void AddInfoTextLine(string text)
        {
            textBoxInfo.AppendText(String.Format("[{0}] {1}" + Environment.NewLine,
                DateTime.Now.ToString("HH:mm:ss.fffffff"), text));
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            if (_selectedAiModule != null && _selectedAiModule.Reset() == 0)
            {
                AddInfoTextLine($"Reset board {_selectedAiModule.BoardIndex} module {_selectedAiModule.ModuleIndex}");
            }
        }

        private void BtnClear_Click(object sender, EventArgs e)
        {
            chart1.Series.Clear();
            textBoxValues.Clear();
            textBoxInfo.Clear();
        }

        private void BtnInfo_Click(object sender, EventArgs e)
        {
            using (var aboutBox = new AboutBox())
            {
                aboutBox.ShowDialog();
            }
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_moduleIsBusy)
            {
                _selectedAiModule.StopAcquisition();
            }
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            _moduleLocator?.CloseAdqDriver();
        }
    }
}
