using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Summary description for AboutBox.
	/// </summary>
	public class AboutBox : Form
	{
		/// <summary>
		/// Closes the dialog; it is also the form's AcceptButton, so Enter activates it.
		/// </summary>
		private Button _btnOK;
        private Label label1;
        private PictureBox _boxImage;
        private Label _applicationName;
        private Label _libraryName;
        private Label _copyrighInfo;
        private LinkLabel _webInfo;
        private Label _webSiteLabel;
        private Label _emailLabel;
        private LinkLabel _emailInfo;
        private System.Windows.Forms.Label label2;
        private LinkLabel linkLabel1;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutBox()
		{
			InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call releases the components container; with disposing
			// false the call goes straight to the base.
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this._btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._boxImage = new System.Windows.Forms.PictureBox();
            this._applicationName = new System.Windows.Forms.Label();
            this._libraryName = new System.Windows.Forms.Label();
            this._copyrighInfo = new System.Windows.Forms.Label();
            this._webInfo = new System.Windows.Forms.LinkLabel();
            this._webSiteLabel = new System.Windows.Forms.Label();
            this._emailLabel = new System.Windows.Forms.Label();
            this._emailInfo = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this._boxImage)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.Location = new System.Drawing.Point(331, 257);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 0;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(12, 249);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(394, 3);
            this.label1.TabIndex = 1;
            // 
            // _boxImage
            // 
            this._boxImage.Dock = System.Windows.Forms.DockStyle.Top;
            this._boxImage.Image = ((System.Drawing.Image)(resources.GetObject("_boxImage.Image")));
            this._boxImage.Location = new System.Drawing.Point(0, 0);
            this._boxImage.Name = "_boxImage";
            this._boxImage.Size = new System.Drawing.Size(419, 53);
            this._boxImage.TabIndex = 2;
            this._boxImage.TabStop = false;
            // 
            // _applicationName
            // 
            this._applicationName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._applicationName.AutoSize = true;
            this._applicationName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._applicationName.Location = new System.Drawing.Point(153, 67);
            this._applicationName.Name = "_applicationName";
            this._applicationName.Size = new System.Drawing.Size(108, 13);
            this._applicationName.TabIndex = 3;
            this._applicationName.Text = "_applicationName";
            this._applicationName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _libraryName
            // 
            this._libraryName.AutoSize = true;
            this._libraryName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._libraryName.Location = new System.Drawing.Point(94, 97);
            this._libraryName.Name = "_libraryName";
            this._libraryName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._libraryName.Size = new System.Drawing.Size(176, 13);
            this._libraryName.TabIndex = 4;
            this._libraryName.Text = "DORVANEXControlBar for .NET version 7.1";
            this._libraryName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // _copyrighInfo
            // 
            this._copyrighInfo.AutoSize = true;
            this._copyrighInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._copyrighInfo.Location = new System.Drawing.Point(37, 123);
            this._copyrighInfo.Name = "_copyrighInfo";
            this._copyrighInfo.Size = new System.Drawing.Size(293, 13);
            this._copyrighInfo.TabIndex = 5;
            this._copyrighInfo.Text = "Copyright © 1998 - 2022 FenvaVo Co Ltd. All rights reserved.";
            // 
            // _webInfo
            // 
            this._webInfo.AutoSize = true;
            this._webInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._webInfo.Location = new System.Drawing.Point(163, 149);
            this._webInfo.Name = "_webInfo";
            this._webInfo.Size = new System.Drawing.Size(123, 13);
            this._webInfo.TabIndex = 6;
            this._webInfo.TabStop = true;
            this._webInfo.Text = "http://www.vendor.example";
            this._webInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._webInfo_LinkClicked);
            // 
            // _webSiteLabel
            // 
            this._webSiteLabel.AutoSize = true;
            this._webSiteLabel.Location = new System.Drawing.Point(103, 149);
            this._webSiteLabel.Name = "_webSiteLabel";
            this._webSiteLabel.Size = new System.Drawing.Size(52, 13);
            this._webSiteLabel.TabIndex = 7;
            this._webSiteLabel.Text = "Web site:";
            // 
            // _emailLabel
            // 
            this._emailLabel.AutoSize = true;
            this._emailLabel.Location = new System.Drawing.Point(116, 175);
            this._emailLabel.Name = "_emailLabel";
            this._emailLabel.Size = new System.Drawing.Size(38, 13);
            this._emailLabel.TabIndex = 8;
            this._emailLabel.Text = "E-mail:";
            // 
            // _emailInfo
            // 
            this._emailInfo.AutoSize = true;
            this._emailInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._emailInfo.Location = new System.Drawing.Point(165, 175);
            this._emailInfo.Name = "_emailInfo";
            this._emailInfo.Size = new System.Drawing.Size(93, 13);
            this._emailInfo.TabIndex = 9;
            this._emailInfo.TabStop = true;
            this._emailInfo.Text = "info@vendor.example";
            this._emailInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._emailInfo_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(37, 208);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(198, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Stock icons courtesy of Axialis Software:";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(246, 208);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(116, 13);
            this.linkLabel1.TabIndex = 10;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "http://www.axialis.com";
            // 
            // AboutBox
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 288);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this._emailInfo);
            this.Controls.Add(this._emailLabel);
            this.Controls.Add(this._webSiteLabel);
            this.Controls.Add(this._webInfo);
            this.Controls.Add(this._copyrighInfo);
            this.Controls.Add(this._libraryName);
            this.Controls.Add(this._applicationName);
            this.Controls.Add(this._boxImage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.Load += new System.EventHandler(this.AboutBox_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AboutBox_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this._boxImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
        #endregion

        private void _emailInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Puts mailto: in front of the shown text and hands the result to Process.Start, so
            // the link text must be a bare address with no prefix of its own.
            Process.Start("mailto:" + _emailInfo.Text);
        }

        private void _webInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The link's visible text is started as-is, so whatever WebName sets becomes the
            // started target.
            Process.Start(_webInfo.Text);
        }

        /// <summary>
        /// Runs when the form loads, so the string properties must be set before Show or
        /// ShowDialog; nothing here reads them again after that.
        /// </summary>
        private void AboutBox_Load(object sender, System.EventArgs e)
        {
            // Unlike the other values, the application name is copied even when null, replacing
            // the placeholder text.
            _applicationName.Text = ApplicationName;
            if(LibraryName != null)
            {
                _libraryName.Text = LibraryName;
            }
            else
            {
                _libraryName.Text = "DORVANEXControlBar for .NET version ";
                // get DORVANEXControlBar version
                Assembly bcs = Assembly.GetExecutingAssembly();
                if(bcs != null)
                {
                    AssemblyName bcsName = bcs.GetName();
                    _libraryName.Text += bcsName.Version.Major.ToString() + "." + bcsName.Version.Minor.ToString();
                }
            }
            if(CopyrightInfo != null)
            {
                _copyrighInfo.Text = CopyrightInfo;
            }
            if(WebName != null)
            {
                _webInfo.Text = WebName;
            }
            if(EmailName != null)
            {
                _emailInfo.Text = EmailName;
            }
            // Centering runs after every text is assigned because these labels auto-size, so their
            // widths match the final text.
            CenterLabel(_applicationName);
            CenterLabel(_libraryName);
            CenterLabel(_copyrighInfo);
            // The caption starts as "About", so an application name of Demo gives "About Demo".
            Text += " ";
            Text += ApplicationName;
        }

        private void CenterLabel(Control ctrl)
        {
            Rectangle rc = ClientRectangle;
            Rectangle rcLabel = ctrl.Bounds;
            // Integer division rounds down: a 108-pixel label in the 419-pixel client width gets x
            // = (419 - 108) / 2 = 155, while Y and size stay unchanged.
            int x = (rc.Width - ctrl.Width) / 2;
            rcLabel.X = rc.Left + x;
            ctrl.Bounds = rcLabel;
        }

        /// <summary>
        /// Get or sets the application name
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _applicationNameText;
            }
            set
            {
                _applicationNameText = value;
            }
        }

        /// <summary>
        /// Get or sets the library name
        /// </summary>
        public string LibraryName
        {
            get
            {
                return _libraryNameText;
            }
            set
            {
                _libraryNameText = value;
            }
        }

        /// <summary>
        /// Get or sets the application copyright info
        /// </summary>
        public string CopyrightInfo
        {
            get
            {
                return _copyrightInfoText;
            }
            set
            {
                _copyrightInfoText = value;
            }
        }

        /// <summary>
        /// Get or sets the application web name
        /// </summary>
        public string WebName
        {
            get
            {
                return _webNameText;
            }
            set
            {
                _webNameText = value;
            }
        }

        /// <summary>
        /// Get or sets the application email name
        /// </summary>
        public string EmailName
        {
            get
            {
                return _emailNameText;
            }
            set
            {
                _emailNameText = value;
            }
        }

        /// <summary>
        /// Exposes the label itself so callers can change its font, colors or position; any text
        /// set on it is overwritten in Load by ApplicationName.
        /// </summary>
        public Label ApplicationLabel
        {
            get
            {
                return _applicationName;
            }
        }

        public Label LibraryLabel
        {
            get
            {
                return _libraryName;
            }
        }

        public Label CopyrightInfoLabel
        {
            get
            {
                return _copyrighInfo;
            }
        }

        public LinkLabel WebLinkLabel
        {
            get
            {
                return _webInfo;
            }
        }

        public LinkLabel EmaiLinkLabel
        {
            get
            {
                return _emailInfo;
            }
        }

        public Label WebSiteLabel
        {
            get
            {
                return _webSiteLabel;
            }
        }

        public Label EmailLabel
        {
            get
            {
                return _emailLabel;
            }
        }

        private void _btnOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Because KeyPreview is on, the form sees the key before child controls do, so Escape
        /// closes the dialog whichever control has focus.
        /// </summary>
        private void AboutBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                Close();
        }

        /// <summary>
        /// Backing fields for the string properties; null keeps the layout default, except for the
        /// application name.
        /// </summary>
        private string _applicationNameText;

        private string _libraryNameText;

        private string _copyrightInfoText;

        private string _webNameText;

        private string _emailNameText;
    }
}
