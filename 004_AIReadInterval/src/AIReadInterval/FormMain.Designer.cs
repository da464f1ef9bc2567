using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AIReadInterval.Utility;

namespace AIReadInterval
{
    public partial class FormMain
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates, lays out and wires the controls declared in FormMain.cs: the module and channel
        /// selection and the read settings on the left, the results and settings in tabs on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            string[] chartTypes = { "Line", "Line + Markers", "Point" };

            // module, channels and read settings (left)
            this.label1 = new Label { Text = "Module:", Location = new Point(8, 11), AutoSize = true };
            this.coBoxModules = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 8), Size = new Size(1120, 21), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);

            this.contextMnuStripChanList = new ContextMenuStrip(this.components);
            this.tsMnuItemSelectAll = new ToolStripMenuItem("Select all");
            this.tsMnuItemInvertSelection = new ToolStripMenuItem("Invert selection");
            this.tsMnuItemSelectNone = new ToolStripMenuItem("Select none");
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.tsMnuItemSetRange = new ToolStripMenuItem("Set range of all channels");
            this.contextMnuStripChanList.Items.AddRange(new ToolStripItem[] { this.tsMnuItemSelectAll, this.tsMnuItemInvertSelection, this.tsMnuItemSelectNone, this.toolStripMenuItem1, this.tsMnuItemSetRange });
            this.tsMnuItemSelectAll.Click += new System.EventHandler(this.TsMnuItemSelectAll_Click);
            this.tsMnuItemInvertSelection.Click += new System.EventHandler(this.TsMnuItemInvertSelection_Click);
            this.tsMnuItemSelectNone.Click += new System.EventHandler(this.TsMnuItemSelectNone_Click);
            this.contextMnuStripChanList.Opening += new CancelEventHandler(this.ContextMnuStripChanList_Opening);

            this.lvChannelList = new ListViewWithComboBox { View = View.Details, CheckBoxes = true, FullRowSelect = true, MultiSelect = false, HideSelection = false, BackColor = Color.Black, Location = new Point(8, 40), Size = new Size(372, 220), ContextMenuStrip = this.contextMnuStripChanList };
            this.columnHeader3 = new ColumnHeader { Text = "Channel", Width = 130 };
            this.columnHeader4 = new ColumnHeader { Text = "Range", Width = 200 };
            this.lvChannelList.Columns.AddRange(new ColumnHeader[] { this.columnHeader3, this.columnHeader4 });
            this.lvChannelList.ItemCheck += new ItemCheckEventHandler(this.LvChannelList_ItemCheck);
            this.lvChannelList.ItemChecked += new ItemCheckedEventHandler(this.LvChannelList_ItemChecked);
            this.lvChannelList.MouseDown += new MouseEventHandler(this.LvChannelList_MouseDown);
            this.lvChannelList.MouseUp += new MouseEventHandler(this.LvChannelList_MouseUp);

            this.label2 = new Label { Text = "Sample frequency [Hz]:", Location = new Point(8, 273), AutoSize = true };
            this.textBoxSampleFrequency = new TextBox { Location = new Point(190, 270), Size = new Size(190, 20) };
            this.textBoxSampleFrequency.TextChanged += new System.EventHandler(this.TxtBoxSampleFrequency_TextChanged);
            this.label9 = new Label { Text = "Actual frequency:", Location = new Point(8, 299), AutoSize = true };
            this.textBoxActualFrequency = new TextBox { ReadOnly = true, Location = new Point(190, 296), Size = new Size(190, 20) };
            this.label5 = new Label { Text = "Number of frames:", Location = new Point(8, 325), AutoSize = true };
            this.coBoxNumOfFrames = new ComboBox { Location = new Point(190, 322), Size = new Size(190, 21) };
            this.coBoxNumOfFrames.Items.AddRange(new object[] { "1024", "4096", "8192", "16384", "32768", "65536" });
            this.coBoxNumOfFrames.TextChanged += new System.EventHandler(this.CoBoxNumOfFrames_TextChanged);
            this.label8 = new Label { Text = "Duration of a read:", Location = new Point(8, 351), AutoSize = true };
            this.lblDuration = new Label { Text = "", Location = new Point(190, 351), Size = new Size(190, 16) };
            this.label6 = new Label { Text = "Selected channels:", Location = new Point(8, 375), AutoSize = true };
            this.textBoxNumberOfSelectedChannels = new TextBox { ReadOnly = true, Location = new Point(190, 372), Size = new Size(190, 20) };
            this.label4 = new Label { Text = "Number of values:", Location = new Point(8, 401), AutoSize = true };
            this.textBoxNumberOfValues = new TextBox { ReadOnly = true, Location = new Point(190, 398), Size = new Size(190, 20) };
            this.label7 = new Label { Text = "Pause between reads:", Location = new Point(8, 427), AutoSize = true };
            this.textBoxTime = new TextBox { Text = "500", Location = new Point(190, 424), Size = new Size(110, 20) };
            this.coBoxTimeUnit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(305, 424), Size = new Size(75, 21) };
            this.label12 = new Label { Text = "Stop after intervals (0=never):", Location = new Point(8, 453), AutoSize = true };
            this.numUDStopAfterIntervals = new NumericUpDown { Maximum = 1000000, Location = new Point(190, 450), Size = new Size(190, 20) };

            this.gbSCUGain = new GroupBox { Text = "SCU gain", Location = new Point(8, 478), Size = new Size(184, 48) };
            this.label31 = new Label { Text = "Gain:", Location = new Point(8, 22), AutoSize = true };
            this.tbSCUGain = new TextBox { Location = new Point(60, 19), Size = new Size(114, 20) };
            this.gbSCUGain.Controls.AddRange(new Control[] { this.label31, this.tbSCUGain });
            this.gbApplyFilter = new GroupBox { Text = "Filter", Location = new Point(196, 478), Size = new Size(184, 48) };
            this.label30 = new Label { Text = "Filter:", Location = new Point(8, 22), AutoSize = true };
            this.cmbFilters = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(60, 19), Size = new Size(114, 21) };
            this.gbApplyFilter.Controls.AddRange(new Control[] { this.label30, this.cmbFilters });
            this.gbAdq412 = new GroupBox { Text = "Auto range", Location = new Point(8, 530), Size = new Size(372, 44) };
            this.cbNoSwitchBackAfterAutoRangeChange = new CheckBox { Text = "No switch back after auto range change", Location = new Point(8, 18), AutoSize = true };
            this.cbNoSwitchBackAfterAutoRangeChange.CheckedChanged += new System.EventHandler(this.CbNoSwitchBackAfterAutoRangeChange_CheckedChanged);
            this.gbAdq412.Controls.Add(this.cbNoSwitchBackAfterAutoRangeChange);

            this.btnSetConfig = new Button { Text = "Set config", Location = new Point(8, 582), Size = new Size(90, 26) };
            this.btnSetConfig.Click += new System.EventHandler(this.BtnSetConfig_Click);
            this.btnStartStop = new Button { Text = "Start", Location = new Point(102, 582), Size = new Size(90, 26) };
            this.btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
            this.btnCalculateFft = new Button { Text = "Calculate", Location = new Point(196, 582), Size = new Size(90, 26) };
            this.btnCalculateFft.Click += new System.EventHandler(this.BtnCalculate_Click);
            this.btnSaveLastInterval = new Button { Text = "Save last", Location = new Point(290, 582), Size = new Size(90, 26) };
            this.btnSaveLastInterval.Click += new System.EventHandler(this.BtnSaveLastInterval_Click);
            this.btnReset = new Button { Text = "Reset", Location = new Point(8, 614), Size = new Size(90, 26) };
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            this.btnClear = new Button { Text = "Clear", Location = new Point(102, 614), Size = new Size(90, 26) };
            this.btnClear.Click += new System.EventHandler(this.BtnClear_Click);
            this.btnInfo = new Button { Text = "Info", Location = new Point(196, 614), Size = new Size(90, 26) };
            this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
            this.btnClose = new Button { Text = "Close", Location = new Point(290, 614), Size = new Size(90, 26) };
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            this.pBarIntervals = new ProgressBar { Location = new Point(8, 650), Size = new Size(372, 18) };
            this.textBoxProgress = new TextBox { ReadOnly = true, Location = new Point(8, 674), Size = new Size(372, 20) };

            // results and settings (right)
            this.contextMnuStripChart = new ContextMenuStrip(this.components);
            this.tsMenuItemSaveGraphic = new ToolStripMenuItem("Save graphic...");
            this.tsMnuItemCopyToClipboard = new ToolStripMenuItem("Copy to clipboard");
            this.contextMnuStripChart.Items.AddRange(new ToolStripItem[] { this.tsMenuItemSaveGraphic, this.tsMnuItemCopyToClipboard });
            this.tsMenuItemSaveGraphic.Click += new System.EventHandler(this.TsMenuItemSaveGraphic_Click);
            this.tsMnuItemCopyToClipboard.Click += new System.EventHandler(this.TsMnuItemCopyToClipboard_Click);

            this.tabControl1 = new TabControl { Location = new Point(388, 40), Size = new Size(804, 772), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            this.tpInfo = new TabPage("Info");
            this.tpChartFftAndAllValues = new TabPage("Values and FFT");
            this.tpChartFftCoherent = new TabPage("FFT coherent");
            this.tpChartCalculatedValues = new TabPage("Calculated values");
            this.tpTextValues = new TabPage("Signal values");
            this.tabPageFftValues = new TabPage("FFT values");
            this.tpFftValuesCoherent = new TabPage("FFT values coherent");
            this.tpCsv = new TabPage("CSV files");
            this.tpSettings = new TabPage("Settings");
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tpInfo, this.tpChartFftAndAllValues, this.tpChartFftCoherent, this.tpChartCalculatedValues,
                this.tpTextValues, this.tabPageFftValues, this.tpFftValuesCoherent, this.tpCsv, this.tpSettings });

            this.textBoxInfo = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, ReadOnly = true, BackColor = SystemColors.Window, Dock = DockStyle.Fill };
            this.textBoxInfo.KeyDown += new KeyEventHandler(this.TextBoxInfo_KeyDown);
            this.btnSaveInfo = new Button { Text = "Save info...", Dock = DockStyle.Bottom, Height = 26 };
            this.btnSaveInfo.Click += new System.EventHandler(this.BtnSaveInfo_Click);
            this.tpInfo.Controls.AddRange(new Control[] { this.textBoxInfo, this.btnSaveInfo });

            this.chartUserConfigurable = new Chart { Dock = DockStyle.Fill, BackColor = Color.Black, ContextMenuStrip = this.contextMnuStripChart };
            this.tpChartFftAndAllValues.Controls.Add(this.chartUserConfigurable);
            this.chartFftCoherent = new Chart { Dock = DockStyle.Fill, BackColor = Color.Black, ContextMenuStrip = this.contextMnuStripChart };
            this.tpChartFftCoherent.Controls.Add(this.chartFftCoherent);
            this.tableLayoutPanel2 = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1 };
            this.chartCalculated = new Chart { Dock = DockStyle.Fill, BackColor = Color.Black, ContextMenuStrip = this.contextMnuStripChart };
            this.tableLayoutPanel2.Controls.Add(this.chartCalculated, 0, 0);
            this.tpChartCalculatedValues.Controls.Add(this.tableLayoutPanel2);

            this.label15 = new Label { Text = "Signal values of the last interval (enable \"Display FFT and signal values\" in Settings)", Dock = DockStyle.Top, Height = 20 };
            this.lvValues = new ListView { View = View.Details, FullRowSelect = true, GridLines = true, Dock = DockStyle.Fill };
            this.columnHeader2 = new ColumnHeader { Text = "Value", Width = 220 };
            this.lvValues.Columns.Add(this.columnHeader2);
            this.tpTextValues.Controls.AddRange(new Control[] { this.lvValues, this.label15 });
            this.textBoxFftValues = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, ReadOnly = true, BackColor = SystemColors.Window, Dock = DockStyle.Fill };
            this.tabPageFftValues.Controls.Add(this.textBoxFftValues);
            this.textBoxFftValuesCoherent = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, ReadOnly = true, BackColor = SystemColors.Window, Dock = DockStyle.Fill };
            this.tpFftValuesCoherent.Controls.Add(this.textBoxFftValuesCoherent);

            // CSV files
            this.label10 = new Label { Text = "Folder:", Location = new Point(8, 15), AutoSize = true };
            this.textBoxCsvFileFolder = new TextBox { ReadOnly = true, Location = new Point(180, 12), Size = new Size(500, 20) };
            this.btnSelectCsvFolder = new Button { Text = "Select...", Location = new Point(690, 10), Size = new Size(90, 24) };
            this.btnSelectCsvFolder.Click += new System.EventHandler(this.BtnSelectCsvFolder_Click);
            this.chkBoxWriteCsvFileAllValues = new CheckBox { Text = "All values", Location = new Point(8, 48), AutoSize = true };
            this.textBoxCsvFileNameAllValues = new TextBox { ReadOnly = true, Location = new Point(180, 46), Size = new Size(600, 20) };
            this.chkBoxWriteCsvFileCalculated = new CheckBox { Text = "Calculated values", Checked = true, Location = new Point(8, 78), AutoSize = true };
            this.textBoxCsvFileNameCalculated = new TextBox { ReadOnly = true, Location = new Point(180, 76), Size = new Size(600, 20) };
            this.chkBoxWriteFftValues = new CheckBox { Text = "FFT values", Location = new Point(8, 108), AutoSize = true };
            this.textBoxCsvFileNameFftValues = new TextBox { ReadOnly = true, Location = new Point(180, 106), Size = new Size(600, 20) };
            this.chkBoxWriteFftCoherentValues = new CheckBox { Text = "FFT coherent values", Location = new Point(8, 138), AutoSize = true };
            this.textBoxCsvFileNameFftCoherentValues = new TextBox { ReadOnly = true, Location = new Point(180, 136), Size = new Size(600, 20) };
            this.tpCsv.Controls.AddRange(new Control[] { this.label10, this.textBoxCsvFileFolder, this.btnSelectCsvFolder,
                this.chkBoxWriteCsvFileAllValues, this.textBoxCsvFileNameAllValues, this.chkBoxWriteCsvFileCalculated, this.textBoxCsvFileNameCalculated,
                this.chkBoxWriteFftValues, this.textBoxCsvFileNameFftValues, this.chkBoxWriteFftCoherentValues, this.textBoxCsvFileNameFftCoherentValues });

            // Settings: values and FFT chart
            this.groupBox5 = new GroupBox { Text = "Values and FFT chart", Location = new Point(8, 8), Size = new Size(380, 176) };
            this.label16 = new Label { Text = "Graphic:", Location = new Point(8, 25), AutoSize = true };
            this.coBoxChartGraphicToDisplay = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 22), Size = new Size(260, 21) };
            this.coBoxChartGraphicToDisplay.Items.AddRange(new object[] { "All values", "dBu", "dB", "All values and dBu separated", "All values and dBu together" });
            this.coBoxChartGraphicToDisplay.SelectedIndexChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.label27 = new Label { Text = "Chart type:", Location = new Point(8, 52), AutoSize = true };
            this.coBoxChartTypeUserConfigurable = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 49), Size = new Size(260, 21) };
            this.coBoxChartTypeUserConfigurable.Items.AddRange(chartTypes);
            this.coBoxChartTypeUserConfigurable.SelectedIndexChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.label28 = new Label { Text = "X axis:", Location = new Point(8, 79), AutoSize = true };
            this.coBoxXAxisLabelsUserConfigurable = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 76), Size = new Size(260, 21) };
            this.coBoxXAxisLabelsUserConfigurable.Items.AddRange(new object[] { "Time", "Frame index" });
            this.label3 = new Label { Text = "dBu color:", Location = new Point(8, 106), AutoSize = true };
            this.coBoxColor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 103), Size = new Size(260, 21) };
            this.coBoxColor.Items.AddRange(new object[] { "Similar to the channel", "Red" });
            this.coBoxColor.SelectedIndexChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.chkBoxShowGraphicUserConfigurable = new CheckBox { Text = "Show graphic", Checked = true, Location = new Point(8, 136), AutoSize = true };
            this.chkBoxAutoScaleUserConfig = new CheckBox { Text = "Auto scale", Checked = true, Location = new Point(180, 136), AutoSize = true };
            this.groupBox5.Controls.AddRange(new Control[] { this.label16, this.coBoxChartGraphicToDisplay, this.label27, this.coBoxChartTypeUserConfigurable,
                this.label28, this.coBoxXAxisLabelsUserConfigurable, this.label3, this.coBoxColor, this.chkBoxShowGraphicUserConfigurable, this.chkBoxAutoScaleUserConfig });

            // Settings: FFT coherent chart
            this.groupBox1 = new GroupBox { Text = "FFT coherent chart", Location = new Point(8, 190), Size = new Size(380, 112) };
            this.label29 = new Label { Text = "Graphic:", Location = new Point(8, 25), AutoSize = true };
            this.coBoxChartGraphicCoherent = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 22), Size = new Size(260, 21) };
            this.coBoxChartGraphicCoherent.Items.AddRange(new object[] { "dB", "dBu" });
            this.coBoxChartGraphicCoherent.SelectedIndexChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.label17 = new Label { Text = "Chart type:", Location = new Point(8, 52), AutoSize = true };
            this.coBoxChartTypeGraphicCoherent = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 49), Size = new Size(260, 21) };
            this.coBoxChartTypeGraphicCoherent.Items.AddRange(chartTypes);
            this.coBoxChartTypeGraphicCoherent.SelectedIndexChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.chkBoxShowGraphicCoherent = new CheckBox { Text = "Show graphic", Checked = true, Location = new Point(8, 80), AutoSize = true };
            this.chkBoxAutoScaleCoherent = new CheckBox { Text = "Auto scale", Checked = true, Location = new Point(180, 80), AutoSize = true };
            this.groupBox1.Controls.AddRange(new Control[] { this.label29, this.coBoxChartGraphicCoherent, this.label17, this.coBoxChartTypeGraphicCoherent,
                this.chkBoxShowGraphicCoherent, this.chkBoxAutoScaleCoherent });

            // Settings: calculated values chart
            this.groupBox2 = new GroupBox { Text = "Calculated values chart", Location = new Point(8, 308), Size = new Size(380, 164) };
            this.label18 = new Label { Text = "Value:", Location = new Point(8, 25), AutoSize = true };
            this.coBoxCalculatedType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 22), Size = new Size(260, 21) };
            this.coBoxCalculatedType.Items.Add("Average values");
            this.label19 = new Label { Text = "Chart type:", Location = new Point(8, 52), AutoSize = true };
            this.coBoxChartTypeCalculated = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 49), Size = new Size(260, 21) };
            this.coBoxChartTypeCalculated.Items.AddRange(chartTypes);
            this.label14 = new Label { Text = "X axis:", Location = new Point(8, 79), AutoSize = true };
            this.coBoxXAxisLabelsCalcValues = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 76), Size = new Size(260, 21) };
            this.coBoxXAxisLabelsCalcValues.Items.AddRange(new object[] { "Time", "Interval index" });
            this.label26 = new Label { Text = "Intervals to display:", Location = new Point(8, 106), AutoSize = true };
            this.numUDMaxIntervalsToDisplay = new NumericUpDown { Minimum = 1, Maximum = 100000, Value = 100, Location = new Point(130, 103), Size = new Size(240, 20) };
            this.chkBoxShowGraphicCalculated = new CheckBox { Text = "Show graphic", Checked = true, Location = new Point(8, 134), AutoSize = true };
            this.chBoxAutoScaleCalculated = new CheckBox { Text = "Auto scale", Checked = true, Location = new Point(180, 134), AutoSize = true };
            this.groupBox2.Controls.AddRange(new Control[] { this.label18, this.coBoxCalculatedType, this.label19, this.coBoxChartTypeCalculated,
                this.label14, this.coBoxXAxisLabelsCalcValues, this.label26, this.numUDMaxIntervalsToDisplay, this.chkBoxShowGraphicCalculated, this.chBoxAutoScaleCalculated });

            // Settings: FFT
            this.groupBox3 = new GroupBox { Text = "FFT", Location = new Point(396, 8), Size = new Size(380, 176) };
            this.label22 = new Label { Text = "Window function:", Location = new Point(8, 25), AutoSize = true };
            this.coBoxWindowFunction = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(180, 22), Size = new Size(190, 21) };
            this.label21 = new Label { Text = "Overlap (0 - 0.98):", Location = new Point(8, 52), AutoSize = true };
            this.textBoxOverlap = new TextBox { Location = new Point(180, 49), Size = new Size(190, 20) };
            this.label25 = new Label { Text = "Sine frequency [Hz]:", Location = new Point(8, 79), AutoSize = true };
            this.textBoxSineSignalFrequency = new TextBox { Text = "1000", Location = new Point(180, 76), Size = new Size(190, 20) };
            this.label23 = new Label { Text = "Ignore below [Hz]:", Location = new Point(8, 106), AutoSize = true };
            this.textBoxFrequIgnoreBelow = new TextBox { Text = "1", Location = new Point(180, 103), Size = new Size(190, 20) };
            this.label24 = new Label { Text = "Ignore above [Hz] (0 = none):", Location = new Point(8, 133), AutoSize = true };
            this.textBoxFrequIgnoreAbove = new TextBox { Text = "0", Location = new Point(180, 130), Size = new Size(190, 20) };
            this.groupBox3.Controls.AddRange(new Control[] { this.label22, this.coBoxWindowFunction, this.label21, this.textBoxOverlap,
                this.label25, this.textBoxSineSignalFrequency, this.label23, this.textBoxFrequIgnoreBelow, this.label24, this.textBoxFrequIgnoreAbove });
            this.groupBox7 = new GroupBox { Text = "FFT spectrum size", Location = new Point(396, 190), Size = new Size(380, 52) };
            this.coBoxSpectrumSize = new ComboBox { Text = "4096", Location = new Point(180, 20), Size = new Size(190, 21) };
            this.coBoxSpectrumSize.Items.AddRange(new object[] { "256", "512", "1024", "2048", "4096", "8192", "16384" });
            this.coBoxSpectrumSize.TextChanged += new System.EventHandler(this.CoBoxFftChart_Changed);
            this.groupBox7.Controls.Add(this.coBoxSpectrumSize);

            // Settings: values display
            this.groupBox4 = new GroupBox { Text = "Values", Location = new Point(396, 248), Size = new Size(380, 128) };
            this.label11 = new Label { Text = "Decimal places:", Location = new Point(8, 25), AutoSize = true };
            this.numUDDecimalPlaces = new NumericUpDown { Maximum = 12, Value = 4, Location = new Point(180, 22), Size = new Size(190, 20) };
            this.numUDDecimalPlaces.ValueChanged += new System.EventHandler(this.NumUDDecPlaces_ValueChanged);
            this.label20 = new Label { Text = "FFT decimal places:", Location = new Point(8, 52), AutoSize = true };
            this.numUDDecimalPlacesFft = new NumericUpDown { Maximum = 12, Value = 6, Location = new Point(180, 49), Size = new Size(190, 20) };
            this.numUDDecimalPlacesFft.ValueChanged += new System.EventHandler(this.NumUDDecimalPlacesFft_ValueChanged);
            this.chkBoxDisplayFftValues = new CheckBox { Text = "Display FFT and signal values", Checked = true, Location = new Point(8, 78), AutoSize = true };
            this.chkBoxDisplayFftCoherentValues = new CheckBox { Text = "Display FFT coherent values", Checked = true, Location = new Point(8, 100), AutoSize = true };
            this.groupBox4.Controls.AddRange(new Control[] { this.label11, this.numUDDecimalPlaces, this.label20, this.numUDDecimalPlacesFft,
                this.chkBoxDisplayFftValues, this.chkBoxDisplayFftCoherentValues });

            // Settings: remote
            this.groupBox6 = new GroupBox { Text = "Remote", Location = new Point(396, 382), Size = new Size(380, 52) };
            this.label13 = new Label { Text = "IP addresses:", Location = new Point(8, 23), AutoSize = true };
            this.textBoxIPAddresses = new TextBox { Location = new Point(110, 20), Size = new Size(170, 20) };
            this.buttonRemote = new Button { Text = "Remote", Location = new Point(290, 18), Size = new Size(80, 24) };
            this.buttonRemote.Click += new System.EventHandler(this.ButtonRemote_Click);
            this.groupBox6.Controls.AddRange(new Control[] { this.label13, this.textBoxIPAddresses, this.buttonRemote });
            this.tpSettings.Controls.AddRange(new Control[] { this.groupBox5, this.groupBox1, this.groupBox2, this.groupBox3, this.groupBox7, this.groupBox4, this.groupBox6 });

            // components
            this.timerPause = new Timer(this.components);
            this.timerPause.Tick += new System.EventHandler(this.TimerPause_Tick);
            this.backgroundWorker1 = new BackgroundWorker();
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.saveFileDialog1 = new SaveFileDialog();

            // form
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1200, 820);
            this.Controls.AddRange(new Control[] { this.label1, this.coBoxModules, this.lvChannelList,
                this.label2, this.textBoxSampleFrequency, this.label9, this.textBoxActualFrequency, this.label5, this.coBoxNumOfFrames,
                this.label8, this.lblDuration, this.label6, this.textBoxNumberOfSelectedChannels, this.label4, this.textBoxNumberOfValues,
                this.label7, this.textBoxTime, this.coBoxTimeUnit, this.label12, this.numUDStopAfterIntervals,
                this.gbSCUGain, this.gbApplyFilter, this.gbAdq412,
                this.btnSetConfig, this.btnStartStop, this.btnCalculateFft, this.btnSaveLastInterval,
                this.btnReset, this.btnClear, this.btnInfo, this.btnClose, this.pBarIntervals, this.textBoxProgress, this.tabControl1 });
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "FormMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "AIReadInterval";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.FormMain_FormClosed);
        }

        #endregion
    }
}
