using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;
using FenvaVo.Controls.OutlookBar;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookPageButton
	//
	//	OutlookPageButton - represents a button on a pane on the control
	//	used to activate that buttons pane.
	[ToolboxItem(false)]
	public class OutlookPageButton : Control
	{
		#region Events
		/// <summary>
		/// Occurs when the button is clicked
		/// </summary>
		public new event EventHandler Click;
		#endregion

		#region Member Variables
		//----------------------
		//	some of these are plain vars instead of properties due to their redraw rqmts
		//
		
		//	Highlight status
		private bool	m_isHighlighted = false;
		
		//	Pressed status
		private bool	m_isPressed = false;
		
		//	The rect in which the button is drawn
		private	Rectangle	m_rectButton;		// rect in which the button is drawn
	
		//	image displayed on the button
		private	Image		m_image;

		//	member references
		private OutlookBarControl	m_Outlookbar;
		private OutlookBarPane		m_OutlokPane;
		private int					m_PageIndex;

		//	used for calculating button height 
		private int	BUTTON_OFFSET;
		#endregion
	
		#region Construction/Destruction
		//------------------------
		//
		//	Construction
		//
		public OutlookPageButton(OutlookBarControl outlookbar, int PageIndex): base()
		{
			Size = new Size(10, 10);
			ResizeRedraw = true;
			// The starting index is the number of controls already on the bar, so a button added
			// last gets the next slot. ChangePage later replaces it with the pane's actual
			// position.
			m_PageIndex		= outlookbar.Controls.Count;
			this.Visible	= true;

			//	connect up to controlling bar.
			m_Outlookbar	= outlookbar;
			m_OutlokPane	= null;

			// Click hides Control.Click. Handlers must attach to this event, because OnClick
			// raises only this one and never the base event.
			Click += new EventHandler(ChangePage);

			BUTTON_OFFSET	= 10;

			//	get the default cursor for this control
			Cursor = Cursors.Hand;

			//	default properties
			AllowDrop		= true;
			m_isHighlighted	= false;
			m_isPressed		= false;

		}  


		
		#endregion

		#region Attributes
	
		//////////////////////
		///	Page Change 
		///
		///	Called by the button when clicked. Causes the OutlookBar to change the viwed page
		///
		public	void ChangePage(object sender, EventArgs e)
		{
			// The click notification goes to the bar only when the button sits directly on an
			// OutlookBarControl. The page change below still uses m_Outlookbar in either case.
			if( Parent as OutlookBarControl != null)
			{
				OutlookPageButtonClickEventArgs outlookPageButtonClickEventArgs = new OutlookPageButtonClickEventArgs(this);
				(((OutlookBarControl) Parent)).Fire_OutlookPageButtonClick(outlookPageButtonClickEventArgs);
			}

			//	change the viewed (selected) page
			int oldActivePageIndex = m_Outlookbar.ActivePage;
			int newActivePageIndex = m_Outlookbar.OutlookPanes.IndexOf(ParentPane);

			// Resync the index from the pane's current position in OutlookPanes, so Active and
			// OnDragEnter compare against where the pane really is now.
			m_PageIndex	= newActivePageIndex;

			//	change the pages
			m_Outlookbar.SetActivePage (newActivePageIndex);

			//
			//	invalidate the old selected button
			//
			if((oldActivePageIndex != m_PageIndex) && (oldActivePageIndex != -1))
			{
				m_Outlookbar.OutlookPanes[oldActivePageIndex].ParentButton.  Invalidate ();
			}

			//	when we are in design mode, cause the parent pane to become selected in the property window
			//	and the designer
			if(GlobalSettings.DesignMode == true)
			{
				OutlookBarPane tempOutlookBarPane;
				tempOutlookBarPane = (OutlookBarPane)ParentPane;

				if(tempOutlookBarPane != null)
				{
					ISelectionService selectionService;
					// At design time this selects the pane in the designer and property window, so
					// the pane, not the button, becomes the edited component.
					selectionService = m_Outlookbar.Site.GetService(typeof(ISelectionService)) as ISelectionService; 

					ArrayList pages = new ArrayList();
					pages.Add(tempOutlookBarPane);
					selectionService.SetSelectedComponents( pages );
				}
			}
		}

		//	when clicked, change the pages to this page
		protected override void OnClick(EventArgs e)
		{
			// force redraw
			if(Pressed)
			{
				// Pressed is cleared and repainted before Click runs, so the button does not stay
				// drawn down while the page changes.
				Pressed = false;
				Invalidate (m_rectButton);
			}
			if (Click!=null)
				Click(this, e);
		}

		///////////////////
		//	Read-Write Properties
		///////////////////
		//
		//

		//	Geometry of the button
		public Rectangle ButtonRect
		{
			get {return m_rectButton;}
		}
		//	index of pane on which the button resides
		public int	PageIndex
		{
			get {return m_PageIndex;}
			set {m_PageIndex = value;}
		}

		//	pane to which button refers
		public OutlookBarPane ParentPane 
		{ 
			get {return m_OutlokPane;} 
			set {m_OutlokPane = value;} 
		}
		//	height of the button
		public int ButtonHeight
		{
			get
			{
				Image buttonImage = m_OutlokPane.DisplayImageButton;
				if ( IsMode2003 == true && buttonImage != null )
				{
					// Worked example: a 16 px image gives 23, and text height 13 gives 18, so the
					// button is 23 px tall. A zero-height image counts as 0, so the text height
					// decides.
					int nHeight = buttonImage.Size.Height <= 0 ? 0 : buttonImage.Size.Height + 7;
					int nit = Math.Max( nHeight, VisualManager.GetInstance().VisualData.GetTextHeight(true) + 5 );
					return nit;
				}
				// Without the 2003 look or an image, the height is the bold text height plus 7,
				// e.g. 13 + 7 = 20.
				return VisualManager.GetInstance().VisualData.GetTextHeight(true) + 7;		
			}
		}

		public bool Active 
		{
			get
			{
				if( m_Outlookbar.ActivePage == m_PageIndex)
					return true;
				else
					return false;
			}
		}

		public bool IsMode2003 
		{
			get
			{
				//	
				// which look?
				//
				if ( m_Outlookbar.IsOffice2003CompatibleStyle() == true && m_Outlookbar.IsLook2003 == true )
					return ( true );

				return ( false );
			}			
		}

		//	Highlight status
		public virtual bool Highlighted
		{
			get {return m_isHighlighted;}

			set
			{
				//	don't invalidate unless necessary
				if(m_isHighlighted == value)
					return;

				m_isHighlighted = value;
			}
		}


		//	Pressed status
		public virtual bool Pressed
		{
			get {return m_isPressed;}

			set
			{
				if(m_isPressed == value)
					return;

				m_isPressed = value;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(m_rectButton.Contains(e.X, e.Y))
			{
				if(!Highlighted)
				{
					Highlighted = true;
					Invalidate (m_rectButton);
				}
			}
			else
			{
				if(Highlighted)
				{
					Highlighted = false;
					Invalidate (m_rectButton);
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Leaving the control clears both states and repaints, so no highlight or pressed look
			// lingers after the mouse moves away.
			Highlighted = false;
			Pressed = false;

			Invalidate();

			base.OnMouseLeave (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button presses. Other buttons return before base.OnMouseDown, so they
			// raise no MouseDown event.
			if(e.Button != MouseButtons.Left)
				return;

			if(m_rectButton.Contains(e.X, e.Y))
			{
				Pressed = true;
				// Every button on the bar is repainted at once, not just this one, so a previous
				// pressed or highlighted look is cleared everywhere.
				UpdateButtonState();
				// set the the input focus
				Focus();
			}
			else
			{
				Pressed = false;
			}
			Invalidate (m_rectButton);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// if left button was down, reset the pressed settings
			if(e.Button == MouseButtons.Left)
			{
				Pressed = false;
			}
			Invalidate (m_rectButton);

			base.OnMouseUp(e);
		}
		#endregion

		#region overrides

		//
		//////////////////////
		//
		//	Customize the window style
		//
		protected override void OnCreateControl()
		{
			// Not selectable, so the button does not take part in tab navigation. Double-buffered
			// user painting avoids flicker on frequent hover repaints.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		protected override void OnDragEnter( DragEventArgs e )
		{
			base.OnDragEnter( e );

			// Pages switch on drag-over only for drags started by an OutlookBarPane. Other drags
			// entering the button leave the active page alone.
			if ( OutlookBarPane.m_dragDropInitiated )
			{
				int newActivePageIndex = m_PageIndex;
				// Index -1 means no page, so it must never reach SetActivePage.
				if(( m_Outlookbar.ActivePage != newActivePageIndex ) && ( newActivePageIndex != -1 ) )
				{
					//	set up page
					m_Outlookbar.SetActivePage( newActivePageIndex );			
				}
			}
		}
		protected void UpdateButtonState ()
		{
			//----------------------
			//
			//	update the rest
			//
			int			count = m_Outlookbar.OutlookButtons.Count;
			int			i=0;
			
			// The guard keeps the do-while from indexing into an empty collection.
			if ( 0 < count )
			do
			{
				//
				//	invalidate state
				//
				m_Outlookbar.OutlookButtons[i].Refresh ();

			} while ( ++i < count );
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			//	rectangle in which to draw the button
			Rectangle rectClient = new Rectangle(0,0,Width,Height);
			// The hit-test and invalidate area always covers the full client area, and is updated
			// on each resize.
			m_rectButton = rectClient;
			base.OnSizeChanged (e);
		}

		#endregion

		#region Paint/Draw
		
		//	fill the background of the button
		protected virtual void FillInterior(Graphics graphics, Rectangle rect)
		{
			VisualManager visualManager = VisualManager.GetInstance();

			// Use the global VisualManager unless the bar opts out or none exists. Then a
			// temporary one is made for the bar's own VisualStyle, but only when the current style
			// differs.
			if(m_Outlookbar.UseGlobalVisualManager == false || visualManager == null)
			{
				if(VisualManager.CurrentVisualStyle != m_Outlookbar.VisualStyle || visualManager == null)
					visualManager = (VisualManager)VisualManager.CreateTemporary(m_Outlookbar.VisualStyle);
			}

			FenvaVo.Shared.ButtonState buttonState = FenvaVo.Shared.ButtonState.Inactive;

			// if the button is pressed, draw that way
			if(m_isPressed)
				buttonState = FenvaVo.Shared.ButtonState.Pressed;
			// otherwise, if we are highlighted, draw that way
			else if (Highlighted)
				buttonState = FenvaVo.Shared.ButtonState.Highlighted;
			
			DrawButtonDef drawButtonDef = new DrawButtonDef(graphics, rect, this);
			drawButtonDef.ButtonState = buttonState;
			visualManager.OnFillOutlookPageButtonInterior(drawButtonDef);
		}

		//	do the drawing
		//
		protected override void OnPaint(PaintEventArgs e)
		{
			VisualManager visualManager = VisualManager.GetInstance();

			if(m_Outlookbar.UseGlobalVisualManager == false || visualManager == null)
			{
				if(VisualManager.CurrentVisualStyle != m_Outlookbar.VisualStyle || visualManager == null)
					visualManager = (VisualManager)VisualManager.CreateTemporary(m_Outlookbar.VisualStyle);
			}

			bool bIsHighlighted = m_isHighlighted;
			bool bIsPressed     = m_isPressed;

			bool bActive = Active;

			// In the 2003 look the active button is drawn pressed only while the mouse is over it.
			// Otherwise it relies on Checked to show that it is active.
			if ( IsMode2003 == true && bActive == true )
				bIsPressed = bIsHighlighted;

			//	fill interior
			DrawButtonDef drawButtonDef = new FenvaVo.Visualization.DrawButtonDef(e.Graphics, this.ClientRectangle, this);
			drawButtonDef.Pressed = bIsPressed;
			drawButtonDef.Highlighted = bIsHighlighted;
			drawButtonDef.Checked = Active;
			visualManager.OnFillOutlookPageButton(drawButtonDef);

			DrawObjectBorderDef drawObjectBorderDef;
			
			//	define border
			DrawButtonDef drawButtonBorderDef = new FenvaVo.Visualization.DrawButtonDef(e.Graphics, this.ClientRectangle, this);
			drawButtonBorderDef.Pressed = bIsPressed;
			drawButtonBorderDef.Highlighted = bIsHighlighted;
		
			//	cause no borders to be drawn for the top or right
			drawObjectBorderDef = new DrawObjectBorderDef(e.Graphics, this.ClientRectangle, this);
			// Top and right border sizes are zeroed so only the bottom and left edges are drawn.
			drawObjectBorderDef.BorderSize.Top = 0;
			drawObjectBorderDef.BorderSize.Right = 0;
			visualManager.OnDrawOutlookButtonBorder (drawObjectBorderDef);

			//	draw grip 
			if( IsMode2003 == false || ( IsMode2003 == true && m_Outlookbar.IsOffice2003CompatibleStyle() == false ) )
			{
				VisualizationDefBase visualizationDefBase = new FenvaVo.Visualization.VisualizationDefBase(e.Graphics, this.ClientRectangle, this);
				visualManager.OnDrawOutlookGripper(visualizationDefBase);
			}

			//-----------------
			//	draw image & text
			//
			Image myimage = ParentPane.DisplayImageButton;

			//	draw image
			if ( IsMode2003 == true && myimage != null )
			{
				Rectangle drawrect;
				Rectangle crect = this.ClientRectangle;
				Size	  RealSize = myimage.Size;
				// The image is drawn only when it fits with its left margin. At width 4 + 16 the
				// client must be at least 20 px wide, otherwise it is skipped entirely rather than
				// clipped.
				if ( nImageMargin + RealSize.Width <= crect.Width )
				{
					drawrect = ClientRectangle;
					Rectangle crc = this.ClientRectangle;
					// Centre the image vertically, e.g. client height 30 with image height 16
					// gives a top offset of 7.
					int	lmar = (crc.Height - RealSize.Height) / 2;
					drawrect.Y += lmar;
					drawrect.X += nImageMargin;
					drawrect.Size = RealSize;
					e.Graphics.DrawImage (myimage, drawrect);
				}
			}

			//	setup rectangle
			Rectangle rect;
			rect = this.ClientRectangle;

			if(IsMode2003 == false)
				rect.Width = rect.Width - nGripperMargin * 2 - CX_GRIPPER;

			Size sizeReal;
			sizeReal = new Size(0,0);
			if (IsMode2003 == true && myimage != null)
				sizeReal = myimage.Size;		

			int getwidth;
			getwidth = rect.X + sizeReal.Width;
		
			// The text starts after the image plus two text margins, e.g. a 16 px image gives X =
			// 8 + 16 = 24. Without an image, X = 8.
			rect.X = nTextMargin * 2 + getwidth;
			
			//	setup string format
			StringFormat stringFormat;
			stringFormat = new StringFormat(StringFormatFlags.NoWrap);

			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Center;

			if ( IsMode2003 == true ) 
				stringFormat.Alignment = StringAlignment.Near;

			//	get text font
			Font font;
			font = null;
			
			if ( IsMode2003 == true ) 
				font = visualManager.VisualData.FontBold;
			else
				font = VisualManager.GetInstance().VisualData.FontRegular;

			Color textColor = visualManager.GetToolbarButtonTextColor (drawButtonDef);
			// The active button's text is forced to white on dark themes and black otherwise,
			// instead of the toolbar text colour.
			if ( bActive == true ) // Active - no need for background color...
				textColor = visualManager.IsDarkTheme() ? Color.White : Color.Black;

			SolidBrush  brush   = new SolidBrush(textColor);

			RectangleF stringRect = rect;
 
			e.Graphics.DrawString(this.Text, font, brush, (RectangleF)stringRect, stringFormat);
		}
		protected void PerformClick()
		{
			OnClick( EventArgs.Empty );
		} 
		#endregion
		/// <summary>
		/// These are shared by all buttons. Changing one shifts the layout of every button.
		/// </summary>
		public static	int		nImageMargin = 4;		// margin left & right
		public static	int		nTextMargin = 4;		// in 2003 mode, margin from the image
		public static	int		nGripperMargin = 4;
		public static	int		CX_GRIPPER = 3;
	}
	#endregion

	#region OutlookPageButtonsCollection
	//	A collection of Buttons
	public class OutlookPageButtonsCollection : CollectionWithEvents
	{
		private OutlookBarControl m_OutlookBar;

		public OutlookPageButtonsCollection(OutlookBarControl Outlookbar)
		{
			m_OutlookBar = Outlookbar;
		}

		public virtual OutlookPageButton this[int index]
		{
			get { return (List[index] as OutlookPageButton); }
			set { List[index] = value; }
		}

		public override int Add(object @object)
		{
			return List.Add(@object);
		}
	}
	#endregion

	#region OutlookBarPanesCollection
	//	Collection of Panes
	public class OutlookBarPanesCollection : CollectionWithEvents
	{
		private OutlookBarControl m_OutlookBar;

		public OutlookBarPanesCollection(OutlookBarControl Outlookbar)
		{
			m_OutlookBar = Outlookbar;
		}

		public virtual OutlookBarPane this[int index]
		{
			get
			{
				// An index at or past Count returns null instead of throwing, so callers must
				// check for null.
				if(index < List.Count)
				{
					return (List[index] as OutlookBarPane);
				}
				else
				{
					return null;
				}
			}
			set { List[index] = value; }
		}
		
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			OutlookBarPane outlookBarPane = value as OutlookBarPane;
			if(outlookBarPane != null && !DisableEvents)
			{
				// The bar is told of every pane inserted while events are on (the restoring
				// constructor turns them off), only after the base insert work is complete.
				m_OutlookBar.OnAddPane(outlookBarPane);
			}
		}
		public override int Add(object @object)
		{
			return List.Add(@object);
		}
	}
	#endregion
}
