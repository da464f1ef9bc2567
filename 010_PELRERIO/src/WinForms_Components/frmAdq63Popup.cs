/*
 * Pop-up window that hosts a ctlAdq63 for one card under a title supplied by the caller. Building
 * the control may already call Activate on the card, and each change made in the control is
 * written at once. Because of this, the close button only dismisses the window and applies
 * nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using PELRERIO.Cards;

namespace PELRERIO.WinForms_Components
{
    public class frmAdq63Popup : System.Windows.Forms.Form
    {
		private ADQ_63_153 ADQ63;
		private System.Windows.Forms.Button button1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		public frmAdq63Popup(string message, ADQ_63_153 adq63)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			ADQ63 = adq63;
			this.Text = message;
			// Added after InitializeComponent, so it comes after button1 in the Controls
			// collection.
			ctlAdq63 ctl = new ctlAdq63 (adq63);
			this.Controls.Add(ctl);
        }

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

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();		
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(99, 127);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(140, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "accept and close";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // frmAdq63Popup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 160);
            this.Controls.Add(this.button1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdq63Popup";
            this.ResumeLayout(false);

        }
		#endregion
	}
}
