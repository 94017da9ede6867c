using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Text;

using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;


namespace FenvaVo.Controls.TabStrip
{
	/// <summary>
	/// TabItem class
	/// </summary>
	[Serializable()]
    [System.ComponentModel.ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [System.ComponentModel.Designer(typeof(TabItemDesigner))]
    public class TabItem : Component, INotifyPropertyChanged, ISerializable
	{
		#region Members

        private string					m_label;
		private Image					m_imageLeft;
		private Image					m_imageRight;
		private Color					m_transparentColor;
		private bool					m_visible;
		private bool					m_highlighted;
		private bool					m_selected;
		private bool					m_disposed;
		private Control				m_relatedControl;
        private string                 m_compName;
        private Color                  m_colorBack;
        private bool                   m_newTab;

        private CommandButton          m_closeButton;
        private bool                   m_hideInactiveControls;

        private readonly TabItemColorDef   m_active = new TabItemColorDef();
        private readonly TabItemColorDef   m_inactive = new TabItemColorDef();
        private readonly TabItemColorDef   m_high = new TabItemColorDef();

        private bool					m_textFromControl;
		private bool					m_cloneImages;
		private bool					m_detachable;
		private Rectangle				m_tabItemRect;
		private Rectangle				m_tabItemContentRect;
		private Region					m_tabItemRegion;
		private int						m_extraMargin;


		#endregion //Members

		#region Construction and Dispose

		/// <summary>
		/// TabItem constructor used for deserialization.
		/// We need to implement this constructor since TabItem class inherits from ISerializable interface.
		/// </summary>
		protected TabItem(SerializationInfo info, StreamingContext context)
		{
			// If any read below throws, the base component is disposed before the exception is
			// rethrown, so a half-built item is never left alive.
			try 
			{
				// Init base members
				DefaultInit();

				// Make sure member are the real ones
				m_selected		= false;
				m_disposed		= false;
                m_hideInactiveControls = true;

				// Get our Item Head.
				m_label		= info.GetString("TabItemLabel");
				m_visible	= info.GetBoolean("TabItemVisible");
				// Detachable and CloneImages go through their properties, while label and
				// visibility are written to the fields directly, so no PropertyChanged event is
				// raised during deserialization.
				Detachable	= info.GetBoolean("TabItemDetachable");
				CloneImages = info.GetBoolean("CloneImages");

				// Is there an associated control?
				bool bRelatedControlExists = info.GetBoolean("TabItemRelatedControlExists");
				// The related-control entries are only present when this flag was written as true
				// by GetObjectData.
				if (bRelatedControlExists == true)
				{
					// Try to get control
					try 
					{
						// The stored Type is read first because it is needed as the target type
						// for reading the control itself.
						Type typeControl	= (Type)info.GetValue("TabItemRelatedControlType", typeof(Type));
						
						// Set the control
						RelatedControl		= (Control)info.GetValue("TabItemRelatedControl", typeControl);
					}
					catch(Exception ex)
					{
						// If the control cannot be restored, the item is still built, just without
						// a related control.
						Debug.WriteLine(ex.Message);
					}
				}

                // read surrounding component's name
                try
                {
                    // A missing ComponentName entry is tolerated, so the name simply stays null.
                    m_compName = info.GetString("ComponentName");
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }

                GC.KeepAlive(this);
			}
			catch
			{
				// A failure in DefaultInit would otherwise leave a registered component that is
				// never disposed.
				base.Dispose(true);
				throw;
			}
		}


		/// <summary>
		/// Default TabItem constructor
		/// </summary>
		public TabItem()
		{
			try
			{
				DefaultInit();
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}


		/// <summary>
		/// TabItem constructor
		/// </summary>
		/// <param name="control">Tab control.</param>
		/// <param name="label">Tab title.</param>
		/// <param name="leftImage">Tab's image.</param>
		public TabItem(Control control, string label, Image leftImage)
		{	
			try
			{
				// Init base members
				DefaultInit();

				// Constructor specific
				m_label			= label;
				m_transparentColor	= Color.Magenta;
				RelatedControl	= control;
				// CloneImages was set to true by DefaultInit just above, so the caller's image is
				// cloned unless that default is changed. TransparentColor is not applied to this
				// image here.
				m_imageLeft = leftImage == null ? null : (CloneImages ? leftImage.Clone() : leftImage) as System.Drawing.Image;

                GC.KeepAlive(this);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}


        /// <summary>
        /// TabItem constructor
        /// </summary>
        /// <param name="control">Tab control.</param>
        /// <param name="hideInactive">Hide the related control when the tab is inactive.</param>
        public TabItem(Control control, bool hideInactive)
        {
            try
            {
                // Init base members
                DefaultInit();

                // Constructor specific
                m_label = control.Text;
                RelatedControl = control;
                m_hideInactiveControls = hideInactive;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }


		/// <summary>
		/// TabItem constructor
		/// </summary>
		public TabItem(Control control)
		{
			try
			{
				// Init base members
				DefaultInit();

				// Constructor specific
				m_label		= control.Text;
				RelatedControl	= control;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}


		/// <summary>
		/// Initialize member data
		/// </summary>
		public void DefaultInit()
		{
			// Each constructor calls this before setting its own values, so any value it sets here
			// can be overridden afterwards.
			m_imageLeft		= null;
			m_imageRight	= null;
			m_transparentColor	= Color.Empty;
			m_label			= null;
			// Going through the property unhooks any earlier control's events. The field is also
			// cleared directly further down.
			RelatedControl	= null;
			m_visible		= true;
			m_selected		= false;
			Detachable		= true;
			m_relatedControl	= null;
			m_disposed		= false;
			m_highlighted	= false;
			// These go through their properties, which raise no events.
			TextFromControl	= true;
			CloneImages		= true;
			ExtraMargin		= 0;
            m_colorBack     = Color.Empty;
            m_newTab        = false;
            // Every item gets its own close button with ID 0.
            m_closeButton   = new CommandButton();
            m_closeButton.InternalImageID = IMAGES_IDS.IMAGE_CLOSE;
            m_closeButton.ID = 0;

            m_hideInactiveControls = true;
		}


		/// <summary>
		/// Tab item destructor
		/// </summary>
		private void pr_OnDestruct()
		{
			// Images are only disposed when cloning is on, because with cloning off the caller
			// still owns the image. If CloneImages was switched after an image was set, this can
			// disagree with who really created that image.
			if (m_imageLeft != null && m_cloneImages)
			{
                Image image = m_imageLeft as Image;
                if (image != null)
                    image.Dispose();
			}
			m_imageLeft = null;

			if (m_imageRight != null && m_cloneImages)
			{
                Image image = m_imageRight as Image;
                if (image != null)
                    image.Dispose();
			}
			m_imageRight = null;

			// Setting RelatedControl to null unhooks the control's events so that control no
			// longer keeps this item alive.
			RelatedControl = null;

			m_disposed = true;
		}


		#endregion Construction and Dispose

		#region Public Properties

		/// <summary>
		/// Get/Set Tab Text
		/// </summary>
		public string Label
		{
			get
			{
				return m_label;
			}
			set
			{
				if (m_label != value)
				{
					// With a null value, m_label != null is true whenever a label is set, and
					// String.Copy(null) then throws ArgumentNullException.
					m_label = String.Copy(value);

					// Notify that the label has changed.
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Label");
					OnPropertyChanged(e);
				}
			}
		}


		/// <summary>
		/// Get/Set left Image for Tab
		/// </summary>
		public Image ImageLeft
		{
			get
			{
				return m_imageLeft;
			}
			set
			{
                Image image = m_imageLeft;
                // Setting the same instance again does nothing, so the image is not disposed and
                // then reused.
                if (!Object.ReferenceEquals(image, value))
				{
					// Release image
					if (image != null)
					{
                        // The old image is only disposed when cloning is on, because with cloning
                        // off the caller still owns it.
                        if (CloneImages)
                            image.Dispose();
						m_imageLeft = null;
					}
					
					// Clone
					if (value != null)
					{
						// Transparency is only applied to Bitmaps. Clone returns a new Bitmap for
						// a Bitmap source.
						m_imageLeft = (CloneImages ? value.Clone() : value) as System.Drawing.Image;
						if (m_imageLeft is Bitmap)
						{
							(m_imageLeft as Bitmap).MakeTransparent(m_transparentColor);
						}
					}
                    // notify
                    PropertyChangedEventArgs e = new PropertyChangedEventArgs("ImageLeft");
                    OnPropertyChanged(e);
				}
			}
		}


		/// <summary>
		/// Get/Set right Image for Tab
		/// </summary>
		public Image ImageRight
		{
			get
			{
				return m_imageRight;
			}
			set
			{
                Image image = m_imageRight;
				// The same dispose-then-replace rules as ImageLeft apply here.
				if (!Object.ReferenceEquals(image, value))
				{
					// Release image
					if (image != null)
					{
                        if (CloneImages)
                            image.Dispose();
                        m_imageRight = null;
					}
					
					// Clone
					if (value != null)
					{
						m_imageRight = (CloneImages ? value.Clone() : value) as System.Drawing.Image;
						if (m_imageRight is Bitmap)
						{
							(m_imageRight as Bitmap).MakeTransparent(m_transparentColor);
						}
					}
                    // notify
                    PropertyChangedEventArgs e = new PropertyChangedEventArgs("ImageRight");
                    OnPropertyChanged(e);
				}
			}
		}


		/// <summary>
		/// Get/Set image transparency color
		/// </summary>
		public Color TransparentColor
		{
			get
			{
				return m_transparentColor;
			}
			set
			{
				// Going back to Color.Empty leaves the images as they are and raises no event.
				// Transparency already applied cannot be undone here.
				if (value != m_transparentColor)
				{
					m_transparentColor = value;
					if (m_transparentColor == Color.Empty)
					{
						GC.KeepAlive(this);
					}
					else
					{
						// recalculate images
                        if (m_imageLeft != null)
                        {
                            (m_imageLeft as Bitmap).MakeTransparent(m_transparentColor);
                        }
                        // The cast assumes a Bitmap. With a non-Bitmap image, the 'as' gives null
                        // and MakeTransparent throws NullReferenceException.
                        if (m_imageRight != null)
                        {
                            (m_imageRight as Bitmap).MakeTransparent(m_transparentColor);
                        }
                        // notify
                        PropertyChangedEventArgs e = new PropertyChangedEventArgs("TransparentColor");
                        OnPropertyChanged(e);
					}
				}
			}
		}

        /// <summary>
        /// Get/Set colors for the items overall background.
        /// </summary>
        [Browsable(false)]
        public Color ColorBack
        {
            get
            {
                return m_colorBack;
            }
            set
            {
                m_colorBack = value;
            }
        }

		/// <summary>
		/// Get/Set index's visibility.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				// The event below is raised even when the value did not change, so setting the
				// same value still notifies listeners.
				if (m_visible != value)
				{
					m_visible = value;
				}
                // notify
                PropertyChangedEventArgs e = new PropertyChangedEventArgs("Visible");
                OnPropertyChanged(e);
			}
		}


		/// <summary>
		/// Get/Set index's label from control (true/false).
		/// </summary>
		public bool TextFromControl
		{
			get
			{
				return m_textFromControl;
			}
			set
			{
				m_textFromControl = value;
			}
		}


		/// <summary>
		/// Check to see if tab is currently selected.
		/// </summary>
		[DefaultValue(false)]
		public bool Selected
		{
			get
			{
				return m_selected;
			}
			set
			{
				// Only a real change does anything, so setting the same value again does not
				// re-focus the control or raise an event.
				if (m_selected != value)
				{
					m_selected = value;

                    if (m_relatedControl != null)
                    {
                        if (m_hideInactiveControls)
                        {
                            // With hiding on, the control's visibility follows selection. That
                            // raises VisibleChanged, which comes back to this setter, but the
                            // guard above stops the loop.
                            m_relatedControl.Visible = m_selected;
                        }
                        
                        // give the related control the focus
                        if (m_selected && !m_relatedControl.ContainsFocus)
                        {
                            // A Form needs an explicit WM_ACTIVATE so that it draws as the active
                            // window. Other controls just take focus through Select.
                            Form form = m_relatedControl as Form;
                            if (form != null)
                            {
                                form.Focus();
                                // send activation to the form
                                Win32API.SendMessage(form.Handle, 6 /* WM_ACTIVATE */, 1 /* WA_ACTIVE */, 0);
                            }
                            else
                            {
                                m_relatedControl.Select();
                            }
                        }
                    }

                    // notify 
                    PropertyChangedEventArgs e = new PropertyChangedEventArgs(m_selected ? "Selected" :"Unselected");
                    OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Check to see if tab is currently highlighted.
		/// </summary>
		[Browsable(false)]
		public bool Highlighted
		{
			get
			{
				return m_highlighted;
			}

			set
			{

				if (value != m_highlighted)
				{
					m_highlighted = value;
					// notify 
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Highlighted");
					OnPropertyChanged(e);
				}
			}
		}

		/// <summary>
		/// Check to see if tab has been disposed of.
		/// </summary>
		[Browsable(false)]
		public bool Disposed
		{
			get
			{
				return m_disposed;
			}

			set
			{
				m_disposed = value;
				// The event is raised only when the value is set to true. The item is not disposed
				// here; listeners are expected to remove it.
				if (value)
				{
					// notify that the item is set to be disposed of. That way it may be removed.
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("Disposed");
					OnPropertyChanged(e);
				}

				// Once the item is marked disposed, it stops listening to its control but keeps
				// its m_relatedControl reference.
				if (m_disposed)
				{
					HookRelatedControl(m_relatedControl, false);
				}
			}
		}


		/// <summary>
		/// Get/Set the control associated with the tab item. May be from any class that is derived from Control.
		/// </summary>
		public Control RelatedControl
		{
			get
			{
				return m_relatedControl;
			}
			set
			{
				Control controlPrev = m_relatedControl;

				// Has the related control or hosting control changed?
				if (value != controlPrev)
				{
					// The old control is unhooked before the field changes, so each control is
					// subscribed at most once through this setter.
					HookRelatedControl(controlPrev, false);
					m_relatedControl = value;
					HookRelatedControl(value, true);

					// notify
					PropertyChangedEventArgs e = new PropertyChangedEventArgs("RelatedControl");
					OnPropertyChanged(e);
				}
			}
		}


		/// <summary>
		/// Check to see if the TabItem can be moved out of the TabBar area and hosted in its own window or float inside the MDIParent window.
		/// </summary>
		[DefaultValue(true)]
		public bool Detachable
		{
			get
			{
				return m_detachable;
			}
			set
			{
				m_detachable = value;
			}
		}


        /// <summary>
        /// Check to see if this was a new tab created by the internal new tab feature
        /// </summary>
        [Browsable(false)]
        public bool IsNewTab
        {
            get
            {
                return m_newTab;
            }
            set
            {
                m_newTab = value;
            }
        }

        /// <summary>
        /// Get access to the close button.
        /// </summary>
        [Browsable(false)]
        public CommandButton CloseButton
        {
            get
            {
                return m_closeButton;
            }
        }

        #endregion Public Properties

        #region Internal/Protected Properties

        /// <summary>
        /// Check to see if the TabItem requires that it's images be cloned.
        /// true - clone images provided.
        /// false - don't clone them.
        /// Use case: if you wish to constantly change the tab image you will want to disable cloning them.
        /// </summary>
        [DefaultValue(true)]
        public bool CloneImages
        {
            get
            {
                return m_cloneImages;
            }
            set
            {
                m_cloneImages = value;
            }
        }

        /// <summary>
        /// Get/Set the Item's position and size
        /// </summary>
        [Browsable(false)]
        public Rectangle TabItemRect
        {
            get
            {
                return m_tabItemRect;
            }
            set
            {
                m_tabItemRect = value;
            }
        }


        /// <summary>
        /// Get/Set the item's content position and size
        /// </summary>
        [Browsable(false)]
        public Rectangle TabItemContentRect
        {
            get
            {
                return m_tabItemContentRect;
            }
            set
            {
                m_tabItemContentRect = value;
            }
        }


        /// <summary>
        /// Get/Set the item's clipping region
        /// </summary>
        [Browsable(false)]
        public Region TabItemRegion
        {
            get
            {
                return m_tabItemRegion;
            }
            set
            {
                m_tabItemRegion = value;
            }
        }


        /// <summary>
        /// Get/Set the surrounding component's name.  Serialized through ISerializable hooks.
        /// </summary>
        [Browsable(false)]
        public string ComponentName
        {
            get
            {
                return m_compName;
            }
            set
            {
                m_compName = value;
            }
        }

        /// <summary>
        /// Get/Set the extra margin around this tab. Only used for left and right aligned tabs.
        /// </summary>
        [Browsable(false)]
        public int ExtraMargin
        {
            get
            {
                return m_extraMargin;
            }
            set
            {
                m_extraMargin = value;
            }
        }

        #endregion Internal/Protected Properties

        #region Internal Methods

        /// <summary>
        /// Layout and runtime state are not written by the designer's code generator.
        /// </summary>
        public bool ShouldSerializeTabItemRect() { return false; }
        public bool ShouldSerializeTabItemContentRect() { return false; }
        public bool ShouldSerializeTabItemRegion() { return false; }
        public bool ShouldSerializeExtraMargin() { return false; }

        public bool ShouldSerializeDisposed() { return false; }
        public bool ShouldSerializeHighlighted() { return false; }
        public bool ShouldSerializeIsNewTab() { return false; }

        #endregion Public Methods

        #region INotifyPropertyChanged/ISerializable interface implementation

        #region INotifyPropertyChanged Interface Implementation

        /// <summary>
        /// PropertyChanged event handler.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged method
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // If somebody is listening then raise the event
            if (null != PropertyChanged)
            {
                // The event is raised on the calling thread, so a change coming from a control
                // event reaches listeners on that control's thread.
                PropertyChanged(this, e);
            }
        }

        #endregion INotifyPropertyChanged Interface Implementation

        #region ISerializable Interface Implementation

        /// <summary>
        /// GetService for Object override.
        /// </summary>
        public new object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Check to see if we're currently in design mode.
        /// </summary>
        public bool IsDesignMode()
        {
            return base.DesignMode;
        }


        /// <summary>
        /// Event hook up code to manage visibility and text changes in the hosted control.
        /// </summary>
        private void HookRelatedControl(Control control, bool set)
        {
            if (control != null)
            {
                if (set)
                {
                    control.VisibleChanged += OnRelatedControlVisibleChanged;
                    control.TextChanged += OnRelatedControlTextChanged;
                    control.Disposed += OnRelatedControlDisposed;
                }
                else
                {
                    control.VisibleChanged -= OnRelatedControlVisibleChanged;
                    control.TextChanged -= OnRelatedControlTextChanged;
                    control.Disposed -= OnRelatedControlDisposed;
                }
                // This runs both when a handler is added and when one is removed, and a null
                // control is ignored.
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Triggered when related control has had it's visible property changed.
        /// </summary>
        private void OnRelatedControlVisibleChanged(System.Object sender, System.EventArgs e)
        {
            Control control = sender as Control;

            if (control != null)
            {
                // A hidden tab is made visible again when its control is shown. Hiding the control
                // never hides the tab.
                if (Visible == false)
                {
                    if (control.Visible == true)
                    {
                        Visible = true;
                    }
                }

                // sync both states
                Selected = control.Visible;
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Triggered when control's title has changed. It updates the label of the tab item.
        /// </summary>
        private void OnRelatedControlTextChanged(System.Object sender, System.EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                // Update text strip text if dynamic update has been enabled.
                if (TextFromControl)
                {
                    Label = control.Text;
                }
            }

            GC.KeepAlive(this);
        }


        /// <summary>
        /// Triggered when the control has been disposed of. Marks the tab item as disposed.
        /// </summary>
        private void OnRelatedControlDisposed(System.Object sender, System.EventArgs e)
        {
            // This goes through the Disposed setter, which raises the "Disposed" event and unhooks
            // this control.
            Disposed = true;
        }


        /// <summary>
        /// Controlled serialization of TabItem object.  
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // surrounding object name
            info.AddValue("ComponentName", m_compName);

            // This item's values
            info.AddValue("TabItemLabel", m_label);
            info.AddValue("TabItemVisible", m_visible);
            info.AddValue("TabItemDetachable", Detachable);
            info.AddValue("CloneImages", CloneImages);

            // Save Control
            info.AddValue("TabItemRelatedControlExists", m_relatedControl != null);
            if (m_relatedControl != null)
            {
                // Store type
                try 
                {
                    // Writing the control needs its runtime type to be serializable. If that
                    // fails, the flag has already been written as true.
                    info.AddValue("TabItemRelatedControlType", m_relatedControl.GetType(), typeof(Type));

                    // Store object
                    info.AddValue("TabItemRelatedControl", m_relatedControl, m_relatedControl.GetType());
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }

            GC.KeepAlive(this);
        }

        #endregion ISerializable Interface Implementation

        #endregion INotifyPropertyChanged/ISerializable interface implementation

        #region Base override methods

        /// <summary>
        /// Dispose
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The cleanup, which may dispose images and unhook the control, only runs on an
            // explicit Dispose. The base is disposed even if that cleanup throws.
            if (disposing)
            {
                try
                {
                    pr_OnDestruct();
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

        #endregion Base override methods
    }
}
