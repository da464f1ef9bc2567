/*
 * Shows one row per bus of a card, each with an I2C or ADQ-LINK radio choice and a pull-up check
 * box, and writes every change straight to the card through Activate. The constructor reads each
 * bus's current function with IsActivated and sets the controls to match. The I2C radio and
 * pull-up box handlers turn control state into functions: link when I2C is unchecked, I2C with
 * pull-up when the box is checked, and plain I2C otherwise. The ADQ-LINK radios have no handler of
 * their own; selecting one unchecks the I2C radio in the same group box, which fires the I2C
 * handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELRERIO.Cards;

namespace PELRERIO.WinForms_Components
{
	/// <summary>
	/// Summary description for ctlAdq63.
	/// </summary>
	public class ctlAdq63 : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rbBus0I2C;
		private System.Windows.Forms.RadioButton rbBus0AdqLink;
		private System.Windows.Forms.CheckBox cbBus0Pullup;
		private System.Windows.Forms.CheckBox cbBus1Pullup;
		private System.Windows.Forms.RadioButton rbBus1AdqLink;
		private System.Windows.Forms.RadioButton rbBus1I2C;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbBus2Pullup;
		private System.Windows.Forms.RadioButton rbBus2AdqLink;
		private System.Windows.Forms.RadioButton rbBus2I2C;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox gbBus0;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// The card the handlers write to; the constructor sets it before it changes any control
		/// state.
		/// </summary>
		public ADQ_63_153 ADQ63 = null;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public ctlAdq63 (ADQ_63_153 adq63)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ADQ63 = adq63;
			// Link is tested first, then plain I2C, and a bus reporting neither is shown as I2C
			// with pull-up. Because the handlers are already wired, checking the I2C radio here
			// calls Activate with I2C, and checking the pull-up box afterwards calls Activate with
			// I2CWithPullup, so this order leaves pull-up as the last function applied. The link
			// branch fires no handler, because neither the I2C radio nor the pull-up box starts
			// out checked.
			if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.AdqLink,true)) 
			{
				rbBus0AdqLink.Checked = true;
				cbBus0Pullup.Enabled = false;
				cbBus0Pullup.Checked = false;
			}
			else if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C,true)) 
			{
				rbBus0I2C.Checked = true;
				cbBus0Pullup.Enabled = true;
				cbBus0Pullup.Checked = false;
			}
			else 
			{
				rbBus0I2C.Checked = true;
				cbBus0Pullup.Enabled = true;
				cbBus0Pullup.Checked = true;
			}

			if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.AdqLink,true)) 
			{
				rbBus1AdqLink.Checked = true;
				cbBus1Pullup.Enabled = false;
				cbBus1Pullup.Checked = false;
			}
			else if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C,true)) 
			{
				rbBus1I2C.Checked = true;
				cbBus1Pullup.Enabled = true;
				cbBus1Pullup.Checked = false;
			}
			else 
			{
				rbBus1I2C.Checked = true;
				cbBus1Pullup.Enabled = true;
				cbBus1Pullup.Checked = true;
			}

			if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.AdqLink,true)) 
			{
				rbBus2AdqLink.Checked = true;
				cbBus2Pullup.Enabled = false;
				cbBus2Pullup.Checked = false;
			}
			else if (ADQ63.IsActivated (ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C,true)) 
			{
				rbBus2I2C.Checked = true;
				cbBus2Pullup.Enabled = true;
				cbBus2Pullup.Checked = false;
			}
			else 
			{
				rbBus2I2C.Checked = true;
				cbBus2Pullup.Enabled = true;
				cbBus2Pullup.Checked = true;
			}
		}

		private void rbBus0I2C_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rbBus0I2C.Checked)
			{
				cbBus0Pullup.Enabled = true;
				ADQ63.Activate (ADQ_63_153.BUS.Bus0,ADQ_63_153.FUNCTION.I2C,true);
			}
			else
			{
				// Clearing the box first fires its handler, which applies plain I2C if pull-up was
				// on, before link is applied below; disabling the box keeps pull-up from being
				// chosen in link mode.
				cbBus0Pullup.Checked = false;
				cbBus0Pullup.Enabled = false;
				ADQ63.Activate (ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.AdqLink,true);
			}
		}

		/// <summary>
		/// Also fires when code changes Checked, so the constructor and the I2C radio handler reach
		/// the card through this handler as well.
		/// </summary>
		private void cbBus0Pullup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbBus0Pullup.Checked)
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2CWithPullup, true);
			}
			else
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus0, ADQ_63_153.FUNCTION.I2C, true);
			}
		}

		/// <summary>
		/// Same logic as the bus 0 radio handler, applied to bus 1.
		/// </summary>
		private void rbBus1I2C_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rbBus1I2C.Checked)
			{
				cbBus1Pullup.Enabled = true;
				ADQ63.Activate (ADQ_63_153.BUS.Bus1,ADQ_63_153.FUNCTION.I2C,true);
			}
			else
			{
				cbBus1Pullup.Checked = false;
				cbBus1Pullup.Enabled = false;
				ADQ63.Activate (ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.AdqLink,true);
			}
		}

		private void cbBus1Pullup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbBus1Pullup.Checked)
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2CWithPullup, true);
			}
			else
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus1, ADQ_63_153.FUNCTION.I2C, true);
			}
		}

		/// <summary>
		/// Same logic as the bus 0 radio handler, applied to bus 2.
		/// </summary>
		private void rbBus2I2C_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rbBus2I2C.Checked)
			{
				cbBus2Pullup.Enabled = true;
				ADQ63.Activate (ADQ_63_153.BUS.Bus2,ADQ_63_153.FUNCTION.I2C,true);
			}
			else
			{
				cbBus2Pullup.Checked = false;
				cbBus2Pullup.Enabled = false;
				ADQ63.Activate (ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.AdqLink,true);
			}
		}

		private void cbBus2Pullup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbBus2Pullup.Checked)
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2CWithPullup, true);
			}
			else
			{
				ADQ63.Activate(ADQ_63_153.BUS.Bus2, ADQ_63_153.FUNCTION.I2C, true);
			}
		}
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.rbBus0I2C = new System.Windows.Forms.RadioButton();
            this.rbBus0AdqLink = new System.Windows.Forms.RadioButton();
            this.cbBus0Pullup = new System.Windows.Forms.CheckBox();
            this.cbBus1Pullup = new System.Windows.Forms.CheckBox();
            this.rbBus1AdqLink = new System.Windows.Forms.RadioButton();
            this.rbBus1I2C = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.cbBus2Pullup = new System.Windows.Forms.CheckBox();
            this.rbBus2AdqLink = new System.Windows.Forms.RadioButton();
            this.rbBus2I2C = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.gbBus0 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.gbBus0.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Bus 0";
            // 
            // rbBus0I2C
            // 
            this.rbBus0I2C.AutoSize = true;
            this.rbBus0I2C.Location = new System.Drawing.Point(76, 8);
            this.rbBus0I2C.Name = "rbBus0I2C";
            this.rbBus0I2C.Size = new System.Drawing.Size(41, 17);
            this.rbBus0I2C.TabIndex = 1;
            this.rbBus0I2C.TabStop = true;
            this.rbBus0I2C.Text = "I2C";
            this.rbBus0I2C.UseVisualStyleBackColor = true;
            this.rbBus0I2C.CheckedChanged += new System.EventHandler(this.rbBus0I2C_CheckedChanged);
            // 
            // rbBus0AdqLink
            // 
            this.rbBus0AdqLink.AutoSize = true;
            this.rbBus0AdqLink.Location = new System.Drawing.Point(123, 8);
            this.rbBus0AdqLink.Name = "rbBus0AdqLink";
            this.rbBus0AdqLink.Size = new System.Drawing.Size(75, 17);
            this.rbBus0AdqLink.TabIndex = 2;
            this.rbBus0AdqLink.TabStop = true;
            this.rbBus0AdqLink.Text = "ADQ-LINK";
            this.rbBus0AdqLink.UseVisualStyleBackColor = true;
            // 
            // cbBus0Pullup
            // 
            this.cbBus0Pullup.AutoSize = true;
            this.cbBus0Pullup.Location = new System.Drawing.Point(214, 9);
            this.cbBus0Pullup.Name = "cbBus0Pullup";
            this.cbBus0Pullup.Size = new System.Drawing.Size(71, 17);
            this.cbBus0Pullup.TabIndex = 3;
            this.cbBus0Pullup.Text = "set pullup";
            this.cbBus0Pullup.UseVisualStyleBackColor = true;
            this.cbBus0Pullup.CheckedChanged += new System.EventHandler(this.cbBus0Pullup_CheckedChanged);
            // 
            // cbBus1Pullup
            // 
            this.cbBus1Pullup.AutoSize = true;
            this.cbBus1Pullup.Location = new System.Drawing.Point(214, 13);
            this.cbBus1Pullup.Name = "cbBus1Pullup";
            this.cbBus1Pullup.Size = new System.Drawing.Size(71, 17);
            this.cbBus1Pullup.TabIndex = 7;
            this.cbBus1Pullup.Text = "set pullup";
            this.cbBus1Pullup.UseVisualStyleBackColor = true;
            this.cbBus1Pullup.CheckedChanged += new System.EventHandler(this.cbBus1Pullup_CheckedChanged);
            // 
            // rbBus1AdqLink
            // 
            this.rbBus1AdqLink.AutoSize = true;
            this.rbBus1AdqLink.Location = new System.Drawing.Point(123, 12);
            this.rbBus1AdqLink.Name = "rbBus1AdqLink";
            this.rbBus1AdqLink.Size = new System.Drawing.Size(75, 17);
            this.rbBus1AdqLink.TabIndex = 6;
            this.rbBus1AdqLink.TabStop = true;
            this.rbBus1AdqLink.Text = "ADQ-LINK";
            this.rbBus1AdqLink.UseVisualStyleBackColor = true;
            // 
            // rbBus1I2C
            // 
            this.rbBus1I2C.AutoSize = true;
            this.rbBus1I2C.Location = new System.Drawing.Point(76, 12);
            this.rbBus1I2C.Name = "rbBus1I2C";
            this.rbBus1I2C.Size = new System.Drawing.Size(41, 17);
            this.rbBus1I2C.TabIndex = 5;
            this.rbBus1I2C.TabStop = true;
            this.rbBus1I2C.Text = "I2C";
            this.rbBus1I2C.UseVisualStyleBackColor = true;
            this.rbBus1I2C.CheckedChanged += new System.EventHandler(this.rbBus1I2C_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(34, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Bus 1";
            // 
            // cbBus2Pullup
            // 
            this.cbBus2Pullup.AutoSize = true;
            this.cbBus2Pullup.Location = new System.Drawing.Point(214, 12);
            this.cbBus2Pullup.Name = "cbBus2Pullup";
            this.cbBus2Pullup.Size = new System.Drawing.Size(71, 17);
            this.cbBus2Pullup.TabIndex = 11;
            this.cbBus2Pullup.Text = "set pullup";
            this.cbBus2Pullup.UseVisualStyleBackColor = true;
            this.cbBus2Pullup.CheckedChanged += new System.EventHandler(this.cbBus2Pullup_CheckedChanged);
            // 
            // rbBus2AdqLink
            // 
            this.rbBus2AdqLink.AutoSize = true;
            this.rbBus2AdqLink.Location = new System.Drawing.Point(123, 11);
            this.rbBus2AdqLink.Name = "rbBus2AdqLink";
            this.rbBus2AdqLink.Size = new System.Drawing.Size(75, 17);
            this.rbBus2AdqLink.TabIndex = 10;
            this.rbBus2AdqLink.TabStop = true;
            this.rbBus2AdqLink.Text = "ADQ-LINK";
            this.rbBus2AdqLink.UseVisualStyleBackColor = true;
            // 
            // rbBus2I2C
            // 
            this.rbBus2I2C.AutoSize = true;
            this.rbBus2I2C.Location = new System.Drawing.Point(76, 11);
            this.rbBus2I2C.Name = "rbBus2I2C";
            this.rbBus2I2C.Size = new System.Drawing.Size(41, 17);
            this.rbBus2I2C.TabIndex = 9;
            this.rbBus2I2C.TabStop = true;
            this.rbBus2I2C.Text = "I2C";
            this.rbBus2I2C.UseVisualStyleBackColor = true;
            this.rbBus2I2C.CheckedChanged += new System.EventHandler(this.rbBus2I2C_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Bus 2";
            // 
            // gbBus0
            // 
            this.gbBus0.Controls.Add(this.cbBus0Pullup);
            this.gbBus0.Controls.Add(this.label1);
            this.gbBus0.Controls.Add(this.rbBus0I2C);
            this.gbBus0.Controls.Add(this.rbBus0AdqLink);
            this.gbBus0.Location = new System.Drawing.Point(12, 11);
            this.gbBus0.Name = "gbBus0";
            this.gbBus0.Size = new System.Drawing.Size(301, 35);
            this.gbBus0.TabIndex = 12;
            this.gbBus0.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbBus1AdqLink);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.rbBus1I2C);
            this.groupBox1.Controls.Add(this.cbBus1Pullup);
            this.groupBox1.Location = new System.Drawing.Point(12, 45);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(301, 35);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbBus2Pullup);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.rbBus2I2C);
            this.groupBox2.Controls.Add(this.rbBus2AdqLink);
            this.groupBox2.Location = new System.Drawing.Point(12, 82);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(301, 35);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            // 
            // ctlAdq63
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbBus0);
            this.Name = "ctlAdq63";
            this.Size = new System.Drawing.Size(329, 134);
            this.gbBus0.ResumeLayout(false);
            this.gbBus0.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
