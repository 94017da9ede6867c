/*
 * Backstage tab item for the quick access area, optionally tied to a recent document. Both
 * constructors keep it off the customize list and unhashed, and it stores its image and key tip in
 * its own fields.
 */
using System;
using System.Windows.Forms;
using System.Media;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;

using System.ComponentModel;

using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;



using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class QuickAccessTabItem : BackstageTabItem
	{
		public QuickAccessTabItem(BackstageRecentDocumentDef document):base()
		{
			try
			{
				m_recentDocument = document;
				CanAddToCustomizeList = false;
				HashedCommand = false;
			}
			catch
			{
				Dispose(true);
				throw;
			}		
		}

		public QuickAccessTabItem():base()
		{
			try
			{
				// RecentDocument stays null for items built without a document.
				m_recentDocument = null;
				CanAddToCustomizeList = false;
				HashedCommand = false;
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

		private string m_keytip;
		private Bitmap m_image;
		private BackstageRecentDocumentDef m_recentDocument;

		[Browsable(false)]
		public override bool IsQuickAccessItem
		{
			get
			{
				return true;
			}
		}

		public BackstageRecentDocumentDef RecentDocument
		{
			get
			{
				return m_recentDocument;
			}
		}

		public override Bitmap HiColorImage
		{
			get
			{
				return m_image;
			}
			set
			{
				// MakeTransparent changes the given bitmap itself, so the caller's bitmap also
				// loses its magenta pixels; null is stored as is.
				m_image = value;
				if (value != null)
				{
					Color clrTransparent = Color.Magenta;
					m_image.MakeTransparent(clrTransparent);
				}
				GC.KeepAlive(this);
			}
		}

		public override string KeyTip
		{
			get
			{
				return m_keytip;
			}
			set
			{
				m_keytip = value;
			}
		}
	}
}
