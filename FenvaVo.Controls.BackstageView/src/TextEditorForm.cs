using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Design-time dialog that edits the text and the bullet state of a BackstageTextItem;
    /// resultText holds the text once the dialog closes with OK.
    /// </summary>
    public class TextEditorForm : Form
    {
        /// <summary>
        /// Public, so the caller can read the final text and bullet state directly after ShowDialog
        /// returns.
        /// </summary>
        public TextBox textBox1;
        public CheckBox checkBox1;
        /// <summary>
        /// Null until OK is used; closing with Cancel or the title-bar button leaves it unset.
        /// </summary>
        public string resultText;

        public TextEditorForm(BackstageTextItem item, IDesignerHost host)
        {
            Text = "Edit Text Item";
            ClientSize = new Size(320, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            textBox1 = new TextBox();
            textBox1.Multiline = true;
            textBox1.Bounds = new Rectangle(10, 10, 300, 140);
            // A null item starts the dialog with an empty box and the Bullet check box cleared.
            textBox1.Text = item != null ? item.Text : null;

            checkBox1 = new CheckBox();
            checkBox1.Text = "Bullet";
            checkBox1.Bounds = new Rectangle(10, 158, 120, 20);
            checkBox1.Checked = item != null && item.IsBullet;

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Bounds = new Rectangle(154, 186, 75, 24);
            ok.Click += new EventHandler(OnOkClick);

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Bounds = new Rectangle(235, 186, 75, 24);

            Controls.AddRange(new Control[] { textBox1, checkBox1, ok, cancel });
            // Enter presses OK, so resultText is also set when the dialog closes by keyboard.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            resultText = textBox1.Text;
        }
    }
}
