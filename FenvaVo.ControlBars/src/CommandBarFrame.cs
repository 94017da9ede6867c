/*
 * Hosts a single CommandBar in a borderless popup panel that never takes activation or focus and
 * follows the bar's size and visibility. When a CommandBar is added as a child, the frame
 * subscribes to the bar's size, location and visibility events and mirrors them into its own
 * state. Once its handle exists, it applies the global window-corner setting and re-applies it
 * whenever the global notifier reports a change. Removing the bar unhooks it and disposes the
 * frame, and disposing the frame unhooks the bar, disposes it and drops the notifier subscription.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	///  A encapsulating class for curved form. 
	/// </summary>
	[ToolboxItem(false)]
    public class CommandBarFrame : System.Windows.Forms.Panel, ISupportCustomLayout
	{		
        public CommandBarFrame()
        {
			// If any step below throws, the finally block disposes the partly built panel before
			// the exception leaves the constructor.
			bool success = false;

            try
            {
			    this.Visible = false;
			    m_commandBar = null;
			    m_commandBarVisible = false;

			    m_disableOnCommandBarSizeChangedHandler = false;

			    m_visbleChanging = false;

				success = true;
            }
            finally
            {
                if (!success)
                {
                    Dispose(true);
                }
            }
		}


		#region Private data memebers
		private const int WM_ACTIVATE = 0x0006;
		private const int WM_SETFOCUS = 0x0007;
		private const int WM_ACTIVATEAPP = 0x001C;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int MA_NOACTIVATE = 3;

		private const int WS_POPUP = unchecked((int)0x80000000);
		private const int WS_CLIPCHILDREN = 0x02000000;

		private CommandBar m_commandBar;
		private bool m_commandBarVisible;

		private bool m_disableOnCommandBarSizeChangedHandler;
		private bool m_visbleChanging;
		#endregion // Private data memebers

        

		#region Private methods
		/// <summary>
		/// The three handlers are removed before the bar is disposed, so the bar's events no longer
		/// reach this frame once teardown starts.
		/// </summary>
		private void DestroyDocableFrameLayout()
		{
			if (m_commandBar != null)
			{
				m_commandBar.SizeChanged -= new EventHandler(OnCommandBarSizeChanged);
				m_commandBar.LocationChanged -= new EventHandler(OnCommandBarLocationChanged);
				m_commandBar.VisibleChanged -= new EventHandler(OnCommandBarVisibleChanged);

                CommandBar commandBar = m_commandBar;
                if (commandBar != null)
                {
                    commandBar.Dispose();
                }
				m_commandBar = null;
			}			

			// The notifier is a shared instance, so while this handler stays subscribed the
			// notifier keeps a reference to the frame.
			GlobalNotifier.GetInstance().WindowCornersTypeChanged -= new System.EventHandler (this.OnWindowCornersTypeChanged);

			GC.KeepAlive (this);
		}

		#endregion // Private methods [..]

		#region Public properties

		// Accessibility properties:
		public bool CanFocus
		{
			get
			{	
				return false;
			}
		}

		public bool CanSelect
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When true, OnCommandBarSizeChanged leaves the frame size unchanged, so the bar can be
		/// resized without the frame following it.
		/// </summary>
		public bool DisableOnCommandBarSizeChangedHandler
		{
			get
			{
				return m_disableOnCommandBarSizeChangedHandler;
			}
			set
			{
				m_disableOnCommandBarSizeChangedHandler = value;
			}
		}
		#endregion // Public properties

		#region Overrides
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_ACTIVATE:
				case WM_SETFOCUS:
				case WM_ACTIVATEAPP:
					// The frame never takes activation or focus:
					return;

				// MA_NOACTIVATE lets Windows process the click without activating this window, so
				// the owning form keeps activation.
				case WM_MOUSEACTIVATE:
					m.Result = (IntPtr) MA_NOACTIVATE;
					return;
			}

			base.WndProc (ref m);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// The style is replaced rather than combined with the base styles, which makes the
				// panel a top-level popup whose painting skips the area of its child bar.
				cp.Style = WS_POPUP | WS_CLIPCHILDREN;
				GC.KeepAlive (this);
				return cp;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl ();

			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, false);
			SetStyle(ControlStyles.UserMouse, true);

			// This needs the window handle, so it runs here, after creation, rather than in the
			// constructor.
			GlobalUtils.EnableWindowRoundedCorners (this.Handle, GlobalSettings.WindowCornersType);
			GlobalNotifier.GetInstance().WindowCornersTypeChanged += new System.EventHandler (this.OnWindowCornersTypeChanged);

			GC.KeepAlive (this);
		}

		protected override void OnControlAdded (ControlEventArgs e)
		{
			// Only CommandBar children are tracked, and the field holds the most recently added
			// one.
			if (typeof(CommandBar).IsInstanceOfType(e.Control))
			{
				m_commandBar = e.Control as CommandBar;

				m_commandBar.SizeChanged += new EventHandler(OnCommandBarSizeChanged);
				m_commandBar.LocationChanged += new EventHandler(OnCommandBarLocationChanged);
				m_commandBar.VisibleChanged += new EventHandler(OnCommandBarVisibleChanged);

				// This seeds the recorded visibility that OnCommandBarVisibleChanged toggles
				// against.
				m_commandBarVisible = m_commandBar.Visible;
				
			}

			base.OnControlAdded(e);
		}

		protected override void OnControlRemoved (ControlEventArgs e)
		{
			base.OnControlRemoved(e);

			// Removing the tracked bar also disposes the frame, so the frame lives only as long as
			// it hosts the bar.
			if (e.Control == m_commandBar)
			{
				m_commandBar.SizeChanged -= new EventHandler(OnCommandBarSizeChanged);
				m_commandBar.LocationChanged -= new EventHandler(OnCommandBarLocationChanged);
				m_commandBar.VisibleChanged -= new EventHandler(OnCommandBarVisibleChanged);

				m_commandBar = null;
				
				if (this != null)
				{
					this.Dispose();
				}
			}
				
			GC.KeepAlive (this);
		}
		#endregion // Overrides

		#region Event handlers for the attached Command Bar
		protected void OnCommandBarSizeChanged(object sender, EventArgs e)
		{
			CommandBar commandBar = m_commandBar;
			// The sender check ignores events from any control other than the currently tracked
			// bar.
			if (sender == commandBar)
			{
				if (commandBar != null && !m_disableOnCommandBarSizeChangedHandler)
				{
					Size barSize = m_commandBar.Size;
					// The frame takes the bar's size exactly: a 200x26 bar gives a 200x26 frame.
					Size = barSize;
				}
			}

			GC.KeepAlive (this);
		}

		protected void OnCommandBarLocationChanged(object sender, EventArgs e)
		{
			CommandBar commandBar = m_commandBar;
			if (sender == commandBar)
			{
				if (commandBar != null)
				{
					Point barLocation = commandBar.Location;
				}
			}

			GC.KeepAlive (this);
		}

		protected void OnCommandBarVisibleChanged(object sender, EventArgs e)
		{
			// Nothing happens while the layout is loading, and m_visbleChanging blocks re-entry,
			// because changing the frame's Visible can raise the child bar's VisibleChanged again.
			if (!LayoutController.GetInstance().LoadingState && !m_visbleChanging)
			{
				m_visbleChanging = true;

				CommandBar commandBar = m_commandBar;
				if (sender == commandBar)
				{
					if (commandBar != null)
					{
						// This flips the frame against the recorded state, not the bar's current
						// value: a recorded false shows the frame and records true.
						Visible = !m_commandBarVisible;
						m_commandBarVisible = Visible;
					}
				}

				m_visbleChanging = false;
			}
		}

		protected void OnWindowCornersTypeChanged(object sender, System.EventArgs e)
		{
			GlobalUtils.EnableWindowRoundedCorners (this.Handle, GlobalSettings.WindowCornersType);
			GC.KeepAlive (this);
		}
		#endregion // Event handlers for the attached Command Bar

		#region ISupportCustomLayout Members

		/// <summary>
		/// These four members report an undefined layout type, no dock edge, explicit exclusion and
		/// empty bounds to the custom-layout contract.
		/// </summary>
		public virtual LayoutType GetLayoutType()
		{
			return LayoutType.Undefined;
		}

		public virtual DockEdge	GetDockEdge()
		{
			return DockEdge.None;
		}

		public virtual bool ExplicitExclude()
		{
			return true;
		}

		public virtual Rectangle AdjustBounds()
		{
			return Rectangle.Empty;
		}
		#endregion // ISupportCustomLayout Members

		/// <summary>
		/// Releases the unmanaged resources used by the object and, optionally, releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
		{
			// Teardown runs first, and base.Dispose sits in finally, so the base panel is released
			// even if teardown throws.
			if (disposing)
			{
				try
				{
					DestroyDocableFrameLayout();
					
				}
				finally
				{
					base.Dispose (true);
				}
			}
			else
			{
                base.Dispose(false);
            }
		}
	}
}
