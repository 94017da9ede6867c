using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
#if !EDUCATIONAL_VERSION
using System.Runtime.Serialization.Formatters.Soap;
#endif
using System.Runtime.ExceptionServices;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;

using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents auto hide button
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	public class AutoHideButton : Control, IResizeTarget, ISerializable
	{
		#region Private Members

		private DockManager m_dockManager;
		private DockingPane m_dockingPane;
		private SplitterControl m_splitter;
		private bool m_activeInGroup;
		private bool m_mouseEntered;
		private bool m_slideDirection;
		private System.Windows.Forms.Timer m_slideTimer;
		private System.Windows.Forms.Timer m_slideDelayTimer;
		private bool m_firstInGroup;
		private bool m_lastInGroup;

		#endregion

		#region Public Implementation

		/// <summary>
		/// Default delay before the opening DockingPane will be shown
		/// </summary>
		public static int AutoHideDelay = 750; //ms

		public static int SlideSteps = 16;

		#region Public Functions

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="manager">DockManager</param>
		public AutoHideButton(DockManager manager)
		{
			try
			{
				m_dockManager = manager;

				Init();

				FirstInGroup = true;
				LastInGroup = true;

				m_activeInGroup = true;
				m_slideDirection = false;
				m_mouseEntered = false;
				m_splitter = null;
				m_dockingPane = null;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Deserializes object data
		/// </summary>
		/// <param name="info">serialization information</param>
		/// <param name="context">serialization context</param>
		protected AutoHideButton(SerializationInfo info, StreamingContext context)
		{
			try
			{
				m_dockingPane = info.GetValue("DockingPane", typeof(DockingPane)) as DockingPane;
				m_splitter = info.GetValue("Splitter", typeof(SplitterControl)) as SplitterControl;
				
				FirstInGroup = info.GetBoolean("FirstInGroup");
				LastInGroup = info.GetBoolean("LastInGroup");
				m_activeInGroup = info.GetBoolean("ActiveInGroup");
				m_slideDirection = info.GetBoolean("SlideDirection");

				Init();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Init stage
		/// </summary>
		private void Init()
		{
#if !EDUCATIONAL_VERSION
			if (ObjectName.AutoHideButtonName.Equals(string.Empty))
				ObjectName.AutoHideButtonName = typeof(AutoHideButton).Name;
#endif

			m_slideTimer = new System.Windows.Forms.Timer();
			m_slideDelayTimer = new System.Windows.Forms.Timer();
		
			m_slideTimer.Interval = 1;
			m_slideDelayTimer.Interval = AutoHideDelay;

			m_slideTimer.Tick += OnSlideTick;
			m_slideDelayTimer.Tick += OnSlideDelayTick;

			if ((m_dockManager != null) && (m_dockManager.ParentForm != null))
			{
				m_dockManager.ParentForm.Resize += OnFormResize;

				CommandBarManager mgr = LayoutController.GetInstance().GetCommandBarMananger(m_dockManager.ParentForm) as CommandBarManager;
				if (mgr != null)
				{
					mgr.BeforeShowPopupMenu += OnBeforeShowPopupMenu;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Deinit stage
		/// </summary>
		private void Deinit()
		{
			if (m_slideTimer != null)
			{
				m_slideTimer.Enabled = false;
				m_slideTimer.Tick -= OnSlideTick;
				m_slideTimer = null;
			}


			if (m_slideDelayTimer != null)
			{
				m_slideDelayTimer.Enabled = false;
				m_slideDelayTimer.Tick -= OnSlideDelayTick;
				m_slideDelayTimer = null;
			}

			if ((m_dockManager != null) && (m_dockManager.ParentForm != null))
			{
				m_dockManager.ParentForm.Resize -= OnFormResize;

				CommandBarManager mgr = LayoutController.GetInstance().GetCommandBarMananger(m_dockManager.ParentForm) as CommandBarManager;
				if (mgr != null)
				{
					mgr.BeforeShowPopupMenu -= OnBeforeShowPopupMenu;
				}
			}

			//Need for case when control bar is destroyed due to 
			//closing toolbars docking panes window
			if (m_dockManager != null && m_dockManager.CurrentRolledOutBar != null && 
				m_dockManager.CurrentRolledOutBar.Equals(m_dockingPane))
			{
				m_dockManager.CurrentRolledOutBar = null;
			}
			
			RemoveDockingPane();
		}

		/// <summary>
		/// Sets docking pane and movable splitter to the
		/// auto hide button
		/// </summary>
		/// <param name="pane">Docking pane</param>
		/// <param name="makeVisible">Make button, docking pane and splitter visible</param>
		public void SetDockingPane(DockingPane pane, bool makeVisible)
		{
			if (pane == null)
			{
				CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentNullException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANE_NULL_EXCEPTION", currCulture));
			}

			if (m_dockManager == null)
			{
				CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
				throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_DOCKMGR_NULL_EXCEPTION", currCulture));
			}

			if (m_slideDelayTimer == null)
			{
				CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
				throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_DTIME_NULL_EXCEPTION", currCulture));
			}

			AutoHidePanel autoHidePanel = Parent as AutoHidePanel;

			if (autoHidePanel == null) 
			{
				CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
				throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
			}
            
			m_dockingPane = pane;

			// it's not a usual DockingPane parent_control = DockManager.ParentForm
			if (!m_dockManager.ParentForm.Equals(pane.Parent))
			{
				m_dockingPane.Visible = false;
				m_dockingPane.Parent = m_dockManager.ParentForm;
			}

			Rectangle pane_bounds = m_dockingPane.Bounds;

			DockStyle new_dock_style = GlobalUtils.DockStyleFromDockEdge(autoHidePanel.DockEdge);
			
			Rectangle outerdock_bounds = m_dockManager.OuterDockingBounds;

			Rectangle resulted_bounds = GlobalUtils.AlignRectToRectInner(pane_bounds, outerdock_bounds, new_dock_style, true);
			m_dockingPane.Bounds = resulted_bounds;

			m_splitter = new SplitterControl();

			m_splitter.Initialize(autoHidePanel.IsHorizontal, this);
			
			m_splitter.Parent = m_dockManager.ParentForm;
			m_splitter.SetAutoHideMode(true);
			
			AlignSplitter(autoHidePanel.DockEdge);

			if (makeVisible)
			{
				m_splitter.Visible = true;
				m_dockingPane.Visible = true;
				
				BringControlsToTop();
			}

			m_slideDelayTimer.Enabled = true;

			m_dockingPane.Disposed += OnDockingPaneDisposed;
			m_splitter.SplitterMoved += OnSplitterControlMoved;

			m_dockingPane.RelatedAutoHideButton = this;
		}

		/// <summary>
		/// Removes docking pane and movable splitter from the
		/// auto hide button
		/// </summary>
		public void RemoveDockingPane()
		{
			if (m_slideDelayTimer != null)
			{
				m_slideDelayTimer.Enabled = false;
			}
			
			if (m_slideTimer != null)
			{
				m_slideTimer.Enabled = false;
			}

			if (m_dockingPane != null)
			{
				m_dockingPane.RelatedAutoHideButton = null;

				m_dockingPane.Disposed -= OnDockingPaneDisposed;
				
				m_dockingPane = null;
			}

			if (m_splitter != null)
			{
				m_splitter.SplitterMoved -= OnSplitterControlMoved;

				SplitterControl tmpSplitterControl = m_splitter;

				// destroy
				if (tmpSplitterControl != null)
					tmpSplitterControl.Dispose();

				m_splitter = null;
			}

			Visible = false;
		}

		/// <summary>
		/// Property that describes indication of first in group
		/// </summary>
		public bool FirstInGroup
		{
			get
			{
				return m_firstInGroup;
			}
			set
			{
				m_firstInGroup = value;
			}
		}

		/// <summary>
		/// Property that describes indication of last in group
		/// </summary>
		public bool LastInGroup
		{
			get
			{
				return m_lastInGroup;
			}
			set
			{
				m_lastInGroup = value;
			}
		}

		/// <summary>
		/// Property that describes indication of active in group
		/// </summary>
		public bool ActiveInGroup
		{
			get
			{
				return (FirstInGroup && LastInGroup) || m_activeInGroup;
			}
			set
			{
				BringToFront();
				m_activeInGroup = value;
			}
		}

		/// <summary>
		///	Property that describes auto hide pane object
		/// </summary>
		public DockingPane RelatedDockingPane
		{
			get
			{
				return m_dockingPane;
			}
		}

		/// <summary>
		/// Property that describes dock side object
		/// </summary>
		public DockEdge DockSide
		{
			get
			{
				AutoHidePanel autoHidePanel = Parent as AutoHidePanel;

				if (autoHidePanel != null)
				{
					DockEdge dEdge = autoHidePanel.DockEdge;
					GC.KeepAlive(this);
					return dEdge;
				}

				GC.KeepAlive(this);
				return DockEdge.None;
			}
		}

		/// <summary>
		/// Returns indication of the bounds orientation
		/// </summary>
		public bool IsHorizontal
		{
			get
			{
				return (
					(DockSide == DockEdge.Top) || (DockSide == DockEdge.Bottom));
			}
		}

		/// <summary>
		/// Makes positioning operations
		/// </summary>
		public virtual void AdjustLayout()
		{
			if (IsValid() == false)
			{
				Visible = false;
				return;
			}

			AutoHidePanel autoHidePanel = Parent as AutoHidePanel;

			if (autoHidePanel == null)
			{
				if (GlobalSettings.DesignMode)
				{
					GC.KeepAlive(this);
					return;
				}
				else if (LayoutController.GetInstance().LoadingState && DockManager.LoadStateSilentMode)
				{
					DockManager.ThrowWrongStateException = true;
					GC.KeepAlive(this);
					return;
				}
				else
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
				}
			}

			Rectangle bounds_temp = m_dockManager.OuterDockingBounds;
			int i;
			Size descent;
			descent = new Size(0, 0);

			Bitmap auto_hide_image = m_dockingPane.PaneImage;
			if (auto_hide_image != null && 
				VisualManager.GetInstance().IsDockingPaneCaptionExtraSpace() == false)
			{
				descent = auto_hide_image.Size;
			}

			String str = m_dockingPane.Text;

			//При OverlapAHButtons настройка glob либо текущий визуальный пакет
			//является приоритетным.
			bool overlap = false;
			switch (m_dockManager.OverlapAutoHideButtons)
			{
				case OverlapAutoHideButtonsType.Visual:
					overlap = VisualManager.GetInstance().OverlapAHButtons;
					break;
				case OverlapAutoHideButtonsType.Overlapped:
					overlap = true;
					break;
				case OverlapAutoHideButtonsType.NonOverlapped:
					overlap = false;
					break;
			}

			if (str == null || str.Length == 0 || !ActiveInGroup && overlap)
				str = "WW";

			Graphics g = CreateGraphics();

			StringFormat sfNoWrap = new StringFormat(StringFormatFlags.NoWrap);
			try
			{
				sfNoWrap.LineAlignment = StringAlignment.Center;
							
				SizeF measure = g.MeasureString
					(str, VisualManager.GetInstance().VisualData.FontRegular, 1024, sfNoWrap);
		
				if (g != null)
				{
					g.Dispose();
					g = null;
				}

				if (ActiveInGroup || !overlap)
				{
					i = (int) measure.Width + descent.Width + 
						GlobalVisualSettings.AutoHideTextRightMargin;
					descent.Width = GlobalVisualSettings.AutoHideTextLeftMargin + i;
				}

				descent.Height = Math.Max(descent.Height, (int) measure.Height + 1);

				if (!VisualManager.GetInstance().IsAutoHideBarExtraSpace())
				{
					i = GlobalVisualSettings.AutoHideBorderWidth * 2 + 
						descent.Width + GlobalVisualSettings.AutoHideRightMargin;
					descent.Width = GlobalVisualSettings.AutoHideLeftMargin + i;
					descent.Height = 
						(GlobalVisualSettings.AutoHideVertMargin + GlobalVisualSettings.AutoHideBorderWidth) * 2 +
						descent.Height;
				}

				if (autoHidePanel.IsHorizontal)
				{
					Width = (int)descent.Width;
					Height = (int)descent.Height;
				}
				else
				{
					Width = (int)descent.Height;
					Height = (int)descent.Width;
				}
			}
			finally
			{
				sfNoWrap.Dispose();
			}
			
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Slides the bar away and towards the screen. 
		/// </summary>
		/// <param name="out">Indication that the bar should be moved towards the screen</param>
		/// <param name="noDelay">Perform the operation silently</param>
		public void SlideBar(bool @out, bool noDelay)
		{
			if (IsValid())
			{
				AlignDockingPaneToAutoHidePanel(@out && !m_dockingPane.Visible, false);

				if (@out)
				{
					((AutoHidePanel)Parent).SetActiveInGroup(this);
					if (!m_dockingPane.Equals(m_dockManager.CurrentRolledOutBar) && m_dockManager.CurrentRolledOutBar != null)
					{
						m_dockManager.CurrentRolledOutBar.Slide(false, false);
					}
				}

				if (noDelay)
				{
					m_slideDirection = @out;

					m_slideTimer.Enabled = false;
					m_slideDelayTimer.Enabled = true;

					if (@out == false)
					{
						m_dockingPane.Visible = false;
						m_splitter.Visible = false;
						AlignDockingPaneToAutoHidePanel(true, false);
					}
					else
					{
						m_dockingPane.Visible = true;
						m_splitter.Visible = true;
						AlignDockingPaneToAutoHidePanel(false, true);

						m_dockingPane.BringToFront();
					}
				}
				else if ((@out && !m_dockingPane.Visible) || (!@out && m_dockingPane.Visible))
				{
					m_slideDirection = @out;

					BringControlsToTop();

					m_slideDelayTimer.Enabled = false;
					m_slideTimer.Enabled = true;
				}
				
				if (@out)
				{
					m_dockManager.CurrentRolledOutBar = m_dockingPane;
				}
				GC.KeepAlive(this);
			}
		}

		///<summary>
		/// Indicates that Control is valid for usage.
		/// If returns false you should rebuild the object
		/// </summary>
		public virtual bool IsValid()
		{
			if (Disposing || m_dockingPane == null || m_dockingPane.Disposing || m_dockingPane.IsDisposed ||
				m_splitter == null || m_splitter.Disposing || m_splitter.IsDisposed || 
				LayoutController.GetInstance().LoadingState)
			{
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fixes up docking info after the state has been restored
		/// </summary>
		/// <param name="dockManager">DockManager object</param>
		/// <returns>True if internal state is ok, otherwise false</returns>
		public bool FixUpDockingInfo(DockManager dockManager)
		{
			if (dockManager == null)
			{
				if (LayoutController.GetInstance().LoadingState && DockManager.LoadStateSilentMode)
				{
					DockManager.ThrowWrongStateException = true;
					GC.KeepAlive(this);
					return false;
				}
				else
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceFormString("ID_CTRLBARS_DOCKMGR_NULL_EXCEPTION1", currCulture));
				}
			}

			if (m_dockingPane == null)
			{
				if (LayoutController.GetInstance().LoadingState && DockManager.LoadStateSilentMode)
				{
					DockManager.ThrowWrongStateException = true;
					GC.KeepAlive(this);
					return false;
				}
				else
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceFormString("ID_CTRLBARS_PANE_NULL_EXCEPTION1", currCulture));
				}
			}

			if (m_splitter == null)
			{
				if (LayoutController.GetInstance().LoadingState && DockManager.LoadStateSilentMode)
				{
					DockManager.ThrowWrongStateException = true;
					GC.KeepAlive(this);
					return false;
				}
				else
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceFormString("ID_CTRLBARS_SPLITTERL_NULL_EXCEPTION1", currCulture));
				}
			}

			m_dockManager = dockManager;

			DockingPane dockingPaneNew = m_dockManager.FindDockingPane(m_dockingPane.EmbeddedControlName, m_dockingPane.Name);

			if (dockingPaneNew != null)
			{
				dockingPaneNew.Recreate(m_dockingPane);

				dockingPaneNew.ApplyRestoredInfo();
				
				dockingPaneNew.RelatedAutoHideButton = this;

				DockingPane dockingPaneOld = m_dockingPane;
				if (dockingPaneOld != null)
				{
					dockingPaneOld.Dispose();
					dockingPaneOld = null;
				}

				m_dockingPane = dockingPaneNew;

				m_splitter.Parent = dockManager.ParentForm;

				m_slideDelayTimer.Enabled = true;	

				m_dockingPane.Disposed += OnDockingPaneDisposed;
				m_splitter.SplitterMoved += OnSplitterControlMoved;

				if ((m_dockManager != null) && (m_dockManager.ParentForm != null))
				{
					m_dockManager.ParentForm.Resize += OnFormResize;
				}

				if (m_dockingPane.Parent == null && LayoutController.GetInstance().LoadingState && DockManager.LoadStateSilentMode)
				{
					DockManager.ThrowWrongStateException = true;
					GC.KeepAlive(this);
					return false;
				}

				return true;
			}

			DockingPane dockingPane = m_dockingPane;
			if (dockingPane != null)
				dockingPane.Dispose();

			SplitterControl splitterControl = m_splitter;
			if (splitterControl != null)
				splitterControl.Dispose();

			m_dockingPane = null;

			m_splitter = null;

			return false;
		}

		/// <summary>
		/// Called after the control has been created.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Raises the paint event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// draw the borders
				AutoHideButtonVisualDef new_def =
					new AutoHideButtonVisualDef(e.Graphics, ClientRectangle, this);

				new_def.ActiveInGroup = ActiveInGroup;
				new_def.IsHorizontal = IsHorizontal;
				new_def.DockSide = DockSide;
				new_def.Text = this.RelatedDockingPane == null ? "" : this.RelatedDockingPane.Text;
				new_def.ButtonImage = this.RelatedDockingPane == null ? null : this.RelatedDockingPane.PaneImage;
				new_def.Highlighted = m_mouseEntered;

				VisualManager.GetInstance().OnFillAutoHideButtonBackground(new_def);
				Rectangle to_remove;
				to_remove = VisualManager.GetInstance().OnDrawAutoHideButtonBorder(new_def);

				new_def.ModifyRectArea(to_remove);

				if (new_def.ButtonImage != null && !IsHorizontal) 
				{
					new_def.ButtonImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
				}

				Rectangle image_to_remove = 
					VisualManager.GetInstance().OnDrawAutoHideButtonImage(new_def);
				
				if (new_def.ButtonImage != null && !IsHorizontal) 
				{
					new_def.ButtonImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
				}

				new_def.ModifyRectArea(image_to_remove);

				VisualManager.GetInstance().OnDrawAutoHideButtonText(new_def);
			}
			catch (Exception ex)
			{
				Debug.Assert(false, "AutoHideButton::OnPaint", ex.Message);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Raises the mouse enter event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			m_mouseEntered = true;
			Refresh();
		}

		/// <summary>
		/// Raises the mouse leave event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			m_mouseEntered = false;
			Refresh();
		}

		/// <summary>
		/// Raises the mouse down event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!IsValid())
				return;

			if (GlobalSettings.DesignMode)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (this.RelatedDockingPane != null)
					{
						SlideBar(!RelatedDockingPane.Visible, true);
					}
				}
			}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Raises the visible changed event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);
		}

		#endregion

		#region Protected Functions and Event Handlers

		/// <summary>
		/// Handles on slide tick event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnSlideTick(object sender, EventArgs e)
		{
			if (IsValid())
			{
				if (CheckStopCondition())
				{
					AlignDockingPaneToAutoHidePanel(false, false);
					
					m_slideTimer.Enabled = false;

					if (m_slideDirection == false)
					{
						m_dockingPane.Visible = false;
						m_splitter.Visible = false;	
					}

					m_slideDelayTimer.Enabled = true;
					
					if (GlobalSettings.DesignMode)
					{
						m_dockingPane.UpdateDesignSelection();
					}
				}
				else
				{
					OnSlide();
				}
			}
		}

		/// <summary>
		/// Handles on slide delay tick
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event args</param>
		protected void OnSlideDelayTick(object sender, System.EventArgs e)
		{
			if (m_dockingPane != null && Toolbar.CurrentPopupMenu == null)
			{
				bool bCheck = CheckBeginSlideCondition();

				SlideBar(bCheck, false);
			}
			else
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Handles docking pane dispose event
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event args</param>
		protected void OnDockingPaneDisposed(object sender, EventArgs e)
		{
			RemoveDockingPane();
		}

		/// <summary>
		/// Handles form resize event
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event args</param>
		protected void OnFormResize(object sender, System.EventArgs e)
		{
			if ((m_dockingPane != null) && m_dockingPane.Visible)
			{
				SlideBar(false, true);
			}
		}

		/// <summary>
		/// Handles splitter control move event
		/// </summary>
		/// <param name="sender">source</param>
		/// <param name="e">event args</param>
		protected void OnSplitterControlMoved(object sender, SplitterControlMovedEventArgs e)
		{
			if (IsValid())
			{
				AutoHidePanel autoHidePanel = Parent as AutoHidePanel;
				if (autoHidePanel == null) 
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
				}

				int value = e.Value;
				switch (autoHidePanel.DockEdge)
				{
					case DockEdge.Top:
						m_dockingPane.Height = m_dockingPane.Height + value;
						break;
					case DockEdge.Bottom:
						m_dockingPane.Height = m_dockingPane.Height - value;
						m_dockingPane.Top = m_dockingPane.Top + value;
						break;
					case DockEdge.Left:
						m_dockingPane.Width = m_dockingPane.Width + value;
						break;
					case DockEdge.Right:
						m_dockingPane.Width = m_dockingPane.Width - value;
						m_dockingPane.Left = m_dockingPane.Left + value;
						break;
				}
				GC.KeepAlive(this);
			}

		}

		protected void OnBeforeShowPopupMenu(object sender, ShowPopupMenuEventArgs e)
		{
			if ((m_dockingPane != null) && m_dockingPane.Visible && !m_dockingPane.IsActive())
			{
				SlideBar(false, true);
			}
		}

		/// <summary>
		/// Visually slides the bar away and towards the screen. 
		/// </summary>
		protected virtual void OnSlide()
		{
			if (IsValid())
			{
				int slideUnits;
				
				AutoHidePanel autoHidePanel = Parent as AutoHidePanel;
				if (autoHidePanel == null)
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
				}

				if (autoHidePanel.IsHorizontal)
				{
					slideUnits = m_dockingPane.Height / SlideSteps;
				}
				else
				{
					slideUnits = m_dockingPane.Width / SlideSteps;
				}
				int top, left;

				if (m_slideDirection)
				{
					// to show
					if (!m_dockingPane.Visible)
					{
						m_dockingPane.Visible = true;
						m_splitter.Visible = true;
					}

					switch (autoHidePanel.DockEdge)
					{
						case DockEdge.Top:
							top = m_dockingPane.Top + slideUnits;
							if (top > Parent.Bounds.Bottom)
							{
								top = Parent.Bounds.Bottom;
							}
							m_dockingPane.Top = top;
							break;
						case DockEdge.Bottom:
							top = m_dockingPane.Top - slideUnits;
							if (m_dockingPane.Height + top < Parent.Top)
							{
								top = Parent.Top - m_dockingPane.Height;
							}
							m_dockingPane.Top = top;
							break;
						case DockEdge.Left:
							left = m_dockingPane.Left + slideUnits;
							if (left > Parent.Bounds.Right)
							{
								left = Parent.Bounds.Right;
							}
							m_dockingPane.Left = left;
							break;
						case DockEdge.Right:
							{
								left = m_dockingPane.Left - slideUnits;
								if (m_dockingPane.Width + left < Parent.Left)
								{
									left = Parent.Left - m_dockingPane.Width;
								}
								m_dockingPane.Left = left;
							}
							break;
					}
				}
				else
				{
					// to hide
					switch (autoHidePanel.DockEdge)
					{
						case DockEdge.Top:
							m_dockingPane.Top = m_dockingPane.Top - slideUnits;
							break;
						case DockEdge.Bottom:
							m_dockingPane.Top = m_dockingPane.Top + slideUnits;
							break;
						case DockEdge.Left:
							m_dockingPane.Left = m_dockingPane.Left - slideUnits;
							break;
						case DockEdge.Right:
							{
								m_dockingPane.Left = m_dockingPane.Left + slideUnits;
							}
							break;
					}
				}
				AlignSplitter(autoHidePanel.DockEdge);

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Checks whether begin sliding condition has occured
		/// </summary>
		/// <returns>True if should begin slide, otherwise false</returns>
		protected virtual bool CheckBeginSlideCondition()
		{
			if (IsValid())
			{
				// if mouse has not entered the button and the pane is not shown, return negative condition
				if (m_dockManager.TrackingMode == false || m_splitter.Capture == true)
				{
					if ((m_mouseEntered == false) &&
						(m_dockingPane.Visible == false))	
					{
						GC.KeepAlive(this);
						return false;	
					}

					if ((
						Parent.RectangleToScreen(Bounds).Contains(Control.MousePosition)) 
						|| ( // if control is visible then its splitter can not be empty 
						m_splitter.Visible && m_splitter.Parent.RectangleToScreen(m_splitter.Bounds).Contains(Control.MousePosition)
						) 
						|| (!m_splitter.Capture && (
						(// if the control is visible
						m_dockingPane.Visible && m_dockingPane.Parent.RectangleToScreen(m_dockingPane.Bounds).Contains(Control.MousePosition) && m_dockingPane.Parent.GetChildAtPoint(m_dockingPane.Parent.PointToClient(Control.MousePosition)) == m_dockingPane) ||
						// or the control is visible and active, or a popup menu is shown
						((m_dockingPane.IsActive() && m_dockingPane.Visible) || Toolbar.CurrentPopupMenu != null) 
						)
						)
						)
					{
						GC.KeepAlive(this);
						return true;
					}
					else
					{
						GC.KeepAlive(this);
						return false;
					}
				}
			}

			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Checks whether stop sliding condition has occured
		/// </summary>
		/// <returns>True if should stop sliding, otherwise false</returns>
		protected virtual bool CheckStopCondition()
		{
			if (!IsValid())
				return true;

			AutoHidePanel autoHidePanel = Parent as AutoHidePanel;
			if (autoHidePanel == null)
			{
				CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
				throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
			}

			if (m_slideDirection)
			{
				// check when sliding out
				switch (autoHidePanel.DockEdge)
				{
					case DockEdge.Top:
						if (m_dockingPane.Top >= autoHidePanel.Bounds.Bottom)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Bottom:
						if (m_dockingPane.Bounds.Bottom <= autoHidePanel.Bounds.Top)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Left:
						if (m_dockingPane.Left >= autoHidePanel.Bounds.Right)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Right:
						if (m_dockingPane.Bounds.Right <= autoHidePanel.Bounds.Left)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
				}
			}
			else // sliding back to the bounds of owner
			{
				switch (autoHidePanel.DockEdge)
				{
					case DockEdge.Top:
						if (m_dockingPane.Bounds.Bottom <= autoHidePanel.Bounds.Top)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Bottom:
						if (m_dockingPane.Top >= autoHidePanel.Bounds.Bottom)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Left:
						if (m_dockingPane.Bounds.Right <= autoHidePanel.Bounds.Left)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
					case DockEdge.Right:
						if (m_dockingPane.Left >= autoHidePanel.Bounds.Right)
							{ GC.KeepAlive(this); return true; }
						else
						{ GC.KeepAlive(this); return false; }
				}
			}
			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Aligns the docking bar to the bounds of the AutoHidePanel - 
		/// as hidden or in the same size as a panel. When fullShow = true, 
		/// pane docking area is align as auto-hide area zone
		/// </summary>
		/// <param name="asHidden">indication that aligning should hide the DockingPanel</param>
		/// <param name="fullShow"></param>
		protected virtual void AlignDockingPaneToAutoHidePanel(bool asHidden, bool fullShow)
		{
			if (m_dockingPane != null && m_dockingPane.IsDisposed == false && m_dockingPane.Disposing == false)
			{
				AutoHidePanel autoHidePanel = this.Parent as AutoHidePanel;
				if (autoHidePanel == null)
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
				}
			
				Rectangle bounds = m_dockManager.OuterDockingBounds;

				if (autoHidePanel.IsHorizontal == true)
				{
					m_dockingPane.Left = bounds.Left;
					m_dockingPane.Width = bounds.Width;
				}
				else
				{
					m_dockingPane.Top = bounds.Top;
					m_dockingPane.Height = bounds.Height;
				}

				if (asHidden)
				{
					switch (this.DockSide)
					{
						case DockEdge.Bottom:
							m_dockingPane.Top = autoHidePanel.Top;
							break;
						case DockEdge.Top:
							m_dockingPane.Top = autoHidePanel.Bottom - m_dockingPane.Height;
							break;
						case DockEdge.Right:
							m_dockingPane.Left = autoHidePanel.Left;
							break;
						case DockEdge.Left:
							m_dockingPane.Left = autoHidePanel.Right - m_dockingPane.Width;
							break;
					}
				}
				if (fullShow == true)
				{
					switch (this.DockSide)
					{
						case DockEdge.Top:
							m_dockingPane.Top = autoHidePanel.Bottom;
							break;
						case DockEdge.Bottom:
							m_dockingPane.Top = autoHidePanel.Top - m_dockingPane.Height;
							break;
						case DockEdge.Right:
							m_dockingPane.Left = autoHidePanel.Left - m_dockingPane.Width;
							break;
						case DockEdge.Left:
							m_dockingPane.Left = autoHidePanel.Right;
							break;
					}
				}
				AlignSplitter(autoHidePanel.DockEdge);

				GC.KeepAlive(this);
			}
			else
				GC.KeepAlive(this);
		}

		#endregion

        #region Implementation Functions

        /// <summary>
        /// Brings controls in correct z-order
        /// </summary>
        private void BringControlsToTop()
		{
			if (IsValid())
			{
				LayoutController.GetInstance().EnableLayout(m_dockManager.ParentForm, false);

				m_splitter.BringToFront();
				m_dockingPane.BringToFront();
				Parent.BringToFront();
				m_dockManager.BringToFrontStaticControls();

				LayoutController.GetInstance().EnableLayout(m_dockManager.ParentForm, true);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Aligns the moving splitter to the docking relatively the pane
		/// </summary>
		/// <param name="dock">DockEdge object</param>
		private void AlignSplitter(DockEdge dock)
		{
			if (IsValid())
			{
				Rectangle resulted = GlobalUtils.AlignRectToRectOuter(
					m_splitter.Bounds, m_dockingPane.Bounds, dock);
				
				m_splitter.Bounds = resulted;
				m_splitter.SetDockEdge(dock);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Gets drag bounds
		/// </summary>
		/// <param name="receiver">Object that triggers the drag action</param>
		/// <returns>Point object from which drag action started</returns>
		public virtual Point GetDragBounds(Object receiver)
		{
			Point result = new Point(0,0);

			SplitterControl splitter = receiver as SplitterControl;

			if (splitter != null && splitter == m_splitter)
			{
				AutoHidePanel autoHidePanel = Parent as AutoHidePanel;

				if (autoHidePanel == null) 
				{
					CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
					throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_PANEL_NULL_EXCEPTION", currCulture));
				}

				Rectangle bounds_in_parent = m_dockManager.OuterDockingBounds;

				bounds_in_parent = autoHidePanel.Parent.RectangleToScreen(bounds_in_parent);

				if (autoHidePanel.IsHorizontal == true)
				{
					result.X = m_dockingPane.CaptionHeight + bounds_in_parent.Top;
					result.Y = bounds_in_parent.Bottom - m_dockingPane.CaptionHeight;
				}
				else
				{
					result.X = m_dockingPane.CaptionHeight + bounds_in_parent.Left;
					result.Y = bounds_in_parent.Right - m_dockingPane.CaptionHeight;
				}

				GC.KeepAlive(this);
				return result;
			}

			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			throw new NullReferenceException(LocalizeManager.GetResourceString("ID_CTRLBARS_SPLITTERL_NULL_EXCEPTION", culture));
		}

		/// <summary>
		/// Gets dock manager object
		/// </summary>
		/// <returns>DockManager object</returns>
		public virtual DockManager GetDockManager()
		{
			return m_dockManager;
		}

		/// <summary>
		/// Serializes object data
		/// </summary>
		/// <param name="info">serialization information</param>
		/// <param name="context">serialization context</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			DockingPane dockingPane = m_dockingPane;
			if (dockingPane == null)
			{
				throw new NullReferenceException("m_dockingPane can't be nullptr");
			}

			dockingPane.UpdateCommonState();

			info.AddValue("DockingPane", m_dockingPane, typeof(DockingPane));
			info.AddValue("Splitter", m_splitter, typeof(SplitterControl));
			info.AddValue("FirstInGroup", FirstInGroup);
			info.AddValue("LastInGroup", LastInGroup);
			info.AddValue("ActiveInGroup", m_activeInGroup);
			info.AddValue("SlideDirection", m_slideDirection);

			GC.KeepAlive(this);
		}

		public void HandleMouseEvent(MouseEventArgs e, int msg)
		{
			const int  wm_lbuttondown	= 0x201;
			const int  wm_lbuttonup		= 0x202;
			const int  wm_mousemove		= 0x200;
			const int  wm_lbuttondblclk	= 0x203;
				
			if (msg == wm_lbuttondown)
			{
				OnMouseDown(e);
			}
			else if (msg == wm_lbuttonup)
			{
				OnMouseUp(e);
			}
			else if (msg == wm_mousemove)
			{
				OnMouseMove(e);
			}
			else if (msg == wm_lbuttondblclk)
			{
				OnDoubleClick(e);
			}
		}

		#endregion
    
        #region IDisposable Members

		/// <summary>
		/// Releases object-owned resources
		/// </summary>
		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try 
				{
					Deinit();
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

		#endregion

		#endregion
    }
}
