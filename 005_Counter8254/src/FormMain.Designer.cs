namespace Counter8254
{
    partial class FormMain
    {
        /// <summary>
        /// Designer container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        /// <param name="disposing">true, if managed resources are to be disposed.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.grpBoxCounter2 = new System.Windows.Forms.GroupBox();
            this.coBoxClkSource2 = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.btnStop2 = new System.Windows.Forms.Button();
            this.btnReadInInterval2 = new System.Windows.Forms.Button();
            this.btnReset2 = new System.Windows.Forms.Button();
            this.btnRead2 = new System.Windows.Forms.Button();
            this.btnSetConfig2 = new System.Windows.Forms.Button();
            this.txtBoxCtrValue2 = new System.Windows.Forms.TextBox();
            this.coBoxCntrStartValue2 = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.coBoxMode2 = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.grpBoxCounter1 = new System.Windows.Forms.GroupBox();
            this.coBoxClkSource1 = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnStop1 = new System.Windows.Forms.Button();
            this.btnReadInInterval1 = new System.Windows.Forms.Button();
            this.btnReset1 = new System.Windows.Forms.Button();
            this.btnRead1 = new System.Windows.Forms.Button();
            this.btnSetConfig1 = new System.Windows.Forms.Button();
            this.txtBoxCtrValue1 = new System.Windows.Forms.TextBox();
            this.coBoxCntrStartValue1 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.coBoxMode1 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.grpBoxCounter0 = new System.Windows.Forms.GroupBox();
            this.coBoxClkSource0 = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.btnStop0 = new System.Windows.Forms.Button();
            this.btnReadInInterval0 = new System.Windows.Forms.Button();
            this.btnReset0 = new System.Windows.Forms.Button();
            this.btnRead0 = new System.Windows.Forms.Button();
            this.btnSetConfig0 = new System.Windows.Forms.Button();
            this.txtBoxCtrValue0 = new System.Windows.Forms.TextBox();
            this.coBoxCntrStartValue0 = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.coBoxMode0 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnInfo = new System.Windows.Forms.Button();
            this.timer0 = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.coBoxCounters = new System.Windows.Forms.ComboBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.grpBoxCounter2.SuspendLayout();
            this.grpBoxCounter1.SuspendLayout();
            this.grpBoxCounter0.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpBoxCounter2
            // 
            this.grpBoxCounter2.Controls.Add(this.coBoxClkSource2);
            this.grpBoxCounter2.Controls.Add(this.label13);
            this.grpBoxCounter2.Controls.Add(this.btnStop2);
            this.grpBoxCounter2.Controls.Add(this.btnReadInInterval2);
            this.grpBoxCounter2.Controls.Add(this.btnReset2);
            this.grpBoxCounter2.Controls.Add(this.btnRead2);
            this.grpBoxCounter2.Controls.Add(this.btnSetConfig2);
            this.grpBoxCounter2.Controls.Add(this.txtBoxCtrValue2);
            this.grpBoxCounter2.Controls.Add(this.coBoxCntrStartValue2);
            this.grpBoxCounter2.Controls.Add(this.label10);
            this.grpBoxCounter2.Controls.Add(this.label9);
            this.grpBoxCounter2.Controls.Add(this.coBoxMode2);
            this.grpBoxCounter2.Controls.Add(this.label8);
            this.grpBoxCounter2.Location = new System.Drawing.Point(484, 35);
            this.grpBoxCounter2.Name = "grpBoxCounter2";
            this.grpBoxCounter2.Size = new System.Drawing.Size(231, 253);
            this.grpBoxCounter2.TabIndex = 38;
            this.grpBoxCounter2.TabStop = false;
            this.grpBoxCounter2.Text = " Counter 2";
            // 
            // coBoxClkSource2
            // 
            this.coBoxClkSource2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxClkSource2.FormattingEnabled = true;
            this.coBoxClkSource2.Location = new System.Drawing.Point(9, 72);
            this.coBoxClkSource2.Name = "coBoxClkSource2";
            this.coBoxClkSource2.Size = new System.Drawing.Size(213, 21);
            this.coBoxClkSource2.TabIndex = 15;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 56);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(69, 13);
            this.label13.TabIndex = 14;
            this.label13.Text = "Clock source";
            // 
            // btnStop2
            // 
            this.btnStop2.Location = new System.Drawing.Point(114, 181);
            this.btnStop2.Name = "btnStop2";
            this.btnStop2.Size = new System.Drawing.Size(108, 23);
            this.btnStop2.TabIndex = 12;
            this.btnStop2.Text = "Stop";
            this.btnStop2.UseVisualStyleBackColor = true;
            this.btnStop2.Click += new System.EventHandler(this.BtnStop2_Click);
            // 
            // btnReadInInterval2
            // 
            this.btnReadInInterval2.Location = new System.Drawing.Point(114, 153);
            this.btnReadInInterval2.Name = "btnReadInInterval2";
            this.btnReadInInterval2.Size = new System.Drawing.Size(108, 23);
            this.btnReadInInterval2.TabIndex = 11;
            this.btnReadInInterval2.Text = "Read in Interval";
            this.btnReadInInterval2.UseVisualStyleBackColor = true;
            this.btnReadInInterval2.Click += new System.EventHandler(this.BtnReadInInterval2_Click);
            // 
            // btnReset2
            // 
            this.btnReset2.Location = new System.Drawing.Point(9, 224);
            this.btnReset2.Name = "btnReset2";
            this.btnReset2.Size = new System.Drawing.Size(86, 23);
            this.btnReset2.TabIndex = 10;
            this.btnReset2.Text = "Reset";
            this.btnReset2.UseVisualStyleBackColor = true;
            this.btnReset2.Click += new System.EventHandler(this.BtnReset2_Click);
            // 
            // btnRead2
            // 
            this.btnRead2.Location = new System.Drawing.Point(9, 182);
            this.btnRead2.Name = "btnRead2";
            this.btnRead2.Size = new System.Drawing.Size(86, 23);
            this.btnRead2.TabIndex = 9;
            this.btnRead2.Text = "Read";
            this.btnRead2.UseVisualStyleBackColor = true;
            this.btnRead2.Click += new System.EventHandler(this.BtnRead2_Click);
            // 
            // btnSetConfig2
            // 
            this.btnSetConfig2.Location = new System.Drawing.Point(9, 153);
            this.btnSetConfig2.Name = "btnSetConfig2";
            this.btnSetConfig2.Size = new System.Drawing.Size(86, 23);
            this.btnSetConfig2.TabIndex = 8;
            this.btnSetConfig2.Text = "Set config";
            this.btnSetConfig2.UseVisualStyleBackColor = true;
            this.btnSetConfig2.Click += new System.EventHandler(this.BtnSetConfig2_Click);
            // 
            // txtBoxCtrValue2
            // 
            this.txtBoxCtrValue2.BackColor = System.Drawing.Color.Black;
            this.txtBoxCtrValue2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxCtrValue2.ForeColor = System.Drawing.Color.Aqua;
            this.txtBoxCtrValue2.Location = new System.Drawing.Point(122, 117);
            this.txtBoxCtrValue2.Name = "txtBoxCtrValue2";
            this.txtBoxCtrValue2.Size = new System.Drawing.Size(100, 20);
            this.txtBoxCtrValue2.TabIndex = 7;
            this.txtBoxCtrValue2.Text = "0";
            this.txtBoxCtrValue2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // coBoxCntrStartValue2
            // 
            this.coBoxCntrStartValue2.FormattingEnabled = true;
            this.coBoxCntrStartValue2.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "10000",
            "65535"});
            this.coBoxCntrStartValue2.Location = new System.Drawing.Point(9, 116);
            this.coBoxCntrStartValue2.MaxDropDownItems = 16;
            this.coBoxCntrStartValue2.Name = "coBoxCntrStartValue2";
            this.coBoxCntrStartValue2.Size = new System.Drawing.Size(105, 21);
            this.coBoxCntrStartValue2.TabIndex = 6;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(122, 100);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(73, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "Counter value";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 100);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(96, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "Counter start value";
            // 
            // coBoxMode2
            // 
            this.coBoxMode2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxMode2.FormattingEnabled = true;
            this.coBoxMode2.Items.AddRange(new object[] {
            "Mode 0: Change state at zero",
            "Mode 1: Retriggerable \"One Shot\"",
            "Mode 2: Asymmetric divider",
            "Mode 3: Symmetric divider",
            "Mode 4: Counter start by software trigger",
            "Mode 5: Counter start by hardware trigger"});
            this.coBoxMode2.Location = new System.Drawing.Point(9, 32);
            this.coBoxMode2.Name = "coBoxMode2";
            this.coBoxMode2.Size = new System.Drawing.Size(213, 21);
            this.coBoxMode2.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(73, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Counter mode";
            // 
            // grpBoxCounter1
            // 
            this.grpBoxCounter1.Controls.Add(this.coBoxClkSource1);
            this.grpBoxCounter1.Controls.Add(this.label12);
            this.grpBoxCounter1.Controls.Add(this.btnStop1);
            this.grpBoxCounter1.Controls.Add(this.btnReadInInterval1);
            this.grpBoxCounter1.Controls.Add(this.btnReset1);
            this.grpBoxCounter1.Controls.Add(this.btnRead1);
            this.grpBoxCounter1.Controls.Add(this.btnSetConfig1);
            this.grpBoxCounter1.Controls.Add(this.txtBoxCtrValue1);
            this.grpBoxCounter1.Controls.Add(this.coBoxCntrStartValue1);
            this.grpBoxCounter1.Controls.Add(this.label7);
            this.grpBoxCounter1.Controls.Add(this.label6);
            this.grpBoxCounter1.Controls.Add(this.coBoxMode1);
            this.grpBoxCounter1.Controls.Add(this.label5);
            this.grpBoxCounter1.Location = new System.Drawing.Point(247, 35);
            this.grpBoxCounter1.Name = "grpBoxCounter1";
            this.grpBoxCounter1.Size = new System.Drawing.Size(231, 253);
            this.grpBoxCounter1.TabIndex = 37;
            this.grpBoxCounter1.TabStop = false;
            this.grpBoxCounter1.Text = " Counter 1";
            // 
            // coBoxClkSource1
            // 
            this.coBoxClkSource1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxClkSource1.FormattingEnabled = true;
            this.coBoxClkSource1.Location = new System.Drawing.Point(6, 72);
            this.coBoxClkSource1.Name = "coBoxClkSource1";
            this.coBoxClkSource1.Size = new System.Drawing.Size(216, 21);
            this.coBoxClkSource1.TabIndex = 15;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 56);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(69, 13);
            this.label12.TabIndex = 14;
            this.label12.Text = "Clock source";
            // 
            // btnStop1
            // 
            this.btnStop1.Location = new System.Drawing.Point(115, 181);
            this.btnStop1.Name = "btnStop1";
            this.btnStop1.Size = new System.Drawing.Size(107, 23);
            this.btnStop1.TabIndex = 12;
            this.btnStop1.Text = "Stop";
            this.btnStop1.UseVisualStyleBackColor = true;
            this.btnStop1.Click += new System.EventHandler(this.BtnStop1_Click);
            // 
            // btnReadInInterval1
            // 
            this.btnReadInInterval1.Location = new System.Drawing.Point(115, 153);
            this.btnReadInInterval1.Name = "btnReadInInterval1";
            this.btnReadInInterval1.Size = new System.Drawing.Size(107, 23);
            this.btnReadInInterval1.TabIndex = 11;
            this.btnReadInInterval1.Text = "Read in Interval";
            this.btnReadInInterval1.UseVisualStyleBackColor = true;
            this.btnReadInInterval1.Click += new System.EventHandler(this.BtnReadInInterval1_Click);
            // 
            // btnReset1
            // 
            this.btnReset1.Location = new System.Drawing.Point(10, 224);
            this.btnReset1.Name = "btnReset1";
            this.btnReset1.Size = new System.Drawing.Size(86, 23);
            this.btnReset1.TabIndex = 10;
            this.btnReset1.Text = "Reset";
            this.btnReset1.UseVisualStyleBackColor = true;
            this.btnReset1.Click += new System.EventHandler(this.BtnReset1_Click);
            // 
            // btnRead1
            // 
            this.btnRead1.Location = new System.Drawing.Point(9, 181);
            this.btnRead1.Name = "btnRead1";
            this.btnRead1.Size = new System.Drawing.Size(86, 23);
            this.btnRead1.TabIndex = 9;
            this.btnRead1.Text = "Read";
            this.btnRead1.UseVisualStyleBackColor = true;
            this.btnRead1.Click += new System.EventHandler(this.BtnRead1_Click);
            // 
            // btnSetConfig1
            // 
            this.btnSetConfig1.Location = new System.Drawing.Point(9, 153);
            this.btnSetConfig1.Name = "btnSetConfig1";
            this.btnSetConfig1.Size = new System.Drawing.Size(86, 23);
            this.btnSetConfig1.TabIndex = 8;
            this.btnSetConfig1.Text = "Set config";
            this.btnSetConfig1.UseVisualStyleBackColor = true;
            this.btnSetConfig1.Click += new System.EventHandler(this.BtnSetConfig1_Click);
            // 
            // txtBoxCtrValue1
            // 
            this.txtBoxCtrValue1.BackColor = System.Drawing.Color.Black;
            this.txtBoxCtrValue1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxCtrValue1.ForeColor = System.Drawing.Color.Aqua;
            this.txtBoxCtrValue1.Location = new System.Drawing.Point(122, 117);
            this.txtBoxCtrValue1.Name = "txtBoxCtrValue1";
            this.txtBoxCtrValue1.Size = new System.Drawing.Size(100, 20);
            this.txtBoxCtrValue1.TabIndex = 7;
            this.txtBoxCtrValue1.Text = "0";
            this.txtBoxCtrValue1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // coBoxCntrStartValue1
            // 
            this.coBoxCntrStartValue1.FormattingEnabled = true;
            this.coBoxCntrStartValue1.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "10000",
            "65535"});
            this.coBoxCntrStartValue1.Location = new System.Drawing.Point(9, 116);
            this.coBoxCntrStartValue1.MaxDropDownItems = 16;
            this.coBoxCntrStartValue1.Name = "coBoxCntrStartValue1";
            this.coBoxCntrStartValue1.Size = new System.Drawing.Size(105, 21);
            this.coBoxCntrStartValue1.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(123, 100);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(73, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Counter value";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 100);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Counter start value";
            // 
            // coBoxMode1
            // 
            this.coBoxMode1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxMode1.FormattingEnabled = true;
            this.coBoxMode1.Items.AddRange(new object[] {
            "Mode 0: Change state at zero",
            "Mode 1: Retriggerable \"One Shot\"",
            "Mode 2: Asymmetric divider",
            "Mode 3: Symmetric divider",
            "Mode 4: Counter start by software trigger",
            "Mode 5: Counter start by hardware trigger"});
            this.coBoxMode1.Location = new System.Drawing.Point(9, 32);
            this.coBoxMode1.Name = "coBoxMode1";
            this.coBoxMode1.Size = new System.Drawing.Size(213, 21);
            this.coBoxMode1.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Counter mode";
            // 
            // grpBoxCounter0
            // 
            this.grpBoxCounter0.Controls.Add(this.coBoxClkSource0);
            this.grpBoxCounter0.Controls.Add(this.label11);
            this.grpBoxCounter0.Controls.Add(this.btnStop0);
            this.grpBoxCounter0.Controls.Add(this.btnReadInInterval0);
            this.grpBoxCounter0.Controls.Add(this.btnReset0);
            this.grpBoxCounter0.Controls.Add(this.btnRead0);
            this.grpBoxCounter0.Controls.Add(this.btnSetConfig0);
            this.grpBoxCounter0.Controls.Add(this.txtBoxCtrValue0);
            this.grpBoxCounter0.Controls.Add(this.coBoxCntrStartValue0);
            this.grpBoxCounter0.Controls.Add(this.label4);
            this.grpBoxCounter0.Controls.Add(this.label3);
            this.grpBoxCounter0.Controls.Add(this.coBoxMode0);
            this.grpBoxCounter0.Controls.Add(this.label2);
            this.grpBoxCounter0.Location = new System.Drawing.Point(12, 35);
            this.grpBoxCounter0.Name = "grpBoxCounter0";
            this.grpBoxCounter0.Size = new System.Drawing.Size(231, 253);
            this.grpBoxCounter0.TabIndex = 36;
            this.grpBoxCounter0.TabStop = false;
            this.grpBoxCounter0.Text = " Counter 0";
            // 
            // coBoxClkSource0
            // 
            this.coBoxClkSource0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxClkSource0.FormattingEnabled = true;
            this.coBoxClkSource0.Location = new System.Drawing.Point(9, 72);
            this.coBoxClkSource0.Name = "coBoxClkSource0";
            this.coBoxClkSource0.Size = new System.Drawing.Size(215, 21);
            this.coBoxClkSource0.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 56);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(69, 13);
            this.label11.TabIndex = 13;
            this.label11.Text = "Clock source";
            // 
            // btnStop0
            // 
            this.btnStop0.Location = new System.Drawing.Point(117, 182);
            this.btnStop0.Name = "btnStop0";
            this.btnStop0.Size = new System.Drawing.Size(107, 23);
            this.btnStop0.TabIndex = 12;
            this.btnStop0.Text = "Stop";
            this.btnStop0.UseVisualStyleBackColor = true;
            this.btnStop0.Click += new System.EventHandler(this.BtnStop0_Click);
            // 
            // btnReadInInterval0
            // 
            this.btnReadInInterval0.Location = new System.Drawing.Point(117, 153);
            this.btnReadInInterval0.Name = "btnReadInInterval0";
            this.btnReadInInterval0.Size = new System.Drawing.Size(107, 23);
            this.btnReadInInterval0.TabIndex = 11;
            this.btnReadInInterval0.Text = "Read in Interval";
            this.btnReadInInterval0.UseVisualStyleBackColor = true;
            this.btnReadInInterval0.Click += new System.EventHandler(this.BtnReadInInterval0_Click);
            // 
            // btnReset0
            // 
            this.btnReset0.Location = new System.Drawing.Point(11, 224);
            this.btnReset0.Name = "btnReset0";
            this.btnReset0.Size = new System.Drawing.Size(86, 23);
            this.btnReset0.TabIndex = 10;
            this.btnReset0.Text = "Reset";
            this.btnReset0.UseVisualStyleBackColor = true;
            this.btnReset0.Click += new System.EventHandler(this.BtnReset0_Click);
            // 
            // btnRead0
            // 
            this.btnRead0.Location = new System.Drawing.Point(11, 182);
            this.btnRead0.Name = "btnRead0";
            this.btnRead0.Size = new System.Drawing.Size(86, 23);
            this.btnRead0.TabIndex = 9;
            this.btnRead0.Text = "Read";
            this.btnRead0.UseVisualStyleBackColor = true;
            this.btnRead0.Click += new System.EventHandler(this.BtnRead0_Click);
            // 
            // btnSetConfig0
            // 
            this.btnSetConfig0.Location = new System.Drawing.Point(11, 153);
            this.btnSetConfig0.Name = "btnSetConfig0";
            this.btnSetConfig0.Size = new System.Drawing.Size(86, 23);
            this.btnSetConfig0.TabIndex = 8;
            this.btnSetConfig0.Text = "Set config";
            this.btnSetConfig0.UseVisualStyleBackColor = true;
            this.btnSetConfig0.Click += new System.EventHandler(this.BtnSetConfig0_Click);
            // 
            // txtBoxCtrValue0
            // 
            this.txtBoxCtrValue0.BackColor = System.Drawing.Color.Black;
            this.txtBoxCtrValue0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxCtrValue0.ForeColor = System.Drawing.Color.Aqua;
            this.txtBoxCtrValue0.Location = new System.Drawing.Point(124, 117);
            this.txtBoxCtrValue0.Name = "txtBoxCtrValue0";
            this.txtBoxCtrValue0.Size = new System.Drawing.Size(100, 20);
            this.txtBoxCtrValue0.TabIndex = 7;
            this.txtBoxCtrValue0.Text = "0";
            this.txtBoxCtrValue0.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // coBoxCntrStartValue0
            // 
            this.coBoxCntrStartValue0.FormattingEnabled = true;
            this.coBoxCntrStartValue0.Items.AddRange(new object[] {
            "10",
            "100",
            "1000",
            "10000",
            "65535"});
            this.coBoxCntrStartValue0.Location = new System.Drawing.Point(11, 116);
            this.coBoxCntrStartValue0.MaxDropDownItems = 16;
            this.coBoxCntrStartValue0.Name = "coBoxCntrStartValue0";
            this.coBoxCntrStartValue0.Size = new System.Drawing.Size(105, 21);
            this.coBoxCntrStartValue0.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(125, 100);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Counter value";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Counter start value";
            // 
            // coBoxMode0
            // 
            this.coBoxMode0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxMode0.FormattingEnabled = true;
            this.coBoxMode0.Items.AddRange(new object[] {
            "Mode 0: Change state at zero",
            "Mode 1: Retriggerable \"One Shot\"",
            "Mode 2: Asymmetric divider",
            "Mode 3: Symmetric divider",
            "Mode 4: Counter start by software trigger",
            "Mode 5: Counter start by hardware trigger"});
            this.coBoxMode0.Location = new System.Drawing.Point(9, 32);
            this.coBoxMode0.Name = "coBoxMode0";
            this.coBoxMode0.Size = new System.Drawing.Size(215, 21);
            this.coBoxMode0.TabIndex = 1;
            this.coBoxMode0.Tag = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Counter mode";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxInfo.Location = new System.Drawing.Point(10, 294);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInfo.Size = new System.Drawing.Size(705, 131);
            this.textBoxInfo.TabIndex = 32;
            this.textBoxInfo.WordWrap = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(629, 431);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(86, 23);
            this.btnClose.TabIndex = 40;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // btnInfo
            // 
            this.btnInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnInfo.Location = new System.Drawing.Point(12, 431);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(40, 23);
            this.btnInfo.TabIndex = 39;
            this.btnInfo.Text = "Info";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.BtnInfo_Click);
            // 
            // timer0
            // 
            this.timer0.Tick += new System.EventHandler(this.Timer0_Tick);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.Timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Tick += new System.EventHandler(this.Timer2_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Counter modules:";
            // 
            // coBoxCounters
            // 
            this.coBoxCounters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.coBoxCounters.FormattingEnabled = true;
            this.coBoxCounters.Location = new System.Drawing.Point(107, 6);
            this.coBoxCounters.Name = "coBoxCounters";
            this.coBoxCounters.Size = new System.Drawing.Size(608, 21);
            this.coBoxCounters.TabIndex = 42;
            this.coBoxCounters.SelectedIndexChanged += new System.EventHandler(this.CoBoxCounters_SelectedIndexChanged);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClear.Location = new System.Drawing.Point(58, 431);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(40, 23);
            this.btnClear.TabIndex = 43;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(724, 462);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.coBoxCounters);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.grpBoxCounter2);
            this.Controls.Add(this.grpBoxCounter1);
            this.Controls.Add(this.grpBoxCounter0);
            this.Controls.Add(this.textBoxInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(740, 400);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CYNOTEC - Counter8254 ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.grpBoxCounter2.ResumeLayout(false);
            this.grpBoxCounter2.PerformLayout();
            this.grpBoxCounter1.ResumeLayout(false);
            this.grpBoxCounter1.PerformLayout();
            this.grpBoxCounter0.ResumeLayout(false);
            this.grpBoxCounter0.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpBoxCounter2;
        private System.Windows.Forms.Button btnStop2;
        private System.Windows.Forms.Button btnReadInInterval2;
        private System.Windows.Forms.Button btnReset2;
        private System.Windows.Forms.Button btnRead2;
        private System.Windows.Forms.Button btnSetConfig2;
        private System.Windows.Forms.TextBox txtBoxCtrValue2;
        private System.Windows.Forms.ComboBox coBoxCntrStartValue2;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox coBoxMode2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox grpBoxCounter1;
        private System.Windows.Forms.Button btnStop1;
        private System.Windows.Forms.Button btnReadInInterval1;
        private System.Windows.Forms.Button btnReset1;
        private System.Windows.Forms.Button btnRead1;
        private System.Windows.Forms.Button btnSetConfig1;
        private System.Windows.Forms.TextBox txtBoxCtrValue1;
        private System.Windows.Forms.ComboBox coBoxCntrStartValue1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox coBoxMode1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grpBoxCounter0;
        private System.Windows.Forms.Button btnStop0;
        private System.Windows.Forms.Button btnReadInInterval0;
        private System.Windows.Forms.Button btnReset0;
        private System.Windows.Forms.Button btnRead0;
        private System.Windows.Forms.Button btnSetConfig0;
        private System.Windows.Forms.TextBox txtBoxCtrValue0;
        private System.Windows.Forms.ComboBox coBoxCntrStartValue0;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox coBoxMode0;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnInfo;
        private System.Windows.Forms.Timer timer0;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox coBoxCounters;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox coBoxClkSource0;
        private System.Windows.Forms.ComboBox coBoxClkSource2;
        private System.Windows.Forms.ComboBox coBoxClkSource1;
    }
}
