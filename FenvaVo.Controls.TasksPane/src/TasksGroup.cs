using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.TasksPane
{
	/// <summary>
	/// A group of tasks shown in a tasks pane page.
	/// </summary>
	[DesignTimeVisibleAttribute(false)]
	[DesignerAttribute (typeof (FenvaVo.Controls.TasksPane.TasksGroupDesigner))]
	public class TasksGroup : FenvaVo.Controls.Shared.CommandButton
	{
		#region Private members
		/// <summary>
		/// Owned by this group; Init subscribes OnItemCollectionChanged to its CollectionChanged
		/// event.
		/// </summary>
		private					TaskItemsCollection		m_Items;					// Gets item tasks collection
		private TasksPanePage							m_parentTaskPage;					// the parent tasks page
		private Rectangle								m_rectCaptionArea,					// the caption rectangle
														m_rectTasksArea;					// the task area rectangle
		private bool									m_bBottom,							// this group is near the bottom of the page
														m_bCollapsed,						// this group is collapsed
														m_bIsAnimGroup,						// this group is animated
														m_bCanCollapse,						// the group can collapse
														m_bHotCaption;
		/// <summary>
		/// Color.Empty means use the visual manager's caption colour; ShouldSerializeTextColor
		/// relies on this.
		/// </summary>
		private Color									m_clrTextColor;
		/// <summary>
		/// Color.Empty means use the normal caption colour when hot; ShouldSerializeTextHotColor
		/// relies on this.
		/// </summary>
		private Color									m_clrTextHotColor;

		private bool									m_bHasCaption,						// the group has a caption area
														m_bSpecial;							// a special group with borders, colors, animation, etc...
		/// <summary>
		/// Always a private clone of the assigned bitmap, so this group may dispose it when it is
		/// replaced.
		/// </summary>
		private Bitmap									m_hiColorImage;						// the hi-color image
		/// <summary>
		/// Default is Fuchsia, matching ShouldSerializeTransparentColor; Color.Empty turns
		/// transparency off.
		/// </summary>
		private Color									m_transparentColor;					// the transparent color
		private IconAlignment							m_iconAlignment;					// icon alignment
		#endregion

		#region Constructors
		/// <summary>
		/// Construct a new tasks group
		/// </summary>
		/// <param name="taskPage">
		///	The parent task pane page that contains this group
		///	</param>
		public TasksGroup (TasksPanePage taskPage)
		{
			// If Init throws, the finally block disposes the half-built instance before the
			// exception propagates.
			bool bSucceded = false;

			try
			{
				Init();
				// Assigned after Init so the page is in place before any later relayout through
				// BaseTaskPage.
				m_parentTaskPage = taskPage;

				bSucceded = true;
			}
			finally
			{
				if (bSucceded == false)
				{
					this.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Construct a new tasks group
		/// </summary>
		public TasksGroup()
		{
			// Same dispose-on-failure pattern as the page constructor; this group has no parent
			// page until BaseTaskPage is set.
			bool bSucceded = false;

			try
			{
				m_parentTaskPage = null;
				Init();

				bSucceded = true;
			}
			finally
			{
				if (bSucceded == false)
				{
					this.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Function to init all the needed members.
		/// </summary>
		/// <returns>
		/// void
		/// </returns>
		public void Init ()
		{
			// Replaces any existing collection; items already added to the old collection are not
			// carried over.
			m_Items = new TaskItemsCollection (this);
			m_Items.CollectionChanged += new CollectionChangedHandler (OnItemCollectionChanged);
			m_bBottom = false;
			m_bCollapsed = false;
			m_bIsAnimGroup = false;
			this.Text = "New Group";
			m_bSpecial = false;
			// Must stay in step with the default tested in ShouldSerializeTransparentColor, or the
			// designer will write a redundant value.
			m_transparentColor = Color.Fuchsia;
			m_hiColorImage = null;
			m_bHasCaption = true;

			m_clrTextHotColor = Color.Empty;
			m_clrTextColor = Color.Empty;

			m_rectTasksArea = Rectangle.Empty;
			m_rectCaptionArea = Rectangle.Empty;
			m_bCanCollapse = true;
			m_iconAlignment = IconAlignment.Bottom;
		}

		// *************************************************************************
		#endregion
		#region Properties
		/// <summary>
		/// Gets/sets the hi color image associated with this task group.
		/// Set to null to disable images
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual Bitmap HiColorImage
		{
			get
			{
				return m_hiColorImage;
			}
			set
			{
				if ( value != null )
				{
					// Either side over 32 pixels is rejected before the current image is touched;
					// exactly 32x32 is accepted.
					if ( value.Size.Width > 32 || value.Size.Height > 32 )
						throw new ArgumentException("Invalid size, you should have image size less or equal 32x32 ");
				}

				// Reassigning the same bitmap reference is a no-op, so the stored clone is not
				// disposed and recloned.
				Bitmap	bmp = m_hiColorImage;
				if ( value != bmp )
				{
					// delete any allocated bitmap
					if ( bmp != null )
					{
						bmp.Dispose();
						m_hiColorImage = null;
					}

					if ( value != null )
					{
						// copy bitmap
						Bitmap newBmp = value.Clone() as Bitmap;
						// The clone, not the caller's bitmap, is made transparent, so the caller's
						// image is left as it was.
						m_hiColorImage = newBmp;

						MakeTransparentImage ( newBmp );
					}

					// Image size changes the caption layout, so the page rescrolls, relays out and
					// repaints.
					if (BaseTaskPage != null)
					{
						BaseTaskPage.AdjustScroll();
						BaseTaskPage.AdjustLayout();
						BaseTaskPage.Invalidate();
					}
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets/sets the transparent color associated with this task.
		/// </summary>
		[Category("FenvaVo - Images")]
		public virtual Color TransparentColor
		{
			get
			{
				return m_transparentColor;
			}
			set
			{
				// Reapplies the new colour to the stored clone. Pixels already made transparent
				// with the previous colour stay transparent.
				if ( value != m_transparentColor )
				{
					m_transparentColor = value;
					MakeTransparentImage ( m_hiColorImage );
				}
			}
		}


		/// <summary>
		/// Gets/sets the group's special indication.
		/// </summary>
		[DefaultValue (false)]
		public bool IsSpecial
		{
			get
			{
				return m_bSpecial;
			}
			set
			{
				m_bSpecial = value;
				// Repaint only when the page is visible; a hidden page redraws on its next paint
				// anyway.
				if (BaseTaskPage != null && BaseTaskPage.Visible)
				{
					BaseTaskPage.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets the collection of items (tasks) that belong to this group
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Browsable (true)
		]
		public virtual TaskItemsCollection ItemCollection
		{
			get
			{
				return m_Items;
			}
		}


		/// <summary>
		/// Gets/sets the icon alignment
		/// </summary>
		[DefaultValue(IconAlignment.Bottom)]
		public IconAlignment ImageAlignment
		{
			get
			{
				return m_iconAlignment;
			}
			set
			{
				m_iconAlignment = value;
				// Alignment only changes where DrawTaskGroupCaptionImage places the icon, so a
				// repaint is enough and no relayout is needed.
				if (BaseTaskPage != null && BaseTaskPage.Visible)
				{
					BaseTaskPage.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}


		/// <summary>
		/// Gets the availale image size
		/// </summary>
		[Browsable (false)]
		public Size ImageSize
		{
			get
			{
				Bitmap bmp = m_hiColorImage;
				// No image reports 0x0 so callers can add it to offsets without a null check.
				if (bmp == null)
				{
					Size rc = new Size (0, 0);
					GC.KeepAlive (this);
					return rc;
				}

				Size rc2 = bmp.Size;
				
				GC.KeepAlive (this);
				return rc2;
			}
		}

		/// <summary>
		/// Gets/sets if the specified task group should appear with a caption.
		/// </summary>
		[DefaultValue (true)]
		public bool HasCaption
		{
			get
			{
				return m_bHasCaption;
			}
			set
			{
				m_bHasCaption = value;
				// Toggling the caption changes the group height, hence a relayout as well as a
				// repaint.
				if (BaseTaskPage != null && BaseTaskPage.Visible)
				{
					BaseTaskPage.AdjustLayout();
					BaseTaskPage.Invalidate();
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets/sets if this task group is near the bottom of the tasks area.
		/// </summary>
		[DefaultValue (false),
		Browsable (false)]
		public bool IsBottom
		{
			get
			{
				return m_bBottom;
			}
			set
			{
				m_bBottom = value;
			}
		}

		/// <summary>
		/// Gets/sets if this task group is collapsed.
		/// </summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden),
		Browsable (false)]
		public bool IsCollapsed
		{
			get
			{
				return m_bCollapsed;
			}
			set
			{
				m_bCollapsed = value;
			}
		}

		/// <summary>
		/// Gets/sets if this task group is animated.
		/// </summary>
		[DefaultValue (false)]
		[Browsable (false)]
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

		/// <summary>
		/// Gets TRUE if the specified task group allows collapsing / expanding its tasks area.
		/// </summary>
		[Browsable(false)]
		public bool CanCollapse
		{
			get
			{
				// Reads the parent page directly, so this requires BaseTaskPage to be set; the
				// group's own collapse field is not consulted.
				bool bCanCollapse = m_parentTaskPage.CanCollapse;
				GC.KeepAlive (this);

				return bCanCollapse;
			}
		}

		/// <summary>
		/// Gets/sets if the mouse is hovering over this group's caption area.
		/// </summary>
		[DefaultValue (false),
		Browsable (false),
		DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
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


		/// <summary>
		/// Gets/sets the group's task area
		/// </summary>
		[Browsable (false)]
		public Rectangle TasksArea
		{
			get
			{
				return m_rectTasksArea;
			}
			set
			{
				m_rectTasksArea = value;
			}
		}

		/// <summary>
		/// Gets/sets the group's caption area
		/// </summary>
		[Browsable (false)]
		public Rectangle CaptionArea
		{
			get
			{
				return m_rectCaptionArea;
			}
			set
			{
				m_rectCaptionArea = value;
			}
		}

		/// <summary>
		/// Gets/sets the parent task page.
		/// </summary>
		[Browsable (false)]
		public TasksPanePage BaseTaskPage
		{
			get
			{
				return m_parentTaskPage;
			}
			set
			{
				m_parentTaskPage = value;
			}
		}

		/// <summary>
		/// Gets/sets the group's caption color.  Set to Color.Empty to set it to the default color.
		/// </summary>
		public Color TextColor
		{
			get
			{
				return m_clrTextColor;
			}
			set
			{
				m_clrTextColor = value;
			}
		}

		/// <summary>
		/// Gets/sets the group's caption hot color.  Set to Color.Empty to set it to the default color.
		/// </summary>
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

		#endregion
		#region Member Functions

		/// <summary>
		/// Makes the given image transparent using transparent color member
		/// </summary>
		/// <param name="image">The image to make transparent</param>
		/// <returns>void</returns>
		public void MakeTransparentImage ( Bitmap image )
		{
			// Color.Empty is the "no transparency" setting; a null image is ignored.
			if ( image != null && m_transparentColor != Color.Empty )
			{
				image.MakeTransparent ( m_transparentColor );
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Gets the display image associated with this group.
		/// </summary>
		[Browsable (false)]
		public virtual Image DisplayImage
		{
			get
			{
				// hi-color check
				if (HiColorImage != null)
				{
					return HiColorImage;
				}

				return null;
			}
		}


		/// <summary>
		/// Gets/sets the task group's text.
		/// </summary>
		[Description ("TaskGroup's Caption Text")]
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

		#endregion
		#region Event processing methods
		/// <summary>
		/// Event handler that is called when the collection changes
		/// </summary>
		/// <param name="sender">Object that fired the event</param>
		/// <param name="e">Change event arguments (action, element)</param>
		/// <returns>void</returns>
		protected void OnItemCollectionChanged ( object sender, System.ComponentModel.CollectionChangeEventArgs e )
		{
			// Only outside designer loading: during load, items are being deserialized and the
			// page lays out once afterwards.
			if (GlobalSettings.DesignMode)
			{
				// not loading?
				System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost) GetService ( typeof(System.ComponentModel.Design.IDesignerHost) );
				if (host != null && !host.Loading)
				{
					// add an item?
					if ( e.Action == CollectionChangeAction.Add )
					{
						TaskItem item = e.Element as TaskItem;
						if ( item != null )
						{
							// Makes the item point back to this group before the page relays out,
							// so layout and drawing can reach it.
							item.BaseGroup = this;
							TasksPanePage page = m_parentTaskPage;
							if ( page != null )
							{
								page.AdjustLayout();
								m_parentTaskPage.Invalidate();
							}
						}
					}
				}
			}

			GC.KeepAlive(this);
		}


		#endregion	
		#region Layout
		/// <summary>
		/// Sets all the bounds to empty
		/// </summary>
		public void EmptyTasksBounds ()
		{
			// Embedded-control items keep their bounds, since their controls are positioned
			// separately in AdjustTasksLayout.
			for ( int nIndex = 0; nIndex < m_Items.Count; nIndex++ )
			{
				TaskItem item = m_Items[nIndex];
				if ( item.EmbeddedControl == null )
					item.Bounds = Rectangle.Empty;
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the bounds of all the tasks as long with position, width and rectangle.  Width and Position parameters
		/// can be ignored if the parent taskpage is using the wrap tasks bounds.
		/// </summary>
		/// <param name="nPosition">position of the task</param>
		/// <param name="nWidth">width of the task</param>
		/// <param name="rect">client rectangle</param>
		/// <param name="bHeightOnly">bounds only height or all the bounds</param>
		/// <returns>the new task position</returns>
		public int AdjustTasksLayout ( int nPosition, int nWidth, Rectangle rect, [MarshalAs (UnmanagedType.I1)] bool bHeightOnly )
		{
			// Called with bHeightOnly true to measure the group's height without changing any
			// bounds, then with false to place the items.
			bool	bFirst				= true;

			// Requires a parent page; every offset and font used here comes from it.
			Size borders		= m_parentTaskPage.TasksGroupBorders;
			int nPos = nPosition;
			for ( int nIndex = 0; nIndex < m_Items.Count; nIndex++ )
			{
				TaskItem item = m_Items[nIndex];

				if  (item.EmbeddedControl == null)
				{
					if (item.Visible)
					{
						Rectangle r = Rectangle.Empty;

						// The icon's vertical offset is added once above the first placed item and
						// again after every visible text item.
						if (bFirst)
						{
							nPos += m_parentTaskPage.TasksIconVertOffset;
						}

						int			nIconHorzOffset	= m_parentTaskPage.TasksHorzOffset,
										nOffset			= m_parentTaskPage.TasksIconHorzOffset,
										nHeight;

						bool bWrap;
						if (item.IsLabel)
						{
							bWrap = m_parentTaskPage.WrapTasksLabels;
						}
						else
						{
							bWrap = m_parentTaskPage.WrapTasks;
						}

						// Labels and ordinary tasks each have their own wrap setting on the page.
						if (bWrap)
						{
							Rectangle	rcTemp	= rect;
							Size		size	= new Size (0, 0),
										sizeTemp;

							// Width shrinks by the horizontal offset on both sides, e.g. client
							// width 200 with offset 10 gives 180 for wrapping.
							rcTemp.Inflate(-nIconHorzOffset, 0);

							Rectangle rcRest = new Rectangle (
								rcTemp.Left, 
								nPos, 
								rcTemp.Width, 
								m_parentTaskPage.ImageSize.Height);

							rcTemp = rcRest;
							// r is only scratch here; the bounds stored below come from rcTemp.
							r = new Rectangle (
								r.Left + nOffset + m_parentTaskPage.ImageSize.Width, 
								rcTemp.Top, 
								rcTemp.Width, 
								rcTemp.Height);

							size.Width = rcTemp.Width;
							size.Height = rcTemp.Height;

							// Can we use regular font to measure?
							Font ft = m_parentTaskPage.GetVisualManager().VisualData.FontRegular;

							// Find out the height needed to put the text in.
							using (Graphics gw = m_parentTaskPage.CreateGraphics())
							sizeTemp = TextRenderer.MeasureText (
								gw,
								item.Text,
								ft,
								size,
								TextFormatFlags.WordBreak);

							// Height is the largest of: wrapped text height, 10 for a separator,
							// the page's image height, and a custom TaskHeight, where -1 means
							// none.
							nHeight = sizeTemp.Height;

							// Size needed for separator?
							if (item.IsSeparator)
							{
								nHeight = Math.Max (nHeight, 10);
							}

							// Use at least enough space for the icon
							nHeight = Math.Max (nHeight, m_parentTaskPage.ImageSize.Height);

							// use custom height?
							if (item.TaskHeight != -1)
							{
								nHeight = Math.Max (nHeight, item.TaskHeight);
							}

							rcTemp.Height = nHeight;

							// first pass?
							if (!bHeightOnly)
							{
								item.Bounds = rcTemp;
							}

							// Advance: e.g. position 50, offset 4, height 18 gives next position
							// 72.
							nPos = m_parentTaskPage.TasksIconVertOffset + nHeight + nPos;
							bFirst = false;
						}
						else
						{
							Graphics g = m_parentTaskPage.CreateGraphics ();
							Font font = m_parentTaskPage.GetVisualManager().VisualData.FontRegular;

							// A zero proposed size measures the text unconstrained on one line, so
							// long text is not wrapped here.
							Size sizePriv = new Size (0, 0),
								 sizeText = TextRenderer.MeasureText (
									g,
									item.Text,
									font,
									sizePriv,
									TextFormatFlags.VerticalCenter);
							g.Dispose();

							nHeight = Math.Max (sizeText.Height, m_parentTaskPage.ImageSize.Height);

							// use custom height?
							if (item.TaskHeight != -1)
							{
								nHeight = Math.Max (nHeight, item.TaskHeight);
							}

							// Size needed for separator?
							if (item.IsSeparator)
							{
								nHeight = Math.Max (nHeight, 10);
							}

							if (!bHeightOnly)
							{
								// The width covers the text plus the icon column and offset plus
								// one more horizontal offset, so the item's hit area reaches just
								// past the text.
								Rectangle rc = new Rectangle (
									rect.Left + nIconHorzOffset, 
									nPos, 
									sizeText.Width + (nOffset + m_parentTaskPage.ImageSize.Width) + nIconHorzOffset, 
									nHeight);

								item.Bounds = rc;

								Rectangle rcBounds = item.Bounds;
								r = item.Bounds;
								int nTextRight = Math.Max (r.Left, rcBounds.Right - nIconHorzOffset);

								Rectangle rs = item.Bounds;
								Rectangle rcBounds2 = item.Bounds;
								rcBounds2.Width = nTextRight - rs.Left;
							}

							nPos = m_parentTaskPage.TasksIconVertOffset + nHeight + nPos;
							bFirst = false;
						}
					}
					else
					{
						// Hidden items get empty bounds so they are neither drawn nor hit, and
						// they take no vertical space.
						if (!bHeightOnly)
						{
							item.Bounds = Rectangle.Empty;
						}
					}
				}
				else
				{
					// Embedded controls default to 30 pixels high unless TaskHeight is set. No
					// icon offset is added for them.
					int y;
					if (item.TaskHeight != -1)
					{
						y = item.TaskHeight;
					}
					else
					{
						y = 30;
					}

					Rectangle r	= new Rectangle (
						rect.Left, 
						nPos, 
						rect.Width, 
						y);
								
					// Inset by one pixel on each side, e.g. a 200x30 slot at x 0 gives the control
					// (1, top+1, 198, 28).
					Rectangle r5 = new Rectangle (
						r.Left+1, 
						r.Top+1, 
						r.Width-2, 
						r.Height-2);

					item.EmbeddedControl.Bounds = r5;

					nPos = y + nPos;
					bFirst = false;
				}

				// Only during the full layout pass for the group being animated. Tasks past the
				// animated height are squashed to zero height.
				if (!bHeightOnly)
				{
					// If we are using animation, animate and shrink out of view if necessary.
					if ( m_parentTaskPage.UseAnimation && this == m_parentTaskPage.GetAnimatedGroup ())
					{
						// Record the amount we need to extend the group to get the additional animation area
						if (nPos > m_parentTaskPage.AnimationSize.Height + nPosition)
						{
							int oldTasksAreaBottom = nPos;

							// Are we within an animated area?
							nPos = Math.Max (0, m_parentTaskPage.AnimationSize.Height) + nPosition;

							Rectangle r2 = new Rectangle (
								item.Bounds.Left, 
								item.Bounds.Top, 
								item.Bounds.Width, 
								0);

							item.Bounds = r2;

							m_parentTaskPage.AnimGroupExtraHeight = 
								m_parentTaskPage.AnimGroupExtraHeight + (oldTasksAreaBottom - nPos);
						}
					}
				}
			}

			GC.KeepAlive(this);

			// The position below the last item; the page uses it to size the tasks area.
			return nPos;
		}


		#endregion
		#region OnDraw members
		/// <summary>
		/// Draws the Caption text given a specified group task area of the specified page.
		/// </summary>
		/// <param name="graphics">graphics used to call the function</param>
		/// <param name="manager">visual manager used to call the function</param>
		public void DrawTaskGroupCaptionText ( Graphics graphics, VisualManager manager )
		{
			// The def is built from TasksArea, but the text itself is drawn relative to
			// CaptionArea below.
			Rectangle caption = this.TasksArea;
			DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, caption, this);
			def.IsSpecial = this.IsSpecial;
			def.bCanCollapse = this.CanCollapse;
			def.IsHighlighted = this.IsHotCaption;

			Color	clrText = manager.GetTasksGroupCaptionTextColor (def);

			// set color
			Color clrFinal = Color.Empty;
			// The hot colour is used only when the group can collapse, so a non-collapsible
			// caption never changes colour on hover.
			if (this.CanCollapse && IsHotCaption)
			{
				// hover?
				if (m_clrTextHotColor != Color.Empty)
					clrFinal = m_clrTextHotColor;
				else
					clrFinal = clrText;
			}
			else
			{
				if (m_clrTextColor != Color.Empty)
					clrFinal = m_clrTextColor;
				else
					clrFinal = clrText;
			}

			StringFormat strFormat = new StringFormat();
			strFormat.LineAlignment = StringAlignment.Center;
			strFormat.Alignment = StringAlignment.Center;
			int nVertOffset, nHorzOffset;

			// For both page offsets, -1 means use the visual manager's default.
			if (m_parentTaskPage.GroupCaptionHorzOffset != -1)
			{
				nHorzOffset = m_parentTaskPage.GroupCaptionHorzOffset;
			}
			else
			{
				nHorzOffset = manager.GetTasksPaneGroupCaptionHorzOffset();
			}

			int nOffsetText = nHorzOffset;

			if (this.DisplayImage != null)
			{
				nOffsetText = m_parentTaskPage.GroupIconHorzOffset + nHorzOffset;
			}

			if (m_parentTaskPage.GroupCaptionVertOffset != -1)
			{
				nVertOffset = m_parentTaskPage.GroupCaptionVertOffset;
			}
			else
			{
				nVertOffset = manager.GetTasksPaneGroupCaptionVertOffset();
			}

			int nIconOffset = 0;

			if (this.DisplayImage != null)
			{
				// Room for the icon plus a 5-pixel gap before the text.
				nIconOffset = this.DisplayImage.Size.Width + 5;
			}

			int nOffset = nIconOffset + nOffsetText;

			Rectangle r0 = CaptionArea;
			Rectangle rc;

			// 15 pixels at the right are left free, e.g. width 200 with total offset 30 gives a
			// text width of 155; long text gets an ellipsis.
			rc = new Rectangle (
				r0.Left + nOffset, 
				r0.Top + nVertOffset, 
				r0.Width + (-15 - nOffset), 
				r0.Height - nVertOffset);

			r0 = rc;

			// Draw the caption text
			TextRenderer.DrawText (
				graphics,
				Text,
				manager.VisualData.FontBold,
				rc,
				clrFinal,
				Color.Empty,
				TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the Hi-Color image given a specified group task area of the specified page.
		/// </summary>
		/// <param name="graphics">graphics used to call the function</param>
		/// <param name="manager">visual manager used to call the function</param>
		public void DrawTaskGroupCaptionImage ( Graphics graphics, VisualManager manager )
		{
			Image image = this.DisplayImage;

			if (image != null)
			{
				Size size = image.Size;
				Point ptImage;
				Rectangle rc;
				int nOffsetHoriz;

				// get the caption rect
				rc = this.CaptionArea;

				nOffsetHoriz = m_parentTaskPage.GroupIconHorzOffset;
				rc.X = rc.X + nOffsetHoriz;
				
				// Calc the icon position and size
				switch (this.ImageAlignment)
				{
					case IconAlignment.Bottom:
					{
						// Bottom: top = Height + Y - iconHeight, which puts the icon's bottom on
						// the caption's bottom only when the caption's Y is 0.
						int nVert = rc.Y - image.Height;
						rc.Y = rc.Height + nVert;
					}
						break;
					case IconAlignment.Center:
					{
						// Centre: e.g. Y 10, height 24, icon 16 gives 10 + 12 - 8 = 14.
						int nHalfHeight = rc.Height/ 2;
						rc.Y = rc.Y + nHalfHeight;
						int nHalfIcHeight = size.Height / 2;
						rc.Y = rc.Y - nHalfIcHeight;
					}
						break;
					default:
					{
						// Any other alignment lets the icon rise half its height above the caption
						// top.
						int nHalfIcHeight = image.Height / 2;
						rc.Y = rc.Y - nHalfIcHeight;

					}
						break;
				}

				// The icon is skipped entirely when the caption is not wider than twice the icon
				// width.
				int nGap = (size.Width*2);

				// Check if TasksPane Caption width is enough to show icon
				if (this.CaptionArea.Width > nGap) 
				{
					ptImage = rc.Location;

					graphics.DrawImage (image, ptImage);
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Draws the caption button given a specified group task area of the specified page.
		/// </summary>
		/// <param name="graphics">graphics used to call the function</param>
		/// <param name="manager">visual manager used to call the function</param>
		public void DrawTaskGroupCaptionButton ( Graphics graphics, VisualManager manager )
		{
			// No button without collapsing or without a caption, because there is nothing to
			// click.
			if (CanCollapse == false || HasCaption == false)
			{
				return;
			}

			Rectangle caption = this.CaptionArea;
			DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, caption, this);
			def.IsSpecial = this.IsSpecial;
			def.bCanCollapse = this.CanCollapse;
			def.IsHighlighted = this.IsHotCaption;
			def.IsCollapsed = this.IsCollapsed;
			manager.OnDrawTasksGroupCaptionButton ( def );

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Draws the design borders around the task
		/// </summary>
		/// <param name="graphics">graphics used to call the function</param>
		/// <param name="task">the task to draw the borders around</param>
		public void OnDrawDesignTask ( Graphics graphics, TaskItem task )
		{
			// Designer-only; at run time no selection service is looked up.
			if (DesignMode == false)
			{
				return;
			}

			ISelectionService	selSvc = GetService (typeof (ISelectionService)) as ISelectionService;
			VisualManager manager = VisualManager.GetInstance ();

			if (selSvc.GetComponentSelected (task))
			{
				// The selection spans the group's full width but only the task's own vertical
				// extent.
				Rectangle	rcView	= Rectangle.Union (CaptionArea, TasksArea);
				rcView.Y = task.Bounds.Y;
				rcView.Height = task.Bounds.Height;

				VisualizationDefBase def = new VisualizationDefBase (graphics, rcView, this);

				manager.OnDrawDesignSelection ( def );
			}

			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Draws the design borders around the group
		/// </summary>
		/// <param name="graphics">graphics used to call the function</param>
		/// <param name="rect">the group rectangle</param>
		public void OnDrawDesign ( Graphics graphics, Rectangle rect )
		{
			if (DesignMode == false)
			{
				return;
			}

			ISelectionService	selSvc = GetService (typeof (ISelectionService)) as ISelectionService;
			VisualManager manager = VisualManager.GetInstance ();

			if (selSvc.GetComponentSelected (this))
			{
				VisualizationDefBase def = new VisualizationDefBase(graphics, rect, this);

				manager.OnDrawDesignSelection ( def );
			}

			GC.KeepAlive(this);
		}


		#endregion
		#region Serialization
		/// <summary>
		/// Used by designer to determine which properties need to be serialized
		/// </summary>
		/// <returns>True (yes, serialize icon).  False (no). </returns>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool ShouldSerializeHiColorImage()
		{
			// Without an image there is nothing to persist, so the designer writes nothing.
			if (this.HiColorImage != null)
				return true;

			return false;
		}

		/// <summary>
		/// Used by designer to determine which properties need to be serialized
		/// </summary>
		/// <returns>True (yes, serialize color).  False (no). </returns>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool ShouldSerializeTextColor()
		{
			bool bVal;
			if (this.TextColor == Color.Empty)
				bVal = false;
			else
				bVal = true;

			GC.KeepAlive(this);
			return bVal;
		}

		/// <summary>
		/// Used by designer to determine which properties need to be serialized
		/// </summary>
		/// <returns>True (yes, serialize color).  False (no). </returns>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool ShouldSerializeTextHotColor()
		{
			bool bVal;
			if (this.TextHotColor == Color.Empty)
				bVal = false;
			else
				bVal = true;

			GC.KeepAlive(this);
			return bVal;
		}

		/// <summary>
		/// Used by designer to determine which properties need to be serialized
		/// </summary>
		/// <returns>True (yes, serialize color).  False (no). </returns>
		[return: MarshalAs (UnmanagedType.I1)]
		public bool ShouldSerializeTransparentColor()
		{
			bool bVal;
			// Fuchsia is the default set in Init, so only other colours are written.
			Color c = Color.Fuchsia;

			if (this.TransparentColor == c)
				bVal = false;
			else
				bVal = true;

			GC.KeepAlive(this);
			return bVal;
		}

		//*************************************************************************
		#endregion
		#region General layout and drawing

		/// <summary>
		/// Draw the group caption
		/// </summary>
		/// <param name="graphics">graphics canvas the pane to be drawn into</param>
		/// <param name="rect">client rectangle</param>
		/// <param name="manager">visual manager</param>
		public virtual void OnDraw ( Graphics graphics, Rectangle rect, VisualManager manager )
		{
			// If group is collapsed and there is no animation occuring or it is not the group
			// being animated -- only draw the caption (taks task group)
			if (IsCollapsed && (BaseTaskPage.UseAnimation == false || IsAnimated == false))
			{
				// A collapsed group draws only its caption unless it is the group currently being
				// animated, in which case the tasks are also drawn as it shrinks.
				if (this.CaptionArea.IsEmpty == false)
				{
					Rectangle rectCaption = this.CaptionArea;
					DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, rectCaption, this);
					def.bCanCollapse = this.CanCollapse;
					def.IsHighlighted = this.IsHotCaption;
					def.bIsSelected = false;
					def.IsSpecial = this.IsSpecial;

					manager.OnDrawTasksGroupCaption ( def );
				}
			}
			else
			{
				//
				// Draw the group task area interior
				//
				if (this.TasksArea.IsEmpty == false)
				{
					Rectangle r = this.TasksArea;
					DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, r, this);

					manager.OnFillTasksGroupInterior ( def );
				}

				//
				// Draw the group caption
				//
				if (this.CaptionArea.IsEmpty == false)
				{
					Rectangle r = this.CaptionArea;
					DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, r, this);

					def.bCanCollapse = this.CanCollapse;
					def.IsHighlighted = this.IsHotCaption;
					def.bIsSelected = false;
					def.IsSpecial = this.IsSpecial;

					manager.OnDrawTasksGroupCaption ( def );
				}

				// check if its empty
				if (this.TasksArea.IsEmpty == false)
				{
					//
					// Draw the group task area tasks
					//
					this.OnDrawTasks (graphics, rect, manager);

					// The area border is drawn only when the page defines a non-zero border size.
					Size size = m_parentTaskPage.TasksGroupBorders;
					if (size.Width > 0 || size.Height > 0)
					{
						Rectangle r = this.TasksArea;
						DrawTasksGroupDef def = new DrawTasksGroupDef (graphics, r, this);

						def.bCanCollapse = this.IsSpecial;
						manager.OnDrawTasksGroupAreaBorder ( def );
					}
				}
			}

			// Caption text, icon, button and design border are drawn in every state, on top of the
			// background.
			Rectangle	rectCap = this.CaptionArea;

			if (rectCap.IsEmpty == false)
			{
				this.DrawTaskGroupCaptionText (graphics, manager);
			}

			//
			// Draw the image if any
			//
			if (this.DisplayImage != null)
			{
				this.DrawTaskGroupCaptionImage (graphics, manager);
			}

			//
			// Draw the group button
			//
			this.DrawTaskGroupCaptionButton (graphics, manager);

			//
			// If the specified page is in design mode, draw the
			// design borders around the group that is currently selected.
			//
			{
				Rectangle r = TasksArea;
				Rectangle rc = Rectangle.Union(CaptionArea, r);
				// OnDrawDesign returns at once outside design mode.
				OnDrawDesign (graphics, rc);
			}
		}

		/// <summary>
		/// Draw the tasks in this group
		/// </summary>
		/// <param name="graphics">graphics canvas the pane to be drawn into</param>
		/// <param name="rect">client rectangle</param>
		/// <param name="manager">visual manager</param>
		public virtual void OnDrawTasks ( Graphics graphics, Rectangle rect, VisualManager manager )
		{
			for ( int nIndex = 0; nIndex < m_Items.Count; nIndex++ )
			{
				TaskItem item = m_Items[nIndex] as TaskItem;

				// Each task draws itself first, then any design-time selection frame is drawn over
				// it.
				item.OnDraw ( graphics, rect, manager );

				// Draw the task selection border around the task that is currently selected.
				// Only needs to be drawn if the tasks pane displayed is a design time tasks pane.
				this.OnDrawDesignTask (graphics, item);
			}
		}

		#endregion
	}
}
