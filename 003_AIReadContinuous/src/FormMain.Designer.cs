namespace AIReadContinuous
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.btnClear = new System.Windows.Forms.Button();
            this.btnInfo = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.coBoxModules = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSampleFrequency = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.contextMnuChanList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMnuItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuItemInvertSelection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuItemSelectNone = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMnuItemSetRange = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxNumberOfSelectedChannels = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxActualFrequency = new System.Windows.Forms.TextBox();
            this.coBoxStopAfterFrames = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.coBoxXAxisLabels = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.coBoxChartType = new System.Windows.Forms.ComboBox();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.contextMnuStripChart = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMenuItemSaveGraphic = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMnuItemCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tpGraph = new System.Windows.Forms.TabPage();
            this.tpInfo = new System.Windows.Forms.TabPage();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.tpTrigger = new System.Windows.Forms.TabPage();
            this.label23 = new System.Windows.Forms.Label();
            this.textBoxTriggerDescription = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.chkBoxTriggerStopFallingEdge0 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStopRisingEdge0 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStopFallingEdge1 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStopRisingEdge1 = new System.Windows.Forms.CheckBox();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkBoxChannelListPerTrigger = new System.Windows.Forms.CheckBox();
            this.chkBoxAutomaticRearm = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerTimeout = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.chkBoxTriggerStartFallingEdge0 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStartRisingEdge0 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStartFallingEdge1 = new System.Windows.Forms.CheckBox();
            this.chkBoxTriggerStartRisingEdge1 = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxTriggerTimeout = new System.Windows.Forms.TextBox();
            this.textBoxDisplaySeconds = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxFramesToDisplay = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxFramesAcquired = new System.Windows.Forms.TextBox();
            this.progressUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.graphicUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.chkBoxShowLegend = new System.Windows.Forms.CheckBox();
            this.textBoxFramesDisplayed = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBoxFramesSkipped = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.lblAcquisitionStatus = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.gbAdq412 = new System.Windows.Forms.GroupBox();
            this.cbAutoRange = new System.Windows.Forms.CheckBox();
            this.btnToggleRangeCh0 = new System.Windows.Forms.Button();
            this.btnToggleRangeCh1 = new System.Windows.Forms.Button();
            this.tbAverageValue = new System.Windows.Forms.TextBox();
            this.lvChannelList = new AIReadContinuous.Utility.ListViewWithComboBox();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMnuChanList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.contextMnuStripChart.SuspendLayout();
            this.tabControlMain.SuspendLayout();
            this.tpGraph.SuspendLayout();
            this.tpInfo.SuspendLayout();
            this.tpTrigger.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbAdq412.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClear.Location = new System.Drawing.Point(57, 625);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(40, 23);
            this.btnClear.TabIndex = 11;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnInfo.Location = new System.Drawing.Point(11, 625);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(40, 23);
            this.btnInfo.TabIndex = 10;
            this.btnInfo.Text = "Info";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(882, 625);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(614, 9);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 8;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            // 
            // coBoxModules
            // 
            this.coBoxModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxModules.FormattingEnabled = true;
            this.coBoxModules.Location = new System.Drawing.Point(63, 11);
            this.coBoxModules.MaxDropDownItems = 32;
            this.coBoxModules.Name = "coBoxModules";
            this.coBoxModules.Size = new System.Drawing.Size(545, 21);
            this.coBoxModules.TabIndex = 7;
            this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(42, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Module";
            // 
            // textBoxSampleFrequency
            // 
            this.textBoxSampleFrequency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSampleFrequency.Location = new System.Drawing.Point(836, 293);
            this.textBoxSampleFrequency.Name = "textBoxSampleFrequency";
            this.textBoxSampleFrequency.Size = new System.Drawing.Size(121, 20);
            this.textBoxSampleFrequency.TabIndex = 13;
            this.textBoxSampleFrequency.Text = "1000";
            this.textBoxSampleFrequency.TextChanged += new System.EventHandler(this.TextBoxSampleFrequency_TextChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(699, 296);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(114, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Sample frequency [Hz]";
            // 
            // contextMnuChanList
            // 
            this.contextMnuChanList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMnuItemSelectAll,
            this.tsMnuItemInvertSelection,
            this.tsMnuItemSelectNone,
            this.toolStripSeparator1,
            this.tsMnuItemSetRange});
            this.contextMnuChanList.Name = "contxtMnuStripChanList";
            this.contextMnuChanList.Size = new System.Drawing.Size(177, 98);
            this.contextMnuChanList.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMnuStripChanList_Opening);
            // 
            // tsMnuItemSelectAll
            // 
            this.tsMnuItemSelectAll.Name = "tsMnuItemSelectAll";
            this.tsMnuItemSelectAll.Size = new System.Drawing.Size(176, 22);
            this.tsMnuItemSelectAll.Text = "Select All Channels";
            this.tsMnuItemSelectAll.Click += new System.EventHandler(this.TsMnuItemSelectAll_Click);
            // 
            // tsMnuItemInvertSelection
            // 
            this.tsMnuItemInvertSelection.Name = "tsMnuItemInvertSelection";
            this.tsMnuItemInvertSelection.Size = new System.Drawing.Size(176, 22);
            this.tsMnuItemInvertSelection.Text = "Invert Selection";
            this.tsMnuItemInvertSelection.Click += new System.EventHandler(this.TsMnuItemInvertSelection_Click);
            // 
            // tsMnuItemSelectNone
            // 
            this.tsMnuItemSelectNone.Name = "tsMnuItemSelectNone";
            this.tsMnuItemSelectNone.Size = new System.Drawing.Size(176, 22);
            this.tsMnuItemSelectNone.Text = "Select No Channels";
            this.tsMnuItemSelectNone.Click += new System.EventHandler(this.TsMnuItemSelectNone_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(173, 6);
            // 
            // tsMnuItemSetRange
            // 
            this.tsMnuItemSetRange.Name = "tsMnuItemSetRange";
            this.tsMnuItemSetRange.Size = new System.Drawing.Size(176, 22);
            this.tsMnuItemSetRange.Text = "Set Range";
            // 
            // textBoxNumberOfSelectedChannels
            // 
            this.textBoxNumberOfSelectedChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNumberOfSelectedChannels.Location = new System.Drawing.Point(836, 372);
            this.textBoxNumberOfSelectedChannels.Name = "textBoxNumberOfSelectedChannels";
            this.textBoxNumberOfSelectedChannels.ReadOnly = true;
            this.textBoxNumberOfSelectedChannels.Size = new System.Drawing.Size(121, 20);
            this.textBoxNumberOfSelectedChannels.TabIndex = 39;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(699, 375);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 13);
            this.label6.TabIndex = 38;
            this.label6.Text = "Selected channels";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(699, 322);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(123, 13);
            this.label9.TabIndex = 37;
            this.label9.Text = "Actual sample frequency";
            // 
            // textBoxActualFrequency
            // 
            this.textBoxActualFrequency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxActualFrequency.Location = new System.Drawing.Point(836, 319);
            this.textBoxActualFrequency.Name = "textBoxActualFrequency";
            this.textBoxActualFrequency.ReadOnly = true;
            this.textBoxActualFrequency.Size = new System.Drawing.Size(121, 20);
            this.textBoxActualFrequency.TabIndex = 36;
            // 
            // coBoxStopAfterFrames
            // 
            this.coBoxStopAfterFrames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxStopAfterFrames.FormattingEnabled = true;
            this.coBoxStopAfterFrames.Items.AddRange(new object[] {
            "Infinite",
            "10000",
            "50000",
            "100000",
            "500000",
            "1000000",
            "5000000"});
            this.coBoxStopAfterFrames.Location = new System.Drawing.Point(836, 345);
            this.coBoxStopAfterFrames.MaxDropDownItems = 20;
            this.coBoxStopAfterFrames.Name = "coBoxStopAfterFrames";
            this.coBoxStopAfterFrames.Size = new System.Drawing.Size(121, 21);
            this.coBoxStopAfterFrames.TabIndex = 35;
            this.coBoxStopAfterFrames.Text = "Infinite";
            this.coBoxStopAfterFrames.Leave += new System.EventHandler(this.CoBoxStopAfterFrames_Leave);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(699, 348);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 13);
            this.label5.TabIndex = 34;
            this.label5.Text = "Stop after frames";
            // 
            // coBoxXAxisLabels
            // 
            this.coBoxXAxisLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxXAxisLabels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxXAxisLabels.FormattingEnabled = true;
            this.coBoxXAxisLabels.Items.AddRange(new object[] {
            "Time",
            "Value index"});
            this.coBoxXAxisLabels.Location = new System.Drawing.Point(836, 478);
            this.coBoxXAxisLabels.Name = "coBoxXAxisLabels";
            this.coBoxXAxisLabels.Size = new System.Drawing.Size(121, 21);
            this.coBoxXAxisLabels.TabIndex = 68;
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(699, 481);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(91, 13);
            this.label19.TabIndex = 67;
            this.label19.Text = "Chart x-axis labels";
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(699, 453);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(85, 13);
            this.label10.TabIndex = 66;
            this.label10.Text = "Chart series type";
            // 
            // coBoxChartType
            // 
            this.coBoxChartType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxChartType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxChartType.FormattingEnabled = true;
            this.coBoxChartType.Items.AddRange(new object[] {
            "Line",
            "Line + Markers",
            "Point"});
            this.coBoxChartType.Location = new System.Drawing.Point(836, 450);
            this.coBoxChartType.Name = "coBoxChartType";
            this.coBoxChartType.Size = new System.Drawing.Size(121, 21);
            this.coBoxChartType.TabIndex = 65;
            // 
            // btnStartStop
            // 
            this.btnStartStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartStop.Enabled = false;
            this.btnStartStop.Location = new System.Drawing.Point(882, 532);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(75, 23);
            this.btnStartStop.TabIndex = 64;
            this.btnStartStop.Text = "Start";
            this.btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
            // 
            // chart1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.ContextMenuStrip = this.contextMnuStripChart;
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chart1.Series.Add(series1);
            this.chart1.Size = new System.Drawing.Size(670, 555);
            this.chart1.TabIndex = 69;
            this.chart1.Text = "chart1";
            // 
            // contextMnuStripChart
            // 
            this.contextMnuStripChart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemSaveGraphic,
            this.tsMnuItemCopyToClipboard});
            this.contextMnuStripChart.Name = "contextMnuStripChart";
            this.contextMnuStripChart.Size = new System.Drawing.Size(172, 48);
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
            // tabControlMain
            // 
            this.tabControlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlMain.Controls.Add(this.tpGraph);
            this.tabControlMain.Controls.Add(this.tpInfo);
            this.tabControlMain.Controls.Add(this.tpTrigger);
            this.tabControlMain.Location = new System.Drawing.Point(11, 38);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(678, 581);
            this.tabControlMain.TabIndex = 70;
            // 
            // tpGraph
            // 
            this.tpGraph.Controls.Add(this.chart1);
            this.tpGraph.Location = new System.Drawing.Point(4, 22);
            this.tpGraph.Name = "tpGraph";
            this.tpGraph.Size = new System.Drawing.Size(670, 555);
            this.tpGraph.TabIndex = 0;
            this.tpGraph.Text = "Graph";
            this.tpGraph.UseVisualStyleBackColor = true;
            // 
            // tpInfo
            // 
            this.tpInfo.Controls.Add(this.textBoxInfo);
            this.tpInfo.Location = new System.Drawing.Point(4, 22);
            this.tpInfo.Name = "tpInfo";
            this.tpInfo.Size = new System.Drawing.Size(670, 555);
            this.tpInfo.TabIndex = 1;
            this.tpInfo.Text = "Info";
            this.tpInfo.UseVisualStyleBackColor = true;
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxInfo.Location = new System.Drawing.Point(0, 0);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInfo.Size = new System.Drawing.Size(670, 555);
            this.textBoxInfo.TabIndex = 0;
            this.textBoxInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxInfo_KeyDown);
            // 
            // tpTrigger
            // 
            this.tpTrigger.Controls.Add(this.label23);
            this.tpTrigger.Controls.Add(this.textBoxTriggerDescription);
            this.tpTrigger.Controls.Add(this.groupBox2);
            this.tpTrigger.Controls.Add(this.groupBox1);
            this.tpTrigger.Location = new System.Drawing.Point(4, 22);
            this.tpTrigger.Name = "tpTrigger";
            this.tpTrigger.Padding = new System.Windows.Forms.Padding(3);
            this.tpTrigger.Size = new System.Drawing.Size(670, 555);
            this.tpTrigger.TabIndex = 2;
            this.tpTrigger.Text = "Trigger";
            this.tpTrigger.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(241, 6);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(94, 13);
            this.label23.TabIndex = 4;
            this.label23.Text = "Trigger description";
            // 
            // textBoxTriggerDescription
            // 
            this.textBoxTriggerDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTriggerDescription.Location = new System.Drawing.Point(240, 22);
            this.textBoxTriggerDescription.Multiline = true;
            this.textBoxTriggerDescription.Name = "textBoxTriggerDescription";
            this.textBoxTriggerDescription.ReadOnly = true;
            this.textBoxTriggerDescription.Size = new System.Drawing.Size(424, 78);
            this.textBoxTriggerDescription.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label18);
            this.groupBox2.Controls.Add(this.label20);
            this.groupBox2.Controls.Add(this.chkBoxTriggerStopFallingEdge0);
            this.groupBox2.Controls.Add(this.chkBoxTriggerStopRisingEdge0);
            this.groupBox2.Controls.Add(this.chkBoxTriggerStopFallingEdge1);
            this.groupBox2.Controls.Add(this.chkBoxTriggerStopRisingEdge1);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Location = new System.Drawing.Point(6, 191);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(216, 102);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Hardware Stop Trigger";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(111, 26);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(13, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "1";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(133, 26);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(13, 13);
            this.label18.TabIndex = 18;
            this.label18.Text = "0";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(6, 26);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(59, 13);
            this.label20.TabIndex = 17;
            this.label20.Text = "Trigger line";
            // 
            // chkBoxTriggerStopFallingEdge0
            // 
            this.chkBoxTriggerStopFallingEdge0.AutoSize = true;
            this.chkBoxTriggerStopFallingEdge0.Location = new System.Drawing.Point(132, 71);
            this.chkBoxTriggerStopFallingEdge0.Name = "chkBoxTriggerStopFallingEdge0";
            this.chkBoxTriggerStopFallingEdge0.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStopFallingEdge0.TabIndex = 16;
            this.chkBoxTriggerStopFallingEdge0.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStopFallingEdge0.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStopEdge_CheckedChanged);
            // 
            // chkBoxTriggerStopRisingEdge0
            // 
            this.chkBoxTriggerStopRisingEdge0.AutoSize = true;
            this.chkBoxTriggerStopRisingEdge0.Location = new System.Drawing.Point(132, 47);
            this.chkBoxTriggerStopRisingEdge0.Name = "chkBoxTriggerStopRisingEdge0";
            this.chkBoxTriggerStopRisingEdge0.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStopRisingEdge0.TabIndex = 15;
            this.chkBoxTriggerStopRisingEdge0.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStopRisingEdge0.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStopEdge_CheckedChanged);
            // 
            // chkBoxTriggerStopFallingEdge1
            // 
            this.chkBoxTriggerStopFallingEdge1.AutoSize = true;
            this.chkBoxTriggerStopFallingEdge1.Location = new System.Drawing.Point(111, 71);
            this.chkBoxTriggerStopFallingEdge1.Name = "chkBoxTriggerStopFallingEdge1";
            this.chkBoxTriggerStopFallingEdge1.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStopFallingEdge1.TabIndex = 14;
            this.chkBoxTriggerStopFallingEdge1.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStopFallingEdge1.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStopEdge_CheckedChanged);
            // 
            // chkBoxTriggerStopRisingEdge1
            // 
            this.chkBoxTriggerStopRisingEdge1.AutoSize = true;
            this.chkBoxTriggerStopRisingEdge1.Location = new System.Drawing.Point(111, 47);
            this.chkBoxTriggerStopRisingEdge1.Name = "chkBoxTriggerStopRisingEdge1";
            this.chkBoxTriggerStopRisingEdge1.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStopRisingEdge1.TabIndex = 13;
            this.chkBoxTriggerStopRisingEdge1.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStopRisingEdge1.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStopEdge_CheckedChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(6, 71);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(64, 13);
            this.label21.TabIndex = 12;
            this.label21.Text = "Falling edge";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(6, 47);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(63, 13);
            this.label22.TabIndex = 11;
            this.label22.Text = "Rising edge";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkBoxChannelListPerTrigger);
            this.groupBox1.Controls.Add(this.chkBoxAutomaticRearm);
            this.groupBox1.Controls.Add(this.chkBoxTriggerTimeout);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.chkBoxTriggerStartFallingEdge0);
            this.groupBox1.Controls.Add(this.chkBoxTriggerStartRisingEdge0);
            this.groupBox1.Controls.Add(this.chkBoxTriggerStartFallingEdge1);
            this.groupBox1.Controls.Add(this.chkBoxTriggerStartRisingEdge1);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.textBoxTriggerTimeout);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(216, 179);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Hardware Start Trigger";
            // 
            // chkBoxChannelListPerTrigger
            // 
            this.chkBoxChannelListPerTrigger.AutoSize = true;
            this.chkBoxChannelListPerTrigger.Location = new System.Drawing.Point(9, 125);
            this.chkBoxChannelListPerTrigger.Name = "chkBoxChannelListPerTrigger";
            this.chkBoxChannelListPerTrigger.Size = new System.Drawing.Size(130, 17);
            this.chkBoxChannelListPerTrigger.TabIndex = 13;
            this.chkBoxChannelListPerTrigger.Text = "Channel list per trigger";
            this.chkBoxChannelListPerTrigger.UseVisualStyleBackColor = true;
            // 
            // chkBoxAutomaticRearm
            // 
            this.chkBoxAutomaticRearm.AutoSize = true;
            this.chkBoxAutomaticRearm.Location = new System.Drawing.Point(9, 148);
            this.chkBoxAutomaticRearm.Name = "chkBoxAutomaticRearm";
            this.chkBoxAutomaticRearm.Size = new System.Drawing.Size(102, 17);
            this.chkBoxAutomaticRearm.TabIndex = 12;
            this.chkBoxAutomaticRearm.Text = "Automatic rearm";
            this.chkBoxAutomaticRearm.UseVisualStyleBackColor = true;
            // 
            // chkBoxTriggerTimeout
            // 
            this.chkBoxTriggerTimeout.AutoSize = true;
            this.chkBoxTriggerTimeout.Location = new System.Drawing.Point(9, 99);
            this.chkBoxTriggerTimeout.Name = "chkBoxTriggerTimeout";
            this.chkBoxTriggerTimeout.Size = new System.Drawing.Size(89, 17);
            this.chkBoxTriggerTimeout.TabIndex = 11;
            this.chkBoxTriggerTimeout.Text = "Time-out [ms]";
            this.chkBoxTriggerTimeout.UseVisualStyleBackColor = true;
            this.chkBoxTriggerTimeout.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerTimeout_CheckedChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(111, 25);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(13, 13);
            this.label17.TabIndex = 10;
            this.label17.Text = "1";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(133, 25);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(13, 13);
            this.label16.TabIndex = 9;
            this.label16.Text = "0";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 25);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(59, 13);
            this.label15.TabIndex = 8;
            this.label15.Text = "Trigger line";
            // 
            // chkBoxTriggerStartFallingEdge0
            // 
            this.chkBoxTriggerStartFallingEdge0.AutoSize = true;
            this.chkBoxTriggerStartFallingEdge0.Location = new System.Drawing.Point(132, 70);
            this.chkBoxTriggerStartFallingEdge0.Name = "chkBoxTriggerStartFallingEdge0";
            this.chkBoxTriggerStartFallingEdge0.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStartFallingEdge0.TabIndex = 7;
            this.chkBoxTriggerStartFallingEdge0.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStartFallingEdge0.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStartEdge_CheckedChanged);
            // 
            // chkBoxTriggerStartRisingEdge0
            // 
            this.chkBoxTriggerStartRisingEdge0.AutoSize = true;
            this.chkBoxTriggerStartRisingEdge0.Location = new System.Drawing.Point(132, 46);
            this.chkBoxTriggerStartRisingEdge0.Name = "chkBoxTriggerStartRisingEdge0";
            this.chkBoxTriggerStartRisingEdge0.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStartRisingEdge0.TabIndex = 6;
            this.chkBoxTriggerStartRisingEdge0.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStartRisingEdge0.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStartEdge_CheckedChanged);
            // 
            // chkBoxTriggerStartFallingEdge1
            // 
            this.chkBoxTriggerStartFallingEdge1.AutoSize = true;
            this.chkBoxTriggerStartFallingEdge1.Location = new System.Drawing.Point(111, 70);
            this.chkBoxTriggerStartFallingEdge1.Name = "chkBoxTriggerStartFallingEdge1";
            this.chkBoxTriggerStartFallingEdge1.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStartFallingEdge1.TabIndex = 5;
            this.chkBoxTriggerStartFallingEdge1.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStartFallingEdge1.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStartEdge_CheckedChanged);
            // 
            // chkBoxTriggerStartRisingEdge1
            // 
            this.chkBoxTriggerStartRisingEdge1.AutoSize = true;
            this.chkBoxTriggerStartRisingEdge1.Location = new System.Drawing.Point(111, 46);
            this.chkBoxTriggerStartRisingEdge1.Name = "chkBoxTriggerStartRisingEdge1";
            this.chkBoxTriggerStartRisingEdge1.Size = new System.Drawing.Size(15, 14);
            this.chkBoxTriggerStartRisingEdge1.TabIndex = 4;
            this.chkBoxTriggerStartRisingEdge1.UseVisualStyleBackColor = true;
            this.chkBoxTriggerStartRisingEdge1.CheckedChanged += new System.EventHandler(this.ChkBoxTriggerStartEdge_CheckedChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 70);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(64, 13);
            this.label14.TabIndex = 3;
            this.label14.Text = "Falling edge";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 46);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(63, 13);
            this.label13.TabIndex = 2;
            this.label13.Text = "Rising edge";
            // 
            // textBoxTriggerTimeout
            // 
            this.textBoxTriggerTimeout.Location = new System.Drawing.Point(111, 99);
            this.textBoxTriggerTimeout.Name = "textBoxTriggerTimeout";
            this.textBoxTriggerTimeout.Size = new System.Drawing.Size(90, 20);
            this.textBoxTriggerTimeout.TabIndex = 1;
            this.textBoxTriggerTimeout.Text = "5000";
            // 
            // textBoxDisplaySeconds
            // 
            this.textBoxDisplaySeconds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDisplaySeconds.Location = new System.Drawing.Point(836, 398);
            this.textBoxDisplaySeconds.Name = "textBoxDisplaySeconds";
            this.textBoxDisplaySeconds.Size = new System.Drawing.Size(121, 20);
            this.textBoxDisplaySeconds.TabIndex = 72;
            this.textBoxDisplaySeconds.Text = "1";
            this.textBoxDisplaySeconds.TextChanged += new System.EventHandler(this.TextBoxDisplaySeconds_TextChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(699, 401);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 71;
            this.label3.Text = "Display width [sec]";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(699, 427);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 13);
            this.label4.TabIndex = 73;
            this.label4.Text = "Frames to display";
            // 
            // textBoxFramesToDisplay
            // 
            this.textBoxFramesToDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFramesToDisplay.Location = new System.Drawing.Point(836, 424);
            this.textBoxFramesToDisplay.Name = "textBoxFramesToDisplay";
            this.textBoxFramesToDisplay.ReadOnly = true;
            this.textBoxFramesToDisplay.Size = new System.Drawing.Size(121, 20);
            this.textBoxFramesToDisplay.TabIndex = 74;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(138, 631);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(85, 13);
            this.label7.TabIndex = 75;
            this.label7.Text = "Frames acquired";
            // 
            // textBoxFramesAcquired
            // 
            this.textBoxFramesAcquired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxFramesAcquired.Location = new System.Drawing.Point(229, 628);
            this.textBoxFramesAcquired.Name = "textBoxFramesAcquired";
            this.textBoxFramesAcquired.ReadOnly = true;
            this.textBoxFramesAcquired.Size = new System.Drawing.Size(121, 20);
            this.textBoxFramesAcquired.TabIndex = 76;
            // 
            // progressUpdateTimer
            // 
            this.progressUpdateTimer.Interval = 500;
            this.progressUpdateTimer.Tick += new System.EventHandler(this.ProgressUpdateTimer_Tick);
            // 
            // graphicUpdateTimer
            // 
            this.graphicUpdateTimer.Interval = 250;
            this.graphicUpdateTimer.Tick += new System.EventHandler(this.GraphicUpdateTimer_Tick);
            // 
            // chkBoxShowLegend
            // 
            this.chkBoxShowLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkBoxShowLegend.AutoSize = true;
            this.chkBoxShowLegend.Checked = true;
            this.chkBoxShowLegend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxShowLegend.Location = new System.Drawing.Point(702, 509);
            this.chkBoxShowLegend.Name = "chkBoxShowLegend";
            this.chkBoxShowLegend.Size = new System.Drawing.Size(88, 17);
            this.chkBoxShowLegend.TabIndex = 77;
            this.chkBoxShowLegend.Text = "Show legend";
            this.chkBoxShowLegend.UseVisualStyleBackColor = true;
            this.chkBoxShowLegend.CheckedChanged += new System.EventHandler(this.ChkBoxShowLegend_CheckedChanged);
            // 
            // textBoxFramesDisplayed
            // 
            this.textBoxFramesDisplayed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxFramesDisplayed.Location = new System.Drawing.Point(450, 628);
            this.textBoxFramesDisplayed.Name = "textBoxFramesDisplayed";
            this.textBoxFramesDisplayed.ReadOnly = true;
            this.textBoxFramesDisplayed.Size = new System.Drawing.Size(121, 20);
            this.textBoxFramesDisplayed.TabIndex = 79;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(356, 631);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(88, 13);
            this.label8.TabIndex = 78;
            this.label8.Text = "Frames displayed";
            // 
            // textBoxFramesSkipped
            // 
            this.textBoxFramesSkipped.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxFramesSkipped.Location = new System.Drawing.Point(666, 628);
            this.textBoxFramesSkipped.Name = "textBoxFramesSkipped";
            this.textBoxFramesSkipped.ReadOnly = true;
            this.textBoxFramesSkipped.Size = new System.Drawing.Size(121, 20);
            this.textBoxFramesSkipped.TabIndex = 81;
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(579, 630);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(81, 13);
            this.label11.TabIndex = 80;
            this.label11.Text = "Frames skipped";
            // 
            // lblAcquisitionStatus
            // 
            this.lblAcquisitionStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAcquisitionStatus.BackColor = System.Drawing.Color.White;
            this.lblAcquisitionStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAcquisitionStatus.Location = new System.Drawing.Point(695, 572);
            this.lblAcquisitionStatus.Name = "lblAcquisitionStatus";
            this.lblAcquisitionStatus.Size = new System.Drawing.Size(262, 44);
            this.lblAcquisitionStatus.TabIndex = 82;
            this.lblAcquisitionStatus.Text = "Ready";
            this.lblAcquisitionStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbAdq412
            // 
            this.gbAdq412.Controls.Add(this.cbAutoRange);
            this.gbAdq412.Location = new System.Drawing.Point(695, 246);
            this.gbAdq412.Name = "gbAdq412";
            this.gbAdq412.Size = new System.Drawing.Size(266, 41);
            this.gbAdq412.TabIndex = 83;
            this.gbAdq412.TabStop = false;
            this.gbAdq412.Text = "Range change options";
            // 
            // cbAutoRange
            // 
            this.cbAutoRange.AutoSize = true;
            this.cbAutoRange.Location = new System.Drawing.Point(7, 19);
            this.cbAutoRange.Name = "cbAutoRange";
            this.cbAutoRange.Size = new System.Drawing.Size(75, 17);
            this.cbAutoRange.TabIndex = 85;
            this.cbAutoRange.Text = "Autorange";
            this.cbAutoRange.UseVisualStyleBackColor = true;
            this.cbAutoRange.CheckedChanged += new System.EventHandler(this.cbAutoRange_CheckedChanged);
            // 
            // btnToggleRangeCh0
            // 
            this.btnToggleRangeCh0.Enabled = false;
            this.btnToggleRangeCh0.Location = new System.Drawing.Point(702, 532);
            this.btnToggleRangeCh0.Name = "btnToggleRangeCh0";
            this.btnToggleRangeCh0.Size = new System.Drawing.Size(85, 23);
            this.btnToggleRangeCh0.TabIndex = 0;
            this.btnToggleRangeCh0.UseVisualStyleBackColor = true;
            this.btnToggleRangeCh0.Click += new System.EventHandler(this.btnToggleRangeCh0_Click);
            // 
            // btnToggleRangeCh1
            // 
            this.btnToggleRangeCh1.Enabled = false;
            this.btnToggleRangeCh1.Location = new System.Drawing.Point(791, 532);
            this.btnToggleRangeCh1.Name = "btnToggleRangeCh1";
            this.btnToggleRangeCh1.Size = new System.Drawing.Size(85, 23);
            this.btnToggleRangeCh1.TabIndex = 84;
            this.btnToggleRangeCh1.UseVisualStyleBackColor = true;
            this.btnToggleRangeCh1.Click += new System.EventHandler(this.btnToggleRangeCh1_Click);
            // 
            // tbAverageValue
            // 
            this.tbAverageValue.Location = new System.Drawing.Point(882, 507);
            this.tbAverageValue.Name = "tbAverageValue";
            this.tbAverageValue.Size = new System.Drawing.Size(75, 20);
            this.tbAverageValue.TabIndex = 85;
            this.tbAverageValue.Visible = false;
            // 
            // lvChannelList
            // 
            this.lvChannelList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvChannelList.CheckBoxes = true;
            this.lvChannelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvChannelList.ContextMenuStrip = this.contextMnuChanList;
            this.lvChannelList.FullRowSelect = true;
            this.lvChannelList.HideSelection = false;
            this.lvChannelList.Location = new System.Drawing.Point(695, 9);
            this.lvChannelList.Name = "lvChannelList";
            this.lvChannelList.Size = new System.Drawing.Size(262, 231);
            this.lvChannelList.TabIndex = 15;
            this.lvChannelList.UseCompatibleStateImageBehavior = false;
            this.lvChannelList.View = System.Windows.Forms.View.Details;
            this.lvChannelList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LvChannelList_ItemCheck);
            this.lvChannelList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.LvChannelList_ItemChecked);
            this.lvChannelList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LvChannelList_MouseDown);
            this.lvChannelList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LvChannelList_MouseUp);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Channel";
            this.columnHeader1.Width = 85;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Range";
            this.columnHeader2.Width = 135;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(964, 656);
            this.Controls.Add(this.tbAverageValue);
            this.Controls.Add(this.btnToggleRangeCh1);
            this.Controls.Add(this.btnToggleRangeCh0);
            this.Controls.Add(this.gbAdq412);
            this.Controls.Add(this.lblAcquisitionStatus);
            this.Controls.Add(this.textBoxFramesSkipped);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textBoxFramesDisplayed);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.chkBoxShowLegend);
            this.Controls.Add(this.textBoxFramesAcquired);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBoxFramesToDisplay);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxDisplaySeconds);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.coBoxXAxisLabels);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.coBoxChartType);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.textBoxNumberOfSelectedChannels);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.textBoxActualFrequency);
            this.Controls.Add(this.coBoxStopAfterFrames);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lvChannelList);
            this.Controls.Add(this.textBoxSampleFrequency);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.coBoxModules);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(960, 450);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CYNOTEC - AIReadContinuous";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.contextMnuChanList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.contextMnuStripChart.ResumeLayout(false);
            this.tabControlMain.ResumeLayout(false);
            this.tpGraph.ResumeLayout(false);
            this.tpInfo.ResumeLayout(false);
            this.tpInfo.PerformLayout();
            this.tpTrigger.ResumeLayout(false);
            this.tpTrigger.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbAdq412.ResumeLayout(false);
            this.gbAdq412.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnInfo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.ComboBox coBoxModules;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSampleFrequency;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private AIReadContinuous.Utility.ListViewWithComboBox lvChannelList;
        private System.Windows.Forms.TextBox textBoxNumberOfSelectedChannels;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxActualFrequency;
        private System.Windows.Forms.ComboBox coBoxStopAfterFrames;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox coBoxXAxisLabels;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox coBoxChartType;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.ContextMenuStrip contextMnuChanList;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemSelectAll;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemInvertSelection;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemSelectNone;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemSetRange;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tpGraph;
        private System.Windows.Forms.TabPage tpInfo;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.TextBox textBoxDisplaySeconds;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxFramesToDisplay;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxFramesAcquired;
        private System.Windows.Forms.Timer progressUpdateTimer;
        private System.Windows.Forms.Timer graphicUpdateTimer;
        private System.Windows.Forms.CheckBox chkBoxShowLegend;
        private System.Windows.Forms.TextBox textBoxFramesDisplayed;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBoxFramesSkipped;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tpTrigger;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxTriggerTimeout;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkBoxTriggerStartFallingEdge0;
        private System.Windows.Forms.CheckBox chkBoxTriggerStartRisingEdge0;
        private System.Windows.Forms.CheckBox chkBoxTriggerStartFallingEdge1;
        private System.Windows.Forms.CheckBox chkBoxTriggerStartRisingEdge1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox chkBoxTriggerTimeout;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox chkBoxTriggerStopFallingEdge0;
        private System.Windows.Forms.CheckBox chkBoxTriggerStopRisingEdge0;
        private System.Windows.Forms.CheckBox chkBoxTriggerStopFallingEdge1;
        private System.Windows.Forms.CheckBox chkBoxTriggerStopRisingEdge1;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.CheckBox chkBoxAutomaticRearm;
        private System.Windows.Forms.TextBox textBoxTriggerDescription;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.CheckBox chkBoxChannelListPerTrigger;
        private System.Windows.Forms.Label lblAcquisitionStatus;
        private System.Windows.Forms.ContextMenuStrip contextMnuStripChart;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem tsMenuItemSaveGraphic;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemCopyToClipboard;
        private System.Windows.Forms.GroupBox gbAdq412;
        private System.Windows.Forms.CheckBox cbAutoRange;
        private System.Windows.Forms.Button btnToggleRangeCh0;
        private System.Windows.Forms.Button btnToggleRangeCh1;
        private System.Windows.Forms.TextBox tbAverageValue;
    }
}
