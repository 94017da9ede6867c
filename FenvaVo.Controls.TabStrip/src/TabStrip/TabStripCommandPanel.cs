using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.TabStrip
{
	/// <devdoc>
	/// Implements command panel for TabStrip control.
	/// </devdoc>
	[ToolboxItem(false)]
	public class TabStripCommandPanel : CommandPanel
	{	
		#region Fields
		/// <summary>
		/// Collection of command buttons.
		/// </summary>
		private readonly CollectionWithEvents m_commandButtons = new CollectionWithEvents ();
		#endregion

		#region Construction
		/// <devdoc>
		/// Initializes new instance of TabStripCommandPanel class.
		/// </devdoc>
		public TabStripCommandPanel()
		{
			// The buttons take the size of their internal images.
			PreferredObjectSize = System.Drawing.Size.Empty;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Closes the control and releases all resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> if the managed resources should be disposed; otherwise, <b>false</b>. </param>
		protected override void Dispose(bool disposing)
		{
			// Cleanup runs only on an explicit dispose; the finally makes sure the base dispose
			// still runs if Cleanup throws.
			if (disposing)
				try
				{
					Cleanup();
				}
				finally
				{
					base.Dispose (disposing);
				}
			else
				base.Dispose (disposing);
		}

		/// <summary>
		/// Takes the size of the visible buttons, in a row on a horizontal strip and in a column
		/// on a vertical one, and lays them out. A new size lays the strip out again.
		/// </summary>
		public override void AdjustLayout()
		{
			System.Drawing.Size size = System.Drawing.Size.Empty;
			for (int ii = 0; ii < m_commandButtons.Count; ii++)
			{
				CommandButton button = m_commandButtons [ii] as CommandButton;
				if (button == null || !button.Visible)
					continue;
				System.Drawing.Size one = button.OnCalculateSize (PreferredObjectSize);
				if (IsHorizontal)
					size = new System.Drawing.Size (size.Width + one.Width, Math.Max (size.Height, one.Height));
				else
					size = new System.Drawing.Size (Math.Max (size.Width, one.Width), size.Height + one.Height);
			}
			Columns = IsHorizontal ? 0 : 1;
			bool resized = Size != size;
			Size = size;
			base.AdjustLayout ();
			if (resized)
				AdjustParentLayout ();
		}

		/// <devdoc>
		/// Gets collection of the pane's command buttons.
		/// </devdoc>
		public override CollectionWithEvents ItemCollection
		{
			get
			{
				return m_commandButtons;
			}
		}
		#endregion

		#region Clean up
		/// <summary>
		/// Additional clean up.
		/// </summary>
		private void Cleanup()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets is panel contains close button.
		/// </summary>
		public bool HasCloseButton
		{
			// Presence is detected by the close image ID, while the setter removes by command ID,
			// so a button added with a different image/command pairing is not seen consistently.
			get {return FindButton(IMAGES_IDS.Close) != null;}
			set
			{
				// Setting true inserts a new button only when none carries the close command, so
				// repeated true assignments keep a single close button.
				if (value == true)
				{
					if (FindButton (TabStripCommand.Close) == null)
						InsertCommandButton (-1, IMAGES_IDS.Close, TabStripCommand.Close);
				}
				else
					RemoveCommandButton (TabStripCommand.Close);

				// The layout is refreshed on every assignment, including a false that finds
				// nothing to remove.
				AdjustParentLayout ();
			}
		}

		/// <summary>
		/// Gets does the panel contain the scrolling buttons.
		/// </summary>
		public bool HasScrollButtons
		{
			// Only the ScrollBack button is checked, so this reports true whenever that one button
			// exists, whether or not any other scroll button does.
			get {return FindButton(TabStripCommand.ScrollBack) != null;}
			set
			{
				// The scroll buttons go before the close button.
				if (value == true)
				{
					if (FindButton (TabStripCommand.ScrollBack) == null)
					{
						InsertCommandButton (0, IMAGES_IDS.IdArrowLeft, TabStripCommand.ScrollBack);
						InsertCommandButton (1, IMAGES_IDS.IdArrowRight, TabStripCommand.ScrollForward);
					}
				}
				else
				{
					RemoveCommandButton (TabStripCommand.ScrollBack);
					RemoveCommandButton (TabStripCommand.ScrollForward);
				}

				AdjustParentLayout ();
			}
		}

		/// <summary>
		/// Gets is panel is horizontal.
		/// </summary>
		public bool IsHorizontal
		{
			get 
			{
				// When the panel is not hosted in a TabStrip, the orientation falls back to
				// vertical.
				TabStrip strip = ParentContainer as TabStrip;
				if (strip != null)
					return strip.IsHorizontal;

				return false;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Finds the command button with specified command business ID.
		/// </summary>
		/// <param name="command">Business ID.</param>
		/// <returns>Command button.</returns>
		public CommandButton FindButton(TabStripCommand command)
		{
			// Linear scan in collection order; when IDs repeat, the first match wins, and entries
			// that are not CommandButton are skipped.
			for (int ii = 0; ii < m_commandButtons.Count; ii++)
			{
				CommandButton button = m_commandButtons [ii] as CommandButton;
				if (button != null && button.ID == (int)command)
					return button;
			}
			
			// Null means no button carries this command.
			return null;
		}

		/// <summary>
		/// Finds the command button with specified internal image ID.
		/// </summary>
		/// <param name="value">Internal image ID.</param>
		/// <returns>Command button.</returns>
		public CommandButton FindButton(IMAGES_IDS value)
		{
			for (int ii = 0; ii < m_commandButtons.Count; ii++)
			{
				CommandButton button = m_commandButtons [ii] as CommandButton;
				if (button != null && button.InternalImageID == value)
					return button;
			}
			
			return null;
		}

		/// <summary>
		/// Inserts command button with specified internal image ID and command.
		/// </summary>
		/// <param name="index">Index in the button's collection.</param>
		/// <param name="value">Internal image ID.</param>
		/// <param name="command">Command.</param>
		/// <returns>Inserted command button.</returns>
		public CommandButton InsertCommandButton(int index, IMAGES_IDS value, TabStripCommand command)
		{
			// The new button gets no handler or state here beyond its image and command ID.
			CommandButton button = new CommandButton ();

			button.InternalImageID = value;
			button.ID = (int)command;
			
			// -1 is the append sentinel; any other index is passed straight to Insert, which
			// decides what happens when it is out of range.
			if (index == -1)
				m_commandButtons.Add (button);
			else
				m_commandButtons.Insert (index, button);
			
			return button;
		}

		/// <summary>
		/// Removes command button with specified command.
		/// </summary>
		/// <param name="command">Command.</param>
		public void RemoveCommandButton(TabStripCommand command)
		{
			// Only the first matching button is removed, so duplicates remain after one call.
			CommandButton button = FindButton (command);
			if (button != null)
				m_commandButtons.Remove (button);
		}

		/// <summary>
		/// Removes command button with specified internal image ID.
		/// </summary>
		/// <param name="value">Internal image ID.</param>
		public void RemoveCommandButton(IMAGES_IDS value)
		{
			CommandButton button = FindButton (value);
			if (button != null)
				m_commandButtons.Remove (button);
		}

		/// <summary>
		/// Enables specificed command.
		/// </summary>
		/// <param name="command">Command.</param>
		/// <param name="enable">Whether the command button is enabled.</param>
		public void EnableButton(TabStripCommand command, bool enable)
		{
			// A missing command is ignored silently rather than reported.
			CommandButton button = FindButton (command);
			if (button != null)
				button.Enabled = enable;
		}

		/// <summary>
		/// Adjust parent layout.
		/// </summary>
		public void AdjustParentLayout()
		{
			TabStrip strip = ParentContainer as TabStrip;
			if (strip != null)
			{
				// Layout is recomputed before invalidating so the repaint uses the new button set;
				// with no TabStrip parent nothing happens.
				strip.AdjustLayout ();
				strip.Invalidate ();
			}
		}
		#endregion
	}
}
