/*
 * Implements a Windows Forms page that draws a vertical list of collapsible task groups, each with
 * a caption and task items, or hosts a single embedded control that fills the page instead. Layout
 * settings are resolved in a fixed order: the page's own custom values, then a parent
 * TasksPaneControl that uses custom margins, then defaults from a VisualManager. AdjustLayout
 * assigns each group pixel rectangles for its caption and tasks, while scrolling is counted in
 * whole rows of m_nRowHeight. AdjustScroll then sizes either the scroll bar or the top and bottom
 * scroll buttons from that layout. The mouse handlers hit-test against the rectangles from the
 * last layout to highlight items, toggle groups, start a timer-driven collapse animation and fire
 * task commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.TasksPane
{
	/// <summary>
	/// Represents a Tasks Pane object
	/// </summary>
	[Designer(typeof (TasksPanePageDesigner))]
	[Description("Provides FenvaVo TasksPanePage and other user interface elements")]
	[ToolboxItem(true)]
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[ToolboxBitmap(typeof(TasksPanePage))]
	[DesignTimeVisible(true)]
	public class TasksPanePage : CommandPanel
	{
		private License m_license;
		private TasksGroupsItemsCollection m_Items;
		private Control m_control;
		private VScrollBar m_vScrollBar;
		TasksPaneScrollButton m_scrollButtonUp;
		TasksPaneScrollButton m_scrollButtonDown;
		/// <summary>
		/// Own values for settings that a TasksPaneControl parent overrides; while the page is so
		/// parented, the getters read the parent first and the setters ignore or skip these fields.
		/// </summary>
		private VisualStyle m_visualStyle;
		private bool m_useGlobalVisualManager;
		private bool m_bCanCollapse;
		private bool m_bUseAnimation;
		/// <summary>
		/// Reset to 0 by every non-embedded AdjustLayout call, and added to the animation height
		/// when OnTimerAnimate works out its step size.
		/// </summary>
		private int m_nAnimGroupExtraHeight;
		/// <summary>
		/// Scroll position counted in rows, not pixels; AdjustLayout multiplies it by m_nRowHeight
		/// to shift content upward. The total and page fields below are also in rows.
		/// </summary>
		private int m_nVertScrollOffset;	
		private int m_nVertScrollTotal;
		private int m_nVertScrollPage;
		/// <summary>
		/// Natural width of the scroll bar, saved in Init before the bar is shrunk to zero;
		/// AdjustScroll restores this width when content overflows in scroll bar mode.
		/// </summary>
		private int m_nVScrolWidth;		
		/// <summary>
		/// Height of one scroll row in pixels. It is 0 until the first full layout, and while it is
		/// 0 AdjustScroll resets all scroll state and OnTimerAnimate stops the animation.
		/// </summary>
		private int m_nRowHeight;		
		/// <summary>
		/// A value of -1 here and in the margin, caption, task offset and group vertical offset
		/// fields below means no custom value is stored yet; the CustomMargins setter fills these
		/// fields when custom margins are turned on.
		/// </summary>
		private int m_nHorzMargin;
		private int m_nVertMargin;
		private int m_nGroupCaptionHeight;
		private int m_nGroupCaptionVertOffset;
		private int m_nGroupCaptionHorzOffset;
		private int m_nTasksHorzOffset;
		private int m_nTasksIconHorzOffset;
		private int m_nTasksIconVertOffset;
		private bool m_bUseScrollButtons;
		private int m_nGroupVertOffset;
		private int m_nGroupIconHorzOffset;
		private bool m_bWrapTasksLabels;
		private bool m_bWrapTasks;
		/// <summary>
		/// Set to 0 in Init and by EndScroll.
		/// </summary>
		private int m_nScrollMode;
		private int m_nScrollTimerDuration;
		private bool m_useCustomMargins;
		/// <summary>
		/// Defaults to 16x16; one scroll row is never shorter than this height.
		/// </summary>
		private Size m_sizeImages;
		private Timer m_tmScroll;
		private Timer m_tmAnim;
		private int m_nAnimTimerDuration;
		private int m_nLastAnimTime;
		/// <summary>
		/// Height of the animated group's task area that is currently revealed. OnTimerAnimate
		/// grows or shrinks it each tick, and AdjustLayout keeps a collapsed animated group's tasks
		/// laid out only while this height is positive.
		/// </summary>
		private Size m_sizeAnimation;
		/// <summary>
		/// Group currently being animated; null when no animation is running.
		/// </summary>
		private TasksGroup m_tasknGroupAnim;
		/// <summary>
		/// The hot group and hot task are the ones found under the pointer on the last mouse move;
		/// the clicked pair below is what lay under the pointer at the last left press. OnMouseUp
		/// compares the two pairs.
		/// </summary>
		private TasksGroup m_hotGroup;
		private TaskItem m_hotTask;
		private TasksGroup m_clickedGroup;
		private TaskItem m_clickedTask;
		private Size m_sizeTasksGroupBorders;
		/// <summary>
		/// Menu item whose Text is kept equal to the page Text by OnTextChanged.
		/// </summary>
		private ToolStripMenuItem m_menuItem;


		/// <summary>
		/// Runs Init and then installs a fresh groups collection. If either step throws, the
		/// finally block disposes the base control, releasing the child controls Init has already
		/// added, before the exception propagates.
		/// </summary>
		public TasksPanePage()
		{
			bool bSuccess = false;

			try
			{
				Init();
				
				this.m_Items = new TasksGroupsItemsCollection(this);
								
				bSuccess = true;
			}
			finally
			{
				// bSuccess is still false only when an exception has left the try block.
				if (!bSuccess)
				{
					base.Dispose(true);
				}
			}
		}
				
		/// <summary>
		/// Initialize menu data and dock panel properties.
		/// </summary>
		public void Init()
		{
			// LicenseManager.Validate throws a LicenseException when no valid license is granted
			// for TasksPaneControl, so construction stops here in that case.
			this.m_license = System.ComponentModel.LicenseManager.Validate(typeof(TasksPaneControl),this);
			this.Text = "New TaskPage";
			this.m_control = null;
			
			this.m_Items = new TasksGroupsItemsCollection(this);	
			this.m_Items.CollectionChanged += new CollectionChangedHandler(OnItemCollectionChanged);
			this.m_useGlobalVisualManager = false;
			this.m_visualStyle = VisualStyle.Default;
			
			this.m_sizeImages = new Size(16,16);
			this.m_sizeTasksGroupBorders = new Size(1, 1);
			this.m_bCanCollapse	= true;
			this.m_bUseAnimation = false;
			// A row height of 0 makes AdjustScroll reset all scroll state until the first full
			// layout measures the text.
			this.m_nRowHeight = 0;
			this.m_nHorzMargin = -1;
			this.m_nVertMargin = -1;
			this.m_nGroupCaptionHeight = -1;
			this.m_nGroupCaptionVertOffset = -1;
			this.m_nGroupCaptionHorzOffset = -1;
			this.m_nTasksHorzOffset = -1;
			this.m_nTasksIconHorzOffset = -1;
			this.m_nTasksIconVertOffset = -1;
			this.m_nGroupVertOffset = -1;
			this.m_bWrapTasksLabels = false;
			this.m_bWrapTasks = false;
			this.m_hotGroup = null;
			this.m_hotTask = null;
			this.m_nVertScrollOffset = 0;
			this.m_nVertScrollTotal = 0;
			this.m_nVertScrollPage = 0;
			this.m_nVScrolWidth = 0;							
			this.m_nGroupIconHorzOffset = 1;
			this.m_bUseScrollButtons = false;

			// create scroll bar
			this.m_vScrollBar = new VScrollBar();
			this.Controls.Add(this.m_vScrollBar);
			this.m_vScrollBar.Dock	= DockStyle.Right;
			this.m_vScrollBar.Visible = true;
			this.m_vScrollBar.Scroll += new ScrollEventHandler(OnVScroll);
			// Saves the bar's natural width, then collapses the bar to zero width so it stays
			// docked but takes no space until AdjustScroll finds overflowing content.
			this.m_nVScrolWidth	= this.m_vScrollBar.Width;
			this.m_vScrollBar.Width = 0;

			// The up button is docked at the top and the down button at the bottom. AdjustScroll
			// hides a button by setting its height to 0 and shows it by restoring DefaultHeight.
			this.m_scrollButtonUp = new TasksPaneScrollButton(this,true);
			this.m_scrollButtonUp.IsUpButton	= true;
			this.m_scrollButtonUp.Height		= this.m_scrollButtonUp.DefaultHeight;
			this.Controls.Add(this.m_scrollButtonUp);
			this.m_scrollButtonUp.Dock	= DockStyle.Top;

			// create scroll button
			this.m_scrollButtonDown = new TasksPaneScrollButton(this,false);
			this.m_scrollButtonDown.IsUpButton	= false;
			this.m_scrollButtonDown.Height		= this.m_scrollButtonDown.DefaultHeight;
			this.Controls.Add(this.m_scrollButtonDown);
			this.m_scrollButtonDown.Dock	= DockStyle.Bottom;
			this.m_scrollButtonUp.Click += new EventHandler(OnScrollBtnUp);
			this.m_scrollButtonDown.Click += new EventHandler(OnScrollBtnDown);

			this.m_nScrollMode	= 0;
			this.m_nScrollTimerDuration = 80;

			// create the scroll timer
			this.m_tmScroll = new Timer();
			this.m_tmScroll.Interval = this.m_nScrollTimerDuration;
			this.m_tmScroll.Enabled	= false;						
			this.m_tmScroll.Tick += new EventHandler(OnTimerButtonScrolling);
					
			// create the animation timer
			this.m_nAnimTimerDuration = 60;
			// Ticks every 60 ms. OnMouseUp enables it when a group is toggled with animation on,
			// and OnTimerAnimate disables it once no group is animating.
			this.m_tmAnim = new Timer();
			this.m_tmAnim.Interval	= this.m_nAnimTimerDuration;
			this.m_tmAnim.Enabled	= false;
			this.m_tmAnim.Tick += new EventHandler(OnTimerAnimate);
			this.TextChanged += new EventHandler(OnTextChanged);

			this.m_useCustomMargins	= false;

		}

		protected override void OnCreateControl()
		{
			// Enables owner drawing with double buffering and makes the page non-selectable. With
			// the standard click styles off, Click and DoubleClick are not raised; clicks are
			// handled by the hit testing in OnMouseDown and OnMouseUp.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.StandardClick, false);
			this.SetStyle(ControlStyles.UserMouse, false);
			this.SetStyle(ControlStyles.StandardDoubleClick, false);

			base.OnCreateControl();
		}
		
		/// <summary>
		/// Retrieves the data group that is currently rendered
		/// </summary>
		/// <returns>Animated group</returns>
		public TasksGroup GetAnimatedGroup()
		{
			// Non-null only between a group toggle with animation on and the end of that group's
			// animation in OnTimerAnimate.
			return this.m_tasknGroupAnim;
		}

		/// <summary>
		/// Gets or Sets the control embedded into the panel
		/// </summary>
		public Control EmbeddedControl
		{
			get
			{
				return this.m_control;
			}

			set
			{
				// The previous control is reparented to the top-level control; RemoveControl then
				// detaches its size and location handlers and clears the field.
				if (this.m_control != null)
				{
					this.m_control.Parent = this.TopLevelControl;

					this.RemoveControl(this.m_control);
				}

				this.m_control = value;

				if (value != null)
				{
					// AddControl stores the control again and subscribes to its events. Docking it
					// to Fill makes it cover the page, and OnPaint then draws no groups.
					this.AddControl(value);

					this.m_control.Dock	= DockStyle.Fill;
				}

				GC.KeepAlive(this);
			}

		}

		/// <summary>
		/// Gets or Sets Row height
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(0)]
		public int RowHeight
		{
			get
			{
				return m_nRowHeight;
			}
			set
			{
				// Each full AdjustLayout overwrites this value with the larger of the measured
				// text height and the image height.
				m_nRowHeight = value;
			}
		}		

		/// <summary>
		/// Gets or Sets animation size
		/// </summary>
		[Browsable(false)]
		public Size AnimationSize
		{
			get
			{
				return this.m_sizeAnimation;
			}
			set
			{
				this.m_sizeAnimation	= value;
			}
		}

		/// <summary>
		/// Gets or Sets the height of the animation group in extra
		/// </summary>
		[Browsable(false)]
		public int AnimGroupExtraHeight
		{
			get
			{
				return this.m_nAnimGroupExtraHeight;
			}

			set
			{
				this.m_nAnimGroupExtraHeight = value;
			}
		}

		/// <summary>
		/// Gets or Sets menu item
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]	
		public ToolStripMenuItem MenuItem
		{
			get
			{
				return this.m_menuItem;
			}
			set
			{
				this.m_menuItem = value;
			}
		}		
			
		/// <summary>
		/// Gets or Sets custom flags for individual panel element
		/// </summary>
		[Category("Layout")]
		[DefaultValue(false)]
		public bool CustomMargins
		{
			get
			{
				return this.m_useCustomMargins;
			}

			set
			{
				// Only a real change does any work, so assigning the same value again does not
				// trigger a relayout.
				if (this.m_useCustomMargins != value)
				{
					this.m_useCustomMargins = value;

					// Turning custom margins on seeds each still-unset (-1) field from the visual
					// manager, so the getters, which now return the stored fields, do not report
					// -1. Turning them off leaves the stored values in place for a later switch
					// back.
					if (value)
					{
						if (this.m_nVertMargin == -1)
							this.m_nVertMargin = this.GetVisualManager().GetTasksPaneVertMargin();

						if (this.m_nHorzMargin == -1)
							this.m_nHorzMargin = this.GetVisualManager().GetTasksPaneVertMargin();

						if (this.m_nGroupCaptionHeight == -1)
							this.m_nGroupCaptionHeight = this.GetVisualManager().GetTasksPaneGroupCaptionHeight();

						if (this.m_nGroupCaptionVertOffset == -1)
							this.m_nGroupCaptionVertOffset = this.GetVisualManager().GetTasksPaneGroupCaptionVertOffset();

						if (this.m_nGroupCaptionHorzOffset == -1)
							this.m_nGroupCaptionHorzOffset = this.GetVisualManager().GetTasksPaneGroupCaptionHorzOffset();

						if (this.m_nGroupVertOffset == -1)
							this.m_nGroupVertOffset = this.GetVisualManager().GetTasksPaneGroupVertOffset();

						if (this.m_nTasksHorzOffset == -1)
							this.m_nTasksHorzOffset = this.GetVisualManager().GetTasksPaneTaskHorzOffset();

						if (this.m_nTasksIconHorzOffset == -1)
							this.m_nTasksIconHorzOffset = this.GetVisualManager().GetTasksPaneIconHorzOffset();

						if (this.m_nTasksIconVertOffset == -1)
							this.m_nTasksIconVertOffset = this.GetVisualManager().GetTasksPaneIconVertOffset();						
					}

					// Relayout so that content is placed using whichever values the getters now
					// resolve.
					this.AdjustLayout();

					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// Gets or Sets the horizontal panel margin
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int HorzMargin
		{
			get
			{
				// Resolution order: this page's stored value when its own CustomMargins is on,
				// then the parent TasksPaneControl's value when that parent uses custom margins,
				// then the visual manager's default. The margin and offset getters below follow
				// the same order, except GroupIconHorzOffset.
				if (this.CustomMargins)
				{
					return this.m_nHorzMargin;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.HorzMargin;

					GC.KeepAlive(this);

					return n;
				}

				int nHorzMargin	= this.GetVisualManager().GetTasksPaneHorzMargin();

				GC.KeepAlive(this);

				return nHorzMargin;
			}

			set
			{
				// A value is stored only while CustomMargins is on and only if it lies between 0
				// and half the client width. For example, a 200 pixel wide page accepts 0 to 100,
				// and any other value is dropped without an error. The other layout setters below
				// apply the same check against the width.
				if(CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nHorzMargin = value;

						this.AdjustLayout();

						// Refresh repaints synchronously, so the new margin is visible before the
						// setter returns.
						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the vertical panel margin
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int VertMargin
		{
			get
			{
				if (this.CustomMargins)
				{
					return this.m_nVertMargin;
				}

				TasksPaneControl tasksPanel	= this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int nVertMargin = tasksPanel.VertMargin;
					
					GC.KeepAlive(this);

					return nVertMargin;
				}

				int nVertMargin2 = this.GetVisualManager().GetTasksPaneVertMargin();
				
				GC.KeepAlive(this);

				return nVertMargin2;
			}

			set
			{
				if(CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nVertMargin = value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the height of the caption
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionHeight
		{
			get
			{
				if (CustomMargins)
				{
					return this.m_nGroupCaptionHeight;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.GroupCaptionHeight;

					GC.KeepAlive(this);

					return n;
				}

				int nGroupCaptionHeight	= this.GetVisualManager().GetTasksPaneGroupCaptionHeight();

				GC.KeepAlive(this);

				return nGroupCaptionHeight;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nGroupCaptionHeight	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the under-build-in group caption vertical offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionVertOffset
		{
			get
			{
				if(CustomMargins)
				{
					return this.m_nGroupCaptionVertOffset;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.GroupCaptionVertOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nGroupCaptionVertOffset	= this.GetVisualManager().GetTasksPaneGroupCaptionVertOffset();

				GC.KeepAlive(this);

				return nGroupCaptionVertOffset;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nGroupCaptionVertOffset = value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Group icon horizontal offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(1)]
		public int GroupIconHorzOffset
		{
			get
			{
				// Unlike the other offsets, a parent's custom value wins over the page's own, and
				// the fallback is the fixed value 1 rather than a visual manager value.
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.GroupIconHorzOffset;

					GC.KeepAlive(this);

					return n;
				}

				if (CustomMargins)
				{
					return this.m_nGroupIconHorzOffset;
				}

				return 1;
			}

			set
			{
                TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				// The value is stored only for a page that has no TasksPaneControl parent and has
				// custom margins on.
				if (tasksPanel == null && CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nGroupIconHorzOffset	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the caption horz offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupCaptionHorzOffset
		{
			get
			{
				if (CustomMargins)
				{
					return this.m_nGroupCaptionHorzOffset;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.GroupCaptionHorzOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nGroupCaptionHorzOffset = this.GetVisualManager().GetTasksPaneGroupCaptionHorzOffset();

				GC.KeepAlive(this);

				return nGroupCaptionHorzOffset;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nGroupCaptionHorzOffset = value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the vertical group offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int GroupVertOffset
		{
			get
			{
				if (this.CustomMargins)
				{
					return this.m_nGroupVertOffset;
				}

				TasksPaneControl tasksPanel	= this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.GroupVertOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nGroupVertOffset = this.GetVisualManager().GetTasksPaneGroupVertOffset();

				GC.KeepAlive(this);

				return nGroupVertOffset;
			}

			set
			{
				if (this.CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nGroupVertOffset	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the task horz offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksHorzOffset
		{
			get
			{
				if (this.CustomMargins)
				{
					return this.m_nTasksHorzOffset;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.TasksHorzOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nTasksHorzOffset = this.GetVisualManager().GetTasksPaneTaskHorzOffset();

				GC.KeepAlive(this);

				return nTasksHorzOffset;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nTasksHorzOffset	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the base tasks icon horz offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksIconHorzOffset
		{
			get
			{
				if (CustomMargins)
				{
					return this.m_nTasksIconHorzOffset;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.TasksIconHorzOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nTasksIconHorzOffset = this.GetVisualManager().GetTasksPaneIconHorzOffset();

				GC.KeepAlive(this);

				return nTasksIconHorzOffset;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nTasksIconHorzOffset	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the base tasks icon vert offset
		/// </summary>
		[Category("Layout")]
		[DefaultValue(-1)]
		public int TasksIconVertOffset
		{
			get
			{
				if (CustomMargins)
				{
					return this.m_nTasksIconVertOffset;
				}

				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null && tasksPanel.CustomMargins)
				{
					int n = tasksPanel.TasksIconVertOffset;

					GC.KeepAlive(this);

					return n;
				}

				int nTasksIconVertOffset	= this.GetVisualManager().GetTasksPaneIconVertOffset();

				GC.KeepAlive(this);

				return nTasksIconVertOffset;
			}

			set
			{
				if (CustomMargins)
				{
					if (0 <= value && value <= this.ClientRectangle.Width / 2)
					{
						this.m_nTasksIconVertOffset	= value;

						this.AdjustLayout();

						this.Refresh();
					}

					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or Sets the option that indicates whether groups can be closed and opened
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool CanCollapse
		{
			get
			{
				// When the page is parented by a TasksPaneControl, the parent's setting always
				// wins; otherwise the page's own field is used.
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null)
				{
					bool b = tasksPanel.CanCollapse;

					GC.KeepAlive(this);

					return b;
				}
				
				GC.KeepAlive(this);
				return this.m_bCanCollapse;
			}
			set
			{
				// When parented, the assigned value is dropped, but the groups are still
				// re-checked against the parent's setting.
				if (this.Parent is TasksPaneControl)
				{
					this.UpdateCollapseState();
				}
				else
				{
					this.m_bCanCollapse	= value;
					this.UpdateCollapseState();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the left and the top borders of task items in a group
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size TasksGroupBorders
		{
			get
			{
				return this.m_sizeTasksGroupBorders;
			}

			set
			{
				this.m_sizeTasksGroupBorders = value;
			}
		}
		

		/// <summary>
		/// Gets or Sets the option that indicates whether task labels wrap or are cut
		/// </summary>
		[DefaultValue(false)]
		public bool WrapTasksLabels
		{
			get
			{
				return this.m_bWrapTasksLabels;
			}

			// The value is only stored; setting it does not relayout by itself.
			set
			{
				this.m_bWrapTasksLabels	= value;
			}
		}

		
		/// <summary>
		/// Gets or Sets the option that indicates wheter tasks wrap or not
		/// </summary>
		[DefaultValue(false)]
		public bool WrapTasks
		{
			get
			{
				return this.m_bWrapTasks;
			}

			set
			{
				this.m_bWrapTasks = value;
			}
		}

		/// <summary>
		/// Gets or Sets the option that control whether to use scroll buttons or standard scrolling
		/// </summary>
		[DefaultValue(false)]
		public bool UseScrollButtons
		{
			get
			{
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null)
				{
					bool b = tasksPanel.UseScrollButtons;

					GC.KeepAlive(this);

					return b;
				}

				GC.KeepAlive(this);
				return this.m_bUseScrollButtons;
			}
			set
			{
				// When parented, the value is dropped but scrolling is re-evaluated. AdjustScroll
				// runs first because it chooses between bar and buttons and clamps the offset, and
				// the layout then uses the resulting bar width.
				if (this.Parent is TasksPaneControl)
				{
					this.AdjustScroll();
					this.AdjustLayout();
				}
				else
				{
					this.m_bUseScrollButtons = value;
					this.AdjustScroll();
					this.AdjustLayout();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the icon size
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size ImageSize
		{
			get
			{
				return m_sizeImages;
			}

			set
			{
				m_sizeImages = value;
			}
		}
		
		/// <summary>
		/// Gets or Sets the option that indicates whether groups use animation
		/// </summary>
		[DefaultValue(false)]
		public bool UseAnimation
		{
			get
			{
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null)
				{
					bool b = tasksPanel.UseAnimation;

					GC.KeepAlive(this);

					return b;
				}

				GC.KeepAlive(this);
				return this.m_bUseAnimation;
			}
			set
			{
				// Silently ignored while parented by a TasksPaneControl, since the getter then
				// reports the parent's value.
				if (!(this.Parent is TasksPaneControl))
				{
					this.m_bUseAnimation = value;
				}
			}
		}
		
		/// <summary>
		/// Gets or Sets Collection of Items in the panel
		/// </summary>
		public override CollectionWithEvents ItemCollection
		{
			get
			{
				return this.m_Items;
			}
			set
			{
				// A collection of any other type becomes null through the as cast.
				this.m_Items = value as TasksGroupsItemsCollection;
			}
		}

		/// <summary>
		/// Gets or Sets the dock style
		/// </summary>
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				// Ignored while parented by a TasksPaneControl.
				if (!(this.Parent is TasksPaneControl))
				{
					base.Dock = value;
				}
			}
		}

		/// <summary>
		/// Gets or Sets the panel's visual style
		/// </summary>
		[Browsable(true)]
		public override VisualStyle VisualStyle
		{
			get
			{
				// Order: the parent's style, then the global current style when the global manager
				// is used, then the page's own style.
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null)
				{
					VisualStyle visualStyle = tasksPanel.VisualStyle;

					GC.KeepAlive(this);

					return visualStyle;
				}
				else if (this.UseGlobalVisualManager)
				{
					VisualStyle visualStyle = VisualManager.CurrentVisualStyle;

					GC.KeepAlive(this);

					return visualStyle;
				}

				GC.KeepAlive(this);

				return this.m_visualStyle;
			}
			set
			{
				// The style is stored only for a standalone page that does not use the global
				// manager, and only when the value changes; the change then triggers a relayout
				// and repaint.
				if (!this.UseGlobalVisualManager && !(this.Parent is TasksPaneControl) && value != this.m_visualStyle)
				{
					this.m_visualStyle = value;

					this.AdjustLayout();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the option that control whether to use the global visual manager
		/// </summary>
		public bool UseGlobalVisualManager
		{
			get
			{
				TasksPaneControl tasksPanel = this.Parent as TasksPaneControl;

				if (tasksPanel != null)
				{
					bool b = tasksPanel.UseGlobalVisualManager;

					GC.KeepAlive(this);

					return b;
				}

				GC.KeepAlive(this);
				return this.m_useGlobalVisualManager;
			}
			set
			{
				// Changed only for a standalone page and only on a real change, followed by a
				// relayout and repaint.
				if (!(this.Parent is TasksPaneControl) && this.m_useGlobalVisualManager != value)
				{
					this.m_useGlobalVisualManager = value;

					this.AdjustLayout();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Is the scrolling enabled
		/// </summary>
		[Browsable(false)]
		public bool CanScrollUp
		{
			get
			{
				// True whenever the page has been scrolled down by at least one row.
				return (this.m_nVertScrollOffset <= 0) ? false : true;
			}
		}

		/// <summary>
		/// Scrolling option
		/// </summary>
		[Browsable(false)]
		public bool CanScrollDown
		{
			get
			{
				// True while the offset is at most total minus page and there is scrollable
				// content. For example, with total 30 and page 11, offsets 0 to 19 can scroll down
				// and 20 cannot.
				int total = this.m_nVertScrollTotal;

				if (this.m_nVertScrollOffset <= total - this.m_nVertScrollPage && total > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Adds new control into the panel
		/// </summary>
		/// <param name="control"> New control </param>
		public void AddControl(Control control)
		{
			// Subscribes to the control's size and location events; RemoveControl unsubscribes
			// from the stored control.
			this.m_control = control;
			this.Controls.Add(control);
			this.m_control.SizeChanged += new EventHandler(OnControlSizeChanged);
			this.m_control.LocationChanged += new EventHandler(OnControlLocationChanged);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Removes existing control from the panel
		/// </summary>
		/// <param name="control"> Control to remove </param>
		public void RemoveControl(Control control)
		{
			// Unsubscribes the handlers that AddControl attached to the stored control and clears
			// the field, so AdjustLayout and OnPaint go back to handling groups.
			this.Controls.Remove(control);

			if (control != null)
			{
				this.m_control.SizeChanged -= new EventHandler(OnControlSizeChanged);
				this.m_control.LocationChanged -= new EventHandler(OnControlLocationChanged);
			}

			this.m_control = null;
		}
				
		/// <summary>
		/// Adjusts the layout of groups and tasks
		/// </summary>
		/// <param name="bHeightOnly"> Only calculate the height </param>
		/// <returns> Total height of the content </returns>
		public virtual int AdjustLayout([MarshalAs(UnmanagedType.I1)] bool bHeightOnly)
		{
			// CreateGraphics below needs a window handle, so without one -1 is returned.
			// AdjustScroll treats -1 as content that does not overflow.
			if (!this.IsHandleCreated)
			{
				return -1;
			}

			// if embedded control exist
			if (this.m_control != null)
			{
				// The embedded control is given the full client rectangle; the Bounds set next
				// replaces this Location.
				Point control	= new Point(0, 20);
				this.m_control.Location = control;
				Rectangle rectangle	= new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
				this.m_control.Bounds = rectangle;

				return this.ClientRectangle.Height;
			}
			else
			{
				TasksGroup taskGroup;
				int		nVertOffset	= 0;
				int		nCaptionHeight	= 0;
				int		nHeight = 0;
				Rectangle	captionArea;
				
				// Row height is the taller of the page Text measured in the regular font and the
				// image height; for example, 15 pixel text with 16 pixel images gives 16. Group
				// captions below are also sized from this text height.
				Font	  regularFont = this.GetVisualManager().VisualData.FontRegular;
				Graphics	g = this.CreateGraphics();

				Size s	= new Size(0, 0);
				Size size = TextRenderer.MeasureText(g, this.Text, regularFont, s,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				g.Dispose();

				this.m_nRowHeight	= Math.Max(size.Height, this.m_sizeImages.Height);
				this. m_nAnimGroupExtraHeight = 0;

				Rectangle rectangle = this.ClientRectangle;
				ScrollBar scrollBar = this.m_vScrollBar;

				if (scrollBar != null)
				{
					// The scroll bar is 0 wide while hidden, so the content area narrows only
					// while the bar is showing.
					rectangle.Width -= scrollBar.Width;
				}

				int nHorzMargin	= this.HorzMargin;
				int nVertMargin	= this.VertMargin;

				// Margins are removed on both sides. A 200 pixel wide area with an 8 pixel
				// horizontal margin leaves 184, and the content top becomes 8 below the client
				// top.
				rectangle.Inflate(-nHorzMargin, -nVertMargin);
	
				int nTop	= rectangle.Top;

				// Content starts shifted up by whole rows: with a top of 8, an offset of 3 and a
				// row height of 16, the first caption starts at 8 - 48 = -40, above the visible
				// area.
				nHeight	= nTop - this.m_nVertScrollOffset * this.m_nRowHeight;

				int nCount	= 0;

				if (0 < this.m_Items.Count)
				{
					// The loop is entered only when there is at least one group, and it ends after
					// the last one.
					for(;;)
					{
						// calculate caption height
						taskGroup = this.m_Items[nCount];

						if (taskGroup.HasCaption)
						{
							// Caption height is the larger of the text height plus the vertical
							// caption offset and the configured caption height; for example, text
							// 15, offset 4 and configured 25 give 25. A group without a caption
							// takes no height here.
							nVertOffset		= this.GroupCaptionVertOffset;
							nCaptionHeight	= this.GroupCaptionHeight;
							nCaptionHeight	= Math.Max(size.Height + nVertOffset, nCaptionHeight);
						}
						else
						{
							nCaptionHeight = 0;
						}

						// A group image taller than the caption pushes the caption down by the
						// difference; a 48 pixel image with a 25 pixel caption adds 23. This
						// applies only when the image is narrower than the content width minus the
						// caption height.
						if (taskGroup.HiColorImage != null)
						{
							Size sTask = taskGroup.ImageSize;

							if (sTask.Width < (rectangle.Width - nCaptionHeight))
							{
								Size sBase	= taskGroup.ImageSize;

								if (nCaptionHeight < sBase.Height)
								{
									Size sGroup = taskGroup.ImageSize;

									nHeight		= sGroup.Height - nCaptionHeight + nHeight;
								}
							}
						}


						// assign caption area                                                
						if (!bHeightOnly)
						{
							captionArea = new Rectangle(rectangle.Left, nHeight, rectangle.Width, nCaptionHeight);
							taskGroup.CaptionArea = captionArea;
						}

						nHeight += nCaptionHeight;

						int nTasksVertOffset = nHeight;
						
						// A collapsed group with a caption, when collapsing is allowed, hides its
						// tasks unless animation is on, the group reports IsAnimated and the
						// animation height is positive.
						if (this.CanCollapse && taskGroup.IsCollapsed && taskGroup.HasCaption)
						{
							if (this.UseAnimation && taskGroup.IsAnimated && 0 < this.m_sizeAnimation.Height)
							{
								if(!bHeightOnly)
								{
									// animated group keeps its tasks laid out
									nHeight = taskGroup.AdjustTasksLayout(nHeight, rectangle.Width, rectangle, bHeightOnly);

									Rectangle tasksArea	= new Rectangle(
										rectangle.Left,
										nTasksVertOffset,
										rectangle.Width,
										nHeight - nTasksVertOffset
										);

									taskGroup.TasksArea = tasksArea;
								}
							}
							else
							{
								// task not visible
								if(!bHeightOnly)
								{
									Rectangle emptyArea = new Rectangle(rectangle.Left, nHeight - 1, rectangle.Width, this.m_sizeAnimation.Height);
									taskGroup.TasksArea = emptyArea;
									// Task bounds are cleared so TaskItemFromPoint finds no items
									// here. The final TasksArea has zero height because nHeight
									// has not advanced past the caption.
									taskGroup.EmptyTasksBounds();

									Rectangle tasksArea	= new Rectangle(
										rectangle.Left,
										nTasksVertOffset,
										rectangle.Width,
										nHeight - nTasksVertOffset
										);

									taskGroup.TasksArea = tasksArea;
								}
							}
						}
						else
						{
							// adjust task area
							nHeight = taskGroup.AdjustTasksLayout(nHeight, rectangle.Width, rectangle, bHeightOnly);

							if (!bHeightOnly)
							{
								Rectangle tasksArea	= new Rectangle(
									rectangle.Left,
									nTasksVertOffset,
									rectangle.Width,
									nHeight - nTasksVertOffset
									);

								taskGroup.TasksArea = tasksArea;
							}
						}

						// A gap is added after each group, including the last one; the return
						// value removes the final gap again.
						nHeight += this.GroupVertOffset;

						if (!(++nCount < this.m_Items.Count)) break;
					}
				}

				// Converts the bottom edge back to unscrolled content height, drops the trailing
				// gap and adds the bottom margin. For example, VertMargin 8, offset 0 and one
				// group with a 25 pixel caption, 40 pixels of tasks and a 10 pixel gap give 8 + 25
				// + 40 + 10 = 83, then 83 - 10 + 8 = 81.
				int nTempHeight	= this.m_nVertScrollOffset * this.m_nRowHeight + nHeight - this.GroupVertOffset;

				return this.VertMargin + nTempHeight;
			}
		}

		/// <summary>
		/// Adjust locations of all elements
		/// </summary>
		public override void AdjustLayout()
		{
			// A full pass that assigns the caption and task rectangles the hit tests and painting
			// rely on.
			this.AdjustLayout(false);
		}

		/// <summary>
		/// Retrieves the group based on the given point
		/// </summary>
		/// <param name="point"> Point </param>
		/// <returns> Tasks group </returns>
		public TasksGroup TasksGroupFromPoint(Point point)
		{
			// Returns the first group whose caption rectangle, as set by the last full layout,
			// contains the point, or null. These rectangles stay as they were until the next
			// AdjustLayout.
			for (int nCount = 0; nCount < this.ItemCollection.Count; nCount++)
			{
				TasksGroup taskGroup = this.ItemCollection[nCount] as TasksGroup;

				if (taskGroup != null && taskGroup.CaptionArea.Contains(point))
				{
					return taskGroup;
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Retrieves the task item based on the given point
		/// </summary>
		/// <param name="point"> Point </param>
		/// <returns> Task item </returns>
		public TaskItem TaskItemFromPoint(Point point)
		{
			for (int nItem = 0; nItem < this.ItemCollection.Count; nItem++)
			{
				TasksGroup taskGroup = this.ItemCollection[nItem] as TasksGroup;

				// The group's task area is checked first, so items of a collapsed group with a
				// zero-height area are never tested.
				if (taskGroup != null && taskGroup.TasksArea.Contains(point))
				{
					for (int nTask = 0; nTask < taskGroup.ItemCollection.Count; nTask++)
					{
						TaskItem taskItem = taskGroup.ItemCollection[nTask];
						Rectangle rc = taskItem.Bounds;

						if (rc.Contains(point))
						{
							return taskItem;
						}
					}
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Retrieves the collapsed state for the whole object
		/// </summary>
		public void UpdateCollapseState()
		{
			// When collapsing is not allowed, every non-null group is expanded; the relayout runs
			// in either case.
			if (!this.CanCollapse)
			{
				int nCount = 0;

				if (0 < this.m_Items.Count)
				{
					do
					{
						TasksGroup taskGroup = this.m_Items[nCount];

						if (taskGroup != null)
						{
							taskGroup.IsCollapsed = false;
						}
					}
					while(++nCount < this.m_Items.Count);
				}
			}

			this.AdjustLayout();
		}

		public override ICommandObject ObjectFromPoint(Point point)
		{
			// A caption takes priority over a task at the same point.
			TasksGroup taskGroup = this.TasksGroupFromPoint(point);
			TaskItem taskItem = this.TaskItemFromPoint(point);

			if (taskGroup != null)
			{
				return taskGroup;
			}
			if (taskItem != null)
			{
				return taskItem;
			}

			return null;
		}


		/// <summary>
		/// Adjust the scroll params
		/// </summary>
		public virtual void AdjustScroll()
		{
			 Rectangle clientRectangle = this.ClientRectangle;

			// An empty client rectangle hides the buttons and returns before any size arithmetic.
			if (clientRectangle == Rectangle.Empty)
			{
				this.m_scrollButtonUp.Height	= 0;
				this.m_scrollButtonDown.Height	= 0;

				GC.KeepAlive(this);

				return;
			}

			// At design time all scrolling UI is hidden.
			if (GlobalSettings.DesignMode)
			{
				this.m_scrollButtonUp.Height	= 0;
				this.m_scrollButtonDown.Height	= 0;
				this.m_vScrollBar.Width			= 0;

				GC.KeepAlive(this);

				return;
			}

			// Only one mechanism is used at a time: buttons mode collapses the bar, and bar mode
			// hides the buttons. The chosen one is shown further down only when content overflows.
			if (!this.UseScrollButtons)
			{
				this.m_scrollButtonUp.Height	= 0;
				this.m_scrollButtonDown.Height	= 0;
			}
			else
			{
				this.m_vScrollBar.Width = 0;
			}

			// No row height has been measured yet, so all scroll state is reset.
			if (this.m_nRowHeight == 0)
			{
				this.m_nVertScrollPage		= 0;
				this.m_nVertScrollTotal		= 0;
				this.m_nVertScrollOffset	= 0;
			}
			else
			{
				int height	= clientRectangle.Height;

				if (this.UseScrollButtons)
				{
					// Room for the down button is reserved when buttons are used.
					height -= this.m_scrollButtonDown.DefaultHeight;
				}
				
				// The page is the number of whole visible rows minus one; a 200 pixel client with
				// 16 pixel rows gives 12 - 1 = 11.
				this.m_nVertScrollPage = height / this.m_nRowHeight - 1;

				// A height-only layout returns the content height without moving any group
				// rectangles.
				int nHeight	= this.AdjustLayout(true);

				if (nHeight != 0 && nHeight > height)
				{
					// Total rows are derived from the content height: 500 / 16 - 1 = 30. With a
					// page of 11, the clamp below lets the offset reach 20.
					this.m_nVertScrollTotal	= nHeight / this.m_nRowHeight - 1;

					if (!this.UseScrollButtons)
					{
						this.m_vScrollBar.Width = this.m_nVScrolWidth;
					}
				}
				else
				{
					// When everything fits, or the layout returned -1, all scroll state is reset
					// and both mechanisms are hidden.
					this.m_nVertScrollPage		= 0;
					this.m_nVertScrollTotal		= 0;
					this.m_nVertScrollOffset	= 0;
					this.m_vScrollBar.Width		= 0;
					this.m_scrollButtonUp.Height = 0;
					this.m_scrollButtonDown.Height	= 0;
				}
				
				// Clamps the offset to 0..(total - page + 1), and never above total. With page 10
				// and total 25 the offset can reach 16. The same bound is applied in OnVScroll, so
				// both paths must change together.
				this.m_nVertScrollOffset = Math.Min(Math.Max(0, m_nVertScrollOffset), Math.Min(m_nVertScrollTotal, 1- m_nVertScrollPage + m_nVertScrollTotal));

				// Each button is shown only in a direction that can still scroll.
				if (nHeight != 0 && nHeight > height && this.UseScrollButtons)
				{
					if (this.CanScrollUp)
					{
						this.m_scrollButtonUp.Height = this.m_scrollButtonUp.DefaultHeight;
						this.m_scrollButtonUp.Refresh();
					}
					else
					{
						this.m_scrollButtonUp.Height = 0;
					}

					if (this.CanScrollDown)
					{
						this.m_scrollButtonDown.Height = this.m_scrollButtonDown.DefaultHeight;
						this.m_scrollButtonDown.Refresh();
					}
					else
					{
						this.m_scrollButtonDown.Height = 0;
					}
				}
			}

			// The offset was clamped first, so Value falls inside Minimum..Maximum.
			this.m_vScrollBar.Maximum = this.m_nVertScrollTotal;
			this.m_vScrollBar.Minimum = 0;
			this.m_vScrollBar.SmallChange = 1;

			int nScrollPage = this.m_nVertScrollPage;

			// LargeChange is updated only for a positive page; otherwise the bar keeps its
			// previous value.
			if (nScrollPage > 0)
			{
				this.m_vScrollBar.LargeChange = nScrollPage;
			}

			this.m_vScrollBar.Value	= this.m_nVertScrollOffset;

			this.Refresh();
		}

		/// <summary>
		/// On paint background
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The background is drawn entirely by the visual manager; the base background painting
			// is not called.
			VisualManager visualManager = this.GetVisualManager();

			ControlVisualDef controlVisualDef	= new ControlVisualDef(e.Graphics, this.ClientRectangle, this);

			visualManager.OnFillTasksPaneBackground(controlVisualDef);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// On paint
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// With an embedded control nothing is drawn here, because that control covers the
			// page.
			if (this.m_control == null)
			{
				VisualManager visualManager = this.GetVisualManager();
				e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

				int nCount = 0;

				if (0 < this.m_Items.Count)
				{
					do
					{
						TasksGroup taskGroup = this.m_Items[nCount];
						Rectangle clientRectangle = this.ClientRectangle;

						if (taskGroup != null)
						{
							// Each group draws itself using the client rectangle and its own
							// caption and task rectangles from the last layout.
							taskGroup.OnDraw(e.Graphics, clientRectangle, visualManager);
						}							
					}
					while(++nCount < this.m_Items.Count);
				}

				GC.KeepAlive(this);
			}
		}
		
		/// <summary>
		/// On vertical scrolling
		/// </summary>
		/// <param name="sender"> Sender object </param>
		/// <param name="e"> Events </param>
		protected void OnVScroll(object sender, ScrollEventArgs e)
		{
			// The old offset is kept so that nothing is redone when clamping leaves it unchanged.
			int nOffset = this.m_nVertScrollOffset;

			if (e.Type == ScrollEventType.Last)
			{
				// Jumping to the total is pulled back by the clamp below to total - page + 1; for
				// example, total 30 and page 11 end at 20.
				this.m_nVertScrollOffset = this.m_nVertScrollTotal;
			}
			else if (e.Type == ScrollEventType.First)
			{
				this.m_nVertScrollOffset = 0;
			}
			else if (e.Type == ScrollEventType.SmallDecrement)
			{
				--this.m_nVertScrollOffset;
			}
			else if (e.Type == ScrollEventType.SmallIncrement)
			{
				++this.m_nVertScrollOffset;
			}
			else if (e.Type == ScrollEventType.LargeDecrement)
			{
				// Large steps move by one page of rows.
				this.m_nVertScrollOffset -= this.m_nVertScrollPage;
			}
			else if (e.Type == ScrollEventType.LargeIncrement)
			{
				this.m_nVertScrollOffset = this.m_nVertScrollPage + this.m_nVertScrollOffset;
			}
			else if (e.Type == ScrollEventType.ThumbPosition || e.Type == ScrollEventType.ThumbTrack)
			{
				// Thumb drags take the bar's new value directly.
				this.m_nVertScrollOffset = e.NewValue;
			}

			int nTemp = Math.Min(Math.Max(0, this.m_nVertScrollOffset), Math.Min(this.m_nVertScrollTotal, 1 - this.m_nVertScrollPage + this.m_nVertScrollTotal));
			this.m_nVertScrollOffset = nTemp;

			// Only a real change calls AdjustScroll, which also updates the bar's Value and the
			// button visibility, followed by a relayout with the new offset.
			if (nTemp != nOffset)
			{
				this.AdjustScroll();
				this.AdjustLayout();
				this.Refresh();
			}
		}

		/// <summary>
		/// On item collection changes
		/// </summary>
		/// <param name="sender"> Sender </param>
		/// <param name="e"> Event </param>
		protected void OnItemCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only design-time changes are handled.
			if (GlobalSettings.DesignMode)
			{
				IDesignerHost	designerHost =  this.GetService(typeof(IDesignerHost)) as IDesignerHost;

				// Nothing happens while the designer is loading, so groups added during
				// deserialization do not each trigger a relayout.
				if (designerHost.Loading)
				{
					GC.KeepAlive(this);
					return;
				}

				// Only additions of groups cause a relayout.
				if (e.Action == CollectionChangeAction.Add)
				{
					if (e.Element is TasksGroup)
					{
						this.AdjustLayout();
						this.Invalidate();
					}
				}
			}
		}

		
		/// <summary>
		/// On button scrolling
		/// </summary>
		/// <param name="sender"> Sender object </param>
		/// <param name="e"> Events </param>
		protected void OnTimerButtonScrolling(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// On timer animation
		/// </summary>
		/// <param name="sender"> Sender object </param>
		/// <param name="e"> Events </param>
		protected void OnTimerAnimate(object sender, EventArgs e)
		{
			if (this.m_tasknGroupAnim != null && this.m_nRowHeight != 0)
			{
				// The sign bit is masked off, so the stored tick count is never negative even
				// after Environment.TickCount wraps around.
				int nTemp = System.Environment.TickCount & 0x7fffffff;
				int nRowHeightStep = 1;
				// Steps are whole rows, sized to finish in about ten ticks. For example, an
				// animation height of 200, extra 0 and rows of 16 give 12.5 + 0.5 = 13 rows, so
				// the step is 13 / 9 + 1 = 2 rows, or 32 pixels per tick. Heights up to 9 rows
				// move one row per tick.
				int nTotalHeight = (int)((double)(float)(this.m_sizeAnimation.Height + this.m_nAnimGroupExtraHeight) / (float)this.m_nRowHeight + .5);

				if (nTotalHeight > 9)
				{
					nRowHeightStep = nTotalHeight / 9 + 1;
				}

				// A collapsing group shrinks the revealed height and an expanding group grows it.
				if (this.m_tasknGroupAnim.IsCollapsed)
				{
					this.m_sizeAnimation.Height -= this.m_nRowHeight * nRowHeightStep;
				}
				else
				{
					this.m_sizeAnimation.Height += this.m_nRowHeight * nRowHeightStep;
				}

				Rectangle captionArea	= new Rectangle(
					this.ClientRectangle.Left,
					this.m_tasknGroupAnim.CaptionArea.Top - 1,
					this.ClientRectangle.Width,
					this.ClientRectangle.Height
					);

				// record the top of the invalided rect
				int nTop	= captionArea.Top;

				this.Refresh();
				this.AdjustLayout();
				this.Refresh();

				// Repaints from the higher of the old and new caption tops down to the bottom, so
				// both the area the group left and the area it now covers are redrawn.
				Rectangle invalidArea	= new Rectangle(
					this.ClientRectangle.Left,
					Math.Min(this.m_tasknGroupAnim.CaptionArea.Top - 1, nTop),
					this.ClientRectangle.Width,
					this.ClientRectangle.Height
					);

				this.Invalidate(invalidArea);
				this.Refresh();

				// Finishes when a collapsing group's height drops below 0 or an expanding group's
				// height exceeds its caption area height. Clearing the group sends the next tick
				// to the else branch, which disables the timer.
				if ((this.m_tasknGroupAnim.IsCollapsed && this.m_sizeAnimation.Height < 0) ||
					(!this.m_tasknGroupAnim.IsCollapsed && this.m_sizeAnimation.Height > this.m_tasknGroupAnim.CaptionArea.Height))
				{
					this.m_tasknGroupAnim = null;
					this.m_sizeAnimation	= new Size(0, 0);
				}

				this.m_nLastAnimTime	= nTemp;
			}
			else
			{
				// No animated group or no row height: the timer stops and the page is laid out
				// without animation.
				this.m_tmAnim.Enabled	= false;
				this.m_tasknGroupAnim	= null;
				this.m_sizeAnimation	= new Size(0, 0);

				this.AdjustLayout();
				this.Refresh();
			}
		}

		protected void OnScrollBtnUp(object sender, EventArgs e)
		{
		}

		protected void OnScrollBtnDown(object sender, EventArgs e)
		{
		}


		/// <summary>
		/// On size change
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (this.EmbeddedControl != null)
			{
				// The embedded control is re-docked to Fill so it tracks the new size.
				this.EmbeddedControl.Dock	= DockStyle.Fill;
				base.OnSizeChanged(e);
			}
			else
			{
				// Order matters here. The first layout measures m_nRowHeight, which AdjustScroll
				// divides by; AdjustScroll then clamps the offset to the new page size, and the
				// second layout places groups using that offset.
				this.m_vScrollBar.Dock	= DockStyle.Right;

				int nHeight = this.ClientRectangle.Height;
				this.m_vScrollBar.Height = nHeight;
				this.AdjustLayout(false);
				this.AdjustScroll();
				this.AdjustLayout();
				this.Invalidate();
				base.OnSizeChanged(e);
			}
		}

		/// <summary>
		/// On control size change
		/// </summary>
		/// <param name="sender"> Sender object</param>
		/// <param name="e"> Events </param>
		protected void OnControlSizeChanged(object sender, EventArgs e)
		{
			// AddControl attaches this handler to the embedded control's SizeChanged; it relayouts
			// only when no embedded control is set.
			if (this.EmbeddedControl == null)
			{
				this.AdjustLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// On control location change
		/// </summary>
		/// <param name="sender"> Sender object</param>
		/// <param name="e"> Events </param>
		protected void OnControlLocationChanged(object sender, EventArgs e)
		{
		}
        
		/// <summary>
		/// On keydown
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
		}
		
		/// <summary>
		/// On the mouse whell
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// On mouse move
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			TaskItem	tempTask;

			// The position is read from Control.MousePosition and converted to client coordinates
			// rather than taken from e.
			Point pt	= Control.MousePosition;
			Point client	= this.PointToClient(pt);

			TasksGroup	temp	= this.TasksGroupFromPoint(client);
			TaskItem	task	= this.TaskItemFromPoint(client);

			// A caption under the pointer takes priority over tasks; the hand cursor appears over
			// a caption only when groups may collapse.
			if (temp != null)
			{
				if (this.CanCollapse)
				{
					this.Cursor	= Cursors.Hand;
				}

				temp.IsHotCaption = true;
				TasksGroup hotGroup = this.m_hotGroup;

				if (hotGroup != null)
				{
					// The previous hot caption is cleared only when a different group is now hot.
					if (hotGroup != temp)
					{
						hotGroup.IsHotCaption = false;
					}
				}

				this.m_hotGroup	= temp;
			}
			else if (task != null && !task.IsSeparator && !task.IsLabel)
			{
				this.Cursor	= Cursors.Hand;
				task.Highlighted = true;
				tempTask = this.m_hotTask;

				if (tempTask != null)
				{
					if (task != tempTask)
					{
						tempTask.Highlighted = false;
					}
				}

				this.m_hotTask	= task;
			}
			else
			{
				// Over nothing clickable, the previous hot task loses its highlight, but m_hotTask
				// keeps its reference.
				tempTask	= this.m_hotTask;
				if (tempTask != null)
				{
					if (task != tempTask)
					{
						tempTask.Highlighted = false;
					}
				}

				this.Cursor	= Cursors.Default;
			}

			if (temp == null)
			{
				// Leaving all captions clears the hot caption flag but keeps m_hotGroup, which
				// OnMouseUp checks.
				TasksGroup taskTemp	= this.m_hotGroup;

				if (taskTemp != null)
				{
					taskTemp.IsHotCaption = false;
				}
			}

			// invalidate the whole client area
			this.Invalidate();
		}

		/// <summary>
		/// On mouse leave
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			// Leaving the page resets the cursor and the hot caption; Refresh repaints right away.
			this.Cursor	= Cursors.Default;

			TasksGroup hotGroup	= this.m_hotGroup;
			if (hotGroup != null)
			{
				hotGroup.IsHotCaption = false;
			}

			// invalidate the whole client area
			this.Refresh();
		}

		/// <summary>
		/// On mouse down
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Right presses leave the recorded press state untouched.
			if(e.Button	== MouseButtons.Right)
			{
				GC.KeepAlive(this);
				return;
			}

			Point pt  = Control.MousePosition;
			Point client = this.PointToClient(pt);

			// Recorded for OnMouseUp, which counts a group as clicked only if it was both pressed
			// and released on the same caption.
			this.m_clickedGroup = this.TasksGroupFromPoint(client);
			this.m_clickedTask = this.TaskItemFromPoint(client);			
		}

		/// <summary>
		/// On mouse up
		/// </summary>
		/// <param name="e"> Events </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if(e.Button == MouseButtons.Right)
			{
				GC.KeepAlive(this);
				return;
			}

			// Nothing is hot or pressed, so the release is ignored.
			if (this.m_hotTask != null || this.m_clickedTask != null || this.m_hotGroup != null || this.m_clickedGroup != null)
			{
				// first case check for possible collapsed group
				Point temp = new Point(e.X, e.Y);

				TasksGroup hotGroup = this.m_hotGroup;
				bool bGroupClicked = false;

				if (hotGroup != null)
				{
					TasksGroup pointGroup = this.TasksGroupFromPoint(temp);
					// A group counts as clicked only when the hot group, the group under the
					// release point and the group under the press point are all the same.
					bGroupClicked = this.m_hotGroup == pointGroup && this.m_clickedGroup == this.m_hotGroup;
				}

				// The pressed group is cleared so a later release cannot reuse it.
				this.m_clickedGroup	= null;

				if (this.CanCollapse)
				{
					if (bGroupClicked)
					{
						// Cleared so the next mouse move re-establishes the hot group.
						this.m_hotGroup	= null;

						hotGroup.IsCollapsed = !hotGroup.IsCollapsed;
					
						// adjust controls based on the group state
						int i = 0;

						if (0 < hotGroup.ItemCollection.Count)
						{
							do
							{
								TaskItem taskItem = hotGroup.ItemCollection[i];

								// Child controls embedded in tasks are shown or hidden to match
								// the new state, since painting alone does not hide child
								// controls.
								if (taskItem!=null && taskItem.EmbeddedControl != null) 
								{
									taskItem.EmbeddedControl.Visible =	!hotGroup.IsCollapsed;
								}
							}
							while(++i < hotGroup.ItemCollection.Count);
						}

			
						if (this.UseAnimation)
						{
							// animation start
							this.m_tasknGroupAnim = hotGroup;

							// The animation starts from the current task area size, and
							// OnTimerAnimate then steps its height each tick.
							this.m_sizeAnimation = hotGroup.TasksArea.Size;

							this.m_tmAnim.Enabled = true;
							this.m_nLastAnimTime	= System.Environment.TickCount & 0x7fffffff;
						}

						// The group's new height can change the scroll range, so the offset is
						// re-clamped before the layout. Returning here means a caption click never
						// also executes a task.
						this.AdjustScroll();
						this.AdjustLayout();
						this.Refresh();

						return;
					}

					// refresh old group
					TasksGroup group	= this.m_hotGroup;
					Rectangle captionArea;

					if (group != null)
					{
						captionArea		= group.CaptionArea;
					}
					else
					{
						captionArea		= new Rectangle(0, 0, 0, 0);
					}

					this.Invalidate(captionArea);
				}

				// The task command fires based on the release point alone, only outside design
				// mode and only for items that are neither labels nor separators.
				TaskItem task = this.TaskItemFromPoint(temp);

				if (task != null)
				{
					if (!GlobalSettings.DesignMode && !task.IsLabel && !task.IsSeparator)
					{	
						TaskItemClickEventArgs ev = new TaskItemClickEventArgs(task);			
						task.Fire_ExecuteCommand(ev);
					}
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// On text changes
		/// </summary>
		/// <param name="sender"> Sender </param>
		/// <param name="e"> Events </param>
		public void OnTextChanged(object sender, EventArgs e)
		{
			// Copies the page text into the linked menu item, if one is set.
			if (this.m_menuItem != null)
			{
				this.m_menuItem.Text = this.Text;
			}

			GC.KeepAlive(this);
		}
				
		/// <summary>
		/// Control scrolling
		/// </summary>
		/// <param name="bScroolUp"> Scrolling direction </param>
		public void Scroll(bool bScroolUp)
		{
			// Moves by one row. AdjustScroll pulls an out-of-range result back; for example,
			// scrolling up at offset 0 gives -1, which becomes 0.
			if (bScroolUp)
			{
				this.m_nVertScrollOffset--;
			}
			else
			{
				this.m_nVertScrollOffset++;
			}

			this.AdjustScroll();
			this.AdjustLayout();
			this.Refresh();
		}

		/// <summary>
		/// End scroll option
		/// </summary>
		public void EndScroll()
		{
			// Resets the scroll mode to 0 and repaints.
			this.m_nScrollMode = 0;
			this.Refresh();
		}
		
		/// <summary>
		/// Retrieves the visual manager object
		/// </summary>
		/// <returns> Visual manager </returns>
		public VisualManager GetVisualManager()
		{
			// A parented page uses its parent's manager. A standalone page uses the shared
			// instance, but requests a new temporary manager for its own style on each call when
			// that style differs from the current one or no shared instance exists.
			TasksPaneControl parentPanel = this.Parent as TasksPaneControl;

			if (parentPanel != null)
			{
				VisualManager visualManager = parentPanel.GetVisualManager();

				GC.KeepAlive(this);

				return visualManager;
			}

			VisualManager instance = VisualManager.GetInstance();

			if (!this.UseGlobalVisualManager)
			{
				if (VisualManager.CurrentVisualStyle != this.VisualStyle || instance == null)
				{
					instance = VisualManager.CreateTemporary(this.VisualStyle);
				} 
			}	
		
			GC.KeepAlive(this);

			return instance;
		}
		
		/// <summary>
		/// Follows the WinForms designer ShouldSerialize convention: EmbeddedControl is written
		/// only when one is set.
		/// </summary>
		[return:MarshalAs(UnmanagedType.I1)]
		public bool ShouldSerializeEmbeddedControl()
		{
			if (this.m_control != null)
			{
				return true;
			}
			else
			{
				return false;				
			}
		}

		[return:MarshalAs(UnmanagedType.I1)]
		public bool ShouldSerializeVisualStyle()
		{
			// The style is not written while parented, because the getter then reports the
			// parent's style.
			if (this.Parent is TasksPaneControl)
			{
				return false;
			}

			return true;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			// Both paths end in the base Dispose with the same disposing flag; the managed path
			// runs it in a finally block.
			if (disposing)
			{
				try
				{
					// reserved
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
