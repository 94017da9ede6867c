/*
 * A borderless top-level popup form that hides itself and raises PopupClose when the application
 * loses activation, when a cancel-mode or activation message arrives, or when the left mouse
 * button is pressed outside its bounds. On handle creation it registers with the shared
 * MessageFilter and subscribes to the global corner-style notification; Dispose undoes both.
 * Whenever it is resized or moved while visible, it enforces PreferredSize as a minimum and
 * repositions itself against the screen rectangle supplied by its parent object, using whichever
 * margins have been assigned.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Serialization;
using FenvaVo.Shared;

namespace FenvaVo.Controls.Shared
{
	public class PopupBase : Form, IMessageFilter
	{
        #region Fields

        /// <summary>
        /// Last nonzero location seen while hidden; it is restored whenever the form is moved to
        /// (0,0).
        /// </summary>
        private Point m_internalLocation;

        /// <summary>
        /// For AdjustLocation this must implement IScreenRectProvider; any other non-null type
        /// makes the cast there throw InvalidCastException.
        /// </summary>
        private object m_parentObject;

        // margins
        private int m_topMargin;
        /// <summary>
        /// Each margin has a set flag, so a margin explicitly assigned 0 is still applied, while
        /// one never assigned is ignored.
        /// </summary>
        private bool m_isTopMarginSet;

        private int m_leftMargin;
        private bool m_isLeftMarginSet;

        private int m_bottomMargin;
        private bool m_isBottomMarginSet;

        private int m_rightMargin;
        private bool m_isRightMarginSet;

        protected Size m_preferredSize;

        #endregion
        #region Constructors

        public PopupBase(object parentObject)
        {
            // Cleared only after the whole body succeeds; if any step throws, the finally block
            // disposes the form and the exception still propagates.
            bool	fDisposeBuffer = true;
		
            try{
                    this.m_parentObject = parentObject;

                    this.ShowInTaskbar = false;
                    this.Visible = false;
                    this.m_preferredSize = Size.Empty; 
                    this.m_internalLocation = Point.Empty;
				
                    // margins
                    this.m_topMargin = 0;			
                    this.m_isTopMarginSet = false;
				
                    this.m_leftMargin = 0;			
                    this.m_isLeftMarginSet = false;
				
                    this.m_bottomMargin = 0;		
                    this.m_isBottomMarginSet = false;
				
                    this.m_rightMargin = 0;		
                    this.m_isRightMarginSet = false;

                    fDisposeBuffer = false;
                }
                finally{
                    if (fDisposeBuffer){
                            base.Dispose(true);
                    }
            }					
        }

        /// <summary>
        /// Being private, this constructor can only be called from inside the class, so subclasses
        /// must go through the constructor that takes a parent object.
        /// </summary>
        private PopupBase()
        {
        }

        #endregion

        /// <summary>
        /// Reverses exactly what OnCreateControl registered.
        /// </summary>
        private void removeEventHandlers()
        {
            MessageFilter.GetInstance().UnRegisterObject(this);
            GlobalNotifier.GetInstance().WindowCornersTypeChanged -= new EventHandler(OnWindowCornersTypeChanged);

            // Keeps this instance reachable until the unregistration calls above have finished.
            GC.KeepAlive(this);
        }

        #region Events

        public event EventHandler PopupClose;

        /// <summary>
        /// Copies the delegate first, so a handler removed on another thread between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected void raise_PopupClose(object value0, EventArgs value1)
        {
            EventHandler temp = this.PopupClose;
            if (temp != null)
                temp(value0, value1);
        }

        public event EventHandler CommandSent;

        protected void raise_CommandSent(object value0, EventArgs value1)
        {
            EventHandler temp = this.CommandSent;
            if (temp != null)
                temp(value0, value1);
        }

        #endregion

        #region Properties

		public object ParentObject
		{
			get 
			{
				return this.m_parentObject;
			}
		}

        /// <summary>
        /// Hides Form.PreferredSize; OnSizeChanged uses it as the minimum height and width, and
        /// Size.Empty imposes no minimum.
        /// </summary>
        public new virtual Size PreferredSize
        {
            get
            {
                return this.m_preferredSize;
            }
        }

        public int TopMargin
        {
            get
            {
                return this.m_topMargin;
            }
            set
            {
                this.m_topMargin = value;
                this.m_isTopMarginSet = true;
            }
        }

        public int LeftMargin
        {
            get
            {
                return this.m_leftMargin;
            }
            set
            {
                this.m_leftMargin = value;
                this.m_isLeftMarginSet = true;
            }
        }

        public int BottomMargin
        {
            get
            {
                return this.m_bottomMargin;
            }
            set
            {
                this.m_bottomMargin = value;
                this.m_isBottomMarginSet = true;
            }
        }

        public int RightMargin
        {
            get
            {
                return this.m_rightMargin;
            }
            set
            {
                this.m_rightMargin = value;
                this.m_isRightMarginSet = true;
            }
        }

		#endregion

        #region Overrides

		/// <summary>
		/// Registration happens here rather than in the constructor, so a popup whose handle is
		/// never created never subscribes to the global notifier.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

            MessageFilter.GetInstance().RegisterObject(this);
            GlobalNotifier.GetInstance().WindowCornersTypeChanged += new EventHandler(OnWindowCornersTypeChanged);
		
            GC.KeepAlive(this);
		}

        public virtual void AdjustLocation()
        {
            this.SuspendLayout();

            // If both top and bottom margins are set, the bottom one wins because it is applied
            // later; likewise right overrides left.
            if (this.ParentObject != null)
            {
                IScreenRectProvider screenRectProvider = (IScreenRectProvider)this.ParentObject;

                if (screenRectProvider != null)
                {

                    Rectangle screenRect = screenRectProvider.GetScreenRect();
                    if (!screenRect.IsEmpty)
                    {
                        Rectangle newBounds = this.Bounds;

                        // margins
                        if (this.m_isTopMarginSet)
                            newBounds.Y = screenRect.Top + this.m_topMargin;

                        if (this.m_isBottomMarginSet)
                        {
                            // The bottom margin is added to the top edge that would sit the popup
                            // flush against the screen rectangle's bottom. Example: Bottom = 500,
                            // Height = 100, margin -10 gives Y = 390.
                            int nBottom = screenRect.Bottom - newBounds.Height;
                            newBounds.Y = this.m_bottomMargin + nBottom;
                        }

                        if (this.m_isLeftMarginSet)
                            newBounds.X = screenRect.Left + this.m_leftMargin;

                        if (this.m_isRightMarginSet)
                        {
                            int nRight = screenRect.Right - newBounds.Width;
                            newBounds.X = this.m_rightMargin + nRight;
                        }

                        this.Bounds = newBounds;
                    }
                }
            }

            this.ResumeLayout();
        }

        protected override CreateParams CreateParams
		{
            get
            {
                CreateParams cp = base.CreateParams;
			
                // Strips child, caption and sizing-frame styles and adds popup and thin-border
                // styles; unchecked is required because the popup flag does not fit in a positive
                // Int32.
                cp.Style &= ~(Int32)User32Api.WindowStyle.WS_CHILD;
                cp.Style &= ~(Int32)User32Api.WindowStyle.WS_CAPTION;
                cp.Style &= ~(Int32)User32Api.WindowStyle.WS_THICKFRAME;
                cp.Style |= unchecked((Int32)User32Api.WindowStyle.WS_POPUP);
                cp.Style |= (Int32)User32Api.WindowStyle.WS_BORDER;

                GC.KeepAlive(this);
                return cp;
            }
        }    

        /// <summary>
        /// Hides before raising the event, so handlers already see Visible as false.
        /// </summary>
        protected virtual void OnPopupClose(EventArgs e)
        {
			this.Visible = false;
			raise_PopupClose(this, e);
        }

        protected virtual void OnCommandSent(EventArgs e)
        {
			this.Visible = false;
			raise_CommandSent(this, e);
        }

        protected override void OnLocationChanged(EventArgs e) 
		{
			// Only hidden moves are remembered, so a location set before Show survives later
			// resets to (0,0).
			if (!this.Visible) 
			{
				Point internalP = new Point(0, 0);
				if (this.Location != internalP) {
					m_internalLocation = this.Location;
				}
			}

			Point zeroP = new Point(0, 0);
			// Assigning Location here raises LocationChanged again; the re-entry stops because the
			// location is then no longer (0,0).
			if (this.Location == zeroP) {
				this.Location = m_internalLocation;
			}

			if (this.Visible) 
				this.AdjustLocation();

			base.OnLocationChanged(e);
		}

        protected override void OnSizeChanged(EventArgs e) 
        {
            this.SuspendLayout();
			
            Size size = this.PreferredSize;
			
            // Grows the form to the preferred size but never shrinks it. Example: preferred
            // 200x100 and current 150x80 gives 200x100. Each assignment re-enters this handler.
            if (this.Height < size.Height)	
                this.Height = this.PreferredSize.Height;
			
            size = this.PreferredSize;
			
            if (this.Width < size.Width) 
                this.Width = this.PreferredSize.Width;
			
            this.AdjustLocation();
			
            this.ResumeLayout();

            base.OnSizeChanged(e);
        }
	
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool PreFilterMessage(ref Message m)
        {
            // A hidden popup ignores all messages, so no close event fires twice for the same
            // popup.
            if (!this.Visible)
                return false;

            if (m.Msg == (int)User32Api.WindowMessage.WM_ACTIVATEAPP ||
                m.Msg == (int)User32Api.WindowMessage.WM_ACTIVATE ||
                m.Msg == (int)User32Api.WindowMessage.WM_CANCELMODE)
			{
                this.OnPopupClose(new EventArgs());
			}

            if (m.Msg == (int)User32Api.WindowMessage.WM_LBUTTONDOWN ||
                m.Msg == (int)User32Api.WindowMessage.WM_NCLBUTTONDOWN)
            {
                // MousePosition and Bounds are both in screen coordinates for this top-level form,
                // so a click inside the popup itself does not close it.
                Point pt = Control.MousePosition;
                Rectangle rc = this.Bounds;
                if (!rc.Contains(pt))
                {
                    OnPopupClose(new EventArgs());
                }
            }

            return false;
        }

        public void OnWindowCornersTypeChanged(object sender, EventArgs e)
        {
            // Reading Handle creates the window handle if it does not yet exist.
            GlobalUtils.EnableWindowRoundedCorners(this.Handle, GlobalSettings.WindowCornersType);

            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally block makes sure the base form is disposed even if unsubscribing
                    // throws.
                    this.removeEventHandlers();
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
    }
}
