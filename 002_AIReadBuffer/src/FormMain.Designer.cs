namespace AIReadBuffer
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.label1 = new System.Windows.Forms.Label();
            this.coBoxModules = new System.Windows.Forms.ComboBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tpGraph = new System.Windows.Forms.TabPage();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tpValues = new System.Windows.Forms.TabPage();
            this.textBoxValues = new System.Windows.Forms.TextBox();
            this.tpInfo = new System.Windows.Forms.TabPage();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.lvChannelList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSampleFrequency = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxNumberOfFrames = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxActualFrequency = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxSampleTime = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxDuration = new System.Windows.Forms.TextBox();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.btnInfo = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.tabControlMain.SuspendLayout();
            this.tpGraph.SuspendLayout();
            this.tpValues.SuspendLayout();
            this.tpInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Module";
            // 
            // coBoxModules
            // 
            this.coBoxModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxModules.Location = new System.Drawing.Point(63, 11);
            this.coBoxModules.Name = "coBoxModules";
            this.coBoxModules.Size = new System.Drawing.Size(545, 21);
            this.coBoxModules.TabIndex = 0;
            this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(614, 9);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlMain.Controls.Add(this.tpGraph);
            this.tabControlMain.Controls.Add(this.tpValues);
            this.tabControlMain.Controls.Add(this.tpInfo);
            this.tabControlMain.Location = new System.Drawing.Point(11, 38);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(678, 481);
            this.tabControlMain.TabIndex = 2;
            // 
            // tpGraph
            // 
            this.tpGraph.Controls.Add(this.chart1);
            this.tpGraph.Location = new System.Drawing.Point(4, 22);
            this.tpGraph.Name = "tpGraph";
            this.tpGraph.Size = new System.Drawing.Size(670, 455);
            this.tpGraph.Text = "Graph";
            // 
            // chart1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            legend1.BackColor = System.Drawing.Color.Transparent;
            legend1.ForeColor = System.Drawing.Color.Gray;
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(670, 455);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            // 
            // tpValues
            // 
            this.tpValues.Controls.Add(this.textBoxValues);
            this.tpValues.Location = new System.Drawing.Point(4, 22);
            this.tpValues.Name = "tpValues";
            this.tpValues.Size = new System.Drawing.Size(670, 455);
            this.tpValues.Text = "Values";
            // 
            // textBoxValues
            // 
            this.textBoxValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxValues.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.textBoxValues.Multiline = true;
            this.textBoxValues.Name = "textBoxValues";
            this.textBoxValues.ReadOnly = true;
            this.textBoxValues.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxValues.WordWrap = false;
            // 
            // tpInfo
            // 
            this.tpInfo.Controls.Add(this.textBoxInfo);
            this.tpInfo.Location = new System.Drawing.Point(4, 22);
            this.tpInfo.Name = "tpInfo";
            this.tpInfo.Size = new System.Drawing.Size(670, 455);
            this.tpInfo.Text = "Info";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // lvChannelList
            // 
            this.lvChannelList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lvChannelList.CheckBoxes = true;
            this.lvChannelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvChannelList.FullRowSelect = true;
            this.lvChannelList.HideSelection = false;
            this.lvChannelList.Location = new System.Drawing.Point(695, 9);
            this.lvChannelList.Name = "lvChannelList";
            this.lvChannelList.Size = new System.Drawing.Size(262, 231);
            this.lvChannelList.TabIndex = 3;
            this.lvChannelList.UseCompatibleStateImageBehavior = false;
            this.lvChannelList.View = System.Windows.Forms.View.Details;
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
            this.columnHeader2.Width = 150;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(699, 256);
            this.label2.Name = "label2";
            this.label2.Text = "Sample frequency [Hz]";
            // 
            // textBoxSampleFrequency
            // 
            this.textBoxSampleFrequency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSampleFrequency.Location = new System.Drawing.Point(836, 253);
            this.textBoxSampleFrequency.Name = "textBoxSampleFrequency";
            this.textBoxSampleFrequency.Size = new System.Drawing.Size(121, 20);
            this.textBoxSampleFrequency.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(699, 282);
            this.label3.Name = "label3";
            this.label3.Text = "Number of frames";
            // 
            // textBoxNumberOfFrames
            // 
            this.textBoxNumberOfFrames.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNumberOfFrames.Location = new System.Drawing.Point(836, 279);
            this.textBoxNumberOfFrames.Name = "textBoxNumberOfFrames";
            this.textBoxNumberOfFrames.Size = new System.Drawing.Size(121, 20);
            this.textBoxNumberOfFrames.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(699, 308);
            this.label4.Name = "label4";
            this.label4.Text = "Actual sample frequency";
            // 
            // textBoxActualFrequency
            // 
            this.textBoxActualFrequency.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxActualFrequency.Location = new System.Drawing.Point(836, 305);
            this.textBoxActualFrequency.Name = "textBoxActualFrequency";
            this.textBoxActualFrequency.ReadOnly = true;
            this.textBoxActualFrequency.Size = new System.Drawing.Size(121, 20);
            this.textBoxActualFrequency.TabStop = false;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(699, 334);
            this.label5.Name = "label5";
            this.label5.Text = "Sample time";
            // 
            // textBoxSampleTime
            // 
            this.textBoxSampleTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSampleTime.Location = new System.Drawing.Point(836, 331);
            this.textBoxSampleTime.Name = "textBoxSampleTime";
            this.textBoxSampleTime.ReadOnly = true;
            this.textBoxSampleTime.Size = new System.Drawing.Size(121, 20);
            this.textBoxSampleTime.TabStop = false;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(699, 360);
            this.label6.Name = "label6";
            this.label6.Text = "Duration";
            // 
            // textBoxDuration
            // 
            this.textBoxDuration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDuration.Location = new System.Drawing.Point(836, 357);
            this.textBoxDuration.Name = "textBoxDuration";
            this.textBoxDuration.ReadOnly = true;
            this.textBoxDuration.Size = new System.Drawing.Size(121, 20);
            this.textBoxDuration.TabStop = false;
            // 
            // btnStartStop
            // 
            this.btnStartStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartStop.Location = new System.Drawing.Point(882, 392);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(75, 23);
            this.btnStartStop.TabIndex = 6;
            this.btnStartStop.Text = "Read";
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnInfo.Location = new System.Drawing.Point(11, 525);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(40, 23);
            this.btnInfo.TabIndex = 7;
            this.btnInfo.Text = "Info";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClear.Location = new System.Drawing.Point(57, 525);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(40, 23);
            this.btnClear.TabIndex = 8;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(882, 525);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(964, 556);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.textBoxDuration);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxSampleTime);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxActualFrequency);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxNumberOfFrames);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxSampleFrequency);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lvChannelList);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.coBoxModules);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(960, 450);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CYNOTEC - AIReadBuffer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.tabControlMain.ResumeLayout(false);
            this.tpGraph.ResumeLayout(false);
            this.tpValues.ResumeLayout(false);
            this.tpValues.PerformLayout();
            this.tpInfo.ResumeLayout(false);
            this.tpInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox coBoxModules;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tpGraph;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.TabPage tpValues;
        private System.Windows.Forms.TextBox textBoxValues;
        private System.Windows.Forms.TabPage tpInfo;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.ListView lvChannelList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSampleFrequency;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxNumberOfFrames;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxActualFrequency;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxSampleTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxDuration;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.Button btnInfo;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnClose;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
