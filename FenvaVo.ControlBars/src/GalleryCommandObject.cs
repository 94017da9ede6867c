using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// An item of a GalleryControl: the caption of a group (DataIndex -1) or the item with
	/// index DataIndex of its group, showing the group's image and text for that index.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class GalleryCommandObject : CommandButton
	{
		/// <summary>
		/// Space above and below the text of a group caption.
		/// </summary>
		public static int GroupNameTextMargin = 4;

		private readonly GalleryControl m_gallery;
		private readonly GalleryGroup m_group;
		private readonly int m_dataIndex;

		/// <summary>
		/// Creates the caption of a group.
		/// </summary>
		public GalleryCommandObject(GalleryControl gallery, GalleryGroup group)
			: this(gallery, group, -1)
		{
		}

		/// <summary>
		/// Creates the item with the given index of a group.
		/// </summary>
		public GalleryCommandObject(GalleryControl gallery, GalleryGroup group, int dataIndex)
		{
			m_gallery = gallery;
			m_group = group;
			m_dataIndex = dataIndex;
			m_text = DisplayText;
		}

		public GalleryControl ParentGalleryControl
		{
			get { return m_gallery; }
		}

		public GalleryGroup RelatedGroup
		{
			get { return m_group; }
		}

		/// <summary>
		/// Gets the index of the item in its group, -1 for the group caption.
		/// </summary>
		public int DataIndex
		{
			get { return m_dataIndex; }
		}

		/// <summary>
		/// Gets the group name for a caption, otherwise the group text of the item.
		/// </summary>
		public string DisplayText
		{
			get
			{
				if (m_group == null)
				{
					return "";
				}
				return m_dataIndex == -1 ? m_group.GroupName : m_group.GetText(m_dataIndex);
			}
		}

		public Image DisplayImage
		{
			get { return (m_group == null || m_dataIndex == -1) ? null : m_group.GetImage(m_dataIndex); }
		}

		/// <summary>
		/// Gets the user data of the item, or null.
		/// </summary>
		public object UserData
		{
			get
			{
				if (m_group == null || m_group.GroupUserDataCollection == null || m_dataIndex < 0 ||
					m_dataIndex >= m_group.GroupUserDataCollection.Count)
				{
					return null;
				}
				return m_group.GroupUserDataCollection[m_dataIndex];
			}
		}

		/// <summary>
		/// Lets the gallery's DrawCommandObject handlers draw the item; otherwise draws the
		/// caption text, or the item face, image and text.
		/// </summary>
		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible || Hidden)
			{
				return;
			}

			if (m_dataIndex == -1)
			{
				string caption = DisplayText;
				if (caption.Length > 0)
				{
					ControlVisualDef captionDef = new ControlVisualDef(graphics, rect, this);
					VisualManager.GetInstance().OnFillBarBackground(captionDef);
					Rectangle rectCaption = rect;
					rectCaption.Inflate(-GroupNameTextMargin, 0);
					TextRenderer.DrawText(graphics, caption, VisualManager.GetInstance().VisualData.FontBold, rectCaption,
						VisualManager.GetInstance().GetGalleryCaptionTextColor(),
						TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
				return;
			}

			DrawCommandObjectEventArgs e = new DrawCommandObjectEventArgs(this, graphics, rect);
			if (m_gallery != null)
			{
				m_gallery.OnDrawCommandObject(e);
			}
			if (e.Handled)
			{
				return;
			}

			DrawButtonDef def = new DrawButtonDef(graphics, rect, this);
			def.Highlighted = Highlighted && Enabled;
			def.Pressed = Pressed && Enabled;
			def.Checked = Checked;
			def.IsDisabled = !Enabled;
			VisualManager manager = VisualManager.GetInstance();
			if (def.Highlighted || def.Pressed || def.Checked)
			{
				manager.OnFillButtonInterior(def);
				manager.OnDrawButtonBorder(def);
			}

			Image image = DisplayImage;
			string text = DisplayText;
			bool menuMode = m_gallery != null && m_gallery.IsMenuMode;
			Rectangle rectText = rect;
			if (image != null)
			{
				Size size = image.Size;
				Rectangle rectImage;
				if (menuMode && text.Length > 0)
				{
					rectImage = new Rectangle(rect.X + 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
					rectText.X = rectImage.Right + 4;
					rectText.Width = rect.Right - rectText.X;
				}
				else
				{
					rectImage = new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
					text = "";
				}
				if (Enabled)
				{
					graphics.DrawImage(image, rectImage);
				}
				else
				{
					ControlPaint.DrawImageDisabled(graphics, image, rectImage.X, rectImage.Y, Color.Transparent);
				}
			}

			if (text.Length > 0 && (image == null || menuMode))
			{
				Color textColor = manager.GetGalleryCommandObjectTextColor(def);
				TextRenderer.DrawText(graphics, text, manager.VisualData.FontRegular, rectText, textColor,
					(menuMode ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter) | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}
	}
}
