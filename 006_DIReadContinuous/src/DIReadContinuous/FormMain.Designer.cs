namespace DIReadContinuous
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            this.lblModules = new System.Windows.Forms.Label();
            this.coBoxModules = new System.Windows.Forms.ComboBox();
            this.lblSampleFrequency = new System.Windows.Forms.Label();
            this.textBoxSampleFrequency = new System.Windows.Forms.TextBox();
            this.lblDisplayValues = new System.Windows.Forms.Label();
            this.textBoxDisplayValues = new System.Windows.Forms.TextBox();
            this.lblStopAfterValues = new System.Windows.Forms.Label();
            this.textBoxStopAfterValues = new System.Windows.Forms.TextBox();
            this.lblActualFrequency = new System.Windows.Forms.Label();
            this.textBoxActualFrequency = new System.Windows.Forms.TextBox();
            this.lblSampleTime = new System.Windows.Forms.Label();
            this.textBoxSampleTime = new System.Windows.Forms.TextBox();
            this.lblValuesAcquired = new System.Windows.Forms.Label();
            this.textBoxValuesAcquired = new System.Windows.Forms.TextBox();
            this.lblValuesDisplayed = new System.Windows.Forms.Label();
            this.textBoxValuesDisplayed = new System.Windows.Forms.TextBox();
            this.lblValuesSkipped = new System.Windows.Forms.Label();
            this.textBoxValuesSkipped = new System.Windows.Forms.TextBox();
            this.lblBits = new System.Windows.Forms.Label();
            this.clbBits = new System.Windows.Forms.CheckedListBox();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.lblAcquisitionStatus = new System.Windows.Forms.Label();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblModules
            // 
            this.lblModules.AutoSize = true;
            this.lblModules.Location = new System.Drawing.Point(12, 15);
            this.lblModules.Name = "lblModules";
            this.lblModules.Text = "Module:";
            // 
            // coBoxModules
            // 
            this.coBoxModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxModules.Location = new System.Drawing.Point(80, 12);
            this.coBoxModules.Name = "coBoxModules";
            this.coBoxModules.Size = new System.Drawing.Size(910, 21);
            this.coBoxModules.TabIndex = 0;
            this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);
            // 
            // lblSampleFrequency
            // 
            this.lblSampleFrequency.AutoSize = true;
            this.lblSampleFrequency.Location = new System.Drawing.Point(12, 53);
            this.lblSampleFrequency.Name = "lblSampleFrequency";
            this.lblSampleFrequency.Text = "Sample frequency (Hz):";
            // 
            // textBoxSampleFrequency
            // 
            this.textBoxSampleFrequency.Location = new System.Drawing.Point(190, 50);
            this.textBoxSampleFrequency.Name = "textBoxSampleFrequency";
            this.textBoxSampleFrequency.Size = new System.Drawing.Size(110, 20);
            this.textBoxSampleFrequency.TabIndex = 1;
            // 
            // lblDisplayValues
            // 
            this.lblDisplayValues.AutoSize = true;
            this.lblDisplayValues.Location = new System.Drawing.Point(12, 81);
            this.lblDisplayValues.Name = "lblDisplayValues";
            this.lblDisplayValues.Text = "Values to display:";
            // 
            // textBoxDisplayValues
            // 
            this.textBoxDisplayValues.Location = new System.Drawing.Point(190, 78);
            this.textBoxDisplayValues.Name = "textBoxDisplayValues";
            this.textBoxDisplayValues.Size = new System.Drawing.Size(110, 20);
            this.textBoxDisplayValues.TabIndex = 2;
            // 
            // lblStopAfterValues
            // 
            this.lblStopAfterValues.AutoSize = true;
            this.lblStopAfterValues.Location = new System.Drawing.Point(12, 109);
            this.lblStopAfterValues.Name = "lblStopAfterValues";
            this.lblStopAfterValues.Text = "Stop after values (0 = endless):";
            // 
            // textBoxStopAfterValues
            // 
            this.textBoxStopAfterValues.Location = new System.Drawing.Point(190, 106);
            this.textBoxStopAfterValues.Name = "textBoxStopAfterValues";
            this.textBoxStopAfterValues.Size = new System.Drawing.Size(110, 20);
            this.textBoxStopAfterValues.TabIndex = 3;
            // 
            // lblActualFrequency
            // 
            this.lblActualFrequency.AutoSize = true;
            this.lblActualFrequency.Location = new System.Drawing.Point(12, 137);
            this.lblActualFrequency.Name = "lblActualFrequency";
            this.lblActualFrequency.Text = "Actual frequency:";
            // 
            // textBoxActualFrequency
            // 
            this.textBoxActualFrequency.Location = new System.Drawing.Point(190, 134);
            this.textBoxActualFrequency.Name = "textBoxActualFrequency";
            this.textBoxActualFrequency.Size = new System.Drawing.Size(110, 20);
            this.textBoxActualFrequency.TabIndex = 4;
            this.textBoxActualFrequency.ReadOnly = true;
            // 
            // lblSampleTime
            // 
            this.lblSampleTime.AutoSize = true;
            this.lblSampleTime.Location = new System.Drawing.Point(12, 165);
            this.lblSampleTime.Name = "lblSampleTime";
            this.lblSampleTime.Text = "Sample time:";
            // 
            // textBoxSampleTime
            // 
            this.textBoxSampleTime.Location = new System.Drawing.Point(190, 162);
            this.textBoxSampleTime.Name = "textBoxSampleTime";
            this.textBoxSampleTime.Size = new System.Drawing.Size(110, 20);
            this.textBoxSampleTime.TabIndex = 5;
            this.textBoxSampleTime.ReadOnly = true;
            // 
            // lblValuesAcquired
            // 
            this.lblValuesAcquired.AutoSize = true;
            this.lblValuesAcquired.Location = new System.Drawing.Point(12, 193);
            this.lblValuesAcquired.Name = "lblValuesAcquired";
            this.lblValuesAcquired.Text = "Values acquired:";
            // 
            // textBoxValuesAcquired
            // 
            this.textBoxValuesAcquired.Location = new System.Drawing.Point(190, 190);
            this.textBoxValuesAcquired.Name = "textBoxValuesAcquired";
            this.textBoxValuesAcquired.Size = new System.Drawing.Size(110, 20);
            this.textBoxValuesAcquired.TabIndex = 6;
            this.textBoxValuesAcquired.ReadOnly = true;
            // 
            // lblValuesDisplayed
            // 
            this.lblValuesDisplayed.AutoSize = true;
            this.lblValuesDisplayed.Location = new System.Drawing.Point(12, 221);
            this.lblValuesDisplayed.Name = "lblValuesDisplayed";
            this.lblValuesDisplayed.Text = "Values displayed:";
            // 
            // textBoxValuesDisplayed
            // 
            this.textBoxValuesDisplayed.Location = new System.Drawing.Point(190, 218);
            this.textBoxValuesDisplayed.Name = "textBoxValuesDisplayed";
            this.textBoxValuesDisplayed.Size = new System.Drawing.Size(110, 20);
            this.textBoxValuesDisplayed.TabIndex = 7;
            this.textBoxValuesDisplayed.ReadOnly = true;
            // 
            // lblValuesSkipped
            // 
            this.lblValuesSkipped.AutoSize = true;
            this.lblValuesSkipped.Location = new System.Drawing.Point(12, 249);
            this.lblValuesSkipped.Name = "lblValuesSkipped";
            this.lblValuesSkipped.Text = "Values skipped:";
            // 
            // textBoxValuesSkipped
            // 
            this.textBoxValuesSkipped.Location = new System.Drawing.Point(190, 246);
            this.textBoxValuesSkipped.Name = "textBoxValuesSkipped";
            this.textBoxValuesSkipped.Size = new System.Drawing.Size(110, 20);
            this.textBoxValuesSkipped.TabIndex = 8;
            this.textBoxValuesSkipped.ReadOnly = true;
            // 
            // lblBits
            // 
            this.lblBits.AutoSize = true;
            this.lblBits.Location = new System.Drawing.Point(12, 277);
            this.lblBits.Name = "lblBits";
            this.lblBits.Text = "Bits:";
            // 
            // clbBits
            // 
            this.clbBits.CheckOnClick = true;
            this.clbBits.Location = new System.Drawing.Point(12, 296);
            this.clbBits.Name = "clbBits";
            this.clbBits.Size = new System.Drawing.Size(140, 154);
            this.clbBits.TabIndex = 9;
            // 
            // btnStartStop
            // 
            this.btnStartStop.Location = new System.Drawing.Point(170, 296);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(130, 25);
            this.btnStartStop.TabIndex = 10;
            this.btnStartStop.Text = "Start";
            this.btnStartStop.Click += new System.EventHandler(this.BtnStartStop_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(170, 329);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(130, 25);
            this.btnReset.TabIndex = 11;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            // 
            // lblAcquisitionStatus
            // 
            this.lblAcquisitionStatus.BackColor = System.Drawing.Color.White;
            this.lblAcquisitionStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAcquisitionStatus.Location = new System.Drawing.Point(170, 364);
            this.lblAcquisitionStatus.Name = "lblAcquisitionStatus";
            this.lblAcquisitionStatus.Size = new System.Drawing.Size(130, 40);
            this.lblAcquisitionStatus.Text = "Ready";
            this.lblAcquisitionStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chart1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Location = new System.Drawing.Point(310, 45);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(680, 410);
            this.chart1.TabIndex = 12;
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Location = new System.Drawing.Point(12, 465);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInfo.Size = new System.Drawing.Size(978, 120);
            this.textBoxInfo.TabIndex = 13;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1002, 597);
            this.Controls.Add(this.lblModules);
            this.Controls.Add(this.coBoxModules);
            this.Controls.Add(this.lblSampleFrequency);
            this.Controls.Add(this.textBoxSampleFrequency);
            this.Controls.Add(this.lblDisplayValues);
            this.Controls.Add(this.textBoxDisplayValues);
            this.Controls.Add(this.lblStopAfterValues);
            this.Controls.Add(this.textBoxStopAfterValues);
            this.Controls.Add(this.lblActualFrequency);
            this.Controls.Add(this.textBoxActualFrequency);
            this.Controls.Add(this.lblSampleTime);
            this.Controls.Add(this.textBoxSampleTime);
            this.Controls.Add(this.lblValuesAcquired);
            this.Controls.Add(this.textBoxValuesAcquired);
            this.Controls.Add(this.lblValuesDisplayed);
            this.Controls.Add(this.textBoxValuesDisplayed);
            this.Controls.Add(this.lblValuesSkipped);
            this.Controls.Add(this.textBoxValuesSkipped);
            this.Controls.Add(this.lblBits);
            this.Controls.Add(this.clbBits);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.lblAcquisitionStatus);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.textBoxInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DI Read Continuous";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblModules;
        private System.Windows.Forms.ComboBox coBoxModules;
        private System.Windows.Forms.Label lblSampleFrequency;
        private System.Windows.Forms.TextBox textBoxSampleFrequency;
        private System.Windows.Forms.Label lblDisplayValues;
        private System.Windows.Forms.TextBox textBoxDisplayValues;
        private System.Windows.Forms.Label lblStopAfterValues;
        private System.Windows.Forms.TextBox textBoxStopAfterValues;
        private System.Windows.Forms.Label lblActualFrequency;
        private System.Windows.Forms.TextBox textBoxActualFrequency;
        private System.Windows.Forms.Label lblSampleTime;
        private System.Windows.Forms.TextBox textBoxSampleTime;
        private System.Windows.Forms.Label lblValuesAcquired;
        private System.Windows.Forms.TextBox textBoxValuesAcquired;
        private System.Windows.Forms.Label lblValuesDisplayed;
        private System.Windows.Forms.TextBox textBoxValuesDisplayed;
        private System.Windows.Forms.Label lblValuesSkipped;
        private System.Windows.Forms.TextBox textBoxValuesSkipped;
        private System.Windows.Forms.Label lblBits;
        private System.Windows.Forms.CheckedListBox clbBits;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblAcquisitionStatus;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.TextBox textBoxInfo;
    }
}
