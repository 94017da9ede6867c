using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Windows;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using CP = System.Windows.Forms.ControlPaint;
using ButtonState = FenvaVo.Shared.ButtonState;

namespace FenvaVo.Visualization
{
	/// <summary>
	/// Summary description for VisualStyle.
	/// </summary>
	public partial class VisualManager : IDisposable
	{
		/// <summary>
		/// The process-wide current manager handed out by GetInstance. It stays null until Create
		/// or SetDefaultManager fills it, and the VisualStyle overload of SetDefaultManager sets it
		/// back to null so that the next GetInstance call builds a fresh one.
		/// </summary>
		protected static VisualManager m_VisManager = null;
		/// <summary>
		/// The style Create reads when it has to build the current manager. Only the VisualStyle
		/// overload of SetDefaultManager changes it, so installing a manager object directly leaves
		/// this value, and CurrentVisualStyle, as they were.
		/// </summary>
		protected static VisualStyle m_Style = VisualStyle.Default;

		/// <summary>
		/// These per-style instances are filled lazily by CreateTemporary, one for each style it
		/// knows, and are kept for the life of the process. Nothing in this class installs them as
		/// the current manager or disposes them.
		/// </summary>
		protected static VisualManager m_VisManager2003 = null;
		protected static VisualManager m_VisManagerXP = null;
		protected static VisualManager m_VisManager2000 = null;
		protected static VisualManager m_VisManagerVS2005 = null;
		protected static VisualManager m_VisManagerVS2008 = null;
		protected static VisualManager m_VisManagerVS2007Luna = null;
		protected static VisualManager m_VisManagerVS2007Aqua = null;
		protected static VisualManager m_VisManagerVS2007Silver = null;
		protected static VisualManager m_VisManagerVS2007SObsidian = null;
		protected static VisualManager m_VisManagerCarbon = null;
		protected static VisualManager m_VisManagerVS2010Blue = null;
		protected static VisualManager m_VisManagerVS2010Black = null;
		protected static VisualManager m_VisManagerVS2010Silver = null;
		protected static VisualManager m_VisManagerVS2013Blue = null;
		protected static VisualManager m_VisManagerVS2013Dark = null;
		protected static VisualManager m_VisManagerVS2013Light = null;
		protected static VisualManager m_VisManager2013White = null;
		protected static VisualManager m_VisManager2013LightGray = null;
		protected static VisualManager m_VisManager2013DarkGray = null;
		protected static VisualManager m_VisManager2016Colorful = null;
		protected static VisualManager m_VisManager2016DarkGray = null;
		protected static VisualManager m_VisManager2016White = null;

		/// <summary>
		/// Lazily built tab strip color tables, one per TabStripStyle family, filled by the
		/// Init*TabStripColors methods the first time GetTabStripColors needs them.
		/// OnUpdateSystemColors resets only the default and Excel tables, so the VS2005, WinXP
		/// buttons and flat tables keep the colors they were built with until an Init method
		/// replaces them.
		/// </summary>
		protected TabStripColorDef m_tabStripColorsDefault = null;
		protected TabStripColorDef m_tabStripColorsExcel = null;
		protected TabStripColorDef m_tabStripColorsVS2005 = null;
		protected TabStripColorDef m_tabStripColorsWinXPButtons = null;
		protected TabStripColorDef m_tabStripColorsFlat = null;

		/// <summary>
		/// Shared brushes, pens, fonts and system colors that almost every drawing method reads.
		/// Dispose(true) releases it, and SystemColorsChanged refreshes its fonts and colors before
		/// the cached tables are dropped.
		/// </summary>
		protected readonly GlobalVisualData m_visualData;
		/// <summary>
		/// Design-time settings; in this class only OnDrawDesignGroupSelection reads it, for the
		/// group selection outline color.
		/// </summary>
		protected readonly DesignTimeDef m_designData;

		/// <summary>
		/// Theme variants for the Office and Visual Studio families. Each Set*Style method writes
		/// one of these and, only when the value really changes, refreshes the current manager and
		/// raises the change notification.
		/// </summary>
		protected Office2007Style m_Office2007Style = Office2007Style.LunaBlue;
		protected Office2010Style m_Office2010Style = Office2010Style.Black;
		protected VisualStudio2013Style m_VS2013Style = VisualStudio2013Style.Blue;
		protected Office2013Style m_Office2013Style = Office2013Style.LightGray;
		protected Office2016Style m_Office2016Style = Office2016Style.Colorful;

		/// <summary>
		/// Returned unchanged by GetMenuShadowDepth.
		/// </summary>
		protected int MenuShadowDepth = 4;
		/// <summary>
		/// IsMenuFlatLook returns this flag; OnDrawButtonSeparator reads it directly and
		/// OnDrawComboBorder chooses its flat frame through IsMenuFlatLook.
		/// </summary>
		protected bool MenuFlatLook = false;
		/// <summary>
		/// Returned by IsShadowHighlightedImage.
		/// </summary>
		protected bool ShadowHighlightedImage = true;
		protected bool EmbossDisabledImage = false;
		/// <summary>
		/// Returned by IsFadeInactiveImage.
		/// </summary>
		protected bool FadeInactiveImage = false;
		/// <summary>
		/// Base color passed to DrawManager.DrawShadow by OnDrawRibbonCategory; it is Color.Empty
		/// unless a derived look sets it.
		/// </summary>
		protected Color ColorMenuShadowBase = Color.Empty;
		/// <summary>
		/// Zero limits OnFillButtonInterior to menu buttons placed on popup menu bars; any non-zero
		/// value lets every button reach the checked-state fill. Exposed through
		/// EnableToolbarButtonFill.
		/// </summary>
		private int m_bEnableToolbarButtonFill = 0;
		private bool m_bSetToolbarRoundedCorners = false;
		private bool m_bOverlapAHButtons = false;
		/// <summary>
		/// Exposed through DockingPaneBorders; starts with no border on any side.
		/// </summary>
		private Padding m_DockingPaneBorders = new Padding(0);
		/// <summary>
		/// Exposed through DockingPaneEmbeddedControlBorders; starts with 3 pixels on the left,
		/// right and bottom and none on top.
		/// </summary>
		private Padding m_DockingPaneEmbeddedControlBorders = new Padding(3, 0, 3, 3);


		/// <summary>
		/// Destructor
		/// </summary>
		~VisualManager()
		{
			// The finalizer passes false, and Dispose(bool) does nothing in that case, so the
			// shared visual data is released only by an explicit Dispose call.
			Dispose(false);
		}

		private void InternalDispose()
		{
		}

