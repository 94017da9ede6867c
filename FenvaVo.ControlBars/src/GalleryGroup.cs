using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A group of items of a GalleryControl: a caption (GroupName) and one item per image of
	/// GroupImages, per text of GroupTextCollection or per entry of GroupUserDataCollection. The
	/// gallery creates the items as GalleryObjectType objects (see GalleryControl.RebuildGalleryGroups).
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class GalleryGroup : Component
	{
		private string m_groupName = "";
		private int m_groupIndex;
		private ImageList m_groupImages;
		private StringCollection m_groupTextCollection = new StringCollection();
		private ArrayList m_groupUserDataCollection;
		private Type m_galleryObjectType = typeof(GalleryCommandObject);
		private Image[] m_cachedImages = new Image[0];

		public GalleryGroup()
		{
		}

		[Category("Appearance")]
		[DefaultValue("")]
		[Localizable(true)]
		public string GroupName
		{
			get { return m_groupName; }
			set { m_groupName = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets or sets a number the owner uses to tell the groups apart.
		/// </summary>
		[DefaultValue(0)]
		public int GroupIndex
		{
			get { return m_groupIndex; }
			set { m_groupIndex = value; }
		}

		[Category("Items")]
		[DefaultValue(null)]
		public ImageList GroupImages
		{
			get { return m_groupImages; }
			set { m_groupImages = value; }
		}

		/// <summary>
		/// Gets the item texts; in menu mode each text is one item.
		/// </summary>
		[Category("Items")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public StringCollection GroupTextCollection
		{
			get { return m_groupTextCollection; }
		}

		/// <summary>
		/// Gets or sets user data of the items, one entry per item.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public ArrayList GroupUserDataCollection
		{
			get { return m_groupUserDataCollection; }
			set { m_groupUserDataCollection = value; }
		}

		/// <summary>
		/// Gets or sets the type of the item objects; it needs constructors taking (GalleryControl,
		/// GalleryGroup) for the caption and (GalleryControl, GalleryGroup, int) for an item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type GalleryObjectType
		{
			get { return m_galleryObjectType; }
			set { m_galleryObjectType = value == null ? typeof(GalleryCommandObject) : value; }
		}

		/// <summary>
		/// Copies the images of GroupImages, so the items draw without re-extracting them from
		/// the image list.
		/// </summary>
		public void UpdateCachedImages()
		{
			ClearCachedImages();
			if (m_groupImages == null)
			{
				return;
			}
			int count = m_groupImages.Images.Count;
			m_cachedImages = new Image[count];
			for (int i = 0; i < count; i++)
			{
				m_cachedImages[i] = m_groupImages.Images[i];
			}
		}

		/// <summary>
		/// Gets the image of the item with the given index, or null.
		/// </summary>
		public Image GetImage(int index)
		{
			if (index >= 0 && index < m_cachedImages.Length)
			{
				return m_cachedImages[index];
			}
			if (m_groupImages != null && index >= 0 && index < m_groupImages.Images.Count)
			{
				UpdateCachedImages();
				return m_cachedImages[index];
			}
			return null;
		}

		/// <summary>
		/// Gets the text of the item with the given index, or "".
		/// </summary>
		public string GetText(int index)
		{
			if (index >= 0 && index < m_groupTextCollection.Count)
			{
				return m_groupTextCollection[index];
			}
			return "";
		}

		private void ClearCachedImages()
		{
			for (int i = 0; i < m_cachedImages.Length; i++)
			{
				if (m_cachedImages[i] != null)
				{
					m_cachedImages[i].Dispose();
				}
			}
			m_cachedImages = new Image[0];
		}

		public override string ToString()
		{
			return m_groupName.Length > 0 ? m_groupName : GetType().Name;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearCachedImages();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Data of the GalleryHighlightChanged event: the gallery and the item now highlighted (null
	/// when none is).
	/// </summary>
	public class GalleryHighlightChangedEventArgs : EventArgs
	{
		private readonly GalleryControl m_gallery;
		private readonly GalleryCommandObject m_object;

		public GalleryHighlightChangedEventArgs(GalleryControl gallery, GalleryCommandObject highlightedObject)
		{
			m_gallery = gallery;
			m_object = highlightedObject;
		}

		public GalleryControl Gallery
		{
			get { return m_gallery; }
		}

		public GalleryCommandObject HighlightedObject
		{
			get { return m_object; }
		}
	}

	public delegate void GalleryHighlightChangedEventHandler(object sender, GalleryHighlightChangedEventArgs e);
}
