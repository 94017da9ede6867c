/*
 * Hosts a Windows Forms control inside a toolbar button, with derived classes supplying the
 * control through CreateEmbeddedControl. The control is created on first access to
 * EmbeddedControl, and its Disposed event is hooked so the cached reference is cleared when it
 * goes away. Each change to location, bounds or rectangle resets the cached label offset to -1 and
 * calls AdjustRect, which places the control using CalcEmbeddedControlRect. OnCalculateSize merges
 * the base label size with the control size or the preferred width. The CustomizeManager
 * subscribed in OnCommandBarManagerChanged toggles mouse handling on CommandPanel controls, and
 * Dispose removes both subscriptions and disposes the control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// State is persisted through GetObjectData and read back by the protected deserialization
	/// constructor, with the keys PreferredWidth and WidthOnPopupMenu.
	/// </summary>
	[Serializable()]
	public class ToolbarBaseControlButton : ToolbarMenuButton, ISerializable
	{
		/// <summary>
		/// These statics are mutable and shared by every instance. ControlPadding is added between
		/// label and control only in ExpandableMode, both when sizing and when placing the control.
		/// </summary>
		public static  int ControlPadding = 7;
		/// <summary>
		/// With a visible image, text or hot border, the label inset becomes HorzBorderOffset + 1,
		/// which is 4 with these values.
		/// </summary>
		public static  int HorzBorderOffset = 3;


		//Vertical space between top and bottom of the command bar and
		//embedded control
		public static  int VertPadding = 1;
		/// <summary>
		/// Combined with VertPadding, the control loses (1 + 1) * 2 + 2 = 6 pixels of the button's
		/// cross size.
		/// </summary>
		public static  int VertBorderOffset = 1;
		public static  int EditControlExtraHeight = 5;
		public static  int DefaultWidth = 150;
		public static int InitialWithInPopupMenuMode = 200;

		public static  int MinButtonHeight = 22;

		public static bool Flat = true;

		/// <summary>
		/// Kept so that ReleaseResources unsubscribes from the same manager that
		/// OnCommandBarManagerChanged subscribed to.
		/// </summary>
		private CustomizeManager m_customizeManager;
		/// <summary>
		/// This is the fallback length along the toolbar, used when the control does not autosize
		/// and the current bounds are not larger than the default.
		/// </summary>
		protected int m_preferredWidth;

		private int m_extraTextToControlSpacing;
		protected Control m_embeddedControl;
		/// <summary>
		/// A value of -1 marks the offset as stale, and every geometry setter writes -1 before
		/// relayout.
		/// </summary>
		protected int m_cachedlabelOffset;
		private int m_widthOnPopupMenu;
		protected int m_widthOnMiniToolbar;


		#region Constructors

		/// <summary>
		/// The control is left unset so that it is created lazily. If the body throws, the
		/// half-built object is disposed because the caller never receives a reference to it.
		/// </summary>
		public ToolbarBaseControlButton()
		{
			bool succeeded = false;
			try
			{
				m_embeddedControl = null;
				Enabled = true;
				succeeded = true;					
			}
			finally
			{
				if(!succeeded)
				{
					base.Dispose(true);
				}
			}
		}


		/// <summary>
		/// Init sets defaults first, and then FromSerializationInfo overwrites the two persisted
		/// widths. A failure anywhere disposes the partial instance.
		/// </summary>
		protected ToolbarBaseControlButton(SerializationInfo info, StreamingContext context)
		{
			bool succeeded = false;
			try
			{
				Init();
				FromSerializationInfo(info,context);
				succeeded = true;
			}
			finally
			{
				if(!succeeded)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion Constructors

		#region DoSerialization support

		/// <summary>
		/// This only forwards to the base, so the two width values are not restored along this
		/// clone path.
		/// </summary>
		protected override void CloneFromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.CloneFromSerializationInfo (info, context);
		}

		/// <summary>
		/// Base state is restored first. The key names must match those written by GetObjectData,
		/// because GetInt32 throws on a missing key.
		/// </summary>
		protected void FromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.FromSerializationInfo (info, context);
			
			// now go ahead and deserialize our stuff.
			m_preferredWidth = info.GetInt32("PreferredWidth");
			WidthOnPopupMenu = info.GetInt32("WidthOnPopupMenu");
			// GC.KeepAlive keeps this instance reachable until this point. The same call recurs
			// throughout the class.
			GC.KeepAlive(this);
		}

		#endregion DoSerialization support

		#region Public properties

		/// <summary>
		/// Get width
		/// </summary>
		[ Browsable( true ),
		  Category( "FenvaVo" ),
		  DesignerSerializationVisibility( DesignerSerializationVisibility.Visible)]
		public override int Width
		{
			// This is overridden only to attach designer attributes. The value comes from the
			// base.
			get
			{
				return base.Width;
			}
		}

		/// <summary>
		/// Gets/Sets the width of the button when it is on a mini toolbar.
		/// </summary>
		[ Category( "FenvaVo" ),
		  DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden),
		  DefaultValue(-1),
		  Browsable(false)]
		public virtual int WidthOnMiniToolbar
		{
			// The value is stored without validation and is copied across in CopyFrom.
			get
			{
				return m_widthOnMiniToolbar;
			}
			set
			{
				m_widthOnMiniToolbar = value;
			}
		}

		[Category( "FenvaVo" )]
		public override Point Location
		{
			// Base.Location is assigned before AdjustRect so that the control is placed from the
			// new Bounds.
			set
			{
				//Force recalculation of the label offset
				m_cachedlabelOffset = -1;

				base.Location = value;

				AdjustRect();
			}
		}

		[Browsable(false)]
		public override Rectangle Bounds
		{
			set
			{
				Rectangle rect = Bounds;

				// Unchanged bounds skip both the offset reset and the control relayout.
				if (value != rect)
				{
					//Force recalculation of the label offset
					m_cachedlabelOffset = -1;

					base.Bounds = value;
					AdjustRect();
				}				
			}
		}


		/// <summary>
		/// Gets the embedded control, creating it on first access.
		/// </summary>
		[Browsable(false)]
		public Control EmbeddedControl
		{
			get
			{
				// The Disposed handler is attached once for each created control. After that
				// control is disposed, OnEmbeddedControlDisposed clears the field, so the next
				// access creates a fresh one.
				if (m_embeddedControl == null)
				{
					m_embeddedControl = CreateEmbeddedControl();
					SetUpEventHandlers(true);
				}
				return m_embeddedControl;
			}
		}


		/// <summary>
		/// Hides a horizontal-only button on a vertical toolbar
		/// </summary>
		[Category( "Behavior" )]
		public override bool Visible
		{
			[return : MarshalAs(UnmanagedType.U1)]
			get
			{
				CommandBar parent = ParentCommandBar;
				// A horizontal-only button on a vertical regular toolbar reports hidden no matter
				// what the base state is.
				if (parent != null && (parent.IsRegularToolbarMode && !parent.IsHorizontal) && HorzOnly)
				{
					return false;
				}
				else
				{
					return base.Visible;
				}

			}
		}


		[Browsable(false)]
		public virtual bool HasHotBorder
		{
			[return : MarshalAs(UnmanagedType.U1)]
			get
			{
				// Derived types can return true so that the label area and border inset are kept
				// even with no text or image.
				return false;
			}
		}


		public override bool Enabled
		{
			[return : MarshalAs(UnmanagedType.U1)]
			get
			{
				return base.Enabled;
			}
			[param : MarshalAs(UnmanagedType.U1)]
			set
			{
				// The value is pushed to the control only when it changes. Reading EmbeddedControl
				// here creates the control if it does not exist yet.
				if( value != Enabled)
				{
					base.Enabled = value;
					EmbeddedControl.Enabled = value;
				}	
				GC.KeepAlive(this);				
			}
		}

		[Browsable(false)]
		public override bool Popup
		{
			[return : MarshalAs(UnmanagedType.U1)]
			get
			{
				return false;
			}
		}


		[Category("FenvaVo - Appearance")]
		public override bool ShowText 
		{
			[return : MarshalAs(UnmanagedType.U1)]
			get
			{
				// Smart mode defers to the base. ExpandableMode always shows text. Otherwise text
				// appears only in the Hot or NormalToHot visual states.
				if (ParentCommandBar != null && ParentCommandBar.SmartMode)
				{
					GC.KeepAlive(this);
					return base.ShowText;
				}
				if( ButtonMode == ToolBarButtonMode.ExpandableMode)
					return true;
				return VisualState == CommandButtonVisualState.NormalToHot ||
					VisualState == CommandButtonVisualState.Hot;
			}
		}


		/// <summary>
		///Set width when display in the popup menu is on
		/// </summary>
		[ Category( "Behavior" ),
		  DefaultValue( 200 )]
		public int WidthOnPopupMenu
		{
			get
			{
				return m_widthOnPopupMenu;
			}
			set
			{
				m_widthOnPopupMenu = value;
			}
		}


		/// <summary>
		/// Controls how far edit control is located from the label. Needed to properly justify combo and edit controls in ribbon.
		/// </summary>
		[Category( "Behavior")]
		[Description("Controls how far edit control is located from the label. Needed to properly justify combo and edit controls in ribbon.")]
		public int ExtraTextToControlSpacing
		{
			get
			{
				return m_extraTextToControlSpacing;
			}
			set
			{
				// Negative values are stored as 0, so -5 becomes 0. The toolbar is restretched and
				// repainted at once only when attached and after global initialization.
				if (m_extraTextToControlSpacing != value)
				{
					m_extraTextToControlSpacing = value;

					if (m_extraTextToControlSpacing < 0)
					{
						m_extraTextToControlSpacing = 0;
					}

					if (ParentCommandBar != null && GlobalSettings.InitComplete)
					{
						//перестройка размеров
						ParentCommandBar.Stretch( -1, true, true );
						ParentCommandBar.VisibleContainer.Invalidate();
						ParentCommandBar.VisibleContainer.Update();
					}
				}
				GC.KeepAlive(this);
			}
		}

		#endregion Public properties

		#region Public methods 

		/// <summary>
		/// This follows the same order as the Location and Bounds setters: mark the offset stale,
		/// apply the base rectangle, then move the control.
		/// </summary>
		public override void SetRectangle(Point location, Size size)
		{
			m_cachedlabelOffset = -1;

			base.SetRectangle(location, size);
			AdjustRect();
		}

		/// <param name="sizeDefault"></param>
		public override Size OnCalculateSize(Size sizeDefault)
		{
			int buttonMargin = 0;
			Size lbSize = new Size(0, 0);
			// Example: horizontal, ExpandableMode, an autosized control 120 wide and a label 40
			// wide give 40 + 7 + 120 = 167, with height the largest of the label, text and
			// regular-font heights.
			Size textSize = GetTextSize(true);

			// Allow the button to calculate a size based on image and text size
			if (ShowText || ShowImage || HasHotBorder)
			{
				lbSize = base.OnCalculateSize (sizeDefault);
			}

			if (ShowText)
			{
				buttonMargin = m_textMargin;
			}
			else
			{
				buttonMargin = 0;
			}


			int textHeight;
			if( IsHorizontal)
			{
				textHeight = textSize.Height;
			}
			else
			{
				// On a vertical bar the text runs along the bar, so its width plus both margins
				// sets the cross size.
				textHeight = buttonMargin*2 + textSize.Width;
			}
			int elementHeight = textHeight;
 
			if((ParentCommandBar != null) && (ParentCommandBar.ParentCommandBarManager != null))
			{
				// The regular font height acts as a floor only when the button belongs to a
				// manager. Image-above-text with non-empty text adds one more font height.
				elementHeight = Math.Max(textHeight, VisualManager.GetInstance().VisualData.FontRegular.Height);
			
				if (this.TextImagePosition == TextImageRelation.ImageAboveText && Text.Length > 0)
				{
					elementHeight = VisualManager.GetInstance().VisualData.FontRegular.Height + elementHeight;
				}
			}

			elementHeight = Math.Max(lbSize.Height, elementHeight);

			// This read of EmbeddedControl creates the control if needed. Only autosized controls
			// contribute their own size here.
			if (EmbeddedControl != null && EmbeddedControl.AutoSize)
			{
				Size controlSize = EmbeddedControl.Bounds.Size;
				int extraPadding;
				if (ButtonMode == ToolBarButtonMode.ExpandableMode)
				{
					extraPadding = ControlPadding;//Here we really mean a separator.
				}
				else
				{
					extraPadding = 0;
				}
				int wspace;
				if( IsHorizontal)
				{
					//размер по ширине
					wspace = extraPadding + controlSize.Width;

					return new Size( lbSize.Width + wspace, elementHeight );
				}
				else
				{
					//размер по высоте
					wspace = extraPadding + controlSize.Height;

					return new Size( elementHeight, lbSize.Height + wspace);
				}
			}
 
			if (HorzOnly)
			{
				// A button already resized wider than the default keeps its width. For example,
				// bounds of 180 against a default of 150 give 180.
				if (Bounds.Width > sizeDefault.Width)
				{
					return new Size(Bounds.Width, elementHeight);
				}
				else
				{
					return new Size(m_preferredWidth, elementHeight);
				}
			}
 
			if (IsHorizontal)
			{
				if (Bounds.Width > sizeDefault.Width)
				{
					return new Size(Bounds.Width, elementHeight);
				}
			}
			else
			{
				if (Bounds.Height > sizeDefault.Height)
				{
					return new Size(elementHeight, Bounds.Height );
				}
			}

			// Without a larger current size, the preferred width is used along the bar, as width
			// when horizontal and as height when vertical.
			if( IsHorizontal)
			{
				return new Size( m_preferredWidth, elementHeight );
			}
			else
			{
				return new Size( elementHeight, m_preferredWidth);
			}
		}



		/// <summary>
		/// Returns true if point is inside the "Sizer" area
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		public override bool IsInsideResizeArea(Point ptMouse)
		{
			// Resizing requires a fixed-size control and no alt customization. The grip is the
			// strip from Bounds.Right - 2 to Bounds.Right inclusive, so a right edge of 200
			// accepts X from 198 to 200.
			if (m_parentCommandBar != null && CanResize)
			{
				Control c = m_embeddedControl;
				if (c != null && c.AutoSize == false && !Toolbar.IsAltCustomization())
				{
					int areaLeft = Bounds.Right - 2;
					bool result = (ptMouse.X >= areaLeft && ptMouse.X <= Bounds.Right);
					GC.KeepAlive(this);
					return result;
				}		
			}
			GC.KeepAlive(this);
			return false;
		}
 
		/// <summary>
		/// Set the splitter/sizer cursor if the mouse is over the edge of the toolbar button
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		public override bool SetCursor(Point ptMouse)
		{
			// The split cursor is set only in customize mode over the grip. Returning false leaves
			// the cursor to other handlers.
			if ((IsCustomizeMode() == true) && (IsInsideResizeArea(ptMouse)))
			{
				m_parentCommandBar.Cursor = Cursors.VSplit;
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}
 
		public override void CopyFrom(ToolbarButton button)
		{
			// The base is copied first. A source that has a control makes this button rerun the
			// parent-change and customize-mode setup.
			base.CopyFrom (button);
 
			ToolbarBaseControlButton copyFrom = button as ToolbarBaseControlButton;

			if (copyFrom != null)
			{
				if (copyFrom.EmbeddedControl != null)
				{
					this.OnParentCommandBarChanged();
					SetUpCustomizeMode();
				}

				// The field is written directly, which bypasses the setter's clamp and relayout.
				m_extraTextToControlSpacing = copyFrom.ExtraTextToControlSpacing;
				WidthOnMiniToolbar = copyFrom.WidthOnMiniToolbar;
			}
			GC.KeepAlive(this);
		}


		[return : MarshalAs(UnmanagedType.U1)]
		public override bool OnMouseDown(MouseEventArgs e)
		{
			// A disabled button returns true without checking modes. Otherwise the result is true
			// only outside customize and alt-customization modes.
			if( !this.Enabled )
			{
				return true;
			}
			bool result = !IsCustomizeMode() && !Toolbar.IsAltCustomization();
			GC.KeepAlive(this);
			return result;
		}

		[return : MarshalAs(UnmanagedType.U1)]
		public override bool OnMouseUp(MouseEventArgs e)
		{
			if( !this.Enabled )
			{
				return true;
			}
			bool result = !IsCustomizeMode() && !Toolbar.IsAltCustomization();
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// tool bar control doesn't have popup menu
		/// </summary>
		public override PopupMenuBar ShowPopupMenu()
		{
			// Returning null means no dropdown is shown, which is consistent with Popup and
			// IsDrawArrow both being false.
			return null;
		}


		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			//устранение отрисовки текста внутри кнопки
			if( !IsHorizontal )
			{
				base.OnDraw (graphics, rect);
			}
			else
			{
				// Horizontal buttons draw only the interior with Color.Empty, while vertical ones
				// use the full base drawing.
				OnDrawInterior(graphics, rect, Color.Empty);
			}
		}

		public override int GetExtraWidth()
		{
			int total;
			// Example: a horizontal border 130 wide gives 3 * 2 + 130 + 7 = 143. Vertical buttons
			// return the control's height.
			Rectangle r = GetEmbeddedControlBorder();
			if (IsHorizontal == true)
			{
				total = HorzBorderOffset * 2 + r.Width;
				total = ControlPadding + total;
			}
			else
			{
				total = EmbeddedControl.Height;
			}
			GC.KeepAlive(this);
			return total;
		}

		/// <summary>
		/// Returns true if the screen point lies within the embedded control's border
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		public virtual bool IsOwnContextMenu(Point mouseScreen)
		{
			// See if mouse is in a child control
			
			Control ctrl = EmbeddedControl;

			//Convert to client coordinate
			
			if (ctrl.Parent != null)
			{
				// A control with no parent never claims the point. Otherwise the point is
				// converted with the parent's PointToClient and tested against
				// GetEmbeddedControlBorder.
				Point ptClient = ctrl.Parent.PointToClient(mouseScreen);
				if (GetEmbeddedControlBorder().Contains(ptClient))
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			return false;

		}

		public virtual int GetLeftPartWidth()
		{
			// Example: a 16-pixel image plus the small image margin, then text width plus the text
			// margin. The text margin is added only when the measured text is wider than 0.
			int leftPartWidth = 0;
			if (ShowImage && DisplayImage != null)
			{
				leftPartWidth = DisplayImage.Width + ToolbarButton.m_smallImageMargin;
			}
			
			if (ShowText)
			{
				int txtWidth = GetTextSize(true).Width;
				leftPartWidth = txtWidth + leftPartWidth;
				if (txtWidth > 0)
				{
					leftPartWidth = ToolbarButton.m_textMargin + leftPartWidth;
				}
			}
			GC.KeepAlive(this);
			return leftPartWidth;
		}

		[return : MarshalAs(UnmanagedType.U1)]
		public virtual bool CanSupportCustomWidthOnMiniToolbar()
		{
			// In this class the mini toolbar width cannot be customized.
			return false;
		}

		#endregion	Public methods

		#region Protected methods

		/// <summary>
		/// This sets construction defaults. The ExtraTextToControlSpacing setter triggers no
		/// relayout here unless a parent exists and initialization is complete.
		/// </summary>
		protected void Init()
		{
			m_preferredWidth = DefaultWidth;
			WidthOnPopupMenu = InitialWithInPopupMenuMode;
			this.VisualState = CommandButtonVisualState.Normal;
			TextAlignment = StringAlignment.Near;
			ClosePopupMenuOnClick = false;
			HorzOnly = false;
			m_canResize = true;
			ExtraTextToControlSpacing = 0;
			m_widthOnMiniToolbar = 0;
		}

		protected virtual void SetUpEventHandlers( [MarshalAs(UnmanagedType.U1)] bool set)
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method. Each access goes through EmbeddedControl.
			if (set)
			{
				EmbeddedControl.Disposed += new EventHandler(OnControlDisposed);
			}
			else
			{
				EmbeddedControl.Disposed -= new EventHandler(OnControlDisposed);
			}
			GC.KeepAlive(this);
		}
 
		protected virtual Control CreateEmbeddedControl()
		{
			// The base implementation asserts in debug builds and returns null, so derived classes
			// must supply the control.
			Debug.Assert(false, "CreateEmbeddedControl must be overriden in a derived class");
			GC.KeepAlive(this);
			return null;
		}
 
		protected override void OnCommandBarManagerChanged()
		{
			if (this.CmdBarManager != null)
			{
				// The manager is stored so that the customize-mode subscription can be removed in
				// ReleaseResources.
				if (CommandBarManager.CustomizeManager != null)
				{
					m_customizeManager = CommandBarManager.CustomizeManager;
					m_customizeManager.CustomizeModeChanged += new EventHandler(OnCustomizeModeChanged);
				}
			}
			GC.KeepAlive(this);
		}

		protected virtual void AdjustRect()
		{
			// No placement happens for hidden horizontal-only buttons on vertical bars, for empty
			// bounds or when no control exists.
			if (!this.IsHorizontal && HorzOnly)
			{
				return;
			}
			if (Bounds.IsEmpty || EmbeddedControl == null)
			{
				return;
			}

			Rectangle r = this.CalcEmbeddedControlRect();
 
			EmbeddedControl.Bounds = r;
			GC.KeepAlive(this);
		}
 
		protected virtual Rectangle CalcEmbeddedControlRect()
		{
			if (!this.IsHorizontal && HorzOnly)
			{
				return Rectangle.Empty;
			}
			// Example: bounds (10, 5, 200, 24), ExpandableMode, label offset 40 and inset 4 give x
			// = 4 + 40 + 7 = 51, y = 1 + 5 + 1 + 1 = 8, width = 10 + (200 - 8 - 40 - 7) = 155,
			// height = 24 - 6 = 18.
			if (Bounds.IsEmpty)
			{
				GC.KeepAlive(this);
				return Rectangle.Empty;
			}
			


			int padding;
			if (ButtonMode == ToolBarButtonMode.ExpandableMode)
			{
				padding = ControlPadding;
			}
			else
			{
				padding = 0;
			}

			int labelOffset = m_endLabelOffset;


			// Make sure the offset small label is enough space to draw.
			int nOffset;
			// With no image, text or hot border there is no label inset, and the control starts at
			// the button edge.
			if (!ShowImage && !ShowText && !HasHotBorder)
            {
                nOffset = 0;
            }
            else
            {
                nOffset = HorzBorderOffset + 1;
            }


			if (IsHorizontal)
			{
				int per =  (VertBorderOffset + VertPadding)*2 + 2;
				int extraWidth = Bounds.Width - nOffset * 2 - labelOffset - padding;
				int t = VertBorderOffset + Bounds.Top;
				Rectangle r = new Rectangle(nOffset + labelOffset + padding, t + VertPadding + 1, Bounds.Left + extraWidth,
											 Bounds.Height - per);

				GC.KeepAlive(this);
				return r;
			}
			else
			{
				int extraHeight = Bounds.Height - nOffset * 2 - labelOffset - padding;
				int per = (VertBorderOffset + VertPadding) * 2 + 2;
				int l = VertBorderOffset + Bounds.Left;

				Rectangle r = new Rectangle(l + VertPadding + 1, nOffset + labelOffset + padding,
											 Bounds.Width - per,
											 Bounds.Top + extraHeight);
				GC.KeepAlive(this);
				return r;
			}
		}
 
		protected virtual Rectangle GetEmbeddedControlBorder()
		{
			// Example: a control at x 51 and width 155 inside bounds top 5 and height 24 gives y 6
			// and height 22, then inflating by 4 gives x 47 and width 163. ExpandableMode then
			// gives y 5 and height 23.
			Rectangle r = Bounds;
 
			int nOffset = 0;
			if (ShowText || ShowImage || HasHotBorder)
			{
				nOffset = HorzBorderOffset + 1;
			}
			if (EmbeddedControl != null)
			{
				r = EmbeddedControl.Bounds;
				r.Y = Bounds.Top + VertPadding;
				r.Height = Bounds.Height - VertPadding * 2;
				r.Inflate(nOffset, 0);
			}
			else
			{
				// Without a control, the border is the button bounds shrunk by one pixel on each
				// side.
				r.Inflate(-1, -1);
			}

			if(this.ButtonMode == ToolBarButtonMode.ExpandableMode)
			{
				r.Y = r.Y - 1;
				r.Height = r.Height + 1;
			}

			GC.KeepAlive(this);
			return r;
		}
 
		protected virtual void OnEmbeddedControlDisposed()
		{
			// The handler must be removed while the field still holds the control. Clearing the
			// field first would make the EmbeddedControl getter create a new control.
			SetUpEventHandlers(false);
			m_embeddedControl = null;
		}
 
		[return : MarshalAs(UnmanagedType.U1)]
		protected override bool IsDrawArrow()
		{
			return false;
		}


		protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Visible or Hidden changes are mirrored to a CommandPanel control, which becomes
			// hidden when the button is hidden or not visible.
			if (e.PropertyName == "Visible" || e.PropertyName == "Hidden")
			{

				CommandPanel c = m_embeddedControl as CommandPanel;
				if (c != null)
				{
					bool newHidden = ((Hidden == true) || (!Visible));
					c.Hidden = (newHidden == true);
				}
			}						
			base.OnPropertyChanged (e);
		}
 
		protected void SetUpCustomizeMode()
		{
			// A CommandPanel ignores mouse input while customize mode is on. The update is skipped
			// when there is no manager or the panel is already disposed.
			CommandPanel controlPanel = EmbeddedControl as CommandPanel;
			if (controlPanel != null)
			{
				if (m_customizeManager != null && (controlPanel.IsDisposed == false))
				{
					controlPanel.DisableMouseProcessing = m_customizeManager.IsCustomizeMode;
				}
			}
			GC.KeepAlive(this);
		}
 
		protected virtual int GetEmbeddedControlWidth()
		{
			Debug.Assert(false, "GetEmbeddedControlWidth must be overriden in a derived class");
			GC.KeepAlive(this);
			return 0;
		}

		#endregion Protected methods

		#region Event handlers

		private void OnControlDisposed(object sender, EventArgs e)
		{
			OnEmbeddedControlDisposed();
		}


		private void OnCustomizeModeChanged(object sender, EventArgs e)
		{
			SetUpCustomizeMode();
		}

		#endregion Event handlers	

		#region DoSerialization support

		/// <summary>
		/// The two widths are written before the base data, using the same keys that
		/// FromSerializationInfo reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{		
			info.AddValue("PreferredWidth", m_preferredWidth);
			info.AddValue("WidthOnPopupMenu", WidthOnPopupMenu);
			base.GetObjectData (info, context);
		}

		#endregion DoSerialization suport

		#region Misc

		[return : MarshalAs(UnmanagedType.U1)]
		public bool IsRibbonMiniToolbarMode()
		{
			// This is true when the parent bar is a mini toolbar or a mini toolbar designer, and
			// false when there is no parent.
			if (ParentCommandBar != null && ParentCommandBar.IsMiniToolbar())
			{
				GC.KeepAlive(this);
				return true;
			}
			else if (ParentCommandBar != null && ParentCommandBar.IsMiniToolbarDesigner())
			{
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}   

		#endregion

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The try/finally ensures base.Dispose runs even if releasing resources throws.
				// The finalizer path only calls the base.
				try
				{
					this.ReleaseResources();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void ReleaseResources()
		{
			if (m_customizeManager != null)
			{
				// The customize-mode handler is removed here so the manager no longer calls into
				// the disposed button.
				m_customizeManager.CustomizeModeChanged -= new EventHandler(OnCustomizeModeChanged);
			}

			// The Disposed handler is detached before the control is disposed, so
			// OnControlDisposed does not run during this cleanup.
			SetUpEventHandlers( false );
			
			//Cleanup embedded control
			Control c = m_embeddedControl;
			
			if (c != null)
			{
				c.Dispose();
				m_embeddedControl = null;
			}     
		}
	}
}
