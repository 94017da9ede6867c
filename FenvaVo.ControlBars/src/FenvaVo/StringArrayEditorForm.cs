/*
 * Edits a list of strings as multiline text, one entry per line. The list constructor writes the
 * items into the text box, one per line. The OK button parses the text back into a new list in
 * m_lstReturnValue. Cancel leaves that field null, so a null value after the form closes means OK
 * was not pressed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo
{
    /// <summary>
    /// StringArrayEditorForm is an editor for MRU list, string tables, etc.
    /// </summary>
    public class StringArrayEditorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// m_lstReturnValue stays null until OK is clicked, and gets a fresh list each time OK is
        /// clicked.
        /// </summary>
        public ArrayList m_lstReturnValue;
        public ArrayList m_lstOriginal;
        private System.Windows.Forms.TextBox textBoxStrings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.ComponentModel.Container components = null;
        
        public StringArrayEditorForm(ArrayList list)
        {
            try
            {
                // The caller's list is kept by reference. The editor never writes to it; results
                // go only to m_lstReturnValue.
                m_lstOriginal = list;
                m_lstReturnValue = null;
                InitializeComponent();
                FillStringList(list);
                CenterToScreen();
            }
            catch
            {
                // If setup fails, the partly built form is disposed before the exception is
                // rethrown to the caller.
                Dispose(true);
                throw;
            }
        }
        
        public StringArrayEditorForm()
        {
            try
            {
                // With this constructor both list fields keep their default null value and the
                // text box starts empty.
                InitializeComponent();
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Fills the list eith existing list values
        /// </summary>
        public void FillStringList(ArrayList list)
        {
            // Each item's ToString is followed by CRLF, so the text ends with a line break. For
            // example, ["a", "b"] becomes "a\r\nb\r\n".
            string strValues = "";
            for (int i = 0; i < list.Count; ++i)
            {
                string str = list[i].ToString();
                strValues += str;
                strValues += "\r\n";
            }
            textBoxStrings.Text = strValues;
        }

        /// <summary>
        /// Builds the dialog controls
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxStrings = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxStrings
            // 
            this.textBoxStrings.Location = new System.Drawing.Point(12, 28);
            this.textBoxStrings.Multiline = true;
            this.textBoxStrings.Name = "textBoxStrings";
            this.textBoxStrings.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxStrings.Size = new System.Drawing.Size(444, 208);
            this.textBoxStrings.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(260, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Enter the strings in the collection (one per line):";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(368, 244);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel\r\n\r\n";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(272, 244);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // StringArrayEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(468, 282);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.textBoxStrings);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StringArrayEditorForm";
            this.Text = "String Collection Editor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    
        /// <summary>
        /// Cancel closing
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closing without touching m_lstReturnValue is what distinguishes Cancel from OK.
            this.Close();
        }

        /// <summary>
        /// OK closing
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)

        {
            m_lstReturnValue = new ArrayList();
            string val = textBoxStrings.Text;
            String newVal = "";

            // Splitting on LF alone and then trimming CR, LF and spaces handles both CRLF and bare
            // LF line ends. For example, "a\r\n  b \r\n\r\n" splits into "a\r", "  b \r", "\r" and
            // "". These yield "a" and "b"; the blank entries are dropped. Leading and trailing
            // spaces on an entry are lost too.
            foreach(string token in val.Split("\n".ToCharArray()))
            {
                newVal = token;
                newVal = newVal.Trim("\r\n ".ToCharArray());
                if (String.Compare(newVal,"") != 0	)
                {
                    m_lstReturnValue.Add(newVal);
                }
            }
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                try
                {
                    // Disposing the component container first, with the base call in finally,
                    // means the form is still disposed if that step throws.
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }
    }
}
