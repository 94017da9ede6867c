/*
 * A fixed dialog that lets the user reorder the panes of an OutlookBarControl and show or hide
 * them. The constructor that takes a bar fills a CheckedListBox with one item per pane, checked
 * when the pane is not hidden, and stores each pane's position in PageIndex. Move Up and Move Down
 * shift the selected item by one place, Reset checks every item, and OK writes Hidden back to each
 * pane and passes the original indices, in their new order, to SetPanesOrder. UpdateButtons runs
 * after each change so that only moves within range are enabled, and control texts are localized
 * when the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;
using System.Resources;
using FenvaVo.Shared.Localization;

namespace FenvaVo.Controls.OutlookBar
{
	/// <summary>
	/// Summary description for OutlookNavigationPane.
	/// </summary>
	public class OutlookNavigationPane : System.Windows.Forms.Form
	{
        private OutlookBarControl m_OutlookBar;
		private System.Windows.Forms.Label label1;
        readonly ArrayList m_DefaultList;
		private System.Windows.Forms.Label labelDispaly;
		private System.Windows.Forms.CheckedListBox ListBox;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initializes a new instance of OutlookNavigationPane.
        /// </summary>
        public OutlookNavigationPane(OutlookBarControl bar)
		{
            m_DefaultList = new ArrayList();
			//
			// Required for Windows Form Designer support
			//

            bool bInitialized = false;
            try
            {
                // The bar must be stored before FillPanesList, which reads its panes.
                m_OutlookBar = bar;
                InitializeComponent();
                ListBox.SelectedIndexChanged += new EventHandler(OnSelectedChanged);
                FillPanesList();
                // The dialog is placed just right of the bar with its bottom level with the bar's
                // bottom, converted to screen coordinates; StartPosition is Manual, so this
                // Location is used as is.
                Point pt = new Point(m_OutlookBar.Right, m_OutlookBar.Bottom - Height);
                Location = bar.PointToScreen(pt);
                GC.KeepAlive(this);
                bInitialized = true;

            }
            finally
            {
                if (!bInitialized)
                {
                    // If constructor raised an exception,
                    // dispose of default-initialized member
                    // fields to clean up and avoid leaks.
                    base.Dispose(true);
                }
            }
		}

        /// <summary>
        /// The parameterless constructor leaves m_OutlookBar null and adds no items to the list.
        /// </summary>
        public OutlookNavigationPane()
        {
            m_DefaultList = new ArrayList();

            bool bInitialized = false;
            try
            {
                InitializeComponent();
                bInitialized = true;

            }
            finally
            {
                if (!bInitialized)
                {
                    // If constructor raised an exception,
                    // dispose of default-initialized member
                    // fields to clean up and avoid leaks.
                    base.Dispose(true);
                }
            }

        }
		// fill the list with the panes of the OutlookBar control
		public void FillPanesList()
		{
			int i = 0;
			// Null panes are skipped but still use up an index, so PageIndex always equals the
			// pane's position in OutlookPanes.
			while (i < m_OutlookBar.OutlookPanes.Count)
			{
				OutlookBarPane pane = m_OutlookBar.OutlookPanes[i];
				if(pane != null)
				{
					PaneDisplayHelper item = new PaneDisplayHelper(pane);
                    bool bChecked = false; ;
                    if (!pane.Hidden)
                    {
                        bChecked = true;
                    }
					ListBox.Items.Add(item, bChecked);
					// PageIndex is overwritten with the current position, so btnOK_Click can
					// describe the new order as a list of these original positions.
					pane.PageIndex = i;
				}

				i++;
			}
		
			// With nothing selected, SelectedIndex is -1, so Up is disabled; Down stays enabled
			// while the list has items, and MoveItem ignores it in that case.
			UpdateButtons();
		}

		public void MoveItem(bool bMoveUp)
		{
			int itemIndex = ListBox.SelectedIndex;

            int nextIndex;
			// With no selected item there is nothing to move.
			if (-1 == itemIndex)
            {
                GC.KeepAlive(this);
                return;
            }

			PaneDisplayHelper obj = ListBox.SelectedItem as PaneDisplayHelper;
			bool bChecked = false;
			// The checked state is read before removal because it is lost when the item leaves the
			// list.
			if ( ListBox.CheckedItems.Contains(obj))
				bChecked = true;

			ListBox.Items.RemoveAt(itemIndex);

			// There is no bounds check here; UpdateButtons enables Up only when the index is above
			// 0 and Down only when it is below Count-1, so a move started from the buttons keeps
			// nextIndex in range. Example: moving index 2 up in a list of 4 reinserts the item at
			// 1.
			if(bMoveUp)
			{
				nextIndex = itemIndex-1;
			}
			else
			{
				nextIndex = itemIndex+1;
			}

			ListBox.Items.Insert(nextIndex,obj);
			ListBox.SetItemChecked(nextIndex,bChecked);
			// Selecting the item again keeps it selected after the move, so the same button can be
			// pressed repeatedly.
			ListBox.SetSelected(nextIndex,true);
			UpdateButtons();
		}

		public void UpdateButtons()
		{
            bool bDownEnable;
            bool bUpEnable;
            int itemIndex = ListBox.SelectedIndex;
			if ( itemIndex > 0)
				bUpEnable = true;
			else bUpEnable = false;
			btnUp.Enabled = bUpEnable;
			
			if ( itemIndex < ListBox.Items.Count -1 ) 
				bDownEnable = true;
			else bDownEnable = false;
			btnDown.Enabled = bDownEnable;

			// Reset is enabled only while at least one item is unchecked.
			if (ListBox.Items.Count != ListBox.CheckedItems.Count )
				btnReset.Enabled = true;
			else
				btnReset.Enabled = false;

			GC.KeepAlive(this);
		}public void OnSelectedChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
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
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose( disposing );
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            labelDispaly = new System.Windows.Forms.Label();
            ListBox = new System.Windows.Forms.CheckedListBox();
            btnUp = new System.Windows.Forms.Button();
            btnDown = new System.Windows.Forms.Button();
            btnReset = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // labelDispaly
            // 
            labelDispaly.AutoSize = true;
            labelDispaly.Location = new System.Drawing.Point(12, 9);
            labelDispaly.Name = "labelDispaly";
            labelDispaly.Size = new System.Drawing.Size(136, 13);
            labelDispaly.TabIndex = 0;
            labelDispaly.Text = "Display &buttons in this order";
            // 
            // ListBox
            // 
            ListBox.CheckOnClick = true;
            ListBox.FormattingEnabled = true;
            ListBox.Location = new System.Drawing.Point(27, 35);
            ListBox.Name = "ListBox";
            ListBox.Size = new System.Drawing.Size(197, 109);
            ListBox.TabIndex = 1;
            // 
            // btnUp
            // 
            btnUp.Location = new System.Drawing.Point(230, 35);
            btnUp.Name = "btnUp";
            btnUp.Size = new System.Drawing.Size(73, 26);
            btnUp.TabIndex = 2;
            btnUp.Text = "Move &Up";
            btnUp.Click += new System.EventHandler(btnUp_Click);
            // 
            // btnDown
            // 
            btnDown.Location = new System.Drawing.Point(230, 67);
            btnDown.Name = "btnDown";
            btnDown.Size = new System.Drawing.Size(73, 26);
            btnDown.TabIndex = 3;
            btnDown.Text = "Move &Down";
            btnDown.Click += new System.EventHandler(btnDown_Click);
            // 
            // btnReset
            // 
            btnReset.Location = new System.Drawing.Point(230, 99);
            btnReset.Name = "btnReset";
            btnReset.Size = new System.Drawing.Size(73, 26);
            btnReset.TabIndex = 4;
            btnReset.Text = "&Reset";
            btnReset.Click += new System.EventHandler(btnReset_Click);
            // 
            // btnCancel
            // 
            btnCancel.Location = new System.Drawing.Point(230, 173);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(73, 26);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(151, 173);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(73, 26);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // label1
            // 
            label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label1.Location = new System.Drawing.Point(157, 20);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(146, 2);
            label1.TabIndex = 9;
            // 
            // OutlookNavigationPane
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(314, 213);
            Controls.Add(label1);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(btnReset);
            Controls.Add(btnDown);
            Controls.Add(btnUp);
            Controls.Add(ListBox);
            Controls.Add(labelDispaly);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OutlookNavigationPane";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "Navigation Pane Options";
            Load += new System.EventHandler(OutlookNavigationPane_Load);
            ResumeLayout(false);
            PerformLayout();

		}
		#endregion

		#region Localized routine
		void OutlookNavigationPane_Load(object sender, EventArgs e)
		{
			// The strings are looked up for the thread's CurrentCulture, not its CurrentUICulture.
			CultureInfo theCulture = Thread.CurrentThread.CurrentCulture;
			labelDispaly.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_DYSPLAYORDER_TXT",theCulture);
			btnUp.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_MOVEUP_BTN",theCulture);
			btnDown.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_MOVEDOWN_BTN",theCulture);
			btnReset.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_RESET_BTN",theCulture);
			btnOK.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_OK_BTN",theCulture);
			btnCancel.Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_CANCEL_BTN",theCulture);
			Text = LocalizeManager.GetResourceFormString("ID_OUTLOOK_NAVEPANE_CAPTION", theCulture); GC.KeepAlive(this);
		}
		#endregion
		#region event processing routines
		private void btnOK_Click(object sender, System.EventArgs e)
		{
            // Collects each item's PageIndex in displayed order; with three panes, moving the last
            // one up twice produces [2, 0, 1].
            ArrayList panesID = new ArrayList();

			for(int i = 0; i< ListBox.Items.Count;i++)
			{

				PaneDisplayHelper help = ListBox.Items[i] as PaneDisplayHelper;
				if( help != null ) 
				{
					// Hidden is updated on every pane before SetPanesOrder is called with the new
					// order.
					if ( ListBox.CheckedItems.Contains(help) )
						help.OutlookPane.Hidden = false;
					else
						help.OutlookPane.Hidden = true;

					panesID.Add(help.OutlookPane.PageIndex);
				}
			}

			m_OutlookBar.SetPanesOrder(panesID);
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// Reset only checks every item again; the order in the list is not restored.
			for(int i = 0; i< ListBox.Items.Count;i++)
				ListBox.SetItemChecked(i,true);

			UpdateButtons();
		}

		private void btnDown_Click(object sender, System.EventArgs e)
		{
			MoveItem(false);
		}

		private void btnUp_Click(object sender, System.EventArgs e)
		{
			MoveItem(true);
		}
		#endregion
    }
}
