/*
 * Lets the user pick shortcuts from a list of available Shortcut values and move them into an
 * assigned list, then writes that list back to either a ToolbarButton or a CommandEntry. The
 * constructor used decides which of the two is the target. Form1_Load fills both lists and removes
 * already-assigned values from the available side. The arrow buttons move the selected item from
 * one list to the other. OK replaces the target's ShortcutsCollection with the assigned list, and
 * Cancel closes without touching the target.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;



namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Dialog for editing the shortcuts assigned to a toolbar button or a menu command.
	/// </summary>
	public class DORVANEXShortcutsEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds shortcuts not yet assigned. Because the list is sorted, an item moved back here
		/// lands in sorted position, not at the end.
		/// </summary>
		private System.Windows.Forms.ListBox listCommon;
		/// <summary>
		/// Holds the assigned shortcuts. Its contents, in sorted order, are exactly what
		/// btnOK_Click writes back.
		/// </summary>
		private System.Windows.Forms.ListBox listResult;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnTo;
		private System.Windows.Forms.Button btnBack;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Exactly one of this field and m_entry is set, depending on the constructor. The handlers
		/// test each one separately rather than branching on a mode flag.
		/// </summary>
		ToolbarButton	m_dorvanexButton;
		CommandEntry	m_entry;
		public ArrayList lstReturnValue;

		/// <summary>
		/// For embeding shortcuts editor in DORVANEX menu bar control
		/// </summary>
		public DORVANEXShortcutsEditorForm( CommandEntry entry )
		{
			m_dorvanexButton = null;
			m_entry		= entry;
			
			lstReturnValue = new ArrayList();
			
			// Creates the controls but leaves both lists empty. They are filled in Form1_Load, so
			// reading the list boxes before the form loads sees no items.
			InitializeComponent();
		}
		/// <summary>
		/// For embeding shortcuts editor in DORVANEX toolbar control
		/// </summary>
		public DORVANEXShortcutsEditorForm( ToolbarButton button )
		{
			m_dorvanexButton = button;
			m_entry		= null;
			
			lstReturnValue = new ArrayList();
			
			InitializeComponent();
		}

		/// <summary>
		/// Places the available list on the left and the assigned list on the right, with the arrow
		/// buttons between them and OK/Cancel below. It wires every click handler and the Load
		/// handler that populates the lists.
		/// </summary>
		private void InitializeComponent()
		{
			this.listCommon = new System.Windows.Forms.ListBox();
			this.listResult = new System.Windows.Forms.ListBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnTo = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listCommon
			// 
			this.listCommon.Location = new System.Drawing.Point(16, 16);
			this.listCommon.Name = "listCommon";
			this.listCommon.Size = new System.Drawing.Size(104, 160);
			this.listCommon.TabIndex = 0;
			this.listCommon.Sorted = true;
			// 
			// listResult
			// 
			this.listResult.Location = new System.Drawing.Point(184, 16);
			this.listResult.Name = "listResult";
			this.listResult.Size = new System.Drawing.Size(104, 160);
			this.listResult.TabIndex = 1;
			this.listResult.Sorted = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(216, 200);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(128, 200);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnTo
			// 
			this.btnTo.Location = new System.Drawing.Point(128, 56);
			this.btnTo.Name = "btnTo";
			this.btnTo.Size = new System.Drawing.Size(48, 24);
			this.btnTo.TabIndex = 4;
			this.btnTo.Text = "->";
			this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(128, 96);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(48, 24);
			this.btnBack.TabIndex = 5;
			this.btnBack.Text = "<-";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// DORVANEXShortcutsEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(304, 238);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnTo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.listResult);
			this.Controls.Add(this.listCommon);
			this.Name = "Form1";
			this.Text = "DORVANEXShortcutsEditor";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#region Event Handlers
		/// <summary>
		/// Runs once when the form loads and fills the available list with a fixed set of Shortcut
		/// values. It then moves any values the target already has into the assigned list.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			this.CenterToScreen();
			
			listCommon.Items.Add( Shortcut.Alt0	);
			listCommon.Items.Add( Shortcut.Alt1	);
			listCommon.Items.Add( Shortcut.Alt2	);
			listCommon.Items.Add( Shortcut.Alt3	);
			listCommon.Items.Add( Shortcut.Alt4	);
			listCommon.Items.Add( Shortcut.Alt5	);
			listCommon.Items.Add( Shortcut.Alt6	);
			listCommon.Items.Add( Shortcut.Alt7	);
			listCommon.Items.Add( Shortcut.Alt8	);
			listCommon.Items.Add( Shortcut.Alt9	);
			listCommon.Items.Add( Shortcut.AltBksp	);
			listCommon.Items.Add( Shortcut.AltF1	);
			listCommon.Items.Add( Shortcut.AltF10);
			listCommon.Items.Add( Shortcut.AltF11);
			listCommon.Items.Add( Shortcut.AltF12);
			listCommon.Items.Add( Shortcut.AltF2	);
			listCommon.Items.Add( Shortcut.AltF3	);
			listCommon.Items.Add( Shortcut.AltF4	);
			listCommon.Items.Add( Shortcut.AltF5	);
			listCommon.Items.Add( Shortcut.AltF6	);
			listCommon.Items.Add( Shortcut.AltF7	);
			listCommon.Items.Add( Shortcut.AltF8	);
			listCommon.Items.Add( Shortcut.AltF9	);
			listCommon.Items.Add( Shortcut.Ctrl0	);
			listCommon.Items.Add( Shortcut.Ctrl1	);
			listCommon.Items.Add( Shortcut.Ctrl2	);
			listCommon.Items.Add( Shortcut.Ctrl3	);
			listCommon.Items.Add( Shortcut.Ctrl4	);
			listCommon.Items.Add( Shortcut.Ctrl5	);
			listCommon.Items.Add( Shortcut.Ctrl6	);
			listCommon.Items.Add( Shortcut.Ctrl7	);
			listCommon.Items.Add( Shortcut.Ctrl8	);
			listCommon.Items.Add( Shortcut.Ctrl9	);
			listCommon.Items.Add( Shortcut.CtrlA	);
			listCommon.Items.Add( Shortcut.CtrlB	);
			listCommon.Items.Add( Shortcut.CtrlC	);
			listCommon.Items.Add( Shortcut.CtrlD	);
			listCommon.Items.Add( Shortcut.CtrlDel);
			listCommon.Items.Add( Shortcut.CtrlE	);
			listCommon.Items.Add( Shortcut.CtrlF	);
			listCommon.Items.Add( Shortcut.CtrlF1	);
			listCommon.Items.Add( Shortcut.CtrlF10);
			listCommon.Items.Add( Shortcut.CtrlF11);
			listCommon.Items.Add( Shortcut.CtrlF12);
			listCommon.Items.Add( Shortcut.CtrlF2	);
			listCommon.Items.Add( Shortcut.CtrlF3	);
			listCommon.Items.Add( Shortcut.CtrlF4	);
			listCommon.Items.Add( Shortcut.CtrlF5	);
			listCommon.Items.Add( Shortcut.CtrlF6	);
			listCommon.Items.Add( Shortcut.CtrlF7	);
			listCommon.Items.Add( Shortcut.CtrlF8	);
			listCommon.Items.Add( Shortcut.CtrlF9	);
			listCommon.Items.Add( Shortcut.CtrlG	);
			listCommon.Items.Add( Shortcut.CtrlH	);
			listCommon.Items.Add( Shortcut.CtrlI	);
			listCommon.Items.Add( Shortcut.CtrlIns);
			listCommon.Items.Add( Shortcut.CtrlJ	);
			listCommon.Items.Add( Shortcut.CtrlK	);
			listCommon.Items.Add( Shortcut.CtrlL	);
			listCommon.Items.Add( Shortcut.CtrlM	);
			listCommon.Items.Add( Shortcut.CtrlN	);
			listCommon.Items.Add( Shortcut.CtrlO	);
			listCommon.Items.Add( Shortcut.CtrlP	);
			listCommon.Items.Add( Shortcut.CtrlQ	);
			listCommon.Items.Add( Shortcut.CtrlR	);
			listCommon.Items.Add( Shortcut.CtrlS	);
			listCommon.Items.Add( Shortcut.CtrlShift0);
			listCommon.Items.Add( Shortcut.CtrlShift1);
			listCommon.Items.Add( Shortcut.CtrlShift2);
			listCommon.Items.Add( Shortcut.CtrlShift3);
			listCommon.Items.Add( Shortcut.CtrlShift4);
			listCommon.Items.Add( Shortcut.CtrlShift5);
			listCommon.Items.Add( Shortcut.CtrlShift6);
			listCommon.Items.Add( Shortcut.CtrlShift7);
			listCommon.Items.Add( Shortcut.CtrlShift8);
			listCommon.Items.Add( Shortcut.CtrlShift9);
			listCommon.Items.Add( Shortcut.CtrlShiftA);
			listCommon.Items.Add( Shortcut.CtrlShiftB);
			listCommon.Items.Add( Shortcut.CtrlShiftC);
			listCommon.Items.Add( Shortcut.CtrlShiftD);
			listCommon.Items.Add( Shortcut.CtrlShiftE);
			listCommon.Items.Add( Shortcut.CtrlShiftF);
			listCommon.Items.Add( Shortcut.CtrlShiftF1);
			listCommon.Items.Add( Shortcut.CtrlShiftF10);
			listCommon.Items.Add( Shortcut.CtrlShiftF11);
			listCommon.Items.Add( Shortcut.CtrlShiftF12);
			listCommon.Items.Add( Shortcut.CtrlShiftF2);
			listCommon.Items.Add( Shortcut.CtrlShiftF3);
			listCommon.Items.Add( Shortcut.CtrlShiftF4);
			listCommon.Items.Add( Shortcut.CtrlShiftF5);
			listCommon.Items.Add( Shortcut.CtrlShiftF6);
			listCommon.Items.Add( Shortcut.CtrlShiftF7);
			listCommon.Items.Add( Shortcut.CtrlShiftF8);
			listCommon.Items.Add( Shortcut.CtrlShiftF9);
			listCommon.Items.Add( Shortcut.CtrlShiftG);
			listCommon.Items.Add( Shortcut.CtrlShiftH);
			listCommon.Items.Add( Shortcut.CtrlShiftI);
			listCommon.Items.Add( Shortcut.CtrlShiftJ);
			listCommon.Items.Add( Shortcut.CtrlShiftK);
			listCommon.Items.Add( Shortcut.CtrlShiftL);
			listCommon.Items.Add( Shortcut.CtrlShiftM);
			listCommon.Items.Add( Shortcut.CtrlShiftN);
			listCommon.Items.Add( Shortcut.CtrlShiftO);
			listCommon.Items.Add( Shortcut.CtrlShiftP);
			listCommon.Items.Add( Shortcut.CtrlShiftQ);
			listCommon.Items.Add( Shortcut.CtrlShiftR);
			listCommon.Items.Add( Shortcut.CtrlShiftS);
			listCommon.Items.Add( Shortcut.CtrlShiftT);
			listCommon.Items.Add( Shortcut.CtrlShiftU);
			listCommon.Items.Add( Shortcut.CtrlShiftV);
			listCommon.Items.Add( Shortcut.CtrlShiftW);
			listCommon.Items.Add( Shortcut.CtrlShiftX);
			listCommon.Items.Add( Shortcut.CtrlShiftY);
			listCommon.Items.Add( Shortcut.CtrlShiftZ);
			listCommon.Items.Add( Shortcut.CtrlT	);
			listCommon.Items.Add( Shortcut.CtrlU	);
			listCommon.Items.Add( Shortcut.CtrlV	);
			listCommon.Items.Add( Shortcut.CtrlW	);
			listCommon.Items.Add( Shortcut.CtrlX	);
			listCommon.Items.Add( Shortcut.CtrlY	);
			listCommon.Items.Add( Shortcut.CtrlZ	);
			listCommon.Items.Add( Shortcut.Del	);
			listCommon.Items.Add( Shortcut.F1	);
			listCommon.Items.Add( Shortcut.F10	);
			listCommon.Items.Add( Shortcut.F11	);
			listCommon.Items.Add( Shortcut.F12	);
			listCommon.Items.Add( Shortcut.F2	);
			listCommon.Items.Add( Shortcut.F3	);
			listCommon.Items.Add( Shortcut.F4	);
			listCommon.Items.Add( Shortcut.F5	);
			listCommon.Items.Add( Shortcut.F6	);
			listCommon.Items.Add( Shortcut.F7	);
			listCommon.Items.Add( Shortcut.F8	);
			listCommon.Items.Add( Shortcut.F9	);
			listCommon.Items.Add( Shortcut.Ins	);
			// Shortcut.None is offered like any other entry, so it can be assigned and written
			// back along with real shortcuts.
			listCommon.Items.Add( Shortcut.None	);
			listCommon.Items.Add( Shortcut.ShiftDel);
			listCommon.Items.Add( Shortcut.ShiftF1);
			listCommon.Items.Add( Shortcut.ShiftF10);
			listCommon.Items.Add( Shortcut.ShiftF11);
			listCommon.Items.Add( Shortcut.ShiftF12);
			listCommon.Items.Add( Shortcut.ShiftF2);
			listCommon.Items.Add( Shortcut.ShiftF3);
			listCommon.Items.Add( Shortcut.ShiftF4);
			listCommon.Items.Add( Shortcut.ShiftF5);
			listCommon.Items.Add( Shortcut.ShiftF6);
			listCommon.Items.Add( Shortcut.ShiftF7);
			listCommon.Items.Add( Shortcut.ShiftF8);
			listCommon.Items.Add( Shortcut.ShiftF9);
			listCommon.Items.Add( Shortcut.ShiftIns);

			// Each constructor sets exactly one of m_dorvanexButton and m_entry. If the one it
			// receives is null, both checks fail and the dialog opens with nothing assigned.
			if ( m_dorvanexButton != null )
			{
				// Each value in the target collection is added to the assigned list in turn, so a
				// duplicate value there shows up twice.
				for (int i = 0; i < m_dorvanexButton.ShortcutsCollection.Count; i++)
				{
					listResult.Items.Add( m_dorvanexButton.ShortcutsCollection[ i ] );
					// Remove matches by Equals, and boxed enum values compare by value, so an
					// assigned shortcut disappears from the available list. If the value is not in
					// the available list, Remove does nothing and the value still appears on the
					// right.
					listCommon.Items.Remove( m_dorvanexButton.ShortcutsCollection[ i ] );
				}
			}

			if ( m_entry != null )
			{
				for (int i = 0; i < m_entry.ShortcutsCollection.Count; i++)
				{
					listResult.Items.Add( m_entry.ShortcutsCollection[ i ] );
					listCommon.Items.Remove( m_entry.ShortcutsCollection[ i ] );
				}
			}
		}

		private void btnTo_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, so clicking with no selection does
			// nothing.
			if ( listCommon.SelectedIndex != -1 )
			{
				// The item is copied before it is removed. Removing first would make SelectedIndex
				// and SelectedItem refer to a different entry.
				listResult.Items.Add( listCommon.SelectedItem );
				listCommon.Items.RemoveAt( listCommon.SelectedIndex );
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Mirror of btnTo_Click in the other direction. An empty selection is again ignored.
			if ( listResult.SelectedIndex != -1 )
			{
				// Because listCommon is sorted, the returned shortcut goes back to its
				// alphabetical place in the available list.
				listCommon.Items.Add( listResult.SelectedItem );
				listResult.Items.RemoveAt( listResult.SelectedIndex );
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closes without writing anything, so the target's ShortcutsCollection keeps whatever
			// it had before the dialog opened.
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if ( m_dorvanexButton != null )
			{
				// Clearing and re-adding means the target ends up holding listResult's items in
				// sorted display order. Its previous order is lost.
				m_dorvanexButton.ShortcutsCollection.Clear();

				for (int i = 0; i < listResult.Items.Count; i++)
				{
					m_dorvanexButton.ShortcutsCollection.Add( listResult.Items[ i ] );
				}

				// If GetService returns no change service, the collection is still updated but no
				// change notification is raised.
				IComponentChangeService changeService = m_dorvanexButton.GetService( typeof(IComponentChangeService)) as IComponentChangeService;

				if (changeService != null)
				{
					// Raises the component-changed notification with no member, old value or new
					// value, reporting only that the button as a whole changed.
					changeService.OnComponentChanged(m_dorvanexButton, null ,null ,null );
				}
			}

			if ( m_entry != null )
			{
				// The command entry path replaces its collection the same way but raises no change
				// notification.
				m_entry.ShortcutsCollection.Clear();

				for (int i = 0; i < listResult.Items.Count; i++)
				{
					m_entry.ShortcutsCollection.Add( listResult.Items[ i ] );
				}
			}			
			// Closes the form in both the button and entry cases, after the target collection has
			// been rewritten.
			this.Close();
		}
		#endregion Event Handlers
	}
}
