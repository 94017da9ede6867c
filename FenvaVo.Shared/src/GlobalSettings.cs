using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FenvaVo.Shared
{
	/// <summary>
	/// The GlobalSettings is an internal class for the common values.
	/// </summary>
	public class GlobalSettings
	{
		#region Public members
		/// <summary>
		/// These fields copy SystemInformation when the type is loaded and do not follow later
		/// system changes; call ResetSystemSizes to refresh them.
		/// </summary>
		public static Size Border3DSize = SystemInformation.Border3DSize;
		public static Size BorderSize = SystemInformation.BorderSize;
		public static Size FixedFrameBorderSize = SystemInformation.FixedFrameBorderSize;
		public static Size CaptionButtonSize = SystemInformation.CaptionButtonSize;
		public static Size FrameBorderSize = SystemInformation.FrameBorderSize;

		public static int CaptionHeight = SystemInformation.CaptionHeight;
        public static int MultiplyFactor = SystemInformation.BorderMultiplierFactor;
		public static bool IsFontSmoothingEnabled = true;

		public static Size ToolWindowCaptionButtonSize = SystemInformation.ToolWindowCaptionButtonSize;
		public static int ToolWindowCaptionHeight = SystemInformation.ToolWindowCaptionHeight;

		public static Size SmallIconSize = SystemInformation.SmallIconSize;

	    /// <summary>
		/// Gets or sets the current <b>Windows 95/98/NT/2000/XP</b> serialization culture.  
		/// By default, this value is set to EN-US culture.
		/// </summary>
		public static CultureInfo SerializationCulture;

		/// <summary>
		/// Gets or sets the current <b>Windows</b> design mode.  
		/// </summary>
		public static bool DesignMode { get; set; }
		
		/// <summary>
		/// Gets or sets the customize mode.  
		/// </summary>
		public static bool IsCustomizeMode { get; set; }
		
		/// <summary>
		/// Gets or sets an indication that the control drawing is on the glass.
		/// </summary>
		public static bool GlassMode { get; set; }
		
		/// <summary>
		/// Gets or sets initialization complete indication.  
		/// </summary>
		public static bool InitComplete { get; set; }
		
		/// <summary>
		/// Gets or sets the desktop bits per pixel.  
		/// </summary>
		public static int BitsPerPixel;
		
		/// <summary>
		/// Gets or sets the use low color images flag.  
		/// </summary>
		public static bool UseLowColorImages;
		
		/// <summary>
		/// Gets or sets the current <b>Windows</b> caption button corners.  
		/// </summary>
		public static CornersType WindowCornersType 
			= CornersType.Default;

		/// <summary>
		/// Resets the system values.  
		/// </summary>
		public static void ResetSystemSizes()
		{
            // Reloads every cached metric from SystemInformation, for example after the user
            // changes display or theme settings.
            GlobalSettings.Border3DSize = SystemInformation.Border3DSize;
			GlobalSettings.BorderSize = SystemInformation.BorderSize;
			GlobalSettings.FixedFrameBorderSize = SystemInformation.FixedFrameBorderSize;
			GlobalSettings.CaptionButtonSize = SystemInformation.CaptionButtonSize;

			GlobalSettings.CaptionHeight = SystemInformation.CaptionHeight;

            GlobalSettings.ToolWindowCaptionButtonSize = SystemInformation.ToolWindowCaptionButtonSize;
			GlobalSettings.ToolWindowCaptionHeight = SystemInformation.ToolWindowCaptionHeight;

			GlobalSettings.SmallIconSize = SystemInformation.SmallIconSize;
            GlobalSettings.MultiplyFactor = SystemInformation.BorderMultiplierFactor;
			GlobalSettings.FrameBorderSize = SystemInformation.FrameBorderSize;
			// Font smoothing is forced back to true here rather than read from the system.
			GlobalSettings.IsFontSmoothingEnabled = true;
		}

		/// <summary>
		/// Sets the current <b>Windows OS</b> caption buttons corners type.  
		/// </summary>
		/// <param name="type">The enum <see cref="CornersType">CornersType</see>.</param>
		public static void SetWindowCornersType(CornersType type)
		{
			// Setting the same type again raises no notification, so listeners are only redrawn on
			// a real change.
			if (GlobalSettings.WindowCornersType != type)
			{
				GlobalSettings.WindowCornersType = type;
				GlobalNotifier.GetInstance().FireWindowCornersTypeChanged();
			}
		}

		/// <summary>
		/// Initializes an internal the class GlobalSettings.Globals.
		/// </summary>
		protected static GlobalSettings globalSettings = new GlobalSettings();

        
        public static int DragFrameThiknessFloat;
        public static int DragFrameThiknessDock;
		#endregion
		
		#region Private members
		/// <summary>
		/// Instances are never created from outside; the static globalSettings field runs this once
		/// at type initialization, and m_bIsInitialized keeps a second run from resetting values
		/// that callers may have changed since.
		/// </summary>
		private GlobalSettings()
		{
			if (!m_bIsInitialized)
			{
				// A fixed culture keeps the strings written by CommonStateSerializer readable on
				// machines with other regional settings; the second argument turns off user
				// overrides of that culture.
				GlobalSettings.SerializationCulture = new CultureInfo("en-US", false);
				m_bIsInitialized = true;
				GlobalSettings.UseLowColorImages = false;
				// InitComplete must be true before any CollectionWithEvents raises events, because
				// DisableEvents reports true while it is false.
				GlobalSettings.InitComplete = true;
				GlobalSettings.GlassMode = false;
				GlobalSettings.DesignMode = false;
				GlobalSettings.IsCustomizeMode = false;
				GlobalSettings.IsBackStageMode = false;
                GlobalSettings.IsQATAboveRibbon = true;
				// Starts at 16 until something sets the real desktop depth.
				GlobalSettings.BitsPerPixel = 16;
			}
		}


		/// <summary>
		/// Indicates whether this GlobalSettings instance has been initialized.
		/// </summary>
		protected static bool m_bIsInitialized;

		public static bool IsWindows7 = false;

        public static bool IsWindows11 = false;

		/// <summary>
		/// Gets or sets the current backstage mode.  
		/// </summary>
		public static bool IsBackStageMode { get; set; }

		/// <summary>
		/// Gets or sets the QAT location indicator (<c>true</c> = above the ribbon).  
		/// </summary>
		public static bool IsQATAboveRibbon { get; set; }
		#endregion
	}
}
