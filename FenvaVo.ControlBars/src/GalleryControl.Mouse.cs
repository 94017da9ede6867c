using System;
using System.ComponentModel;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	public partial class GalleryControl
	{
		/// <summary>
		/// The window messages the gallery filters.
		/// </summary>
		protected enum Msgs
		{
			WM_KEYDOWN = 0x0100,
			WM_SYSKEYDOWN = 0x0104,
			WM_MOUSEWHEEL = 0x020A
		}

		private BorderStyle m_borderStyle = BorderStyle.None;
		private ICommandObject m_lastHighlighted;

		/// <summary>
		/// Occurs when another item (or none) becomes highlighted.
		/// </summary>
		public event GalleryHighlightChangedEventHandler GalleryHighlightChanged;

		/// <summary>
		/// Creates an empty gallery with its three scroll buttons (up, down and the one that
		/// opens the full gallery) and its scroll bar.
		/// </summary>
		public GalleryControl()
		{
			IMAGES_IDS[] ids = new IMAGES_IDS[] { IMAGES_IDS.IdArrowUp, IMAGES_IDS.IdArrowDown, IMAGES_IDS.IdArrowBR };
			for (int i = 0; i < ScrollButtonCount; i++)
			{
				GalleryScrollButton button = new GalleryScrollButton();
				button.InternalImageID = ids[i];
				button.Visible = false;
				button.RedrawCommandObject += new EventHandler(OnDrawScrollButton);
				m_scrollButtons.Add(button);
			}
			m_galleryGroups.CollectionChanged += new CollectionChangedHandler(GalleryGroupCollectionChanged);
			m_scrollBar.Scroll += new ScrollEventHandler(OnScroll);
			m_scrollBar.Visible = false;
			HighlightMode = CommandPanelHighlightMode.HighlightAlways;
		}

		/// <summary>
		/// Gets or sets the border drawn around the items.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
		{
			get { return m_borderStyle; }
			set
			{
				m_borderStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the number of columns: the gallery then neither stretches nor shrinks
		/// from it.
		/// </summary>
		[Category("Behavior")]
		public int Columns
		{
			get { return MaxWidth; }
			set
			{
				if (value >= MaxWidth)
				{
					MaxWidth = value;
					MinWidth = value;
				}
				else
				{
					MinWidth = value;
					MaxWidth = value;
				}
			}
		}

		/// <summary>
		/// Passes a mouse press (0), move (1) or release (2) to a gallery drawn inside another
		/// control (component mode).
		/// </summary>
		internal void RouteMouse(MouseEventArgs e, int kind)
		{
			switch (kind)
			{
				case 0:
					OnMouseDown(e);
					break;
				case 1:
					OnMouseMove(e);
					break;
				default:
					OnMouseUp(e);
					break;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (!GlobalSettings.DesignMode)
			{
				MessageFilter.GetInstance().RegisterObject(this);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			CheckHighlightChanged();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			CheckHighlightChanged();
		}

		/// <summary>
		/// Raises GalleryHighlightChanged when the highlighted item is not the one reported last.
		/// </summary>
		protected void CheckHighlightChanged()
		{
			ICommandObject highlighted = HighlightedObject;
			if (highlighted != m_lastHighlighted)
			{
				m_lastHighlighted = highlighted;
				OnGalleryHighlightChanged(new GalleryHighlightChangedEventArgs(this, highlighted as GalleryCommandObject));
			}
		}

		protected virtual void OnGalleryHighlightChanged(GalleryHighlightChangedEventArgs e)
		{
			GalleryHighlightChangedEventHandler handler = GalleryHighlightChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
