/*
 * Serves as an editable preview of a mini toolbar in a designer, kept in step with a separate list
 * box of its buttons. Tree nodes dropped on the bar that carry a ToolbarButton in their Tag are
 * cloned and inserted at the drop position. Every add or remove of a button in ItemCollection
 * rebuilds the list box. Clicking a selected button selects the matching list row. UpdateState
 * writes the current buttons back to the owning mini toolbar as MiniToolbarButtonState records.
 */
namespace FenvaVo.ControlBars.Ribbon
{
	public class DesignPopupBar : MiniToolbarPopupBar
	{
		/// <summary>
		/// Stays null until SetListBox is called. UpdateList and OnMouseDown use it without a null
		/// check, so it must be set before items change or the bar is clicked.
		/// </summary>
		private System.Windows.Forms.ListBox m_listButtons = null;

		public DesignPopupBar(RibbonMiniToolbar bar)
			: base( bar )
		{
			this.AllowDrop = true;
			this.ItemCollection.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler( this.OnPreviewCollectionChanged );
		}

		public void SetListBox(System.Windows.Forms.ListBox listbox)
		{
			m_listButtons = listbox;
		}

		[System.ComponentModel.Browsable(false)]
		public override bool IgnoreLargeIconsMode
		{
			get
			{
				return false;
			}
		}

		public override bool IsMiniToolbarDesigner()
		{
			return true;
		}

		protected void OnPreviewCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			// Only ToolbarButton adds and removes rebuild the list. Any other change still reaches
			// the layout and repaint below.
			if (e.Element != null && e.Element is FenvaVo.ControlBars.ToolbarButton)
			{
				if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
				{
					this.UpdateList();
				}
				else
				{
					if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
					{
						this.UpdateList();
					}
				}
			}

			this.AdjustLayout();
			this.Invalidate();
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown( e );

			FenvaVo.ControlBars.ToolbarButton button = this.ButtonFromPoint( new System.Drawing.Point( e.X, e.Y ) );

			// The collection index can be used as the list row because UpdateList adds rows in
			// collection order.
			if (button != null && button.Selected)
			{
				int index = this.ItemCollection.IndexOf( button );

				if (index != -1 && index != m_listButtons.SelectedIndex)
				{
					m_listButtons.SelectedIndex = index;
				}
			}

			System.GC.KeepAlive(this);
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp( e );
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter( e );
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove( e );
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave( e );
		}

		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragOver( e );
		}

		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
		{
			// Clears the shared static drag-over marker so no toolbar keeps a stale drop
			// highlight.
			FenvaVo.ControlBars.Toolbar.m_lastButtonDragOver = null;

			e.Effect = System.Windows.Forms.DragDropEffects.Move;

			// Only tree node drags add a button. Other data falls through to the base handling and
			// the resize.
			if (e.Data.GetDataPresent( typeof( System.Windows.Forms.TreeNode ) ))
			{
				FenvaVo.ControlBars.ToolbarButton baseButton = ((System.Windows.Forms.TreeNode)(e.Data.GetData( typeof( System.Windows.Forms.TreeNode ) ))).Tag as
					FenvaVo.ControlBars.ToolbarButton;

				if (baseButton == null)
				{
					System.GC.KeepAlive(this);
					return;
				}

				int buttonID = baseButton.ID;

				int newIndex = -1;

				FenvaVo.ControlBars.DropState state = default(FenvaVo.ControlBars.DropState);

				// GetDropIndex derives the insertion position from the drop point. The state it
				// fills is not read here.
				newIndex = this.GetDropIndex( e, ref state );

				// The clone is inserted, so the source button stays with its tree node. A gallery
				// clone is also switched to popup mode.
				FenvaVo.ControlBars.ToolbarButton newButton = baseButton.Clone() as FenvaVo.ControlBars.ToolbarButton;

				FenvaVo.ControlBars.ToolbarGalleryButton tgbButton = newButton as FenvaVo.ControlBars.ToolbarGalleryButton;

				if (tgbButton != null)
				{
					tgbButton.PopupMode = true;
				}

				this.OnDrop( newIndex, newButton );
			}

			base.OnDragDrop( e );

			this.AdjustLayout();

			System.Drawing.Size size = this.Size;
			// The parent is resized to the bar's new size so the host grows or shrinks with the
			// button row.
			this.Parent.Size = size;

			this.Invalidate();
		}

		public override void OnDraw(System.Drawing.Graphics grph, System.Drawing.Rectangle clipRect)
		{
			base.OnDraw( grph, clipRect );
		}

		public override bool ShowPopupMenu(ToolbarButton button, bool highlightFirstItem, bool blockMouseEvent)
		{
			// Returning false keeps buttons in the designer from opening their menus.
			return false;
		}

		public void UpdateState()
		{
			// The list is cleared and rebuilt, so entries always match ItemCollection in count and
			// order.
			m_miniToolbar.Items.Clear();

			// update the state
			for (int i = 0; i < this.ItemCollection.Count; ++i)
			{
				FenvaVo.ControlBars.ToolbarButton button = (FenvaVo.ControlBars.ToolbarButton)(this.ItemCollection[i]);
				int buttonWidth = -1;

				FenvaVo.ControlBars.ToolbarBaseControlButton baseButton = button as FenvaVo.ControlBars.ToolbarBaseControlButton;

				if (baseButton != null && baseButton.CanSupportCustomWidthOnMiniToolbar())
				{
					// Buttons that cannot take a custom width keep -1, so a plain button yields
					// state (ID, Wrap, -1).
					buttonWidth = baseButton.WidthOnMiniToolbar;
				}

				MiniToolbarButtonState state
					= new MiniToolbarButtonState(button.ID, button.Wrap, buttonWidth);

				m_miniToolbar.Items.Add( state );
			}

			System.GC.KeepAlive(this);
		}

		public void UpdateList()
		{
			m_listButtons.Items.Clear();
			FenvaVo.ControlBars.ToolbarButton button;

			for (int i = 0; i < this.ItemCollection.Count; ++i)
			{
				button = (FenvaVo.ControlBars.ToolbarButton)(this.ItemCollection[i]);

				// Each row is a clone whose UserData holds its state. Wrap is copied explicitly
				// after Clone.
				FenvaVo.ControlBars.ToolbarButton clonedButton = (FenvaVo.ControlBars.ToolbarButton)(button.Clone());
				clonedButton.Wrap = button.Wrap;

				int buttonWidth = -1;

				FenvaVo.ControlBars.ToolbarBaseControlButton baseButton = button as FenvaVo.ControlBars.ToolbarBaseControlButton;

				if (baseButton != null && baseButton.CanSupportCustomWidthOnMiniToolbar())
				{
					buttonWidth = baseButton.WidthOnMiniToolbar;
				}

				MiniToolbarButtonState state
					= new MiniToolbarButtonState(button.ID, button.Wrap, buttonWidth);

				clonedButton.UserData = state;
				m_listButtons.Items.Add( clonedButton );
			}

			System.GC.KeepAlive(this);
		}
	}
}
