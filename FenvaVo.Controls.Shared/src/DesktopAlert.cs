using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
    /// <summary>
    /// The DesktopAlert component can display Desktop Alert information at the specified location in a DesktopAlert control.
    /// </summary>
    /// <remarks>
    /// Available member variables:
    /// LinkText - Contains string displayed in Description area.
    /// URL - Contain string with URL linker settings.
    /// Message - Contain string with Main message in the Description area.
    /// Caption - Contain string displayed in Caption area.
    /// HasSmallCaption - Gets or sets whether the Caption area is displayed as a small view.
    /// CanAutoClose - Gets or sets whether display popUp will be hidden automatically.			
    /// AutoCloseTime - Gets or sets whether time that popUp alert will be displayed when AutoClose = true.	
    /// Transparency - Gets or sets transparency for DesktopAlert window.
    /// AnimationSpeed - Gets or sets animation speed for DesktopAlert window.
    /// HasCaptionButton - Gets or sets whether the Popup Alert display Caption Button or not.
    /// HasCloseButton - Gets or sets whether the Popup Alert display Close Button or not.
    /// CurrentVisualManager - Gets or sets Visual Manager which set VisualManager.Style for DesktopAlert Control.
    /// DesktopAlertWindow - Gets DesktopAlert window of Popup Alert control.
    /// PopupAlertMenu - Gets or sets Menu which display in Caption Button for DesktopAlert window.
    /// EmbeddedControl - Gets or sets Control in Message area if other controls except the contextMenuStrip
    /// IsAutoClose - Gets or sets whether DesktopAlert will not display Close button and Caption Button when IsAutoClose = true.
    /// CurrentIcon - Gets or sets icon displayed in the lower, left corner of DesktopAlert windown.
    /// HeaderIcon - Gets or sets icon image displayed in Header area for DesktopAlert control.
    /// TransparentColor - Gets or sets background color of DesktopAlert window is hidden matching the color pixels of current form.
    /// TransparentHeaderColor - Gets or set background color of the Header area is hidden matching the color pixels.
    /// IsAlertControlVisible - Gets whether the control is displayed or not.
    /// Available member events
    /// DesktopAlertVisibilityChanged
    /// Available member functions:
    /// ShowPopupAlert - After setting all properties, call this method to wake DesktopAlert window up.
    /// HidePopupAlert - In special cases that DesktopAlert is no meaning, call this method to hide the DesktopAlert window.
    /// </remarks>
    [ToolboxItem(true)]
    [Description("Provides FenvaVo DesktopAlert Control")]
    [ToolboxBitmap(typeof(DesktopAlert))]
    [LicenseProvider(typeof(DORVANEXLicenseProvider))]
    public class DesktopAlert : System.ComponentModel.Component
    {
        private License m_license;
        private DesktopAlertControl m_alertControl;
        private ContextMenuStrip m_alertMenu;
        private Control m_embededControl;
        private ANIMATION_TYPE m_AnimationType;
        private string m_linkText;
        private string m_URL;
        private string m_message;
        private string m_caption;
        private bool m_smallCaption;
        private bool m_autoClose;
        private int m_autoCloseTime;
        private int m_transparency;
        private int m_animationSpeed;
        private bool m_captionButton;
        private bool m_closeButton;
        private bool m_isAutoClose;
        private VisualManager m_currentVisualManager;
        private System.Drawing.Image m_mainIcon;
        private System.Drawing.Image m_headerIcon;
        private Color m_transparentHeaderColor;
        private Color m_transparentColor;

        /// <summary>
        /// Validates the license before any field is set; if validation or any later step throws,
        /// the finally block disposes the half-built component so the exception leaves nothing
        /// holding the license.
        /// </summary>
        public DesktopAlert()
            : base()
        {
            bool bSuccess = false;
            try
            {
                // The returned license is kept in a field for the lifetime of the component.
                m_license = LicenseManager.Validate(typeof(DesktopAlert), this);

                m_linkText = "LinkText";
                // Defaults here match the DefaultValue attributes below (false, 3, 100, 30, true),
                // so the designer treats untouched properties as unchanged and does not serialize
                // them.
                m_URL = "about:blank";
                m_message = "Message";
                m_caption = "Caption";
                m_smallCaption = false;
                m_autoClose = false;
                m_autoCloseTime = 3;
                m_transparency = 100;
                m_animationSpeed = 30;
                m_captionButton = true;
                m_closeButton = true;
                // The window is created up front so DesktopAlertWindow is non-null right after
                // construction; ShowPopupAlert still recreates it if the field is ever null.
                m_alertControl = new DesktopAlertControl();
                m_alertMenu = null;
                m_embededControl = null;
                m_AnimationType = ANIMATION_TYPE.NO_ANIMATION;
                m_isAutoClose = false;
                m_mainIcon = null;
                m_headerIcon = null;
     
                bSuccess = true;
            }
            finally
            {
                // Runs only when an exception escaped the try block, since bSuccess is set as its
                // last statement.
                if (!bSuccess) Dispose(true);
            }
        }

        /// <summary>
        /// Occurs when DesktopAlert.Visible change.
        /// </summary>
        public event DesktopAlertVisibilityChangedHandler DesktopAlertVisibilityChanged;

        #region Public Methods and properties

        /// <summary>
        /// The attribute value -1 is an int while the property is an ANIMATION_TYPE, and the
        /// constructor sets NO_ANIMATION.
        /// </summary>
        [DefaultValue(-1)]
        public ANIMATION_TYPE AnimationType
        {
            get
            {
                return m_AnimationType;
            }
            set
            {
                m_AnimationType = value;
            }
        }

        /// <summary>
        /// The string displayed in LinkText area
        /// </summary>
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

        /// <summary>
        /// The string used for creating LinkLabel in Description area
        /// </summary>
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

        /// <summary>
        /// The string displayed in Description area
        /// </summary>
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

        /// <summary>
        /// The string displayed in Caption area
        /// </summary>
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

        /// <summary>
        /// Gets or sets whether the Caption area is displayed as a small view.
        /// </summary>
        [DefaultValue(false)]
        public bool HasSmallCaption
        {
            get
            {
                return this.m_smallCaption;
            }
            set
            {
                this.m_smallCaption = value;
            }
        }

        /// <summary>
        /// Gets or sets whether display popUp will be hidden automatically.			
        /// </summary>
        [DefaultValue(false)]
        public bool CanAutoClose
        {
            get
            {
                return this.m_autoClose;
            }
            set
            {
                this.m_autoClose = value;
            }
        }

        /// <summary>
        /// Gets or sets whether time that popUp alert will be displayed when AutoClose = true.		
        /// </summary>
        [DefaultValue(3)]
        public int AutoCloseTime
        {
            get
            {
                return this.m_autoCloseTime;
            }
            set
            {
                this.m_autoCloseTime = value;
            }
        }

        /// <summary>
        /// Gets or sets transparency for PopUp window
        /// </summary>
        [DefaultValue(100)]
        public int Transparency
        {
            get
            {
                return this.m_transparency;
            }
            set
            {
                this.m_transparency = value;
            }
        }

        /// <summary>
        /// Gets or sets animation speed for PopUp window
        /// </summary>
        [DefaultValue(30)]
        public int AnimationSpeed
        {
            get
            {
                return this.m_animationSpeed;
            }
            set
            {
                this.m_animationSpeed = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the Popup Alert display Caption Button or not.
        /// </summary>
        [DefaultValue(true)]
        public bool HasCaptionButton
        {
            // Reads true only when a menu is attached, whatever was stored, because the caption
            // button exists to open PopupAlertMenu.
            get
            {
                return (this.m_captionButton && this.m_alertMenu != null);
            }
            set
            {
                // The value is kept even with no menu attached, so it applies once a menu is set.
                this.m_captionButton = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the Popup Alert display Close Button or not.
        /// </summary>
        [DefaultValue(true)]
        public bool HasCloseButton
        {
            get
            {
                return this.m_closeButton;
            }
            set
            {
                this.m_closeButton = value;
            }
        }

        /// <summary>
        /// Gets or sets Visual Manager which set VisualManager.Style for DesktopAlert Control.
        /// </summary>
        [Browsable(false)]
        public FenvaVo.Visualization.VisualManager CurrentVisualManager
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

        /// <summary>
        /// Gets DesktopAlert window of Popup Alert control.
        /// </summary>
        [Browsable(false)]
        public DesktopAlertControl DesktopAlertWindow
        {
            get
            {
                return this.m_alertControl;
            }
        }

        /// <summary>
        /// Gets or sets menu which display in Caption Button for DesktopAlert window.
        /// </summary>
        public ContextMenuStrip PopupAlertMenu
        {
            get
            {
                return this.m_alertMenu;
            }
            set
            {
                this.m_alertMenu = value;
            }
        }

        /// <summary>
        /// Gets or sets control to controle message area.
        /// </summary>
        public Control EmbeddedControl
        {
            get
            {
                return this.m_embededControl;
            }
            set
            {
                this.m_embededControl = value;
            }
        }


        /// <summary>
        /// Gets or sets whether display Close Button and Caption Button.
        /// </summary>
        [DefaultValue(false)]
        public bool IsAutoClose
        {
            get
            {
                return this.m_isAutoClose;
            }
            set
            {
                this.m_isAutoClose = value;
            }
        }

        /// <summary>
        /// Gets or sets icon displayed in the lower, left corner of DesktopAlert windown.
        /// </summary>
        public Image CurrentIcon
        {
            get
            {
                return this.m_mainIcon;
            }
            set
            {
                this.m_mainIcon = value;
            }
        }
        /// <summary>
        /// Gets or sets icon image displayed in the Header area of DesktopAlert control.
        /// </summary>
        public Image HeaderIcon
        {
            get
            {
                return this.m_headerIcon;
            }
            set
            {
                this.m_headerIcon = value;
            }
        }
        /// <summary>
        /// Gets or sets background color of the window is hidden matching the color pixels of current form.
        /// </summary>
        [DefaultValue(-1)]
        public System.Drawing.Color TransparentColor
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
        /// <summary>
        /// Gets or sets background color of the Header area of the DesktopAlert is hidden matching the color pixels of current form.
        /// </summary>
        [DefaultValue(-1)]
        public System.Drawing.Color TransparentHeaderColor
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
        /// <summary>
        /// Whether the control is displayed or not.  
        /// </summary>
        /// <returns>true if it's displayed; otherwise, false</returns>
        [Browsable(false)]
        public bool IsAlertControlVisible
        {
            get
            {
                // Copies the field to a local so the null check and the Visible read see the same
                // instance.
                DesktopAlertControl alertControl = m_alertControl;
                if (alertControl == null)
                    return false;

                bool visible = alertControl.Visible;

                // Keeps this component reachable until the Visible read has finished.
                GC.KeepAlive(this);

                return visible;
            }
        }

        /// <summary>
        /// ShouldSerialize methods let the designer skip writing null references into generated
        /// code.
        /// </summary>
        public bool ShouldSerializeEmbeddedControl()
        {
            return (this.m_embededControl != null);
        }

        public bool ShouldSerializePopupAlertMenu()
        {
            return (this.m_alertMenu != null);
        }

        public bool ShouldSerializeCurrentIcon()
        {
            return (this.m_mainIcon != null);
        }

        public bool ShouldSerializeHeaderIcon()
        {
            return (this.m_headerIcon != null);
        }

        /// <summary>
        /// After setting all properties, call this method to wake DesktopAlert window up.
        /// </summary>
        public void ShowPopupAlert()
        {
            if (m_alertControl == null)
                m_alertControl = new DesktopAlertControl();

            m_alertControl.LinkText = this.LinkText;
            m_alertControl.URL = this.URL;
            m_alertControl.Message = this.Message;
            m_alertControl.HasSmallCaption = this.HasSmallCaption;
            m_alertControl.CanAutoClose = this.CanAutoClose;
            m_alertControl.AutoCloseTime = this.AutoCloseTime;
            m_alertControl.Transparency = this.Transparency;
            m_alertControl.AnimationSpeed = this.AnimationSpeed;
            m_alertControl.Caption = this.Caption;
            m_alertControl.HasCloseButton = this.HasCloseButton;
            m_alertControl.IsAutoClose = this.IsAutoClose;
            m_alertControl.AnimationType = this.AnimationType;

            m_alertControl.TransparentColor = this.TransparentColor;
            m_alertControl.TransparentHeaderColor = this.TransparentHeaderColor;
            m_alertControl.CurrentIcon = this.CurrentIcon;
            m_alertControl.HeaderIcon = this.HeaderIcon;
            // Takes CurrentVisualManager when one is assigned, else the shared VisualManager instance.
            m_alertControl.CurrentVisualManager = this.m_currentVisualManager ?? VisualManager.GetInstance();
            // Removes any earlier subscription first, so the handler is attached only once.
            m_alertControl.VisibleChanged -= new EventHandler(this.OnAlertControlVisibilityChanged);
            m_alertControl.VisibleChanged += new EventHandler(this.OnAlertControlVisibilityChanged);

            // Passes null explicitly when no menu is set, so a menu attached by an earlier show is
            // cleared from the window.
            ContextMenuStrip contextMenu = this.m_alertMenu;
            if (contextMenu != null)
                m_alertControl.SetContextMenu(contextMenu);
            else
                m_alertControl.SetContextMenu(null);

            // Set after the menu so the window sees a caption button state that agrees with the
            // menu it was just given.
            m_alertControl.HasCaptionButton = this.HasCaptionButton;
            m_alertControl.EmbeddedControl = this.m_embededControl;

            // Init and AdjustLayout run after all properties are copied and before the window is
            // made visible, so the first frame uses the new values.
            m_alertControl.Init();
            m_alertControl.AdjustLayout();
            m_alertControl.Visible = true;
            // Called after the window is visible, so activation applies to a window that is
            // already shown.
            m_alertControl.ActivateParentForm();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// In special cases that DesktopAlert is no meaning, call this method to hide the DesktopAlert window.    
        /// </summary>
        public void HidePopupAlert()
        {
            // Hiding a window that was never created is a no-op.
            DesktopAlertControl alertControl = m_alertControl;
            if (alertControl != null)
                alertControl.Visible = false;

            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// Relays the window's VisibleChanged to DesktopAlertVisibilityChanged, passing the window
        /// as sender.
        /// </summary>
        protected virtual void OnAlertControlVisibilityChanged(object sender, EventArgs e)
        {
            DesktopAlertControl alertControl = m_alertControl;
            if (alertControl != null)
            {
                // While animating, intermediate visibility flips are suppressed and only changes
                // the window marks as allowed are raised; without animation every change is
                // raised.
                if (alertControl.AllowChangeVisibility || this.AnimationType == ANIMATION_TYPE.NO_ANIMATION)
                {
                    // Copying the delegate to a local keeps a concurrent unsubscribe from nulling
                    // it between the check and the call.
                    DesktopAlertVisibilityChangedHandler handler = DesktopAlertVisibilityChanged;
                    if (handler != null)
                        handler(sender, e);
                }
            }
        }
    }
}
