using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVoSharedLicManager
{
	/// <summary>
	/// The evaluation reminder that DORVANEXLicenseProvider shows once before it checks the trial licence.
	/// </summary>
	public class PopupEvalScreen : Form
	{
		private Label labelInfo;
		private Button btnOK;

		public PopupEvalScreen()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds a fixed-size dialog. The OK button closes it with DialogResult.OK, and because it
		/// is the AcceptButton, Enter does the same.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo = new Label();
			this.btnOK = new Button();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new Point(16, 16);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new Size(260, 44);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "This is an evaluation version of the library. The trial period is 30 days.";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(100, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(92, 24);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// PopupEvalScreen
			// 
			this.AcceptButton = this.btnOK;
			this.ClientSize = new Size(291, 110);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelInfo);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupEvalScreen";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Evaluation Version";
			this.ResumeLayout(false);
		}
	}
}
