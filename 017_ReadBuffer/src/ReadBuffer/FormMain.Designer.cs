namespace ReadBuffer
{
  partial class FormMain
  {
    private System.ComponentModel.IContainer components;


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
      System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
      this.label1 = new System.Windows.Forms.Label();
      this.coBoxModules = new System.Windows.Forms.ComboBox();
      this.btnReset = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.btnInfo = new System.Windows.Forms.Button();
      this.btnClear = new System.Windows.Forms.Button();
      this.btnStartStop = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.textBoxSampleFrequency = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.coBoxNumOfValues = new System.Windows.Forms.ComboBox();
      this.textBoxInfo = new System.Windows.Forms.TextBox();
      this.label8 = new System.Windows.Forms.Label();
      this.lblDuration = new System.Windows.Forms.Label();
      this.textBoxActualFrequency = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
      this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
      this.contxtMnuStripChart = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.tsMenuItemSaveGraphic = new System.Windows.Forms.ToolStripMenuItem();
      this.tsMnuItemCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
      this.chkBoxDisplayTextValues = new System.Windows.Forms.CheckBox();
      this.coBoxChartType = new System.Windows.Forms.ComboBox();
      this.label11 = new System.Windows.Forms.Label();
      this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
      this.tabControl2 = new System.Windows.Forms.TabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.label12 = new System.Windows.Forms.Label();
      this.coBoxXAxisLabels = new System.Windows.Forms.ComboBox();
      this.tabControl1 = new ReadBuffer.Utility.CustomTabControl();
      this.tabPageDigital = new System.Windows.Forms.TabPage();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rbAlignVertical = new System.Windows.Forms.RadioButton();
      this.rbAlignAuto = new System.Windows.Forms.RadioButton();
      this.tabPageAnalogInput = new System.Windows.Forms.TabPage();
      this.label3 = new System.Windows.Forms.Label();
      this.coBoxChannels = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.coBoxRanges = new System.Windows.Forms.ComboBox();
      this.tabPageCounter = new System.Windows.Forms.TabPage();
      this.coBoxClockSource = new System.Windows.Forms.ComboBox();
      this.label10 = new System.Windows.Forms.Label();
      this.coBoxCntrStartValue = new System.Windows.Forms.ComboBox();
      this.label7 = new System.Windows.Forms.Label();
      this.coBoxCntrModes = new System.Windows.Forms.ComboBox();
      this.label6 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
      this.contxtMnuStripChart.SuspendLayout();
      this.tabControl2.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabPageDigital.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.tabPageAnalogInput.SuspendLayout();
      this.tabPageCounter.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(9, 15);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(42, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Module";
      // 
      // coBoxModules
      // 
      this.coBoxModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.coBoxModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxModules.FormattingEnabled = true;
      this.coBoxModules.Location = new System.Drawing.Point(64, 12);
      this.coBoxModules.MaxDropDownItems = 32;
      this.coBoxModules.Name = "coBoxModules";
      this.coBoxModules.Size = new System.Drawing.Size(517, 21);
      this.coBoxModules.TabIndex = 1;
      this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);
      // 
      // btnReset
      // 
      this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnReset.Location = new System.Drawing.Point(587, 10);
      this.btnReset.Name = "btnReset";
      this.btnReset.Size = new System.Drawing.Size(75, 23);
      this.btnReset.TabIndex = 2;
      this.btnReset.Text = "Reset";
      this.btnReset.UseVisualStyleBackColor = true;
      this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
      // 
      // btnClose
      // 
      this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnClose.Location = new System.Drawing.Point(587, 442);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 23);
      this.btnClose.TabIndex = 3;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
      // 
      // btnInfo
      // 
      this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnInfo.Location = new System.Drawing.Point(12, 442);
      this.btnInfo.Name = "btnInfo";
      this.btnInfo.Size = new System.Drawing.Size(40, 23);
      this.btnInfo.TabIndex = 4;
      this.btnInfo.Text = "Info";
      this.btnInfo.UseVisualStyleBackColor = true;
      this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
      // 
      // btnClear
      // 
      this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnClear.Location = new System.Drawing.Point(58, 442);
      this.btnClear.Name = "btnClear";
      this.btnClear.Size = new System.Drawing.Size(75, 23);
      this.btnClear.TabIndex = 5;
      this.btnClear.Text = "Clear";
      this.btnClear.UseVisualStyleBackColor = true;
      this.btnClear.Click += new System.EventHandler(this.BtnClear_Click);
      // 
      // btnStartStop
      // 
      this.btnStartStop.Location = new System.Drawing.Point(587, 171);
      this.btnStartStop.Name = "btnStartStop";
      this.btnStartStop.Size = new System.Drawing.Size(75, 23);
      this.btnStartStop.TabIndex = 6;
      this.btnStartStop.Text = "Start";
      this.btnStartStop.UseVisualStyleBackColor = true;
      this.btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(329, 46);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(114, 13);
      this.label2.TabIndex = 7;
      this.label2.Text = "Sample frequency [Hz]";
      // 
      // textBoxSampleFrequency
      // 
      this.textBoxSampleFrequency.Location = new System.Drawing.Point(452, 43);
      this.textBoxSampleFrequency.Name = "textBoxSampleFrequency";
      this.textBoxSampleFrequency.Size = new System.Drawing.Size(129, 20);
      this.textBoxSampleFrequency.TabIndex = 8;
      this.textBoxSampleFrequency.Text = "10";
      this.textBoxSampleFrequency.TextChanged += new System.EventHandler(this.TxtBoxSampleFrequency_TextChanged);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(329, 98);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(90, 13);
      this.label5.TabIndex = 14;
      this.label5.Text = "Number of values";
      // 
      // coBoxNumOfValues
      // 
      this.coBoxNumOfValues.FormattingEnabled = true;
      this.coBoxNumOfValues.Items.AddRange(new object[] {
            "50",
            "100",
            "500",
            "1000",
            "5000",
            "10000",
            "50000"});
      this.coBoxNumOfValues.Location = new System.Drawing.Point(452, 95);
      this.coBoxNumOfValues.Name = "coBoxNumOfValues";
      this.coBoxNumOfValues.Size = new System.Drawing.Size(129, 21);
      this.coBoxNumOfValues.TabIndex = 15;
      this.coBoxNumOfValues.Text = "50";
      this.coBoxNumOfValues.TextChanged += new System.EventHandler(this.CoBoxNumOfValues_TextChanged);
      // 
      // textBoxInfo
      // 
      this.textBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxInfo.Font = new System.Drawing.Font("Courier New", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.textBoxInfo.Location = new System.Drawing.Point(0, 0);
      this.textBoxInfo.Multiline = true;
      this.textBoxInfo.Name = "textBoxInfo";
      this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxInfo.Size = new System.Drawing.Size(642, 211);
      this.textBoxInfo.TabIndex = 16;
      this.textBoxInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxInfo_KeyDown);
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(329, 122);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(64, 13);
      this.label8.TabIndex = 18;
      this.label8.Text = "Time to wait";
      // 
      // lblDuration
      // 
      this.lblDuration.AutoSize = true;
      this.lblDuration.Location = new System.Drawing.Point(449, 122);
      this.lblDuration.Name = "lblDuration";
      this.lblDuration.Size = new System.Drawing.Size(13, 13);
      this.lblDuration.TabIndex = 19;
      this.lblDuration.Text = "0";
      // 
      // textBoxActualFrequency
      // 
      this.textBoxActualFrequency.Location = new System.Drawing.Point(452, 69);
      this.textBoxActualFrequency.Name = "textBoxActualFrequency";
      this.textBoxActualFrequency.ReadOnly = true;
      this.textBoxActualFrequency.Size = new System.Drawing.Size(129, 20);
      this.textBoxActualFrequency.TabIndex = 20;
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(329, 72);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(87, 13);
      this.label9.TabIndex = 21;
      this.label9.Text = "Actual frequency";
      // 
      // backgroundWorker1
      // 
      this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
      this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
      // 
      // chart1
      // 
      chartArea1.Area3DStyle.WallWidth = 0;
      chartArea1.AxisX.MinorGrid.Enabled = true;
      chartArea1.AxisX.MinorGrid.LineColor = System.Drawing.Color.DarkGray;
      chartArea1.AxisX.MinorTickMark.Enabled = true;
      chartArea1.AxisX.MinorTickMark.LineColor = System.Drawing.Color.DarkGray;
      chartArea1.CursorX.IsUserSelectionEnabled = true;
      chartArea1.CursorY.IsUserSelectionEnabled = true;
      chartArea1.Name = "ChartArea1";
      this.chart1.ChartAreas.Add(chartArea1);
      this.chart1.ContextMenuStrip = this.contxtMnuStripChart;
      this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.chart1.Location = new System.Drawing.Point(0, 0);
      this.chart1.Name = "chart1";
      this.chart1.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Pastel;
      series1.ChartArea = "ChartArea1";
      series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
      series1.IsXValueIndexed = true;
      series1.Name = "Series1";
      this.chart1.Series.Add(series1);
      this.chart1.Size = new System.Drawing.Size(642, 211);
      this.chart1.TabIndex = 22;
      this.chart1.Text = "chart1";
      // 
      // contxtMnuStripChart
      // 
      this.contxtMnuStripChart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemSaveGraphic,
            this.tsMnuItemCopyToClipboard});
      this.contxtMnuStripChart.Name = "contxtMnuStripChart";
      this.contxtMnuStripChart.Size = new System.Drawing.Size(172, 48);
      // 
      // tsMenuItemSaveGraphic
      // 
      this.tsMenuItemSaveGraphic.Name = "tsMenuItemSaveGraphic";
      this.tsMenuItemSaveGraphic.Size = new System.Drawing.Size(171, 22);
      this.tsMenuItemSaveGraphic.Text = "Save Graphic...";
      this.tsMenuItemSaveGraphic.Click += new System.EventHandler(this.TsMenuItemSaveGraphic_Click);
      // 
      // tsMnuItemCopyToClipboard
      // 
      this.tsMnuItemCopyToClipboard.Name = "tsMnuItemCopyToClipboard";
      this.tsMnuItemCopyToClipboard.Size = new System.Drawing.Size(171, 22);
      this.tsMnuItemCopyToClipboard.Text = "Copy to Clipboard";
      this.tsMnuItemCopyToClipboard.Click += new System.EventHandler(this.TsMnuItemCopyToClipboard_Click);
      // 
      // chkBoxDisplayTextValues
      // 
      this.chkBoxDisplayTextValues.AutoSize = true;
      this.chkBoxDisplayTextValues.Location = new System.Drawing.Point(19, 172);
      this.chkBoxDisplayTextValues.Name = "chkBoxDisplayTextValues";
      this.chkBoxDisplayTextValues.Size = new System.Drawing.Size(114, 17);
      this.chkBoxDisplayTextValues.TabIndex = 24;
      this.chkBoxDisplayTextValues.Text = "Display text values";
      this.chkBoxDisplayTextValues.UseVisualStyleBackColor = true;
      // 
      // coBoxChartType
      // 
      this.coBoxChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxChartType.FormattingEnabled = true;
      this.coBoxChartType.Items.AddRange(new object[] {
            "Line",
            "Stepline",
            "Line + Markers",
            "Stepline + Markers",
            "Point"});
      this.coBoxChartType.Location = new System.Drawing.Point(452, 143);
      this.coBoxChartType.Name = "coBoxChartType";
      this.coBoxChartType.Size = new System.Drawing.Size(129, 21);
      this.coBoxChartType.TabIndex = 26;
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(329, 146);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(85, 13);
      this.label11.TabIndex = 27;
      this.label11.Text = "Chart series type";
      // 
      // saveFileDialog1
      // 
      this.saveFileDialog1.Filter = "PNG files (*.png)|*.png|Gif files (*.gif)|*.gif|BMP files (*.bmp)|*.bmp|Tiff files (*.tif)|*.tif|Jpeg files (*.jpg)|*.jpg";
      this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.SaveFileDialog1_FileOk);
      // 
      // tabControl2
      // 
      this.tabControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl2.Controls.Add(this.tabPage1);
      this.tabControl2.Controls.Add(this.tabPage2);
      this.tabControl2.Location = new System.Drawing.Point(12, 199);
      this.tabControl2.Name = "tabControl2";
      this.tabControl2.SelectedIndex = 0;
      this.tabControl2.Size = new System.Drawing.Size(650, 237);
      this.tabControl2.TabIndex = 28;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.chart1);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(642, 211);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "Graph";
      this.tabPage1.UseVisualStyleBackColor = true;
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.textBoxInfo);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Size = new System.Drawing.Size(642, 211);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Text values";
      this.tabPage2.UseVisualStyleBackColor = true;
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Location = new System.Drawing.Point(329, 175);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(91, 13);
      this.label12.TabIndex = 30;
      this.label12.Text = "Chart x-axis labels";
      // 
      // coBoxXAxisLabels
      // 
      this.coBoxXAxisLabels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxXAxisLabels.FormattingEnabled = true;
      this.coBoxXAxisLabels.Items.AddRange(new object[] {
            "Time",
            "Value index"});
      this.coBoxXAxisLabels.Location = new System.Drawing.Point(452, 172);
      this.coBoxXAxisLabels.Name = "coBoxXAxisLabels";
      this.coBoxXAxisLabels.Size = new System.Drawing.Size(129, 21);
      this.coBoxXAxisLabels.TabIndex = 29;
      // 
      // tabControl1
      // 
      this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.Buttons;
      this.tabControl1.Controls.Add(this.tabPageDigital);
      this.tabControl1.Controls.Add(this.tabPageAnalogInput);
      this.tabControl1.Controls.Add(this.tabPageCounter);
      this.tabControl1.Location = new System.Drawing.Point(12, 43);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(310, 123);
      this.tabControl1.TabIndex = 17;
      // 
      // tabPageDigital
      // 
      this.tabPageDigital.Controls.Add(this.groupBox1);
      this.tabPageDigital.Location = new System.Drawing.Point(4, 25);
      this.tabPageDigital.Name = "tabPageDigital";
      this.tabPageDigital.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageDigital.Size = new System.Drawing.Size(302, 94);
      this.tabPageDigital.TabIndex = 2;
      this.tabPageDigital.Text = "DIO Module";
      this.tabPageDigital.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.rbAlignVertical);
      this.groupBox1.Controls.Add(this.rbAlignAuto);
      this.groupBox1.Location = new System.Drawing.Point(6, 6);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(124, 76);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = " Chart alignment";
      // 
      // rbAlignVertical
      // 
      this.rbAlignVertical.AutoSize = true;
      this.rbAlignVertical.Checked = true;
      this.rbAlignVertical.Location = new System.Drawing.Point(6, 20);
      this.rbAlignVertical.Name = "rbAlignVertical";
      this.rbAlignVertical.Size = new System.Drawing.Size(60, 17);
      this.rbAlignVertical.TabIndex = 1;
      this.rbAlignVertical.TabStop = true;
      this.rbAlignVertical.Text = "Vertical";
      this.rbAlignVertical.UseVisualStyleBackColor = true;
      // 
      // rbAlignAuto
      // 
      this.rbAlignAuto.AutoSize = true;
      this.rbAlignAuto.Location = new System.Drawing.Point(6, 46);
      this.rbAlignAuto.Name = "rbAlignAuto";
      this.rbAlignAuto.Size = new System.Drawing.Size(47, 17);
      this.rbAlignAuto.TabIndex = 0;
      this.rbAlignAuto.Text = "Auto";
      this.rbAlignAuto.UseVisualStyleBackColor = true;
      // 
      // tabPageAnalogInput
      // 
      this.tabPageAnalogInput.Controls.Add(this.label3);
      this.tabPageAnalogInput.Controls.Add(this.coBoxChannels);
      this.tabPageAnalogInput.Controls.Add(this.label4);
      this.tabPageAnalogInput.Controls.Add(this.coBoxRanges);
      this.tabPageAnalogInput.Location = new System.Drawing.Point(4, 25);
      this.tabPageAnalogInput.Name = "tabPageAnalogInput";
      this.tabPageAnalogInput.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageAnalogInput.Size = new System.Drawing.Size(302, 94);
      this.tabPageAnalogInput.TabIndex = 0;
      this.tabPageAnalogInput.Text = "AI Module";
      this.tabPageAnalogInput.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 9);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(46, 13);
      this.label3.TabIndex = 10;
      this.label3.Text = "Channel";
      // 
      // coBoxChannels
      // 
      this.coBoxChannels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxChannels.FormattingEnabled = true;
      this.coBoxChannels.Location = new System.Drawing.Point(55, 6);
      this.coBoxChannels.MaxDropDownItems = 32;
      this.coBoxChannels.Name = "coBoxChannels";
      this.coBoxChannels.Size = new System.Drawing.Size(54, 21);
      this.coBoxChannels.TabIndex = 11;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(10, 36);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(39, 13);
      this.label4.TabIndex = 12;
      this.label4.Text = "Range";
      // 
      // coBoxRanges
      // 
      this.coBoxRanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.coBoxRanges.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxRanges.FormattingEnabled = true;
      this.coBoxRanges.Location = new System.Drawing.Point(55, 33);
      this.coBoxRanges.Name = "coBoxRanges";
      this.coBoxRanges.Size = new System.Drawing.Size(241, 21);
      this.coBoxRanges.TabIndex = 13;
      // 
      // tabPageCounter
      // 
      this.tabPageCounter.Controls.Add(this.coBoxClockSource);
      this.tabPageCounter.Controls.Add(this.label10);
      this.tabPageCounter.Controls.Add(this.coBoxCntrStartValue);
      this.tabPageCounter.Controls.Add(this.label7);
      this.tabPageCounter.Controls.Add(this.coBoxCntrModes);
      this.tabPageCounter.Controls.Add(this.label6);
      this.tabPageCounter.Location = new System.Drawing.Point(4, 25);
      this.tabPageCounter.Name = "tabPageCounter";
      this.tabPageCounter.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageCounter.Size = new System.Drawing.Size(302, 94);
      this.tabPageCounter.TabIndex = 1;
      this.tabPageCounter.Text = "Counter Module";
      this.tabPageCounter.UseVisualStyleBackColor = true;
      // 
      // coBoxClockSource
      // 
      this.coBoxClockSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxClockSource.FormattingEnabled = true;
      this.coBoxClockSource.Location = new System.Drawing.Point(83, 33);
      this.coBoxClockSource.Name = "coBoxClockSource";
      this.coBoxClockSource.Size = new System.Drawing.Size(213, 21);
      this.coBoxClockSource.TabIndex = 5;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(8, 38);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(69, 13);
      this.label10.TabIndex = 4;
      this.label10.Text = "Clock source";
      // 
      // coBoxCntrStartValue
      // 
      this.coBoxCntrStartValue.FormattingEnabled = true;
      this.coBoxCntrStartValue.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "10000",
            "65535"});
      this.coBoxCntrStartValue.Location = new System.Drawing.Point(83, 60);
      this.coBoxCntrStartValue.Name = "coBoxCntrStartValue";
      this.coBoxCntrStartValue.Size = new System.Drawing.Size(121, 21);
      this.coBoxCntrStartValue.TabIndex = 3;
      this.coBoxCntrStartValue.Text = "65535";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(8, 62);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(58, 13);
      this.label7.TabIndex = 2;
      this.label7.Text = "Start value";
      // 
      // coBoxCntrModes
      // 
      this.coBoxCntrModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.coBoxCntrModes.FormattingEnabled = true;
      this.coBoxCntrModes.Items.AddRange(new object[] {
            "Mode 0: Change state at zero",
            "Mode 1: Retriggerable \"One Shot\"",
            "Mode 2: Asymmetric divider",
            "Mode 3: Symmetric divider",
            "Mode 4: Counter start by software trigger",
            "Mode 5: Counter start by hardware trigger"});
      this.coBoxCntrModes.Location = new System.Drawing.Point(83, 6);
      this.coBoxCntrModes.Name = "coBoxCntrModes";
      this.coBoxCntrModes.Size = new System.Drawing.Size(213, 21);
      this.coBoxCntrModes.TabIndex = 1;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(8, 9);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(34, 13);
      this.label6.TabIndex = 0;
      this.label6.Text = "Mode";
      // 
      // FormMain
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(674, 472);
      this.Controls.Add(this.label12);
      this.Controls.Add(this.coBoxXAxisLabels);
      this.Controls.Add(this.tabControl2);
      this.Controls.Add(this.label11);
      this.Controls.Add(this.coBoxChartType);
      this.Controls.Add(this.chkBoxDisplayTextValues);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.textBoxActualFrequency);
      this.Controls.Add(this.lblDuration);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.coBoxNumOfValues);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.textBoxSampleFrequency);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btnStartStop);
      this.Controls.Add(this.btnClear);
      this.Controls.Add(this.btnInfo);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.btnReset);
      this.Controls.Add(this.coBoxModules);
      this.Controls.Add(this.label1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(690, 350);
      this.Name = "frmMain";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "CYNOTEC - ReadBuffer";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
      this.Load += new System.EventHandler(this.FormMain_Load);
      ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
      this.contxtMnuStripChart.ResumeLayout(false);
      this.tabControl2.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.tabPage2.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.tabPageDigital.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.tabPageAnalogInput.ResumeLayout(false);
      this.tabPageAnalogInput.PerformLayout();
      this.tabPageCounter.ResumeLayout(false);
      this.tabPageCounter.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private ReadBuffer.Utility.CustomTabControl tabControl1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox coBoxModules;
    private System.Windows.Forms.Button btnReset;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.Button btnInfo;
    private System.Windows.Forms.Button btnClear;
    private System.Windows.Forms.Button btnStartStop;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox textBoxSampleFrequency;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.ComboBox coBoxChannels;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.ComboBox coBoxRanges;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.ComboBox coBoxNumOfValues;
    private System.Windows.Forms.TextBox textBoxInfo;
    private System.Windows.Forms.TabPage tabPageAnalogInput;
    private System.Windows.Forms.TabPage tabPageCounter;
    private System.Windows.Forms.ComboBox coBoxCntrModes;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TabPage tabPageDigital;
    private System.Windows.Forms.ComboBox coBoxCntrStartValue;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label lblDuration;
    private System.Windows.Forms.TextBox textBoxActualFrequency;
    private System.Windows.Forms.Label label9;
    private System.ComponentModel.BackgroundWorker backgroundWorker1;
    private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
    private System.Windows.Forms.ComboBox coBoxClockSource;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.CheckBox chkBoxDisplayTextValues;
    private System.Windows.Forms.ComboBox coBoxChartType;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.ContextMenuStrip contxtMnuStripChart;
    private System.Windows.Forms.ToolStripMenuItem tsMenuItemSaveGraphic;
    private System.Windows.Forms.ToolStripMenuItem tsMnuItemCopyToClipboard;
    private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton rbAlignAuto;
    private System.Windows.Forms.RadioButton rbAlignVertical;
    private System.Windows.Forms.TabControl tabControl2;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.ComboBox coBoxXAxisLabels;
  }
}
