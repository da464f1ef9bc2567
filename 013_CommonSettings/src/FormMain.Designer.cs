namespace CommonSettings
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.coBoxAiModules = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpAnalogCalibration = new System.Windows.Forms.TabPage();
            this.BtnResetAnalogModule = new System.Windows.Forms.Button();
            this.RbtnUser = new System.Windows.Forms.RadioButton();
            this.RbtnFactory = new System.Windows.Forms.RadioButton();
            this.BtnSetCalibration = new System.Windows.Forms.Button();
            this.BtnGetCalibration = new System.Windows.Forms.Button();
            this.tpDioTTLVoltage = new System.Windows.Forms.TabPage();
            this.coBoxVoltageLevels = new System.Windows.Forms.ComboBox();
            this.BtnResetDioBoard = new System.Windows.Forms.Button();
            this.btnSetTTLVoltage = new System.Windows.Forms.Button();
            this.btnGetTTLVoltage = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.coBoxDioBoards = new System.Windows.Forms.ComboBox();
            this.tpDiFilter = new System.Windows.Forms.TabPage();
            this.coBoxFilters = new System.Windows.Forms.ComboBox();
            this.btnSetFilter = new System.Windows.Forms.Button();
            this.btnGetFilter = new System.Windows.Forms.Button();
            this.BtnResetDiModule = new System.Windows.Forms.Button();
            this.coBoxDiModules = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BtnClose = new System.Windows.Forms.Button();
            this.BtnInfo = new System.Windows.Forms.Button();
            this.BtnClear = new System.Windows.Forms.Button();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tpAnalogCalibration.SuspendLayout();
            this.tpDioTTLVoltage.SuspendLayout();
            this.tpDiFilter.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // coBoxAiModules
            // 
            this.coBoxAiModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxAiModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxAiModules.FormattingEnabled = true;
            this.coBoxAiModules.Location = new System.Drawing.Point(90, 6);
            this.coBoxAiModules.Name = "coBoxAiModules";
            this.coBoxAiModules.Size = new System.Drawing.Size(375, 21);
            this.coBoxAiModules.TabIndex = 0;
            this.coBoxAiModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxAiModule_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "AI, AO Module";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpAnalogCalibration);
            this.tabControl1.Controls.Add(this.tpDioTTLVoltage);
            this.tabControl1.Controls.Add(this.tpDiFilter);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(560, 88);
            this.tabControl1.TabIndex = 2;
            // 
            // tpAnalogCalibration
            // 
            this.tpAnalogCalibration.Controls.Add(this.BtnResetAnalogModule);
            this.tpAnalogCalibration.Controls.Add(this.RbtnUser);
            this.tpAnalogCalibration.Controls.Add(this.RbtnFactory);
            this.tpAnalogCalibration.Controls.Add(this.BtnSetCalibration);
            this.tpAnalogCalibration.Controls.Add(this.BtnGetCalibration);
            this.tpAnalogCalibration.Controls.Add(this.coBoxAiModules);
            this.tpAnalogCalibration.Controls.Add(this.label1);
            this.tpAnalogCalibration.Location = new System.Drawing.Point(4, 22);
            this.tpAnalogCalibration.Name = "tpAnalogCalibration";
            this.tpAnalogCalibration.Padding = new System.Windows.Forms.Padding(3);
            this.tpAnalogCalibration.Size = new System.Drawing.Size(552, 62);
            this.tpAnalogCalibration.TabIndex = 0;
            this.tpAnalogCalibration.Text = "AI, AO Calibration";
            this.tpAnalogCalibration.UseVisualStyleBackColor = true;
            // 
            // BtnResetAnalogModule
            // 
            this.BtnResetAnalogModule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnResetAnalogModule.Location = new System.Drawing.Point(471, 6);
            this.BtnResetAnalogModule.Name = "BtnResetAnalogModule";
            this.BtnResetAnalogModule.Size = new System.Drawing.Size(75, 23);
            this.BtnResetAnalogModule.TabIndex = 8;
            this.BtnResetAnalogModule.Text = "Reset";
            this.BtnResetAnalogModule.UseVisualStyleBackColor = true;
            this.BtnResetAnalogModule.Click += new System.EventHandler(this.BtnResetAnalogModule_Click);
            // 
            // RbtnUser
            // 
            this.RbtnUser.AutoSize = true;
            this.RbtnUser.Location = new System.Drawing.Point(256, 36);
            this.RbtnUser.Name = "RbtnUser";
            this.RbtnUser.Size = new System.Drawing.Size(47, 17);
            this.RbtnUser.TabIndex = 7;
            this.RbtnUser.Text = "User";
            this.RbtnUser.UseVisualStyleBackColor = true;
            // 
            // RbtnFactory
            // 
            this.RbtnFactory.AutoSize = true;
            this.RbtnFactory.Checked = true;
            this.RbtnFactory.Location = new System.Drawing.Point(190, 36);
            this.RbtnFactory.Name = "RbtnFactory";
            this.RbtnFactory.Size = new System.Drawing.Size(60, 17);
            this.RbtnFactory.TabIndex = 6;
            this.RbtnFactory.TabStop = true;
            this.RbtnFactory.Text = "Factory";
            this.RbtnFactory.UseVisualStyleBackColor = true;
            // 
            // BtnSetCalibration
            // 
            this.BtnSetCalibration.Location = new System.Drawing.Point(101, 33);
            this.BtnSetCalibration.Name = "BtnSetCalibration";
            this.BtnSetCalibration.Size = new System.Drawing.Size(83, 23);
            this.BtnSetCalibration.TabIndex = 5;
            this.BtnSetCalibration.Text = "Set Calibration";
            this.BtnSetCalibration.UseVisualStyleBackColor = true;
            this.BtnSetCalibration.Click += new System.EventHandler(this.BtnSet_Calibration_Click);
            // 
            // BtnGetCalibration
            // 
            this.BtnGetCalibration.Location = new System.Drawing.Point(6, 33);
            this.BtnGetCalibration.Name = "BtnGetCalibration";
            this.BtnGetCalibration.Size = new System.Drawing.Size(89, 23);
            this.BtnGetCalibration.TabIndex = 4;
            this.BtnGetCalibration.Text = "Get Calibration";
            this.BtnGetCalibration.UseVisualStyleBackColor = true;
            this.BtnGetCalibration.Click += new System.EventHandler(this.BtnGet_Calibration_Click);
            // 
            // tpDioTTLVoltage
            // 
            this.tpDioTTLVoltage.Controls.Add(this.coBoxVoltageLevels);
            this.tpDioTTLVoltage.Controls.Add(this.BtnResetDioBoard);
            this.tpDioTTLVoltage.Controls.Add(this.btnSetTTLVoltage);
            this.tpDioTTLVoltage.Controls.Add(this.btnGetTTLVoltage);
            this.tpDioTTLVoltage.Controls.Add(this.label2);
            this.tpDioTTLVoltage.Controls.Add(this.coBoxDioBoards);
            this.tpDioTTLVoltage.Location = new System.Drawing.Point(4, 22);
            this.tpDioTTLVoltage.Name = "tpDioTTLVoltage";
            this.tpDioTTLVoltage.Padding = new System.Windows.Forms.Padding(3);
            this.tpDioTTLVoltage.Size = new System.Drawing.Size(552, 62);
            this.tpDioTTLVoltage.TabIndex = 1;
            this.tpDioTTLVoltage.Text = "DIO TTL Voltage";
            this.tpDioTTLVoltage.UseVisualStyleBackColor = true;
            // 
            // coBoxVoltageLevels
            // 
            this.coBoxVoltageLevels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxVoltageLevels.FormattingEnabled = true;
            this.coBoxVoltageLevels.Location = new System.Drawing.Point(206, 33);
            this.coBoxVoltageLevels.Name = "coBoxVoltageLevels";
            this.coBoxVoltageLevels.Size = new System.Drawing.Size(95, 21);
            this.coBoxVoltageLevels.TabIndex = 10;
            // 
            // BtnResetDioBoard
            // 
            this.BtnResetDioBoard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnResetDioBoard.Location = new System.Drawing.Point(471, 6);
            this.BtnResetDioBoard.Name = "BtnResetDioBoard";
            this.BtnResetDioBoard.Size = new System.Drawing.Size(75, 23);
            this.BtnResetDioBoard.TabIndex = 9;
            this.BtnResetDioBoard.Text = "Reset";
            this.BtnResetDioBoard.UseVisualStyleBackColor = true;
            this.BtnResetDioBoard.Click += new System.EventHandler(this.BtnResetDioBoard_Click);
            // 
            // btnSetTTLVoltage
            // 
            this.btnSetTTLVoltage.Location = new System.Drawing.Point(106, 33);
            this.btnSetTTLVoltage.Name = "btnSetTTLVoltage";
            this.btnSetTTLVoltage.Size = new System.Drawing.Size(94, 23);
            this.btnSetTTLVoltage.TabIndex = 3;
            this.btnSetTTLVoltage.Text = "Set TTL Voltage";
            this.btnSetTTLVoltage.UseVisualStyleBackColor = true;
            this.btnSetTTLVoltage.Click += new System.EventHandler(this.BtnSetTTLVoltage_Click);
            // 
            // btnGetTTLVoltage
            // 
            this.btnGetTTLVoltage.Location = new System.Drawing.Point(6, 33);
            this.btnGetTTLVoltage.Name = "btnGetTTLVoltage";
            this.btnGetTTLVoltage.Size = new System.Drawing.Size(94, 23);
            this.btnGetTTLVoltage.TabIndex = 2;
            this.btnGetTTLVoltage.Text = "Get TTL Voltage";
            this.btnGetTTLVoltage.UseVisualStyleBackColor = true;
            this.btnGetTTLVoltage.Click += new System.EventHandler(this.BtnGetTTLVoltage_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "DIO Board";
            // 
            // coBoxDioBoards
            // 
            this.coBoxDioBoards.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxDioBoards.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxDioBoards.FormattingEnabled = true;
            this.coBoxDioBoards.Location = new System.Drawing.Point(90, 6);
            this.coBoxDioBoards.Name = "coBoxDioBoards";
            this.coBoxDioBoards.Size = new System.Drawing.Size(375, 21);
            this.coBoxDioBoards.TabIndex = 0;
            this.coBoxDioBoards.SelectedIndexChanged += new System.EventHandler(this.CoBoxDioBoard_SelectedIndexChanged);
            // 
            // tpDiFilter
            // 
            this.tpDiFilter.Controls.Add(this.coBoxFilters);
            this.tpDiFilter.Controls.Add(this.btnSetFilter);
            this.tpDiFilter.Controls.Add(this.btnGetFilter);
            this.tpDiFilter.Controls.Add(this.BtnResetDiModule);
            this.tpDiFilter.Controls.Add(this.coBoxDiModules);
            this.tpDiFilter.Controls.Add(this.label3);
            this.tpDiFilter.Location = new System.Drawing.Point(4, 22);
            this.tpDiFilter.Name = "tpDiFilter";
            this.tpDiFilter.Size = new System.Drawing.Size(552, 62);
            this.tpDiFilter.TabIndex = 2;
            this.tpDiFilter.Text = "DI Filter";
            this.tpDiFilter.UseVisualStyleBackColor = true;
            // 
            // coBoxFilters
            // 
            this.coBoxFilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxFilters.FormattingEnabled = true;
            this.coBoxFilters.Location = new System.Drawing.Point(171, 35);
            this.coBoxFilters.Name = "coBoxFilters";
            this.coBoxFilters.Size = new System.Drawing.Size(114, 21);
            this.coBoxFilters.TabIndex = 13;
            // 
            // btnSetFilter
            // 
            this.btnSetFilter.Location = new System.Drawing.Point(90, 33);
            this.btnSetFilter.Name = "btnSetFilter";
            this.btnSetFilter.Size = new System.Drawing.Size(75, 23);
            this.btnSetFilter.TabIndex = 12;
            this.btnSetFilter.Text = "Set Filter";
            this.btnSetFilter.UseVisualStyleBackColor = true;
            this.btnSetFilter.Click += new System.EventHandler(this.BtnSetFilter_Click);
            // 
            // btnGetFilter
            // 
            this.btnGetFilter.Location = new System.Drawing.Point(6, 33);
            this.btnGetFilter.Name = "btnGetFilter";
            this.btnGetFilter.Size = new System.Drawing.Size(75, 23);
            this.btnGetFilter.TabIndex = 11;
            this.btnGetFilter.Text = "Get Filter";
            this.btnGetFilter.UseVisualStyleBackColor = true;
            this.btnGetFilter.Click += new System.EventHandler(this.BtnGetFilter_Click);
            // 
            // BtnResetDiModule
            // 
            this.BtnResetDiModule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnResetDiModule.Location = new System.Drawing.Point(471, 6);
            this.BtnResetDiModule.Name = "BtnResetDiModule";
            this.BtnResetDiModule.Size = new System.Drawing.Size(75, 23);
            this.BtnResetDiModule.TabIndex = 10;
            this.BtnResetDiModule.Text = "Reset";
            this.BtnResetDiModule.UseVisualStyleBackColor = true;
            this.BtnResetDiModule.Click += new System.EventHandler(this.BtnResetDiModule_Click);
            // 
            // coBoxDiModules
            // 
            this.coBoxDiModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.coBoxDiModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxDiModules.FormattingEnabled = true;
            this.coBoxDiModules.Location = new System.Drawing.Point(90, 6);
            this.coBoxDiModules.Name = "coBoxDiModules";
            this.coBoxDiModules.Size = new System.Drawing.Size(375, 21);
            this.coBoxDiModules.TabIndex = 1;
            this.coBoxDiModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxDiModule_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "DI Module";
            // 
            // BtnClose
            // 
            this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnClose.Location = new System.Drawing.Point(485, 170);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new System.Drawing.Size(75, 23);
            this.BtnClose.TabIndex = 10;
            this.BtnClose.Text = "Close";
            this.BtnClose.UseVisualStyleBackColor = true;
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // BtnInfo
            // 
            this.BtnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnInfo.Location = new System.Drawing.Point(0, 170);
            this.BtnInfo.Name = "BtnInfo";
            this.BtnInfo.Size = new System.Drawing.Size(40, 23);
            this.BtnInfo.TabIndex = 9;
            this.BtnInfo.Text = "Info";
            this.BtnInfo.UseVisualStyleBackColor = true;
            this.BtnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
            // 
            // BtnClear
            // 
            this.BtnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BtnClear.Location = new System.Drawing.Point(46, 170);
            this.BtnClear.Name = "BtnClear";
            this.BtnClear.Size = new System.Drawing.Size(40, 23);
            this.BtnClear.TabIndex = 8;
            this.BtnClear.Text = "Clear";
            this.BtnClear.UseVisualStyleBackColor = true;
            this.BtnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxInfo.Location = new System.Drawing.Point(0, 0);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInfo.Size = new System.Drawing.Size(560, 164);
            this.textBoxInfo.TabIndex = 3;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.BtnClose);
            this.panel1.Controls.Add(this.BtnInfo);
            this.panel1.Controls.Add(this.BtnClear);
            this.panel1.Controls.Add(this.textBoxInfo);
            this.panel1.Location = new System.Drawing.Point(12, 106);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(560, 193);
            this.panel1.TabIndex = 11;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 311);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(450, 300);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CYNOTEC - CommonSettings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpAnalogCalibration.ResumeLayout(false);
            this.tpAnalogCalibration.PerformLayout();
            this.tpDioTTLVoltage.ResumeLayout(false);
            this.tpDioTTLVoltage.PerformLayout();
            this.tpDiFilter.ResumeLayout(false);
            this.tpDiFilter.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ComboBox coBoxAiModules;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpAnalogCalibration;
        private System.Windows.Forms.TabPage tpDioTTLVoltage;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Button BtnGetCalibration;
        private System.Windows.Forms.RadioButton RbtnUser;
        private System.Windows.Forms.RadioButton RbtnFactory;
        private System.Windows.Forms.Button BtnSetCalibration;
        private System.Windows.Forms.Button BtnInfo;
        private System.Windows.Forms.Button BtnClear;
        private System.Windows.Forms.Button BtnClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabPage tpDiFilter;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox coBoxDioBoards;
        private System.Windows.Forms.Button btnSetTTLVoltage;
        private System.Windows.Forms.Button btnGetTTLVoltage;
        private System.Windows.Forms.ComboBox coBoxDiModules;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button BtnResetAnalogModule;
        private System.Windows.Forms.Button BtnResetDioBoard;
        private System.Windows.Forms.Button BtnResetDiModule;
        private System.Windows.Forms.ComboBox coBoxFilters;
        private System.Windows.Forms.Button btnSetFilter;
        private System.Windows.Forms.Button btnGetFilter;
        private System.Windows.Forms.ComboBox coBoxVoltageLevels;
    }
}
