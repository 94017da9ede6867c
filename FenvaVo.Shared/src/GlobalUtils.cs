/*
 * Static helpers for a windowing and rendering layer built on WinForms, GDI and DWM. They cover
 * rectangle layout against dock edges, conversions between DockStyle, DockEdge and hit-test
 * values, and redirecting mouse clicks as posted window messages. They also parse renderer and
 * image-list settings from XML text, measure captions and borders, blit bitmaps through GDI with
 * clipping and per-pixel alpha, drive DWM glass, corner and non-client rendering settings, and
 * build ClearType fonts. Apart from the dispose pattern, every member is static and keeps no state
 * between calls. The XML readers all rest on the StringTo* parsers, which throw a localized
 * ApplicationException when the comma-separated count is wrong. The GDI drawing methods share one
 * order: take the clip region, then the HDC, draw, and release both in reverse order.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Windows.Forms.VisualStyles;
using FenvaVo.Shared.Localization;
using FenvaVo.Shared.Win32;
using Win32API = FenvaVo.Shared.Win32.Win32API;

namespace FenvaVo.Shared
{
	/// <summary>
	/// Summary description for GlobalUtils.
	/// </summary>
	public partial class GlobalUtils : IDisposable
	{
		#region Constructor, Destructor, Initialization
		/// <summary>
		/// The private constructor keeps callers from creating instances, so the class is used
		/// through its static members.
		/// </summary>
		private GlobalUtils()
		{
		}

		#endregion

		#region Win32 constants
		/// <summary>
		/// Message ids, activation codes and style bits used by ForwardMouseMessage, SendNCMessage,
		/// GetSystemBorders and ShowSystemMenu; the DTT_ values are DTTOPTS flags used by
		/// DrawGlassText.
		/// </summary>
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int MA_ACTIVATE = 1;
		private const int MA_ACTIVATEANDEAT = 2;
		private const int WS_THICKFRAME = 0x00040000;
		private const int WS_CAPTION = 0x00C00000;
		private const int WS_MINIMIZE = 0x20000000;
		private const int WS_CHILD = 0x40000000;
		private const int TPM_CENTERALIGN = 0x0004;
		private const int TPM_NONOTIFY = 0x0080;
		private const int TPM_RETURNCMD = 0x0100;
		private const int DTT_TEXTCOLOR = 0x0001;
		private const int DTT_GLOWSIZE = 0x0800;
		private const int DTT_COMPOSITED = 0x2000;
		#endregion

		#region Rectangle relative
		/// <summary>
		/// Calculate a rectangle by another rectangle's align. 
		/// And limit the target width or height by the value of limitSize
		/// </summary>
		public static Rectangle AlignRectToRect(
			Rectangle rectTarget, 
			Rectangle rectOrg, 
			DockStyle dock,
			Size limitSize)
		{
			// Only one dimension changes: Left and Right take rectOrg's width, Top and Bottom its
			// height, capped by limitSize when limitSize is not empty. Left and Top keep the
			// target's origin, while Right and Bottom keep its far edge fixed. Example: target
			// (0,0,200,100), rectOrg width 300, limit width 250, Right: the width is capped to
			// 250, X becomes 200-250 = -50 and the width becomes 250. Fill and None return
			// rectTarget unchanged. rectOrg is a struct copy, so capping it does not touch the
			// caller's value.
			switch ( dock )
			{
				case DockStyle.Left:
					// Limit rect's size.
					if ( !limitSize.IsEmpty && rectOrg.Width > limitSize.Width )
					{
						rectOrg.Width = limitSize.Width;
					}

					rectTarget.Width = rectOrg.Width;
				break;
				case DockStyle.Top:
					if ( !limitSize.IsEmpty && rectOrg.Height > limitSize.Height )
					{
						rectOrg.Height = limitSize.Height;
					}

					rectTarget.Height = rectOrg.Height;
				 break;
				case DockStyle.Right:
					// Limit rect's size.
					if ( !limitSize.IsEmpty && rectOrg.Width > limitSize.Width )
					{
						rectOrg.Width = limitSize.Width;
					}

					// X is taken from the old Right before the width changes; setting the width
					// first would move Right and give the wrong X.
					rectTarget.X = rectTarget.Right - rectOrg.Width;
					rectTarget.Width = rectOrg.Width;
				break;
				case DockStyle.Bottom:
					if ( !limitSize.IsEmpty && rectOrg.Height > limitSize.Height )
					{
						rectOrg.Height = limitSize.Height;
					}

					rectTarget.Y = rectTarget.Bottom - rectOrg.Height;
					rectTarget.Height = rectOrg.Height;
					break;
			}

			return rectTarget;
		}

		/// <summary>
		/// Calculate the rectangle which is inside bounds and near by an edge.
		/// </summary>
		public static Rectangle AlignRectToRectInner(Rectangle rectTarget, Rectangle rectOrg, DockStyle Dock, bool bIgnoreWidth)
		{
			// Places the target inside rectOrg against the given side, spanning rectOrg's full
			// length along that side. Unless bIgnoreWidth is set, its thickness is capped at half
			// of rectOrg's, using integer division; the flag applies to height for Top and Bottom
			// as well. Example, Right: rectOrg (10,20,100,50) and target width 80 give a cap of
			// 50. The location is first (110,20), then shifted left by 50 to X 60, so the target
			// covers 60..110.
			switch ( Dock )
			{
				case DockStyle.Left:
					rectTarget.Location = rectOrg.Location;
					rectTarget.Height = rectOrg.Height;

					if ( !bIgnoreWidth )
					{
						int	nWidth;

						nWidth = rectOrg.Width / 2;
						if ( rectTarget.Width > nWidth )
						{
							rectTarget.Width = rectOrg.Width / 2;
						}
					}
					break;
				case DockStyle.Right:
					rectTarget.Location = new Point( rectOrg.Right, rectOrg.Top );
					rectTarget.Height = rectOrg.Height;

					if ( !bIgnoreWidth )
					{
						int	nWidth = rectOrg.Width / 2;
						if ( rectTarget.Width > nWidth )
						{
							rectTarget.Width = rectOrg.Width / 2;
						}
					}

					// The shift comes after the cap so that the target's right edge lands exactly
					// on rectOrg.Right.
					rectTarget.Offset( -rectTarget.Width, 0 );
					break;
				case DockStyle.Top:
					rectTarget.Location = rectOrg.Location;
					rectTarget.Width = rectOrg.Width;

					if ( !bIgnoreWidth )
					{
						int	nHeight = rectOrg.Height / 2;
						if ( rectTarget.Height > nHeight )
						{
							rectTarget.Height = rectOrg.Height / 2;
						}
					}
					break;
				case DockStyle.Bottom:
					rectTarget.Location = new Point( rectOrg.Left, rectOrg.Bottom );
					rectTarget.Width = rectOrg.Width;

					if ( !bIgnoreWidth )
					{
						int	nHeight = rectOrg.Height / 2;
						if ( rectTarget.Height > nHeight )
						{
							rectTarget.Height = rectOrg.Height / 2;
						}
					}

					// As with Right, the shift uses the capped height so the bottom edge meets
					// rectOrg.Bottom.
					rectTarget.Offset( 0, -rectTarget.Height );
					break;
			}

			return rectTarget;
		}

		/// <summary>
		/// Calculate the rectangle is near by an edge but it's outside the bounds edge.
		/// </summary>
		public static Rectangle AlignRectToRectOuter(Rectangle rectTarget, Rectangle rectOrg, DockEdge Edge)
		{
			// Translates the edge to its DockStyle. Any value other than the four sides becomes
			// None, which the DockStyle overload returns unchanged.
			DockStyle	Dock;

			switch ( Edge )
			{
				case DockEdge.Left:
					Dock = DockStyle.Left;
					break;
				case DockEdge.Right:
					Dock = DockStyle.Right;
					break;
				case DockEdge.Top:
					Dock = DockStyle.Top;
					break;
				case DockEdge.Bottom:
					Dock = DockStyle.Bottom;
					break;
				default:
					Dock = DockStyle.None;
					break;
			}

			return AlignRectToRectOuter(rectTarget, rectOrg, Dock);
		}

		/// <summary>
		/// The style names the target side that touches rectOrg. Left puts the target just right of
		/// rectOrg, Right just left of it, Top just below and Bottom just above. The target also
		/// takes rectOrg's height (Left, Right) or width (Top, Bottom). Example, Bottom: rectOrg
		/// (0,100,200,50) and target height 30 give location (0,100), then a shift up to (0,70), so
		/// the target covers 70..100.
		/// </summary>
		public static Rectangle AlignRectToRectOuter(Rectangle rectTarget, Rectangle rectOrg, DockStyle Dock)
		{
			switch ( Dock )
			{
				case DockStyle.Left:
					rectTarget.Location = new Point( rectOrg.Location.X + rectOrg.Width , rectOrg.Location.Y );
					rectTarget.Height = rectOrg.Height;
					break;
				case DockStyle.Right:
					rectTarget.Location = new Point( rectOrg.Location.X - rectTarget.Width  , rectOrg.Location.Y );
					rectTarget.Height = rectOrg.Height;
					break;
				case DockStyle.Top:
					rectTarget.Location = new Point( rectOrg.Left , rectOrg.Bottom );
					rectTarget.Width = rectOrg.Width;
					break;
				case DockStyle.Bottom:
					rectTarget.Location = new Point( rectOrg.Left , rectOrg.Top );
					rectTarget.Width = rectOrg.Width;
					rectTarget.Offset( 0 , -rectTarget.Height );
					break;
			}

			return rectTarget;
		}

		/// <summary>
		/// Align the rectangle related to the original rectangle. 
		/// </summary>
		public static Rectangle AlignRectToRectByTextFormatFlags(Rectangle rectTarget, Rectangle rectOrg, TextFormatFlags flags)
		{
			// Right is tested before HorizontalCenter and wins if both are set. Centering is used
			// only when the target fits; a wider target is pinned to the left edge rather than
			// given a negative offset. Example: org width 100 and target width 30 give (100-30)/2
			// = 35, so X = org.Left + 35. The target's size is never changed.
			if ( ( flags & TextFormatFlags.Right ) == TextFormatFlags.Right )
			{
				rectTarget.X = rectOrg.Right - rectTarget.Width;
			}
			else if ( ( flags & TextFormatFlags.HorizontalCenter ) == TextFormatFlags.HorizontalCenter )
			{
				if ( rectOrg.Width >= rectTarget.Width )
				{
					int	iValue = ( rectOrg.Width - rectTarget.Width ) / 2;
					rectTarget.X = rectOrg.Left + iValue;
				}
				else
				{
					rectTarget.X = rectOrg.Left;
				}
			}
			else
			{
				rectTarget.X = rectOrg.Left;
			}

			// The vertical pass mirrors the horizontal one: Bottom wins over VerticalCenter, and
			// any other value aligns to the top.
			if ( ( flags & TextFormatFlags.Bottom ) == TextFormatFlags.Bottom )
			{
				rectTarget.Y = rectOrg.Bottom - rectTarget.Height;
			}
			else if ( ( flags & TextFormatFlags.VerticalCenter ) == TextFormatFlags.VerticalCenter )
			{
				if ( rectOrg.Height >= rectTarget.Height )
				{
					int	iValue = ( rectOrg.Height - rectTarget.Height ) / 2;
					rectTarget.Y = rectOrg.Top + iValue;
				}
				else
				{
					rectTarget.Y = rectOrg.Top;
				}
			}
			else
			{
				rectTarget.Y = rectOrg.Top;
			}

			return rectTarget;
		}

		/// <summary>
		/// Exclude a specific side of rectangle. relative origin's Dock. 
		/// </summary>
		public static Rectangle ExcludeRectangle(Rectangle rectOrg, Rectangle rectExclude, DockStyle Dock)
		{
			// Removes a strip as thick as rectExclude from the given side; for Left and Top the
			// origin moves past the strip. Example: rectOrg (0,0,200,100) with a 50-wide exclude
			// on Left gives (50,0,150,100). A strip thicker than rectOrg leaves a negative width
			// or height, and Fill and None return rectOrg unchanged.
			switch ( Dock )
			{
				case DockStyle.Left:
					rectOrg.Width = rectOrg.Width - rectExclude.Width;
					rectOrg.Offset( rectExclude.Width, 0 );
					break;
				case DockStyle.Right:
					rectOrg.Width = rectOrg.Width - rectExclude.Width;
					break;
				case DockStyle.Top:
					rectOrg.Height = rectOrg.Height - rectExclude.Height;
					rectOrg.Offset( 0,  rectExclude.Height );
					break;
				case DockStyle.Bottom:
					rectOrg.Height = rectOrg.Height - rectExclude.Height;
					break;
			}

			return rectOrg;
		}

		#endregion

		#region Control dock and point relative

		public static bool IsControlDockable(System.Windows.Forms.Control pControl)
		{
			return true;
		}

		/// <summary>
		/// Is the point inside bound's edge. 
		/// </summary>
		public static bool IsPointNearEdge(DockEdge edge, Rectangle rectBounds, Point pt, bool bOuter, int nSencitivity)
		{
			// Grows the whole rectangle by nSencitivity and tests the point against it, not just a
			// strip at the edge. With bOuter the growth goes outward past the named edge;
			// otherwise it goes past the opposite edge. Example: bounds (100,100,50,50), Left,
			// outer, 5 gives (95,100,55,50), and (97,120) is inside. Rectangle.Contains excludes
			// the right and bottom lines.
			switch ( edge )
			{
				case DockEdge.Left:
					if ( bOuter )
					{
						rectBounds.X = rectBounds.X - nSencitivity;
					}

					rectBounds.Width = rectBounds.Width + nSencitivity;
					break;
				case DockEdge.Right:
					if ( !bOuter )
					{
						rectBounds.X = rectBounds.X - nSencitivity;
					}

					rectBounds.Width = rectBounds.Width + nSencitivity;
					break;
				case DockEdge.Top:
					if ( bOuter )
					{
						rectBounds.Y = rectBounds.Y - nSencitivity;
					}

					rectBounds.Height = rectBounds.Height + nSencitivity;
					break;
				case DockEdge.Bottom:
					if ( !bOuter )
					{
						rectBounds.Y = rectBounds.Y - nSencitivity;
					}

					rectBounds.Height = rectBounds.Height + nSencitivity;
					break;
				default:
					// At this time edge shouldn't be multi-direction.
					return false;
			}
			
			return rectBounds.Contains( pt );
		}

		/// <summary>
		/// Convert int to dockEdge
		/// default map is iDock = { TOP, BOTTOM, LEFT, RIGHT }
		/// </summary>
		public static DockEdge IndexToDockEdge(int i)
		{
			// Fixed order: 0 is Top, 1 Bottom, 2 Left, 3 Right. Any other index, negative
			// included, gives None.
			DockEdge[]	iDock = new DockEdge[]{ DockEdge.Top, DockEdge.Bottom, DockEdge.Left, DockEdge.Right };

			if ( i < iDock.Length && i >= 0 )
			{
				return iDock[i];
			}

			return DockEdge.None;
		}

		/// <summary>
		/// Convert int to dockEdge with an index map. 
		/// </summary>
		public static DockEdge IndexToDockEdge(int i, DockStyle[] EdgeMap)
		{
			// Fill or None entries and out-of-range indexes give None. A null map throws when its
			// Length is read.
			if ( i < EdgeMap.Length && i >= 0 )
			{
				switch ( EdgeMap[i] )
				{
					case DockStyle.Left:
						return DockEdge.Left;
					case DockStyle.Right:
						return DockEdge.Right;
					case DockStyle.Top:
						return DockEdge.Top;
					case DockStyle.Bottom:
						return DockEdge.Bottom;
					default:
						return DockEdge.None;
				}
			}

			return DockEdge.None;
		}

		/// <summary>
		/// Convert int to dockEdge with an index map
		/// </summary>
		public static DockEdge IndexToDockEdge(int i, DockEdge[] EdgeMap)
		{
			// Returns the stored entry unchanged, so a None or combined value in the map passes
			// straight through.
			if ( i < EdgeMap.Length && i >= 0 )
			{
				return EdgeMap[i];
			}

			return DockEdge.None;
		}

		/// <summary>
		/// Get a System.Windows.Forms.DockStyle from a dockEdge
		/// </summary>
		public static DockStyle DockStyleFromDockEdge(DockEdge edge)
		{
			// Inverse of DockEdgeFromDockStyle for the four sides. Any other edge gives None, so a
			// Fill style does not survive a round trip.
			switch ( edge )
			{
				case DockEdge.Left:
					return DockStyle.Left;
				case DockEdge.Right:
					return DockStyle.Right;
				case DockEdge.Top:
					return DockStyle.Top;
				case DockEdge.Bottom:
					return DockStyle.Bottom;
				default:
					return DockStyle.None;
			}
		}

		/// <summary>
		/// Get a dockEdge from a DockStyle
		/// </summary>
		public static DockEdge DockEdgeFromDockStyle(DockStyle dock)
		{
			switch ( dock )
			{
				case DockStyle.Left:
					return DockEdge.Left;
				case DockStyle.Right:
					return DockEdge.Right;
				case DockStyle.Top:
					return DockEdge.Top;
				case DockStyle.Bottom:
					return DockEdge.Bottom;
				default:
					return DockEdge.None;
			}
		}

		/// <summary>
		/// Get a dockEdge's opposite dockEdge. 
		/// </summary>
		public static DockEdge GetOppositeEdge(DockEdge edge)
		{
			// Any value other than the four single sides gives None.
			switch ( edge )
			{
				case DockEdge.Left:
					return DockEdge.Right;
				case DockEdge.Right:
					return DockEdge.Left;
				case DockEdge.Top:
					return DockEdge.Bottom;
				case DockEdge.Bottom:
					return DockEdge.Top;
				default:
					return DockEdge.None;
			}
		}

		/// <summary>
		/// Transfer DORVANEXHitTest to docking edge.
		/// </summary>
		public static DockEdge EdgeFromHitTest(DORVANEXHitTest hitTest)
		{
			// Only the four side hit-tests map to an edge; every other hit-test value gives None.
			switch ( hitTest )
			{
				case DORVANEXHitTest.Left:
					return DockEdge.Left;
				case DORVANEXHitTest.Right:
					return DockEdge.Right;
				case DORVANEXHitTest.Top:
					return DockEdge.Top;
				case DORVANEXHitTest.Bottom:
					return DockEdge.Bottom;
				default:
					return DockEdge.None;
			}



		}
		#endregion

		#region Mouse Event relative

		/// <summary>
		/// pt is in screen coordinates. If it lies in the form's bounds but outside its client
		/// area, the click goes to the form's frame as a non-client message. Otherwise the window
		/// under the point is found, and only windows that WinForms knows as a Control get
		/// anything. Inside that control's client area, msg is posted with client-relative packed
		/// coordinates. Outside it, the control gets a non-client message instead.
		/// </summary>
		public static void ForwardMouseMessage(Control topLevelForm, Point pt, int msg)
		{
			if( topLevelForm != null )
			{
				IntPtr hwnd;
				Point point = pt;
				Control c; 
				// The client point is computed up front only for the frame test; it is recomputed
				// below against whichever control is under the cursor.
				Point mouseClient = topLevelForm.PointToClient( pt );
				
				if( topLevelForm.Bounds.Contains( point ) && !topLevelForm.ClientRectangle.Contains( mouseClient ) )
				{
					SendNCMessage( topLevelForm.Handle, msg, point);
				}
				else if( (hwnd = Win32API.WindowFromPoint(new Win32.POINT { x = point.X, y = point.Y } ))  != IntPtr.Zero )
				{
					if( (c = Control.FromHandle( hwnd )) != null )
					{
						mouseClient = c.PointToClient( point );
						if ( c.ClientRectangle.Contains( mouseClient ) )
						{
							int xy;
							int lParam;
						
							unsafe
							{
								// Packs the point as Y in the high 16 bits and X in the low 16.
								// Example: (10,20) gives 20<<16 | 10 = 1310730. A negative X keeps
								// only its low 16 bits, and a negative Y sets the high bits.
								xy = (mouseClient.Y << 16) | (mouseClient.X & 0xffff);
							}
						
							// The activation code goes in the first message argument: MA_ACTIVATE
							// for WM_LBUTTONDOWN and MA_ACTIVATEANDEAT for any other message.
							lParam = (msg == WM_LBUTTONDOWN) ? MA_ACTIVATE : 
								MA_ACTIVATEANDEAT;
						
							Win32API.PostMessage( hwnd, msg, lParam, xy );
						}
						else
						{
							SendNCMessage(hwnd, msg, point);
						}
					}
				}
			}
		}

		/// <summary>
		/// The target window is asked through WM_NCHITTEST which part lies under the screen point.
		/// That hit-test code is then posted with a non-client button-down message. Unlike the
		/// client path, the packed coordinates here stay in screen space.
		/// </summary>
		public static void SendNCMessage(IntPtr handle, int msg, Point mouseScreen)
		{
			int xy, lParam;
			unsafe
			{
				xy = (mouseScreen.Y << 16) | (mouseScreen.X & 0xffff);
			}
			lParam = Win32API.SendMessage(handle, WM_NCHITTEST, 0, xy);

			// Both left-button ids become WM_NCLBUTTONDOWN; every other message, whatever it is,
			// becomes WM_NCRBUTTONDOWN.
			if( msg == WM_LBUTTONDOWN || msg == WM_NCLBUTTONDOWN )
			{
				Win32API.PostMessage( handle, WM_NCLBUTTONDOWN, lParam, xy );
			}
			else
			{
				Win32API.PostMessage( handle, WM_NCRBUTTONDOWN, lParam, xy );
			}
		}

		#endregion

		#region general usage for renderers

		/// <summary>
		/// Returns a new bitmap of the same size without touching the clipboard. Pixels whose A, R,
		/// G and B are all zero become colorTransparent, and all other pixels are copied as they
		/// are. A transparent pixel with any nonzero color channel, such as (0,255,0,0), is kept.
		/// Null input returns null. Work is one GetPixel and one SetPixel per pixel, and the caller
		/// owns the returned bitmap.
		/// </summary>
		public static System.Drawing.Bitmap CopyBitmapToClipboard(Bitmap bmp, Color colorTransparent)
		{
			if ( bmp == null )
			{
				return null;
			}

			Color		temp;
			Bitmap		bmpTarget;

			bmpTarget = new Bitmap( bmp.Size.Width, bmp.Size.Height );
			for ( int y = 0; y < bmp.Size.Height; y++ )
			{
				// Column is the position on x axis. 
				for ( int x = 0; x < bmp.Size.Width; x++ )
				{
					temp = bmp.GetPixel( x, y );
					if ( temp.A == 0 && temp.R == 0 && temp.G == 0 && temp.B == 0 )
					{
						temp = colorTransparent;
					}
					bmpTarget.SetPixel( x, y, temp );
				}
			}

			return bmpTarget;
		}

		/// <summary>
		/// Is the object's type is what typeName specified.
		/// </summary>
		/// <param name="immediate">
		/// If true  check object's type is or not typeName
		/// else     check object's parent type is or not typeName
		/// </param>
		public static bool IsInstanceOfType(object obj, string typeName, bool immediate)
		{
            if (obj == null)
            {
                return false;
            }


			// Matching uses Type.Name only, with no namespace, through culture-aware string
			// comparison; generic type names carry their backtick arity suffix. With immediate
			// false the walk climbs base types until a name matches or object's base (null) is
			// passed. Example: a Button checked against "Control" goes Button, ButtonBase, Control
			// and returns true.
			Type	t = obj.GetType();
			while ( t.Name.CompareTo( typeName ) != 0 )
			{
				if ( immediate )
				{
					return false;
				}

				t = t.BaseType;
				if ( t == null )
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// just check the object itself
		/// </summary>
		public static bool IsInstanceOfType(object obj, string typeName)
		{
			// Same as the three-argument overload with immediate set to true.
			return obj == null ? false : obj.GetType().Name.CompareTo( typeName ) == 0;
		}
		
		/// <summary>
		/// Where a child window of the given size shown at screenPoint goes in parent's client
		/// coordinates, kept inside parent's client area, which clips it.
		/// </summary>
		public static Point AdjustPointToClientArea(Control parent, Point screenPoint, Size size)
		{
			// Example: client size 300x200 and a child of 100x50 leave room (200,150). A point
			// mapped to (250,10) becomes (200,10). If the child is larger than the client area,
			// room is negative and Math.Max pins that axis to 0.
			Point pt = parent.PointToClient(screenPoint);
			Size room = parent.ClientSize - size;
			return new Point(Math.Max(0, Math.Min(pt.X, room.Width)), Math.Max(0, Math.Min(pt.Y, room.Height)));
		}

		/// <summary>
		/// Clamps against the full Bounds of the screen that holds the rectangle's top-left, not
		/// its working area. Right and bottom are fixed first, then left and top, so for a
		/// rectangle bigger than the screen the top-left edge wins. Example: screen (0,0,1920,1080)
		/// and rect (1800,1000,300,200) give (1620,880,300,200). The size is never changed.
		/// </summary>
		public static Rectangle AdjustRectToWorkingArea(Rectangle rectBounds)
		{
			Point	ptOrg = new Point( rectBounds.Left , rectBounds.Top );
			Point	pt = ptOrg;
			Rectangle	rectLimit = Screen.FromPoint( rectBounds.Location ).Bounds;
			int		nTemp;

			if ( rectLimit.Right  < ( nTemp = rectBounds.Width + pt.X ) )
			{
				pt.X = rectLimit.Right - rectBounds.Width;
			}
			if ( rectLimit.Bottom < ( nTemp = rectBounds.Height + pt.Y ) )
			{
				pt.Y = rectLimit.Bottom - rectBounds.Height;
			}

			if ( rectLimit.Left   > pt.X )
			{
				pt.X  = rectLimit.Left;
			}
			if ( rectLimit.Top    > pt.Y )
			{
				pt.Y = rectLimit.Top;
			}

			return new Rectangle( pt, rectBounds.Size );
		}

		public static string ShortcutToString(Shortcut shortcut)
		{
			// Returns fixed English text such as "Ctrl+Shift+A", with no localization.
			// Shortcut.None and any value not listed give an empty string.
			switch( shortcut )
			{
				///////////////////////////////////
				// Block key.
				case Shortcut.Ins:
					return "Ins";
				case Shortcut.Del:
					return "Del";

				case Shortcut.ShiftIns:
					return "Shift+Ins";
				case Shortcut.ShiftDel:
					return "Shift+Del";

				case Shortcut.CtrlIns:
					return "Ctrl+Ins";
				
				/////////////////////////////////
				case Shortcut.CtrlDel:
					return "Ctrl+Del";

				case Shortcut.CtrlShift0:
					return "Ctrl+Shift+0";
				case Shortcut.CtrlShift1:
					return "Ctrl+Shift+1";
				case Shortcut.CtrlShift2:
					return "Ctrl+Shift+2";
				case Shortcut.CtrlShift3:
					return "Ctrl+Shift+3";
				case Shortcut.CtrlShift4:
					return "Ctrl+Shift+4";
				case Shortcut.CtrlShift5:
					return "Ctrl+Shift+5";
				case Shortcut.CtrlShift6:
					return "Ctrl+Shift+6";
				case Shortcut.CtrlShift7:
					return "Ctrl+Shift+7";
				case Shortcut.CtrlShift8:
					return "Ctrl+Shift+8";
				case Shortcut.CtrlShift9:
					return "Ctrl+Shift+9";

				case Shortcut.CtrlShiftA:
					return "Ctrl+Shift+A";
				case Shortcut.CtrlShiftB:
					return "Ctrl+Shift+B";
				case Shortcut.CtrlShiftC:
					return "Ctrl+Shift+C";
				case Shortcut.CtrlShiftD:
					return "Ctrl+Shift+D";
				case Shortcut.CtrlShiftE:
					return "Ctrl+Shift+E";
				case Shortcut.CtrlShiftF:
					return "Ctrl+Shift+F";
				case Shortcut.CtrlShiftG:
					return "Ctrl+Shift+G";
				case Shortcut.CtrlShiftH:
					return "Ctrl+Shift+H";
				case Shortcut.CtrlShiftI:
					return "Ctrl+Shift+I";
				case Shortcut.CtrlShiftJ:
					return "Ctrl+Shift+J";
				case Shortcut.CtrlShiftK:
					return "Ctrl+Shift+K";
				case Shortcut.CtrlShiftL:
					return "Ctrl+Shift+L";
				case Shortcut.CtrlShiftM:
					return "Ctrl+Shift+M";
				case Shortcut.CtrlShiftN:
					return "Ctrl+Shift+N";
				case Shortcut.CtrlShiftO:
					return "Ctrl+Shift+O";
				case Shortcut.CtrlShiftP:
					return "Ctrl+Shift+P";
				case Shortcut.CtrlShiftQ:
					return "Ctrl+Shift+Q";
				case Shortcut.CtrlShiftR:
					return "Ctrl+Shift+R";
				case Shortcut.CtrlShiftS:
					return "Ctrl+Shift+S";
				case Shortcut.CtrlShiftT:
					return "Ctrl+Shift+T";
				case Shortcut.CtrlShiftU:
					return "Ctrl+Shift+U";
				case Shortcut.CtrlShiftV:
					return "Ctrl+Shift+V";
				case Shortcut.CtrlShiftW:
					return "Ctrl+Shift+W";
				case Shortcut.CtrlShiftX:
					return "Ctrl+Shift+X";
				case Shortcut.CtrlShiftY:
					return "Ctrl+Shift+Y";
				case Shortcut.CtrlShiftZ:
					return "Ctrl+Shift+Z";


				case Shortcut.AltBksp:
					return "Alt+Bksp";
				

				/////////////////////////////////////////
				case Shortcut.CtrlF1:
					return "Ctrl+F1";
				case Shortcut.CtrlF2:
					return "Ctrl+F2";
				case Shortcut.CtrlF3:
					return "Ctrl+F3";
				case Shortcut.CtrlF4:
					return "Ctrl+F4";
				case Shortcut.CtrlF5:
					return "Ctrl+F5";
				case Shortcut.CtrlF6:
					return "Ctrl+F6";
				case Shortcut.CtrlF7:
					return "Ctrl+F7";
				case Shortcut.CtrlF8:
					return "Ctrl+F8";
				case Shortcut.CtrlF9:
					return "Ctrl+F9";
				case Shortcut.CtrlF10:
					return "Ctrl+F10";
				case Shortcut.CtrlF11:
					return "Ctrl+F11";
				case Shortcut.CtrlF12:
					return "Ctrl+F12";


				/////////////////////////////////////////
				case Shortcut.CtrlShiftF1:
					return "Ctrl+Shift+F1";
				case Shortcut.CtrlShiftF2:
					return "Ctrl+Shift+F2";
				case Shortcut.CtrlShiftF3:
					return "Ctrl+Shift+F3";
				case Shortcut.CtrlShiftF4:
					return "Ctrl+Shift+F4";
				case Shortcut.CtrlShiftF5:
					return "Ctrl+Shift+F5";
				case Shortcut.CtrlShiftF6:
					return "Ctrl+Shift+F6";
				case Shortcut.CtrlShiftF7:
					return "Ctrl+Shift+F7";
				case Shortcut.CtrlShiftF8:
					return "Ctrl+Shift+F8";
				case Shortcut.CtrlShiftF9:
					return "Ctrl+Shift+F9";
				case Shortcut.CtrlShiftF10:
					return "Ctrl+Shift+F10";
				case Shortcut.CtrlShiftF11:
					return "Ctrl+Shift+F11";
				case Shortcut.CtrlShiftF12:
					return "Ctrl+Shift+F12";


				////////////////////////////////////////////
				case Shortcut.ShiftF1:
					return "Shift+F1";
				case Shortcut.ShiftF2:
					return "Shift+F2";
				case Shortcut.ShiftF3:
					return "Shift+F3";
				case Shortcut.ShiftF4:
					return "Shift+F4";
				case Shortcut.ShiftF5:
					return "Shift+F5";
				case Shortcut.ShiftF6:
					return "Shift+F6";
				case Shortcut.ShiftF7:
					return "Shift+F7";
				case Shortcut.ShiftF8:
					return "Shift+F8";
				case Shortcut.ShiftF9:
					return "Shift+F9";
				case Shortcut.ShiftF10:
					return "Shift+F10";
				case Shortcut.ShiftF11:
					return "Shift+F11";
				case Shortcut.ShiftF12:
					return "Shift+F12";
				

				////////////////////////////
				case Shortcut.F1:
					return "F1";
				case Shortcut.F2:
					return "F2";
				case Shortcut.F3:
					return "F3";
				case Shortcut.F4:
					return "F4";
				case Shortcut.F5:
					return "F5";
				case Shortcut.F6:
					return "F6";
				case Shortcut.F7:
					return "F7";
				case Shortcut.F8:
					return "F8";
				case Shortcut.F9:
					return "F9";
				case Shortcut.F10:
					return "F10";
				case Shortcut.F11:
					return "F11";
				case Shortcut.F12:
					return "F12";
				

				//////////////////////////
				case Shortcut.Ctrl0:
					return "Ctrl+0";
				case Shortcut.Ctrl1:
					return "Ctrl+1";
				case Shortcut.Ctrl2:
					return "Ctrl+2";
				case Shortcut.Ctrl3:
					return "Ctrl+3";
				case Shortcut.Ctrl4:
					return "Ctrl+4";
				case Shortcut.Ctrl5:
					return "Ctrl+5";
				case Shortcut.Ctrl6:
					return "Ctrl+6";
				case Shortcut.Ctrl7:
					return "Ctrl+7";
				case Shortcut.Ctrl8:
					return "Ctrl+8";
				case Shortcut.Ctrl9:
					return "Ctrl+9";

				case Shortcut.CtrlA:
					return "Ctrl+A";
				case Shortcut.CtrlB:
					return "Ctrl+B";
				case Shortcut.CtrlC:
					return "Ctrl+C";
				case Shortcut.CtrlD:
					return "Ctrl+D";
				case Shortcut.CtrlE:
					return "Ctrl+E";
				case Shortcut.CtrlF:
					return "Ctrl+F";
				case Shortcut.CtrlG:
					return "Ctrl+G";
				case Shortcut.CtrlH:
					return "Ctrl+H";
				case Shortcut.CtrlI:
					return "Ctrl+I";
				case Shortcut.CtrlJ:
					return "Ctrl+J";
				case Shortcut.CtrlK:
					return "Ctrl+K";
				case Shortcut.CtrlL:
					return "Ctrl+L";
				case Shortcut.CtrlM:
					return "Ctrl+M";
				case Shortcut.CtrlN:
					return "Ctrl+N";
				case Shortcut.CtrlO:
					return "Ctrl+O";
				case Shortcut.CtrlP:
					return "Ctrl+P";
				case Shortcut.CtrlQ:
					return "Ctrl+Q";
				case Shortcut.CtrlR:
					return "Ctrl+R";
				case Shortcut.CtrlS:
					return "Ctrl+S";
				case Shortcut.CtrlT:
					return "Ctrl+T";
				case Shortcut.CtrlU:
					return "Ctrl+U";
				case Shortcut.CtrlV:
					return "Ctrl+V";
				case Shortcut.CtrlW:
					return "Ctrl+W";
				case Shortcut.CtrlX:
					return "Ctrl+X";
				case Shortcut.CtrlY:
					return "Ctrl+Y";
				case Shortcut.CtrlZ:
					return "Ctrl+Z";


				case Shortcut.Alt0:
					return "Alt+0";
				case Shortcut.Alt1:
					return "Alt+1";
				case Shortcut.Alt2:
					return "Alt+2";
				case Shortcut.Alt3:
					return "Alt+3";
				case Shortcut.Alt4:
					return "Alt+4";
				case Shortcut.Alt5:
					return "Alt+5";
				case Shortcut.Alt6:
					return "Alt+6";
				case Shortcut.Alt7:
					return "Alt+7";
				case Shortcut.Alt8:
					return "Alt+8";
				case Shortcut.Alt9:
					return "Alt+9";
				

				////////////////////////
				case Shortcut.AltF1:
					return "Alt+F1";
				case Shortcut.AltF2:
					return "Alt+F2";
				case Shortcut.AltF3:
					return "Alt+F3";
				case Shortcut.AltF4:
					return "Alt+F4";
				case Shortcut.AltF5:
					return "Alt+F5";
				case Shortcut.AltF6:
					return "Alt+F6";
				case Shortcut.AltF7:
					return "Alt+F7";
				case Shortcut.AltF8:
					return "Alt+F8";
				case Shortcut.AltF9:
					return "Alt+F9";
				case Shortcut.AltF10:
					return "Alt+F10";
				case Shortcut.AltF11:
					return "Alt+F11";
				case Shortcut.AltF12:
					return "Alt+F12";
				case Shortcut.AltLeftArrow:
					return "Alt+LeftArrow";
				case Shortcut.AltRightArrow:
					return "Alt+RightArrow";
				case Shortcut.AltUpArrow:
					return "Alt+UpArrow";
				case Shortcut.AltDownArrow:
				return "Alt+DownArrow";
			}

			return "";
		}

		/// <summary>
		/// The element's first child node must hold "r,g,b" text. A missing element keeps orgValue.
		/// Any exception, whether from a null node, an empty element with no text child or a parse
		/// failure, is written to Debug output and orgValue is returned.
		/// </summary>
		public static Color ReadColorValue(XmlNode node, string valueName, Color orgValue)
		{
			XmlNode	child;
			Color	colorValue = orgValue;

			try
			{
				child = node[valueName];
				if ( child != null )
				{
					colorValue = StringToColor( child.FirstChild.Value );
				}
			}
			catch ( Exception e )
			{
				Debug.WriteLine( e.Message );
			}

			return colorValue;
		}

		/// <summary>
		/// Only the exact, case-sensitive text "TRUE" gives true; any other text gives false. A
		/// missing element or text node throws inside the try, so orgValue is kept.
		/// </summary>
		public static bool ReadBoolValue(XmlNode node, string valueName, bool orgValue)
		{
			bool	b = orgValue;
			try
			{
				b = node[valueName].FirstChild.Value == "TRUE";
			}
			catch ( Exception e )
			{
				Debug.WriteLine( e.Message );
			}

			return b;
		}

		/// <summary>
		/// Returns null when node is null or the named element is missing. Otherwise a params
		/// object is filled from the recognised child elements, and unknown names are skipped.
		/// Unlike ReadColorValue, parse errors from the StringTo* helpers are not caught here and
		/// reach the caller.
		/// </summary>
		public static FenvaVo.Shared.ControlRendererParams ConstructControlRendererParams(XmlNode node, string valueName, Assembly resAssembly, string resName, string objName)
		{
			if ( node == null )
			{
				return null;
			}

			XmlNode		child, root;
			root = node[valueName];
			// it is necessary to get this value and check not node null
			if ( root == null )
			{
				return null;
			}
			FenvaVo.Shared.ControlRendererParams rendererParams = new FenvaVo.Shared.ControlRendererParams();
			rendererParams.ResourceAssembly = resAssembly;
			rendererParams.ResourceName = resName;
			rendererParams.ResourceObjectName = objName;

			child = root.FirstChild;
			if ( child != null )
			{
				do 
				{
					// Children are read in document order, so a repeated name overwrites the
					// earlier value. RECT and SIZE both set RectImage, and whichever comes last
					// wins. Example: SIZE "16,16" gives RectImage (0,0,16,16).
					if ( child.Name == "RECT" )
					{
						// Get the image rectangle.
						Rectangle rect = StringToRect( child.FirstChild.Value );
						rendererParams.RectImage = rect;
					}
					else if ( child.Name == "SIZE" )
					{
						// Get the image size.
						Size size = StringToSize( child.FirstChild.Value );
						Rectangle rectImage = new Rectangle( 0, 0, size.Width, size.Height );
						rendererParams.RectImage = rectImage;
					}
					else if ( child.Name == "CORNERS" )
					{
						// Get the corner parameters.
						Padding padding = StringToPadding( child.FirstChild.Value );
						rendererParams.Corners = padding;
					}
					else if ( child.Name == "SIDES" )
					{
						// Get the side parameters.
						Padding padding = StringToPadding( child.FirstChild.Value );
						rendererParams.Sides = padding;
					}
					else if ( child.Name == "INTERIOR" )
					{
						// Get the interior fill parameters.
						Rectangle rect = StringToRect( child.FirstChild.Value );
						rendererParams.RectInterior = rect;
					}
					else if ( child.Name == "TRANSPARENT" )
					{
						// Get the transparent color.
						Color color = StringToColor( child.FirstChild.Value );
						rendererParams.TransparentColor = color;
					}
					child = child.NextSibling;
				} while( child != null );
			}

			return rendererParams;
		}

		public static bool ReadImageListEx(XmlNode node, string valueName, ImageListEx imageList, Assembly resAssembly, string resName, string objName)
		{
			// Load the image list from the resource file.
			XmlNode		root, child;

			// A missing element returns false before the resource is loaded, so imageList is left
			// untouched in that case.
			root = node[valueName];
			if ( root == null )
			{
				return false;
			}
			ResourceManager resmgr = new ResourceManager( resName, resAssembly );
			// The image is loaded before any SIZE child is read. The as-cast gives null when the
			// resource is missing or is not a Bitmap.
			imageList.Image = resmgr.GetObject( objName ) as Bitmap;
			child = root.FirstChild;
			if ( child != null )
			{
				do 
				{
					// SIZE and TRANSPARENT are tested independently, and a later duplicate
					// overwrites an earlier one.
					if ( child.Name == "SIZE" )
					{
						// This will override the default which is the image size or whatever we set.
						Size size = StringToSize( child.FirstChild.Value );
						imageList.ImageSize = size;
					}

					if ( child.Name == "TRANSPARENT" )
					{
						// Get the transparent color.
						Color color = StringToColor( child.FirstChild.Value );
						imageList.TransparentColor = color;
					}
					child = child.NextSibling;
				} while( child != null );
			}

			// After parsing, a zero image size is treated as a configuration error and reported
			// with a localized ApplicationException rather than a false return.
			if ( imageList.ImageSize.IsEmpty )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ApplicationException( LocalizeManager.GetResourceString( "ID_SHARED_XML_EXCEPTION_IMAGESIZE", culture ) );
			}

			return true;
		}

		public static Color StringToColor(string value)
		{
			// Input must be exactly three comma-separated integers; "255, 128, 0" parses because
			// Convert.ToInt32 allows surrounding white space. A wrong count gives the localized
			// ApplicationException, and text that is not a number gives FormatException.
			// Color.FromArgb rejects channels outside 0..255, and alpha is always 255. A null
			// string throws on Split.
			string[]	values = value.Split( new char[]{ ',' } );

			if ( values.Length != 3 )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ApplicationException( LocalizeManager.GetResourceString( "ID_SHARED_XML_EXCEPTION_COLOR", culture ) );
			}

			int		r, g, b;

			r = Convert.ToInt32( values[0] );
			g = Convert.ToInt32( values[1] );
			b = Convert.ToInt32( values[2] );

			return Color.FromArgb( r, g, b );
		}

		public static Size StringToSize(string value)
		{
			// Exactly two parts, width then height, for example "16,16".
			string[]	values = value.Split( new char[]{ ',' } );

			if ( values.Length != 2 )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ApplicationException( LocalizeManager.GetResourceString( "ID_SHARED_XML_EXCEPTION_SIZE", culture ) );
			}

			return new Size( Convert.ToInt32( values[0] ), Convert.ToInt32( values[1] ) );
		}

		public static Rectangle StringToRect(string value)
		{
			// Exactly four parts in the order x, y, width, height.
			string[]	values = value.Split( new char[]{ ',' } );

			if ( values.Length != 4 )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ApplicationException( LocalizeManager.GetResourceString( "ID_SHARED_XML_EXCEPTION_RECT", culture ) );
			}

			return new Rectangle( Convert.ToInt32( values[0] ), Convert.ToInt32( values[1]), Convert.ToInt32( values[2]), Convert.ToInt32( values[3]) );
		}

		public static Padding StringToPadding(string value)
		{
			// Exactly four parts in the order left, top, right, bottom, the argument order of the
			// Padding constructor.
			string[]	values = value.Split( new char[]{ ',' } );

			if ( values.Length != 4 )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ApplicationException( LocalizeManager.GetResourceString( "ID_SHARED_XML_EXCEPTION_PADDING", culture ) );
			}

			return new Padding( Convert.ToInt32( values[0] ), Convert.ToInt32( values[1]), Convert.ToInt32( values[2]), Convert.ToInt32( values[3]) );
		}

		#endregion

		#region Caption Helpers
		public static Rectangle GetCaptionRect(System.Windows.Forms.Form form, ref Size szBorder, bool isRibbonPresent)
		{
			// Returns Rectangle.Empty, and leaves szBorder as it was, for a null or minimized
			// form.
			if ( form == null )
			{
				return Rectangle.Empty;
			}

            Rectangle rect;
			FormWindowState windowState = form.WindowState;
			if ( windowState == FormWindowState.Minimized )
			{
				return Rectangle.Empty;
			}

			rect = form.Bounds;
			// The caption height comes from GlobalSettings and not from the window itself.
			rect.Height = GlobalUtils.GetCaptionHeight( form );
			// A maximized form reports no border, so the caption starts at the top of form.Bounds.
			if ( windowState == FormWindowState.Maximized )
			{
				szBorder = Size.Empty;
				return rect;
			}

			szBorder = GlobalUtils.GetSystemBorders( form );

			// Otherwise the rectangle moves down by the frame height and shrinks by the same
			// amount. Example: Bounds.Y 100, caption 30 and border height 8 give Y 108 and height
			// 22.
			rect.Y = szBorder.Height + rect.Y;
			rect.Height = rect.Height - szBorder.Height;

			return rect;
		}

		public static int GetCaptionHeight(System.Windows.Forms.Form form)
		{
			if ( form == null )
			{
				return 0;
			}

			// Both tool-window border styles use the tool-window height; every other style, None
			// included, uses the normal caption height.
			if ( form.FormBorderStyle == FormBorderStyle.SizableToolWindow 
				|| form.FormBorderStyle == FormBorderStyle.FixedToolWindow )
			{
				return GlobalSettings.ToolWindowCaptionHeight;
			}
			else
			{
				return GlobalSettings.CaptionHeight;
			}
		}

		public static Size GetCaptionButtonSize(System.Windows.Forms.Form form)
		{
			if (form == null)
			{
				return Size.Empty;
			}

			Size size = new Size();
			if (form.FormBorderStyle == FormBorderStyle.SizableToolWindow
				|| form.FormBorderStyle == FormBorderStyle.FixedToolWindow)
			{
				size = GlobalSettings.ToolWindowCaptionButtonSize;
			}
			else
			{
				size = GlobalSettings.CaptionButtonSize;
			}

			// The reported button is one pixel shorter than the configured size; a 30x26 setting
			// gives 30x25.
			size.Height -= 1;

			return size;
		}

		/// <summary>
		/// border of non-system border
		/// </summary>
		public static Size GetBorderSize(System.Windows.Forms.Form form, bool isRibbonPresent)
		{
			if( form == null )
			{
				return Size.Empty;
			}

			// Gives the same result as GetSystemBorders for any non-null form.
			return GlobalUtils.GetSystemBorders( form );
		}

		public static Size GetSystemBorders(System.Windows.Forms.Form form)
		{
			if ( form == null )
			{
				return Size.Empty;
			}

			int dwStyle = 0;
			bool hasCaption;
			Size sizeBorder = new Size(0,0);
			Size sizeSystemBorder = new Size(0,0);

			// Check to make sure we dictate the size
			dwStyle = Win32API.GetWindowLong(form.Handle, GWLIndex.GWL_STYLE);
			// Reading form.Handle creates the window handle if it does not exist yet, so this can
			// run early in a form's life.
			hasCaption = ( (dwStyle & WS_CAPTION) != 0 );

			float multiplyFactor = GlobalSettings.MultiplyFactor;

			// The thick-frame branch is taken only when the WS_THICKFRAME bit is set in the
			// window's style.
			if ( ( dwStyle & WS_THICKFRAME ) == WS_THICKFRAME )
			{
				// The frame metrics are used unless WS_CHILD and WS_MINIMIZE are both set; a
				// minimized child falls back to the metrics read with indexes 7 and 8.
				if( (dwStyle & (WS_CHILD | WS_MINIMIZE)) != (WS_CHILD | WS_MINIMIZE) )
				{
					sizeBorder.Width = Win32API.GetSystemMetrics(32);
					sizeBorder.Height = Win32API.GetSystemMetrics(33);
					if(!hasCaption)
					{
						// Without WS_CAPTION, the metrics read with indexes 5 and 6 are taken off
						// the frame size.
						sizeBorder.Width  -= Win32API.GetSystemMetrics(5);
						sizeBorder.Height -= Win32API.GetSystemMetrics(6);
					}

					// If we end up with 0 for one dimension it is bad.  Default to what we had before.
					if( sizeBorder.Width != 0 && sizeBorder.Height != 0 )
					{
						// The metric read with index 92 is added to both sides only when neither
						// dimension has already reached zero.
						sizeBorder.Width += Win32API.GetSystemMetrics(92);
						sizeBorder.Height += Win32API.GetSystemMetrics(92);
					}
				}
				else
				{
					sizeBorder.Width = Win32API.GetSystemMetrics(7);
					sizeBorder.Height = Win32API.GetSystemMetrics(8);
				}
			} 
			else if(hasCaption || ((dwStyle & 8388736) != 0))
			{
				// Without a thick frame, the metrics read with indexes 7 and 8 are used when there
				// is a caption or any bit of the shown mask is set; otherwise the border stays
				// (0,0).
				sizeBorder.Width = Win32API.GetSystemMetrics( 7 );
				sizeBorder.Height = Win32API.GetSystemMetrics( 8 );
			}

			sizeSystemBorder = sizeBorder;

			return sizeSystemBorder;
		}

		public static bool HasSysMenu(System.Windows.Forms.Form form)
		{
			if ( form == null )
			{
				return false;
			}

			FormBorderStyle style = form.FormBorderStyle;

			// Decided by border style alone: Sizable, Fixed3D and FixedSingle give true, while
			// FixedDialog, the tool-window styles and None give false. ControlBox is not
			// consulted.
			return ( style == FormBorderStyle.Sizable || style == FormBorderStyle.Fixed3D || style == FormBorderStyle.FixedSingle );
		}

		public static bool HasMaximizeBox(System.Windows.Forms.Form form)
		{
			if ( form == null )
			{
				return false;
			}

			FormBorderStyle style = form.FormBorderStyle;
			// The MaximizeBox property must be set and the form must not use a tool-window style;
			// HasMinimizeBox below applies the same rule to MinimizeBox.
			return ( form.MaximizeBox && ( style != FormBorderStyle.SizableToolWindow && style != FormBorderStyle.FixedToolWindow ) );
		}

		public static bool HasMinimizeBox(System.Windows.Forms.Form form)
		{
			if ( form == null )
			{
				return false;
			}

			FormBorderStyle style = form.FormBorderStyle;
			return ( form.MinimizeBox && ( style != FormBorderStyle.SizableToolWindow && style != FormBorderStyle.FixedToolWindow ) );
		}

		public static Rectangle GetScreenRect(System.Windows.Forms.Control control)
		{
			if ( control == null )
			{
				return Rectangle.Empty;
			}

			// Bounds are relative to the parent's client area, so they go through the parent to
			// reach screen space. Without a parent they are returned as they are, which for a
			// top-level form are already screen coordinates.
			Rectangle result = control.Bounds;
			Rectangle temp = result;
			if ( control.Parent != null )
			{
				temp = control.Parent.RectangleToScreen(result);
			}

			return temp;
		}

		#endregion

		#region SDK Functions

		public static IntPtr CreateHBitmap(Bitmap bmp)
		{
			if ( bmp == null )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentException( LocalizeManager.GetResourceString( "ID_SHARED_BITMAP_EXCEPTION", culture ) );
			}

			// Bitmaps without an alpha channel take the plain GDI+ conversion. Only alpha formats
			// are copied by hand into a DIB section below, so their per-pixel alpha survives for
			// AlphaBlend. The caller owns the returned handle and must delete it with
			// DeleteObject.
			if ( !Image.IsAlphaPixelFormat( bmp.PixelFormat ) )
			{
				return bmp.GetHbitmap();
			}

			BITMAPINFOHEADER	bits;
			IntPtr				pHeader;
			IntPtr				ppvBits;
			IntPtr				pBits;
			IntPtr				handle;

			bits = new BITMAPINFOHEADER();
			bits.biSize = (int)Marshal.SizeOf( bits );
			bits.biWidth = bmp.Width;
			// A negative height makes the DIB top-down, so its row order matches the GDI+ scan
			// lines copied below.
			bits.biHeight = -bmp.Height;
			bits.biBitCount = 32;
			bits.biCompression = 0;
			bits.biPlanes = 1;

			pHeader = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( BITMAPINFOHEADER ) ) );
			Marshal.StructureToPtr( bits, pHeader, true );
			// This pointer-sized buffer receives the address of the DIB's pixel memory from
			// CreateDIBSection; it is read and then freed right away.
			ppvBits = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( IntPtr ) ) );
			handle = Win32API.CreateDIBSection( IntPtr.Zero, pHeader, 0, ppvBits, IntPtr.Zero, 0 );

			// bits pointer.
			pBits = Marshal.ReadIntPtr( ppvBits, 0 );
			Marshal.FreeHGlobal( ppvBits );
			Marshal.FreeHGlobal( pHeader );

			// lock to designed buffer.
			int	nLength;
			Rectangle		rect;
			BitmapData		bmpData;
			rect = new Rectangle( 0, 0, bmp.Width , bmp.Height );
			// Locking as Format32bppPArgb makes GDI+ hand over premultiplied pixels, which is the
			// form AlphaBlend with AC_SRC_ALPHA expects.
			bmpData = bmp.LockBits( rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb );
			IntPtr	imageBits = bmpData.Scan0;

			// copy
			nLength = bmp.Width * bmp.Height * 4;
			// At 32 bits per pixel each row is exactly Width*4 bytes, so one block copy moves the
			// whole image. A 16x16 image is 1024 bytes, staged through a managed array.
			byte[]	srcBits = new byte[nLength];
			Marshal.Copy( imageBits, srcBits, 0, nLength );
			Marshal.Copy( srcBits, 0, pBits, nLength );

			bmp.UnlockBits( bmpData );

			return handle;
		}

		public static IntPtr CreateBitmap_32(Size size, IntPtr pBits)
		{
			pBits = IntPtr.Zero;
			// A handle is produced only when the width is positive and the height is nonzero. A
			// positive height gives a bottom-up DIB and a negative one a top-down DIB. Otherwise
			// IntPtr.Zero is returned, and the caller owns any returned handle.
			if ( size.Width > 0 && size.Height != 0 )
			{
				BITMAPINFOHEADER	bits;
				IntPtr				pHeader;
				IntPtr				ppvBits;
				IntPtr				hBitmap;
				bits = new BITMAPINFOHEADER();
				bits.biSize = (int)Marshal.SizeOf( bits );
				bits.biWidth = size.Width;
				bits.biHeight = size.Height;
				bits.biPlanes = (short)1;
				bits.biBitCount = (short)32;
				bits.biCompression = 0;

				pHeader = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( BITMAPINFOHEADER ) ) );
				Marshal.StructureToPtr( bits, pHeader, true );
				ppvBits = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( IntPtr ) ) );
				hBitmap = Win32API.CreateDIBSection( IntPtr.Zero, pHeader, 0, ppvBits, IntPtr.Zero, 0 );

				pBits = ppvBits;
				Marshal.ReadIntPtr( ppvBits, 0 );
				Marshal.FreeHGlobal( ppvBits );
				Marshal.FreeHGlobal( pHeader );

				return hBitmap;
			}

			return IntPtr.Zero;
		}

		public static void SDKDrawImage(Graphics grph, Bitmap bmp, Rectangle destRect, Rectangle srcRect)
		{
			if ( grph == null )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentNullException( LocalizeManager.GetResourceString( "ID_SHARED_SDKDRAW_EXCEPTION1", culture ) );
			}

			if ( bmp == null )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentNullException( LocalizeManager.GetResourceString( "ID_SHARED_SDKDRAW_EXCEPTION2", culture ) );
			}


			// An empty bitmap or destination draws nothing and touches no GDI state.
			if ( bmp.Size.Width == 0 || bmp.Size.Height == 0 || destRect.IsEmpty )
			{
				return;
			}

			// SDK functions are layered on top of clipping. we need to respect that.
			IntPtr	hRgn, hDC, pHeader, ppvBits, hBitmap, old, hMemDC;
			bool	hasClipRegion;
			Region	rgn;

			// The clip region is taken before GetHdc because, once GetHdc is called, the Graphics
			// object cannot be used until ReleaseHdc. Without this step the GDI drawing below
			// would ignore the Graphics clip.
			rgn = grph.Clip;

			hasClipRegion = !rgn.IsInfinite( grph );
			if ( hasClipRegion )
			{
				hRgn = rgn.GetHrgn( grph );
			}
			else
			{
				hRgn = IntPtr.Zero;
			}
			hDC = grph.GetHdc();


			// convert image to same back as hDC's back.
			BITMAPINFOHEADER	bits;
			// The image is re-copied into a 32-bit top-down DIB on every call, in the same way as
			// CreateHBitmap. The DIB is deleted before the method returns, so nothing is cached
			// between calls.
			bits = new BITMAPINFOHEADER();
			bits.biSize = (int)Marshal.SizeOf( bits );
			bits.biWidth = bmp.Width;
			bits.biHeight = -bmp.Height;
			bits.biBitCount = 32;
			bits.biCompression = 0;
			bits.biPlanes = 1;

			pHeader = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( BITMAPINFOHEADER ) ) );
			Marshal.StructureToPtr( bits, pHeader, true );
			ppvBits = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( IntPtr ) ) );
			hBitmap = Win32API.CreateDIBSection( IntPtr.Zero, pHeader, 0, ppvBits, IntPtr.Zero, 0 );

			// bits pointer.
			IntPtr	pBits = Marshal.ReadIntPtr( ppvBits, 0 );
			Marshal.FreeHGlobal( ppvBits );
			Marshal.FreeHGlobal( pHeader );

			// lock to designed buffer.
			int	nLength;
			Rectangle		rect;
			BitmapData		bmpData;
			rect = new Rectangle( 0, 0, bmp.Width , bmp.Height );
			bmpData = bmp.LockBits( rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb );
			IntPtr	imageBits = bmpData.Scan0;

			// copy
			nLength = bmp.Width * bmp.Height * 4;
			byte[]	srcBits = new byte[nLength];
			Marshal.Copy( imageBits, srcBits, 0, nLength );
			Marshal.Copy( srcBits, 0, pBits, nLength );

			bmp.UnlockBits( bmpData );


			// check contain alpha format.
			bool	isAlphaFormat = Image.IsAlphaPixelFormat( bmp.PixelFormat );

			// adjust source rect. it cannot exceed width and height
			Rectangle	rectOrg = new Rectangle( 0, 0, bmp.Size.Width , bmp.Size.Height );
			// The source rectangle is clamped to the image. Example: a 32x32 image with srcRect
			// (16,16,32,32) becomes (16,16,16,16). The destination is not clamped, so the clamped
			// source is stretched to fill destRect.
			Rectangle	rectSrc = srcRect;
			rectSrc.Intersect( rectOrg );
			if ( rectSrc.IsEmpty )
			{
				// The early exit undoes only what exists so far: the DIB, the region handle and
				// the HDC. The memory DC has not been created yet.
				Win32API.DeleteObject( hBitmap );
				if ( hasClipRegion )
				{
					rgn.ReleaseHrgn( hRgn );
				}
				grph.ReleaseHdc( hDC );
				return;
			}


			int	setmode;
			if ( hasClipRegion )
			{
				Win32API.SelectClipRgn( hDC, hRgn );
			}
			// The previous stretch mode is kept so it can be put back before the HDC goes back to
			// GDI+.
			setmode = Win32API.SetStretchBltMode( hDC, 3 );
			hMemDC = Win32API.CreateCompatibleDC( hDC );
			old = Win32API.SelectObject( hMemDC, hBitmap );

			// AlphaBlend is used only when device capability 12 is at least 16 and the bitmap's
			// format has alpha. A constant alpha of 255 means only the per-pixel alpha affects the
			// result. Every other case is an opaque StretchBlt.
			if ( Win32API.GetDeviceCaps( hDC, 12 ) >= 16 && isAlphaFormat == true )
			{
				BLENDFUNCTION	blendFunction;
				blendFunction = new BLENDFUNCTION();
				blendFunction.BlendOp = (byte)Win32API.AC_SRC_OVER;
				blendFunction.BlendFlags = 0;
				blendFunction.SourceConstantAlpha = 255;
				blendFunction.AlphaFormat = (byte)Win32API.AC_SRC_ALPHA;
				Win32API.AlphaBlend(
					hDC, 
					destRect.Left, destRect.Top, destRect.Width, destRect.Height,
					hMemDC, 
					rectSrc.Left, rectSrc.Top, rectSrc.Width, rectSrc.Height,
					blendFunction );
			}
			else
			{
				Win32API.StretchBlt(
					hDC, 
					destRect.Left, destRect.Top, destRect.Width, destRect.Height, 
					hMemDC, 
					rectSrc.Left, rectSrc.Top, rectSrc.Width, rectSrc.Height,
					0xcc0020 );
			}


			// The clip is removed from the HDC before release so it does not stay on the DC that
			// GDI+ gets back.
			if ( hasClipRegion )
			{
				IntPtr temp = IntPtr.Zero;
				Win32API.SelectClipRgn( hDC, temp );
			}

			Win32API.SetStretchBltMode( hDC, setmode );
			// The original bitmap is put back into the memory DC before the DIB is deleted,
			// because GDI does not delete a bitmap still selected into a DC.
			Win32API.SelectObject( hMemDC, old );
			Win32API.DeleteObject( hBitmap );
			Win32API.DeleteDC( hMemDC );


			if ( hasClipRegion )
			{
				rgn.ReleaseHrgn( hRgn );
			}
			// The HDC is released last, after the region, which undoes the order in which they
			// were acquired.
			grph.ReleaseHdc( hDC );
		}

		/// <summary>
		/// Draws a caller-owned HBITMAP, such as one from CreateHBitmap. This method never deletes
		/// it, and only the temporary memory DC is destroyed. bitmapSize stands in for the bitmap's
		/// real size when clamping the source, so it must match the bitmap.
		/// </summary>
		public static void SDKDrawImage2(Graphics grph, IntPtr hbmp, Rectangle destRect, Rectangle srcRect, byte alphaSrc, Size bitmapSize, bool isAlphaFormat)
		{
			if ( grph == null )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentNullException( LocalizeManager.GetResourceString( "ID_SHARED_SDKDRAW_EXCEPTION1", culture ) );
			}

			if ( hbmp == IntPtr.Zero )
			{
				CultureInfo		culture;

				culture = Thread.CurrentThread.CurrentCulture;
				throw new ArgumentNullException( LocalizeManager.GetResourceString( "ID_SHARED_SDKDRAW_EXCEPTION1", culture ) );
			}

			if ( destRect.IsEmpty )
			{
				return;
			}

			// adjust source rect. it cannot exceed width and height
			Rectangle	rectOrg = new Rectangle( new Point() , bitmapSize );
			Rectangle	rectSrc = srcRect;
			rectSrc.Intersect( rectOrg );
			if ( rectSrc.IsEmpty )
			{
				return;
			}

			// SDK functions are layered on top of clipping. we need to respect that.
			IntPtr			hRgn, hDC, old, hMemDC;
			bool			hasClipRegion;
			Region			rgn;
			int				setmode;

			rgn = grph.Clip;
			hasClipRegion = !rgn.IsInfinite( grph );
			if ( hasClipRegion )
			{
				hRgn = rgn.GetHrgn( grph );
			}
			else
			{
				hRgn = IntPtr.Zero;
			}
			hDC = grph.GetHdc();

			// SDK part
			// check bitmap's format.
			if ( hasClipRegion )
			{
				Win32API.SelectClipRgn( hDC, hRgn );
			}
			setmode = Win32API.SetStretchBltMode( hDC, 3 );
			hMemDC = Win32API.CreateCompatibleDC( hDC );
			old = Win32API.SelectObject( hMemDC, hbmp );

			// At device capability 12 of 16 or more, blending is used when alphaSrc is below 255
			// or the bitmap holds per-pixel alpha. AC_SRC_ALPHA is always set on that path, so the
			// bitmap's alpha channel is applied as premultiplied. Example: alphaSrc 128 draws at
			// about half opacity. Otherwise an opaque StretchBlt is used.
			if ( Win32API.GetDeviceCaps( hDC, 12 ) >= 16 )
			{
				if ( alphaSrc != 255 || isAlphaFormat )
				{
					BLENDFUNCTION	blendFunction;
					blendFunction = new BLENDFUNCTION();
					blendFunction.BlendOp = (byte)Win32API.AC_SRC_OVER;
					blendFunction.BlendFlags = 0;
					blendFunction.SourceConstantAlpha = alphaSrc;
					blendFunction.AlphaFormat = (byte)Win32API.AC_SRC_ALPHA;
					Win32API.AlphaBlend(
						hDC, 
						destRect.Left, destRect.Top, destRect.Width, destRect.Height,
						hMemDC, 
						rectSrc.Left, rectSrc.Top, rectSrc.Width, rectSrc.Height,
						blendFunction );
				}
				else
				{
					Win32API.StretchBlt(
						hDC, 
						destRect.Left, destRect.Top, destRect.Width, destRect.Height, 
						hMemDC, 
						rectSrc.Left, rectSrc.Top, rectSrc.Width, rectSrc.Height,
						0xcc0020 );
				}
			}
			else
			{
				Win32API.StretchBlt(
					hDC, 
					destRect.Left, destRect.Top, destRect.Width, destRect.Height, 
					hMemDC, 
					rectSrc.Left, rectSrc.Top, rectSrc.Width, rectSrc.Height,
					0xcc0020 );
			}


			if ( hasClipRegion )
			{
				IntPtr temp = IntPtr.Zero;
				Win32API.SelectClipRgn( hDC, temp );
			}
	
			Win32API.SetStretchBltMode( hDC, setmode );
			Win32API.SelectObject( hMemDC, old );
			Win32API.DeleteDC( hMemDC );

			if ( hasClipRegion )
			{
				rgn.ReleaseHrgn( hRgn );
			}
			grph.ReleaseHdc( hDC );
		}

		#endregion

		#region Get specific informati  

		public static Rectangle GetScreenBounds(Rectangle rect)
		{
			// Full bounds of the screen holding the rectangle's top-left point; the taskbar area
			// is not excluded.
			return Screen.FromPoint( rect.Location ).Bounds;
		}

		#endregion

		#region Other stuff

		/// <summary>
		/// Split text to two lines string with width of first line not larger than specified width.
		/// </summary>
		public static void SplitTextByWidth(Graphics grph, Font font, string srcString, ref string outFirst, ref string outSecong, int widthToFit, bool center)
		{
			int	old = 0;
			int	pos = 0;
			// Words come from splitting on single spaces and are measured one by one without the
			// spaces between them. The joined first line is therefore wider than the sum the tests
			// use. Repeated spaces yield empty words, which are measured like any other.
			string[]	subStrings = srcString.Split( new char[]{ ' ' } );

			Size	size;

			// split text to two parts or divided result by blank. 
			if ( center )
			{
				// Centered mode puts the break at the word boundary nearest to half of widthToFit.
				// Example: d = 50 and word widths 30, 30, 30. At the second word the total is 60;
				// the distance back to 30 is 20 and the overshoot is 10, so there is no break. At
				// the third word the total is 90, so the break comes before it and the first line
				// gets two words.
				int d = widthToFit / 2;
				for ( pos = 0 ; pos < subStrings.Length ; pos++ )
				{
					// processing sub-string one by one.
					int	value =  TextRenderer.MeasureText( grph, subStrings[pos], font ).Width;

					old += value;

					// The mid result divided.
					if ( old > d )
					{
						// value - old + d is d minus the width before this word. If that gap is
						// smaller than the overshoot, the break goes before this word.
						if ( (value - old + d) < (old - d) )
						{
							break;
						}
						
						// If the width before this word already exceeds d, the break comes after
						// this word.
						if ( (old - value) > d )
						{
							++pos;
							break;
						}
					}
				}
				
				// A break before the first word, or no break at all, falls back to half the word
				// count. A single word gives pos 0, so it all goes to the second line and the
				// first line is empty.
				if ( pos == 0 || pos == subStrings.Length )
				{
					// Processing both special cases such as 
					// break at head..
					// .... at the latest.
					pos = subStrings.Length >> 1;
				}
			}
			else
			{
				// split text by width for include.
				for ( pos = 0 ; pos < subStrings.Length ; pos++ )
				{
					// Width mode keeps the words whose running total stays within widthToFit.
					// Example: limit 100 and widths 40, 40, 40 give totals 40, 80, 120, so the
					// break comes before the third word. A first word wider than the limit leaves
					// the first line empty.
					size = TextRenderer.MeasureText( grph, subStrings[pos], font );
					// processing sub-string one by one.
					old += size.Width;
					
					if ( old > widthToFit )
					{
						break;
					}
				}
				
				// for the case that the first line is too long int widthOrg and 
				// what's more just include only one word.
				if ( pos > 1 && pos == subStrings.Length  )
				{
					// When every word fits and there are two or more, the last word is moved down
					// so the second line is not empty. A single word that fits stays on the first
					// line.
					pos--;
				}
			}

			// divided by blank
			outFirst = String.Join( " ", subStrings, 0, pos );
			// Both parts are trimmed, so leading or trailing empty words from extra spaces do not
			// show.
			outSecong = String.Join( " ", subStrings,pos, subStrings.Length - pos );
			outFirst = outFirst.Trim();
			outSecong = outSecong.Trim();
		}

		public static string RenumberText(string text, int number, bool addPadding)
		{
			string[]	strs;
			StringBuilder	sBuilder;
			string	result;

			// Spaces are trimmed first, then ampersands at either end, so a leading mnemonic
			// marker is removed before the number is looked for.
			text = text.Trim( new char[]{ ' ' } );

			string temp =  text.Trim( new char[]{ '&' } );
			strs = temp.Split( new char[]{ ' ' }, 2 );
			sBuilder = new StringBuilder();
			// A leading token of one or two characters that starts with a digit is treated as the
			// old number and dropped, but only when more text follows it. Example: "&3 Open File"
			// with number 0 gives "&1 Open File", and "Open" with number 4 gives "&5 Open". A lone
			// "12" has no second part, so it is kept: "&1 12".
			if ( strs.Length >= 2 && strs[0].Length > 0 && strs[0].Length <= 2 && Char.IsDigit( strs[0][0] ) )
			{
				result = strs[1];
			}
			else
			{
				result = temp;
			}
			// The result always starts with an ampersand before the one-based number, making the
			// number the mnemonic.
			sBuilder.AppendFormat( "{0}{1} {2}", "&", ( number + 1 ).ToString(), result );
            return sBuilder.ToString();
		}

		public static int ShowSystemMenu(IntPtr hForm, int x, int y)
		{
			unsafe
			{
				// -1 means there was no window handle or no window menu; it is never a command id.
				if ( hForm == IntPtr.Zero )
				{
					return -1;
				}

				IntPtr hMenu = Win32API.GetSystemMenu( hForm, 0 );

				if ( hMenu == IntPtr.Zero )
				{
					return -1;
				}

				// Sets the item whose command id is 0xF060 as the default, looked up by command id
				// rather than by position.
				Win32API.SetMenuDefaultItem(hMenu, 0xF060u, 0);
				IntPtr tpm = (IntPtr)0;
				// TPM_RETURNCMD returns the chosen command id, or 0 when the menu is dismissed.
				// TPM_NONOTIFY suppresses the command message, so nothing happens unless the
				// caller acts on the value. TPM_CENTERALIGN centers the menu horizontally on x.
				int result = (int)Win32API.TrackPopupMenu(hMenu, TPM_CENTERALIGN | TPM_NONOTIFY | TPM_RETURNCMD, x, y, 0, hForm, tpm);

				return result;
			}
		}

		public static bool IsCompositionEnabled()
		{
			// DWM does not exist before Windows Vista, which reports major version 6. The version
			// check keeps the DWM call from running on older systems.
			if ( Environment.OSVersion.Version.Major < 6 )
			{
				// ignore below winvista
				return false;
			}

			bool ret = false;
			Win32API.DwmIsCompositionEnabled( ref ret );

			return ret;
		}

		/// <summary>
		/// Does nothing before Vista or while composition is off. The margins are marshalled into
		/// unmanaged memory for the call and freed right after it returns.
		/// </summary>
		public static void ExtendGlassIntoClientArea(System.Windows.Forms.Form form, int leftMargin, int topMargin, int rightMargin, int bottomMargin)
		{
			if ( Environment.OSVersion.Version.Major < 6 )
			{
				// ignore below winvista
				return;
			}

			IntPtr marginPtr;
			if ( IsCompositionEnabled() )
			{
				MARGINS margins = new MARGINS();
				margins.left = leftMargin;
				margins.right = rightMargin;
				margins.top = topMargin;
				margins.bottom = bottomMargin;

				marginPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal( System.Runtime.InteropServices.Marshal.SizeOf( typeof( MARGINS ) ) );
				System.Runtime.InteropServices.Marshal.StructureToPtr( margins, marginPtr, true );

				Win32API.DwmExtendFrameIntoClientArea( form.Handle, marginPtr );
				System.Runtime.InteropServices.Marshal.FreeHGlobal( marginPtr );
			}
		}

		public static void EnableFormAero(System.Windows.Forms.Form form, bool enable)
		{
			if ( Environment.OSVersion.Version.Major < 6 )
			{
				// ignore below winvista
				return;
			}

			if ( IsCompositionEnabled() )
			{
				int value;
				IntPtr valuePtr;
				// Maps the flag to the DWM non-client rendering policy value and writes it as a
				// 4-byte integer, the size DwmSetWindowAttribute is told to read.
				value = enable ? (int)DwmV1WindowAttribute.DWMNCRP_ENABLED : (int)DwmV1WindowAttribute.DWMNCRP_DISABLED;

				valuePtr = System.Runtime.InteropServices.Marshal.AllocHGlobal( System.Runtime.InteropServices.Marshal.SizeOf( typeof( int ) ) );
				System.Runtime.InteropServices.Marshal.WriteInt32( valuePtr, value );
				Win32API.DwmSetWindowAttribute( form.Handle, (int)DwmWindowAttribute.DWMWA_NCRENDERING_POLICY, valuePtr,
					System.Runtime.InteropServices.Marshal.SizeOf( typeof( int ) ) );
				System.Runtime.InteropServices.Marshal.FreeHGlobal( valuePtr );
			}
		}

		public static void EnableWindowRoundedCorners(IntPtr handle, CornersType type)
		{
			// Only runs when GlobalSettings reports Windows 11. The CornersType value is passed
			// through as a raw integer, so its members must match DWM's corner preference values.
			if ( GlobalSettings.IsWindows11 )
			{
				IntPtr valuePtr;
				int value;

				value = (int)type;
				valuePtr = System.Runtime.InteropServices.Marshal.AllocHGlobal( System.Runtime.InteropServices.Marshal.SizeOf( typeof( int ) ) );
				System.Runtime.InteropServices.Marshal.WriteInt32( valuePtr, value );
				Win32API.DwmSetWindowAttribute( handle, (int)DwmWindowAttribute.DWMWA_WINDOW_CORNER_PREFERENCE, valuePtr,
					System.Runtime.InteropServices.Marshal.SizeOf( typeof( int ) ) );
				System.Runtime.InteropServices.Marshal.FreeHGlobal( valuePtr );
			}
		}

		/// <summary>
		/// Copies the target area under bounds into a 32-bit top-down DIB and draws the text there
		/// with DrawThemeTextEx, using the active window caption theme part. The result is then
		/// copied back. nTextFlags is passed straight through as the theme text flags. Any
		/// exception, including the one VisualStyleRenderer raises when visual styles are
		/// unavailable, is shown in a message box rather than thrown.
		/// </summary>
		public static void DrawGlassText(Graphics graphics, string text, Font font, Rectangle bounds, Color color, int nTextFlags, bool bGlowTex)
		{
			IntPtr hOldMemBmp = IntPtr.Zero; 
			IntPtr hOldMemFont = IntPtr.Zero; 
			DTTOPTS dttOpts = new DTTOPTS(); 
			IntPtr toBeFreed = IntPtr.Zero; 
			IntPtr toBeFreed1 = IntPtr.Zero; 
			IntPtr toBeFreed2 = IntPtr.Zero; 
			IntPtr pRect = IntPtr.Zero; 
			IntPtr pText = IntPtr.Zero; 
			IntPtr hDC = IntPtr.Zero; 
			IntPtr hMemDC = IntPtr.Zero; 
			IntPtr hMemBmp = IntPtr.Zero; 
			IntPtr hMemFont = IntPtr.Zero; 

			// The HDC is taken at once and released near the end, and the Graphics object is not
			// used in between.
			hDC = graphics.GetHdc(); 
			hMemDC = Win32API.CreateCompatibleDC(hDC); 

			BITMAPINFOHEADER bitmapInfo = new BITMAPINFOHEADER(); 
			bitmapInfo.biSize = (int)Marshal.SizeOf(typeof(BITMAPINFOHEADER)); 
			bitmapInfo.biWidth = bounds.Width; 
			bitmapInfo.biHeight = -bounds.Height; 
			bitmapInfo.biPlanes = 1; 
			bitmapInfo.biBitCount = 32; 
			bitmapInfo.biCompression = 0; 

			try 
			{ 
				toBeFreed = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BITMAPINFOHEADER))); 
				IntPtr pBitmapInfo = toBeFreed; 
				Marshal.StructureToPtr(bitmapInfo, pBitmapInfo, true); 

				// No bits pointer is requested because all drawing into the DIB goes through the
				// memory DC.
				hMemBmp = Win32API.CreateDIBSection(hDC, pBitmapInfo, 0, IntPtr.Zero, IntPtr.Zero, 0); 
				hOldMemBmp = Win32API.SelectObject(hMemDC, hMemBmp);

				// Copying the current background in first lets composited theme text blend over
				// what is already on screen.
				Win32API.BitBlt(hMemDC, 0, 0, bounds.Width, bounds.Height, hDC, bounds.Left, bounds.Top, (int)TernaryRasterOperations.SRCCOPY);

				// Font.ToHfont creates a separate GDI font that is selected into the memory DC and
				// deleted below.
				hMemFont = font.ToHfont();
				hOldMemFont = Win32API.SelectObject(hMemDC, hMemFont);

				VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Active);

				dttOpts.dwSize = Marshal.SizeOf(typeof(DTTOPTS));
				dttOpts.crText = ColorTranslator.ToWin32(color);
				dttOpts.dwFlags = DTT_TEXTCOLOR | DTT_COMPOSITED; 
				dttOpts.crText = ColorTranslator.ToWin32(color);
				if ( bGlowTex )
				{
					// set Glow size, default is 10; in case of too small, will not effect.
					dttOpts.iGlowSize = 10; 
					// Glow size 10 is requested only when bGlowTex is set; without DTT_GLOWSIZE
					// the theme's default glow applies.
					dttOpts.dwFlags |= DTT_GLOWSIZE;
				}

				toBeFreed1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DTTOPTS))); 
				IntPtr pOpts = toBeFreed1; 
				Marshal.StructureToPtr(dttOpts, pOpts, true); 

				RECT rect = new RECT(); 
				rect.top = 0; 
				// The draw rectangle starts at (0,0) because the memory DC's origin corresponds to
				// bounds' top-left.
				rect.bottom = bounds.Bottom - bounds.Top; 
				rect.left = 0; 
				rect.right = bounds.Right - bounds.Left; 

				toBeFreed2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT))); 
				pRect = toBeFreed2; 
				Marshal.StructureToPtr(rect, pRect, true); 

				pText = Marshal.StringToHGlobalAuto(text); 
				// A length of -1 tells DrawThemeTextEx to read up to the terminating null of the
				// marshalled string.
				Win32API.DrawThemeTextEx(renderer.Handle, hMemDC, 0, 0 , pText, -1, nTextFlags, pRect, pOpts); 
				Marshal.FreeHGlobal(pText); 

				Win32API.BitBlt(hDC, bounds.Left, bounds.Top, bounds.Width, bounds.Height, hMemDC, 0, 0, (int)TernaryRasterOperations.SRCCOPY);

				// The original bitmap and font go back into the memory DC before the temporary
				// ones are deleted, since GDI does not delete objects still selected into a DC.
				Win32API.SelectObject(hMemDC, hOldMemBmp);
				Win32API.SelectObject(hMemDC, hOldMemFont);

				Win32API.DeleteObject(hMemBmp);
				Win32API.DeleteObject(hMemFont);
				Win32API.DeleteDC(hMemDC); 

				graphics.ReleaseHdc(hDC); 

				Marshal.FreeHGlobal(toBeFreed);
				Marshal.FreeHGlobal(toBeFreed1);
				Marshal.FreeHGlobal(toBeFreed2);
			} 
			catch ( Exception exp ) 
			{ 
				MessageBox.Show(exp.Message); 
			} 
		}

		public static Font CreateClearTypeFont(Font fontSrc)
		{
			IntPtr hFont;
			IntPtr unFontName;
			Graphics dcObj = Graphics.FromHwnd( Win32API.GetDesktopWindow() );
			IntPtr hdc = dcObj.GetHdc();
			double logPixelsY = Win32API.GetDeviceCaps( hdc, (int)DeviceCap.LOGPIXELSY );
			// Converts points to pixels at the desktop's vertical DPI, negated so GDI reads it as
			// character height. Example: 9 pt at 96 DPI gives -floor(9*96/72) = -12, and the
			// decrement below makes it -13.
			int fontHeight = (int)(-System.Math.Floor( fontSrc.SizeInPoints * logPixelsY / 72d ) );
			dcObj.ReleaseHdc( hdc );
			fontHeight--;

			// Only bold versus normal weight is kept. Italic, underline, strikeout and the GDI
			// character set carry over from the source font.
			int Weight = fontSrc.Bold ? (int)FontWeight.FW_BOLD : (int)FontWeight.FW_NORMAL;
			int Strikeout = fontSrc.Strikeout ? (int)FontStrikeout.TRUE : (int)FontStrikeout.FALSE;
			int Italic = fontSrc.Italic ? (int)FontItalic.TRUE : (int)FontItalic.FALSE;
			int Underline = fontSrc.Underline ? (int)FontUnderline.TRUE : (int)FontUnderline.FALSE;

			unFontName = Marshal.StringToHGlobalAuto( fontSrc.Name );
			hFont = Win32API.CreateFont(
				fontHeight,						// logical height of font 
				0,								// logical average character width 12-13, by witdh/height aspect ratio
				0,								// angle of escapement 
				0,								// base-line orientation angle 
				Weight,							// font weight 
				(uint)Italic,					// italic attribute flag FALSE;
				(uint)Underline,				// underline attribute flag 
				(uint)Strikeout,				// strikeout attribute flag 
				(uint)fontSrc.GdiCharSet,		// character set identifier 
				(uint)OutputPrecision.OUT_DEFAULT_PRECIS,// output precision 
				(uint)ClipPrecision.CLIP_DEFAULT_PRECIS, // clipping precision 
				(uint)FontQuality.CLEARTYPE_QUALITY,	// output quality 
				(uint)(Font_Pitch_Family.DEFAULT_PITCH | Font_Pitch_Family.FF_DONTCARE),// pitch and family 
				unFontName			// pointer to typeface name string 
				);
			Marshal.FreeHGlobal( unFontName );

			// The GDI font handle is deleted right after the managed Font is built from it.
			Font tempFont = Font.FromHfont( hFont );
			Win32API.DeleteObject( hFont );
			return tempFont;
		}

		public static Font CreateClearTypeFont(Graphics grph, string faceName, int emSize, bool limitHeight)
		{
			int	lfHeight;
			IntPtr hFont;
			IntPtr unFontName;

			bool	isDesktopGraphics = false;
			// With no Graphics supplied, a desktop Graphics is used for the DPI and disposed here;
			// a caller's Graphics is never disposed.
			if ( grph == null )
			{
				grph = Graphics.FromHwnd( Win32API.GetDesktopWindow() );
				isDesktopGraphics = true;
			}

			// convert char * to unicode with 0 end.
			unFontName = Marshal.StringToHGlobalAuto( faceName );
			IntPtr hdc = grph.GetHdc();
			// The multiply and divide are integer operations before Floor. Example: 96 DPI and
			// emSize 10 give 960/72 = 13, so lfHeight is -13.
			lfHeight = (int)-System.Math.Floor( (double)( Win32API.GetDeviceCaps( hdc, (int)DeviceCap.LOGPIXELSY ) * emSize / 72 ) );
			grph.ReleaseHdc( hdc );
			if ( isDesktopGraphics && grph != null )
			{
				grph.Dispose();
			}

			if ( limitHeight )
			{
				// With limitHeight, heights above 12 pixels shrink by 2 and anything else is
				// forced to -11. Example: -20 becomes -18, while -13 and -8 both become -11.
				lfHeight = lfHeight < -12 ? ( lfHeight + 2 ) : ( -11 );
			}

			// Weight is always normal and the character set is always ANSI here, whatever the face
			// name.
			hFont = Win32API.CreateFont(
				lfHeight,						// logical height of font 
				0,								// logical average character width 12-13, by witdh/height aspect ratio
				0,								// angle of escapement 
				0,								// base-line orientation angle 
				(int)FontWeight.FW_NORMAL,		// font weight 
				(uint)FontItalic.FALSE,			// italic attribute flag 
				(uint)FontUnderline.FALSE,		// underline attribute flag 
				(uint)FontStrikeout.FALSE,		// strikeout attribute flag 
				(uint)FontCharSet.ANSI_CHARSET, // character set identifier 
				(uint)OutputPrecision.OUT_DEFAULT_PRECIS, // output precision 
				(uint)ClipPrecision.CLIP_DEFAULT_PRECIS,  // clipping precision 
				(uint)FontQuality.CLEARTYPE_QUALITY,	// output quality 
				(uint)(Font_Pitch_Family.DEFAULT_PITCH | Font_Pitch_Family.FF_DONTCARE), // pitch and family 
				unFontName		// pointer to typeface name string 
				);
			Marshal.FreeHGlobal( unFontName );

			Font tempFont = Font.FromHfont( hFont );
			Win32API.DeleteObject( hFont );
			return tempFont;
		}

		/// <summary>
		/// Changes format in place and only for flags that are present, so absent flags leave
		/// earlier settings alone. Where flags overlap, the later test wins. Right beats
		/// HorizontalCenter and VerticalCenter beats Bottom. WordEllipsis beats PathEllipsis, which
		/// beats EndEllipsis, and PrefixOnly beats NoPrefix, which beats HidePrefix.
		/// </summary>
		public static void TextFormatFlagsToStringFormat(TextFormatFlags flags, StringFormat format)
		{
			if ( ( flags & TextFormatFlags.Bottom ) == TextFormatFlags.Bottom )
			{
				format.LineAlignment = StringAlignment.Far;
			}
			if ( ( flags & TextFormatFlags.EndEllipsis ) == TextFormatFlags.EndEllipsis )
			{
				format.Trimming = StringTrimming.EllipsisCharacter;
			}
			// ExternalLeading is mapped onto FitBlackBox.
			if ( ( flags & TextFormatFlags.ExternalLeading ) == TextFormatFlags.ExternalLeading )
			{
				format.FormatFlags |= StringFormatFlags.FitBlackBox;
			}
			if ( ( flags & TextFormatFlags.HidePrefix ) == TextFormatFlags.HidePrefix )
			{
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			}
			if ( ( flags & TextFormatFlags.HorizontalCenter ) == TextFormatFlags.HorizontalCenter )
			{
				format.Alignment = StringAlignment.Center;
			}
			if ( ( flags & TextFormatFlags.NoClipping ) == TextFormatFlags.NoClipping )
			{
				format.FormatFlags |= StringFormatFlags.NoClip;
			}
			if ( ( flags & TextFormatFlags.NoPrefix ) == TextFormatFlags.NoPrefix )
			{
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			}
			if ( ( flags & TextFormatFlags.PathEllipsis ) == TextFormatFlags.PathEllipsis )
			{
				format.Trimming = StringTrimming.EllipsisPath;
			}
			if ( ( flags & TextFormatFlags.PrefixOnly ) == TextFormatFlags.PrefixOnly )
			{
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			}
			if ( ( flags & TextFormatFlags.Right ) == TextFormatFlags.Right )
			{
				format.Alignment = StringAlignment.Far;
			}
			if ( ( flags & TextFormatFlags.RightToLeft ) == TextFormatFlags.RightToLeft )
			{
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}
			if ( ( flags & TextFormatFlags.SingleLine ) == TextFormatFlags.SingleLine )
			{
				format.FormatFlags |= StringFormatFlags.NoWrap;
			}
			if ( ( flags & TextFormatFlags.VerticalCenter ) == TextFormatFlags.VerticalCenter )
			{
				format.LineAlignment = StringAlignment.Center;
			}
			if ( ( flags & TextFormatFlags.WordEllipsis ) == TextFormatFlags.WordEllipsis )
			{
				format.Trimming = StringTrimming.EllipsisWord;
			}
		}

		#endregion

		#region Implement of IDisposable

		/// <summary>
		/// Dispose pattern: Free runs only when isDisposing is true, that is, when called through
		/// Dispose.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if ( isDisposing )
			{
				Free();
			}
		}

		public void Dispose()
		{
			Dispose( true );
			// Tell the GC we're cool.
			System.GC.SuppressFinalize( this );
		}

		private void Free()
		{

		}

		#endregion
	}
}
