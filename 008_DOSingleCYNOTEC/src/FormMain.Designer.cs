namespace DOSingle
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
            this.lblModules = new System.Windows.Forms.Label();
            this.coBoxModules = new System.Windows.Forms.ComboBox();
            this.btnWriteValue1 = new System.Windows.Forms.Button();
            this.btnWriteValue2 = new System.Windows.Forms.Button();
            this.btnWriteValue3 = new System.Windows.Forms.Button();
            this.lblValue = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.btnWrite = new System.Windows.Forms.Button();
            this.lblMaxValue = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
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
            this.coBoxModules.Size = new System.Drawing.Size(460, 21);
            this.coBoxModules.TabIndex = 0;
            this.coBoxModules.SelectedIndexChanged += new System.EventHandler(this.CoBoxModules_SelectedIndexChanged);
            // 
            // btnWriteValue1
            // 
            this.btnWriteValue1.Location = new System.Drawing.Point(80, 48);
            this.btnWriteValue1.Name = "btnWriteValue1";
            this.btnWriteValue1.Size = new System.Drawing.Size(120, 25);
            this.btnWriteValue1.TabIndex = 1;
            this.btnWriteValue1.Text = "Value 1";
            this.btnWriteValue1.Click += new System.EventHandler(this.BtnWriteValue1_Click);
            // 
            // btnWriteValue2
            // 
            this.btnWriteValue2.Location = new System.Drawing.Point(210, 48);
            this.btnWriteValue2.Name = "btnWriteValue2";
            this.btnWriteValue2.Size = new System.Drawing.Size(120, 25);
            this.btnWriteValue2.TabIndex = 2;
            this.btnWriteValue2.Text = "Value 2";
            this.btnWriteValue2.Click += new System.EventHandler(this.BtnWriteValue2_Click);
            // 
            // btnWriteValue3
            // 
            this.btnWriteValue3.Location = new System.Drawing.Point(340, 48);
            this.btnWriteValue3.Name = "btnWriteValue3";
            this.btnWriteValue3.Size = new System.Drawing.Size(120, 25);
            this.btnWriteValue3.TabIndex = 3;
            this.btnWriteValue3.Text = "Value 3";
            this.btnWriteValue3.Click += new System.EventHandler(this.BtnWriteValue3_Click);
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(12, 89);
            this.lblValue.Name = "lblValue";
            this.lblValue.Text = "Value (hex):";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Font = new System.Drawing.Font("Courier New", 10F);
            this.textBoxValue.Location = new System.Drawing.Point(80, 85);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(120, 23);
            this.textBoxValue.TabIndex = 4;
            // 
            // btnWrite
            // 
            this.btnWrite.Location = new System.Drawing.Point(210, 84);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(120, 25);
            this.btnWrite.TabIndex = 5;
            this.btnWrite.Text = "Write";
            this.btnWrite.Click += new System.EventHandler(this.BtnWrite_Click);
            // 
            // lblMaxValue
            // 
            this.lblMaxValue.AutoSize = true;
            this.lblMaxValue.Location = new System.Drawing.Point(340, 89);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.Text = "";
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(80, 120);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(120, 25);
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.BtnReset_Click);
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Location = new System.Drawing.Point(12, 158);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxInfo.Size = new System.Drawing.Size(528, 150);
            this.textBoxInfo.TabIndex = 7;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 320);
            this.Controls.Add(this.lblModules);
            this.Controls.Add(this.coBoxModules);
            this.Controls.Add(this.btnWriteValue1);
            this.Controls.Add(this.btnWriteValue2);
            this.Controls.Add(this.btnWriteValue3);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.lblMaxValue);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.textBoxInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DO Single";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblModules;
        private System.Windows.Forms.ComboBox coBoxModules;
        private System.Windows.Forms.Button btnWriteValue1;
        private System.Windows.Forms.Button btnWriteValue2;
        private System.Windows.Forms.Button btnWriteValue3;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Label lblMaxValue;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.TextBox textBoxInfo;
    }
}