		/// <summary>
		/// Dispose
		/// </summary>
		protected virtual void Dispose(bool bDesposing)
		{
			// Other managed objects are touched only on the explicit path, because during
			// finalization they may already have been finalized themselves.
			if (true == bDesposing)
			{
				// The finally block makes sure the visual data is disposed even if InternalDispose
				// throws.
				try
				{
					InternalDispose();
				}
				finally
				{
					m_visualData.Dispose();
				}
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after Dispose(true) stops the finalizer from running a
			// second, empty dispose pass later.
			GC.SuppressFinalize(this);
			// GC.KeepAlive keeps this instance reachable up to this point, so the garbage
			// collector cannot treat it as dead and run its finalizer while the method is still
			// working. Most methods below end with the same call for the same reason.
			GC.KeepAlive(this);
		}

		// Check operations:
		/// <summary>
		/// Check if system supports visual style
		/// </summary>
		public static bool CanUseVisualStyle()
		{
			// All three checks must pass: renderer support, the user's choice to enable visual
			// styles, and operating system support; the ternary only returns the combined result.
			return (VisualStyleRenderer.IsSupported &&
				VisualStyleInformation.IsEnabledByUser &&
				VisualStyleInformation.IsSupportedByOS) ? true : false;
		}

		/// <summary>
		/// Check if the visual manager instance is already created
		/// </summary>
		public static bool IsInstanceCreated()
		{
			// True once Create or SetDefaultManager(VisualManager) has installed a manager, and
			// false again after SetDefaultManager(VisualStyle) clears it.
			return (m_VisManager != null) ? true : false;
		}

		/// <summary>
		/// Set the new visual manager
		/// </summary>
		/// <param name="manager">new visual manager</param>
		public static void SetDefaultManager(VisualManager manager)
		{
			// The outgoing manager is disposed before the new one is stored, so any code still
			// holding the old instance holds a disposed object whose visual data has been
			// released.
			if (m_VisManager != null)
			{
				m_VisManager.Dispose();
				m_VisManager = null;
			}

			// manager must not be null, because it is dereferenced right below. m_Style is not
			// updated here, so CurrentVisualStyle keeps reporting the previously selected style.
			m_VisManager = manager;

			// Colors are refreshed before the change notification, so listeners that repaint in
			// response already see the new manager's state.
			m_VisManager.OnUpdateSystemColors();
			GlobalNotifier.GetInstance().FireVisualManagerChanged();
		}

		/// <summary>
		/// Set the new visual manager
		/// </summary>
		/// <param name="style">visual style</param>
		public static void SetDefaultManager(VisualStyle style)
		{
			// Unlike the overload that takes a manager, this one only records the style. The new
			// manager is built by the next GetInstance call, and the change notification fires
			// from Create at that moment, not here.
			if (m_VisManager != null)
			{
				m_VisManager.Dispose();
				m_VisManager = null;
			}

			m_Style = style;
		}

		/// <summary>
		/// Change the current Office2007 visual style
		/// </summary>
		public void SetOffice2007Style(Office2007Style style)
		{
			// A repeated call with the same variant does nothing, so listeners are notified only
			// on a real change.
			if (m_Office2007Style != style)
			{
				m_Office2007Style = style;

				// The refresh goes through the static current manager, not through this instance,
				// so a current manager must exist; if this object is a temporary one, its own
				// cached tab colors are not reset by this call.
				m_VisManager.OnUpdateSystemColors();
				GlobalNotifier.GetInstance().FireVisualManagerChanged();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Change the current Office2010 visual style
		/// </summary>
		public void SetOffice2010Style(Office2010Style style)
		{
			// Same pattern as SetOffice2007Style: only a real change writes the field, refreshes
			// the current manager's colors and fires the change notification.
			if (m_Office2010Style != style)
			{
				m_Office2010Style = style;

				m_VisManager.OnUpdateSystemColors();
				GlobalNotifier.GetInstance().FireVisualManagerChanged();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Change the current Visual Studio 2013 visual style
		/// </summary>
		public void SetVisualStudio2013Style(VisualStudio2013Style style)
		{
			// Same change-only refresh, for the Visual Studio 2013 variant.
			if (m_VS2013Style != style)
			{
				m_VS2013Style = style;

				m_VisManager.OnUpdateSystemColors();
				GlobalNotifier.GetInstance().FireVisualManagerChanged();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Change the current Office 2013 visual style
		/// </summary>
		public void SetOffice2013Style(Office2013Style style)
		{
			// Same change-only refresh, for the Office 2013 variant.
			if (m_Office2013Style != style)
			{
				m_Office2013Style = style;

				m_VisManager.OnUpdateSystemColors();
				GlobalNotifier.GetInstance().FireVisualManagerChanged();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Change the current Office 2016 visual style
		/// </summary>
		public void SetOffice2016Style(Office2016Style style)
		{
			// Same change-only refresh, for the Office 2016 variant.
			if (m_Office2016Style != style)
			{
				m_Office2016Style = style;

				m_VisManager.OnUpdateSystemColors();
				GlobalNotifier.GetInstance().FireVisualManagerChanged();
			}

			GC.KeepAlive(this);
		}

		// Operations:
		/// <summary>
		/// Returns instance of any visual manager
		/// </summary>
		public static VisualManager GetInstance()
		{
			// Lazy access: the first call, or the first one after SetDefaultManager(VisualStyle),
			// builds the manager for m_Style through Create, which stores it so later calls return
			// the same object.
			if (m_VisManager != null)
				return m_VisManager;

			return Create();
		}

		/// <summary>
		/// Current visual style
		/// </summary>
		public static VisualStyle CurrentVisualStyle
		{
			get
			{
				// Reports the style recorded by SetDefaultManager(VisualStyle), or Default before
				// any such call; it does not follow a manager installed through the other
				// overload.
				return m_Style;
			}
		}

		/// <summary>
		/// Create temprorary visual manager (do not use it for visualizing!!!) 
		/// </summary>
		public static VisualManager CreateTemporary(VisualStyle style)
		{
			// Returns a cached manager for the given style without touching the current one. Each
			// style gets at most one instance, created and color-refreshed on first request and
			// reused afterwards, so every caller asking for the same style shares the same object
			// and its state.
			VisualManager v = null;

			switch (style)
			{
			default:
			// Inherit and any value not listed below get a plain base-class manager, unlike
			// Create, where unlisted values fall back to the Office 2003 look.
			case VisualStyle.Inherit:
				if (m_VisManager2000 == null)
				{
					m_VisManager2000 = new VisualManager();
					m_VisManager2000.OnUpdateSystemColors();
				}
				v = m_VisManager2000;
				break;

			// Default, WinXP and Office2003 share one cached instance.
			case VisualStyle.Default:
			case VisualStyle.WinXP:
			case VisualStyle.Office2003:
				if (m_VisManager2003 == null)
				{
					m_VisManager2003 = new VisualManager2003();
					m_VisManager2003.OnUpdateSystemColors();
				}
				v = m_VisManager2003;
				break;

			case VisualStyle.OfficeXP:
				if (m_VisManagerXP == null)
				{
					m_VisManagerXP = new VisualManagerXP();
					m_VisManagerXP.OnUpdateSystemColors();
				}
				v = m_VisManagerXP;
				break;

			case VisualStyle.VisualStudio2005:
				if (m_VisManagerVS2005 == null)
				{
					m_VisManagerVS2005 = new VisualManagerVS2005();
					m_VisManagerVS2005.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2005;
				break;

			case VisualStyle.Carbon:
				if (m_VisManagerCarbon == null)
				{
					m_VisManagerCarbon = new VisualManagerCarbon();
					m_VisManagerCarbon.OnUpdateSystemColors();
				}
				v = m_VisManagerCarbon;
				break;

			case VisualStyle.VisualStudio2008:
				if (m_VisManagerVS2008 == null)
				{
					m_VisManagerVS2008 = new VisualManagerVS2008();
					m_VisManagerVS2008.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2008;
				break;

			// Each Office 2007 entry holds its own VisualManager2007 built with its variant, so
			// calling SetOffice2007Style on one of them leaves the others unchanged.
			case VisualStyle.Office2007_Luna:
				if (m_VisManagerVS2007Luna == null)
				{
					m_VisManagerVS2007Luna = new VisualManager2007(Office2007Style.LunaBlue);
					m_VisManagerVS2007Luna.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2007Luna;
				break;

			case VisualStyle.Office2007_Aqua:
				if (m_VisManagerVS2007Aqua == null)
				{
					m_VisManagerVS2007Aqua = new VisualManager2007(Office2007Style.Aqua);
					m_VisManagerVS2007Aqua.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2007Aqua;
				break;

			case VisualStyle.Office2007_Obsidian:
				if (m_VisManagerVS2007SObsidian == null)
				{
					m_VisManagerVS2007SObsidian = new VisualManager2007(Office2007Style.ObsidianBlack);
					m_VisManagerVS2007SObsidian.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2007SObsidian;
				break;

			case VisualStyle.Office2007_Silver:
				if (m_VisManagerVS2007Silver == null)
				{
					m_VisManagerVS2007Silver = new VisualManager2007(Office2007Style.Silver);
					m_VisManagerVS2007Silver.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2007Silver;
				break;

			// The Office 2010, Visual Studio 2013, Office 2013 and Office 2016 entries follow the
			// same rule: one instance per variant, built with that variant.
			case VisualStyle.Office2010_Blue:
				if (m_VisManagerVS2010Blue == null)
				{
					m_VisManagerVS2010Blue = new VisualManager2010(Office2010Style.Blue);
					m_VisManagerVS2010Blue.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2010Blue;
				break;

			case VisualStyle.Office2010_Black:
				if (m_VisManagerVS2010Black == null)
				{
					m_VisManagerVS2010Black = new VisualManager2010(Office2010Style.Black);
					m_VisManagerVS2010Black.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2010Black;
				break;

			case VisualStyle.Office2010_Silver:
				if (m_VisManagerVS2010Silver == null)
				{
					m_VisManagerVS2010Silver = new VisualManager2010(Office2010Style.Silver);
					m_VisManagerVS2010Silver.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2010Silver;
				break;

			case VisualStyle.VisualStudio2013_Blue:
				if (m_VisManagerVS2013Blue == null)
				{
					m_VisManagerVS2013Blue = new VisualManagerVS2013(VisualStudio2013Style.Blue);
					m_VisManagerVS2013Blue.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2013Blue;
				break;

			case VisualStyle.VisualStudio2013_Dark:
				if (m_VisManagerVS2013Dark == null)
				{
					m_VisManagerVS2013Dark = new VisualManagerVS2013(VisualStudio2013Style.Dark);
					m_VisManagerVS2013Dark.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2013Dark;
				break;

			case VisualStyle.VisualStudio2013_Light:
				if (m_VisManagerVS2013Light == null)
				{
					m_VisManagerVS2013Light = new VisualManagerVS2013(VisualStudio2013Style.Light);
					m_VisManagerVS2013Light.OnUpdateSystemColors();
				}
				v = m_VisManagerVS2013Light;
				break;

			case VisualStyle.Office2013_White:
				if (m_VisManager2013White == null)
				{
					m_VisManager2013White = new VisualManager2013(Office2013Style.White);
					m_VisManager2013White.OnUpdateSystemColors();
				}
				v = m_VisManager2013White;
				break;

			case VisualStyle.Office2013_DarkGray:
				if (m_VisManager2013DarkGray == null)
				{
					m_VisManager2013DarkGray = new VisualManager2013(Office2013Style.DarkGray);
					m_VisManager2013DarkGray.OnUpdateSystemColors();
				}
				v = m_VisManager2013DarkGray;
				break;

			case VisualStyle.Office2013_LightGray:
				if (m_VisManager2013LightGray == null)
				{
					m_VisManager2013LightGray = new VisualManager2013(Office2013Style.LightGray);
					m_VisManager2013LightGray.OnUpdateSystemColors();
				}
				v = m_VisManager2013LightGray;
				break;

			case VisualStyle.Office2016_Colorful:
				if (m_VisManager2016Colorful == null)
				{
					m_VisManager2016Colorful = new VisualManager2016(Office2016Style.Colorful);
					m_VisManager2016Colorful.OnUpdateSystemColors();
				}
				v = m_VisManager2016Colorful;
				break;

			case VisualStyle.Office2016_DarkGray:
				if (m_VisManager2016DarkGray == null)
				{
					m_VisManager2016DarkGray = new VisualManager2016(Office2016Style.DarkGray);
					m_VisManager2016DarkGray.OnUpdateSystemColors();
				}
				v = m_VisManager2016DarkGray;
				break;

			case VisualStyle.Office2016_White:
				if (m_VisManager2016White == null)
				{
					m_VisManager2016White = new VisualManager2016(Office2016Style.White);
					m_VisManager2016White.OnUpdateSystemColors();
				}
				v = m_VisManager2016White;
				break;
			}

			// Never null, because every branch, the default included, assigns a cached instance
			// before the switch ends.
			return v;
		}

		/// <summary>
		/// Visual global data
		/// </summary>
		public GlobalVisualData VisualData
		{
			get
			{
				return m_visualData;
			}
		}

		/// <summary>
		/// Design time data
		/// </summary>
		public DesignTimeDef DesignData
		{
			get
			{
				return m_designData;
			}
		}

		public void SystemColorsChanged()
		{
			// Fonts and system colors in the shared data are refreshed first, so the tab strip
			// tables rebuilt later by GetTabStripColors read the new values.
			m_visualData.UpdateFonts();
			m_visualData.UpdateSysColors();

			OnUpdateSystemColors();
		}

		/// <summary>
		/// The base behaviour only drops the default and Excel tab strip tables, which
		/// GetTabStripColors rebuilds on its next call. Create, CreateTemporary and
		/// SetDefaultManager also call this hook on a new manager, not only on system color
		/// changes.
		/// </summary>
		protected virtual void OnUpdateSystemColors()
		{
			m_tabStripColorsDefault = null;
			m_tabStripColorsExcel = null;
		}

		protected static VisualManager Create()
		{
			// Builds the manager for m_Style and stores it as the current one before returning it.
			// Default, WinXP, Office2003, Inherit and any unlisted value all produce the Office
			// 2003 look.
			switch (m_Style)
			{
			default:
			case VisualStyle.Default:
			case VisualStyle.WinXP:
			case VisualStyle.Office2003:
				m_VisManager = new VisualManager2003();
				break;

			case VisualStyle.OfficeXP:
				m_VisManager = new VisualManagerXP();
				break;

			case VisualStyle.VisualStudio2005:
				m_VisManager = new VisualManagerVS2005();
				break;

			case VisualStyle.Carbon:
				m_VisManager = new VisualManagerCarbon();
				break;

			case VisualStyle.VisualStudio2008:
				m_VisManager = new VisualManagerVS2008();
				break;

			case VisualStyle.Office2007_Luna:
				m_VisManager = new VisualManager2007(Office2007Style.LunaBlue);
				break;

			case VisualStyle.Office2007_Obsidian:
				m_VisManager = new VisualManager2007(Office2007Style.ObsidianBlack);
				break;

			case VisualStyle.Office2007_Aqua:
				m_VisManager = new VisualManager2007(Office2007Style.Aqua);
				break;

			case VisualStyle.Office2007_Silver:
				m_VisManager = new VisualManager2007(Office2007Style.Silver);
				break;

			case VisualStyle.Office2010_Blue:
				m_VisManager = new VisualManager2010(Office2010Style.Blue);
				break;

			case VisualStyle.Office2010_Black:
				m_VisManager = new VisualManager2010(Office2010Style.Black);
				break;

			case VisualStyle.Office2010_Silver:
				m_VisManager = new VisualManager2010(Office2010Style.Silver);
				break;

			case VisualStyle.VisualStudio2013_Blue:
				m_VisManager = new VisualManagerVS2013(VisualStudio2013Style.Blue);
				break;

			case VisualStyle.VisualStudio2013_Dark:
				m_VisManager = new VisualManagerVS2013(VisualStudio2013Style.Dark);
				break;

			case VisualStyle.VisualStudio2013_Light:
				m_VisManager = new VisualManagerVS2013(VisualStudio2013Style.Light);
				break;

			case VisualStyle.Office2013_White:
				m_VisManager = new VisualManager2013(Office2013Style.White);
				break;

			case VisualStyle.Office2013_DarkGray:
				m_VisManager = new VisualManager2013(Office2013Style.DarkGray);
				break;

			case VisualStyle.Office2013_LightGray:
				m_VisManager = new VisualManager2013(Office2013Style.LightGray);
				break;

			case VisualStyle.Office2016_Colorful:
				m_VisManager = new VisualManager2016(Office2016Style.Colorful);
				break;

			case VisualStyle.Office2016_DarkGray:
				m_VisManager = new VisualManager2016(Office2016Style.DarkGray);
				break;

			case VisualStyle.Office2016_White:
				m_VisManager = new VisualManager2016(Office2016Style.White);
				break;
			}

			// The new manager's colors are prepared before listeners are told that the manager
			// changed.
			m_VisManager.OnUpdateSystemColors();

			// Fires on every Create call, including the lazy first GetInstance, so the first
			// access to the manager also raises the change notification.
			GlobalNotifier.GetInstance().FireVisualManagerChanged();

			return m_VisManager;
		}

		/// <summary>
		/// Update colors and fonts
		/// </summary>
		public virtual void UpdateSystemColors()
		{
			// Public entry that only runs the OnUpdateSystemColors hook; unlike
			// SystemColorsChanged it does not refresh fonts or colors in the shared visual data
			// first.
			OnUpdateSystemColors();
		}

		/// <summary>
		/// Fill background
		/// </summary>
		public virtual void OnFillAutoHideButtonBackground(AutoHideButtonVisualDef vd)
		{
			Rectangle rectBtn = vd.RectArea;
			// Fills the whole button area with the bar face brush; border, image and text are
			// drawn by the other auto-hide methods.
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rectBtn);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw border and returns rectangle for contents
		/// </summary>
		public virtual Rectangle OnDrawAutoHideButtonBorder(AutoHideButtonVisualDef vd)
		{
			// Draws three sides with a pen of the configured border width and leaves the side
			// facing the dock edge open; the area shrunk by that width on every side is returned
			// for the image and text.
			int borderWidth = GlobalVisualSettings.AutoHideBorderWidth;
			Rectangle rectBtn = vd.RectArea;
			Graphics g = vd.Graphics;
			Color autoColor = m_visualData.ClrBarShadow;

			using (Pen pen = new Pen(autoColor, borderWidth))
			{
				switch (vd.DockSide)
				{
				default: break;

				// Top dock: left, bottom and right edges, with the top left open. Lines sit at
				// Right - 1 and Bottom - 1 so they fall inside the rectangle.
				case DockEdge.Top:
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Left, rectBtn.Bottom - 1));
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Bottom - 1), new Point(rectBtn.Right - 1, rectBtn.Bottom - 1));
					g.DrawLine(pen, new Point(rectBtn.Right - 1, rectBtn.Top - 1), new Point(rectBtn.Right - 1, rectBtn.Bottom - 1));

					break;

				// Bottom dock: left, top and right edges, with the bottom left open.
				case DockEdge.Bottom:
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Left, rectBtn.Bottom - 1));
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Right - 1, rectBtn.Top));
					g.DrawLine(pen, new Point(rectBtn.Right - 1, rectBtn.Top),
						new Point(rectBtn.Right - 1, rectBtn.Bottom - 1));
					break;

				// Left dock: top, right and bottom edges, with the left side left open.
				case DockEdge.Left:
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Right - 1, rectBtn.Top));
					g.DrawLine(pen, new Point(rectBtn.Right - 1, rectBtn.Top),
						new Point(rectBtn.Right - 1, rectBtn.Bottom - 1));
					g.DrawLine(pen, new Point(rectBtn.Right, rectBtn.Bottom - 1),
						new Point(rectBtn.Left, rectBtn.Bottom - 1));
					break;

				// Right dock: top, left and bottom edges, with the right side left open.
				case DockEdge.Right:
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Right - 1, rectBtn.Top));
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Top), new Point(rectBtn.Left, rectBtn.Bottom - 1));
					g.DrawLine(pen, new Point(rectBtn.Left, rectBtn.Bottom - 1),
						new Point(rectBtn.Right - 1, rectBtn.Bottom - 1));
					break;
				}

				// Remove border width
				rectBtn.Inflate(-borderWidth, -borderWidth);
			}

			GC.KeepAlive(this);
			// Example: a 100x20 area at (0,0) with a border width of 1 comes back as 98x18 at
			// (1,1), shrunk on all four sides even though only three were drawn.
			return rectBtn;
		}

		/// <summary>
		/// Returns text rectangle
		/// </summary>
		public virtual void OnDrawAutoHideButtonText(AutoHideButtonVisualDef vd)
		{
			Rectangle rectText = vd.RectArea;
			// Horizontal buttons use the regular font, vertical ones the font kept for vertical
			// text.
			Font textFont = (vd.IsHorizontal) ? m_visualData.FontRegular : m_visualData.FontVert;

			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox))
			{
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				// The text stays on one line; if it does not fit it is cut at a word boundary and
				// ends in an ellipsis.
				format.Trimming = StringTrimming.EllipsisWord;

				// Vertical buttons run the text top to bottom, so the leading margin is taken from
				// the top instead of the left.
				if (!vd.IsHorizontal)
				{
					format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox;
					rectText.Y += GlobalVisualSettings.AutoHideTextLeftMargin;
					rectText.Height -= GlobalVisualSettings.AutoHideTextLeftMargin;
				}
				else
				{
					rectText.X += GlobalVisualSettings.AutoHideTextLeftMargin;
					rectText.Width -= GlobalVisualSettings.AutoHideTextLeftMargin;
				}

				// The text is drawn in the bar's dark shadow color, not the regular text color.
				using (SolidBrush br = new SolidBrush(m_visualData.ClrBarDkShadow))
				{
					vd.Graphics.DrawString(vd.Text, textFont, br, (RectangleF)rectText, format);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Retrieves the glyph to draw on the surface, returns rectangle for text
		/// </summary>
		public virtual Rectangle OnDrawAutoHideButtonImage(AutoHideButtonVisualDef vd)
		{
			// Without an image the area is returned unchanged, so the text starts at the button's
			// own edge.
			Rectangle rect = vd.RectArea;

			Image image = vd.ButtonImage;
			if (image != null)
			{
				// Horizontal: skip the left margin and shrink top and bottom by the vertical
				// margin. Vertical: skip the margin at the top and shrink left and right instead.
				if (vd.IsHorizontal)
				{
					rect.X += GlobalVisualSettings.AutoHideLeftMargin;
					rect.Width -= GlobalVisualSettings.AutoHideLeftMargin;
					rect.Inflate(0, -GlobalVisualSettings.AutoHideVertMargin);
				}
				else
				{
					rect.Y += GlobalVisualSettings.AutoHideLeftMargin;
					rect.Height -= GlobalVisualSettings.AutoHideLeftMargin;
					rect.Inflate(-GlobalVisualSettings.AutoHideVertMargin, 0);
				}

				// The image is drawn at its own pixel size at the shrunk area's top-left corner,
				// not scaled to the remaining space.
				Rectangle rectImage = new Rectangle(rect.Left, rect.Top, image.Width, image.Height);
				vd.Graphics.DrawImage(image, rectImage);

				// The returned area starts right after the image. Example: a horizontal button at
				// X = 10, width 100, left margin M and a 16-pixel-wide image returns X = 26 + M
				// and width 84 - M.
				if (vd.IsHorizontal)
				{
					rect.X = image.Size.Width + rect.X;
					rect.Width -= image.Size.Width;
				}
				else
				{
					rect.Y = image.Size.Height + rect.Y;
					rect.Height -= image.Size.Height;
				}
			}

			GC.KeepAlive(this);
			return rect;
		}

		/// <summary>
		/// Fill background
		/// </summary>
		public virtual void OnFillAutoHideBarBackground(ControlVisualDef vd)
		{
			// Auto-hide bars share the docking bar background.
			OnFillDockBarBackground(vd);
		}

		/// <summary>
		/// Draw 3D object border
		/// </summary>
		public virtual void OnDrawObjectBorder(DrawObjectBorderDef vd)
		{
			Rectangle rect = vd.RectArea;
			// The outline color is the bar shadow unless the definition carries its own non-empty
			// outer border color.
			Color cr = m_visualData.ClrBarShadow;

			if (vd.BorderColorOuter != Color.Empty)
				cr = vd.BorderColorOuter;

			// Padding.All holds the common value only when all four sides match and is -1
			// otherwise, so this branch is a uniform 1-pixel border drawn as one frame; it returns
			// before the final KeepAlive.
			if (vd.BorderSize.All == 1)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(rect, cr, cr);
					return;
				}
			}
			else
			{
				// Any other thickness fills one strip per side whose width is above zero. Example:
				// Padding(2, 0, 2, 0) on a 100x50 area fills a 2x50 strip at each side edge and
				// nothing on top or bottom; an all-zero padding draws nothing.
				using (SolidBrush br = new SolidBrush(cr))
				{
					if (vd.BorderSize.Left > 0)
					{
						Rectangle rectFill = rect;
						rectFill.Width = vd.BorderSize.Left;

						vd.Graphics.FillRectangle(br, rectFill);
					}

					if (vd.BorderSize.Top > 0)
					{
						Rectangle rectFill = rect;
						rectFill.Height = vd.BorderSize.Top;

						vd.Graphics.FillRectangle(br, rectFill);
					}

					if (vd.BorderSize.Right > 0)
					{
						Rectangle rectFill = rect;
						// The right and bottom strips are anchored to the far edges, so they end
						// exactly at Right and Bottom.
						rectFill.X = rect.Right - vd.BorderSize.Right;
						rectFill.Width = vd.BorderSize.Right;

						vd.Graphics.FillRectangle(br, rectFill);
					}

					if (vd.BorderSize.Bottom > 0)
					{
						Rectangle rectFill = rect;
						rectFill.Y = rect.Bottom - vd.BorderSize.Bottom;
						rectFill.Height = vd.BorderSize.Bottom;

						vd.Graphics.FillRectangle(br, rectFill);
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Creates visual style for auto hide/docking windows
		/// </summary>
		public virtual Region CreateObjectRegion(ControlVisualDef vd)
		{
			// No region by default, so the window keeps its rectangular shape.
			return null;
		}

		public virtual Rectangle OnDrawMdiClientAreaBorder(DrawObjectBorderDef vd, MdiClientBorderStyle style)
		{
			// Draws the MDI client frame for the chosen style and returns the area left inside it;
			// with no border the area comes back untouched.
			Rectangle rect = vd.RectArea;

			if (style == MdiClientBorderStyle.None)
			{
				GC.KeepAlive(this);
				return rect;
			}

			// Width and height are cut by one because outlines drawn on a rectangle cover its
			// right and bottom coordinates; this keeps the frame inside the area.
			rect.Width--;
			rect.Height--;

			// Frame3d: two nested bevels, shadow over highlight outside and dark shadow over light
			// inside, each taking one pixel. Example: a 100x50 area at (0,0) becomes 99x49, then
			// 95x45 at (2,2).
			if (style == MdiClientBorderStyle.Frame3d)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
					rect.Inflate(-1, -1);

					dm.Draw3dRect(rect, m_visualData.ClrBarDkShadow, m_visualData.ClrBarLight);
					rect.Inflate(-1, -1);
				}
			}

			// FrameFlat: a full outer rectangle, then inner lines on the left, bottom and right
			// only, leaving the inner top row open; the returned area is then narrowed by one more
			// pixel on each side.
			if (style == MdiClientBorderStyle.FrameFlat)
			{
				using (Pen penOuter = new Pen(vd.BorderColorOuter), penInner = new Pen(vd.BorderColorInner))
				{
					vd.Graphics.DrawRectangle(penOuter, rect);

					rect.Inflate(-1, -1);

					vd.Graphics.DrawLine(penInner, new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Bottom));
					vd.Graphics.DrawLine(penInner, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom));
					vd.Graphics.DrawLine(penInner, new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top));

					rect.Inflate(-1, 0);
				}
			}

			GC.KeepAlive(this);
			return rect;
		}

		public virtual Rectangle OnCalcMdiAreaRect(Rectangle rectClient, MdiClientBorderStyle style)
		{
			// Computes the client area for a style without drawing. Frame3d: 100x50 at (0,0) gives
			// 96x46 at (2,2). FrameFlat: inflating by (-2, -1) gives 96x48 at (2,1), then one more
			// row comes off the bottom for 96x47. Any other style returns the area unchanged.
			Rectangle rect = rectClient;

			if (style == MdiClientBorderStyle.Frame3d)
				rect.Inflate(-2, -2);

			if (style == MdiClientBorderStyle.FrameFlat)
			{
				rect.Inflate(-2, -1);
				rect.Height--;
			}

			GC.KeepAlive(this);
			return rect;
		}

		/// <summary>
		/// fills background and gives a rectangle for image
		/// </summary>
		public virtual Rectangle OnFillMenuButtonImageArea(DrawButtonDef vd)
		{
			// No separate image area in this look; callers get Rectangle.Empty.
			return Rectangle.Empty;
		}

		/// <summary>
		/// Fills UI object background 
		/// </summary>
		public virtual void OnFillBarBackground(ControlVisualDef vd)
		{
			// Controls hosted on dialogs use the system control color and return early; everything
			// else gets the bar face.
			if (vd.IsDialogControl)
			{
				using (SolidBrush br = new SolidBrush(SystemColors.Control))
				{
					vd.Graphics.FillRectangle(br, vd.RectArea);
					return;
				}
			}

			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills popup menu (toolbar/menubar) background when menuband is minimized
		/// </summary>
		public virtual void OnFillPopupBarBkInRibbonMinimizeMode(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			// Minimized ribbon popups are filled with the plain bar face.
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw the border of the UI object
		/// </summary>
		public virtual void OnDrawBarBorder(DrawBarBorderDef vd)
		{
			// Floating bars get no border from this method.
			if (vd.IsFloating)
				return;

			Rectangle rect = vd.RectArea;

			string s = ObjectName.PopupMenuBarName;
			// Popup menu bars that are not shown as regular toolbars get a raised double frame:
			// light over dark shadow outside, highlight over shadow one pixel in.
			if (vd.IsInstanceOfType(s, true) && !vd.IsRegularToolbarMode)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.Draw3dRect(rect, m_visualData.ClrBarLight, m_visualData.ClrBarDkShadow);

					rect.Inflate(-1, -1);

					dm.Draw3dRect(rect, m_visualData.ClrBarHilite, m_visualData.ClrBarShadow);
				}
			}
			else
			{
				Color clrTop = m_visualData.ClrBarHilite;
				Color clrBottom = m_visualData.ClrBarShadow;

				using (Pen penTop = new Pen(clrTop, 1), penBottom = new Pen(clrBottom, 1))
				{
					// Other bars get a 1-pixel raised edge, highlight on the left and top and
					// shadow on the right and bottom. The rectangle is cut by one so the right and
					// bottom lines stay inside it.
					rect.Width--;
					rect.Height--;

					// Command bars draw only the sides whose border widths are above zero; other
					// objects always draw all four.
					if (vd.IsInstanceOfType(ObjectName.CommandBarName, false))
					{
						if (vd.LeftBorder > 0) vd.Graphics.DrawLine(penTop, rect.Left + 1, rect.Top, rect.Left, rect.Bottom);
						if (vd.TopBorder > 0) vd.Graphics.DrawLine(penTop, rect.Left, rect.Top, rect.Right - 1, rect.Top);
						if (vd.RightBorder > 0) vd.Graphics.DrawLine(penBottom, rect.Right, rect.Top + 1, rect.Right, rect.Bottom);
						if (vd.BottomBorder > 0) vd.Graphics.DrawLine(penBottom, rect.Left + 1, rect.Bottom, rect.Right, rect.Bottom);
					}
					else
					{
						vd.Graphics.DrawLine(penTop, rect.Left + 1, rect.Top, rect.Left, rect.Bottom);
						vd.Graphics.DrawLine(penTop, rect.Left, rect.Top, rect.Right - 1, rect.Top);
						vd.Graphics.DrawLine(penBottom, rect.Right, rect.Top + 1, rect.Right, rect.Bottom);
						vd.Graphics.DrawLine(penBottom, rect.Left + 1, rect.Bottom, rect.Right, rect.Bottom);
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw the area around the edit or combo/edit control
		/// </summary>
		public virtual void OnDrawBarGripper(ControlVisualDef vd)
		{
			// Controls hosted on dialogs use the button color set, bars the bar color set.
			Color clrHilite = (vd.IsDialogControl) ?
				m_visualData.ClrBtnHilite : m_visualData.ClrBarHilite;

			Color clrShadow = (vd.IsDialogControl) ?
				m_visualData.ClrBtnShadow : m_visualData.ClrBarShadow;

			Graphics g = vd.Graphics;
			Rectangle rect = vd.RectArea;
			bool bHorz = vd.IsHorizontal;

			using (DrawManager dm = new DrawManager(g))
			{
				// A horizontal bar gets a 3-pixel-wide raised grip centered across its width, with
				// 3 pixels trimmed from top and bottom. Example: Left 0 and Right 20 give X = 10 -
				// 1 = 9, so the grip covers columns 9 to 11.
				if (bHorz)
				{
					rect.Inflate(0, -3);
					rect.X = (rect.Left + rect.Right) / 2 - 1;
					rect.Width = 3;

					dm.Draw3dRect(rect, clrHilite, clrShadow);
					rect.Offset(4, 0);
				}
				else
				{
					// A vertical bar gets the same grip turned sideways: 3 pixels high, centered
					// vertically, with 3 pixels trimmed at the left and right.
					rect.Y = rect.Y;
					rect.Inflate(-3, 0);
					rect.Y = (rect.Top + rect.Bottom) / 2 - 1;
					rect.Height = 3;

					dm.Draw3dRect(rect, clrHilite, clrShadow);
					rect.Offset(0, 4);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw the separator (thin line) around the toolbar
		/// </summary>
		public virtual void OnDrawSeparator(ControlVisualDef vd)
		{
			Rectangle rect = vd.RectArea;

			// The separator is a 2-pixel strip centered in the area. Example: a horizontal area 8
			// pixels wide places it at X + 3, covering X + 3 and X + 4.
			if (vd.IsHorizontal)
			{
				int x = rect.Width / 2 - 1;
				rect.X += x;
				rect.Width = 2;
			}
			else
			{
				int y = rect.Height / 2 - 1;
				rect.Y += y;
				rect.Height = 2;
			}

			// Bar colors apply when the separator belongs to a UI object that is not on a dialog;
			// otherwise, including when UIObject is null, the button colors apply.
			Color clrHilite = (vd.UIObject != null && !vd.IsDialogControl) ? m_visualData.ClrBarHilite : m_visualData.ClrBtnHilite;
			Color clrShadow = (vd.UIObject != null && !vd.IsDialogControl) ? m_visualData.ClrBarShadow : m_visualData.ClrBtnShadow;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				// Shadow on the top-left and highlight on the bottom-right give an etched line.
				dm.Draw3dRect(rect, clrShadow, clrHilite);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw separator with provided rectangle
		/// </summary>
		public virtual void OnDrawSeparatorByRect(Graphics grph, Rectangle rect, bool horz)
		{
			using (DrawManager dm = new DrawManager(grph))
			{
				// Draws an etched frame over exactly the given rectangle, so the caller's
				// rectangle decides whether the result reads as a line or a box.
				dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Highlights rarely used items at the popup menu
		/// </summary>
		public virtual void OnHighlightRarelyUsedMenuItems(ControlVisualDef vd)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;
				// First a highlight fill in the button highlight color over the area, then a
				// sunken frame over the same area.
				dm.HighlightRect(rect, -1, Color.Empty, m_visualData.ClrBtnHilite);

				rect = vd.RectArea;
				dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws highlighted part of the splitt popup menu item
		/// </summary>
		public virtual void OnHighlightSplitMenuItem(DrawButtonDef vd, ref Color clrText)
		{
			// Split menu items reuse the full menu item highlight.
			OnHighlightMenuItem(vd, ref clrText);
		}

		/// <summary>
		/// Fills background of control bars
		/// </summary>
		public virtual void OnFillDockBarBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			// Also the background behind auto-hide bars, through OnFillAutoHideBarBackground.
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Paint status bar background
		/// </summary>
		public virtual void OnFillStatusBarBackground(ControlVisualDef vd)
		{
			// By default - fills background by Face color 
			OnFillBarBackground(vd);
		}

		/// <summary>
		/// Paint frame around status bar 
		/// </summary>
		public virtual void OnFillStatusBarFrame(ControlVisualDef vd)
		{
		}

		/// <summary>
		/// Draws pane caption bar
		/// </summary>
		public virtual Color OnDrawControlBarCaption(DrawControlBarCaptionDef vd)
		{
			// The fill depends on the active state, but the returned color for the caption text is
			// the same caption text color in both states.
			Color cr = (vd.Active) ? m_visualData.ClrActiveCaption : m_visualData.ClrInactiveCaption;
			using (SolidBrush br = new SolidBrush(cr))
			{
				Rectangle rect = vd.RectArea;
				vd.Graphics.FillRectangle(br, rect);
			}

			GC.KeepAlive(this);
			return m_visualData.ClrCaptionText;
		}

		/// <summary>
		/// Draws pane caption text
		/// </summary>
		public virtual void OnDrawControlBarCaptionText(DrawControlBarCaptionDef vd)
		{
			// The text is drawn in the color carried by the definition, on one line, vertically
			// centered, and cut with a character-level ellipsis when it is too long.
			using (SolidBrush br = new SolidBrush(vd.TextColor))
			{
				using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox))
				{
					format.LineAlignment = StringAlignment.Center;
					format.Trimming = StringTrimming.EllipsisCharacter;
					RectangleF rect = vd.RectArea;

					vd.Graphics.DrawString(vd.CaptionText, vd.CaptionFont, br, rect, format);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Get the caption buttonsize
		/// </summary>
		public virtual Size GetCaptionButtonSize(System.Windows.Forms.Form form, HitTest htButton)
		{
			Size szButton = GlobalUtils.GetCaptionButtonSize(form);

			GC.KeepAlive(this);
			return szButton;
		}

		/// <summary>
		/// Get the caption button top offset
		/// </summary>
		public virtual int GetCaptionButtonTopOffset(System.Windows.Forms.Form form, Size borderSize)
		{
			// The buttons start right below the top frame border, so the offset is the border
			// height.
			int nTopButtonOffset = borderSize.Height;

			GC.KeepAlive(this);
			return nTopButtonOffset;
		}

		/// <summary>
		/// Draw caption button in the caption bar
		/// </summary>
		public virtual void OnDrawCaptionButton(DrawButtonDef vd)
		{
			// Order matters: the fill goes first so the border and the glyph are painted on top of
			// it.
			OnFillButtonInterior(vd);
			OnDrawButtonBorder(vd);
			OnDrawInternalImageButton(vd);
		}

		/// <summary>
		/// Fills caption of the floating bar
		/// </summary>
		public virtual Color OnFillFloatingBarCaption(DrawControlBarCaptionDef vd)
		{
			Graphics g = vd.Graphics;
			bool bActive = vd.Active;
			Rectangle rect = vd.RectArea;

			// Floating toolbars always use the active caption color; other floating bars follow
			// their active state. The returned color is for the caption text.
			Color cr = (vd.IsInstanceOfType(ObjectName.ToolBarName, false) || bActive) ? m_visualData.ClrActiveCaption : m_visualData.ClrInactiveCaption;

			using (SolidBrush br = new SolidBrush(cr))
			{
				g.FillRectangle(br, rect);
			}

			GC.KeepAlive(this);
			return m_visualData.ClrCaptionText;
		}

		/// <summary>
		/// Draws border around floating toolbar
		/// </summary>
		public virtual void OnDrawFloatingBarBorder(DrawControlBarBorderDef vd)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				// Three nested 1-pixel frames from the outside in: face over dark shadow,
				// highlight over shadow, then a plain face ring, giving a 3-pixel raised border.
				Rectangle rect = vd.RectArea;
				dm.Draw3dRect(rect, m_visualData.ClrBarFace, m_visualData.ClrBarDkShadow);

				rect.Inflate(-1, -1);
				dm.Draw3dRect(rect, m_visualData.ClrBarHilite, m_visualData.ClrBarShadow);

				rect.Inflate(-1, -1);
				dm.Draw3dRect(rect, m_visualData.ClrBarFace, m_visualData.ClrBarFace);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw menu label - a special menu item as "View" item at the bottom of all popup window
		/// </summary>
		public virtual void OnDrawMenuLabel(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			// The label is filled with the bar face and gets a 1-pixel etched line along its
			// bottom row, one pixel shorter than the area.
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			// Draw separator
			rect.Y = rect.Bottom - 1;
			rect.Height = 1;
			rect.Width--;
			OnDrawSeparatorByRect(vd.Graphics, rect, true);
		}

		/// <summary>
		/// Fills button interior
		/// </summary>
		public virtual void OnFillButtonInterior(DrawButtonDef vd)
		{
			Rectangle rect;
			Rectangle rectBtn = vd.RectArea;

			// The "show all" button only ever gets a highlight fill, and only while highlighted;
			// it never reaches the checked-state logic below.
			if (vd.IsInstanceOfType(ObjectName.ShowAllButtonName, false))
			{
				if (vd.Highlighted)
				{
					using (DrawManager dm = new DrawManager(vd.Graphics))
					{
						dm.HighlightRect(rectBtn, -1, Color.Empty, m_visualData.ClrBtnHilite);
					}
				}

				GC.KeepAlive(this);
				return;
			}

			// With toolbar button fill off (zero), only menu buttons sitting on a popup menu bar
			// go on; every other button gets no interior fill at all.
			if (m_bEnableToolbarButtonFill == 0)
			{
				bool bMenuButton = vd.IsInstanceOfType(ObjectName.ToolbarMenuButtonName, false);
				bool bIsPopup = (bMenuButton && GlobalUtils.IsInstanceOfType(vd.ButtonParent, ObjectName.PopupMenuBarName, false));

				if (!bIsPopup)
				{
					GC.KeepAlive(this);
					return;
				}
			}

			// A checked button that is neither highlighted nor in customize mode gets a highlight
			// fill inset by 2 pixels; highlighted and pressed looks come from the border alone.
			if (!vd.CustomizeMode && !vd.Highlighted && vd.Checked)
			{
				rect = rectBtn;
				rect.Inflate(-2, -2);

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.HighlightRect(rect, -1, Color.Empty, m_visualData.ClrBtnHilite);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws border around button
		/// </summary>
		public virtual void OnDrawButtonBorder(DrawButtonDef vd)
		{
			// Draws a 1-pixel raised or sunken edge; width and height are cut by one so the right
			// and bottom lines fall inside the area.
			Rectangle rect = vd.RectArea;

			using (Pen penHilite = new Pen(m_visualData.ClrBarHilite), penShadow = new Pen(m_visualData.ClrBarShadow))
			{
				rect.Width--;
				rect.Height--;
				Graphics g = vd.Graphics;

				// Pressed wins over highlighted: shadow on the top and right, highlight on the
				// bottom and left.
				if (vd.Pressed)
				{
					g.DrawLine(penShadow, rect.Location.X, rect.Location.Y, rect.Location.X + rect.Width, rect.Location.Y);
					g.DrawLine(penShadow, rect.Location.X + rect.Width, rect.Location.Y, rect.Location.X + rect.Width, rect.Location.Y + rect.Height);
					g.DrawLine(penHilite, rect.Location.X + rect.Width, rect.Location.Y + rect.Height, rect.Location.X, rect.Location.Y + rect.Height);
					g.DrawLine(penHilite, rect.Location.X, rect.Location.Y + rect.Height, rect.Location.X, rect.Location.Y);
				}
				else if (vd.Highlighted)
				{
					g.DrawLine(penHilite, rect.Location.X, rect.Location.Y, rect.Location.X + rect.Width, rect.Location.Y);
					g.DrawLine(penHilite, rect.Location.X + rect.Width, rect.Location.Y, rect.Location.X + rect.Width, rect.Location.Y + rect.Height);
					g.DrawLine(penShadow, rect.Location.X + rect.Width, rect.Location.Y + rect.Height, rect.Location.X, rect.Location.Y + rect.Height);
					g.DrawLine(penShadow, rect.Location.X, rect.Location.Y + rect.Height, rect.Location.X, rect.Location.Y);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw button separator
		/// </summary>
		public virtual void OnDrawButtonSeparator(DrawButtonDef vd)
		{
			// The border is skipped only when the flat menu look is on and the button is dropped
			// down at the same time.
			if (!this.MenuFlatLook || !vd.IsDroppedDown)
				OnDrawButtonBorder(vd);
		}

		/// <summary>
		/// Draw show hidden option at the bottom of a drop-down menu
		/// </summary>
		public virtual void OnDrawShowAllMenuItems(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;

			// The double-arrow glyph is centered. Example: a 20-pixel-high item and a 16-pixel
			// glyph give dy = 2.
			Size size = InternalImages.GetSize(true);

			int dy = (rect.Height - size.Height) / 2;
			int dx = (rect.Width - size.Width) / 2;

			Point ptImage = new Point(rect.Left + dx, rect.Top + dy);
			InternalImages.Draw(vd.Graphics, IMAGES_IDS.IMAGE_DOUBLEARROW, ptImage, IMAGE_STATE.ImageBlack, true);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw an arrow rectangle area if cascade item
		/// </summary>
		public virtual void OnDrawMenuItemArrowRect(DrawButtonDef vd)
		{
			Rectangle rectArrow = vd.RectArea;
			// A 1-pixel vertical divider at the area's left edge, from Top + 1 to Bottom - 2, in
			// the shadow color when highlighted and the dark shadow otherwise.
			Color cr = (vd.Highlighted) ? m_visualData.ClrBarShadow : m_visualData.ClrBarDkShadow;

			using (Pen pen = new Pen(cr))
			{
				vd.Graphics.DrawLine(pen, rectArrow.X, rectArrow.Top + 1,
					rectArrow.X, rectArrow.Bottom - 2);

				// Unhighlighted items stop after the divider, before the final KeepAlive.
				if (!vd.Highlighted)
					return;

				// Highlighted items also get the arrow area filled with the button face, inset 2
				// pixels left and right and 1 pixel top and bottom.
				rectArrow.Inflate(-2, 0);

				int dy = rectArrow.Y + 1;
				rectArrow.Y = dy;
				rectArrow.Height -= 2;

				using (SolidBrush br = new SolidBrush(m_visualData.ClrBtnFace))
				{
					vd.Graphics.FillRectangle(br, rectArrow);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Standard color button look
		/// </summary>
		public virtual void OnDrawStandardColorButton(DrawButtonDef vd)
		{
			Graphics g = vd.Graphics;
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			// Pressed or highlighted swatches get a dotted outline around the full area.
			if (vd.Pressed || vd.Highlighted)
			{
				using (Pen pen = new Pen(m_visualData.ClrBarText))
				{
					pen.DashStyle = DashStyle.Dot;
					g.DrawRectangle(pen, rect);
				}
			}

			// Checked swatches get a solid 1-pixel frame one pixel in; both branches leave the
			// rectangle 2 pixels smaller on each side.
			if (vd.Checked)
			{
				rect.Inflate(-1, -1);

				using (Pen pen = new Pen(m_visualData.ClrBarText))
				{
					pen.DashStyle = DashStyle.Solid;
					g.DrawRectangle(pen, rect);
					rect.Inflate(-1, -1);
				}
			}
			else
			{
				rect.Inflate(-2, -2);
			}

			// Then a two-ring sunken bevel: dark shadow and highlight on the outer ring, shadow
			// and light on the inner one.
			using (Pen pen1 = new Pen(m_visualData.ClrBtnDkShadow))
			{
				g.DrawLine(pen1, rect.Left, rect.Top,
					rect.Right - 1, rect.Top);
				g.DrawLine(pen1, rect.Left, rect.Top,
					rect.Left, rect.Bottom - 1);
				using (Pen pen2 = new Pen(m_visualData.ClrBtnHilite))
				{
					g.DrawLine(pen2, rect.Left, rect.Bottom,
						rect.Right, rect.Bottom);
					g.DrawLine(pen2, rect.Right, rect.Top,
						rect.Right, rect.Bottom);
				}

				rect.Inflate(-1, -1);

				using (Pen pen2 = new Pen(m_visualData.ClrBtnShadow))
				{
					g.DrawLine(pen2, rect.Left, rect.Top,
						rect.Right - 1, rect.Top);
					g.DrawLine(pen2, rect.Left, rect.Top,
						rect.Left, rect.Bottom - 1);
					using (Pen pen3 = new Pen(m_visualData.ClrBtnLight))
					{
						g.DrawLine(pen3, rect.Left, rect.Bottom,
							rect.Right, rect.Bottom);
						g.DrawLine(pen3, rect.Right, rect.Top,
							rect.Right, rect.Bottom);
					}

					// The rectangle left inside the bevel is handed back through ModifyRectArea.
					// Example: a 20x20 swatch at (0,0) goes to 16x16 at (2,2), then 14x14 at
					// (3,3), then 12x12 at (4,4), and ends as 13x13 after the size bump.
					rect.Inflate(-1, -1);
					rect.Width++;
					rect.Height++;

					vd.ModifyRectArea(rect);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Highlight menu item if pop-up menu
		/// </summary>
		public virtual void OnHighlightMenuItem(DrawButtonDef vd, ref Color clrText)
		{
			// In design mode the toolbar-style fill is used and the text switches to the bar text
			// color.
			if (GlobalSettings.DesignMode)
			{
				// Draw hilite rectangle like toolbar do. In design time we need
				// to see where is a mouse cursor...
				OnFillButtonInterior(vd);

				clrText = m_visualData.ClrBarText;
			}
			else
			{
				// At run time the item is filled with the highlight brush and clrText is left as
				// the caller set it.
				Rectangle rect = vd.RectArea;
				vd.Graphics.FillRectangle(m_visualData.BrushHilite, rect);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws splitter on control bar splitter button
		/// </summary>
		public virtual void OnDrawSplitterControl(DrawSplitterControlDef vd)
		{
			Rectangle rect = vd.RectArea;
			// The whole splitter is filled first; only auto-hide splitters get an extra 1-pixel
			// line.
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			if (vd.AutoHideMode)
			{
				DockEdge side =
					vd.Edge;

				// A splitter with no dock edge gets nothing beyond the fill.
				if (side == DockEdge.None)
				{
					GC.KeepAlive(this);
					return;
				}

				Rectangle rectBorder = vd.RectArea;
				Color clrBorder = m_visualData.ClrBarDkShadow;

				// Top: the bottom row in dark shadow. Bottom: the top row in highlight. Left: the
				// right column in dark shadow. Right: the left column in highlight.
				switch (side)
				{
				case DockEdge.Top:
					rectBorder.Y = rectBorder.Bottom - 1;
					rectBorder.Height = 1;
					break;

				case DockEdge.Bottom:
					rectBorder.Height = 1;
					clrBorder = m_visualData.ClrBarHilite;
					break;

				case DockEdge.Left:
					rectBorder.X = rectBorder.Right - 1;
					rectBorder.Width = 1;
					break;

				case DockEdge.Right:
					rectBorder.Width = 1;
					clrBorder = m_visualData.ClrBarHilite;
					break;
				}


				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					// The same color is passed for both sides of the frame, so the line has a
					// single color.
					dm.Draw3dRect(rectBorder, clrBorder, clrBorder);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills a command list background (place where Alt+/ command list appears)
		/// </summary>
		public virtual Color OnFillCommandsListBackground(VisualizationDefBase vd, bool selected,
			int imageWidth, bool ribbonApplication)
		{
			Rectangle rect = vd.RectArea;

			// A selected row is filled with the highlight brush and gets an inverted 1-pixel frame
			// one pixel inside; the return value is the text color to use on it.
			if (selected)
			{
				vd.Graphics.FillRectangle(m_visualData.BrushHilite, rect);

				rect.Inflate(-1, -1);

				rect.Width--;
				rect.Height--;

				// PATINVERT is the standard GDI raster operation that combines the brush selected
				// into the device context with the existing pixels by XOR.
				const int PATINVERT = 0x005A0049;

				// While the HDC is taken the Graphics object must not be used for GDI+ drawing, so
				// it is released before any further Graphics call.
				IntPtr hdc = vd.Graphics.GetHdc();

				// Four 1-pixel PatBlt calls invert the left, top, right and bottom edges. Their
				// starts are offset so each corner pixel is inverted exactly once; inverting a
				// pixel twice would restore it.
				Win32API.PatBlt(hdc, rect.Left, rect.Top + 1, 1, rect.Height, PATINVERT);
				Win32API.PatBlt(hdc, rect.Left, rect.Top, rect.Width, 1, PATINVERT);
				Win32API.PatBlt(hdc, rect.Right, rect.Top, 1, rect.Height, PATINVERT);
				Win32API.PatBlt(hdc, rect.Left + 1, rect.Bottom, rect.Width, 1, PATINVERT);

				vd.Graphics.ReleaseHdc(hdc);

				GC.KeepAlive(this);

				return m_visualData.ClrTextHilite;
			}
			else
			{
				// Unselected rows use the bar face and return the bar text color.
				vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

				GC.KeepAlive(this);
				return m_visualData.ClrBarText;
			}
		}

		/// <summary>
		/// Retrieves the focused text color for ribbon command list
		/// </summary>
		public virtual Color GetRibbonCommandsListFocusedTextColor()
		{
			Color cr = SystemColors.HighlightText;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Retrieves the background color for ribbon command list
		/// </summary>
		public virtual Color GetRibbonCommandsListBkgColor()
		{
			Color cr = SystemColors.Window;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Draws button selection
		/// </summary>
		public virtual void OnDrawDesignButtonSelection(VisualizationDefBase vd)
		{
			using (Pen pen = new Pen(m_visualData.ClrBarText))
			{
				Rectangle rect = vd.RectArea;
				// The selection outline is one pixel in from the left and right and from the top,
				// with the height cut by two.
				rect.Y++;
				rect.Height -= 2;
				rect.Inflate(-1, 0);

				vd.Graphics.DrawRectangle(pen, rect);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws separator selection
		/// </summary>
		public virtual void OnDrawDesignToolBarSelection(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Draws UI object selection
		/// </summary>
		public virtual void OnDrawDesignSelection(VisualizationDefBase vd)
		{
			using (Pen pen = new Pen(m_visualData.ClrBarText))
			{
				Rectangle rect = vd.RectArea;
				// The outline sits 2 pixels in on all sides.
				rect.Inflate(-2, -2);

				vd.Graphics.DrawRectangle(pen, rect);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw group selection
		/// </summary>
		public virtual void OnDrawDesignGroupSelection(VisualizationDefBase vd)
		{
			// Outlines the full area in the design-time group selection color.
			using (Pen pen = new Pen(m_designData.GroupSelectionColor))
			{
				Rectangle rect = vd.RectArea;
				vd.Graphics.DrawRectangle(pen, rect);
			}

			GC.KeepAlive(this);

		}

		/// <summary>
		/// Draw border around edit control
		/// </summary>
		public virtual void OnDrawEditBorder(DrawEditDef vd)
		{
			Graphics g = vd.Graphics;

			Rectangle rect;
			rect = vd.RectArea;

			// Only highlighted edits get a frame: inner sunken edges on the left and top, outer
			// sunken edges on the right and bottom.
			if (vd.Highlighted)
			{
				CP.DrawBorder3D(g, rect, Border3DStyle.SunkenInner, Border3DSide.Left);
				CP.DrawBorder3D(g, rect, Border3DStyle.SunkenInner, Border3DSide.Top);
				CP.DrawBorder3D(g, rect, Border3DStyle.SunkenOuter, Border3DSide.Right);
				CP.DrawBorder3D(g, rect, Border3DStyle.SunkenOuter, Border3DSide.Bottom);
			}
			GC.KeepAlive(this);
		}

		public virtual void OnFillEditBoxInterior(DrawEditDef vd)
		{
			// Disabled edits use the bar face plus a 1-pixel highlight frame; enabled ones use the
			// window color and return right after the fill, before the final KeepAlive.
			Color cr = (vd.Disabled) ? m_visualData.ClrBarFace : m_visualData.ClrWindow;

			using (SolidBrush br = new SolidBrush(cr))
			{
				Rectangle rect = vd.RectArea;
				vd.Graphics.FillRectangle(br, rect);

				if (!vd.Disabled)
					return;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					rect = vd.RectArea;
					dm.Draw3dRect(rect, m_visualData.ClrBarHilite, m_visualData.ClrBarHilite);
				}
			}

			GC.KeepAlive(this);
		}

		public virtual Color GetEditControlBkColor()
		{
			Color cr = SystemColors.Window;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Draw size box in the status bar
		/// </summary>
		public virtual void OnDrawStatusBarSizeBox(DrawStatusBarPaneDef vd)
		{
			// Draws the single character in the Marlett symbol font, anchored to the bottom-right
			// corner of the pane, in the bar shadow color.
			string strDraw = "o";

			using (StringFormat format = new StringFormat(StringFormatFlags.FitBlackBox))
			{
				format.LineAlignment = StringAlignment.Far;
				format.Alignment = StringAlignment.Far;

				using (SolidBrush br = new SolidBrush(m_visualData.ClrBarShadow))
				{
					RectangleF rect = (RectangleF)vd.RectArea;
					vd.Graphics.DrawString(strDraw, m_visualData.FontMarlett, br, rect, format);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw progress bar at the pane
		/// </summary>
		public virtual void OnDrawStatusBarProgress(DrawStatusBarPaneDef vd)
		{
			// A total of zero draws nothing, which also keeps the divisions below from dividing by
			// zero.
			if (vd.PaneData.TotalProgress != 0)
			{
				StatusBarPaneData pd = vd.PaneData;

				Rectangle rect = vd.RectArea;
				Rectangle rectProgress = rect;

				// The bar width scales linearly in integer arithmetic, multiplying before dividing
				// to keep precision. Example: width 200, current 30 and total 120 give 200 * 30 /
				// 120 = 50 pixels.
				rectProgress.Width = (rectProgress.Width * pd.CurrProgress) / pd.TotalProgress;

				Color cr;

				// An empty pane color falls back to the highlight color.
				if (pd.ClrProgress == Color.Empty)
				{
					cr = m_visualData.ClrHilite;
				}
				else
				{
					cr = pd.ClrProgress;
				}

				// A gradient needs a destination color and a non-empty rectangle;
				// LinearGradientBrush rejects a zero-sized rectangle, so an empty bar uses the
				// solid brush instead.
				if (pd.ClrProgressDest != Color.Empty && rectProgress.Width != 0 && rectProgress.Height != 0)
				{
					using (LinearGradientBrush br = new LinearGradientBrush(rectProgress, cr, pd.ClrProgressDest, 0.0f, false))
					{
						vd.Graphics.FillRectangle(br, rectProgress);
					}
				}
				else
				{
					using (SolidBrush br = new SolidBrush(cr))
					{
						vd.Graphics.FillRectangle(br, rectProgress);
					}
				}

				if (!pd.ProgressText)
				{
					GC.KeepAlive(this);
					return;
				}

				// Draw text in two colors: dark at all pane and light on the progress area
				int progress = pd.CurrProgress * 100 / pd.TotalProgress;
				// The percentage is truncated: current 30 of 120 gives 3000 / 120 = 25, shown as
				// "25%".
				string s = progress.ToString();
				s += '%';

				using (SolidBrush brDark = new SolidBrush(m_visualData.ClrBarText))
				{
					// The pane's format is cloned so the alignment changes below do not alter the
					// pane's own settings; the clone is disposed at the end.
					StringFormat format = pd.TextFormat.Clone() as StringFormat;
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;

					// Dark color at all area:
					RectangleF rectText = (RectangleF)rect;
					// The label is drawn twice in the same place: first in the dark text color
					// across the whole pane, then in the light color clipped to the filled part,
					// so each part of the text contrasts with what lies under it.
					vd.Graphics.DrawString(s, vd.StatusBarFont, brDark, rectText, format);

					// Light color on the progress area:
					vd.Graphics.IntersectClip(rectProgress);

					Color clrLight = (pd.ClrProgressText == Color.Empty) ?
						m_visualData.ClrTextHilite : pd.ClrProgressText;

					using (SolidBrush brLight = new SolidBrush(clrLight))
					{
						rectText = (RectangleF)rect;
						vd.Graphics.DrawString(s, vd.StatusBarFont, brLight, rectText, format);
					}

					// ResetClip clears the clip entirely; it does not restore a clip the Graphics
					// may have had on entry.
					vd.Graphics.ResetClip();

					format.Dispose();
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Status bar pane looks
		/// </summary>
		public virtual void OnDrawStatusBarPaneBorder(DrawStatusBarPaneDef vd)
		{
			StatusBarPaneData pd = vd.PaneData;
			// Panes without borders get nothing.
			if (!pd.HasBorders)
				return;

			Color clrTop;
			Color clrBottom;

			// Popout panes look raised and others sunken. The frame uses the pane's own rectangle
			// from its data, not the definition's area.
			if (pd.Popout)
			{
				clrTop = m_visualData.ClrBarHilite;
				clrBottom = m_visualData.ClrBarShadow;
			}
			else
			{
				clrTop = m_visualData.ClrBarShadow;
				clrBottom = m_visualData.ClrBarHilite;
			}

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				dm.Draw3dRect(pd.Rect, clrTop, clrBottom);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns pane text color
		/// </summary>
		public virtual Color GetStatusBarPaneTextColor(DrawStatusBarPaneDef vd)
		{
			Color cr;

			cr = m_visualData.ClrBtnText;
			// Disabled wins over a custom pane color; with neither, the button text color is used.
			if (vd.PaneData.Disabled)
				cr = m_visualData.ClrGrayedText;
			else if (vd.PaneData.ClrText != Color.Empty)
				cr = vd.PaneData.ClrText;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Draws "minus" or "plus" sign inside a rect
		/// </summary>
		public virtual void OnDrawExpandingBox(DrawExpandingBoxDef vd)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;

				// The box outline uses the definition's box color, and the sign inside a 2-pixel
				// margin uses the bar text color.
				dm.Draw3dRect(rect, vd.BoxColor, vd.BoxColor);

				rect.Inflate(-2, -2);

				using (Pen pen = new Pen(m_visualData.ClrBarText))
				{
					int cy = rect.Height / 2;
					int cx = rect.Width / 2;

					// The horizontal bar crosses the vertical center. Example: a 9x9 box leaves a
					// 5x5 inner area, cy = 2, and the bar runs along that row for 5 pixels.
					Point ptHCenter = new Point(rect.Left + cx, rect.Top + cy);
					vd.Graphics.DrawLine(pen, new Point(rect.Left, ptHCenter.Y), new Point(rect.Right - 1, ptHCenter.Y));

					// An opened box stops at the minus sign and returns before the final
					// KeepAlive; a closed box adds the vertical stroke to make a plus.
					if (vd.IsOpened)
						return;

					vd.Graphics.DrawLine(pen, new Point(ptHCenter.X, rect.Top), new Point(ptHCenter.X, rect.Bottom - 1));
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws combo box border (lik menu items - on mouse over) 
		/// </summary>
		public virtual void OnDrawComboBorder(DrawButtonDef vd)
		{
			// Only highlighted or dropped-down combos get a frame: dark shadow all around in the
			// flat menu look, sunken otherwise.
			if (vd.Highlighted || vd.IsDroppedDown)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					if (this.IsMenuFlatLook())
					{
						Rectangle rectBtn = vd.RectArea;
						dm.Draw3dRect(rectBtn, m_visualData.ClrBarDkShadow, m_visualData.ClrBarDkShadow);
					}
					else
					{
						Rectangle rect = vd.RectArea;
						dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
					}
				}
			}

			GC.KeepAlive(this);
		}

		public virtual Color GetComboSelectedBackColor()
		{
			return m_visualData.ClrHilite;
		}

		public virtual Color GetEditSelectedBackColor()
		{
			return m_visualData.ClrHilite;
		}

		/// <summary>
		/// Draw splitter over Outlook bar top part
		/// </summary>
		public virtual void OnDrawOutlookBarSplitter(VisualizationDefBase vd)
		{
			// Fills with the bar shadow color and draws a raised frame over it.
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			GlobalVisualData vdd = m_visualData;
			Color clrHilite = vdd.ClrBarHilite;
			Color clrShadow = vdd.ClrBarShadow;
			Color color = vdd.ClrBarShadow;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				using (SolidBrush br = new SolidBrush(color))
				{
					vd.Graphics.FillRectangle(br, rect);
					dm.Draw3dRect(rect, clrHilite, clrShadow);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw caption over outlook bar
		/// </summary>
		public virtual void OnDrawOutlookBarCaption(DrawOutlookCaptionDef vd)
		{
		}

		/// <summary>
		/// Fills background of page button
		/// </summary>
		public virtual void OnFillOutlookPageButton(DrawButtonDef vd)
		{
			// Only sets the text color; the background is left untouched.
			vd.ForeColor = m_visualData.ClrBarText;
		}

		/// <summary>
		/// Paints border around outlook bar page button
		/// </summary>
		public virtual void OnDrawOutlookPageButtonBorder(DrawButtonDef vd)
		{
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			Graphics g = vd.Graphics;

			bool bPressed = vd.Pressed;
			// Idle buttons get a soft raised edge, pressed ones a sunken edge and highlighted ones
			// a full raised edge.
			if (!bPressed && !vd.Highlighted)
			{
				CP.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
				GC.KeepAlive(this);
			}
			else if (bPressed)
			{
				CP.DrawBorder3D(g, rect, Border3DStyle.Sunken);
				GC.KeepAlive(this);
			}
			else
			{
				if (vd.Highlighted)
				{
					CP.DrawBorder3D(g, rect, Border3DStyle.Raised);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Fill outlook bar button
		/// </summary>
		public virtual void OnFillOutlookPageButtonInterior(DrawButtonDef vd)
		{
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			// Only the Highlighted state gets a highlight fill.
			if (vd.ButtonState == ButtonState.Highlighted)
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.HighlightRect(rect, -1, Color.Empty, m_visualData.ClrBtnHilite);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fill outlook client area
		/// </summary>
		public virtual void OnFillOutlookPaneBackground(ControlVisualDef vd)
		{
			Rectangle rect = vd.RectArea;
			// The Outlook pane background uses the button shadow brush.
			vd.Graphics.FillRectangle(m_visualData.BrushBtnShadow, rect);

			GC.KeepAlive(this);
		}

		public virtual void OnDrawOutlookButtonBorder(DrawObjectBorderDef vd)
		{
			OnDrawObjectBorder(vd);
		}

		public virtual void OnDrawOutlookToolbarBorder(DrawObjectBorderDef vd)
		{
			OnDrawObjectBorder(vd);
		}

		public virtual void OnDrawOutlookGripper(VisualizationDefBase vd)
		{
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			GlobalVisualData vdd = m_visualData;
			Color color = vdd.ClrBtnHilite;
			Color clrShadow = vdd.ClrBtnShadow;
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				// Draws a 3x10 raised grip after trimming 6 pixels top and bottom. X ends up at
				// Right + Left - 7, so an area starting at 0 and 40 wide gets its grip at X = 33.
				rect.Inflate(0, -6);

				int dx = rect.Left - 7;
				rect.X = rect.Right + dx;
				rect.Width = 3;
				rect.Height = 10;
				dm.Draw3dRect(rect, color, clrShadow);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills outlook item background
		/// </summary>
		public virtual void OnFillOutlookItemInterior(DrawButtonDef vd) { }

		/// <summary>
		/// Draws outlook button border
		/// </summary>
		public virtual void OnDrawOutlookItemBorder(DrawButtonDef vd) { }

		/// <summary>
		/// Retrieves the background color for outlook button text
		/// </summary>
		public virtual Color GetOutlookBarItemtextColor()
		{
			return m_visualData.ClrBtnText;
		}

		// Tasks pane:
		// -----------

		/// <summary>
		/// Fill tasks pane background
		/// </summary>
		public virtual void OnFillTasksPaneBackground(ControlVisualDef vd)
		{
			Rectangle rect = vd.RectArea;
			// The task pane background uses the button shadow brush.
			vd.Graphics.FillRectangle(m_visualData.BrushBtnShadow, rect);

			GC.KeepAlive(this);
		}

		public virtual void OnFillTasksGroupInterior(DrawTasksGroupDef vd)
		{
		}

		/// <summary>
		/// Draw group caption
		/// </summary>
		public virtual void OnDrawTasksGroupCaption(DrawTasksGroupDef vd)
		{
			// Group caption background
			Rectangle rect = vd.RectArea;
			Graphics g = vd.Graphics;
			// Special groups get the highlight brush, others the bar face.
			Brush br = (vd.IsSpecial) ? m_visualData.BrushHilite : m_visualData.BrushBarFace;
			g.FillRectangle(br, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draw group caption
		/// </summary>
		public virtual void OnDrawTasksGroupAreaBorder(DrawTasksGroupDef vd)
		{
			// The same special or normal split as the caption, applied to the frame color.
			Color cr = (vd.IsSpecial) ? m_visualData.ClrHilite : m_visualData.ClrBarFace;

			Rectangle rect = vd.RectArea;

			Graphics g = vd.Graphics;

			using (Pen pen = new Pen(cr))
			{
				// Left border
				g.DrawLine(pen, rect.Left, rect.Top, rect.Left,
					rect.Bottom - 1);

				// Bottom border
				g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1,
					rect.Bottom - 1);

				// Right border
				g.DrawLine(pen, rect.Right - 1, rect.Bottom - 1, rect.Right - 1,
					rect.Top);

				// Without a title the top edge is closed too and the method returns before the
				// final KeepAlive; with a title only a short mark at the top of the right edge is
				// added.
				if (vd.bNoTitle)
				{
					g.DrawLine(pen, rect.Right - 1, rect.Top,
						rect.Left, rect.Top);
					return;
				}

				// Right part of the top border
				g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1,
					rect.Top - 1);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the collapse button of a tasks group caption
		/// </summary>
		public virtual void OnDrawTasksGroupCaptionButton(DrawTasksGroupDef vd)
		{
			// A 9-pixel box centred in the 15 pixels the caption text leaves free at the right;
			// an expanded group shows a minus.
			Rectangle rect = vd.RectArea;
			// Example: a 25-pixel-high caption gives Y = Top + 12 - 5 = Top + 7, and the box spans
			// X = Right - 12 to Right - 4.
			Rectangle rcBox = new Rectangle(rect.Right - 12, rect.Top + rect.Height / 2 - 5, 9, 9);

			// The box color comes from GetTasksGroupCaptionTextColor, so overriding that method
			// also recolors the box; drawing itself goes through OnDrawExpandingBox.
			DrawExpandingBoxDef boxDef = new DrawExpandingBoxDef(vd.Graphics, rcBox, vd.UIObject);
			boxDef.IsOpened = !vd.IsCollapsed;
			boxDef.BoxColor = GetTasksGroupCaptionTextColor(vd);
			OnDrawExpandingBox(boxDef);
		}

		/// <summary>
		/// Draws scroll buttons on the Tasks Pane 
		/// </summary>
		public virtual void OnDrawTaskPaneScrollButtons(DrawButtonDef vd)
		{
		}

		// Toolbox:
		// -------
		/// <summary>
		/// Fills toolbox background
		/// </summary>
		public virtual void OnFillToolboxBackground(ControlVisualDef vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws toolbox button border
		/// </summary>
		public virtual void OnDrawToolboxGroupCaption(DrawToolboxGroupDef vd)
		{
			// The XP look fills the caption one pixel inside with the button shadow; the 2003 look
			// fills the full area with the button face and adds a 3D border.
			if (!vd.IsDotNet2003Look)
			{
				// XP look:
				Graphics g = vd.Graphics;
				Rectangle rectFill = vd.RectArea;
				rectFill.Inflate(-1, -1);

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					g.FillRectangle(m_visualData.BrushBtnShadow, rectFill);
				}
			}
			else
			{
				Graphics g = vd.Graphics;
				Rectangle rect = new Rectangle();
				rect = vd.RectArea;

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					g.FillRectangle(m_visualData.BrushBtnFace, rect);

					// Selected beats highlighted: sunken for selected, raised for highlighted, a
					// soft raised edge otherwise.
					if (vd.bIsSelected)
						CP.DrawBorder3D(g, rect, Border3DStyle.Sunken);
					else if (vd.IsHighlighted)
						CP.DrawBorder3D(g, rect, Border3DStyle.Raised);
					else
						CP.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);

					GC.KeepAlive(this);
				}

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Draws toolbox group caption button
		/// </summary>
		public virtual void OnDrawToolboxGroupCaptionButton(DrawToolboxGroupDef vd)
		{
			Graphics g = vd.Graphics;
			Rectangle rect = vd.RectArea;
			rect.Inflate(-1, -1);

			using (SolidBrush br = new SolidBrush(m_visualData.ClrBarShadow))
			{
				// Non-collapsible groups get nothing. Collapsible ones get a 9x9 box 6 pixels in
				// from the left, vertically centered: for an inner height of 20 the box starts at
				// Y + 5.
				if (vd.bCanCollapse)
				{
					Rectangle rcText = rect;
					rcText.X += 6;
					rcText.Width = 9;

					int nHalfHeight = rcText.Height / 2;
					rcText.Y += nHalfHeight - 5;
					rcText.Height = 9;

					// The box area is cleared with the bar face before the sign is drawn.
					g.FillRectangle(m_visualData.BrushBarFace, rcText);

					DrawExpandingBoxDef boxDef = new DrawExpandingBoxDef(g, rcText, vd.UIObject);
					boxDef.IsOpened = !vd.IsCollapsed;
					boxDef.BoxColor = m_visualData.ClrBarText;
					OnDrawExpandingBox(boxDef);
				}
			}
		}

		/// <summary>
		/// Toolbox scroll button
		/// </summary>
		public virtual void OnDrawToolboxScrollButton(DrawButtonDef vd)
		{
			Graphics g = vd.Graphics;
			Rectangle rect = new Rectangle();
			rect = vd.RectArea;

			// Pressed gives a sunken edge, highlighted a raised one, otherwise a soft raised edge.
			if (vd.Pressed)
			{
				CP.DrawBorder3D(g, rect, Border3DStyle.Sunken);
				GC.KeepAlive(this);
			}
			else
			{
				if (vd.Highlighted)
				{
					CP.DrawBorder3D(g, rect, Border3DStyle.Raised);
				}
				else
				{
					CP.DrawBorder3D(g, rect, Border3DStyle.RaisedInner);
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Retrieves the color to draw group caption
		/// </summary>
		public virtual Color GetToolboxGroupCaptionTextColor(bool bDotNet2003Look)
		{
			Color cr;

			// The 2003 look uses the bar text color, the XP look the window color.
			if (bDotNet2003Look)
				cr = m_visualData.ClrBarText;
			else
				cr = m_visualData.ClrWindow;

			return cr;
		}

		/// <summary>
		/// Fills item background
		/// </summary>
		public virtual void OnFillToolboxItemInterior(DrawButtonDef vd) { }

		/// <summary>
		/// Draws tool box item borders
		/// </summary>
		public virtual void OnDrawToolboxItemBorder(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				// Checked items get a sunken frame and return before the final KeepAlive;
				// highlighted items get a raised one; others get nothing.
				if (vd.ButtonState == ButtonState.Checked)
				{
					dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
					return;
				}

				if (vd.ButtonState == ButtonState.Highlighted)
				{
					GlobalVisualData vdd = m_visualData;
					dm.Draw3dRect(rect, vdd.ClrBarHilite, vdd.ClrBarShadow);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws a tab button
		/// </summary>
		public virtual TabStripColorDef GetTabStripColors(TabStripStyle tabStyle)
		{
			// Each table is built once on demand and then returned as the same cached object to
			// every caller. VisualStudio2003, OneNote, PropertySheet, Buttons, FlatSolid,
			// WinXPButtons and any unlisted style fall through to the default table.
			switch (tabStyle)
			{
			case TabStripStyle.Flat:
				if (m_tabStripColorsFlat == null)
				{
					InitFlatTabStripColors();
				}
				return m_tabStripColorsFlat;

			case TabStripStyle.VisualStudio2003:
			case TabStripStyle.OneNote:
				break;

			case TabStripStyle.Excel:
				if (m_tabStripColorsExcel == null)
				{
					InitExcelTabStripColors();
				}
				return m_tabStripColorsExcel;

			case TabStripStyle.PropertySheet:
			case TabStripStyle.Buttons:
			case TabStripStyle.FlatSolid:
				break;

			case TabStripStyle.VisualStudio2005:
				if (m_tabStripColorsVS2005 == null)
				{
					InitVS2005TabStripColors();
				}
				return m_tabStripColorsVS2005;

			case TabStripStyle.WinXPButtons:
				break;

			case TabStripStyle.WinXPButtonsFlat:
				// Buttons look for WinXP
				if (m_tabStripColorsWinXPButtons == null)
				{
					InitWinXPButtonsTabStripColors();
				}
				return m_tabStripColorsWinXPButtons;
			}

			if (m_tabStripColorsDefault == null)
			{
				InitDefaultTabStripColors();
			}

			return m_tabStripColorsDefault;
		}

		/// <summary>
		/// Initializes a default TabStrip colors
		/// </summary>
		public virtual void InitDefaultTabStripColors()
		{
			// One item template is set up and used to build the inactive and selected entries
			// through the TabItemColorDef(TabItemColorDef) constructor; its back colors are then
			// replaced and it builds the highlighted entry. In this look all three entries carry
			// the same bar colors.
			m_tabStripColorsDefault = new TabStripColorDef();

			TabBackColorDef clrTabBackDef = new TabBackColorDef(m_visualData.ClrBarFace);
			m_tabStripColorsDefault.BackColors = clrTabBackDef;

			TabItemColorDef clrTabDef = new TabItemColorDef();
			TabBackColorDef tabBackColorDef = new TabBackColorDef(m_visualData.ClrBarFace);
			clrTabDef.BackColors = tabBackColorDef;
			clrTabDef.ForeColor = m_visualData.ClrBarText;

			GlobalVisualData vd = m_visualData;
			// The inner frame takes the face and shadow colors, the outer frame the highlight and
			// text colors.
			TabItemFrameColorDef tabItemFrame = new TabItemFrameColorDef(vd.ClrBarFace, vd.ClrBarShadow);
			clrTabDef.InnerFrameColors = tabItemFrame;

			vd = m_visualData;
			TabItemFrameColorDef tabItemFrame2 = new TabItemFrameColorDef(vd.ClrBarHilite, vd.ClrBarText);
			clrTabDef.OuterFrameColors = tabItemFrame2;

			TabItemColorDef clrInactiveTabDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsDefault.InactiveTabColors = clrInactiveTabDef;

			TabItemColorDef clrActiveTabDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsDefault.SelectedTabColors = clrActiveTabDef;

			TabBackColorDef clrHighlightedTabBackDef = new TabBackColorDef(m_visualData.ClrBarFace);
			clrTabDef.BackColors = clrHighlightedTabBackDef;

			TabItemColorDef clrHighlightedTabDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsDefault.HighlightedTabColors = clrHighlightedTabDef;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Initializes a Excel TabStrip colors
		/// </summary>
		public virtual void InitExcelTabStripColors()
		{
			// Same template sequence as the default table, with four-color frames. The selected
			// entry is built after the template's back color is switched to the bar window color,
			// and the highlighted one after it is switched back to the bar face.
			m_tabStripColorsExcel = new TabStripColorDef();

			TabBackColorDef clrTabBackDef = new TabBackColorDef(m_visualData.ClrBarFace);
			m_tabStripColorsExcel.BackColors = clrTabBackDef;

			TabItemColorDef clrTabDef = new TabItemColorDef();
			TabBackColorDef clrTabBackDef2 = new TabBackColorDef(m_visualData.ClrBarFace);
			clrTabDef.BackColors = clrTabBackDef2;
			clrTabDef.ForeColor = m_visualData.ClrBarText;

			GlobalVisualData vd = m_visualData;
			TabItemFrameColorDef tabItemFrame = new TabItemFrameColorDef(vd.ClrBarHilite, vd.ClrBarShadow, vd.ClrBarShadow, vd.ClrBarShadow);
			clrTabDef.InnerFrameColors = tabItemFrame;

			vd = m_visualData;
			TabItemFrameColorDef tabItemFrame2 = new TabItemFrameColorDef(vd.ClrBarText, vd.ClrBarShadow, vd.ClrBarText, vd.ClrBarShadow);
			clrTabDef.OuterFrameColors = tabItemFrame2;

			TabItemColorDef clrInactiveTabDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsExcel.InactiveTabColors = clrInactiveTabDef;

			TabBackColorDef clrActiveTabBackDef = new TabBackColorDef(m_visualData.ClrBarWindow);
			clrTabDef.BackColors = clrActiveTabBackDef;

			TabItemColorDef clrActiveTabFrameDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsExcel.SelectedTabColors = clrActiveTabFrameDef;

			TabBackColorDef clrHighlightedTabBackDef = new TabBackColorDef(m_visualData.ClrBarFace);
			clrTabDef.BackColors = clrHighlightedTabBackDef;

			TabItemColorDef clrHighlightedTabDef = new TabItemColorDef(clrTabDef);
			m_tabStripColorsExcel.HighlightedTabColors = clrHighlightedTabDef;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Initializes a VS2005 TabStrip colors
		/// </summary>
		public virtual void InitVS2005TabStripColors()
		{
			// Use default
			InitDefaultTabStripColors();
			// The default table is rebuilt first, replacing any cached one, and the VS2005 table
			// is then built from it through the TabStripColorDef(TabStripColorDef) constructor.
			m_tabStripColorsVS2005 = new TabStripColorDef(m_tabStripColorsDefault);
		}

		/// <summary>
		/// Initializes a Buttons WinXP TabStrip colors
		/// </summary>
		public virtual void InitWinXPButtonsTabStripColors()
		{
			// Use default
			InitDefaultTabStripColors();
			// Same as VS2005: rebuilds the default table and builds this one from it.
			m_tabStripColorsWinXPButtons = new TabStripColorDef(m_tabStripColorsDefault);
		}

		/// <summary>
		/// Initializes a Flat TabStrip colors
		/// </summary>
		public virtual void InitFlatTabStripColors()
		{
			// Rebuilds the default table as a side effect, though the flat table itself uses fixed
			// colors.
			InitDefaultTabStripColors();

			// Extra tabs:
			m_tabStripColorsFlat = new TabStripColorDef();

			// Common colors:
			Color clrText = Color.FromArgb(0, 0, 0);
			// Fixed light gray background, mid gray frame and black text, independent of the
			// system colors.
			Color clrBack = Color.FromArgb(240, 240, 240);
			Color clrFrame = Color.FromArgb(160, 160, 160);

			// Active and highlighted tab
			TabItemColorDef clrOuterTabDef = new TabItemColorDef();
			TabItemColorDef tabItemColor = null;
			// The template is the inactive entry that a fresh TabStripColorDef carries; it is
			// recolored in place and then used to build all three states, which therefore look
			// alike.
			tabItemColor = m_tabStripColorsFlat.InactiveTabColors;
			clrOuterTabDef = tabItemColor;

			TabBackColorDef clrTabBackDef = new TabBackColorDef(clrBack);
			clrOuterTabDef.BackColors = clrTabBackDef;
			clrOuterTabDef.ForeColor = clrText;

			TabItemFrameColorDef tabItemFrame = new TabItemFrameColorDef(clrFrame);
			clrOuterTabDef.InnerFrameColors = tabItemFrame;

			TabItemFrameColorDef tabItemFrame2 = new TabItemFrameColorDef(clrFrame);
			clrOuterTabDef.OuterFrameColors = tabItemFrame2;

			TabItemColorDef clrInactiveTabDef = new TabItemColorDef(clrOuterTabDef);
			m_tabStripColorsFlat.InactiveTabColors = clrInactiveTabDef;

			TabItemColorDef clrHighlightedTabDef = new TabItemColorDef(clrOuterTabDef);
			m_tabStripColorsFlat.HighlightedTabColors = clrHighlightedTabDef;

			TabItemColorDef clrActiveTabDef = new TabItemColorDef(clrOuterTabDef);
			m_tabStripColorsFlat.SelectedTabColors = clrActiveTabDef;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the TabCloseButton
		/// </summary>
		public virtual void OnDrawTabCloseButton(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;
			// A second definition grown by one pixel on each side is used for the border, so the
			// frame sits just outside the area the interior fill covers.
			rect.Inflate(1, 1);

			DrawButtonDef vdFull = new DrawButtonDef(vd.Graphics,
				rect, this);

			vdFull.IgnoreLargeIconsMode = true;

			// In design mode only the glyph is drawn, with no fill or border.
			if (!GlobalSettings.DesignMode)
			{
				OnFillButtonInterior(vd);
				OnDrawButtonBorder(vdFull);
			}

			// vd itself is changed to carry the MDI close glyph in the inactive-parent state, and
			// the caller's definition keeps these values afterwards.
			vd.ImageID = IMAGES_IDS.ImageMdiClose;
			vd.ParentActive = false;
			OnDrawInternalImageButton(vd);
		}

		/// <summary>
		/// Retrieves the color for a group
		/// </summary>
		public virtual Color GetPropListGroupColor(bool useControlBarColors)
		{
			Color cr;

			// Bar face when the property list uses control bar colors, button face otherwise.
			if (useControlBarColors)
				cr = m_visualData.ClrBarFace;
			else
				cr = m_visualData.ClrBtnFace;

			return cr;
		}

		/// <summary>
		/// Retrieves the text color for the groups 
		/// </summary>
		public virtual Color GetPropListGroupTextColor(bool useControlBarColors)
		{
			Color cr;

			if (useControlBarColors)
				cr = m_visualData.ClrBarDkShadow;
			else
				cr = m_visualData.ClrBtnDkShadow;

			return cr;
		}

		/// <summary>
		/// Retrieves the color for a description
		/// </summary>
		public virtual Color GetPropListDescriptionColor()
		{
			return m_visualData.ClrWindowText;
		}

		/// <summary>
		/// Retrieves the color for a grid
		/// </summary>
		public virtual Color GetPropListGridColor(bool vsDotNetLook)
		{
			Color cr = Color.Gray;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Retrieves the color for property list item text
		/// </summary>
		public virtual Color GetPropListItemTextColor()
		{
			return m_visualData.ClrWindowText;
		}

		/// <summary>
		/// Fill background of a PropertyList
		/// </summary>
		public virtual void OnFillPropListBackground(ControlVisualDef vd) { }

		/// <summary>
		/// NC Paint handling
		/// </summary>
		public virtual bool OnNcPaint(NcPaintDef vd)
		{
			return false;
		}

		/// <summary>
		/// Sets region for a window by rounded corners visual style
		/// </summary>
		public virtual bool OnSetWindowRegion(System.Windows.Forms.Form form, Size regionSize)
		{
			return false;
		}

		/// <summary>
		/// Get menu button arrow size
		/// </summary>
		public virtual Size OnCalcMenuButtonArrowSize(
			Size defaultButtonSize,
			bool canExecuteDefaultCommand,
			bool largeImageMode)
		{
			int nDefaultMenuArrowWidthOffset = 3;
			// The arrow part is as tall as the button and three pixels narrower than that height.
			// Example: a 22-pixel-high button gives 19x22.
			Size size = new Size(defaultButtonSize.Height - nDefaultMenuArrowWidthOffset, defaultButtonSize.Height);

			GC.KeepAlive(this);
			return size;
		}

		/// <summary>
		/// Draws visual element of the track bar
		/// </summary>
		public virtual void OnDrawTrackBarChannel(TrackBarVisualDef vd)
		{
			// With the visual style renderer available the system track is drawn; otherwise a
			// sunken 3D frame is drawn and the method returns before the final KeepAlive.
			if (TrackBarRenderer.IsSupported)
			{
				if (vd.IsHorizontal)
				{
					Rectangle channelBounds = vd.RectArea;
					TrackBarRenderer.DrawHorizontalTrack(vd.Graphics, channelBounds);
				}
				else
				{
					Rectangle channelBounds = vd.RectArea;
					TrackBarRenderer.DrawVerticalTrack(vd.Graphics, channelBounds);
				}
			}
			else
			{
				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					Rectangle rect = vd.RectArea;

					dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarHilite);
					return;
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws thumb of the trackbar
		/// </summary>
		public virtual void OnDrawTrackBarThumb(TrackBarButtonVisualDef vd)
		{
			if (TrackBarRenderer.IsSupported)
			{
				// Later checks override earlier ones, so a thumb that reports both disabled and
				// pressed is drawn pressed, and one that is disabled and highlighted is drawn hot.
				TrackBarThumbState state = TrackBarThumbState.Normal;

				if (vd.IsDisabled)
					state = TrackBarThumbState.Disabled;

				if (vd.Pressed)
					state = TrackBarThumbState.Pressed;
				else if (vd.Highlighted)
					state = TrackBarThumbState.Hot;

				// Horizontal tracks use a downward-pointing thumb, vertical ones a left-pointing
				// thumb.
				if (vd.IsHorizontal)
				{
					Rectangle bounds = vd.RectArea;
					TrackBarRenderer.DrawBottomPointingThumb(vd.Graphics, bounds, state);
				}
				else
				{
					Rectangle bounds = vd.RectArea;
					TrackBarRenderer.DrawLeftPointingThumb(vd.Graphics, bounds, state);
				}
			}
			else
			{
				Rectangle rect = vd.RectArea;

				// Fallback path: GetTrackBarColors(vd) runs first, before the pen and brush are
				// created from vd.LineColor and vd.FillColor.
				GetTrackBarColors(vd);

				using (Pen pen = new Pen(vd.LineColor))
				{
					using (SolidBrush br = new SolidBrush(vd.FillColor))
					{
						if (vd.IsHorizontal)
						{
							// The horizontal thumb is a five-point shape pointing down, twice as
							// tall as it is wide and vertically centered. Example: a 10x18 area
							// becomes 8x14 after the inset; dy = 7 - 8 = -1, so Y moves up one and
							// the height becomes 16, with the tip at (Left + 4, Bottom) and the
							// side corners 4 pixels above the bottom.
							rect.Inflate(-1, -2);

							int dy = rect.Height / 2 -
								rect.Width;

							rect.Y += dy;
							rect.Height = rect.Width * 2;

							Point[] pts = new Point[5];
							pts[0] = new Point(rect.Left, rect.Top);
							dy = rect.Width / 2;
							pts[1] = new Point(rect.Left, rect.Bottom - dy);
							int dx = rect.Width / 2;
							pts[2] = new Point(rect.Left + dx, rect.Bottom);
							dy = rect.Width / 2;
							pts[3] = new Point(rect.Right, rect.Bottom - dy);
							pts[4] = new Point(rect.Right, rect.Top);

							vd.Graphics.FillPolygon(br, pts);

							vd.Graphics.DrawPolygon(pen, pts);
						}
						else
						{
							// The vertical thumb is the same shape turned to point right: twice as
							// wide as tall, horizontally centered, with its tip at the middle of
							// the right edge.
							rect.Inflate(-2, -1);

							int dx = rect.Width / 2 -
								rect.Height;

							rect.X += dx;
							rect.Width = rect.Height * 2;

							Point[] pts = new Point[5];
							pts[0] = new Point(rect.Left, rect.Top);
							pts[1] = new Point(rect.Left, rect.Bottom);
							int dy = rect.Height / 2;
							pts[2] = new Point(rect.Right - dy, rect.Bottom);

							dy = rect.Height / 2;
							pts[3] = new Point(rect.Right, rect.Top + dy);

							dy = rect.Height / 2;
							pts[4] = new Point(rect.Right - dy, rect.Top);

							vd.Graphics.FillPolygon(br, pts);

							vd.Graphics.DrawPolygon(pen, pts);
						}
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws thumb of the trackbar
		/// </summary>
		public virtual void OnDrawTrackBarButton(TrackBarButtonVisualDef vd)
		{
			// Same color setup as the thumb fallback; the button is a fixed 14-pixel circle around
			// the area's center, not scaled with the area.
			Rectangle rect = vd.RectArea;

			GetTrackBarColors(vd);

			using (Pen pen = new Pen(vd.LineColor))
			{
				using (SolidBrush br = new SolidBrush(vd.FillColor))
				{
					int nppH = rect.Height / 2;
					int nppW = rect.Width / 2;
					Point ptCenter = new Point(rect.X + nppW, rect.Y + nppH);

					rect = new Rectangle(ptCenter.X - 7, ptCenter.Y - 7, 14, 14);
					vd.Graphics.FillEllipse(br, rect);
					vd.Graphics.DrawEllipse(pen, rect);

					// A 6-pixel horizontal stroke through the center is always drawn; the vertical
					// stroke is added unless this is the left button, so the left button shows a
					// minus and the other a plus.
					rect = new Rectangle(ptCenter.X - 3, ptCenter.Y - 3, 6, 6);
					vd.Graphics.DrawLine(pen, rect.Left, ptCenter.Y, rect.Right, ptCenter.Y);
					if (!vd.LeftButton)
						vd.Graphics.DrawLine(pen, ptCenter.X, rect.Top, ptCenter.X, rect.Bottom);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns calendar colors
		/// </summary>
		public virtual void GetCalendarColors(CalendarColorDef colors)
		{
			// Caption and selection use the button face and button text; the today border is a
			// fixed color independent of the system scheme.
			colors.ColorCaption = m_visualData.ClrBtnFace;
			colors.ColorCaptionText = m_visualData.ClrBtnText;
			colors.ColorSelected = m_visualData.ClrBtnFace;
			colors.ColorSelectedText = m_visualData.ClrBtnText;
			colors.ColorTodayBorder = Color.FromArgb(187, 85, 3);
			colors.ColorText = m_visualData.ClrWindowText;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fill data area background
		/// </summary>
		public virtual void OnFillCalendarBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushWindow, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns DateTime buttons text color
		/// </summary>
		public virtual Color GetDateTimeButtonTextColor()
		{
			return m_visualData.ClrWindowText;
		}

		/// <summary>
		/// Fill background of SplitContainer
		/// </summary>
		public virtual void OnFillSplitContainerBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws areas between render cells in SplitController
		/// </summary>
		public virtual void OnDrawSplitControlCellBorders(DrawObjectBorderDef vd)
		{
			OnDrawObjectBorder(vd);
		}

		/// <summary>
		/// Fills interior part of SplitButton
		/// </summary>
		public virtual void OnFillSplitButton(DrawButtonDef vd)
		{
			OnFillButtonInterior(vd);
		}

		/// <summary>
		/// Fills interior part of GroupButton
		/// </summary>
		public virtual void OnFillGroupButton(DrawButtonDef vd)
		{
			OnFillButtonInterior(vd);
		}

		// Ribbon
		public virtual bool IsMainRibbonButtonColored()
		{
			return false;
		}

		/// <summary>
		/// Required to draw browse/minimize buttons and help
		/// </summary>
		public virtual void OnDrawRibbonCaption(NcPaintDef vd)
		{
		}

		public virtual Color OnFillRibbonMainButton(DrawButtonDef vd)
		{
			// The main button uses the ordinary ribbon button fill and passes on its returned text
			// color.
			return OnFillRibbonButton(vd);
		}

		public virtual void OnDrawRibbonMainButtonBorder(DrawButtonDef vd)
		{
			OnDrawButtonBorder(vd);
		}

		/// <summary>
		/// Draws ribbon category area and ribbon's "status/quick caccess" area 
		/// </summary>
		public virtual void OnDrawRibbonCategory(DrawRibbonCategoryDef vd)
		{
			Rectangle rect = vd.RectArea;

			// The fill, the outline and the 2-pixel shadow all use the area cut by two pixels in
			// width and height.
			rect.Width -= 2;
			rect.Height -= 2;

			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			Rectangle rectCategoryTab = vd.RectCategoryTab;

			using (Pen pen = new Pen(m_visualData.ClrBarShadow))
			{
				// The top edge is drawn in two pieces with a gap from the tab's Left - 1 to its
				// Right - 1, so no line is drawn under the category tab.
				vd.Graphics.DrawLine(pen, rect.Left, rect.Top, rectCategoryTab.Left - 1, rect.Top);
				vd.Graphics.DrawLine(pen, rectCategoryTab.Right - 1, rect.Top, rect.Right, rect.Top);
				vd.Graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
				vd.Graphics.DrawLine(pen, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
				vd.Graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Left, rect.Top);

				using (DrawManager dm = new DrawManager(vd.Graphics))
				{
					dm.DrawShadow(rect, 2, 100, 75, this.ColorMenuShadowBase);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws ribbon category area and ribbon's "status/quick caccess" area 
		/// </summary>
		public virtual Color OnDrawRibbonContextCategoryGroup(DrawRibbonCategoryDef vd)
		{
			// A gradient from the context category color to the bar face; the return value is the
			// color for the group text.
			Color clrCategoryColor = this.RibbonContextCategoryColorToRGB(vd.CategoryColor);

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;

				dm.FillGradient(rect, clrCategoryColor, m_visualData.ClrBarFace, true);
			}

			GC.KeepAlive(this);

			return m_visualData.ClrBarText;
		}

		/// <summary>
		/// Draws the ribbon category tab
		/// </summary>
		public virtual Color OnDrawRibbonCategoryTab(DrawRibbonCategoryTabDef vd)
		{
			// A tab counts as active only while the ribbon shows its elements or the tab is
			// dropped down, and its highlight is ignored while it is dropped down.
			bool bActive = vd.Active &&
				((!vd.RibbonHideElements) || vd.IsDroppedDown);
			bool bHighlighted = (vd.Highlighted && !vd.IsDroppedDown);

			Color cr;

			using (Pen pen = new Pen(m_visualData.ClrBarShadow))
			{
				Rectangle rect = vd.RectArea;
				rect.Y += 2;
				rect.Height -= 2;

				int nTruncationRatio = vd.TruncateRatio;
				if (nTruncationRatio > 0)
				{
					// Truncated tabs get a faded line at their right edge; the alpha falls as
					// truncation grows and never goes below 10. Example: a ratio of 60 gives 100 -
					// 30 = 70, and a ratio of 200 gives max(10, 0) = 10.
					int alpha = System.Math.Max(10, 100 - nTruncationRatio / 2);
					using (Pen penExt = new Pen(DrawManager.PixelAlpha(m_visualData.ClrBarFace, alpha)))
					{
						vd.Graphics.DrawLine(penExt, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom);
					}
				}

				if (bActive || bHighlighted)
				{
					rect.Width -= 2;

					// Eight points trace the tab outline with cut corners at the top and an open
					// bottom, starting and ending on the bottom row.
					Point[] pts = new Point[8];
					pts[0] = new Point(rect.Left, rect.Bottom);
					pts[1] = new Point(rect.Left + 1, rect.Bottom - 1);
					pts[2] = new Point(rect.Left + 1, rect.Top + 2);
					pts[3] = new Point(rect.Left + 3, rect.Top);
					pts[4] = new Point(rect.Right - 3, rect.Top);
					pts[5] = new Point(rect.Right - 1, rect.Top + 2);
					pts[6] = new Point(rect.Right - 1, rect.Bottom - 1);
					pts[7] = new Point(rect.Right, rect.Bottom);

					if (bActive)
					{
						// Only the active tab is filled, clipped to the outline polygon; a tab
						// that is only highlighted gets the outline alone.
						using (GraphicsPath region = new GraphicsPath())
						{
							region.AddPolygon(pts);
							region.CloseFigure();

							using (Region pRegion = new Region(region))
							{
								// The caller's clip is saved here and put back after the fill.
								Region oldRgn = vd.Graphics.Clip;
								vd.Graphics.Clip = pRegion;

								Color clrContextTab = RibbonContextCategoryColorToRGB(vd.CategoryColor);
								// One extra row so the fill reaches the bottom line of the
								// outline.
								rect.Height++;
								// A contextual tab fills with its category color; a plain tab uses
								// the window brush when it is also highlighted and the bar face
								// otherwise.
								if (!clrContextTab.IsEmpty)
								{
									using (SolidBrush br = new SolidBrush(clrContextTab))
									{
										vd.Graphics.FillRectangle(br, rect);
									}
								}
								else
								{
									Brush pBrush;

									if (bHighlighted)
									{
										pBrush = m_visualData.BrushWindow;
									}
									else
									{
										pBrush = m_visualData.BrushBarFace;
									}

									vd.Graphics.FillRectangle(pBrush, rect);
								}

								vd.Graphics.Clip = oldRgn;
							}
						}
					}

					// Draw lines
					vd.Graphics.DrawLines(pen, pts);

					GC.KeepAlive(this);
					// Both branches return the bar text color for the tab label.
					cr = m_visualData.ClrBarText;
				}
				else
				{
					GC.KeepAlive(this);
					cr = m_visualData.ClrBarText;
				}
			}

			return cr;
		}

		public virtual void OnDrawRibbonContextSeparator(VisualizationDefBase vd)
		{
			// Two 2-pixel etched separators, one along each side edge of the area.
			Rectangle rect = vd.RectArea;
			rect.Width = 2;
			OnDrawSeparatorByRect(vd.Graphics, rect, false);

			rect = vd.RectArea;
			rect.X = rect.Right - 2;
			rect.Width = 2;
			OnDrawSeparatorByRect(vd.Graphics, rect, false);
		}

		/// <summary>
		/// Draws the frame around Office 2007 ribbon button popup panel 
		/// </summary>
		public virtual void OnDrawRibbonMainPanelFrame(VisualizationDefBase vd)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle bounds = vd.RectArea;

				// The shadow frame sits on the area and the highlight frame one pixel outside it,
				// so this method draws beyond RectArea.
				dm.Draw3dRect(bounds, m_visualData.ClrBarShadow, m_visualData.ClrBarShadow);

				bounds.Inflate(1, 1);
				dm.Draw3dRect(bounds, m_visualData.ClrBarHilite, m_visualData.ClrBarHilite);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the border of Office 2007 ribbon button popup panel
		/// </summary>
		public virtual void OnDrawRibbonMainPanelBorder(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Draws the border of Office 2007 ribbon button window control bar window 
		/// </summary>
		public virtual void OnDrawRibbonMainPanelRecentFilesSeparator(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			OnDrawSeparatorByRect(vd.Graphics, rect, true);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws option icon at the RecentFilesFrame of the Ribbon Main Panel
		/// and returns the color for the text
		/// </summary>
		public virtual Color OnDrawRibbonOptionButton(DrawButtonDef vd)
		{
			OnFillButtonInterior(vd);
			return m_visualData.ClrMenuText;
		}

		/// <summary>
		/// Draws Ribbon category items
		/// </summary>
		public virtual Color OnDrawRibbonCategoryItem(DrawRibbonCategoryItemDef vd)
		{
			Color cr;
			Rectangle rect = vd.RectArea;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				if (vd.Highlighted)
				{
					// Highlighted items get a highlight fill first; HighlightRect receives empty
					// colors here.
					dm.HighlightRect(rect, -1, Color.Empty, Color.Empty);
				}

				GlobalVisualData vdd = m_visualData;
				dm.Draw3dRect(rect, vdd.ClrBarHilite, vdd.ClrBarHilite);

				// A highlight frame, then a shadow frame shifted one pixel up and left, which
				// gives an etched outline.
				rect.Offset(-1, -1);

				vdd = m_visualData;
				dm.Draw3dRect(rect, vdd.ClrBarShadow, vdd.ClrBarShadow);

				GC.KeepAlive(this);
				cr = m_visualData.ClrBarText;
			}

			return cr;
		}

		/// <summary>
		/// Draws frame around Minimize Ribbon mode 
		/// </summary>
		public virtual void OnDrawRibbonRecentFilesFrame(VisualizationDefBase vd)
		{
			Rectangle rectLeft;
			Rectangle rect = vd.RectArea;

			// Fills with the button face and draws a 2-pixel-wide sunken strip along the left
			// edge.
			vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rect);

			rectLeft = vd.RectArea;
			rectLeft.Width = 2;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				GlobalVisualData vdd = m_visualData;
				dm.Draw3dRect(rectLeft, vdd.ClrBtnShadow, vdd.ClrBtnHilite);
			}

			GC.KeepAlive(this);
		}

		public virtual void OnDrawButtonGroupBorder(VisualizationDefBase vd) { }

		public virtual void OnDrawDefaultCategoryButton(DrawButtonDef vd) { }

		public virtual void OnDrawDefaultRibbonImage(DrawButtonDef vd) { }

		public virtual Color OnFillRibbonButton(DrawButtonDef vd)
		{
			OnFillButtonInterior(vd);
			// The base fill returns Color.Empty, which OnFillRibbonStatusBarPane treats as no
			// preferred text color.
			return Color.Empty;
		}

		/// <summary>
		/// Fills ribbon status bar background
		/// </summary>
		public virtual void OnFillRibbonStatusBarBackground(DrawRibbonStatusBarDef vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		public virtual Color OnFillRibbonStatusBarPane(DrawButtonDef vd, bool isExtended)
		{
			// The pane draws its text in the colour returned; a fill that names none leaves the bar text colour.
			Color cr = OnFillRibbonButton(vd);
			return cr.IsEmpty ? m_visualData.ClrBarText : cr;
		}

		/// <summary>
		/// Draws ribbon status bar separator
		/// </summary>
		public virtual void OnDrawRibbonStatusBarSeparator(ControlVisualDef vd)
		{
			// Ribbon status separators reuse the toolbar separator.
			OnDrawSeparator(vd);
		}

		/// <summary>
		/// Dra separator inside a group
		/// </summary>
		public virtual void OnDrawRibbonSeparator(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Converts contextual ribbon color type to RGB
		/// </summary>
		public virtual Color RibbonContextCategoryColorToRGB(RibbonContextCategoryColor color)
		{
			Color cr;

			// Palettes of 8 bits per pixel or less use one fixed table, deeper displays another;
			// values not listed, such as None, return Color.Empty.
			// ColorToRibbonContextCategoryColor inverts both tables.
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				switch (color)
				{
				case RibbonContextCategoryColor.Blue:
					cr = Color.FromArgb(0x00, 0x00, 0xFF);
					break;

				case RibbonContextCategoryColor.Yellow:
					cr = Color.FromArgb(0x00, 0xFF, 0x00);
					break;

				case RibbonContextCategoryColor.Green:
					cr = Color.FromArgb(0x00, 0x00, 0x80);
					break;

				case RibbonContextCategoryColor.Red:
					cr = Color.FromArgb(0xFF, 0x00, 0x00);
					break;

				case RibbonContextCategoryColor.Orange:
					cr = Color.FromArgb(0xFF, 0x80, 0x00);
					break;

				case RibbonContextCategoryColor.Magenta:
					cr = Color.FromArgb(0xFF, 0x00, 0xFF);
					break;

				case RibbonContextCategoryColor.Cyan:
					cr = Color.FromArgb(0xFF, 0xFF, 0x00);
					break;

				default:
					return Color.Empty;
				}
			}
			else
			{
				switch (color)
				{
				case RibbonContextCategoryColor.Blue:
					cr = Color.FromArgb(0x80, 0xB5, 0xC4);
					break;

				case RibbonContextCategoryColor.Yellow:
					cr = Color.FromArgb(0x71, 0xBE, 0x59);
					break;

				case RibbonContextCategoryColor.Green:
					cr = Color.FromArgb(0x72, 0xA3, 0xE0);
					break;

				case RibbonContextCategoryColor.Red:
					cr = Color.FromArgb(0xFF, 0xA0, 0xA0);
					break;

				case RibbonContextCategoryColor.Orange:
					cr = Color.FromArgb(0xEF, 0xBD, 0x37);
					break;

				case RibbonContextCategoryColor.Magenta:
					cr = Color.FromArgb(0xD6, 0xB2, 0xD1);
					break;

				case RibbonContextCategoryColor.Cyan:
					cr = Color.FromArgb(0xFD, 0xE5, 0x1B);
					break;

				default:
					return Color.Empty;
				}
			}

			return cr;
		}

		/// <summary>
		/// Converts RGB to contextual ribbon color type
		/// </summary>
		public virtual RibbonContextCategoryColor ColorToRibbonContextCategoryColor(Color color)
		{
			// Reverse lookup over the same two tables with the same bit depth test; every color
			// produced by RibbonContextCategoryColorToRGB maps back to its enum value. The
			// comparison is Color equality, which also looks at whether a color is a named color,
			// so a named color such as Color.Red does not match its FromArgb counterpart;
			// unmatched colors give None.
			if (GlobalSettings.BitsPerPixel <= 8)
			{
				if (color == Color.FromArgb(0xFF, 0x00, 0x00))
					return RibbonContextCategoryColor.Red;
				if (color == Color.FromArgb(0xFF, 0x80, 0x00))
					return RibbonContextCategoryColor.Orange;
				if (color == Color.FromArgb(0xFF, 0xFF, 0x00))
					return RibbonContextCategoryColor.Cyan;
				if (color == Color.FromArgb(0x00, 0xFF, 0x00))
					return RibbonContextCategoryColor.Yellow;
				if (color == Color.FromArgb(0x00, 0x00, 0xFF))
					return RibbonContextCategoryColor.Blue;
				if (color == Color.FromArgb(0x00, 0x00, 0x80))
					return RibbonContextCategoryColor.Green;
				if (color == Color.FromArgb(0xFF, 0x00, 0xFF))
					return RibbonContextCategoryColor.Magenta;
			}
			else
			{
				if (color == Color.FromArgb(0xFF, 0xA0, 0xA0))
					return RibbonContextCategoryColor.Red;
				if (color == Color.FromArgb(0xEF, 0xBD, 0x37))
					return RibbonContextCategoryColor.Orange;
				if (color == Color.FromArgb(0xFD, 0xE5, 0x1B))
					return RibbonContextCategoryColor.Cyan;
				if (color == Color.FromArgb(0x71, 0xBE, 0x59))
					return RibbonContextCategoryColor.Yellow;
				if (color == Color.FromArgb(0x80, 0xB5, 0xC4))
					return RibbonContextCategoryColor.Blue;
				if (color == Color.FromArgb(0x72, 0xA3, 0xE0))
					return RibbonContextCategoryColor.Green;
				if (color == Color.FromArgb(0xD6, 0xB2, 0xD1))
					return RibbonContextCategoryColor.Magenta;
			}

			return RibbonContextCategoryColor.None;
		}

		/// <summary>
		/// Draws frame caption button
		/// </summary>
		public virtual void OnDrawFrameCaptionButton(FrameCaptionButtonDef vd) { }

		public virtual Size GetFrameCaptionButtonSize(bool bSmall)
		{
			return Size.Empty;
		}

		/// <summary>
		/// Draw caption text
		/// </summary>
		public virtual void OnDrawRibbonCaptionText(NcPaintDef vd)
		{
			Color cr;
			// Active captions use the system active caption text color, inactive ones the inactive
			// color, both with the system caption font.
			if (vd.Active)
			{
				cr = SystemColors.ActiveCaptionText;
			}
			else
			{
				cr = SystemColors.InactiveCaptionText;
			}

			Font captionFont = SystemFonts.CaptionFont;
			Rectangle rect = vd.RectArea;

			// TextRenderer draws with GDI and ignores the Graphics clip unless
			// PreserveGraphicsClipping is set, so this flag keeps the text inside the caller's
			// clip.
			TextRenderer.DrawText(vd.Graphics, vd.CaptionText, captionFont, rect, cr,
				TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter |
				TextFormatFlags.PreserveGraphicsClipping);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws Ribbon's "Quick access" area
		/// </summary>
		public virtual void OnDrawRibbonQATBackground(DrawRibbonQATBackDef vd) { }

		/// <summary>
		/// Fills Floating Quick Access toolbar
		/// </summary>
		public virtual void OnDrawFloatingQATBorder(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the default "RedBox" icon
		/// </summary>
		public virtual void OnDrawRibbonDefaultIcon(VisualizationDefBase vd)
		{
		}

		public virtual void OnDrawGalleryBorder(VisualizationDefBase vd, bool compactMode)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;
				dm.Draw3dRect(rect, m_visualData.ClrBarShadow, m_visualData.ClrBarShadow);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws the scroll button
		/// </summary>
		public virtual void OnDrawGalleryScrollButton(DrawButtonDef vd)
		{
			OnFillRibbonButton(vd);
			OnDrawButtonBorder(vd);
		}

		public virtual void OnDrawGalleryInternalImageScrollButton(DrawButtonDef vd)
		{
			// A pressed button draws its glyph itself, centered in the button, in the black image
			// state; other states delegate to OnDrawInternalImageButton.
			if (vd.Pressed)
			{
				Point ptImage;
				Rectangle rectBtn = vd.RectArea;
				Size size = InternalImages.GetSize(vd.IgnoreLargeIconsMode);

				int dy = (rectBtn.Height - size.Width) / 2;
				int dx = (rectBtn.Width - size.Width) / 2;

				ptImage = new Point(rectBtn.Left + dx, rectBtn.Top + dy);

				// Inside the pressed branch this only tests the highlight, so a button that is
				// both pressed and highlighted gets its glyph shifted one pixel right and down.
				if (vd.Pressed && vd.Highlighted)
				{
					ptImage.Offset(1, 1);
				}

				InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage,
					IMAGE_STATE.ImageBlack, vd.IgnoreLargeIconsMode);

				GC.KeepAlive(this);
			}
			else
			{
				OnDrawInternalImageButton(vd);
			}
		}

		/// <summary>
		/// Fills gallery with backround which differ from top and bottom frame area 
		/// </summary>
		public virtual void OnFillGalleryBackground(VisualizationDefBase vd) { }

		public virtual void OnDrawRibbonLaunchButton(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Draws default category button on quick access toolbar (normal icon or simplified)
		/// </summary>
		public virtual void OnDrawDefaultCategoryButtonOnQAT(DrawButtonDef vd)
		{
			OnFillRibbonButton(vd);
			OnDrawButtonBorder(vd);
		}

		public virtual void OnPreDrawRibbon(VisualizationDefBase vd, bool transparentTabs) { }

		public virtual void OnDrawRibbonMinimizeButtonImage(VisualizationDefBase vd, bool bMinimized) { }

		/// <summary>
		/// Converts a ribbon contextual category color to a standard color
		/// </summary>
		public virtual Color RibbonCategoryColorToStandardColor(RibbonContextCategoryColor color)
		{
			Color cr;
			// Uses the same values as the deep-color table of RibbonContextCategoryColorToRGB,
			// without testing the display's bit depth; other values return Color.Empty.
			switch (color)
			{
			case RibbonContextCategoryColor.Blue:
				cr = Color.FromArgb(0x80, 0xB5, 0xC4);
				break;

			case RibbonContextCategoryColor.Yellow:
				cr = Color.FromArgb(0x71, 0xBE, 0x59);
				break;

			case RibbonContextCategoryColor.Green:
				cr = Color.FromArgb(0x72, 0xA3, 0xE0);
				break;

			case RibbonContextCategoryColor.Red:
				cr = Color.FromArgb(0xFF, 0xA0, 0xA0);
				break;

			case RibbonContextCategoryColor.Orange:
				cr = Color.FromArgb(0xEF, 0xBD, 0x37);
				break;

			case RibbonContextCategoryColor.Magenta:
				cr = Color.FromArgb(0xD6, 0xB2, 0xD1);
				break;

			case RibbonContextCategoryColor.Cyan:
				cr = Color.FromArgb(0xFD, 0xE5, 0x1B);
				break;

			default:
				return Color.Empty;
			}

			return cr;
		}

		/// <summary>
		/// Returns true to turn on group separators
		/// </summary>
		public virtual bool IsDrawRibbonGroupSeparator()
		{
			return false;
		}

		/// <summary>
		/// Draw separator inside a group
		/// </summary>
		public virtual void OnDrawRibbonGroupSeparator(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Returns true if QAT icon should be simplified
		/// </summary>
		public virtual bool IsSimplifiedRibbonQATIcon(DrawButtonDef vd)
		{
			return false;
		}

		/// <summary>
		/// Draws the resize area at the popup menu
		/// </summary>
		public virtual void OnDrawPopupMenuResizeArea(VisualizationDefBase vd, PopupMenuResizeType resizeType)
		{
			// The resize strip is filled with the inactive caption color.
			using (SolidBrush br = new SolidBrush(m_visualData.ClrInactiveCaption))
			{
				Rectangle rectFill = vd.RectArea;
				vd.Graphics.FillRectangle(br, rectFill);
			}

			GC.KeepAlive(this);
		}

		public virtual Color OnFillKeyTip(KeyTipDrawDef vd)
		{
			Color cr;

			Rectangle rect = vd.RectArea;

			// Key tips use the system tooltip colors: info background, a 1-pixel frame in the info
			// text color, and info text returned for the label.
			vd.Graphics.FillRectangle(SystemBrushes.Info, rect);

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Color clr = SystemColors.InfoText;
				rect = vd.RectArea;
				dm.Draw3dRect(rect, clr, clr);
				cr = SystemColors.InfoText;
			}

			GC.KeepAlive(this);
			return cr;
		}

		public virtual void OnDrawProgressBar(ProgressBarDef vd)
		{
			// The filled chunk, when set, is drawn first and the sunken frame over the whole area
			// after it.
			if (!vd.Chunk.IsEmpty)
			{
				vd.Graphics.FillRectangle(m_visualData.BrushHilite, vd.Chunk);
			}

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;
				GlobalVisualData vdd = m_visualData;

				dm.Draw3dRect(rect, vdd.ClrBarShadow, vdd.ClrBarHilite);
			}

			GC.KeepAlive(this);
		}

		public virtual void OnFillGridBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushWindow, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills popup window (backstage) background
		/// </summary>
		public virtual void OnFillPopupWindowBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(m_visualData.BrushBarFace, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills popup window (backstage) border
		/// </summary>
		public virtual void OnDrawPopupWindowBorder(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			// Raised double frame: light over dark shadow outside, highlight over shadow one pixel
			// in.
			Color clrTop = m_visualData.ClrBarLight;
			Color clrBottom = m_visualData.ClrBarDkShadow;

			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				dm.Draw3dRect(rect, clrTop, clrBottom);
				rect.Inflate(-1, -1);

				clrTop = m_visualData.ClrBarHilite;
				clrBottom = m_visualData.ClrBarShadow;

				dm.Draw3dRect(rect, clrTop, clrBottom);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills window popup (backstage) caption area and returns a window caption color
		/// </summary>
		public virtual Color OnDrawPopupWindowCaption(ControlVisualDef vd)
		{
			Color cr;
			// Active parents get the active caption fill and caption text color; inactive ones get
			// the inactive pair.
			cr = (vd.IsParentActive) ? m_visualData.ClrActiveCaption : m_visualData.ClrInactiveCaption;

			Color crCaption;

			using (SolidBrush br = new SolidBrush(cr))
			{
				Rectangle rect = vd.RectArea;
				vd.Graphics.FillRectangle(br, rect);

				GC.KeepAlive(this);

				crCaption = (vd.IsParentActive) ?
					m_visualData.ClrCaptionText :
					m_visualData.ClrInactiveCaptionText;
			}

			return crCaption;

		}

		public virtual void OnDrawPopupWindowButtonBorder(DrawButtonDef vd, bool mode)
		{
			using (DrawManager dm = new DrawManager(vd.Graphics))
			{
				Rectangle rect = vd.RectArea;
				Color clrTop, clrBottom;

				// Pressed buttons get a sunken double frame and others a raised one, with the
				// color pairs swapped between the two cases.
				if (vd.Pressed)
				{
					clrTop = m_visualData.ClrBarDkShadow;
					clrBottom = m_visualData.ClrBarLight;

					dm.Draw3dRect(rect, clrTop, clrBottom);

					rect.Inflate(-1, -1);

					clrTop = m_visualData.ClrBarShadow;
					clrBottom = m_visualData.ClrBarHilite;

					dm.Draw3dRect(rect, clrTop, clrBottom);
				}
				else
				{
					clrTop = m_visualData.ClrBarLight;
					clrBottom = m_visualData.ClrBarDkShadow;

					dm.Draw3dRect(rect, clrTop, clrBottom);

					rect.Inflate(-1, -1);

					clrTop = m_visualData.ClrBarHilite;
					clrBottom = m_visualData.ClrBarShadow;

					dm.Draw3dRect(rect, clrTop, clrBottom);
				}
			}

			GC.KeepAlive(this);
		}

		public virtual void OnErasePopupWindowButton(DrawButtonDef vd, bool mode)
		{
			// Erases with the button face only when mode is true; otherwise the button is left as
			// it is.
			if (mode)
			{
				Rectangle rectFill = vd.RectArea;
				vd.Graphics.FillRectangle(m_visualData.BrushBtnFace, rectFill);

				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Draws box in the grid
		/// </summary>
		public virtual void OnDrawGridExpandBox(DrawExpandingBoxDef vd)
		{
			OnDrawExpandingBox(vd);
		}
		
		/// <summary>
		/// Gets how much pixels should be reserved for the top line of the ribbon backstage
		/// </summary>
		public virtual int GetRibbonBackstageTopLineHeight()
		{
			return 1;
		}

		/// <summary>
		/// Draws the top line of the ribbon backstage
		/// </summary>
		public virtual void OnDrawRibbonBackstageTopLine(Graphics graphics, Rectangle rectLine)
		{
		}

		/// <summary>
		/// Draws the push button in the backstage
		/// </summary>
		public virtual void OnDrawBackstagePushButton(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// Draws the gallery button in the backstage
		/// </summary>
		public virtual void OnDrawBackstageGalleryButton(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// Fills the backstage command area
		/// </summary>
		public virtual void OnFillBackstageViewCommandsArea(VisualizationDefBase vd)
		{
		}

		/// <summary>
		/// Draws tab button in the backstage
		/// </summary>
		public virtual void OnDrawBackstageTabItem(DrawButtonDef vd, bool isCommand)
		{
			// Only the text color is set, from GetBackstageTabButtonTextColor, so overriding that
			// method recolors the tab text.
			vd.ForeColor = GetBackstageTabButtonTextColor();
		}

		/// <summary>
		/// Fills page button in the backstage
		/// </summary>
		public virtual void OnFillBackstagePageButton(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// Draws the separator in the backstage
		/// </summary>
		public virtual void OnDrawBackstageSeparator(VisualizationDefBase vd, bool horz)
		{
		}

		/// <summary>
		/// Fills the backstage Close button shape
		/// </summary>
		public virtual void OnFillRibbonBackstageCloseButton(DrawButtonDef vd)
		{
		}

		/// <summary>
		/// Does the backstage support the watermark?
		/// </summary>
		public virtual bool AllowBackstageWatermark()
		{
			return true;
		}

		/// <summary>
		/// Fills the backstage mini panel background
		/// </summary>
		public virtual void OnFillBackstageMiniPanel(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			// The backstage mini panel and headline are filled with plain white, not a system
			// color.
			vd.Graphics.FillRectangle(Brushes.White, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fills the backstage headline background
		/// </summary>
		public virtual void OnFillBackstageHeadlineBackground(VisualizationDefBase vd)
		{
			Rectangle rect = vd.RectArea;
			vd.Graphics.FillRectangle(Brushes.White, rect);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Gets headline text color
		/// </summary>
		public virtual Color GetBackstageHeadlineTextColor()
		{
			Color cr = Color.DimGray;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets button text color
		/// </summary>
		public virtual Color GetBackstageButtonTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets button description text color
		/// </summary>
		public virtual Color GetBackstageButtonDescriptionColor()
		{
			return m_visualData.ClrGrayedText;
		}

		/// <summary>
		/// Gets page button text color
		/// </summary>
		public virtual Color GetBackstagePageButtonTextColor(DrawButtonDef vd, bool isSeparator)
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets pin button text color
		/// </summary>
		public virtual Color GetBackstagePinButtonTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets description text color
		/// </summary>
		public virtual Color GetBackstageDescriptionColor()
		{
			return m_visualData.ClrGrayedText;
		}

		/// <summary>
		/// Gets highlighted pin button text color
		/// </summary>
		public virtual Color GetBackstagePinHighlightedButtonTextColor()
		{
			// Chained: the highlighted pin text and description colors both end at
			// GetBackstagePinButtonTextColor, so overriding that one method changes all three.
			return GetBackstagePinButtonTextColor();
		}

		/// <summary>
		/// Gets highlighted pin button description color
		/// </summary>
		public virtual Color GetBackstagePinHighlightedButtonDescriptionColor()
		{
			return GetBackstagePinHighlightedButtonTextColor();
		}

		/// <summary>
		/// Gets the backstage button, tabs panel background
		/// </summary>
		public virtual Color GetBackstageTabPanelBackColor()
		{
			Color cr = Color.White;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage ribbon smart panel background
		/// </summary>
		public virtual Color GetBackstageSmartPanelBackColor()
		{
			Color cr = Color.White;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage gallery background
		/// </summary>
		public virtual Color GetBackstageGalleryBackColor()
		{
			Color cr = Color.White;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage control panel background
		/// </summary>
		public virtual Color GetBackstageControlPanelBackColor()
		{
			Color cr = Color.White;
			// White at alpha 0xAA (170 of 255), so the control panel background is partly
			// transparent.
			Color clr = Color.FromArgb(0xAA, cr);

			GC.KeepAlive(this);
			return clr;
		}

		/// <summary>
		/// Gets the backstage mini panel background color
		/// </summary>
		public virtual Color GetBackstageMiniPanelBackColor()
		{
			Color cr = Color.White;

			GC.KeepAlive(this);
			return cr;
		}
		/// <summary>
		/// Gets the backstage button, tabs panel text color
		/// </summary>
		public virtual Color GetBackstageTabPanelTextColor()
		{
			Color cr = Color.White;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage ribbon smart panel text color
		/// </summary>
		public virtual Color GetBackstageSmartPanelTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage gallery text color
		/// </summary>
		public virtual Color GetBackstageGalleryTextColor()
		{
			return m_visualData.ClrBtnText;
		}

		/// <summary>
		/// Gets the backstage control panel text color
		/// </summary>
		public virtual Color GetBackstageControlPanelTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage mini panel text color
		/// </summary>
		public virtual Color GetBackstageMiniPanelTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage mini panel title color
		/// </summary>
		public virtual Color GetBackstageMiniPanelTitleColor()
		{
			Color cr = Color.DimGray;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage text item text color
		/// </summary>
		public virtual Color GetBackstageTextItemTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Gets the backstage tab button text color
		/// </summary>
		public virtual Color GetBackstageTabButtonTextColor()
		{
			Color cr = Color.Black;

			GC.KeepAlive(this);
			return cr;
		}

		/// <summary>
		/// Checks whether the tabs should be hided in the backstage view
		/// </summary>
		public virtual bool IsRibbonBackstageHideTabs()
		{
			return false;
		}

		/// <summary>
		/// Checks whether the commands more wide then the tabs
		/// </summary>
		public virtual bool IsRibbonBackstageHighCommands()
		{
			return false;
		}

		/// <summary>
		/// Checks whether Ribbon contains support buttons
		/// </summary>
		public virtual bool IsRibbonBackstageSupport()
		{
			return false;
		}

		/// <summary>
		/// Checks whether the backstage background is white
		/// </summary>
		public virtual bool IsRibbonBackstageWhiteBackground()
		{
			return true;
		}

		/// <summary>
		/// Checks whether horizontal line should be drawn
		/// </summary>
		public virtual bool IsDrawRibbonSystemIcon()
		{
			return true;
		}
		
		public virtual bool IsDWMCaptionSupported()
		{
			// DWM captions need desktop composition and are never used in design mode.
			if (!GlobalUtils.IsCompositionEnabled() || GlobalSettings.DesignMode)
			{
				return false;
			}

			GC.KeepAlive(this);
			return true;
		}

		public virtual bool IsSmallSystemBorders()
		{
			return false;
		}

		public virtual bool IsStatusBarCoversFrame()
		{
			return false;
		}

		public virtual bool IsAutoHideBarExtraSpace()
		{
			return false;
		}

		public virtual bool IsDockingPaneCaptionExtraSpace()
		{
			return false;
		}

		public virtual bool IsAutoGrayscaleImages()
		{
			return false;
		}

		/// <summary>
		/// Gets a simplified icon
		/// </summary>
		public virtual Bitmap Simplify(Bitmap bitmap)
		{
			return null;
		}

		/// <summary>
		/// Indicates whether the theme is a dark theme
		/// </summary>
		public virtual bool IsDarkTheme()
		{
			return false;
		}

		/// <summary>
		/// Gets the color of the place marker form
		/// </summary>
		public virtual Color GetPlaceMarkerFormColor()
		{
			return m_visualData.ClrActiveCaption;
		}

		/// <summary>
		/// Gets the menu image margin
		/// </summary>
		public virtual int GetMenuImageMargin()
		{
			return 2;
		}

		public virtual bool IsShadowHighlightedImage()
		{
			return ShadowHighlightedImage;
		}

		public int GetMenuShadowDepth()
		{
			return MenuShadowDepth;
		}

		public virtual bool IsOffsetPressedButton()
		{
			return true;
		}

		public virtual bool IsFadeInactiveImage()
		{
			return FadeInactiveImage;
		}

		public virtual bool IsMenuFlatLook()
		{
			return MenuFlatLook;
		}

		/// <summary>
		/// Gets the toolbar customize button margin
		/// </summary>
		public virtual int GetToolBarCustomizeButtonMargin()
		{
			return 2;
		}

		/// <summary>
		/// Get the color for menu shadow base
		/// </summary>
		public virtual Color GetColorMenuShadowBase()
		{
			return Color.Empty;
		}

		/// <summary>
		/// Get the toolbar's disabled color
		/// </summary>
		public virtual Color GetToolbarDisabledColor()
		{
			return Color.Empty;
		}

		public virtual int GetGrayPercentage()
		{
			return 130;
		}

		public virtual bool IsToolbarCustomizeButtonFullSize()
		{
			return false;
		}

		/// <summary>
		/// Gets the caption buttons extra border
		/// </summary>
		public virtual Size GetCaptionButtonExtraBorder()
		{
			Size size = new Size(0, 0);

			GC.KeepAlive(this);
			return size;
		}

		/// <summary>
		/// Retrieves the background color for control bars
		/// </summary>
		public virtual Color GetBarCaptionColor(bool active)
		{
			Color cr;

			// Active bars use the active caption color; inactive ones use the bar face rather than
			// the inactive caption color.
			if (active)
			{
				cr = m_visualData.ClrActiveCaption;
			}
			else
			{
				cr = m_visualData.ClrBarFace;
			}
			return cr;
		}

		/// <summary>
		/// Highlights whole popup menu item
		/// </summary>
		public virtual bool HighlightWholeMenuItem()
		{
			return false;
		}

		/// <summary>
		/// Consider a separator width as a space between items in a popup menu
		/// </summary>
		public virtual int GetSeparatorWidth(bool popupMenu)
		{
			return 4;
		}

		/// <summary>
		/// Gets a customize bar separator height
		/// </summary>
		public virtual int GetCustomizeBarSeparatorHeight()
		{
			return 4;
		}

		/// <summary>
		/// Returns a popup menu text margin for horizontal (toolbar) layout
		/// </summary>
		public virtual int GetTextMargin()
		{
			return 3;
		}

		/// <summary>
		/// Gets a popup menu "ShowMore..." item height
		/// </summary>
		public virtual int GetShowAllMenuItemsHeight(Graphics grph, ref Size sizeDefault)
		{
			// The "show all" item height is the glyph height plus the text margin above and below;
			// with the base margin of 3, a 16-pixel glyph gives 16 + 6 = 22.
			Size sizeArrow = InternalImages.GetSize(true);
			int nTempHODTextMargin = GetTextMargin() << 1;

			int nHeight = sizeArrow.Height + nTempHODTextMargin;

			return nHeight;
		}

		/// <summary>
		/// True - fill interior for a highlited button
		/// </summary>
		public virtual bool ShouldFillInterior()
		{
			return true;
		}

		/// <summary>
		/// Toolbar text color
		/// </summary>
		public virtual Color GetToolbarButtonTextColor(DrawButtonDef vd)
		{
			Color cr;

			// A button is grayed when disabled in design mode, when not editable in customize
			// mode, or when disabled outside customize mode. Example: at run time in customize
			// mode, a disabled but editable button is not grayed.
			bool bDisable = ((GlobalSettings.DesignMode && vd.IsDisabled) ||
				(vd.CustomizeMode && !vd.Editable) ||
				(!vd.CustomizeMode && vd.IsDisabled));

			GC.KeepAlive(this);
			// Grayed wins; otherwise highlighted buttons get the hot text color and all others the
			// bar text color.
			cr = (bDisable) ? m_visualData.ClrGrayedText :
			((vd.ButtonState == ButtonState.Highlighted) ? m_visualData.HotTextColor : m_visualData.ClrBarText);

			return cr;
		}

		/// <summary>
		/// Gets Quick access toolbar button text color
		/// </summary>
		public virtual Color GetQATButtonTextColor(DrawButtonDef vd, bool qatAboveRibbon, bool popupQAT)
		{
			return Color.Empty;
		}

		/// <summary>
		/// Gets popup MenuItem Text color
		/// </summary>
		public virtual Color GetMenuItemTextColor(DrawButtonDef vd)
		{
			// Disabled items get the grayed text color, others the button text color.
			Color cr = (vd.IsDisabled) ? m_visualData.ClrGrayedText : m_visualData.ClrBtnText;
			return cr;
		}

		/// <summary>
		/// Gets menu down-arrow state
		/// </summary>
		public virtual int GetMenuDownArrowState(bool hightlight, bool pressed, bool disabled)
		{
			return 0;
		}

		/// <summary>
		/// Gets menu down-arrow state for the quick access toolbar
		/// </summary>
		public virtual int GetMenuDownArrowQATState(bool hightlight, bool pressed, bool disabled,
			bool isPopup, bool isAboveRibbon)
		{
			return GetMenuDownArrowState(hightlight, pressed, disabled);
		}

		/// <summary>
		/// Gets cascade pop-up(submenu) arrow state
		/// </summary>
		public virtual int GetCascadeMenuArrowState(Color clrText, bool hightlight, bool pressed, bool disabled)
		{
			IMAGE_STATE state = IMAGE_STATE.ImageBlack;

			// Disabled gives the gray glyph. Highlighted items get white only when all three
			// channels of the text color are above 128, black otherwise: text (200, 200, 200)
			// gives white, text (255, 255, 0) black because blue is 0. Enabled, unhighlighted
			// items stay black.
			if (disabled)
			{
				state = IMAGE_STATE.ImageGray;
			}
			else if (hightlight)
			{
				if ((clrText.R > 128) && (clrText.G > 128) && (clrText.B > 128))
					state = IMAGE_STATE.ImageWhite;
				else
					state = IMAGE_STATE.ImageBlack;
			}

			GC.KeepAlive(this);
			return (int)state;
		}

		/// <summary>
		/// Connection popup toolbar to parent button
		/// </summary>
		public virtual bool IsConnectPopupMenuBarToParentButton(bool horz, bool smartMode)
		{
			// On Windows 11 with rounded or small rounded window corners, popup bars are not
			// joined to their parent button; in every other case they are.
			if (GlobalSettings.IsWindows11)
			{
				if (GlobalSettings.WindowCornersType == CornersType.Rounded ||
					GlobalSettings.WindowCornersType == CornersType.RoundedSmall)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets gallery command object text color
		/// </summary>
		public virtual Color GetGalleryCommandObjectTextColor(DrawButtonDef vd)
		{
			return GetMenuItemTextColor(vd);
		}

		/// <summary>
		/// Gets the text color of a gallery's group captions and of the color gallery's Automatic
		/// and No Fill entries, drawn on the bar background the look fills under them
		/// </summary>
		public virtual Color GetGalleryCaptionTextColor()
		{
			return m_visualData.ClrWindowText;
		}

		public virtual int GetDockingBarCaptionExtraHeight()
		{
			return 0;
		}

		/// <summary>
		/// Get tasks pane group caption color
		/// </summary>
		public virtual Color GetTasksGroupCaptionTextColor(DrawTasksGroupDef vd)
		{
			return m_visualData.ClrWindowText;
		}

		// Spacing:
		public virtual int GetTasksPaneVertMargin()
		{
			return 12;
		}

		public virtual int GetTasksPaneHorzMargin()
		{
			return 12;
		}

		public virtual int GetTasksPaneGroupVertOffset()
		{
			return 15;
		}

		public virtual int GetTasksPaneGroupCaptionHeight()
		{
			return 25;
		}

		public virtual int GetTasksPaneGroupCaptionHorzOffset()
		{
			return 13;
		}

		public virtual int GetTasksPaneGroupCaptionVertOffset()
		{
			return 7;
		}

		public virtual int GetTasksPaneTaskHorzOffset()
		{
			return 12;
		}

		public virtual int GetTasksPaneIconHorzOffset()
		{
			return 5;
		}

		public virtual int GetTasksPaneIconVertOffset()
		{
			return 4;
		}

		public virtual int GetMaxShadowBrightness()
		{
			return 50;
		}

		public virtual int GetCustButtonFullSizeOffset()
		{
			return 0;
		}

		public virtual bool IsOwnerDrawNcArea()
		{
			return false;
		}

		public virtual bool IsPopupRounded()
		{
			return false;
		}

		// Trackbar:
		/// <summary>
		/// Gets the track bar buttons size
		/// </summary>
		public virtual Size GetTrackBarButtonSize(bool horz)
		{
			// 18x18 before scaling by GlobalVisualSettings.Scale.
			Size size = new Size(18, 18);
			size = GlobalVisualSettings.Scale(size);

			GC.KeepAlive(this);
			return size;
		}

		/// <summary>
		/// Gets the track bar thumb size
		/// </summary>
		public virtual Size GetTrackBarThumbSize(bool horz)
		{
			Size size;

			// The thumb is 10x18 on horizontal tracks and 18x10 on vertical ones, both scaled.
			if (horz)
			{
				size = new Size(10, 18);
				size = GlobalVisualSettings.Scale(size);
			}
			else
			{
				size = new Size(18, 10);
				size = GlobalVisualSettings.Scale(size);
			}

			GC.KeepAlive(this);
			return size;
		}

		/// <summary>
		/// Gets the ribbon default icon size
		/// </summary>
		public virtual Size GetRibbonDefaultIconSize()
		{
			return GlobalVisualSettings.ToolbarSmartLargeImageSize;
		}

		public virtual bool DoesRibbonExtendCaptionToTabsArea()
		{
			return false;
		}

		public virtual bool IsSplitButtonSpecialProcessing()
		{
			return false;
		}

		public virtual bool IsGroupButtonSpecialProcessing()
		{
			return false;
		}

		public virtual Color GetRibbonEditHighlightedColor()
		{
			return m_visualData.ClrWindow;
		}

		public virtual bool IsTopLevelMenuItemUpperCase()
		{
			return false;
		}

		public virtual bool IsDisabledMenuItemEbmoss()
		{
			return true;
		}

		public virtual bool IsToolStripMenuCheckPainting()
		{
			return true;
		}

		/// <summary>
		/// Stored as an int, so OnFillButtonInterior treats any non-zero value as enabled.
		/// </summary>
		public int EnableToolbarButtonFill
		{
			get
			{
				return m_bEnableToolbarButtonFill;
			}
			set
			{
				m_bEnableToolbarButtonFill = value;
			}
		}

		public bool SetToolbarRoundedCorners 
		{
			get
			{
				return m_bSetToolbarRoundedCorners;
			}
			set
			{
				m_bSetToolbarRoundedCorners = value;
			}
		}

		public bool OverlapAHButtons 
		{
			get
			{
				return m_bOverlapAHButtons;
			}
			set
			{
				m_bOverlapAHButtons = value;
			}
		}

		public Padding DockingPaneBorders
		{
			get
			{
				return m_DockingPaneBorders;
			}
			set
			{
				m_DockingPaneBorders = value;
			}
		}

		public Padding DockingPaneEmbeddedControlBorders
		{
			get
			{
				return m_DockingPaneEmbeddedControlBorders;
			}
			set
			{
				m_DockingPaneEmbeddedControlBorders = value;
			}
		}

		/// <summary>
		/// The getter always returns Color.Empty and the setter discards the value in this base
		/// look.
		/// </summary>
		public virtual Color MainButtonColor
		{
			get
			{
				return Color.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Returns Tool Tip colors
		/// </summary>
		public virtual void GetToolTipColors (ToolTipColorsDef colors)
		{
			ToolTipColorsDef toolTipColors = new ToolTipColorsDef ();
		}

		/// <summary>
		/// Returns Link colors
		/// </summary>
		public virtual void GetLinkColors(LinkColorDef colors, 
			bool isRibbonStatusBar)
		{
			LinkColorDef linkColors = new LinkColorDef ();
		}

	}
}
