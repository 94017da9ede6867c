/*
 * A text item with an optional bullet, painted onto the Graphics passed to OnDarw inside its
 * Bounds. Init sets the defaults, and the ShouldSerialize methods compare against those same
 * values, so the designer writes only changed settings. Setters other than Bounds can raise
 * PropertyChanged. OnDarw draws the wrapped text first. It then places the bullet to the left of
 * Bounds: the custom image if one is set, otherwise a filled rectangle or circle.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{
	[ToolboxItem(false), Designer(typeof(BackstageTextItemDesigner)), DesignTimeVisible(false)]
	public class BackstageTextItem : Component, INotifyPropertyChanged
	{
		/// <summary>
		/// Static box reserved left of the text for a bullet, shared by every item. A custom image
		/// is scaled into it, and the default shape is shifted left by its width.
		/// </summary>
		public static Size BulletSize = new Size(16, 16);
		public static Size DefaultBulletSize = new Size(7, 7);
		/// <summary>
		/// Gap between the bullet box and the text's left edge.
		/// </summary>
		public static int nBulletMargin = 2;

		private string m_text;
		private Rectangle m_bounds;
		private Font m_font;
		private Color m_clrText;
		private Color m_clrBullet;
		private bool m_isBullet;
		private Bitmap m_customBulletImage;
		private BulletType m_bulletType;
		private BulletAlign m_bulletAlign;
		private Color m_transparentColor;

		public BackstageTextItem(string text, Rectangle bounds)
		{
			try
			{
				// Init runs first so every field has its default before the arguments overwrite
				// text and bounds. If Init fails, the component is disposed and the exception
				// rethrown.
				Init();

				m_text = text;
				m_bounds = bounds;
			}
			catch
			{
				Dispose(true);

				throw;
			}
		}

		public BackstageTextItem(string text)
		{
			try
			{
				Init();

				m_text = text;
			}
			catch
			{
				Dispose(true);

				throw;
			}
		}

		public BackstageTextItem()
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

		/// <summary>
		/// Synchronized on the event accessors makes subscribing and unsubscribing lock on this
		/// instance.
		/// </summary>
		[method : MethodImpl(MethodImplOptions.Synchronized)]
		public virtual event PropertyChangedEventHandler PropertyChanged;

		public void Init()
		{
			m_text = "";
			m_bounds = Rectangle.Empty;
			// The default font comes from the visual manager. ShouldSerializeTextFont compares
			// against the same source.
			m_font = VisualManager.GetInstance().VisualData.FontRegular;
			m_clrText = Color.Black;
			m_clrBullet = Color.LightGray;
			m_customBulletImage = null;
			m_transparentColor = Color.Fuchsia;
			m_bulletType = BulletType.Rectangle;
			m_bulletAlign = BulletAlign.Center;
			m_isBullet = true;
		}

		[Editor(typeof(BackstageTextItemTextPropertyEditor), typeof(UITypeEditor))]
		public string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				if (m_text != value)
				{
					m_text = value;
					OnPropertyChanged("Text");
				}
			}
		}

		public Font TextFont
		{
			get
			{
				return m_font;
			}
			set
			{
				// Only a font that differs by Equals is stored and announced.
				if (!m_font.Equals(value))
				{
					m_font = value;
					OnPropertyChanged("TextFont");
				}
			}
		}

		public Color TextColor
		{
			get
			{
				return m_clrText;
			}
			set
			{
				m_clrText = value;
				OnPropertyChanged("TextColor");
			}
		}

		public Color BulletColor
		{
			get
			{
				return m_clrBullet;
			}
			set
			{
				m_clrBullet = value;
				OnPropertyChanged("BulletColor");
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle Bounds
		{
			get
			{
				return m_bounds;
			}
			set
			{
				m_bounds = value;
			}
		}

		[DefaultValue(true)]
		public bool IsBullet
		{
			get
			{
				return m_isBullet;
			}
			set
			{
				m_isBullet = value;

				OnPropertyChanged("IsBullet");
			}
		}

		public Bitmap CustomBulletImage
		{
			get
			{
				return m_customBulletImage;
			}
			set
			{
				m_customBulletImage = value;

				OnPropertyChanged("CustomBulletImage");
			}
		}

		[Category("FenvaVo - Images")]
		public virtual Color TransparentColor
		{
			get
			{
				return m_transparentColor;
			}

			set
			{
				// The new color is kept only while a custom bullet image exists; otherwise the set
				// is ignored. MakeTransparent alters the bitmap in place.
				if (value != m_transparentColor)
				{
					if (m_customBulletImage != null)
					{
						m_transparentColor = value;
						MakeTransparentImage(m_customBulletImage);

						OnPropertyChanged("TransparentColor");
					}
				}
			}
		}

		public BulletType BulletImage
		{
			get
			{
				return m_bulletType;
			}
			set
			{
				m_bulletType = value;

				OnPropertyChanged("BulletImage");
			}
		}
		public BulletAlign BulletVertAlign
		{
			get
			{
				return m_bulletAlign;
			}
			set
			{
				m_bulletAlign = value;

				OnPropertyChanged("BulletVertAlign");
			}
		}

		/// <summary>
		/// Raises PropertyChanged with the given name when there are subscribers.
		/// </summary>
		public virtual void OnPropertyChanged(string propName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}

		public virtual void OnDarw(Graphics graphics)
		{
			Rectangle rectBullet = Bounds;

			Color foreColor = TextColor;

			// Black is the Init default, so an item left at it takes the visual manager's color;
			// any other color is used as set.
			if (m_clrText == Color.Black)
			{
				foreColor = VisualManager.GetInstance().GetBackstageTextItemTextColor();
			}

			// Text wraps at word breaks and ends in an ellipsis when it overflows Bounds.
			TextRenderer.DrawText(graphics, Text,
				TextFont,
				Bounds,
				foreColor,
				TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);

			if (IsBullet)
			{
				// For example, with Bounds at X 40, Y 10 and height 30, the box is at X 40-16-2 =
				// 22 and is 16x16. Center moves Y by 15-8 = 7 to 17; Bottom sets Y to 40-16 = 24.
				rectBullet = Bounds;
				rectBullet.X -= BulletSize.Width;
				rectBullet.X -= nBulletMargin;
				rectBullet.Size = BulletSize;

				if (m_bulletAlign == BulletAlign.Center)
				{
					int nDif = Bounds.Height / 2 - BulletSize.Height / 2;
					rectBullet.Y += nDif;
				}
				if (m_bulletAlign == BulletAlign.Bottom)
				{
					rectBullet.Y = Bounds.Bottom - BulletSize.Height;
				}

				if (CustomBulletImage != null)
				{
					graphics.DrawImage(CustomBulletImage, rectBullet);
				}
				else
				{
					// The default shape starts again from Bounds and uses the smaller 7x7 size.
					rectBullet = Bounds;
					rectBullet.X -= BulletSize.Width;
					rectBullet.X -= nBulletMargin; 
					rectBullet.Size = DefaultBulletSize;

					int nDif = (DefaultBulletSize.Width) / 2 - rectBullet.Width / 2;
					rectBullet.X += nDif;

					// With height 30, Center adds 15-3 = 12 to Y. Bottom sets Y to Bounds.Bottom
					// minus 7.
					if (m_bulletAlign == BulletAlign.Center)
					{
						nDif = Bounds.Height / 2 - DefaultBulletSize.Height / 2;
						rectBullet.Y += nDif;
					}
					if (m_bulletAlign == BulletAlign.Bottom)
					{
						rectBullet.Y = Bounds.Bottom - DefaultBulletSize.Height;
					}

					using (SolidBrush brush = new SolidBrush(BulletColor))
					{
						// Only Rectangle and Circle draw a shape; any other value draws nothing.
						switch (BulletImage)
						{
							case BulletType.Rectangle:
								graphics.FillRectangle(brush, rectBullet);
								break;
							case BulletType.Circle:
								graphics.FillEllipse(brush, rectBullet);
								break;
						}
					}
				}
			}
			// Keeps the item reachable until drawing has finished.
			GC.KeepAlive(this);
		}

		public void MakeTransparentImage(Bitmap image)
		{
			// Null images and an empty transparent color are skipped.
			if (image != null && m_transparentColor != Color.Empty)
			{
				image.MakeTransparent(m_transparentColor);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Each ShouldSerialize method here returns false while its property still holds the value
		/// Init sets, so the designer writes only changed values.
		/// </summary>
		public bool ShouldSerializeCustomBulletImage()
		{ 
	  		if(m_customBulletImage == null)
	  		{
				return false;
			}

			return true;
		}
		
		public bool ShouldSerializeBulletImage()
		{ 
	  		if(m_bulletType == BulletType.Rectangle)
	  		{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeTextColor()
		{ 
	  		if(TextColor == Color.Black)
	  		{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeBulletColor()
		{ 
	  		if(BulletColor == Color.LightGray)
	  		{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeBulletVertAlign()
		{ 
	  		if(BulletVertAlign == BulletAlign.Center)
	  		{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeTransparentColor()
		{ 
	  		if(m_transparentColor == Color.Fuchsia)
	  		{
				return false;
			}

			return true;
		}

		public bool ShouldSerializeTextFont()
		{ 
	  		// The comparison uses the visual manager's current regular font, not a stored copy.
	  		if(VisualManager.GetInstance().VisualData.FontRegular.Equals(m_font))
	  		{
				return false;
			}

			return true;
		}
	}
}
