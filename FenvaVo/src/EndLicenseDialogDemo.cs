/*
 * Defines a fixed-size modal dialog with two text labels, a link label and an OK button.
 * DORVANEXDemoLicenseProvider shows it before throwing its license exception. InitializeComponent
 * builds and wires the controls. The link handler opens the address in the shell, OK closes the
 * form, and Dispose releases the designer container before the base form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo
{
    #region Design
    /// <summary>
    /// Modal notice that DORVANEXDemoLicenseProvider shows before it rejects design-time use.
    /// </summary>
    public class EndLicenseDialogDemo : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Designer component container. Nothing in InitializeComponent assigns it, so it stays
        /// null unless other code sets it, and Cleanup checks for that.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public EndLicenseDialogDemo()
        {
            // The flag tracks whether InitializeComponent finished. If it throws, the finally
            // block disposes the half-built form through the base class before the exception
            // leaves the constructor.
            bool initialized = false;
            try
            {
                InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Called only from Dispose(true). It skips the container when it is null, which is its
        /// state after InitializeComponent.
        /// </summary>
        private void Cleanup()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        #endregion

        #region Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(40, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(204, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "The Beta 1.0 testing period is expired.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(36, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(207, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = " For information about Beta 2.0 please visit";
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(32, 80);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(240, 20);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.vendor.example/beta/index.htm";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(92, 116);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // EndLicenseDialogDemo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 154);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EndLicenseDialogDemo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Beta License Information";
            this.Load += new System.EventHandler(this.EndLicenseDialogDemo_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Closing the modal form ends the ShowDialog call in the provider, which then throws its
        /// exception.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute must be true so the shell opens the address with its registered
            // handler. Without it, Process.Start would try to run the address as an executable
            // file.
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "http://www.vendor.example/beta/index.htm";
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.Verb = "Open";
            process.Start();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool p)
        {
            // With p true, the call comes from Dispose(), so managed components may be released.
            // With p false, only the base class's own release runs.
            if (p)
            {
                try
                {
                    Cleanup();
                }
                finally
                {
                    // Inside finally, so the base form is still disposed even if Cleanup throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        private void EndLicenseDialogDemo_Load(object sender, EventArgs e)
        {

        }

    }
}
