/*
 * A modal-style form that lets the user edit a fixed group of ten colors in a PropertyGrid and
 * hands them back as a list. A caller may pass an existing list to the constructor; when the form
 * loads, that list seeds a nested ColorStack component, which the grid then edits directly.
 * Pressing OK copies the ten properties, in order Color01 to Color10, into lstReturnValue before
 * closing. Cancel closes without touching that list, so callers can tell the two outcomes apart by
 * whether it is empty.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace FenvaVo.ControlBars
{

    public class ColorGroupEditor : System.Windows.Forms.Form
    {
        #region Member Variables

        /// <summary>
        /// Declared but not read or written anywhere in this form.
        /// </summary>
        private ColorGalleryButton m_colorButton;
        /// <summary>
        /// Output list filled only by the OK handler; it is never cleared, so each OK click appends
        /// another ten Color entries.
        /// </summary>
        public ArrayList lstReturnValue;
        /// <summary>
        /// Caller's list, kept by reference rather than copied; it is read only at Load, so changes
        /// made before the form is shown are picked up.
        /// </summary>
        public ArrayList m_colorsOriginal;
        /// <summary>
        /// Created at Load and bound to the grid, which writes user edits straight into it.
        /// </summary>
        private ColorStack m_colorStack;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private System.ComponentModel.Container components;
        #endregion


        #region Constructor/Destructor
        public ColorGroupEditor()
        {
            // If building the controls throws, the partially built form is disposed and the
            // exception rethrown with its stack intact.
            try
            {
                lstReturnValue = new ArrayList();

                InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        //------------------------------------------------------------------
        public ColorGroupEditor(ArrayList colors)
        {
            try
            {
                // Stored as given, including null; the Load handler decides whether it is usable.
                m_colorsOriginal = colors;
                lstReturnValue = new ArrayList();

                InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }


        //------------------------------------------------------------------
        protected override void Dispose( bool disposing )
        {
            // On explicit disposal, component cleanup runs first and base disposal runs in finally
            // so it still happens if OnDispose throws. The return keeps base.Dispose from being
            // called a second time.
            if(disposing)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }

            // Finalizer path: only the base class releases its resources, without touching other
            // managed objects.
            base.Dispose(false);
        }

        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();

            this.SuspendLayout();

            this.propertyGrid1.CommandsVisibleIfAvailable = false;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(15, 15);
            this.propertyGrid1.Margin = new System.Windows.Forms.Padding(0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid1.Size = new System.Drawing.Size(226, 179);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(73, 209);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(169, 209);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ColorGroupEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 252);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.propertyGrid1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorGroupEditor";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ColorGroupEditor";
            this.Load += new System.EventHandler(this.ColorGroupEditor_Load);
            this.ResumeLayout(false);
        }
        #endregion

        //------------------------------------------------------------------
        private void OnDispose()
        {
            if (components != null) 
            {
                components.Dispose();
            }
            // Keeps this instance reachable until the method ends.
            System.GC.KeepAlive(this);
        }

        //------------------------------------------------------------------
        private void ColorGroupEditor_Load(object sender, System.EventArgs e)
        {
            // Its constructor already fills in the default palette, so the grid always has ten
            // values even without input.
            m_colorStack = new ColorStack();
            // Seeding requires at least ten entries: a null or shorter list keeps all defaults,
            // and entries past index 9 are ignored. For example, a list of 9 colors leaves every
            // value at its default.
            if(m_colorsOriginal != null && m_colorsOriginal.Count >= 10)
            {
                // Each element is unboxed to Color, so a non-Color element throws
                // InvalidCastException and a null element throws NullReferenceException.
                m_colorStack.Color01 = (Color)m_colorsOriginal[0];
                m_colorStack.Color02 = (Color)m_colorsOriginal[1];
                m_colorStack.Color03 = (Color)m_colorsOriginal[2];
                m_colorStack.Color04 = (Color)m_colorsOriginal[3];
                m_colorStack.Color05 = (Color)m_colorsOriginal[4];
                m_colorStack.Color06 = (Color)m_colorsOriginal[5];
                m_colorStack.Color07 = (Color)m_colorsOriginal[6];
                m_colorStack.Color08 = (Color)m_colorsOriginal[7];
                m_colorStack.Color09 = (Color)m_colorsOriginal[8];
                m_colorStack.Color10 = (Color)m_colorsOriginal[9];
            }
            // Binding after seeding makes the grid show the seeded values immediately.
            this.propertyGrid1.SelectedObject = m_colorStack;
            System.GC.KeepAlive(this);
        }

        //------------------------------------------------------------------
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Order matters: callers index the result by position, 0 for Color01 through 9 for
            // Color10, matching how Load reads m_colorsOriginal.
            Color c01 = m_colorStack.Color01;
            lstReturnValue.Add(c01);
      
            Color c02 = m_colorStack.Color02;
            lstReturnValue.Add(c02);
      
            Color c03 = m_colorStack.Color03;
            lstReturnValue.Add(c03);

            Color c04 = m_colorStack.Color04;
            lstReturnValue.Add(c04);

            Color c05 = m_colorStack.Color05;
            lstReturnValue.Add(c05);

            Color c06 = m_colorStack.Color06;
            lstReturnValue.Add(c06);

            Color c07 = m_colorStack.Color07;
            lstReturnValue.Add(c07);

            Color c08 = m_colorStack.Color08;
            lstReturnValue.Add(c08);

            Color c09 = m_colorStack.Color09;
            lstReturnValue.Add(c09);

            Color c10 = m_colorStack.Color10;
            lstReturnValue.Add(c10);

            Close();
        }

        //------------------------------------------------------------------
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Leaves lstReturnValue untouched, empty unless OK was clicked earlier.
            Close();
        }

        //------------------------------------------------------------------
        [ToolboxItem(false)]
        public class ColorStack : Component
        {
            private Color m_colorValue01;
            private Color m_colorValue02;
            private Color m_colorValue03;
            private Color m_colorValue04;
            private Color m_colorValue05;
            private Color m_colorValue06;
            private Color m_colorValue07;
            private Color m_colorValue08;
            private Color m_colorValue09;
            private Color m_colorValue10;
            public Color Color01
            { get { return m_colorValue01; } set { m_colorValue01 = value; } }
            public Color Color02
            { get { return m_colorValue02; } set { m_colorValue02 = value; } }
            public Color Color03
            { get { return m_colorValue03; } set { m_colorValue03 = value; } }
            public Color Color04
            { get { return m_colorValue04; } set { m_colorValue04 = value; } }
            public Color Color05
            { get { return m_colorValue05; } set { m_colorValue05 = value; } }
            public Color Color06
            { get { return m_colorValue06; } set { m_colorValue06 = value; } }
            public Color Color07
            { get { return m_colorValue07; } set { m_colorValue07 = value; } }
            public Color Color08
            { get { return m_colorValue08; } set { m_colorValue08 = value; } }
            public Color Color09
            { get { return m_colorValue09; } set { m_colorValue09 = value; } }
            public Color Color10
            { get { return m_colorValue10; } set { m_colorValue10 = value; } }

            //------------------------------------------------------------------
            public ColorStack()
            {
                // Mirrors the form constructors: on failure the component is disposed before the
                // exception propagates.
                try
                {
                    SetStandardSetColors();
                }
                catch
                {
                    base.Dispose(true);
                    throw;
                }
            }

            //------------------------------------------------------------------
            public void SetStandardSetColors()
            {
                // Default palette, from Color01 to Color10: DarkRed, Red, Orange, Yellow,
                // LightGreen, Green, LightBlue, Blue, DarkBlue, Purple.
                Color c01 = Color.DarkRed;
                Color01 = c01;

                Color c02 = Color.Red;
                Color02 = c02;

                Color c03 = Color.Orange;
                Color03 = c03;

                Color c04 = Color.Yellow;
                Color04 = c04;

                Color c05 = Color.LightGreen;
                Color05 = c05;

                Color c06 = Color.Green;
                Color06 = c06;

                Color c07 = Color.LightBlue;
                Color07 = c07;

                Color c08 = Color.Blue;
                Color08 = c08;

                Color c09 = Color.DarkBlue;
                Color09 = c09;

                Color c10 = Color.Purple;
                Color10 = c10;
                System.GC.KeepAlive(this);
            }

            //------------------------------------------------------------------
            public void SetStandardThemeColors()
            {
                // Alternative palette with the same slot layout. Color08 to Color10 come out the
                // same as in the standard palette, and Blue and DarkBlue each appear twice.
                Color c01 = Color.White;
                Color01 = c01;

                Color c02 = Color.Black;
                Color02 = c02;

                Color c03 = Color.Tan;
                Color03 = c03;

                Color c04 = Color.DarkBlue;
                Color04 = c04;

                Color c05 = Color.Blue;
                Color05 = c05;
                
                Color c06 = Color.Red;
                Color06 = c06;
                
                Color c07 = Color.Olive;
                Color07 = c07;
                
                Color c08 = Color.Blue;
                Color08 = c08;
                
                Color c09 = Color.DarkBlue;
                Color09 = c09;

                Color c10 = Color.Purple;
                Color10 = c10;
                System.GC.KeepAlive(this);
            }
        }
    }
}
