/*
 * Provides a design-time dialog that lists the toolbar button components in the designer host's
 * container, shows the chosen one in a property grid and adds new buttons of four kinds. On Load
 * the toolbar combo, the button-type combo and the button list are filled in that order, and
 * selecting a list entry pushes it into the designer's selection service. The Add button makes a
 * component through the host's CreateComponent. It then hands the component either to the
 * manager's stand-alone buttons or to the chosen toolbar. The fill methods, Add handler and
 * selection handler all read m_host and m_manager, which only the two-argument constructor sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Data.Common;
using System.Collections;

using FenvaVo.Shared;
using FenvaVo.ControlBars.Design;

namespace FenvaVo.ControlBars
{
    public class DORVANEXButtonsEditorForm  : System.Windows.Forms.Form
    {
        System.ComponentModel.Container components = null;

        /// <summary>
        /// Designer host: its Container is scanned for toolbars and buttons, CreateComponent builds
        /// new buttons and GetService supplies the selection service.
        /// </summary>
        System.ComponentModel.Design.IDesignerHost m_host;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListBox listBox1;
        private CommandBarManager m_manager;
        private SplitContainer splitContainer1;
        private PropertyGrid propertyGrid1;
        private Button button1;
        private ComboBox comboButtons;
        private ComboBox comboToolbars;

        /// <summary>
        /// If InitializeComponent throws, the partly built form is disposed before the exception is
        /// rethrown.
        /// </summary>
        public DORVANEXButtonsEditorForm(System.ComponentModel.Design.IDesignerHost host, CommandBarManager manager)
        {
            try
            {
                m_host = host;
                m_manager = manager;
                InitializeComponent();
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        public DORVANEXButtonsEditorForm()
        {
            try
            {
                InitializeComponent();
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }
        
        /// <summary>
        /// Adds every Toolbar not in stand-alone mode, then "(None)" last, so index 0 is the first
        /// such toolbar, or "(None)" when there is none; items are appended without clearing.
        /// </summary>
        public void FillToolbarsCombo()
        {
          	Toolbar oToolbar;

            for (int i = 0, l = m_host.Container.Components.Count; i < l; i ++)
            {
                oToolbar = m_host.Container.Components[i] as Toolbar;

                if (oToolbar != null)
                {
                    if (!oToolbar.IsStandAloneMode)
                    {
                        comboToolbars.Items.Add(oToolbar);
                    }
                }
            }
            
            comboToolbars.Items.Add("(None)");
            
            comboToolbars.SelectedIndex = 0;

            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// These strings must match those compared in button1_Click, or Add maps the choice to no
        /// type.
        /// </summary>
        public void FillButtonsCombo()
        {
			comboButtons.Items.Add("ToolbarButton");
			comboButtons.Items.Add("ToolbarMenuButton");
			comboButtons.Items.Add("ToolbarComboBoxButton");
			comboButtons.Items.Add("ToolbarEditBoxButton");
			
			comboButtons.SelectedIndex = 0;
			GC.KeepAlive(this);
        }

        /// <summary>
        /// Lists buttons with no parent bar or whose bar is not stand-alone; setting index 0 raises
        /// listBox1_SelectedIndexChanged, so the first button appears in the grid.
        /// </summary>
        public void FillButttonsList ()
        {
            ToolbarButton oButton;

            for (int i = 0, l = m_host.Container.Components.Count; i < l; i ++)
            {
                oButton = m_host.Container.Components[i] as ToolbarButton;

                if (oButton != null)
                {
                    if (oButton.ParentCommandBar == null || !oButton.ParentCommandBar.IsStandAloneMode)
                    {
                        listBox1.Items.Add(oButton);
                    }
                }
            }

            if (listBox1.Items.Count > 0)
            {
                listBox1.SelectedIndex = 0;
            }
            GC.KeepAlive(this);
        }

        #region Form stuff

		/// <summary>
		/// The finally block makes sure the base form is disposed even if disposing the container
		/// throws.
		/// </summary>
		protected override void Dispose ( bool A_0 )
		{
			if (A_0)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void InitializeComponent()
		{
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.comboToolbars = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.comboButtons = new System.Windows.Forms.ComboBox();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(20, 20);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listBox1);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer1_Panel1_Paint);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(549, 399);
            this.splitContainer1.SplitterDistance = 278;
            this.splitContainer1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, -1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(191, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Select item and add to selected Toolbar";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // comboToolbars
            // 
            this.comboToolbars.FormattingEnabled = true;
            this.comboToolbars.Location = new System.Drawing.Point(0, 42);
            this.comboToolbars.Name = "comboToolbars";
            this.comboToolbars.Size = new System.Drawing.Size(203, 21);
            this.comboToolbars.TabIndex = 3;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(219, 15);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(56, 21);
            this.button1.TabIndex = 1;
            this.button1.Text = "Add";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // comboButtons
            // 
            this.comboButtons.FormattingEnabled = true;
            this.comboButtons.Location = new System.Drawing.Point(0, 15);
            this.comboButtons.Name = "comboButtons";
            this.comboButtons.Size = new System.Drawing.Size(203, 21);
            this.comboButtons.TabIndex = 0;
            this.comboButtons.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(267, 399);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.Click += new System.EventHandler(this.propertyGrid1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboButtons);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.comboToolbars);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(278, 81);
            this.panel1.TabIndex = 6;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(0, 81);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(278, 318);
            this.listBox1.TabIndex = 7;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // DORVANEXButtonsEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(589, 439);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DORVANEXButtonsEditorForm";
            this.Padding = new System.Windows.Forms.Padding(20);
            this.Text = "Buttons Editor";
            this.Load += new System.EventHandler(this.DORVANEXButtonsEditorForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}

        #endregion

        /// <summary>
        /// Maps the chosen type name to a button type, creates it through the designer host, lists
        /// and selects it, then attaches it to the chosen toolbar or to the manager.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            Type oType = null;

			string typeName = comboButtons.SelectedItem as string;

			if  (string.Compare (typeName, "ToolbarButton") == 0)
			{
				oType = typeof(ToolbarButton);
			}
			else if  (string.Compare (typeName, "ToolbarMenuButton") == 0)
			{
				oType = typeof(ToolbarMenuButton);
			}
			else if  (string.Compare (typeName, "ToolbarComboBoxButton") == 0)
			{
				oType = typeof(ToolbarComboBoxButton);
			}
			else if  (string.Compare (typeName, "ToolbarEditBoxButton") == 0)
			{
				oType = typeof(ToolbarEditBoxButton);
			}

			ToolbarButton oButton = m_host.CreateComponent(oType) as ToolbarButton;
			
			// Adding and then selecting the new button fires the list's selection handler, so it
			// is also selected in the designer and shown in the grid.
			listBox1.Items.Add(oButton);
			listBox1.SelectedItem = oButton;

			ToolbarMenuButton menu = oButton as ToolbarMenuButton;

			// A new menu button starts with a "Next Item" popup entry (ID -1) that holds an "Add
			// MenuButton" entry (ID 3); both keep the popup open when clicked.
			if (menu != null)
			{
				DesignMenuButton nextBbutton = new DesignMenuButton ();
				nextBbutton.CmdBarManager = (CommandBarManager)m_manager;
				nextBbutton.Text = "Next Item";
				nextBbutton.ID = -1;
				nextBbutton.ClosePopupMenuOnClick = false;

				DesignMenuButton addBbutton = new DesignMenuButton ();
				addBbutton.CmdBarManager = (CommandBarManager)m_manager;
				addBbutton.Text = "Add MenuButton";
				addBbutton.ID = 3;
				addBbutton.ClosePopupMenuOnClick = false;
				
				nextBbutton.PopupMenuButtons.Add(addBbutton);
				menu.PopupMenuButtons.Add(nextBbutton);
			}

			// When the selected item is a Toolbar, the "as string" cast yields null and the
			// comparison is non-zero, so the else branch runs.
			if (string.Compare(comboToolbars.SelectedItem as string, "(None)") == 0)
			{
				m_manager.StandAloneButtons.Add(oButton);
				oButton.CmdBarManager = m_manager;
			}
			else
			{
				Toolbar toolbar = comboToolbars.SelectedItem as Toolbar;
			
				if (toolbar != null)
				{
					// Inserts at ItemCollection.Count - 1; with 5 items the button goes in at
					// index 4.
					toolbar.InsertButton(toolbar.ItemCollection.Count - 1, oButton);
				}
			}

			GC.KeepAlive(this);
		}

		private void splitContainer1_Panel1_Paint(object sender, PaintEventArgs e)
		{

		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{

		}

		private void DORVANEXButtonsEditorForm_Load(object sender, EventArgs e)
		{
			FillToolbarsCombo();
			FillButtonsCombo();
			FillButttonsList();
			CenterToScreen();
		}

		/// <summary>
		/// Sends the single selected button to the designer's selection service and to the property
		/// grid; with no selection both are left as they were.
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listBox1.SelectedItem != null)
			{
				ISelectionService srv;
				ArrayList list = new ArrayList();
				list.Add (listBox1.SelectedItem);

				srv =  m_host.GetService(typeof(ISelectionService)) as ISelectionService;
				if (srv != null)
				{
					srv.SetSelectedComponents (list);
				}

				propertyGrid1.SelectedObject = listBox1.SelectedItem;
			}
			GC.KeepAlive(this);
		}

		private void label1_Click(object sender, EventArgs e)
		{

		}

		private void propertyGrid1_Click(object sender, EventArgs e)
		{

		}
    }
}
