/*
 * Shows a borderless, topmost alert window with a caption strip, optional header icon, menu and
 * close buttons, and a body holding either an icon, message and link or a caller-supplied embedded
 * control. Callers set the properties and the visual manager, then call Init. Init measures the
 * content into m_finalSize, places the window (by default in the bottom-right corner of the
 * working area), lays it out and starts the show animation. m_timer first drives the unfold, slide
 * or fade animation and then the auto-close countdown. While animating or fading, Paint draws a
 * snapshot made by DrawBitmap; otherwise it draws live. Mouse handlers cut the animation short,
 * drag the window, toggle the popup menu and raise or lower opacity on hover.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;

using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Summary description for DesktopAlert.
	/// </summary>
	public partial class DesktopAlertControl : System.Windows.Forms.Form, IMessageFilter, IVisualizationProvider
	{
		/// <summary>
		/// Constants
		/// </summary>
		const int OFFSET = 5;

		/// <summary>
		/// Caption heights in pixels: the small height is used as-is when HasSmallCaption is set,
		/// and the full height is only a lower bound that GetCaptionHeight may raise to fit the
		/// font or icon.
		/// </summary>
		const int SMALL_CAPTION_HEIGHT = 7;
		const int CAPTION_HEIGHT = 19;

		/// <summary>
		/// IMAGE_MARGIN spaces the header icon and caption text, and TEXT_MARGIN pads the measured
		/// caption text height.
		/// </summary>
		const int IMAGE_MARGIN = 4;
		const int MARGIN_CAPTION_BUTTONS = 1;
		const int TEXT_MARGIN = 2;
		/// <summary>
		/// CalcLabelSize measures text inside this 400 x 200 box and caps the result height at 200.
		/// </summary>
		const int MAX_LABEL_HEIGHT = 200;
		const int MAX_LABEL_WIDTH = 400;
		/// <summary>
		/// Besides flooring the alert height in Init, MIN_HEIGHT is used throughout as the number
		/// 100: the fully opaque opacity percent, the auto-close timer interval in milliseconds and
		/// the milliseconds taken off the countdown on each tick.
		/// </summary>
		const int MIN_HEIGHT = 100;
		const int MIN_WIDTH = 200;
		/// <summary>
		/// Width given to the popup menu each time ShowPopupMenu opens it.
		/// </summary>
		const int POPUP_MENU_WIDHT = 150;

		/// <summary>
		/// CalculateImageSize scales the main icon down to fit this box, keeping its aspect ratio.
		/// </summary>
		const int MAX_IMAGE_WIDTH = 200;
		const int MAX_IMAGE_HEIGHT = 200;

		/// <summary>
		/// Init and AdjustLayout shrink an embedded control to at most 500 x 400 pixels.
		/// </summary>
		const int MAX_EMBEDDED_CONTROL_HEIGHT = 400;
		const int MAX_EMBEDDED_CONTROL_WIDTH = 500;
        /// <summary>
        /// Fields
        /// </summary>
		private int m_autoCloseTime;
		/// <summary>
		/// m_autoCloseTime holds milliseconds (AutoCloseTime converts from seconds);
		/// m_timeBeforeClosing is the remaining countdown that each auto-close tick lowers by 100.
		/// </summary>
		private int m_timeBeforeClosing;

		/// <summary>
		/// m_opacity is the resting opacity in percent (Transparency); m_opacityStep is the percent
		/// changed per OpacityTimer tick; the two minimums are the floors Init computes for the
		/// final size.
		/// </summary>
		private int m_opacity;
		private int m_minHeight;
		private int m_minWidth;
		private int m_opacityStep;

		/// <summary>
		/// Feature flags set through the properties; Init and AdjustLayout read them, so they must
		/// be set before Init.
		/// </summary>
		private bool m_isAutoClose = false;
		private bool m_smallCaption = false;
		private bool m_hasCloseButton = false;
		private bool m_hasMenuButton = false;

		/// <summary>
		/// m_isMoving marks a drag in progress; m_isAnimationShouldBeStopped lets any mouse
		/// activity during the show animation make the next tick jump to the final size;
		/// m_increaseOpacity chooses the direction of the hover fade; m_popupMenuIsVisible follows
		/// the popup menu's Opened and Closed events.
		/// </summary>
		private bool m_isMoving = false;
		private bool m_isAnimationShouldBeStopped = false;
		private bool m_increaseOpacity = false;
		private bool m_isStartAnimation = false;
		private bool m_popupMenuIsVisible = false;

		private string m_caption;
		private string m_message;
		/// <summary>
		/// m_currentImageSize is the scaled main icon size; m_animSize is the window size while it
		/// grows, kept as float so fractional steps accumulate.
		/// </summary>
		private Size m_currentImageSize;
		private SizeF m_animSize;
		private string m_linkText;
		private string m_URL;

		private Image m_mainIcon = null;
		private Image m_headerIcon = null;

		private ValueType rect;
		/// <summary>
		/// m_position is the alert's top-left point on screen; (-1, -1) means not placed yet.
		/// _ptStartMove is the client point where a drag began.
		/// </summary>
		private Point m_position;
		private Point _ptStartMove;

		/// <summary>
		/// These colors are made transparent in the icons at the moment the icons are assigned, so
		/// they must be set before CurrentIcon and HeaderIcon.
		/// </summary>
		private Color m_transparentHeaderColor;
		private Color m_transparentColor;

		/// <summary>
		/// Must be assigned through CurrentVisualManager before Init, since layout, measuring and
		/// every paint path dereference it.
		/// </summary>
		private VisualManager m_currentVisualManager;

		/// <summary>
		/// The form that was active before the alert; it is reactivated so that the alert does not
		/// keep the focus.
		/// </summary>
		private Form m_formActive = null;
		private Control m_embeddedControl = null;
		private GlobalVisualData visualData;
		private ContextMenuStrip m_popupMenu = null;
		/// <summary>
		/// One timer serves both phases: a short interval during the animation, then 100 ms ticks
		/// for the auto-close countdown.
		/// </summary>
		private System.Windows.Forms.Timer m_timer;
		private ANIMATION_TYPE m_AnimationType = ANIMATION_TYPE.NO_ANIMATION;
		/// <summary>
		/// -1 until AnimationSpeed is set; the animation timer interval is this value divided by
		/// 10, at least 1.
		/// </summary>
		private int m_animationSpeed = -1;
		private int m_animationAlpha = 0;
		/// <summary>
		/// False during the show animation and true once StopAnimation has run; most mouse and
		/// paint paths branch on it.
		/// </summary>
		private bool m_animationIsDone = false;
		private Size m_finalSize = new Size(0, 0);

		/// <summary>
		/// Per-step growth in pixels for the width and height, and the current and per-step opacity
		/// percent of the fade animation.
		/// </summary>
		private double m_animStepX;
		private double m_animStepY;
		private int m_fadePercent;
		private int m_fadeStep;

		/// <summary>
		/// Button rectangles come from AdjustLayout and are in the coordinates of either the form
		/// or the embedded control, as chosen by PlaceButtonOnEmbeddedControl; m_rectMessage is the
		/// box the message text is drawn into.
		/// </summary>
		private Rectangle m_rectCaptionMenuButton;
		private Rectangle m_rectCaptionCloseButton;
		private Rectangle m_rectMessage;
		/// <summary>
		/// Static, so these hover flags and the last animation time are shared by every alert
		/// instance.
		/// </summary>
		private static bool m_captionMenuButtonStateActive;
		private static bool m_captionCloseButtonStateActive;
		private static DateTime m_lastAnimTime = new DateTime();

		/// <summary>
		/// Cleared while Init rebuilds the window and set again at its end; exposed read-only
		/// through AllowChangeVisibility.
		/// </summary>
		private bool m_allowChangeVisibility = true;

		/// <summary>
		/// Created anew by each Init call; it drives the hover fade in OpacityTimer_Tick.
		/// </summary>
		private Timer m_opacityTimer;
		private LinkLabel _lblLink;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Snapshot of the whole alert made by DrawBitmap, which Paint draws while the alert
		/// animates or fades out.
		/// </summary>
		private System.Drawing.Bitmap m_bitmap;

		/// <summary>
		/// Creates the link label and the timer and wires the form's paint and mouse events; the
		/// timer is not started here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._lblLink = new System.Windows.Forms.LinkLabel();
			this.m_timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// _lblLink
			// 
			this._lblLink.BackColor = System.Drawing.Color.Transparent;
			this._lblLink.Location = new System.Drawing.Point(0, 0);
			this._lblLink.Name = "_lblLink";
			this._lblLink.Size = new System.Drawing.Size(92, 13);
			this._lblLink.TabIndex = 0;
			this._lblLink.TabStop = true;
			this._lblLink.Text = "www.product-site.example";
			this._lblLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._lblLink_LinkClicked);
			// 
			// m_timer
			// 
			this.m_timer.Tick += new System.EventHandler(this.m_timer_Tick);
			// 
			// DesktopAlertControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(200, 68);
			this.Controls.Add(this._lblLink);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(0, 1);
			this.Name = "DesktopAlertControl";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DesktopAlert_Paint);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DesktopAlert_MouseUp);
			this.MouseLeave += new System.EventHandler(this.DesktopAlert_MouseLeave);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DesktopAlert_MouseMove);
			this.MouseHover += new System.EventHandler(this.DesktopAlert_MouseHover);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DesktopAlert_MouseDown);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Constructor
		/// </summary>
		public DesktopAlertControl()
		{
			// If any step below throws, the finally block disposes the base form so the half-built
			// window is released, and the exception still reaches the caller.
			bool bSuccess = false;
			try
			{
				InitializeComponent();

				m_smallCaption = false;
				m_autoCloseTime = 3000;
				m_mainIcon = null;
				m_embeddedControl = null;
				// 100 percent, so a new alert is fully opaque until Transparency is set.
				m_opacity = MIN_HEIGHT;
				m_isMoving = false;
				m_isAutoClose = false;     
				// Registers with the shared message filter so PreFilterMessage sees application
				// messages; bm unregisters it on dispose.
				MessageFilter.GetInstance().RegisterObject(this);  
				this.m_finalSize = new Size(0, 0);
				m_popupMenu = null;
				m_AnimationType = ANIMATION_TYPE.NO_ANIMATION;
				m_animationSpeed = -1;
				m_animationAlpha = 0;
				m_animationIsDone = false;
				m_animSize = new System.Drawing.Size(0, 0);
				m_finalSize = new System.Drawing.Size(0, 0);
				m_headerIcon = null;
				// Sentinel read by CalcInitialLocation to choose the default corner placement.
				m_position.X = -1;
				m_position.Y = -1;
				this.m_allowChangeVisibility = true;
				this.m_isStartAnimation = false;
				bSuccess = true;
			}
			finally
			{
				if (bSuccess == false) {
                    base.Dispose(true);
                }
			}
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			// When disposing, bm releases components and unregisters the filter, and base.Dispose
			// runs in finally so the form is released even if bm throws.
			if (A_0) {
                try
                {
                    bm();
                }
                finally
                {
                    base.Dispose(true);
                }
			}
			else {
                base.Dispose(false);
			}
		}

		/// <summary>
		/// Disposes the component container, which owns m_timer, and removes this alert from the
		/// message filter.
		/// </summary>
		private void bm()  {
			System.ComponentModel.IContainer container = this.components;
			if (container != null) {
                container.Dispose();
			}
			MessageFilter.GetInstance().UnRegisterObject(this);
		}

		/// <summary>
		/// Main entry after the properties are set. It hides the window, computes the final size
		/// and minimums, positions the window, builds the opacity timer, lays out, starts the
		/// animation, rewires the popup menu and then restores visibility.
		/// </summary>
		public void Init() {
			// Taken before anything can shift focus, so it is the caller's form that gets
			// reactivated at the end.
			this.m_formActive = Form.ActiveForm;
			m_popupMenuIsVisible = false;
			bool visible = this.Visible; //remember the system visible flag
			this.m_allowChangeVisibility = false; //stop some events
			this.Visible = false; //hide form to prevent visibility 

			int minWidth;
			this.m_bitmap = null;
			this.visualData = this.m_currentVisualManager.VisualData;
			this.m_currentImageSize = this.CalculateImageSize();
			// The height starts as the caption plus one margin; the width starts with the icon
			// column when a main icon is shown without an embedded control, e.g. a 48-pixel icon
			// gives 48 + 10 = 58.
			this.m_finalSize.Height = this.GetCaptionHeight() + OFFSET;
			if (this.m_mainIcon != null && !this.HaveEmbeddedControl)
			{
				this.m_finalSize.Width = this.m_currentImageSize.Width + OFFSET * 2;
			}
			else
			{
				this.m_finalSize.Width = OFFSET;
			}
			int contentWidth;
			if (this.m_mainIcon != null && !this.HaveEmbeddedControl)
			{
				contentWidth = this.m_currentImageSize.Width + OFFSET * 2;
			}
			else
			{
				contentWidth = MIN_WIDTH;
			}
			// With a small caption the buttons sit below the caption inside the body, so only then
			// do they count toward the minimum width.
			int closeButtonWidth;
			if (this.m_hasCloseButton && this.m_smallCaption)
			{
				closeButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
			}
			else
			{
				closeButtonWidth = 0;
			}
			int menuButtonWidth;
			if (this.m_hasMenuButton && this.m_smallCaption)
			{
				menuButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
			}
			else
			{
				menuButtonWidth = 0;
			}
			// For example, with a small caption, both buttons, no icon and a 16-pixel menu image:
			// 17 + 17 + 200 = 234, so the minimum width is 234.
			int totalWidth = menuButtonWidth + closeButtonWidth + contentWidth;
			if (totalWidth < MIN_WIDTH)
			{
				minWidth = MIN_WIDTH;
			}
			else
			{
				minWidth = totalWidth;
			}
			this.m_minWidth = minWidth;
			int contentHeight;
			if (this.m_mainIcon != null)
			{
				contentHeight = this.m_currentImageSize.Height + OFFSET * 2;
			}
			else
			{
				contentHeight = MIN_HEIGHT;
			}
			// Example: a 19-pixel caption and a 48-pixel-high icon give 19 + 58 = 77, which is
			// raised to 100; without an icon the total is 19 + 100 = 119.
			int totalHeight = this.GetCaptionHeight() + contentHeight;
			int minHeight;
			if (totalHeight < MIN_HEIGHT)
			{
				minHeight = MIN_HEIGHT;
			}
			else
			{
				minHeight = totalHeight;
			}
			this.m_minHeight = minHeight;

			if (!this.HaveEmbeddedControl)
			{
				this._lblLink.Visible = true;
				this._lblLink.Text = this.m_linkText;
				// The message is measured with padding by the string overload; the link is
				// measured with its own font and the label is resized to match.
				Size messageSize = this.CalcLabelSize(this.m_message);
				Size linkSize = this.CalcLabelSize(this._lblLink);
				this._lblLink.Size = linkSize;
				this.m_rectMessage.Width = messageSize.Width;
				this.m_rectMessage.Height = messageSize.Height;
				// Height adds message plus margin, then link plus margin; e.g. caption 19, message
				// 42 and link 13 give 19 + 5 + 42 + 5 + 13 + 5 = 89, later raised to the minimum
				// height.
				this.m_finalSize.Height = this.m_finalSize.Height + this.m_rectMessage.Height + OFFSET;
				int textWidth;
				if (this.m_rectMessage.Width > this._lblLink.Width)
				{
					textWidth = this.m_rectMessage.Width;
				}
				else
				{
					textWidth = this._lblLink.Width;
				}

				this.m_finalSize.Height = this.m_finalSize.Height + this._lblLink.Height + OFFSET;
				// The width adds the wider of the message and the link plus one margin to the icon
				// column.
				this.m_finalSize.Width = textWidth + this.m_finalSize.Width + OFFSET;
			}
			else
			{
				// The link is hidden and the control is clamped to 500 x 400, with the clamped
				// size written back so the control matches the space reserved for it.
				this._lblLink.Visible = false;
				int limitedHeight;
				if (this.m_embeddedControl.Height > MAX_EMBEDDED_CONTROL_HEIGHT)
				{
					limitedHeight = MAX_EMBEDDED_CONTROL_HEIGHT;
				}
				else
				{
					limitedHeight = this.m_embeddedControl.Height;
				}

				this.m_finalSize.Height = limitedHeight + this.m_finalSize.Height + OFFSET;
				int limitedWidth;
				if (this.m_embeddedControl.Width > MAX_EMBEDDED_CONTROL_WIDTH)
				{
					limitedWidth = MAX_EMBEDDED_CONTROL_WIDTH;
				}
				else
				{
					limitedWidth = this.m_embeddedControl.Width;
				}
				int newHeight;
				if (this.m_embeddedControl.Height > MAX_EMBEDDED_CONTROL_HEIGHT)
				{
					newHeight = MAX_EMBEDDED_CONTROL_HEIGHT;
				}
				else
				{
					newHeight = this.m_embeddedControl.Height;
				}

				this.m_finalSize.Width = limitedWidth + this.m_finalSize.Width + OFFSET;
				this.m_embeddedControl.Height = newHeight;
				int newWidth;
				if (this.m_embeddedControl.Width > MAX_EMBEDDED_CONTROL_WIDTH)
				{
					newWidth = MAX_EMBEDDED_CONTROL_WIDTH;
				}
				else
				{
					newWidth = this.m_embeddedControl.Width;
				}
				this.m_embeddedControl.Width = newWidth;
			}
			if (this.m_smallCaption)
			{
				// Each visible button adds its width plus one pixel, using the rectangles that
				// AdjustLayout last stored.
				if (this.m_hasMenuButton && !this.HaveEmbeddedControl)
				{
					this.m_finalSize.Width = this.m_finalSize.Width + this.m_rectCaptionMenuButton.Width + 1;
				}
				if (this.m_hasCloseButton && !this.HaveEmbeddedControl)
				{
					this.m_finalSize.Width = this.m_finalSize.Width + this.m_rectCaptionCloseButton.Width + 1;
				}
			}
			// The floors apply only to text alerts, so an alert with an embedded control is sized
			// to the control plus margins.
			if (this.m_finalSize.Height < this.m_minHeight && !this.HaveEmbeddedControl)
			{
				this.m_finalSize.Height = this.m_minHeight;
			}
			if (this.m_finalSize.Width < this.m_minWidth && !this.HaveEmbeddedControl)
			{
				this.m_finalSize.Width = this.m_minWidth;
			}
			// Transparency is a percent, e.g. 80 gives Opacity 0.8.
			this.Opacity = (double)this.m_opacity / 100.0;
			Control embedded = this.m_embeddedControl;
			if (this.HaveEmbeddedControl)
			{
				// The embedded control is added hidden; StopAnimation shows it once the animation
				// ends.
				if (!this.Controls.Contains(embedded))
				{
					embedded.Visible = false;
					this.Controls.Add(embedded);
				}
			}
			else
			{
				if (embedded != null)
				{
					this.Controls.Remove(embedded);
				}
			}
			// The size is set first because the default corner placement in CalcInitialLocation
			// subtracts the current Width and Height.
			this.Size = this.m_finalSize;
			Point initialLocation = this.CalcInitialLocation();
			this.m_position = initialLocation;
			Point point2 = base.Location;
			Point location = base.Location;
			this.AdjustLocation(location, point2);
	
			// Hover fade step is a tenth of the distance to full opacity, at least 1: Transparency
			// 70 gives 3, Transparency 95 gives 0, which becomes 1.
			m_opacityTimer = new System.Windows.Forms.Timer();
			m_opacityTimer.Tick += new EventHandler(OpacityTimer_Tick);
			m_opacityTimer.Interval = 1;
			m_opacityTimer.Enabled = false;
			m_increaseOpacity = false;
			int step = (MIN_HEIGHT - m_opacity) / 10;
			m_opacityStep = step;
			int opacityStep;
			if (step < 1)
			{
				opacityStep = 1;
			}
			else
			{
				opacityStep = step;
			}
			m_opacityStep = opacityStep;
			this.AdjustLayout();
			// Without animation the snapshot is drawn before StartAnimation, which ends the
			// animation at once; with animation it is drawn after StartAnimation has cleared
			// m_animationIsDone, so the snapshot hides the link control and paints its text
			// instead.
			if (m_AnimationType == ANIMATION_TYPE.NO_ANIMATION)
			{
				DrawBitmap();
			}
			this.StartAnimation(true);
			if (m_AnimationType != ANIMATION_TYPE.NO_ANIMATION)
			{
				DrawBitmap();
			}
			if (m_popupMenu != null)
			{
				// Any earlier subscription is removed first, so each Init call leaves the popup
				// menu handlers attached once.
				m_popupMenu.Closed -= new ToolStripDropDownClosedEventHandler(this.OnPopupMenuClosed);
				m_popupMenu.Opened -= new EventHandler(this.OnPopupMenuOpened);
				m_popupMenu.Closed += new ToolStripDropDownClosedEventHandler(this.OnPopupMenuClosed);
				m_popupMenu.Opened += new EventHandler(this.OnPopupMenuOpened);
			}
			m_allowChangeVisibility = true;
			// An animated alert has already been shown by StartAnimation; otherwise it is shown
			// when it was visible before or when there is no animation.
			this.Visible = (visible || m_AnimationType == ANIMATION_TYPE.NO_ANIMATION);
			this.m_isAnimationShouldBeStopped = false;
			this.m_formActive?.Activate();
			GC.KeepAlive(this);
		}

		public virtual VisualManager GetVisualManager()
		{
			// Returns the shared VisualManager instance, not the one set through
			// CurrentVisualManager.
			VisualManager instance = VisualManager.GetInstance();
			GC.KeepAlive(this);
			return instance;
		}

		protected override void OnCreateControl()
		{
			// Kept hidden at creation; user-painted, double-buffered drawing is enabled, and the
			// link label forwards its mouse events so dragging and button handling also work over
			// it.
			this.Visible = false;
			base.OnCreateControl();
			this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this._lblLink.MouseMove += new MouseEventHandler(this.DesktopAlert_MouseMove);
			this._lblLink.MouseDown += new MouseEventHandler(this.DesktopAlert_MouseDown);
			this._lblLink.MouseUp += new MouseEventHandler(this.DesktopAlert_MouseUp);
			GC.KeepAlive(this);
		}

		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool PreFilterMessage(ref Message m)
		{
            // For these two message ids, the active form is recorded unless it is the alert
            // itself; returning false lets every message continue to its target.
            if (m.Msg == 513 || m.Msg == 49594) {
                if ((object)Form.ActiveForm != (object)this) {
                    this.m_formActive = Form.ActiveForm;
                }
            }
            GC.KeepAlive(this);
            return false;
		}

		public virtual void OnPopupMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// While the pointer is still on the menu button the flag stays set, so the mouse down
			// that closed the menu is read by DesktopAlert_MouseDown as a toggle off rather than
			// reopening the menu.
			if (!this.MenuButtonFocus)
			{
				this.m_popupMenuIsVisible = false;
				this.InvalidateMenuButton();
			}
		}

		public virtual void OnPopupMenuOpened(object sender, EventArgs e)
		{
			this.m_popupMenuIsVisible = true;
		}

		protected override bool ShowWithoutActivation
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				// The alert is shown without taking activation from the current form.
				return true;
			}
		}

		public virtual void ActivateParentForm()
		{
			this.m_formActive?.Activate();
			GC.KeepAlive(this);
		}

		public void SetContextMenu(ContextMenuStrip value)
		{
			// Init hooks the menu's Opened and Closed events, so the menu should be set before
			// Init.
			this.m_popupMenu = value;
		}

        /// <summary>
        /// Properties
        /// </summary>
		public VisualManager CurrentVisualManager
		{
			get
			{
				return this.m_currentVisualManager;
			}
			set
			{
				this.m_currentVisualManager = value;
			}
		}

		public ANIMATION_TYPE AnimationType
		{
			get
			{
				return this.m_AnimationType;
			}
			set
			{
				this.m_AnimationType = value;
			}
		}

		public int AutoCloseTime
		{
			get
			{
				// Stored in milliseconds and read back in whole seconds: the default 3000 reads as
				// 3, setting 5 stores 5000, and 2500 would read as 2.
				return this.m_autoCloseTime / 1000;
			}
			set
			{
				this.m_autoCloseTime = value * 1000;
			}
		}

		public int AnimationSpeed
		{
			get
			{
				return this.m_animationSpeed;
			}
			set
			{
				// Clamped to 1..200, e.g. 0 becomes 1 and 500 becomes 200; larger values slow the
				// animation because each tick divides the elapsed milliseconds by this value.
				if (value < 1)
				{
					value = 1;
				}
				else
				{
					if (value > 200)
					{
						value = 200;
					}
				}
				this.m_animationSpeed = value;
			}
		}

        /// <summary>
        /// At this moment, this property is used for setting opacity.
        /// </summary>
		public int Transparency
		{
			get
			{
                // Resting opacity in percent, where 100 is opaque; Init applies it and the
                // mouse-leave fade returns to it.
                return this.m_opacity;
            }
			set
			{
                this.m_opacity = value;
            }
		}

		public bool HasSmallCaption
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_smallCaption;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				this.m_smallCaption = value;
			}
		}

        public bool CanAutoClose
		{
			// CanAutoClose and IsAutoClose read and write the same field.
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_isAutoClose;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				this.m_isAutoClose = value;
			}
		}

		public string Message
		{
			get
			{
				return this.m_message;
			}
			set
			{
				this.m_message = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.m_caption;
			}
			set
			{
				this.m_caption = value;
			}
		}

		public string LinkText
		{
			get
			{
				return this.m_linkText;
			}
			set
			{
				this.m_linkText = value;
			}
		}

		public string URL
		{
			get
			{
				return this.m_URL;
			}
			set
			{
				this.m_URL = value;
			}
		}

		public bool HasCloseButton
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_hasCloseButton;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				this.m_hasCloseButton = value;
			}
		}

		public bool HasCaptionButton
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_hasMenuButton;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				this.m_hasMenuButton = value;
			}
		}

		public bool IsAutoClose
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_isAutoClose;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				this.m_isAutoClose = value;
			}
		}

		public Image CurrentIcon
		{
			get
			{
				return this.m_mainIcon;
			}
			set
			{
				// Assigning a different image disposes the previous one, so the alert owns every
				// icon given to it; assigning the same instance does nothing.
				Image oldIcon = this.m_mainIcon;
				if (oldIcon != value)
				{
					if (oldIcon != null)
					{
						oldIcon.Dispose();
						this.m_mainIcon = null;
					}
					if (value != null)
					{
						this.m_mainIcon = value;
						Bitmap bitmap = value as Bitmap;
						if (bitmap != null)
						{
							// Bitmaps get TransparentColor applied in place; any failure is
							// reported in a message box rather than thrown.
							try
							{
	                            bitmap.MakeTransparent(this.m_transparentColor);
                            }
                            catch (Exception exception)
                            {
                                MessageBox.Show(exception.ToString());
                            }
						}
					}
				}
				GC.KeepAlive(this);
			}
		}

		public Image HeaderIcon
		{
			get
			{
				return this.m_headerIcon;
			}
			set
			{
				// Same ownership rule as CurrentIcon, except that failures while applying
				// TransparentHeaderColor are silently ignored.
				Image oldIcon = this.m_headerIcon;
				if (oldIcon != value)
				{
					if (oldIcon != null)
					{
						oldIcon.Dispose();
						this.m_headerIcon = null;
					}
					if (value != null)
					{
						this.m_headerIcon = value;
						Bitmap bitmap = value as Bitmap;
						if (bitmap != null)
						{
							try
							{
                                bitmap.MakeTransparent(this.m_transparentHeaderColor);
                            }
                            catch (Exception)
                            {
                            }
						}
					}
				}
				GC.KeepAlive(this);
			}
		}

		public Color TransparentColor
		{
			get
			{

				return this.m_transparentColor;
			}
			set
			{

				this.m_transparentColor = value;
			}
		}

		public Color TransparentHeaderColor
		{
			get
			{
				return this.m_transparentHeaderColor;
			}
			set
			{
				this.m_transparentHeaderColor = value;
			}
		}

		public Point CurrentPosition
		{
			get
			{
				return this.m_position;
			}
			set
			{
				this.m_position = value;
			}
		}

		public bool HaveEmbeddedControl
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				// True whenever EmbeddedControl is non-null; this switches layout, sizing and
				// painting between embedded and text mode.
				return (this.m_embeddedControl != null);
			}
		}

		public bool AllowChangeVisibility
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return this.m_allowChangeVisibility;
			}
		}

		public Control EmbeddedControl
		{
			get
			{
				return this.m_embeddedControl;
			}
			set
			{
				// Setting the same control is a no-op; a replaced control is disposed, so the
				// alert owns its embedded control.
				Control ctrl = this.m_embeddedControl;
				if (ctrl == value)
				{
					GC.KeepAlive(this);
					return;
				}
				if (ctrl != null)
				{
					ctrl.Dispose();
				}
				this.m_embeddedControl = value;
				if (value != null)
				{
					// Forwarding the new control's mouse events keeps dragging, button clicks and
					// animation stopping working over it, and its Paint handler draws the caption
					// buttons when they sit on it.
					this.m_embeddedControl.MouseMove += new MouseEventHandler(this.DesktopAlert_MouseMove);
					this.m_embeddedControl.MouseDown += new MouseEventHandler(this.DesktopAlert_MouseDown);
					this.m_embeddedControl.MouseUp += new MouseEventHandler(this.DesktopAlert_MouseUp);
					this.m_embeddedControl.MouseLeave += new EventHandler(this.DesktopAlert_MouseLeave);
					ctrl = this.m_embeddedControl;
					ctrl.Paint += new PaintEventHandler(this.EmbeddedControl_Paint);
				}
				GC.KeepAlive(this);
			}
		}
		/// <summary>
		/// Methods
		/// </summary>
		public void AdjustLayout()
		{
			// Positions the body content and the caption buttons from the current caption height,
			// final size and button flags; Init, StartAnimation, each animation tick and
			// StopAnimation all call it.
			int count;
			if (!this.HaveEmbeddedControl)
			{
				int messageLeft;
				if (this.m_mainIcon != null)
				{
					// The message starts right of the icon column and below the caption; the link
					// is bottom-aligned, e.g. final height 100 and link height 13 put its top at
					// 100 - 5 - 13 = 82.
					messageLeft = this.m_currentImageSize.Width + OFFSET * 2;
				}
				else
				{
					messageLeft = OFFSET;
				}
				this.m_rectMessage.X = messageLeft;
				this.m_rectMessage.Y = this.GetCaptionHeight() + OFFSET;
				Rectangle clientRectangle = base.ClientRectangle;
				int linkOffset = -OFFSET - this._lblLink.Height + this.m_finalSize.Height;
				this._lblLink.Top = clientRectangle.Top + linkOffset;
				this._lblLink.Left = this.m_rectMessage.Left;
			}
			else
			{
				// The embedded control sits one margin in from the left and one margin below the
				// caption, and is clamped again to 500 x 400.
				this.m_embeddedControl.Left = OFFSET;
				this.m_embeddedControl.Top = this.GetCaptionHeight() + OFFSET;
				this.m_embeddedControl.ResumeLayout();
				if (this.m_embeddedControl.Width > MAX_EMBEDDED_CONTROL_WIDTH)
				{
					this.m_embeddedControl.Width = MAX_EMBEDDED_CONTROL_WIDTH;
				}
				if (this.m_embeddedControl.Height > MAX_EMBEDDED_CONTROL_HEIGHT)
				{
					this.m_embeddedControl.Height = MAX_EMBEDDED_CONTROL_HEIGHT;
				}
			}

			// Each button is one pixel smaller than the menu image in both directions.
			Size sz = GlobalVisualSettings.MenuImageSize;
			sz.Width--;
			sz.Height--;


			int buttonCount;
			if (this.m_hasCloseButton && this.m_hasMenuButton)
			{
				buttonCount = 2;
			}
			else
			{
				if (!this.m_hasCloseButton && !this.m_hasMenuButton)
				{
					count = 0;
				}
				else
				{
					count = 1;
				}
				buttonCount = count;
			}
			int buttonTop;
			// Buttons go at the top of the embedded control when placed there, otherwise centered
			// vertically in the caption.
			if (this.PlaceButtonOnEmbeddedControl)
			{
				buttonTop = 0;
			}
			else
			{
				Rectangle caption1 = this.GetCaptionRectangle();
				Rectangle caption2 = this.GetCaptionRectangle();
				int buttonOffset = (caption2.Height - sz.Height) / 2;
				buttonTop = (caption1.Top + buttonOffset);
			}
			int buttonsRight;
			if (this.PlaceButtonOnEmbeddedControl)
			{
				buttonsRight = this.m_embeddedControl.Width;
			}
			else
			{
				Rectangle caption3 = this.GetCaptionRectangle();
				buttonsRight = (caption3.Right);
			}

			// Buttons are right-aligned: left = right - (width + 1) * count - 1, e.g. right 234,
			// width 15 and two buttons give 201, so the menu button is at 201 and the close button
			// at 201 + 16 = 217.
			Rectangle bounds = new Rectangle(buttonsRight - (sz.Width + 1) * buttonCount - 1, buttonTop, sz.Width, sz.Height);
			
			if (this.m_hasMenuButton)
			{
				this.m_rectCaptionMenuButton.X = bounds.Left;
				this.m_rectCaptionMenuButton.Y = bounds.Top;
				this.m_rectCaptionMenuButton.Height = sz.Height;
				this.m_rectCaptionMenuButton.Width = sz.Width;
			}
			if (this.m_hasCloseButton)
			{
				int closeOffset;
				if (this.m_hasMenuButton)
				{
					closeOffset = this.m_rectCaptionMenuButton.Width + 1;
				}
				else
				{
					closeOffset = 0;
				}
				this.m_rectCaptionCloseButton.X = bounds.Left + closeOffset;
				this.m_rectCaptionCloseButton.Y = bounds.Top;
				this.m_rectCaptionCloseButton.Height = sz.Height;
				this.m_rectCaptionCloseButton.Width = sz.Width;
			}
			// With a small caption and no embedded control, the buttons drop below the thin
			// caption strip by one margin.
			if (this.m_smallCaption && !this.HaveEmbeddedControl)
			{
				if (this.m_hasMenuButton)
				{
					Rectangle menuCaption = this.GetCaptionRectangle();
					this.m_rectCaptionMenuButton.Y = menuCaption.Bottom + OFFSET;
				}
				if (this.m_hasCloseButton)
				{
					Rectangle closeCaption = this.GetCaptionRectangle();
					this.m_rectCaptionCloseButton.Y = closeCaption.Bottom + OFFSET;
				}
			}
			// Without animation the window takes its final size here; while animating, the timer
			// controls the size.
			if (this.m_AnimationType == ANIMATION_TYPE.NO_ANIMATION)
			{
				this.Width = this.m_finalSize.Width;
				this.Height = this.m_finalSize.Height;
			}
			GC.KeepAlive(this);

		}

		protected bool CanFocus
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return false;
			}
		}

		protected bool CanSelect
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return false;
			}
		}

		protected bool IsActive
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
                int active;

                // True while the window is being dragged or while IsInRect holds; this pauses
                // auto-close and selects full opacity.
                if (!m_isMoving && !IsInRect) {
                    active = 0;
                }
                else {
                    active = 1;
                }
                return active != 0;
            }
		}

		protected int GetOpacity()
		{
			int opacity;
			if (this.IsActive)
			{
				// 100 percent while active, otherwise the resting Transparency.
				opacity = MIN_HEIGHT;
			}
			else
			{
				opacity = this.m_opacity;
			}
			return opacity;
		}

		protected override CreateParams CreateParams //creates the equivalent of a top level window in Windows
		{
			get
			{
                CreateParams createParams = base.CreateParams;
                //WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST
                createParams.ExStyle |= 0x08000088;
                //WS_POPUP | WS_CLIPCHILDREN
                createParams.Style = unchecked((int)0x82000000);
                GC.KeepAlive(this);
				return createParams;
			}
		}

		protected int GetCaptionHeight()
		{
			if (this.m_smallCaption)
			{
				return SMALL_CAPTION_HEIGHT;
			}
			// The full caption is the largest of 19, the height of "WWW" in the regular font plus
			// 4, and the small icon height plus 2; e.g. text 13 and icon 16 give max(17, 18) = 18,
			// then max(19, 18) = 19.
			int textHeight = Math.Max(TextRenderer.MeasureText("WWW", m_currentVisualManager.VisualData.FontRegular).Height + TEXT_MARGIN * 2, GlobalSettings.SmallIconSize.Height + TEXT_MARGIN);
			int captionHeight = Math.Max(CAPTION_HEIGHT, textHeight);
			GC.KeepAlive(this);
			return captionHeight;
		}

		protected Rectangle GetCaptionRectangle()
		{
			Rectangle rect;
			int value;
			// During an unfold the final width is used, so the caption drawing and button
			// positions do not shift while the window grows.
			if (this.m_AnimationType == ANIMATION_TYPE.UNFOLD && !this.m_animationIsDone)
			{
				value = this.m_finalSize.Width;
			}
			else
			{
				value = this.Width;
			}
			rect = new Rectangle(0, 0, value, this.GetCaptionHeight());
			GC.KeepAlive(this);
			return rect;
		}

		protected Point CalcInitialLocation()
		{
			int x, y;
			Screen scr = Screen.FromPoint(this.Location);
			// An unplaced alert goes to the bottom-right corner of the working area of the screen
			// holding its current location, and that point becomes m_position.
			if (m_position.X == -1 && m_position.Y == -1)
			{
				x = scr.WorkingArea.Right - this.Width;
				y = scr.WorkingArea.Bottom - this.Height;
							
				m_position.X = x;
				m_position.Y = y;
			} 
			else
			{
	            int offsetX;
				// While animating on the right half of the screen, x moves right by the width
				// still to grow, so the alert grows leftward from a fixed right edge; e.g.
				// position 1000, final 234 and current 100 give x 1134, right edge 1234.
				if (!this.IsAnimLeft && !this.m_animationIsDone)
				{
                    double dfinSizeWidth = (float)m_finalSize.Width;
                    offsetX = (int)(dfinSizeWidth - this.m_animSize.Width);
                }
				else
				{
					offsetX = 0;
				}
				x = m_position.X + offsetX;

				int offsetY;
				// The same rule applies vertically: on the bottom half of the screen the alert
				// grows upward from a fixed bottom edge.
				if (!this.IsAnimTop && !this.m_animationIsDone)
				{
                    double dfinSizeHeight = (float)m_finalSize.Height;
                    offsetY = (int)(dfinSizeHeight - this.m_animSize.Height);
                }
				else
				{
					offsetY = 0;
				}
				y = m_position.Y + offsetY;

				// Once the animation is done, the point is pulled back inside the right and bottom
				// of the working area and kept at or above zero on both axes.
				if (this.m_animationIsDone)
				{
					Rectangle rect2 = scr.WorkingArea;
					if (x > rect2.Right - this.Width)
					{
						Rectangle rect = scr.WorkingArea;
						x = rect.Right - this.Width;
					}
				}
                if (this.m_animationIsDone)
				{
					Rectangle rect4 = scr.WorkingArea;
					if (y > rect4.Bottom - this.Height)
					{
						Rectangle rect3 = scr.WorkingArea;
						y = rect3.Bottom - this.Height;
					}
				}
				bool flag = this.m_animationIsDone;
				if (flag && x < 0)
				{
					x = 0;
				}
				if (flag && y < 0)
				{
					y = 0;
				}
			}
			Point location = new Point(x, y);
			GC.KeepAlive(this);
			return location;
		}

		protected Size CalcLabelSize(string str)
		{
			// An empty string measures as zero; otherwise the text is measured in the 400 x 200
			// box, one em is added to the height, the height is capped at 200 and 8 pixels are
			// added each way, e.g. 180 x 26 at 8.25 pt gives 188 x 42.
			if (str == "")
			{
				Size zeroSize = new Size (0,0);
				GC.KeepAlive(this);
				return zeroSize;
			}
			Graphics graphics = this.CreateGraphics();
			Size size = new Size(MAX_LABEL_WIDTH, MAX_LABEL_HEIGHT);
			SizeF layoutArea = size;
			SizeF textSize = graphics.MeasureString(str, this.m_currentVisualManager.VisualData.FontRegular, layoutArea);

            double emSize = this.m_currentVisualManager.VisualData.FontRegular.Size;
            textSize.Height = (float)(textSize.Height + emSize);
            if (textSize.Height > MAX_LABEL_HEIGHT)
            {
                textSize.Height = MAX_LABEL_HEIGHT;
            }
            Size labelSize = new Size((int)textSize.Width + 8, (int)textSize.Height + 8);
            GC.KeepAlive(this);
			return labelSize;
		}

		protected Size CalcLabelSize(Label lbl)
		{
			// A null label measures as zero; text wraps at 400 pixels, the height is capped at 200
			// and no padding is added.
			if (lbl == null)
			{
				Size zeroSize = new Size(0, 0);
				GC.KeepAlive(this);
				return zeroSize;
			}
			string str = lbl.Text;
			int maxWidth = MAX_LABEL_WIDTH;
		
			SizeF textSize = lbl.CreateGraphics().MeasureString(str, lbl.Font, maxWidth);
			if (textSize.Height > MAX_LABEL_HEIGHT)
			{
				textSize.Height = MAX_LABEL_HEIGHT;
			}
			Size labelSize = new Size((int)textSize.Width, (int)textSize.Height);
			GC.KeepAlive(this);
			return labelSize;
		}

		protected void StartAnimation([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bShow)
		{
			// Resets the window to its final size at m_position, lays it out and clears all
			// animation state before choosing the animation path.
			this.Visible = false;
			this.Width = this.m_finalSize.Width;
			this.Height = this.m_finalSize.Height;
			this.Location = this.m_position;//button alert is starting at this point
			this.AdjustLayout();
			this.Invalidate(true);
			this.m_animSize.Width = 0f;
			this.m_animSize.Height = 0f;
			this.m_animStepX = 0.0;
			this.m_animStepY = 0.0;
			this.m_fadeStep = 3;
			this.m_fadePercent = 0;
			if (this.HaveEmbeddedControl)
			{
				this._lblLink.Visible = false;
			}
			// Without animation the alert is shown and StopAnimation runs at once, which also
			// starts auto-close.
			if (m_AnimationType == ANIMATION_TYPE.NO_ANIMATION)
			{
				Point oldLocation = this.Location;
				Point location = this.Location;
				this.AdjustLocation(location, oldLocation);
				this.Visible = true;
				this.StopAnimation();
            }

			else
			{
				// The shorter side steps by 10 and the longer one in proportion, so both finish
				// together, e.g. 234 x 100 gives a height step of 10 and a width step of 23.4.
				if (this.m_finalSize.Width > this.m_finalSize.Height)
				{
					this.m_animStepY = 10.0;
					double finalWidth = (double)this.m_finalSize.Width;
					double scaledWidth = this.m_animStepY * finalWidth;
					this.m_animStepX = Math.Max(1.0, scaledWidth / (double)this.m_finalSize.Height);
				}
				else
				{
					this.m_animStepX = 10.0;
					double finalHeight = (double)this.m_finalSize.Height;
					double scaledHeight = this.m_animStepX * finalHeight;
					this.m_animStepY = Math.Max(1.0, scaledHeight / (double)this.m_finalSize.Width);
				}
				// When showing, unfold starts from 0 x 0, slide from full width and zero height,
				// and fade at full size.
				this.m_animSize = this.m_finalSize;
				if (bShow)
				{
					if (this.m_AnimationType == ANIMATION_TYPE.UNFOLD)
						this.m_animSize.Width = 0f;
					
                    if (this.m_AnimationType == ANIMATION_TYPE.UNFOLD || this.m_AnimationType == ANIMATION_TYPE.SLIDE)
                        this.m_animSize.Height = 0f;
                }
				ANIMATION_TYPE animationType = this.m_AnimationType;
				// The window region is clipped to the growing size, so only the revealed part is
				// drawn.
				if (animationType == ANIMATION_TYPE.SLIDE || animationType == ANIMATION_TYPE.UNFOLD)
				{
					this.Width = (int)this.m_animSize.Width;
					this.Height = (int)this.m_animSize.Height;
					Rectangle r = new Rectangle(0, 0, (int)this.m_animSize.Width, (int)this.m_animSize.Height);
					Region rgn = new Region(r);
					this.Region = rgn;
                }
                this.m_timer.Enabled = true;
                // Interval is speed / 10, at least 1 ms; the unset speed of -1 also gives 1.
                int interval = this.m_animationSpeed / 10;
				int timerInterval;
				if (interval < 1)
				{
					timerInterval = 1;
				}
				else
				{
					timerInterval = interval;
				}
				this.m_timer.Interval = timerInterval;
				this.m_animationIsDone = false;
                // Placed with the growth offsets, since m_animationIsDone is now false.
                Point initialLocation = this.CalcInitialLocation();
                this.Location = initialLocation;
                if (m_AnimationType == ANIMATION_TYPE.FADE)
                {
                    // A fade starts fully transparent because m_fadePercent was reset to 0.
                    this.Opacity = (double)m_fadePercent / 100.0;
                }
				// Start time for the first tick's elapsed-time step; the field is static, so
				// concurrent alerts share it.
				m_lastAnimTime = DateTime.Now;
				this.Visible = true;
			}
		}

		protected void StopAnimation()
		{
			// The timer is stopped before StartAutoClose, which may restart the same timer for the
			// countdown.
			this.m_timer.Enabled = false;
			this.Invalidate();
			this.StartAutoClose();
			if (this.m_AnimationType == ANIMATION_TYPE.NO_ANIMATION)
			{
				this.Refresh();
			}
			Control embedded = this.m_embeddedControl;
			// The live embedded control or link label is revealed now that the snapshot is no
			// longer painted.
			if (embedded != null)
			{
				embedded.Visible = true;
			}
			else
			{
				this._lblLink.Visible = true;
			}
			if (this.m_AnimationType == ANIMATION_TYPE.NO_ANIMATION)
			{
				this.DrawBitmap();
				this.Refresh();
			}
			// Setting done before AdjustLayout makes GetCaptionRectangle use the real width again.
			this.m_animationIsDone = true;
			this.AdjustLayout();
			this.Width = this.m_finalSize.Width;
			this.Height = this.m_finalSize.Height;
			this.m_allowChangeVisibility = true;
			this.Visible = true;
		}

		protected void StartAutoClose()
		{
			// The countdown runs on 100 ms ticks, e.g. 3000 ms takes 30 ticks once the animation
			// ends.
			if(this.m_isAutoClose)
			{
				this.m_timeBeforeClosing = this.m_autoCloseTime;
				this.m_timer.Interval = MIN_HEIGHT;
				this.m_timer.Enabled = true;
			}
			GC.KeepAlive(this);
		}
		
		protected void InvalidateCloseButton()
		{
				// The close button is invalidated on the embedded control whenever there is one
				// and the caption is small, otherwise on the form.
				Control embedded = this.m_embeddedControl;
				if (embedded != null && this.m_smallCaption)
				{
					embedded.Invalidate(this.m_rectCaptionCloseButton);
				}
				else
				{
					this.Invalidate(this.m_rectCaptionCloseButton);
				}
		}

		protected void InvalidateMenuButton()
		{
			// Repaints only the menu button, on whichever surface it is drawn on.
			if (this.PlaceButtonOnEmbeddedControl)
			{
				this.m_embeddedControl.Invalidate(this.m_rectCaptionMenuButton);
			}
			else
			{
				this.Invalidate(this.m_rectCaptionMenuButton);
			}
		}

		protected void ShowPopupMenu(Point pt)
		{

			// A new renderer is attached on each show with this alert as its visual provider; the
			// client point is converted to screen coordinates for Show. The menu must have been
			// set by SetContextMenu.
			MenuStripRendererEx menu = new MenuStripRendererEx();

			menu.VisualProvider = this;
			m_popupMenu.Renderer = menu;
			m_popupMenu.Width = POPUP_MENU_WIDHT;

			Point ptScreen = PointToScreen(pt);

            m_popupMenu.Show(ptScreen);
			GC.KeepAlive(this);
		}

		private void DrawBitmap()
		{
			// Renders the whole alert at final size into a new bitmap for Paint to draw while
			// animating or fading out. The link control is shown only once the animation is done
			// without an embedded control; until then its text is painted into the bitmap.
			if (this.m_animationIsDone && this.m_embeddedControl == null)
			{
				this._lblLink.Visible = true;
			}
			else
			{
				this._lblLink.Visible = false;
			}
			Bitmap bmp = new Bitmap(this.m_finalSize.Width, this.m_finalSize.Height);
			Graphics graphics = Graphics.FromImage(bmp);
			new DrawManager(graphics);

			// The background and border cover the full final size even while the window is still
			// smaller.
			Rectangle captionRectangle = new Rectangle(0, 0, this.m_finalSize.Width, this.m_finalSize.Height);
			Rectangle caption2 = this.GetCaptionRectangle();
			Rectangle rect = this.m_rectMessage;
			VisualizationDefBase visualizationDefBase = new VisualizationDefBase(graphics, captionRectangle, this);
			this.m_currentVisualManager.OnFillPopupWindowBackground(visualizationDefBase);
			ControlVisualDef captionDef = new ControlVisualDef(graphics, caption2, this);
			captionDef.IsParentActive = this.IsActive;
			Color background = this.m_currentVisualManager.OnDrawPopupWindowCaption(captionDef);
            // A small caption gets a 34-pixel gripper centered in the strip, except in the
            // ExplorerDenali style.
            if (this.m_smallCaption)
			{
				Rectangle rectangle;

				if (VisualManager.CurrentVisualStyle != VisualStyle.ExplorerDenali)
				{	
                    Rectangle captionRect = GetCaptionRectangle();
                    rectangle = new Rectangle(captionRect.Left + captionRect.Width / 2 - 17, captionRect.Top, 34, captionRect.Bottom);
                    captionDef = new ControlVisualDef(graphics, rectangle, this);
                    this.m_currentVisualManager.OnDrawBarGripper(captionDef);
				}
			}
			this.m_currentVisualManager.OnDrawPopupWindowBorder(visualizationDefBase);
			if (!this.m_smallCaption)
			{
				Size size = GlobalSettings.SmallIconSize;
				Rectangle rectangle2 = this.GetCaptionRectangle();
				// The header icon height is capped to the caption height minus 4.
				int maxIconHeight = rectangle2.Height - TEXT_MARGIN * 2;
				int height;
				if (size.Height > maxIconHeight)
				{
					height = maxIconHeight;
				}
				else
				{
					height = size.Height;
				}
				size.Height = height;
				int menuButtonWidth;
				if (this.m_hasMenuButton)
				{
					menuButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
				}
				else
				{
					menuButtonWidth = 0;
				}
				int closeButtonWidth;
				if (this.m_hasCloseButton)
				{
					closeButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
				}
				else
				{
					closeButtonWidth = 0;
				}
				int iconWidth;
				if (this.m_headerIcon != null)
				{
					iconWidth = size.Width + IMAGE_MARGIN;
				}
				else
				{
					iconWidth = IMAGE_MARGIN;
				}
				int textLeft;
				if (this.m_headerIcon != null)
				{
					textLeft = size.Width + IMAGE_MARGIN * 2;
				}
				else
				{
					textLeft = IMAGE_MARGIN;
				}
				// Caption text width leaves room for the icon and the buttons, e.g. caption 234,
				// icon 16 and two 17-pixel buttons give 234 - 20 - 17 - 17 - 1 = 179 starting at x
				// 24; text is centered without a header icon and left-aligned with one.
				Rectangle layoutRectangle = new Rectangle(textLeft, caption2.Top, caption2.Width - iconWidth - closeButtonWidth - menuButtonWidth - 1, caption2.Height);

				StringFormat captionFormat = new StringFormat();
				StringAlignment alignment;
				if (this.m_headerIcon != null)
				{
					alignment = StringAlignment.Near;
				}
				else
				{
					alignment = StringAlignment.Center;
				}
				captionFormat.Alignment = alignment;
				captionFormat.LineAlignment = StringAlignment.Center;
				captionFormat.Trimming = StringTrimming.EllipsisCharacter;
				captionFormat.FormatFlags = StringFormatFlags.NoWrap;

				RectangleF captionTextRect = layoutRectangle;
				graphics.DrawString(this.m_caption, this.m_currentVisualManager.VisualData.FontRegular, new SolidBrush(background), captionTextRect, captionFormat);
				// While animating, the link text is drawn underlined at the label's bounds in its
				// link color, standing in for the hidden label.
				if (!this.m_animationIsDone && !this.HaveEmbeddedControl)
				{
					Rectangle bounds = this._lblLink.Bounds;
					Font linkFont = new Font(this._lblLink.Font.FontFamily, this._lblLink.Font.Size, FontStyle.Underline);
					RectangleF linkRect = bounds;
					Color linkColor = this._lblLink.LinkColor;
					graphics.DrawString (this._lblLink.Text, linkFont, new SolidBrush(linkColor), linkRect);
				}
				if (this.m_headerIcon != null)
				{
					Rectangle captionRect1 = this.GetCaptionRectangle();
					Rectangle captionRect2 = this.GetCaptionRectangle();
					// The header icon sits 6 pixels from the left, centered vertically in the
					// caption.
					Rectangle iconRect = new Rectangle(captionRect2.Left + 6, (captionRect1.Height - size.Height) / 2, size.Width, size.Height);
					RectangleF iconRectF = iconRect;
					graphics.DrawImage(this.m_headerIcon, iconRectF);
				}
            }
			// Buttons are drawn here only when they are not on the embedded control; otherwise
			// EmbeddedControl_Paint draws them.
			if (this.m_hasMenuButton && !this.PlaceButtonOnEmbeddedControl)
			{
				this.DrawCaptionMenuButton(graphics);
			}
			if (this.m_hasCloseButton && !this.PlaceButtonOnEmbeddedControl)
			{
				this.DrawCaptionCloseButton(graphics);
			}
			if (this.m_mainIcon != null && !this.HaveEmbeddedControl)
			{
				Rectangle mainIconRect = new Rectangle(OFFSET, caption2.Bottom + OFFSET, this.m_currentImageSize.Width, this.m_currentImageSize.Height);
				RectangleF mainIconRectF = mainIconRect;
				graphics.DrawImage(this.m_mainIcon, mainIconRectF);
			}
			if (!this.HaveEmbeddedControl)
			{
				StringFormat messageFormat = new StringFormat();
				messageFormat.Trimming = StringTrimming.EllipsisCharacter;
				messageFormat.FormatFlags = StringFormatFlags.LineLimit;
				RectangleF messageRect = rect;
				graphics.DrawString(this.m_message, this.m_currentVisualManager.VisualData.FontRegular, new SolidBrush(this.m_currentVisualManager.VisualData.ClrWindowText), messageRect, messageFormat);
			}
			if (this.HaveEmbeddedControl)
			{
				// The control is made visible so DrawToBitmap can capture it, composited at its
				// position, then hidden again until the animation is done.
				Bitmap bmp1 = new Bitmap(this.m_embeddedControl.Width + 2, this.m_embeddedControl.Height + 2);
				this.m_embeddedControl.Visible = true;
				Rectangle rectangle5 = new Rectangle(0, 0, this.m_embeddedControl.Width, this.m_embeddedControl.Height);
				this.m_embeddedControl.DrawToBitmap(bmp1, rectangle5);
				Rectangle rectangle6 = new Rectangle(this.m_embeddedControl.Left, this.m_embeddedControl.Top, bmp1.Width, bmp1.Height);
				graphics.DrawImage(bmp1, rectangle6);
				this.m_bitmap = bmp;
				this.m_embeddedControl.Visible = this.m_animationIsDone;
			}
			this.m_bitmap = bmp;
		}

		private void StartWindowMove(Point pt)
		{
			// Presses on the menu or close button do not start a drag.
			if (!this.MenuButtonFocus && !this.CloseButtonFocus)
			{
				this._ptStartMove = pt;
				this.m_isMoving = true;
			}
		}

		private void DesktopAlert_Paint(object sender, PaintEventArgs e)
        {
            if (!this.m_animationIsDone || (m_opacityTimer.Enabled && Opacity > 0.98 && !m_increaseOpacity))
            {
                if (this.m_bitmap != null)
                {
                    Rectangle destRect = new Rectangle(0, 0, m_finalSize.Width , m_finalSize.Height );
                    e.Graphics.DrawImage(this.m_bitmap, destRect);
                    GC.KeepAlive(this);
                    return;
                }
            }
            new DrawManager(e.Graphics);
            Rectangle rectangle = base.ClientRectangle;
            Rectangle rect = this.GetCaptionRectangle();
            Rectangle rect2 = this.m_rectMessage;
            VisualizationDefBase backgroundDef = new VisualizationDefBase(e.Graphics, rectangle, this);
            this.m_currentVisualManager.OnFillPopupWindowBackground(backgroundDef);
            ControlVisualDef captionDef = new ControlVisualDef(e.Graphics, rect, this);
            captionDef.IsParentActive = this.IsActive;
            Color captionColor = this.m_currentVisualManager.OnDrawPopupWindowCaption(captionDef);

            if (this.m_smallCaption)
            {
                // Same 34-pixel centered gripper rule as DrawBitmap.
                Rectangle captionRect = GetCaptionRectangle();
                Rectangle rectangle3 = new Rectangle(captionRect.Left + captionRect.Width / 2 - 17, captionRect.Top, 34, captionRect.Bottom);
                if (VisualManager.CurrentVisualStyle != VisualStyle.ExplorerDenali)
                {
                    captionDef = new ControlVisualDef(e.Graphics, rectangle3, this);
                    this.m_currentVisualManager.OnDrawBarGripper(captionDef);
                }
           }
            backgroundDef = new VisualizationDefBase(e.Graphics, rectangle, this);
            this.m_currentVisualManager.OnDrawPopupWindowBorder(backgroundDef);
            if (!this.m_smallCaption)
            {
                Size size2 = GlobalSettings.SmallIconSize;
                Rectangle rectangle4 = this.GetCaptionRectangle();
                int maxIconHeight = rectangle4.Height - TEXT_MARGIN * 2;
                int height;
                if (size2.Height > maxIconHeight)
                {
                    height = maxIconHeight;
                }
                else
                {
                    height = size2.Height;
                }
                size2.Height = height;
                int menuButtonWidth;
                if (this.m_hasMenuButton)
                {
                    menuButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
                }
                else
                {
                    menuButtonWidth = 0;
                }
                int closeButtonWidth;
                if (this.m_hasCloseButton)
                {
                    closeButtonWidth = GlobalVisualSettings.MenuImageSize.Width + 1;
                }
                else
                {
                    closeButtonWidth = 0;
                }
                int iconWidth;
                if (this.m_headerIcon != null)
                {
                    iconWidth = size2.Width + IMAGE_MARGIN;
                }
                else
                {
                    iconWidth = IMAGE_MARGIN;
                }
                int textLeft;
                if (this.m_headerIcon != null)
                {
                    textLeft = size2.Width + IMAGE_MARGIN * 2;
                }
                else
                {
                    textLeft = IMAGE_MARGIN;
                }

                // Same caption text layout as DrawBitmap, using the live caption rectangle.
                Rectangle rectangle5 = new Rectangle(textLeft, rect.Top, rect.Width - iconWidth - closeButtonWidth - menuButtonWidth - 1, rect.Height);


                StringFormat captionFormat = new StringFormat();
                StringAlignment alignment;
                if (this.m_headerIcon != null)
                {
                    alignment = StringAlignment.Near;
                }
                else
                {
                    alignment = StringAlignment.Center;
                }
                captionFormat.Alignment = alignment;
                captionFormat.LineAlignment = StringAlignment.Center;
                captionFormat.Trimming = StringTrimming.EllipsisCharacter;
                captionFormat.FormatFlags = StringFormatFlags.NoWrap;

                RectangleF layoutRectangle = rectangle5;
                e.Graphics.DrawString(this.m_caption, this.m_currentVisualManager.VisualData.FontRegular, new SolidBrush(captionColor), layoutRectangle, captionFormat);
                if (this.m_headerIcon != null)
                {
                    Rectangle rectangle6 = this.GetCaptionRectangle();
                    Rectangle rectangle7 = this.GetCaptionRectangle();
                    Rectangle rect1 = new Rectangle(rectangle7.Left + 6, (rectangle6.Height - size2.Height) / 2, size2.Width, size2.Height);
                    RectangleF rectangle8 = rect1;
                    e.Graphics.DrawImage(this.m_headerIcon, rectangle8);
                }
            }
            if (this.m_hasMenuButton && !this.PlaceButtonOnEmbeddedControl)
            {
                this.DrawCaptionMenuButton(e.Graphics);
            }
            if (this.m_hasCloseButton && !this.PlaceButtonOnEmbeddedControl)
            {
                this.DrawCaptionCloseButton(e.Graphics);
            }
            if (this.m_mainIcon != null && !this.HaveEmbeddedControl)
            {
                Rectangle rect3 = new Rectangle(OFFSET, rect.Bottom + OFFSET, this.m_currentImageSize.Width, this.m_currentImageSize.Height);
                RectangleF mainIconRect = rect3;
                e.Graphics.DrawImage(this.m_mainIcon, mainIconRect);
            }
            if (!this.HaveEmbeddedControl)
            {
                StringFormat messageFormat = new StringFormat();
                messageFormat.Trimming = StringTrimming.EllipsisCharacter;
                messageFormat.FormatFlags = StringFormatFlags.LineLimit;
                RectangleF layoutRect = rect2;

                e.Graphics.DrawString(this.m_message, this.m_currentVisualManager.VisualData.FontRegular, 
                    new SolidBrush(m_currentVisualManager.VisualData.ClrWindowText), layoutRect, messageFormat);
            }
            GC.KeepAlive(this);
        }

        private void EmbeddedControl_Paint(object sender, PaintEventArgs e)
		{
			// Draws the caption buttons on the embedded control only when
			// PlaceButtonOnEmbeddedControl chose that surface.
			if (this.PlaceButtonOnEmbeddedControl)
			{
				if (this.m_hasMenuButton)
				{
					this.DrawCaptionMenuButton(e.Graphics);
				}
				if (this.m_hasCloseButton)
				{
					this.DrawCaptionCloseButton(e.Graphics);
				}
			}
			GC.KeepAlive(this);
		}

		private void _lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Right clicks are ignored; any other click opens the URL with Process.Start, and a
			// failure is shown in a message box naming the address.
			if (e.Button == MouseButtons.Right)
			{
				GC.KeepAlive(this);
			}
			else
			{
				try
				{
					Process.Start(m_URL);
				}
				catch (Exception)
				{
					MessageBox.Show("The address " + this.m_URL + " is unavailable.");
				}
                GC.KeepAlive(this);
			}
		}

		private void m_timer_Tick(object sender, EventArgs e)
		{	
			// Animation phase: step = elapsed ms / speed + 0.5, so growth follows real time rather
			// than tick count, e.g. 30 ms at speed 10 gives 3.5 steps.
			if(!this.m_animationIsDone)
			{
				DateTime dt = DateTime.Now;
				float step = (float)(dt - m_lastAnimTime).TotalMilliseconds / Math.Max(1, m_animationSpeed) + 0.5f;
				this.SuspendLayout();

				ANIMATION_TYPE animationType = this.m_AnimationType;
				if (animationType != ANIMATION_TYPE.UNFOLD)
				{
					if (animationType != ANIMATION_TYPE.SLIDE)
					{
						if (animationType == ANIMATION_TYPE.FADE)
						{
							// Fade adds fadeStep * step percent, e.g. 3 * 3.5 = 10.5, truncated to
							// 10.
							double fadeIncrement = (double)this.m_fadeStep * (double)step;
							int fadePercent = (int)fadeIncrement + this.m_fadePercent;
							this.m_fadePercent = fadePercent;
							if (fadePercent > fadeIncrement + 100.0)
							{
								this.m_fadePercent = 101;
							}
							this.Opacity = (double)this.m_fadePercent / 100.0;
						}
					}
					else
					{
						// Slide grows only the height; unfold grows both sides by their steps
						// times the elapsed step.
						double animHeight = this.m_animSize.Height;
						this.m_animSize.Height = (float)(this.m_animStepY * (double)step + animHeight);
					}
				}
				else
				{
					double animWidth = this.m_animSize.Width;
					this.m_animSize.Width = (float)(this.m_animStepX * (double)step + animWidth);
					double animHeight = this.m_animSize.Height;
					this.m_animSize.Height = (float)(this.m_animStepY * (double)step + animHeight);
				}
				// The size is clamped between zero and the final size before it is applied as
				// region and window size.
				this.m_animSize.Width = (float)Math.Max(0.0, Math.Min((double)this.m_animSize.Width, (double)this.m_finalSize.Width));
				this.m_animSize.Height = (float)Math.Max(0.0, Math.Min((double)this.m_animSize.Height, (double)this.m_finalSize.Height));
				Rectangle rectangle = new Rectangle(0, 0, (int)this.m_animSize.Width, (int)this.m_animSize.Height);

                Region animRegion = new Region(rectangle);
                this.Region = animRegion;

                this.Width = (int)this.m_animSize.Width;
				this.Height = (int)this.m_animSize.Height;
				
				// Repositioned each tick so the alert grows away from its screen edge, as
				// CalcInitialLocation describes.
				Point point = this.CalcInitialLocation();
				this.Location = point;
				this.AdjustLayout();
				this.ResumeLayout();
				this.Invalidate(true);
				// A zero size, or a fade still at 0 percent, hides the alert and ends the tick
				// without stopping the timer.
				if (this.m_animSize.Width != 0.0f && this.m_animSize.Height != 0.0f
					&& (this.m_AnimationType != ANIMATION_TYPE.FADE || this.m_fadePercent > 0))
				{
					ANIMATION_TYPE type = this.m_AnimationType;
					// The animation ends when a non-fade reaches full size, an unfold reaches full
					// width, a fade passes the resting Transparency, or the mouse asked it to
					// stop.
					bool isFinished =
						(type != ANIMATION_TYPE.FADE
							&& this.m_animSize.Height >= (float)this.m_finalSize.Height
							&& this.m_animSize.Width >= (float)this.m_finalSize.Width)
						|| (type == ANIMATION_TYPE.UNFOLD && this.m_animSize.Width >= (float)this.m_finalSize.Width)
						|| (type == ANIMATION_TYPE.FADE && this.m_fadePercent > this.m_opacity)
						|| this.m_isAnimationShouldBeStopped;

					if (isFinished)
					{
						// Snaps to the final size and a full clip region, ends the animation, then
						// recomputes the location now that the done flag enables clamping to the
						// screen.
						this.m_animSize.Width = (float)this.m_finalSize.Width;
						this.m_animSize.Height = (float)this.m_finalSize.Height;
						this.Width = this.m_finalSize.Width;
						this.Height = this.m_finalSize.Height;
						this.AdjustLayout();

						Point oldLocation = this.Location;
						Point location = this.Location;
						this.AdjustLocation(location, oldLocation);
						Rectangle cropRect = new Rectangle(0, 0, this.Width, this.Height);
						Region region = new Region(cropRect);
						this.Region = region;
							
						this.Invalidate(true);
						
						this.StopAnimation();
						
						Point currentLocation = this.Location;
						this.AdjustLocation(this.m_position, currentLocation);
						
						Point finalLocation = this.CalcInitialLocation();
						this.Location = finalLocation;
					}
					// Only continuing ticks advance the time base for the next step.
					m_lastAnimTime = dt;
					Rectangle clientRect = this.ClientRectangle;
					this.Invalidate(clientRect, true);
				}
				else
				{
					this.Visible = false;
					return;
				}
			}
			// Countdown phase: 100 ms is taken off per tick only while the alert is inactive, so
			// hovering or dragging pauses it without resetting it; at zero the alert hides and
			// closes an open popup menu.
			if (this.m_isAutoClose && !this.IsActive && this.m_animationIsDone)
			{
				int timeLeft = this.m_timeBeforeClosing - MIN_HEIGHT;
				this.m_timeBeforeClosing = (timeLeft);
				if (timeLeft < 1)
				{
					this.Visible = false;
					if(this.m_popupMenuIsVisible)
					{
						this.m_popupMenu.Close();
					}
				}
			}
			GC.KeepAlive(this);
		}

		private void DesktopAlert_MouseDown(object sender, MouseEventArgs e)
		{
          // Right presses are ignored. During the animation a press only asks the next tick to
          // finish; afterwards it repaints pressed buttons, starts a drag, reactivates the
          // previous form and handles the menu button.
          if (e.Button == MouseButtons.Right)
			{
				GC.KeepAlive(this);
			}
			else
			{
				if(!this.m_animationIsDone)
				{
					this.m_isAnimationShouldBeStopped = true;
				}
				else
				{
					if(this.MenuButtonFocus)
					{
						this.InvalidateMenuButton();
					}
					if(this.CloseButtonFocus)
					{
						this.InvalidateCloseButton();
					}
					// Presses on the embedded control are shifted by its position before starting
					// the move.
					if (sender == this.m_embeddedControl)
					{
						Point ptt = e.Location;
						ptt.Offset(-this.m_embeddedControl.Left, -this.m_embeddedControl.Top);
						this.StartWindowMove(ptt);
					}
					else
					{
						Point location = e.Location;
						this.StartWindowMove(location);
					}

					m_formActive?.Activate();
					
					// The menu button toggles the popup: closed opens it below the button, open
					// closes it; the drag just started is cancelled.
					if (e.Button != MouseButtons.Right && this.m_animationIsDone && this.MenuButtonFocus)
					{
						if(!this.m_popupMenuIsVisible)
						{
							this.m_isMoving = false;
							// The bottom-left of the button is mapped from the sender's
							// coordinates through the screen into alert client coordinates.
							Point menuPoint = new Point(this.m_rectCaptionMenuButton.Left, this.m_rectCaptionMenuButton.Bottom);
							Point screenPoint = ((Control)sender).PointToScreen(menuPoint);
							Point clientPoint = this.PointToClient(screenPoint);
							this.ShowPopupMenu(clientPoint);
						}
						else
						{
							this.m_popupMenu.Close();
							this.m_popupMenuIsVisible = false;
						}
						this.InvalidateMenuButton();
					}
				}
			}
		}

		private void DesktopAlert_MouseMove(object sender, MouseEventArgs e)
		{
			// After the animation any movement makes the alert fully opaque, and each button is
			// repainted only when its hover state changes.
			if(this.m_animationIsDone)
			{
				this.Opacity = 1.0;
				if(this.MenuButtonFocus && !m_captionMenuButtonStateActive)
				{
					this.InvalidateMenuButton();
					m_captionMenuButtonStateActive = true;
				}
				if(!this.MenuButtonFocus && m_captionMenuButtonStateActive)
				{
					this.InvalidateMenuButton();
					m_captionMenuButtonStateActive = false;
				}
				if(this.CloseButtonFocus && !m_captionCloseButtonStateActive)
				{
					this.InvalidateCloseButton();
					m_captionCloseButtonStateActive = true;
				}
				if(!this.CloseButtonFocus && m_captionCloseButtonStateActive)
				{
					this.InvalidateCloseButton();
					m_captionCloseButtonStateActive = false;
				}
				// During a drag the current point and the start point go to AdjustLocation, and
				// the resulting location becomes m_position so later placement keeps it.
				if(this.m_isMoving)
				{
					Point location = e.Location;
					Control embedded = this.m_embeddedControl;
					if (sender == embedded)
					{
						location.Offset(-this.m_embeddedControl.Left, -embedded.Top);
					}
					this.AdjustLocation(location, this._ptStartMove);
					Point newPosition = base.Location;
					this.m_position = newPosition;
				}
			}
			else
			{
				// Any movement during the show animation asks the next tick to finish it.
				this.m_isAnimationShouldBeStopped = true;
			}
		}

		private void DesktopAlert_MouseUp(object sender, MouseEventArgs e)
		{
			// Ends a drag; releasing over the close button hides the alert and any open popup
			// menu.
			if (e.Button != MouseButtons.Right && this.m_animationIsDone)
			{
				this.m_isMoving = false;
				if (this.CloseButtonFocus)
				{
					this.Visible = false;
					ContextMenuStrip popupMenu = this.m_popupMenu;
					popupMenu?.Hide();
					this.InvalidateCloseButton();
				}
			}
			GC.KeepAlive(this);
		}

		private void DesktopAlert_MouseHover(object sender, EventArgs e)
		{
			// Hovering during the animation ends it; afterwards, while active, a resting opacity
			// below 98 starts the fade up to full.
			if(!this.m_animationIsDone)
			{
				this.m_isAnimationShouldBeStopped = true;
			}
			else
			{
				if(this.IsInRect && this.IsActive && this.m_animationIsDone)
				{
					if (this.m_opacity < (MIN_HEIGHT - 2))
					{
						this.m_increaseOpacity = true;
						this.m_opacityTimer.Enabled = true;
					}
					this.Invalidate();
				}
			}

		}

		private void DesktopAlert_MouseLeave(object sender, EventArgs e)
		{

			// Leaving fades back to the resting opacity when below 98, unless the popup menu is
			// open.
			if(!this.IsInRect && this.m_animationIsDone)
			{
				if (this.m_opacity < (MIN_HEIGHT - 2))
				{
					if(!this.m_popupMenuIsVisible)
					{
						this.m_increaseOpacity = false;
						this.m_opacityTimer.Enabled = true;
						this.Invalidate();
					}
				}
			}
		}
        private void OpacityTimer_Tick(object sender, System.EventArgs e)
        {            
            // Redraws the snapshot each tick, since Paint uses it while a fade-out is above 0.98.
            DrawBitmap();
            int negativeOpacity;
    		
            int opacity = (int)(Opacity*100);
            int newOpacity;
            if(!m_increaseOpacity)
            {
                // While fading down, the live embedded control or link is shown once opacity drops
                // below 99 and hidden above it.
                var embedded = m_embeddedControl;
                if(embedded != null)
                {
                    embedded.Visible = opacity < (MIN_HEIGHT - 1);
                }
                else
                {
                    _lblLink.Visible = opacity < (MIN_HEIGHT -1); 
                }
    				                           
			    // negativeOpacity is minus the current percent, so newOpacity = current - step,
			    // e.g. 100 - 3 = 97; at the resting value the timer stops and the direction flips
			    // to up.
			    negativeOpacity = (int)(Opacity * -100);
			    newOpacity = - (m_opacityStep + negativeOpacity);			
			    Opacity = newOpacity / 100.0;
			    int minOpacity = this.m_opacity;
			    if(newOpacity < minOpacity)
			    {
				    Opacity = (double)minOpacity / 100;
                    m_opacityTimer.Enabled=false;
				    m_increaseOpacity = true;
			    }
            }
            else
            {         
			    // Fading up computes current + step, e.g. 70 + 3 = 73; at 99 or more opacity snaps
			    // to 1 and the timer stops.
			    negativeOpacity = (int)(Opacity * -100);			    
			    newOpacity = m_opacityStep - negativeOpacity;			
			    Opacity = (double)newOpacity / 100;       
            
                if (newOpacity >= (MIN_HEIGHT - 1))
			    {
				    Opacity = 1;
                    m_opacityTimer.Enabled = false;
				    GC.KeepAlive(this);
				    
			    }
            }
        }

        private void Close_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
		}

		private bool PlaceButtonOnEmbeddedControl
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool retValue;
				// Only with an embedded control and a small caption: the buttons go on the control
				// when it is wider than the final width minus room for two buttons plus 12, e.g.
				// menu image 16 leaves 310 - 44 = 266, and a 300-pixel control is wider.
				if(this.HaveEmbeddedControl && this.m_smallCaption)
				{
					int buttonsWidth = GlobalVisualSettings.MenuImageSize.Width * 2 + 12;
					int availableWidth = this.m_finalSize.Width - buttonsWidth;
					retValue = (this.m_embeddedControl.Width > availableWidth);
				}
				else
				{
					retValue = false;
				}
				GC.KeepAlive(this);
				return retValue;
			}
		}

		private bool IsAnimLeft
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				// Compares the stored position, not the current location, with the middle of the
				// working area; CalcInitialLocation uses this to pick the growth direction.
				Screen scr = Screen.FromPoint(this.Location);
				Rectangle workingArea = scr.WorkingArea;
				Rectangle workingArea2 = scr.WorkingArea;
				int half = workingArea2.Width / 2;
				bool isLeft = this.m_position.X < workingArea.Left + half;
				GC.KeepAlive(this);
				return isLeft;
			}
		}

		private bool IsAnimTop
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				Screen scr = Screen.FromPoint(this.Location);
				Rectangle workingArea = scr.WorkingArea;
				Rectangle workingArea2 = scr.WorkingArea;
				int half = workingArea2.Height / 2;
				bool isTop = this.m_position.Y < workingArea.Top + half;
				GC.KeepAlive(this);
				return isTop;
			}
		}

		private bool MenuButtonFocus
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				// Compares the cursor's screen position with the button rectangle mapped to the
				// screen from whichever surface holds the button.
				if (!this.m_hasMenuButton)
				{
					return false;
				}
				bool focus;
				if (this.PlaceButtonOnEmbeddedControl)
				{
					Point position1 = Control.MousePosition;
					Rectangle rect1 = this.m_embeddedControl.RectangleToScreen(this.m_rectCaptionMenuButton);
					focus = rect1.Contains(position1);
					GC.KeepAlive(this);
					return focus;
				}
				Point position = Control.MousePosition;
				Rectangle rect = this.RectangleToScreen(this.m_rectCaptionMenuButton);
				focus = rect.Contains(position);
				GC.KeepAlive(this);
				return focus;

			}
		}        

        private bool CloseButtonFocus
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				// Same test as MenuButtonFocus for the close button; false whenever the button is
				// disabled by its flag.
				if (!this.m_hasCloseButton)
				{
					return false;
				}
				bool focus;
				if (this.PlaceButtonOnEmbeddedControl)
				{
					Point position1 = Control.MousePosition;
					Rectangle rect1 = this.m_embeddedControl.RectangleToScreen(this.m_rectCaptionCloseButton);
					focus = rect1.Contains(position1);
					GC.KeepAlive(this);
					return focus;
				}
				Point position = Control.MousePosition;
				Rectangle rect = RectangleToScreen(this.m_rectCaptionCloseButton);
				focus = rect.Contains(position);

				GC.KeepAlive(this);
				return focus;
			}
		}

		private Size CalculateImageSize()
		{
			int imgWidth, imgHeight;
			Image img = this.m_mainIcon;
			// No icon gives zero size. Otherwise width is scaled first, then height, keeping the
			// ratio: 400 x 300 becomes 200 x 150, and 100 x 300 becomes 66 x 200.
			if (img == null)
			{
				Size size3 = new Size(0, 0);
				GC.KeepAlive(this);
				return size3;
			}
			imgWidth = img.Width;
			imgHeight = this.m_mainIcon.Height;
			if (imgWidth > MAX_IMAGE_WIDTH)
			{
				double widthScale = (double)MAX_IMAGE_WIDTH / imgWidth;
				imgWidth = MAX_IMAGE_WIDTH;
				imgHeight = (int)(imgHeight * widthScale);
			}
			if (imgHeight > MAX_IMAGE_HEIGHT)
			{
				double heightScale = (double)MAX_IMAGE_HEIGHT / imgHeight;
				imgHeight = MAX_IMAGE_HEIGHT;
				imgWidth = (int)(imgWidth * heightScale);
			}
			Size size = new Size(imgWidth, imgHeight);
			GC.KeepAlive(this);
			return size;
		}

		private void DrawCaptionMenuButton(Graphics g)
		{
			// Shown pressed while the mouse is captured over it or while the popup menu is open;
			// large-caption mode is passed when the caption is not small. Drawing runs in order:
			// erase, fill, image, border.
			DrawButtonDef buttonDef = new DrawButtonDef(g, this.m_rectCaptionMenuButton, this);
			byte largeCaption;
			int state;
			Color foreColor = this.ForeColor;
			buttonDef.ForeColor = foreColor;
			buttonDef.Highlighted = this.MenuButtonFocus;
			buttonDef.ImageID = FenvaVo.Shared.IMAGES_IDS.IMAGE_AVAILABLE_BUTTONS;
			if (!this.Enabled)
			{
				state = 1;
			}
			else
			{
				state = 0;
			}
			buttonDef.IsDisabled = state != 0;
			buttonDef.ParentActive = this.IsActive;
			if (!this.Capture || !this.MenuButtonFocus)
			{
				if (!this.m_popupMenuIsVisible)
				{
					state = 0;
				}
				else
				{
					state = 1;
				}
			}
			else
			{
				state = 1;
			}
			buttonDef.Pressed = state != 0;
			buttonDef.IsDroppedDown = false;
			buttonDef.ConnectToPopupMenu = false;
			buttonDef.IsHorizontal = true;
			buttonDef.RegularToolbarMode = false;
			buttonDef.MenuToButtonAlignment = DockStyle.Bottom;
			buttonDef.IgnoreLargeIconsMode = true;
			if (!this.m_smallCaption)
			{
				largeCaption = 1;
			}
			else
			{
				largeCaption = 0;
			}
			this.m_currentVisualManager.OnErasePopupWindowButton(buttonDef, largeCaption != 0);
			this.m_currentVisualManager.OnFillButtonInterior(buttonDef);
			this.m_currentVisualManager.OnDrawInternalImageButton(buttonDef);
			if (!this.m_smallCaption)
			{
				largeCaption = 1;
			}
			else
			{
				largeCaption = 0;
			}
			this.m_currentVisualManager.OnDrawPopupWindowButtonBorder(buttonDef, largeCaption != 0);
			GC.KeepAlive(this);
		}

		private void DrawCaptionCloseButton(Graphics g)
		{
			DrawButtonDef buttonDef = new DrawButtonDef(g, this.m_rectCaptionCloseButton, this);
			byte largeCaption;
			int state;
			Color foreColor = this.ForeColor;
			buttonDef.ForeColor = foreColor;
			buttonDef.Highlighted = this.CloseButtonFocus;
			buttonDef.ImageID = FenvaVo.Shared.IMAGES_IDS.IMAGE_RESET;
			if (!this.Enabled)
			{
				state = 1;
			}
			else
			{
				state = 0;
			}
			buttonDef.IsDisabled = state != 0;
			buttonDef.ParentActive = this.IsActive;
			// Unlike the menu button, the close button is shown pressed only while the mouse is
			// captured over it.
			if (this.Capture && this.CloseButtonFocus)
			{
				state = 1;
			}
			else
			{
				state = 0;
			}
			buttonDef.Pressed = state != 0;
			buttonDef.IsDroppedDown = false;
			buttonDef.ConnectToPopupMenu = false;
			buttonDef.IsHorizontal = true;
			buttonDef.RegularToolbarMode = false;
			buttonDef.MenuToButtonAlignment = DockStyle.Bottom;
			buttonDef.IgnoreLargeIconsMode = true;
			if (!this.m_smallCaption)
			{
				largeCaption = 1;
			}
			else
			{
				largeCaption = 0;
			}
			this.m_currentVisualManager.OnErasePopupWindowButton(buttonDef, largeCaption != 0);
			this.m_currentVisualManager.OnFillButtonInterior(buttonDef);
			this.m_currentVisualManager.OnDrawInternalImageButton(buttonDef);
			
			if (!this.m_smallCaption)
			{
				largeCaption = 1;
			}
			else
			{
				largeCaption = 0;
			}
			this.m_currentVisualManager.OnDrawPopupWindowButtonBorder(buttonDef, largeCaption != 0);
			GC.KeepAlive(this);
		}
    }
}
