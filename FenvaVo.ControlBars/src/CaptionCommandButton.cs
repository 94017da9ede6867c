using System;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A button in the caption of a floating command bar (the close button). The bar finds it
	/// under the mouse through its ToolbarMenuButton stand-in and raises ButtonClick when it is
	/// clicked.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class CaptionCommandButton : CommandButton
	{
		private readonly CaptionProxyButton m_proxy;
		private CommandBar m_parent;

		public event EventHandler ButtonClick;

		public CaptionCommandButton(IMAGES_IDS imageID, int id)
		{
			InternalImageID = imageID;
			ID = id;
			m_proxy = new CaptionProxyButton(this);
		}

		/// <summary>
		/// Gets or sets the bar whose caption holds the button.
		/// </summary>
		public CommandBar Parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		/// <summary>
		/// Gets the stand-in the bar treats as the button under the mouse.
		/// </summary>
		public ToolbarButton ToolbarMenuButton
		{
			get
			{
				m_proxy.Bounds = Bounds;
				return m_proxy;
			}
		}

		/// <summary>
		/// Gets the size of the button: the caption glyph plus a margin.
		/// </summary>
		public Size DefaultSize
		{
			get
			{
				Size image = InternalImages.GetSize(true);
				return new Size(image.Width + 6, image.Height + 6);
			}
		}

		public Size Size
		{
			get
			{
				Rectangle bounds = Bounds;
				return bounds.Size.IsEmpty ? DefaultSize : bounds.Size;
			}
		}

		/// <summary>
		/// Raises ButtonClick.
		/// </summary>
		public void PerformClick()
		{
			if (Enabled)
			{
				EventHandler handler = ButtonClick;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		public override void OnDraw(Graphics graphics, Rectangle rectDest)
		{
			if (!Visible)
			{
				return;
			}
			DrawButtonDef def = new DrawButtonDef(graphics, rectDest, this);
			def.Highlighted = m_proxy.Highlighted && Enabled;
			def.Pressed = m_proxy.Pressed && Enabled;
			def.IsDisabled = !Enabled;
			def.ImageID = InternalImageID;
			VisualManager.GetInstance().OnDrawCaptionButton(def);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_proxy.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The stand-in of a caption button among a bar's buttons; highlighting it repaints the
	/// caption button.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
	public class CaptionProxyButton : ToolbarMenuButton
	{
		private readonly CaptionCommandButton m_captionButton;

		public CaptionProxyButton()
		{
			HashedCommand = false;
		}

		public CaptionProxyButton(CaptionCommandButton captionButton) : this()
		{
			m_captionButton = captionButton;
		}

		public CaptionCommandButton CaptionButton
		{
			get { return m_captionButton; }
		}

		public override bool Highlighted
		{
			get { return base.Highlighted; }
			set
			{
				base.Highlighted = value;
				RepaintCaption();
			}
		}

		public override bool Pressed
		{
			get { return base.Pressed; }
			set
			{
				base.Pressed = value;
				RepaintCaption();
			}
		}

		public override bool Enabled
		{
			get { return m_captionButton == null || m_captionButton.Enabled; }
			set { }
		}

		private void RepaintCaption()
		{
			if (m_captionButton != null && m_captionButton.Parent != null && !m_captionButton.Parent.IsDisposed)
			{
				m_captionButton.Parent.Invalidate(m_captionButton.Bounds);
			}
		}
	}
}
