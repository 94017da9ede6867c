using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using Microsoft.Win32;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Represents an entry in the CommandManager's command list.
	/// </summary>
	[ToolboxItem(false)]
	[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXCommandEntryEditor), typeof(UITypeEditor))]
	public class CommandEntry : Component
	{
		public CommandEntry(ToolbarButton button)
		{
			try
			{
				Init();

				// ID and text come from the button, and the button's text serves as both name and
				// display text. Images are not copied from the button; only the HDPI display flag
				// is.
				CommandID = button.ID;
				CommandName = button.Text;
				CommandText = button.Text;
				CommandType	= button.GetType();

				DisplayHDPIImage	= button.DisplayHDPIImage;

				GC.KeepAlive(this);
			}
			catch
			{
				// If initialisation or copying from the button throws, the component is disposed
				// before the exception is passed on.
				Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// This constructor takes no arguments and only applies the defaults from Init.
		/// </summary>
		CommandEntry()
		{
			try
			{
				Init();
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		void Init()
		{
			// A value of -1 marks the ID, image index and list positions as not yet assigned.
			CommandID					= -1;
			m_imageIndex				= -1;
			UsageFrequency				= 0;

			GroupIndexInCategoryList	= -1;
			CommandIndexInCommandList	= -1;
			CommandName					= "";
			CommandText					= "";
			m_tooltipText				= "";

			MessageString				= "";
			Group						= "";
			ParentPath					= "";

			m_shortcuts					= new ArrayList();
			m_userShortcuts				= new ArrayList();
			
			m_largeImage				=  null;
			m_hiColorImage				=  null;
			m_lowColorImage				=  null;

			m_coldImage					=  null;

			// Magenta is the default key color that MakeTransparentImage removes from assigned
			// images.
			m_transparentColor			= Color.Magenta;

			m_internalDisabledImage		= null;
			m_internalShadowImage		= null;
			m_internalFadedImage		= null;

			m_disabledMenuImage			= null;
			m_internalDisabledMenuImage = null;
			m_internalShadowMenuImage	= null;

			m_itemList					= null;
			// These must match the DefaultValue attributes on the item list properties, 10, 10 and
			// true, so the designer treats the initial values as defaults.
			MaxItemListItems			= 10;
			MaxItemListDisplayedItems	= 10;
			NumberItemList				= true;

			m_keyTip					= "";
			m_keyTip2					= "";

			// The command type defaults to ToolbarButton until a constructor or caller sets it.
			m_type						= typeof (ToolbarButton);

			GC.KeepAlive(this);
		}

		#region Fields
			private string				m_tooltipText;

			private Bitmap				m_largeImage;

			private Bitmap				m_hiColorImage;
			private Bitmap				m_lowColorImage;

			private Bitmap				m_coldImage;

			private Bitmap				m_disabledImage;
			private	Bitmap				m_disabledLargeImage;
			private	Bitmap				m_menuImage;
			private Bitmap				m_disabledMenuImage;

			private Bitmap				m_hdpiLargeImage;
			private Bitmap				m_hdpiHiColorImage;
			private Bitmap				m_hdpiColdImage;
			private Bitmap				m_hdpiDisabledImage;
			private	Bitmap				m_hdpiDisabledLargeImage;
			private	Bitmap				m_hdpiMenuImage;
			private Bitmap				m_hdpiDisabledMenuImage;

			private Color				m_transparentColor;

			// Internal images:
			private Bitmap				m_internalDisabledImage;
			private	Bitmap				m_internalDisabledLargeImage;
			private Bitmap				m_internalShadowImage;
			private Bitmap				m_internalFadedImage;

			private Bitmap				m_internalDisabledMenuImage;
			private Bitmap				m_internalShadowMenuImage;
			private Bitmap				m_internalFadedMenuImage;

			private Bitmap				m_hdpiInternalDisabledImage;
			private	Bitmap				m_hdpiInternalDisabledLargeImage;
			private Bitmap				m_hdpiInternalShadowImage;
			private Bitmap				m_hdpiInternalFadedImage;

			private Bitmap				m_hdpiInternalDisabledMenuImage;
			private Bitmap				m_hdpiInternalShadowMenuImage;
			private Bitmap				m_hdpiInternalFadedMenuImage;

			private int					m_imageIndex;

			private ArrayList		m_shortcuts;
			private ArrayList		m_userShortcuts;

			private Type			m_type;
			private ArrayList		m_itemList;

			private string			m_keyTip;
			private string			m_keyTip2;

			private int				m_commandID;
			private string			m_commandName;
			private string			m_commandText;
			private string			m_commandDescription;
			private bool			m_bDisplayHDPIImage;
			private int				m_usageFrequency;
			private string			m_messageString;
			private string			m_group;
			private string			m_parentPath;
			private int				m_groupIndexInCategoryList;
			private int				m_commandIndexInCommandList;
			private int				m_maxItemListItems;
			private int				m_maxItemListDisplayedItems;
			private bool			m_numberItemList;
			private CommandManager	m_parentCommandManager;
			private string			m_sKeyTip;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the unique ID of the command.
		/// This value is used to track the command through the system.
		/// </summary>
		public int			CommandID
		{
			get { return m_commandID; }
			set { m_commandID = value; }
		}

		/// <summary>
		/// Gets or sets the name of the command.
		/// </summary>
		public string		CommandName
		{ 
			get { return m_commandName; }
			set { m_commandName	= value; }
		}

		/// <summary>
		/// Gets or sets the text of the command used in toolbar buttons and in the after-customization context menu.
		/// </summary>
		public string		CommandText
		{ 
			get { return m_commandText; }
			set { m_commandText = value; }
		}

		/// <summary>
		/// Gets or sets the description of the command.
		/// </summary>
		public string		CommandDescription
		{
			get { return m_commandDescription; }
			set { m_commandDescription = value; }
		}

		/// <summary>
		/// Gets or sets a value determining how a command should display high DPI images.
		/// </summary>
		public bool			DisplayHDPIImage
		{
			get { return m_bDisplayHDPIImage; }
			set { m_bDisplayHDPIImage = value; }
		}

		/// <summary>
		/// Gets or sets the type of the command.
		/// </summary>
		public Type			CommandType
		{
			get { return m_type; }
			set { m_type = value; }
		}

		/// <summary>
		/// Gets or sets the large image of the command (32,24,16) bits.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16X16, 24X24 or 32X32.</value>
		/// <remarks>Images should correspond to a 45x45 button.</remarks>
		[Category("FenvaVo - Images")]
		[Editor("System.Drawing.Design.BitmapEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public Bitmap		LargeImage
		{ 
			get { return m_largeImage; }
			set {
				// The reference comparison makes assigning the current bitmap again a no-op.
				// Without it the stored clone would be disposed and then cloned from itself.
				if ((object) value != (object) m_largeImage)
				{
					if (m_largeImage != null)
					{
						m_largeImage.Dispose();
						m_largeImage = null;
					}

					if (value != null)
					{
						m_largeImage = value.Clone() as Bitmap;
						// The entry keeps its own clone, so the caller still owns and may dispose
						// the bitmap it passed in. The clone, not the caller's bitmap, gets its
						// transparent color applied.
						MakeTransparentImage (m_largeImage);
					}
					
					// Derived disabled, shadow and faded images were built from the old source.
					// Clearing them makes the next getter rebuild them from the new one. Only the
					// non-menu caches are cleared, so the menu variants built from the hi-color
					// image stay cached.
					CleanInternalImages(false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the hi-color button image of the command [16x16 - 32x32].
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16 or 32x32.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		HiColorImage
		{ 
			get { return m_hiColorImage;	}
			set {
				
				if ((object) value != (object) m_hiColorImage)
				{
					if (m_hiColorImage != null)
					{
						m_hiColorImage.Dispose();
						m_hiColorImage = null;
					}

					if (value != null)
					{
						m_hiColorImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hiColorImage);
					}
					
					// Shadow, faded and disabled images, including the disabled menu image, are
					// derived from the hi-color image. Clearing here keeps them, menu ones
					// included, in step with it.
					CleanInternalImages(false);
					CleanInternalImages(true);
				}
			}
		}

		/// <summary>
		/// Not used, here for compatibility with previous versions.
		/// </summary>
		[Category("FenvaVo - Images")]
		[Browsable (false)]
		[Obsolete ("Do not set this property", false)]
		public Bitmap		LowColorImage
		{ 
			get { return m_lowColorImage;	}
			// The assigned value is ignored, so this property always returns the value set in
			// Init.
			set {
			}
		}

		/// <summary>
		/// Gets or sets the cold image of the command [16x16 - 32x32].
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16 or 32x32.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		ColdImage
		{ 
			get { return m_coldImage;	}
			// Unlike the hi-color setter, changing the cold image clears no derived images,
			// because none are built from it.
			set {
				if ((object) value != (object) m_coldImage)
				{
					if (m_coldImage != null)
						m_coldImage.Dispose();

					if (value != null)
					{
						m_coldImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_coldImage);
					}
					else
						m_coldImage = null;

				}
			}
		}

		/// <summary>
		/// Gets or sets the menu image of the command (16x16).
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		MenuImage
		{ 
			get { return m_menuImage;	}
			set {
				if ((object) value != (object) m_menuImage)
				{
					if (m_menuImage != null)
						m_menuImage.Dispose();

					m_menuImage = null;

					if (value != null)
					{
						m_menuImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_menuImage);
					}
					
					CleanInternalImages(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the color treated as transparent in the command images.
		/// </summary>
		[Category("FenvaVo - Images")]
		public Color		TransparentColor
		{ 
			get { return m_transparentColor; }
			// Only the large, low-color and hi-color images are re-made transparent here. Pixels
			// already turned transparent for the previous color stay transparent. Both derived
			// caches are cleared because every derived image depends on this color.
			set { 
				if (value != m_transparentColor)
				{
					m_transparentColor = value;

					MakeTransparentImage (m_largeImage);
					MakeTransparentImage (m_lowColorImage);
					MakeTransparentImage (m_hiColorImage);

					CleanInternalImages (false);
					CleanInternalImages (true);
				}
			}
		}

		/// <summary>
		/// Gets the disabled large image of the command (24 or 32 px).
		/// </summary>
		public Bitmap		DisabledLargeImage
		{ 
			// An explicitly set image always wins. Otherwise the generated image is built once and
			// cached until CleanInternalImages or a setter clears it.
			get {
				if (m_disabledLargeImage != null)
					return m_disabledLargeImage;

				if (m_internalDisabledLargeImage == null)
					PrepareDisabledImage (m_largeImage, false, true, false, m_transparentColor);

				return m_internalDisabledLargeImage;
			}
			set {
				// Replacing the explicit disabled image also drops the generated one, so clearing
				// this property with null makes the getter regenerate from LargeImage.
				if ((object) value != (object) m_disabledLargeImage)
				{
					if (m_disabledLargeImage != null)
						m_disabledLargeImage.Dispose();
					if (m_internalDisabledLargeImage != null)
						m_internalDisabledLargeImage.Dispose();

					m_internalDisabledLargeImage = null;

					if (value != null)
					{
						m_disabledLargeImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_disabledLargeImage);
					}
					else
						m_disabledLargeImage = null;
				}
			}
		}

		/// <summary>
		/// Gets the disabled image of the command (16x16).
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16.</value>
		/// <remarks>This is a default toolbar button image for use when the button is disabled.</remarks>
		public Bitmap		DisabledImage
		{ 
			get {
				if (m_disabledImage != null)
					return m_disabledImage;

				if (m_internalDisabledImage == null)
					PrepareDisabledImage (m_hiColorImage, false, false, false, m_transparentColor);

				return m_internalDisabledImage;
			}
			set {
				if ((object) value != (object) m_disabledImage)
				{
					if (m_disabledImage != null)
						m_disabledImage.Dispose();
					if (m_internalDisabledImage != null)
						m_internalDisabledImage.Dispose();

					m_internalDisabledImage = null;

					if (value != null)
					{
						m_disabledImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_disabledImage);
					}
					else
						m_disabledImage = null;
				}
			}
		}

		/// <summary>
		/// Gets the shadow image of the command (16x16). 
		/// The shadow image is only created when the visual manager uses shadowed highlighted images.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16.</value>
		public Bitmap		ShadowImage
		{ 
			get {			
				if (DisplayHDPIImage)
				{
					if (m_hdpiHiColorImage != null)
					{
						if (m_hdpiInternalShadowImage == null)
							PrepareShadowImage (m_hdpiHiColorImage, false, true, m_transparentColor);

						// If the HDPI shadow comes back null, for example because shadowed images
						// are off, this falls through to the normal-resolution shadow image.
						if (m_hdpiInternalShadowImage != null)
							return m_hdpiInternalShadowImage;
					}
				}

				if (m_internalShadowImage == null)
					PrepareShadowImage(m_hiColorImage, false, false, m_transparentColor);

				return m_internalShadowImage;
			}
		}

		/// <summary>
		/// Gets the faded image of the command (16x16). 
		/// The faded image is only created when the visual manager fades inactive images.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16x16.</value>
		public Bitmap		FadedImage
		{ 
			get {
				if (DisplayHDPIImage)
				{
					if (m_hdpiHiColorImage != null)
					{
						if (m_hdpiInternalFadedImage == null)
							PrepareFadedImage (m_hdpiHiColorImage, false, true, m_transparentColor);

						// In HDPI mode with an HDPI hi-color image present, this returns the HDPI
						// result even when it is null. It does not fall back to the normal faded
						// image, unlike ShadowImage and FadedMenuImage.
						return m_hdpiInternalFadedImage;
					}
				}

				if (m_internalFadedImage == null)
					PrepareFadedImage (m_hiColorImage, false, false, m_transparentColor);

				return m_internalFadedImage;
			}
		}

		/// <summary>
		/// Gets the disabled menu image of the command (16x16).
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16X16.</value>
		/// <remarks>This is a default menu image for use when the <see cref="System.Windows.Forms.MenuItem" /> is disabled.</remarks>
		public Bitmap		DisabledMenuImage
		{ 
			get {
				if (m_disabledMenuImage != null)
					return m_disabledMenuImage;

				// The disabled menu image is derived from the hi-color image, not from MenuImage.
				// For that reason MenuImage changes do not affect it except through cache
				// clearing.
				if (m_internalDisabledMenuImage == null)
					PrepareDisabledImage (m_hiColorImage, true, false, false, m_transparentColor);

				return m_internalDisabledMenuImage;
			}
			set {
				if ((object) value != (object) m_disabledMenuImage)
				{
					if (m_disabledMenuImage != null)
						m_disabledMenuImage.Dispose();
					if (m_internalDisabledMenuImage != null)
						m_internalDisabledMenuImage.Dispose();

					m_internalDisabledMenuImage = null;

					if (value != null)
					{
						m_disabledMenuImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_disabledMenuImage);
					}
					else
						m_disabledMenuImage = null;
				}
			}
		}

		/// <summary>
		/// Gets the menu shadow image of the command. 
		/// This image is only created when the visual manager uses shadowed highlighted images.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" />.</value>
		public Bitmap		ShadowMenuImage
		{ 
			get {
				if (DisplayHDPIImage)
				{
					// With no HDPI hi-color image the HDPI cache stays null, and the normal menu
					// shadow below is used.
					if (m_hdpiInternalShadowMenuImage == null)
					{
						if (m_hdpiHiColorImage != null)
							PrepareShadowImage (m_hdpiHiColorImage, true, true, m_transparentColor);
					}

					if (m_hdpiInternalShadowMenuImage != null)
						return m_hdpiInternalShadowMenuImage;
				}

				if (m_internalShadowMenuImage == null)
					PrepareShadowImage(m_hiColorImage, true, false, m_transparentColor);

				return m_internalShadowMenuImage;
			}
		}

		/// <summary>
		/// Gets the menu faded image of the command.
		/// This image is only created when the visual manager fades inactive images.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		public Bitmap		FadedMenuImage
		{ 
			get {		
				if (DisplayHDPIImage)
				{
					if (m_hdpiInternalFadedMenuImage == null)
					{
						if (m_hdpiHiColorImage != null)
							PrepareFadedImage (m_hdpiHiColorImage, true, true, m_transparentColor);
					}
		
					if (m_hdpiInternalFadedMenuImage != null)
						return m_hdpiInternalFadedMenuImage;
				}

				if (m_internalFadedMenuImage == null)
					PrepareFadedImage (m_hiColorImage, true, false, m_transparentColor);

				return m_internalFadedMenuImage;
			}
		}

		#region HDPI Images

		/// <summary>
		/// Gets or sets the large HDPI image of the command (32,24,16) bits.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image of size 16X16, 24X24 or 32X32.</value>
		/// <remarks>Images should correspond to a 45x45 button.</remarks>
		[Category("FenvaVo - Images")]
		[Editor("System.Drawing.Design.BitmapEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public Bitmap		HDPILargeImage
		{ 
			get { return m_hdpiLargeImage; }
			set {
				if ((object) value != (object) m_hdpiLargeImage)
				{
					if (m_hdpiLargeImage != null)
					{
						m_hdpiLargeImage.Dispose();
						m_hdpiLargeImage = null;
					}

					if (value != null)
					{
						m_hdpiLargeImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiLargeImage);
					}
					
					CleanInternalImages(false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the HDPI, hi-color button image of the command
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		HDPIHiColorImage
		{ 
			get { return m_hdpiHiColorImage;	}
			set {
				
				if ((object) value != (object) m_hdpiHiColorImage)
				{
					if (m_hdpiHiColorImage != null)
					{
						m_hdpiHiColorImage.Dispose();
						m_hdpiHiColorImage = null;
						CleanInternalImages(true);
					}

					if (value != null)
					{
						m_hdpiHiColorImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiHiColorImage);
					}
					
					CleanInternalImages(false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the HDPI cold image of the command
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		HDPIColdImage
		{ 
			get { return m_hdpiColdImage;	}
			set {
				if ((object) value != (object) m_hdpiColdImage)
				{
					if (m_hdpiColdImage != null)
						m_hdpiColdImage.Dispose();

					if (value != null)
					{
						m_hdpiColdImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiColdImage);
					}
					else
						m_hdpiColdImage = null;

				}
			}
		}

		/// <summary>
		/// Gets or sets the HDPI menu image of the command.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		[Category("FenvaVo - Images")]
		public Bitmap		HDPIMenuImage
		{ 
			get { return m_hdpiMenuImage;	}
			set {
				if ((object) value != (object) m_hdpiMenuImage)
				{
					if (m_hdpiMenuImage != null)
						m_hdpiMenuImage.Dispose();

					m_hdpiMenuImage = null;

					if (value != null)
					{
						m_hdpiMenuImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiMenuImage);
					}
					
					CleanInternalImages(true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the HDPI disabled large image of the command (24 or 32 px).
		/// </summary>
		public Bitmap		HDPIDisabledLargeImage
		{ 
			get {
				if (m_hdpiDisabledLargeImage != null)
					return m_hdpiDisabledLargeImage;

				if (m_hdpiInternalDisabledLargeImage == null)
					PrepareDisabledImage (m_hdpiLargeImage, false, true, true, m_transparentColor);

				return m_hdpiInternalDisabledLargeImage;
			}
			set {
				if ((object) value != (object) m_hdpiDisabledLargeImage)
				{
					if (m_hdpiDisabledLargeImage != null)
						m_hdpiDisabledLargeImage.Dispose();
					if (m_hdpiInternalDisabledLargeImage != null)
						m_hdpiInternalDisabledLargeImage.Dispose();

					m_hdpiInternalDisabledLargeImage = null;

					if (value != null)
					{
						m_hdpiDisabledLargeImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiDisabledLargeImage);
					}
					else
						m_hdpiDisabledLargeImage = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the disabled image of the command.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		/// <remarks>This is a default toolbar button image for use when the button is disabled.</remarks>
		public Bitmap		HDPIDisabledImage
		{ 
			get {
				if (m_hdpiDisabledImage != null)
					return m_hdpiDisabledImage;

				// The generator is called only when an HDPI hi-color source exists. Without one
				// this returns null and does not use the normal-resolution disabled image.
				if (m_hdpiInternalDisabledImage == null && m_hdpiHiColorImage != null)
					PrepareDisabledImage (m_hdpiHiColorImage, 
							false /* Is menu */,
							false /* Is large*/,
							true /* Is HDPI */,
							m_transparentColor);

				return m_hdpiInternalDisabledImage;
			}
			set {
				if ((object) value != (object) m_hdpiDisabledImage)
				{
					if (m_hdpiDisabledImage != null)
						m_hdpiDisabledImage.Dispose();
					if (m_hdpiInternalDisabledImage != null)
						m_hdpiInternalDisabledImage.Dispose();

					m_hdpiInternalDisabledImage = null;

					if (value != null)
					{
						m_hdpiDisabledImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiDisabledImage);
					}
					else
						m_hdpiDisabledImage = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the HDPI disabled menu image of the command.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Bitmap" /> image.</value>
		/// <remarks>This is a default menu image for use when the <see cref="System.Windows.Forms.MenuItem" /> is disabled.</remarks>
		public Bitmap		HDPIDisabledMenuImage
		{ 
			get {
				if (m_hdpiDisabledMenuImage != null)
					return m_hdpiDisabledMenuImage;

				if (m_hdpiInternalDisabledMenuImage == null && m_hdpiHiColorImage != null)
					PrepareDisabledImage (m_hdpiHiColorImage, 
							true /* Is menu */,
							false /* Is large*/,
							true /* Is HDPI */,
							m_transparentColor);

				return m_hdpiInternalDisabledMenuImage;
			}
			set {
				if ((object) value != (object) m_hdpiDisabledMenuImage)
				{
					if (m_hdpiDisabledMenuImage != null)
						m_hdpiDisabledMenuImage.Dispose();
					if (m_hdpiInternalDisabledMenuImage != null)
						m_hdpiInternalDisabledMenuImage.Dispose();

					m_hdpiInternalDisabledMenuImage = null;

					if (value != null)
					{
						m_hdpiDisabledMenuImage = value.Clone() as Bitmap;
						MakeTransparentImage (m_hdpiDisabledMenuImage);
					}
					else
						m_hdpiDisabledMenuImage = null;
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the usage frequency (number of times a command was used).
		/// </summary>
		public int			UsageFrequency
		{ 
			get { return m_usageFrequency; }
			set { m_usageFrequency = value; }
		}

		/// <summary>
		/// Gets or sets the flyby text for the command.
		/// </summary>
		public string		MessageString
		{
			get { return m_messageString; }
			set { m_messageString = value; }
		}

		/// <summary>
		/// Gets or sets the name of the group that the command belongs to.
		/// </summary>
		public string		Group
		{
			get { return m_group; }
			set { m_group = value; }
		}

		/// <summary>
		/// Gets or sets the parent path of the command.
		/// </summary>
		public string		ParentPath
		{
			get { return m_parentPath; }
			set { m_parentPath = value; }
		}

		/// <summary>
		/// Gets or sets the index in the menu.
		/// </summary>
		public int			GroupIndexInCategoryList
		{
			get { return m_groupIndexInCategoryList; }
			set { m_groupIndexInCategoryList = value; }
		}

		/// <summary>
		/// Gets or sets the index in the toolbar.
		/// </summary>
		public int			CommandIndexInCommandList
		{
			get { return m_commandIndexInCommandList; }
			set { m_commandIndexInCommandList = value; }
		}

		/// <summary>
		/// Gets the shortcut array.
		/// </summary>
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXShortcutsCollectionEditor), typeof (UITypeEditor))]
		public ArrayList	ShortcutsCollection
		{ 
			get { return m_shortcuts; }
		}

		/// <summary>
		/// Gets the user shortcut array.
		/// </summary>
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXShortcutsCollectionEditor), typeof (UITypeEditor))]
		public ArrayList	UserShortcutsCollection
		{ 
			get { return m_userShortcuts; }
		}

		#region Item List

		/// <summary>
		/// Gets the ArrayList containing the items.
		/// </summary>
		[Browsable (false)]
		public ArrayList ItemList
		{
			get {
				// Created on first access, so callers never get null from this property.
				if (m_itemList == null)
					m_itemList = new ArrayList();

				return m_itemList; 
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of items in the list.
		/// </summary>
		[DefaultValue(10)]
		[Category("FenvaVo - ItemList")]
		public int MaxItemListItems
		{
			get { return m_maxItemListItems; }
			set { m_maxItemListItems = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of items displayed in the list.
		/// </summary>
		[DefaultValue(10)]
		[Category("FenvaVo - ItemList")]
		public int MaxItemListDisplayedItems
		{
			get { return m_maxItemListDisplayedItems; }
			set { m_maxItemListDisplayedItems = value; }
		}

		/// <summary>
		/// Gets or sets if the items should be preceeded with index numbers.
		/// </summary>
		[DefaultValue(true)]
		[Category("FenvaVo - ItemList")]
		public bool NumberItemList
		{
			get { return m_numberItemList; }
			set { m_numberItemList = value; }
		}
		#endregion

		#region Miscellaneous

		/// <summary>
		/// Gets or sets the <see cref="CommandManager"/> that the command belongs to.
		/// </summary>
		[Browsable (false)]
		public CommandManager ParentCommandManager
		{
			get { return m_parentCommandManager; }
			set { m_parentCommandManager = value;	}
		}

		/// <summary>
		/// Gets or sets the default key tip to use for the command.
		/// </summary>
		public string KeyTip
		{
			get { return m_sKeyTip; }
			set { m_sKeyTip = value; }
		}

		#endregion
		#endregion

		#region Methods
		
		/// <summary>
		/// Finds the specified shortcut in the user shortcuts collection.
		/// </summary>
		/// <returns>The command ID if the shortcut is found; otherwise -1.</returns>
		public int FindShortcutCommand(int keyData)
		{
			// Returns this entry's ID on the first match and -1 when there is no match or the list
			// is empty.
			if (m_userShortcuts != null)
			{
				for (int i = 0; i < m_userShortcuts.Count; i++)
				{
					// Each user shortcut must be a boxed int. A boxed Keys or Shortcut value
					// throws InvalidCastException on this unboxing cast.
					if (((int) m_userShortcuts[i]) == keyData)
					{
						return CommandID;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Specifies if this entry has the desired shortcut.
		/// </summary>
		/// <param name="objSearch">Shortcut to search.</param>
		/// <param name="userShortcut">Search in the user's custom array or in the default one.</param>
		/// <returns>A <see cref="CommandEntry" />.</returns>
		/// <remarks>Passed parameter can be <see cref="System.Windows.Forms.Keys" /> or <see cref="System.Windows.Forms.Shortcut" /> with an <see cref="int" /> value.</remarks>
		public CommandEntry HasShortcut (object objSearch, bool userShortcut)
		{
			ArrayList arShortcut;
			
			if (userShortcut)
				arShortcut = m_userShortcuts;
			else
				arShortcut = m_shortcuts;

			if (arShortcut != null)
			{
				for (int i = 0; i < arShortcut.Count; i++)
				{
					// Equals on boxed values also compares types. So a Keys value does not match
					// an int or Shortcut with the same number; the caller must pass the same type
					// that was stored.
					if (arShortcut[i].Equals (objSearch))
					{
						return this;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Adds a shortcut to the collection.
		/// </summary>
		/// <param name="shortcut"><see cref="System.Windows.Forms.Keys" /> or <see cref="System.Windows.Forms.Shortcut" /> with an <see cref="int" /> value.</param>
		/// <remarks>If this shortcut already exists, it will not be added.</remarks>
		public void AddShortcut (object shortcut)
		{
			// Duplicates are checked only against the default list. A shortcut that is new there
			// is appended to both the default and the user list, which keeps the two in step.
			if (!m_shortcuts.Contains(shortcut))
			{
				m_shortcuts.Add(shortcut);
				m_userShortcuts.Add(shortcut);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Adds a shortcut to the collection.
		/// </summary>
		/// <param name="shortcut">The <see cref="System.Windows.Forms.Shortcut" /> to add.</param>
		public void AddShortcut (Shortcut shortcut)
		{
			if (!m_shortcuts.Contains(shortcut))
			{
				m_shortcuts.Add(shortcut);
				m_userShortcuts.Add(shortcut);
			}
			
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the user shortcuts collection to its default.
		/// </summary>
		public void ResetShortcuts()
		{
			// The old user list is emptied before being replaced, so any outside reference to it
			// sees an empty list. The clone is a separate list, so later user edits leave the
			// defaults untouched.
			m_userShortcuts.Clear();
			m_userShortcuts = m_shortcuts.Clone() as ArrayList;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns the CommandEntry as a System.String.
		/// </summary>
		/// <returns>System.String.</returns>
		public override string ToString() {
			// CommandName starts as an empty string, so an entry with no name shows as empty text.
			return m_commandName;
		}

		/// <summary>
		/// Cleans internal images (disabled, etc.).
		/// </summary>
		public void CleanInternalImages (bool menuImages)
		{
			// The flag selects one of the two cache groups, toolbar or menu, each covering both
			// normal and HDPI images. Both groups must be cleared when something shared by both
			// changes, such as the transparent color.
			if (!menuImages)
			{
				if (m_internalDisabledLargeImage != null)
				{
					m_internalDisabledLargeImage.Dispose ();
					m_internalDisabledLargeImage = null;
				}

				if (m_internalDisabledImage != null)
				{
					m_internalDisabledImage.Dispose ();
					m_internalDisabledImage = null;
				}

				if (m_internalFadedImage != null)
				{
					m_internalFadedImage.Dispose ();
					m_internalFadedImage = null;
				}

				if (m_internalShadowImage != null)
				{
					m_internalShadowImage.Dispose();
					m_internalShadowImage = null;
				}

				if (m_hdpiInternalDisabledLargeImage != null)
				{
					m_hdpiInternalDisabledLargeImage.Dispose();
					m_hdpiInternalDisabledLargeImage = null;
				}

				if (m_hdpiInternalDisabledImage != null)
				{
					m_hdpiInternalDisabledImage.Dispose();
					m_hdpiInternalDisabledImage = null;
				}

				if (m_hdpiInternalFadedImage != null)
				{
					m_hdpiInternalFadedImage.Dispose();
					m_hdpiInternalFadedImage = null;
				}

				if (m_hdpiInternalShadowImage != null)
				{
					m_hdpiInternalShadowImage.Dispose();
					m_hdpiInternalShadowImage = null;
				}
			}
			else
			{
				if (m_internalShadowMenuImage != null)
				{
					m_internalShadowMenuImage.Dispose ();
					m_internalShadowMenuImage = null;
				}

				if (m_internalDisabledMenuImage != null)
				{
					m_internalDisabledMenuImage.Dispose ();
					m_internalDisabledMenuImage = null;
				}

				if (m_internalFadedMenuImage != null)
				{
					m_internalFadedMenuImage.Dispose ();
					m_internalFadedMenuImage = null;
				}

				if (m_hdpiInternalShadowMenuImage != null)
				{
					m_hdpiInternalShadowMenuImage.Dispose();
					m_hdpiInternalShadowMenuImage = null;
				}

				if (m_hdpiInternalDisabledMenuImage != null)
				{
					m_hdpiInternalDisabledMenuImage.Dispose();
					m_hdpiInternalDisabledMenuImage = null;
				}

				if (m_hdpiInternalFadedMenuImage != null)
				{
					m_hdpiInternalFadedMenuImage.Dispose();
					m_hdpiInternalFadedMenuImage = null;
				}
			}
		}

		/// <summary>
		/// MakeTransparentImage.
		/// </summary>
		public void MakeTransparentImage (Bitmap image)
		{
			// Only makes transparency if the image exits and the color is not empty.
			if (image != null && m_transparentColor != Color.Empty)
			{
				// Is image transparency compatible?
				if (!image.RawFormat.Equals (ImageFormat.Icon))
					image.MakeTransparent (m_transparentColor);
			}

			GC.KeepAlive (this);
		}


		/// <summary>
		/// Gets the disabled image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetDisabledImage()
		{
			// Returns only the explicitly assigned image, never a generated one. Use DisabledImage
			// for the fallback.
			return m_disabledImage;
		}

		/// <summary>
		/// Gets the disabled menu image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetDisabledMenuImage()
		{
			return m_disabledMenuImage;
		}

		/// <summary>
		/// Gets the disabled large image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetDisabledLargeImage()
		{
			return m_disabledLargeImage;
		}

		/// <summary>
		/// Gets the HPDI disabled image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetHDPIDisabledImage()
		{
			return m_hdpiDisabledImage;
		}

		/// <summary>
		/// Gets the HDPI disabled menu image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetHDPIDisabledMenuImage()
		{
			return m_hdpiDisabledMenuImage;
		}

		/// <summary>
		/// Gets the HDPI disabled large image.
		/// </summary>
		/// <returns>A <see cref="System.Drawing.Bitmap" />.</returns>
		public Bitmap GetHDPIDisabledLargeImage()
		{
			return m_hdpiDisabledLargeImage;
		}
		#region Private methods

		/// <summary>
		/// PrepareDisabledImage.
		/// </summary>
		private void PrepareDisabledImage (Bitmap srcImage, 
			bool isMenu, 
			bool isLarge,
			bool isHDPI,
			Color transparentColor)
		{
			// A missing source leaves the cache null, so the getter returns null and tries again
			// on the next call.
			if (srcImage == null)
				return;

			// The colors and gray percentage are read at build time. A cached image keeps the old
			// look after the visual manager changes until the caches are cleared.
			Color disabledColor = FenvaVo.Visualization.VisualManager.GetInstance().GetToolbarDisabledColor();

			Bitmap disabledImage = FenvaVo.Shared.DrawManager.CreateDisabledImage (
					srcImage, 
					FenvaVo.Visualization.VisualManager.GetInstance().GetGrayPercentage (),
					transparentColor,
					false, 
					disabledColor,
					FenvaVo.Visualization.VisualManager.GetInstance().VisualData.ClrBtnHilite);

			if (isHDPI)
			{
				// The menu flag is checked before the large flag, so a call with both set stores
				// into the menu slot.
				if (isMenu)
					m_hdpiInternalDisabledMenuImage = disabledImage;
				else if (isLarge)
					m_hdpiInternalDisabledLargeImage = disabledImage;
				else
					m_hdpiInternalDisabledImage = disabledImage;
			}
			else
			{
				if (isMenu)
					m_internalDisabledMenuImage = disabledImage;
				else if (isLarge)
					m_internalDisabledLargeImage = disabledImage;
				else
					m_internalDisabledImage = disabledImage;
			}
		}

		/// <summary>
		/// PrepareShadowImage.
		/// </summary>
		private void PrepareShadowImage (Bitmap srcImage, 
			bool isMenu,
			bool isHDPI,
			Color transparentColor)
		{
			if (srcImage == null)
				return;

			Bitmap shadowImage;
			// When the visual manager does not use shadowed highlighted images, the cache is set
			// to null. Each later getter call then runs this check again instead of caching a
			// result.
			if (FenvaVo.Visualization.VisualManager.GetInstance().IsShadowHighlightedImage ())
			{
				shadowImage = FenvaVo.Shared.DrawManager.CreateShadowImage (srcImage, FenvaVo.Visualization.VisualManager.GetInstance().VisualData.ClrBarShadow);
			}
			else
			{
				shadowImage = null;
			}

			if (isHDPI)
			{
				if (isMenu)
					m_hdpiInternalShadowMenuImage = shadowImage;
				else
					m_hdpiInternalShadowImage = shadowImage;
			}
			else
			{
				if (isMenu)
					m_internalShadowMenuImage = shadowImage;
				else
					m_internalShadowImage = shadowImage;
			}
		}

		/// <summary>
		/// PrepareFadedImage.
		/// </summary>
		private void PrepareFadedImage (Bitmap srcImage,
			bool isMenu,
			bool isHDPI,
			Color transparentColor)
		{
			if (srcImage == null)
				return;

			Bitmap fadedImage;
			if (FenvaVo.Visualization.VisualManager.GetInstance().IsFadeInactiveImage ())
			{
				// Indexed sources get no faded image, because CreateFadedImage sets pixels, which
				// indexed formats refuse; others, such as the 32bpp ARGB that the setters'
				// transparency makes, get one.
				if ((srcImage.PixelFormat & PixelFormat.Indexed) == 0)
				{
					fadedImage = FenvaVo.Shared.DrawManager.CreateFadedImage (srcImage);
				}
				else
				{
					fadedImage = null;
				}
			}
			else
			{
				fadedImage = null;
			}

			if (isHDPI)
			{
				if (isMenu)
					m_hdpiInternalFadedMenuImage = fadedImage;
				else
					m_hdpiInternalFadedImage = fadedImage;
			}
			else
			{
				if (isMenu)
					m_internalFadedMenuImage = fadedImage;
				else
					m_internalFadedImage = fadedImage;
			}
		}
		#endregion
		#endregion
	}
}
