/*
 * Represents a collapsible toolbox group: a caption button that owns a list of toolbox items. The
 * parent toolbox sets CaptionArea and ItemsArea, calls AdjustLayout to place each item, and then
 * calls OnDraw to paint the caption, the items and any design-time selection frames. AdjustLayout
 * lays items out as a vertical list in standard mode or as a wrapping grid of square cells in
 * palette mode. ToolboxGroupsItemsCollection holds the groups and sets each inserted group's
 * Toolbox, which the layout and drawing members read without a null check.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Toolbox
{
	[ Designer( typeof( ToolboxGroupDesigner ) ), ToolboxItem( false ), DesignTimeVisible( false ) ]
	public class ToolboxGroup : CommandButton
	{
		#region Private Members

		/// <summary>
		/// Created in Init; its CollectionChanged event goes to OnItemCollectionChanged.
		/// </summary>
		private ToolboxItemsCollection	m_Items;
		/// <summary>
		/// Stays null after the parameterless constructor until Toolbox is set, usually by
		/// ToolboxGroupsItemsCollection.OnInsertComplete.
		/// </summary>
		private ToolboxControl			m_parentToolbox;
		/// <summary>
		/// Set from outside; palette layout wraps at its Right edge, and standard layout takes item
		/// width from its Width.
		/// </summary>
		private Rectangle				m_rectCaptionArea;
		private Rectangle				m_rectItemsArea;
		/// <summary>
		/// Holds the stored collapse state; IsCollapsed reports false in VSDotNet2003Mode without
		/// changing this value.
		/// </summary>
		private bool					m_bCollapsed;
		private bool 					m_bIsAnimGroup;
		private bool 					m_bCanCollapse;
		private bool					m_bHotCaption;
		private	Color					m_clrTextColor;
		private	Color					m_clrTextHotColor;
		private ToolboxGroupMode		m_groupMode;
		/// <summary>
		/// Side length in pixels of each square palette-mode cell.
		/// </summary>
		private int						m_nItemWidth;
		private bool					m_bActive;

		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// If Init throws, the partly built control is disposed before the exception is rethrown.
		/// </summary>
		public ToolboxGroup( ToolboxControl toolbox )
		{
			try
			{
				Init();
				m_parentToolbox  = toolbox;
			}
			catch
			{	
				Dispose( true );

				throw;
			}
		}

		public ToolboxGroup()
		{
			try
			{
				m_parentToolbox  = null;
				Init();
			}
			catch
			{
				Dispose( true );

				throw;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Resets every field and replaces the item collection, so calling it on a live group drops
		/// its current items.
		/// </summary>
		public void Init()
		{
			m_Items                      = new ToolboxItemsCollection( this );
			m_Items.CollectionChanged    += new CollectionChangedHandler( OnItemCollectionChanged );
			m_bCollapsed                 = false;
			m_bIsAnimGroup 				 = false;
			this.Text                    = "ToolboxGroup";
			m_nItemWidth				 = 28;
			m_clrTextHotColor			 = Color.Empty;
			m_clrTextColor				 = Color.Empty;
			m_rectItemsArea				 = Rectangle.Empty;
			m_rectCaptionArea			 = Rectangle.Empty;
			m_bCanCollapse				 = true;
			m_bActive					 = false;
			m_groupMode					 = ToolboxGroupMode.StandardMode;
		}

		#endregion

		#region Properties		

		[ DefaultValue( false ) ]
		[ Browsable( false) ]
		public bool IsActive
		{
			get
			{
				return m_bActive;
			}
			set
			{
				m_bActive = value;
			}
		}
	
		[ DefaultValue ( ToolboxGroupMode.StandardMode )]
		public ToolboxGroupMode GroupMode
		{ 
			get
			{
				return m_groupMode;
			}

			set
			{
				// The toolbox is laid out again and repainted only while it is visible; a hidden
				// toolbox picks up the mode on its next layout.
				m_groupMode = value;
				if ( Toolbox != null && Toolbox.Visible )
				{
					Toolbox.AdjustLayout();
					Toolbox.Invalidate();
				}
				// Keeps this object reachable until this point; it has no other effect on the
				// result.
				GC.KeepAlive( this );
			}
		}

		[ Browsable ( false) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public bool IsCollapsed
		{ 
			get
			{
				// The VSDotNet2003 look has no collapsed groups, so reads return false and writes
				// are ignored, which keeps the stored state for other modes.
				if ( Toolbox != null && Toolbox.Mode == ToolboxMode.VSDotNet2003Mode )
				{
					GC.KeepAlive( this );
					return false;
				}
				else
				{
					return m_bCollapsed;
				}
			}

			set
			{
				if ( Toolbox != null && Toolbox.Mode == ToolboxMode.VSDotNet2003Mode )
				{
					GC.KeepAlive( this );
					return;
				}
				else
				{
					m_bCollapsed = value;
				}
			}
		}

		[ Browsable ( false ) ]
		[ DefaultValue ( false ) ]
		public bool IsAnimated
		{ 
			get
			{
				return m_bIsAnimGroup;
			}

			set
			{
				m_bIsAnimGroup = value;
			}
		}

		[ Browsable( false) ]
		public bool CanCollapse
		{
			get
			{
				// The value comes from the parent toolbox, so reading it throws when Toolbox is
				// null.
				bool bCanCollapse = m_parentToolbox.CanCollapse;
				GC.KeepAlive( this );
				return bCanCollapse;
			}
		}

		[ Browsable ( false) ]
		[ DefaultValue ( false ) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public bool IsHotCaption
		{
			get
			{
				return m_bHotCaption;
			}

			set
			{
				m_bHotCaption = value;
			}
		}

		[ Browsable ( false) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public Rectangle ItemsArea
		{
			get
			{
				return m_rectItemsArea;
			}

			set
			{
				m_rectItemsArea = value;
			}
		}

		[ Browsable ( false) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public Rectangle CaptionArea
		{
			get
			{
				return	m_rectCaptionArea;
			}

			set
			{
				m_rectCaptionArea	=	value;
			}
		}

		[ Browsable ( false) ]
		public ToolboxControl Toolbox
		{
			get
			{
				return m_parentToolbox;
			}

			set
			{
				m_parentToolbox = value;
			}
		}

		[ Browsable ( false ) ]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public override Rectangle Bounds
		{
			get 
			{
				return base.Bounds;
			}

			set 
			{
				base.Bounds = value;
			}
		}

		[ Browsable ( false ) ]
		public override int ID 
		{
			get 
			{
				return base.ID;
			}
			
			set 
			{
				base.ID = value;
			}
		}
			
		[ Browsable ( false ) ]
		public override bool Wrap 
		{
			get 
			{
				return base.Wrap;
			}
			
			set 
			{
				base.Wrap = value;
			}
		}

		[ Browsable ( false ) ]
		public Color TextColor
		{
			get
			{
				return m_clrTextColor;
			}

			set
			{
				m_clrTextColor	= value;
			}
		}

		[ Browsable ( false ) ]
		public Color TextHotColor
		{
			get
			{
				return m_clrTextHotColor;
			}

			set
			{
				m_clrTextHotColor = value;
			}
		}

		[ Description ( "Toolbox Group's Text" ) ]
		public override string Text
		{
			get
			{
				return base.Text;
			}

			set
			{	
				base.Text = value;
			}
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Content ) ]
		[ Browsable ( true ) ]
		public virtual ToolboxItemsCollection ItemCollection
		{
			get
			{
				return m_Items;
			}
		}
		
		#endregion

		#region Protected Methods

		/// <summary>
		/// Does work only at design time: it does nothing while the designer host is loading and,
		/// on Add, ties the item to this group and lays out the toolbox again.
		/// </summary>
		protected void OnItemCollectionChanged( object sender, CollectionChangeEventArgs e )
		{
			// If the designer host is loading, we should not resize the toolbox ( Perf improvements )
			if( GlobalSettings.DesignMode == true )
			{
				if ( ( GetService( typeof( IDesignerHost ) ) as IDesignerHost ).Loading == true )
				{
					GC.KeepAlive( this );
					return;
				}
				if( e.Action == CollectionChangeAction.Add )
				{	
					ToolboxItem item = e.Element as ToolboxItem;
					if ( item != null )
					{
						// BaseGroup is set only here, so outside design mode the collection change
						// leaves it unset.
						item.BaseGroup = this;
						ToolboxControl toolboxControl = m_parentToolbox;
						if ( toolboxControl != null )
						{
							m_parentToolbox.AdjustLayout();
							m_parentToolbox.Invalidate();
						}
					}
				}
			}
			GC.KeepAlive( this );
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Clears each item's bounds; null entries are skipped, and the count check stops the
		/// do-while from reading index 0 of an empty list.
		/// </summary>
		public void EmptyItemsBounds()
		{
			int i = 0;
			if ( 0 < m_Items.Count )
			{
				do
				{
					ToolboxItem item = m_Items[ i ];
					if ( item != null )
					{
						item.Bounds = Rectangle.Empty;
					}
					++i;
				}
				while ( i < m_Items.Count );
			}
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Places this group's items starting just below nPosition and returns the next free
		/// vertical offset. Palette mode ignores bHeightOnly and item visibility. In standard mode,
		/// bHeightOnly computes the offset without touching any bounds.
		/// </summary>
		public int AdjustLayout(int nPosition, int nWidth, Rectangle rect, bool bHeightOnly)
		{
			int nNewOffSet = nPosition;
			bool bFirstItem = true;
			if( GroupMode == ToolboxGroupMode.PaletteMode )
			{
				// Palette cells start one pixel below nPosition, and x starts at 0 rather than at
				// rect's left edge.
				int	nHorzOffset = nNewOffSet + 1;
				int nVertOffset = nHorzOffset;
				int nLeft		= 0;
				int nWidthLeft  = 0 ;
				int nItemW 		= m_nItemWidth;
				// The result starts as the bottom of the first row, so even an empty palette group
				// takes nPosition + 1 + 28 pixels.
				nWidthLeft     += nItemW + nHorzOffset ;
				int	i			= 0;
				if( 0 < m_Items.Count )
				{
					do
					{
						ToolboxItem item = m_Items[ i ];
						// An item stays on the current row while it fits left of
						// CaptionArea.Right. For example, with Right 100, nPosition 99 and width
						// 28, items go to x 0, 28 and 56 at y 100, the fourth wraps to (0,128),
						// and the method returns 156.
						if ( CaptionArea.Right > ( nLeft + nItemW ) )
						{
							item.Bounds = new Rectangle( nLeft, nVertOffset, nItemW, nItemW ) ;
							nLeft += m_nItemWidth;
						}
						else
						{
							nVertOffset	 += nItemW ;
							nWidthLeft	 += nItemW ;
							item.Bounds	 = new Rectangle( 0, nVertOffset, nItemW, nItemW );
							nLeft		 = m_nItemWidth;
						}
						++i;
					}
					while ( i < m_Items.Count );
				}
				return nWidthLeft;
			}
			else
			{
				// Standard mode: with nPosition 99, ItemsVertOffset 2, text height 15 and image
				// height 16, the first item gets top 102 and height 20, and the next offset
				// becomes 124.
				nNewOffSet = nPosition + 1;
				Rectangle rectTemp = rect;
				int	nTemp = nNewOffSet;
				int	i = 0;
				if ( 0 < m_Items.Count )
				{
					do
					{
						ToolboxItem item = m_Items[ i ];
						if ( item.Visible )
						{
							if ( bFirstItem )
							{
								// The vertical gap is added before the first visible item, so it
								// appears above the first item as well as between items.
								nNewOffSet = this.Toolbox.ItemsVertOffset + nNewOffSet;
							}
							// get related image width + border width

							// To get the LEFT OFFSET IN THE group
							int nOffset = this.Toolbox.ItemsHorzOffset;
							// A Graphics is created for each visible item only to measure its
							// text, and it is disposed right after.
							Graphics g = this.Toolbox.CreateGraphics();
							Font font = this.Toolbox.GetVisualManager().VisualData.FontRegular;
							Size size = new Size( 0, 0 );
							// A zero proposed size leaves the measurement unconstrained, so a
							// single line of text gives a single line's height.
							Size size2 = TextRenderer.MeasureText(g, item.Text, font, size, TextFormatFlags.VerticalCenter );
							g.Dispose();
							Size imageSize = this.Toolbox.ImageSize;

							// get text height
							int nItemHeight = Math.Max(size2.Height, imageSize.Height) + 4;

							// assign the rectangle
							if ( !bHeightOnly )
							{
								// The item is inset by ItemsHorzOffset on both sides of the
								// caption width.
								item.Bounds = new Rectangle( rectTemp.Left + nOffset, nNewOffSet, CaptionArea.Width - nOffset*2, nItemHeight );
							}

							// adjust next offset
							nNewOffSet = this.Toolbox.ItemsVertOffset + nItemHeight + nNewOffSet ;

							bFirstItem = false;

							if ( bHeightOnly )
							{
								// In a do-while, continue jumps to the loop test, which still
								// advances i, so height-only passes skip both the bounds
								// assignment and the animation clamp.
								continue;
							}
						}
						else
						{
							if ( bHeightOnly )
							{
								continue;
							}
							// Hidden items take no space and get empty bounds, so they are neither
							// drawn nor hit.
							item.Bounds = Rectangle.Empty;
						}

						// the animated entry is bigger than the animation zone, correct it by editing size of 
						// the current item 
						if ( m_parentToolbox.UseAnimation && this == m_parentToolbox.GetAnimatedGroup() )
						{
							// While this group is animating, the offset is capped at
							// AnimationSize.Height beyond the start position. The current item is
							// squashed to zero height, and the overflow is added to
							// AnimGroupExtraHeight.
							if ( nNewOffSet > m_parentToolbox.AnimationSize.Height + nTemp )
							{
								int nTempOff = nNewOffSet ;
								nNewOffSet = Math.Max( 0, m_parentToolbox.AnimationSize.Height ) + nTemp ;
								
								Rectangle newRect = new Rectangle( 
									item.Bounds.Left,  
									item.Bounds.Top, 
									item.Bounds.Width,
									0
									);
								item.Bounds = newRect;

								// store the difference in extra height to ensure that the last item is entirely displayed
								m_parentToolbox.AnimGroupExtraHeight = m_parentToolbox.AnimGroupExtraHeight + (nTempOff - nNewOffSet);
								
							}
						}
					}
					while ( ++i < m_Items.Count );
				}
				GC.KeepAlive( this );
				return nNewOffSet;
			}
		}

		/// <summary>
		/// Draws the caption text straight with TextRenderer. The 2003 look uses the regular font,
		/// centered with a 21-pixel inset on each side. The other look uses the bold font,
		/// left-aligned, with 21 pixels on the left and 15 on the right.
		/// </summary>
		public void DrawToolboxGroupCaptionText(Graphics graphics,  VisualManager manager)
		{
			DrawToolboxGroupDef def = new DrawToolboxGroupDef( graphics, ItemsArea, this );

			def.IsActive = IsActive;

			def.IsDotNet2003Look= (  Toolbox.Mode == ToolboxMode.VSDotNet2003Mode );
			def.bCanCollapse		= CanCollapse;
			def.IsHighlighted       = IsHotCaption;
			def.bIsSelected         = ( ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode) ? Pressed : false );

			Color clrText = manager.GetToolboxGroupCaptionTextColor( ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode ) );
			StringFormat strFormat = new StringFormat() ;
			strFormat.LineAlignment = StringAlignment.Center;
			strFormat.Alignment   = StringAlignment.Center;

			if ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode )
			{
				Rectangle rect = CaptionArea;
				// For a caption 200 pixels wide, the text box here is 158 pixels wide; in the
				// other branch it is 164 pixels wide and 2 pixels shorter.
				Rectangle rect2 = new Rectangle( rect.Left + 21, rect.Top, rect.Width - 42, rect.Height);
				rect = rect2;
				TextRenderer.DrawText(graphics, Text, manager.VisualData.FontRegular, rect2, clrText, Color.Empty, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter );
			}
			else
			{
				Rectangle rect = CaptionArea;
				Rectangle rect2 = new Rectangle( rect.Left+21, rect.Top, rect.Width-36, rect.Height);
	
				rect = rect2;
				rect.Height -= 2;
				TextRenderer.DrawText(graphics, Text, manager.VisualData.FontBold, rect, clrText, Color.Empty, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter );
			}
			
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The 2003 look has no collapse button. Otherwise the manager draws the button in
		/// CaptionArea, given the collapsed, highlighted and active state.
		/// </summary>
		public void DrawToolboxGroupCaptionButton(Graphics graphics, VisualManager manager)
		{	
			if ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode )
			{
				GC.KeepAlive(this);
				return;
			}
			
			DrawToolboxGroupDef def = new DrawToolboxGroupDef( graphics, CaptionArea, this );

			def.IsActive = IsActive;

			def.IsDotNet2003Look= (  Toolbox.Mode == ToolboxMode.VSDotNet2003Mode );
			def.bCanCollapse		= CanCollapse;
			def.IsHighlighted       = IsHotCaption;

			def.IsCollapsed			= IsCollapsed;
		
			manager.OnDrawToolboxGroupCaptionButton( def );
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Runs only at design time when the item is selected. Palette mode frames the item's cell;
		/// standard mode frames a full-width band over the caption and items area, at the item's
		/// height.
		/// </summary>
		public void OnDrawDesignItem( Graphics graphics, ToolboxItem item )
		{
			if ( this.DesignMode && ( ( GetService( typeof( ISelectionService ) ) ) as ISelectionService ).GetComponentSelected( item ) )
			{
				if (GroupMode == ToolboxGroupMode.PaletteMode)
				{
					VisualizationDefBase def = new VisualizationDefBase( graphics, item.Bounds, this);
					VisualManager.GetInstance().OnDrawDesignSelection( def );
					GC.KeepAlive(this);
					return;
				}
				else
				{
					Rectangle rect1 = Rectangle.Union(CaptionArea, ItemsArea);
					rect1.Y = item.Bounds.Y;
					rect1.Height = item.Bounds.Height;
				
					VisualizationDefBase def = new VisualizationDefBase( graphics, rect1, this);
					VisualManager.GetInstance().OnDrawDesignSelection( def );
				}
			}
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Draws a design-time selection frame around the whole group when the group itself is
		/// selected in the designer.
		/// </summary>
		public void OnDrawDesign( Graphics graphics, Rectangle rect )
		{
			if ( this.DesignMode && ( ( GetService( typeof( ISelectionService ) ) ) as ISelectionService ).GetComponentSelected( this ) )
			{
				VisualizationDefBase def = new VisualizationDefBase( graphics, rect, this );
				VisualManager.GetInstance().OnDrawDesignSelection( def );
			}
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Under the designer's ShouldSerialize naming pattern, returning false for Color.Empty
		/// keeps an unset color out of the generated code.
		/// </summary>
		public bool ShouldSerializeTextColor() 
		{
			bool bShouldSerialize;
			if ( TextColor != Color.Empty ) 
			{
				bShouldSerialize = true;
			} 
			else 
			{
				bShouldSerialize = false;
			}
			GC.KeepAlive( this );
			return bShouldSerialize;
		}

		/// <summary>
		/// Same rule as ShouldSerializeTextColor, applied to the hot text color.
		/// </summary>
		public bool ShouldSerializeTextHotColor() 
		{
			bool bShouldSerialize;
			if ( TextHotColor != Color.Empty ) 
			{
				bShouldSerialize = true;
			} 
			else 
			{
				bShouldSerialize = false;
			}
			GC.KeepAlive( this );
			return bShouldSerialize;
		}

		/// <summary>
		/// A collapsed group that is not animating paints only its caption background. Otherwise it
		/// paints the caption background and then the items. The caption text, the collapse button
		/// and the design-time frame are then drawn in that order, so each one lands on top of the
		/// previous.
		/// </summary>
		public virtual void OnDraw( Graphics graphics, Rectangle rect, VisualManager manager )
		{	
			// An animated group still draws its items while collapsing, so the items stay visible
			// during the animation.
			if ( IsCollapsed && ( !Toolbox.UseAnimation || !IsAnimated ) )	
			{
				if(CaptionArea.IsEmpty == false)
				{
					DrawToolboxGroupDef def = new DrawToolboxGroupDef(graphics, CaptionArea, this);

					def.IsActive = IsActive;

					def.IsDotNet2003Look = (Toolbox.Mode == ToolboxMode.VSDotNet2003Mode);
					def.bCanCollapse = CanCollapse;
					def.IsHighlighted = IsHotCaption;
					def.bIsSelected = ((Toolbox.Mode == ToolboxMode.VSDotNet2003Mode) ? Pressed : false);

					manager.OnDrawToolboxGroupCaption( def );
				}
			}
			else
			{
				if ( ItemsArea.IsEmpty == false )
				{
					DrawToolboxGroupDef defTemp = new DrawToolboxGroupDef( graphics, ItemsArea, this );
				}

				
				if( CaptionArea.IsEmpty == false )
				{
					DrawToolboxGroupDef def = new DrawToolboxGroupDef(graphics, CaptionArea, this);

					def.IsActive = IsActive;

					def.IsDotNet2003Look= (  Toolbox.Mode == ToolboxMode.VSDotNet2003Mode );
					def.bCanCollapse		= CanCollapse;
					def.IsHighlighted       = IsHotCaption;
					def.bIsSelected         = ( ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode ) ? Pressed : false );

					manager.OnDrawToolboxGroupCaption( def );
				}


				if ( ItemsArea.IsEmpty == false )
				{
					// Items are painted before the caption text, so the text always ends up on
					// top.
					OnDrawToolboxItems( graphics, rect, manager );
					Size groupBorders = m_parentToolbox.ToolboxGroupBorders;
					int nWDead	= groupBorders.Width;
					int nHDead	= groupBorders.Height;
					if ( nWDead > 0 || nHDead > 0)
					{
						DrawToolboxGroupDef defGroup = new DrawToolboxGroupDef( graphics, ItemsArea, this );

						defGroup.IsActive = IsActive;

						defGroup.IsDotNet2003Look= (  Toolbox.Mode == ToolboxMode.VSDotNet2003Mode );
						defGroup.bIsSelected         = ( ( Toolbox.Mode == ToolboxMode.VSDotNet2003Mode ) ? Pressed : false );
					}
				}
			}

			if(CaptionArea.IsEmpty == false)
				DrawToolboxGroupCaptionText(graphics, manager);
			
			DrawToolboxGroupCaptionButton(graphics, manager);

			// Do the design time stuff
			OnDrawDesign( graphics, Rectangle.Union( CaptionArea, ItemsArea ) );
		}

		/// <summary>
		/// Each item paints itself and then its own design-time frame, so the frame lands over the
		/// item.
		/// </summary>
		public virtual void OnDrawToolboxItems( Graphics graphics, Rectangle rect, VisualManager manager)
		{
			int i = 0;
			if ( 0 < m_Items.Count )
			{
				do
				{
					ToolboxItem item = m_Items[ i ];
					item.OnDraw( graphics, rect, manager);
					OnDrawDesignItem( graphics, item );
					++i;
				}
				while ( i < m_Items.Count );
			}
		}
		#endregion
	}

	/// <summary>
	/// Holds a toolbox's groups and links each inserted group back to the toolbox given to the
	/// constructor; after the parameterless constructor that toolbox is null.
	/// </summary>
	public class ToolboxGroupsItemsCollection : CollectionWithEvents
	{
		#region Private Members
		private ToolboxControl m_toolbox;
		#endregion

		#region Constructor
		public ToolboxGroupsItemsCollection( ToolboxControl toolbox )
		{
			m_toolbox = toolbox;
		}

		public ToolboxGroupsItemsCollection()
		{
		}
		#endregion

		#region Public Methods

		public virtual ToolboxGroup this[ int index ] 
		{
			get 
			{
				// An entry that is not a ToolboxGroup comes back as null instead of throwing.
				ToolboxGroup retValue = this.List[ index ] as ToolboxGroup;
				GC.KeepAlive( this );
				return retValue;
			}
			set 
			{
				this.List[ index ] = value;
				GC.KeepAlive( this );
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Links the new group to this collection's toolbox. At design time, the toolbox is laid
		/// out and repainted only once its window handle exists.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			ToolboxGroup group = value as ToolboxGroup;
			if( group != null )
			{
				group.Toolbox = m_toolbox;
				if ( GlobalSettings.DesignMode )
				{
					ToolboxControl toolboxControl = m_toolbox;
					if ( toolboxControl != null && toolboxControl.IsHandleCreated )
					{
						m_toolbox.AdjustLayout();
						m_toolbox.Invalidate();
					}
				}
			}
			GC.KeepAlive(this);
		}

		#endregion

		#region Public Methods
		public override int Add( Object @object ) 
		{
			int retValue = this.List.Add( @object );
			GC.KeepAlive( this );
			return retValue;
		}

		/// <summary>
		/// Returns the position of the object in the list, or -1 when it is not present.
		/// </summary>
		public virtual int IndexOf( Object @object ) 
		{
			int retValue = this.List.IndexOf( @object );
			GC.KeepAlive( this );
			return retValue;
		}
		#endregion
	}
}
