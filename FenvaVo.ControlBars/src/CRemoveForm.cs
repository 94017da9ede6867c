/*
 * Shows the names of the Toolbar entries among a CommandBarManager's CommandBars in a list. Remove
 * maps the selected position back to its Toolbar, stores it in dorvanexRemoveToolbar and closes.
 * Cancel closes with the field still null. Positions line up only because both loops skip
 * non-Toolbar bars in the same order, so the collection must not change while the form is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.ControlBars;

public class CRemoveForm : Form
{
	private Button button1;
	private Button button2;

	private ListBox listBox1;
  
	private CommandBarManager dorvanexDockMgr;
	/// <summary>
	/// Stays null unless Remove finds a selected toolbar; read it after the form closes.
	/// </summary>
	public Toolbar dorvanexRemoveToolbar;

	public CRemoveForm(CommandBarManager dorvanexMgr)
	{
		try
		{
			dorvanexDockMgr = dorvanexMgr;
			dorvanexRemoveToolbar = null;

			//create the buttons
			button1 = new Button();
			button2 = new Button();

			//create the list box
			listBox1 = new ListBox();


			//button 1
			button1.Location = new Point(200, 192);
			button1.Name = "button1";
			button1.Size = new Size(64, 32);
			button1.TabIndex = 1;
			button1.Text = "Remove";
			button1.Click += new EventHandler(OnRemoveClick);

			//button 2
			button2.Location = new Point(288, 192);
			button2.Name = "button2";
			button2.Size = new Size(64, 32);
			button2.TabIndex = 2;
			button2.Text = "Cancel";
			button2.Click += new EventHandler(OnCancelClick);

			//list box
			listBox1.Location = new Point(40, 32);
			listBox1.Name = "listBox1";
			listBox1.Size = new Size(312, 134);
			listBox1.TabIndex = 3;

			for (int i = 0; i < dorvanexDockMgr.CommandBars.Count; ++i)
			{
				// Only Toolbar bars are listed, so list positions skip other command bar kinds.
				Toolbar tempBar = (dorvanexDockMgr.CommandBars[i] as Toolbar);

				if (tempBar != null)
				{
					listBox1.Items.Add(tempBar.Name);
				}
			}

			//set the size of the form
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(424, 266);

			//add the controls
			this.Controls.Add(listBox1);
			this.Controls.Add(button2);
			this.Controls.Add(button1);

			this.Name = "Form1";
			this.Text = "Remove Toolbar";
			this.ResumeLayout(false);
			this.CenterToScreen();
		}
		catch
		{
			// Releases the partly built form before passing the error on.
			Dispose(true);
			throw;
		}
	}

	public void OnRemoveClick(Object sender, EventArgs e)
	{
		// SelectedIndex is -1 when nothing is picked; then the dialog closes with dorvanexRemoveToolbar
		// still null, same as Cancel.
		int iSel = listBox1.SelectedIndex;

		if (iSel != -1)
		{
			int toolbarIndex = -1;

			for (int i = 0; i < dorvanexDockMgr.CommandBars.Count; ++i)
			{
				Toolbar tempBar = (dorvanexDockMgr.CommandBars[i] as Toolbar);

				// toolbarIndex counts only Toolbar entries: for bars [Toolbar A, other, Toolbar B]
				// and iSel 1, A gives 0 and B gives 1 and matches.
				if (tempBar != null && ++toolbarIndex == iSel)
				{
					dorvanexRemoveToolbar = tempBar;
					break;
				}
			}
		}


		Close();
	}

	public void OnCancelClick(Object sender, EventArgs e)
	{
		Close();
	}
}
