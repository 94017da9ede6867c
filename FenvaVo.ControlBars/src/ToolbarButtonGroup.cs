using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Controls.Shared; 
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Groups several toolbar buttons into one toolbar item. Items is the public list, and the
	/// embedded ButtonGroupPanel mirrors it. Every child is held at Small collapse state.
	/// </summary>
	[Designer(typeof(Design.ToolbarButtonGroupDesigner))]
	public class ToolbarButtonGroup : ToolbarBaseControlButton, ISupportInitialize
	{
		/// <summary>
		/// Pixel spacing shared by every group. It is static, so changing it affects all instances.
		/// </summary>
		public static int GroupPadding = 3;

		private CollectionWithEvents m_items; 


		/// <summary>
		/// If Init throws, the base is disposed before rethrowing, so a half-built control does not
		/// leak what the base already created.
		/// </summary>
		public ToolbarButtonGroup() : base()
		{
			try
			{
				this.Init(); 
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
	
		public void Init()
		{
			// -1 never matches a real label offset, so the first AdjustRect always does a full
			// layout.
			this.m_cachedlabelOffset = -1;
			this.m_items = new FenvaVo.Shared.CollectionWithEvents();
			// ForceEvents stays on until EndInit turns it off. Items added during designer load
			// still reach OnItemCollectionChanged and get copied into the panel.
			this.m_items.ForceEvents = true;
			this.m_items.CollectionChanged += new CollectionChangedHandler(this.OnItemCollectionChanged);

			// The item collection and its handler are set up before base.Init.
			base.Init();

			HorzOnly = false;

		}

		// our data
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(Design.DORVANEXToolbarButtonCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public CollectionWithEvents Items
		{
			get
			{
				return this.m_items;
			}
		}
		private Bitmap m_designHotspot; 
		[Browsable(false)]
		public Bitmap DesignHotSpot
		{
			get
			{
				return this.m_designHotspot;
			}
			set
			{
				this.m_designHotspot = value;
			}
		}

		public ButtonGroupPanel ButtonGroup
		{
			get
			{
				return this.EmbeddedControl as ButtonGroupPanel;
			}
			set
			{
				// Null is ignored. A different panel replaces the old one, and the old panel is
				// disposed first.
				if( value != null )
				{
					Control oldC = m_embeddedControl;
					if( value != oldC )
					{
						if( oldC != null )
							oldC.Dispose();
						m_embeddedControl = value;
						this.SetUpEventHandlers(true);
						// Rebinds the new panel to the current command bar and recomputes its size
						// and bounds.
						this.OnParentCommandBarChanged(); 
					}
				}
			}
		}
	
		[Browsable(false)]
		public Rectangle SelectionArea
		{
			get
			{
				Rectangle rect = this.Bounds;
				// A 10x10 square at the bottom-left of the bounds, where the design-time hotspot
				// bitmap is drawn. For Bounds (0,0,100,30) this gives (2,18,10,10).
				Rectangle result = new Rectangle(rect.X+2, rect.Bottom-3-9, 10, 10);
				return result;
			}
		}


		[Browsable(false)]
		public override bool Highlighted
		{
			get
			{
				// Highlight shows only in ButtonMenuItem mode. On a toolbar the child buttons draw
				// their own highlight.
				if( this.ButtonMode == ToolBarButtonMode.ButtonMenuItem )
					return base.Highlighted;
				return false;
			}
			set
			{
				base.Highlighted = value;
			}
		}

		public override bool ShowText
		{
			get
			{
				// Null or empty text never reserves text space.
				if( this.Text == null || this.Text.Length == 0 )
					return false; 
				return base.ShowText;
			}
		}

		public override bool ShowImage
		{
			get
			{
				return false;
			}
		}

		public override bool CanAddToCustomizeList
		{
			get
			{
				return false; 
			}
		}

		[Browsable(false)]
        public override ToolbarButtonCollapseState MaxAllowedCollapseState
		{
			get
			{
                // Min, Max and current collapse state are all fixed at Small, so the group never
                // grows or shrinks when the bar runs out of space.
                return ToolbarButtonCollapseState.Small;
			}
		}

		[Browsable(false)]
        public override ToolbarButtonCollapseState MinAllowedCollapseState
		{
			get
			{
                return ToolbarButtonCollapseState.Small;
			}
		}

		[Browsable(false)]
        public override ToolbarButtonCollapseState CollapseState
		{
			get
			{
                return ToolbarButtonCollapseState.Small;
			}
		}

		
		[Browsable(false)]
		public override bool CanBeSeparated
		{
			get
			{
				// Separation follows the last child button. The base rule applies when there are
				// no children or the last child is not a ToolbarButton.
				if( Visible && !Hidden && this.ParentCommandBar != null && this.ButtonGroup != null && this.ButtonGroup.ItemCollection != null && this.ButtonGroup.ItemCollection.Count > 0 )
				{
					int index = this.ButtonGroup.ItemCollection.Count-1; 
					ToolbarButton button = this.ButtonGroup.ItemCollection[index] as ToolbarButton; 
					if( button != null )
						return button.CanBeSeparated; 
					return base.CanBeSeparated; 
				}
				return base.CanBeSeparated; 
			}
		}

		public override void OnDraw(Graphics grph, Rectangle bounds)
		{
			if( Visible && !Hidden &&  this.ParentCommandBar != null )
			{
				DrawCommandObjectEventArgs e = new DrawCommandObjectEventArgs(this , grph, bounds);  
				base.OnDrawCommandObject(e);
				// A handler that sets Handled replaces all drawing, including the children and the
				// design hotspot.
				if( e.Handled == true )
					return;
				if( this.ButtonMode == ToolBarButtonMode.ButtonMenuItem )
					this.DrawMenuItem(grph, bounds, this.DisplayImage);
				else
					base.OnDraw (grph, bounds);
				
				// Layout runs before the panel is drawn, so the children paint at current bounds.
				AdjustRect(); 
				Rectangle sz = this.ButtonGroup.Bounds;
				this.ButtonGroup.OnDraw(grph, sz);
				if( this.IsCustomizeMode() || Toolbar.IsAltCustomization() )
				{
					this.OnDrawCustomizeSelection(grph,bounds);
				}
				if( DesignMode )
				{
					Rectangle imageRect = this.SelectionArea;
					// Assumes DesignHotSpot has been set whenever DesignMode is on.
					grph.DrawImage(DesignHotSpot, imageRect);
				}


			}
		}

		public override object Clone()
		{
			ToolbarButtonGroup result = new ToolbarButtonGroup(); 
			// The clone starts detached from any bar. CopyFrom then fills in the copied state.
			result.ParentCommandBar = null; // set to null, and then copy from this
			result.CopyFrom(this); 
			return result; 
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom (button);

			ToolbarButtonGroup newButtonGroup = button as ToolbarButtonGroup;

			this.m_items.Clear(); // clear out our old ones
			if( !FenvaVo.Shared.GlobalSettings.DesignMode )
			{
				// Outside design mode, change events on both collections are off while cloned
				// children are added. The add handler does not run here, so the panel is not
				// synced from this loop.
				this.m_items.DisableEvents = true; 
				this.ButtonGroup.ItemCollection.DisableEvents = true; 
			}
			if( newButtonGroup !=null )
			{
				for(int i= 0;  i< newButtonGroup.Items.Count; i++)
				{
					ToolbarButton item = newButtonGroup.Items[i] as ToolbarButton ;
					// Each child is cloned, so source and copy never share button instances.
					m_items.Add(item.Clone()); 
				}
			}
			if( !FenvaVo.Shared.GlobalSettings.DesignMode )
			{
				this.m_items.DisableEvents = false; 
				this.ButtonGroup.ItemCollection.DisableEvents = false; 
			}
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
            FenvaVo.Shared.CommandObjectParams commandObjectParams = new FenvaVo.Shared.CommandObjectParams(this.SmartMode, false, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.GetTextHeight());
			// The incoming default size is replaced by the global button size for the current text
			// height.
			sizeDefault = FenvaVo.Shared.GlobalVisualSettings.GetButtonSize(commandObjectParams); 

			if( m_items.Count == 0 )
				return sizeDefault;
			int mx = 0;
			int sumx = 0;
			for( int i = 0; i<m_items.Count; i++)
			{
				ToolbarButton button = m_items[i] as ToolbarButton; 
				Size szButton = button.OnCalculateSize(sizeDefault);
				if( this.IsHorizontal )
				{
					// mx is height, sumx is width
					mx = Math.Max(szButton.Height, mx);
					// Horizontal: widths add up and height is the tallest child. For children
					// 20x22 and 30x24 this gives 50x24. Vertical swaps the axes.
					sumx = szButton.Width + sumx; 
				}
				else
				{
					// sumx is width, mx is height
					sumx = Math.Max(szButton.Width, sumx);
					mx = szButton.Height + mx; 
				}
			}
			Size result;
			result = new Size(sumx,mx);
			return result;

		}

		public override void ResetTextSize()
		{	
			// Stretch(-1, ...) asks the panel for its preferred size.
			this.ButtonGroup.Stretch(-1, false, false);
			AdjustRect();
		}

		public void ForceAdjustLayout()
		{
			// Item events are muted during relayout, so changes made while stretching do not
			// re-enter the collection handler.
			this.m_items.DisableEvents = true; 
			this.ButtonGroup.Stretch(-1, false, false);
			Toolbar toolbar = this.ParentCommandBar as Toolbar;
			if( toolbar != null )
				toolbar.UpdateToolbarSize();
			this.ButtonGroup.VisibleContainer.Refresh(); 
			this.m_items.DisableEvents = false; 

		}


		protected override Control CreateEmbeddedControl()
		{
			ButtonGroupPanel result = new ButtonGroupPanel();
			// The panel is never shown as a container. It always lays out every item in one row.
			result.AlwaysContainerMode = true;  // all this does is never show the container (i.e. it's not really a container, it's more like a panel). Always shows all the items in a row.
			// It starts hidden. The group paints it through OnDraw instead of as a child window.
			result.Visible = false;
			result.SmartMode = true; 
			result.ParentCommandBarManager = this.CmdBarManager;
			result.ParentGroup = this;
			return result;
		}

		protected override void OnParentCommandBarChanged()
		{
			base.OnParentCommandBarChanged ();
			this.ButtonGroup.ParentContainer = this.ParentCommandBar;
			if( this.ParentCommandBar != null )
				this.ButtonGroup.ParentCommandBarManager = this.ParentCommandBar.ParentCommandBarManager;
			this.ButtonGroup.Stretch(-1,false,false); // get preferred size of the group

			// Width is reset to the panel's preferred width, which puts the item back in its
			// default (unstretched) mode.
			Width = this.ButtonGroup.Width; // just to make sure we're in default mode
			this.WidthOnPopupMenu = this.ButtonGroup.Width;
			this.AdjustRect();
 
		}

		protected override void OnCommandBarManagerChanged()
		{
			base.OnCommandBarManagerChanged();
			// A group put on a bar before the bar had a manager gets it here, for its buttons' commands.
			this.ButtonGroup.ParentCommandBarManager = this.CmdBarManager;
		}

		protected override void AdjustRect()
		{
			int nNewLabelOffset = m_endLabelOffset;

			// Layout reruns only when m_endLabelOffset changes. Other size changes need
			// m_cachedlabelOffset reset to -1 to take effect.
			if (nNewLabelOffset != m_cachedlabelOffset)
			{
				m_cachedlabelOffset = nNewLabelOffset;

				// center the group in the rect determined by our parent class
				if( this.ButtonGroup != null )
				{
					// The size its buttons take: the panel, drawn into the bar, is not stretched to them.
					Size szGroup = this.ButtonGroup.CalcTotalSize().Size;
					Rectangle rectClient;
					rectClient = CalcEmbeddedControlRect(); 
	
					// first check for rows
					if( this.IsHorizontal )
					{
						// first, adjust our width
						int diff = (rectClient.Height - szGroup.Height)/2;
						Rectangle bounds = new Rectangle(rectClient.X, rectClient.Top + diff, szGroup.Width, szGroup.Height);
						this.ButtonGroup.Bounds = bounds;
					}
					else
					{
						// adjust our height
						int diff = (rectClient.Width - szGroup.Width)/2;
						Rectangle bounds = new Rectangle(rectClient.Left + diff, rectClient.Top, szGroup.Width, szGroup.Height);
						this.ButtonGroup.Bounds = bounds;
					}
					// adjust our children
					ButtonGroup.AdjustLayout();
				}
			}
		}


		// some of the prensentation modifying functions

		protected override bool IsDrawArrow()
		{
			return false;
		}

		
		private void OnItemCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			// the only time we get this is when the items has changed, and we have to mirror that same way
			// we also have to check the class type of given elements, since the only allowed ones are
			// buttons. Besides, our iterator for the Items returns ToolbarButton regardless.

			if( e.Action == System.ComponentModel.CollectionChangeAction.Add )
			{
				// The element is inserted into the panel at the same index as in Items, so both
				// lists keep the same order.
				int index = this.m_items.IndexOf(e.Element);  // add in the right place
				// note, elements can't be object, since our Items collection only gets modified by
				// by these methods; there's no way to hype arbitrary data in.. 
				ToolbarButton newButton = e.Element as ToolbarButton; 
				if( newButton == null )
					throw new System.IO.InvalidDataException("Button group must contain toolbar buttons only!");
				newButton.CmdBarManager = this.CmdBarManager; 

				// enforce all buttons' bitmaps are the same size
				newButton.MaxAllowedCollapseState = ToolbarButtonCollapseState.Small;
				newButton.MinAllowedCollapseState = ToolbarButtonCollapseState.Small;
				// Forcing Small keeps every child's bitmap the same size.
				newButton.CollapseState = ToolbarButtonCollapseState.Small; 


				// now add one to internal one
				this.ButtonGroup.ItemCollection.Insert(index, e.Element);
			}
			else if( e.Action == System.ComponentModel.CollectionChangeAction.Remove && e.Element != null )
			{
				this.ButtonGroup.ItemCollection.Remove(e.Element); 
			}
			else if( e.Action == System.ComponentModel.CollectionChangeAction.Refresh || e.Element == null)
			{
				// update the whole list...
				this.ButtonGroup.ItemCollection.DisposeElementsOnClear = false; 
				this.ButtonGroup.ItemCollection.DisableEvents = true; 
				this.ButtonGroup.ItemCollection.Clear();
				for(int i = 0; i<this.m_items.Count; i++)
				{
					object obj = m_items[i]; 
					ButtonGroup.ItemCollection.Add(obj);
				}
				this.ButtonGroup.ItemCollection.DisableEvents = false; 
			}
            // In the designer, every change relayouts at once so the design surface stays in step.
            if (FenvaVo.Shared.GlobalSettings.DesignMode)
                ForceAdjustLayout();
		}

		private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// here we have to figure out if whole thing needs recomputing...
			if( FenvaVo.Shared.GlobalSettings.DesignMode )
			{
				// Only width changes of edit and combo children alter the group's size.
				if( e.PropertyName == "ComboEditWidth" || e.PropertyName=="EditBoxWidth")
				{
					this.ForceAdjustLayout(); 
				}
			}
		}

		#region ISupportInitialize Members

		public virtual void BeginInit()
		{
		}

		public virtual void EndInit()
		{
			// so now we turn on change support...
			((ButtonGroupPanel)this.EmbeddedControl).EndInit(); 
			this.m_items.ForceEvents = false;
			this.m_items.ItemPropertyChanged +=new FenvaVo.Shared.PropertyChangedHandler(OnItemPropertyChanged);
		}
      
		#endregion

        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				try
				{
					this.CleanUpMembers();
				}
				finally
				{
					base.Dispose (true);
				}
			}
			else
			{
				base.Dispose (false);
			}
		}
		private void CleanUpMembers()
		{
			IDisposable disposable;
			ButtonGroupPanel buttonGroupPanel;
			buttonGroupPanel = ButtonGroup;
			if( (Object)buttonGroupPanel != null )
			{
				buttonGroupPanel.Dispose();
			}
			disposable = (m_items as IDisposable);
			if( (object)disposable != null )
			{
				disposable.Dispose(); 
			}
			// Keeps this object reachable until cleanup finishes.
			GC.KeepAlive(this);
		}
	}
}
