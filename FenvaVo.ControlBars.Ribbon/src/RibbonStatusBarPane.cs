/*
 * A status-bar pane that is drawn and measured as a toolbar button. A separator pane is drawn as a
 * thin divider through VisualManager. Any other pane is filled through VisualManager and then
 * shows an optional image and a single line of text inside horizontal margins. When
 * DisplayAnimation is on, the image comes from the AnimationImages list at CurrentAnimationFrame,
 * not from DisplayImage. OnCalculateSize adds up margins, image slot, spacing and text width.
 * Outside design mode it never reports less than the widest width recorded in m_lastWidth. That
 * width is cleared only when the pane is made invisible or hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.IO;

using FenvaVo;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	public class RibbonStatusBarPane : ToolbarButton
	{

		// fields ----------------------------------------------------------
		private ImageList m_animationImages;
		private int m_animationTimeOut;
		private Timer m_animationTimer;
		private int m_currentAnimationFrame;
		/// <summary>
		/// Largest width OnCalculateSize has returned outside design mode. Zero means nothing has
		/// been recorded since the pane was last hidden or made invisible.
		/// </summary>
		private int m_lastWidth;
    
		private string m_paneValue;
		private bool m_showImage;
		private bool m_showText;
		private bool m_displayAnimation;

		private bool m_isExtendedElement;
		
		// class constants --------------------------------------------------
		public static int DefaultAnimationTimeOut = 100;
		/// <summary>
		/// This margin is applied on both sides: OnDraw shrinks the rectangle by it on the left and
		/// on the right, and OnCalculateSize adds it twice.
		/// </summary>
		public static int DefaultMargin = 8;
		public static int DefaultImageTextSpacing = 3;

		// methods ----------------------------------------------------------
		public RibbonStatusBarPane()
			: base()
		{

			// created is set only after every step has succeeded, so an exception in any step
			// makes the finally block dispose the base object before the exception leaves the
			// constructor.
			bool created = false;
			try
			{
				m_animationTimer = new Timer();
				// DefaultAnimationTimeOut is read only here, so changing the static value affects
				// only panes created afterwards.
				m_animationTimer.Interval = DefaultAnimationTimeOut;
				m_animationTimeOut = DefaultAnimationTimeOut;
				m_animationTimer.Tick += new EventHandler(AnimationTimerTick);
				m_showImage = true;
				m_showText = true;
				m_currentAnimationFrame = 0;
				created = true;
			}
			finally
			{
				if (!created)
				{
					base.Dispose(true);
				}
			}
		}

		private void CleanUp()
		{
    
		}

		public ImageList AnimationImages
		{
			get
			{
				return m_animationImages;
			}
			set
			{
				if (value != m_animationImages)
				{
					// Replacing the image list disables the timer. CurrentAnimationFrame is not
					// reset, so OnDraw falls back to frame 0 if the old index is beyond the new
					// list.
					Timer timer = m_animationTimer;
					if (timer != null)
					{
						timer.Enabled = false; // stop animation
					}
					m_animationImages = value;
					OnPropertyChanged(new PropertyChangedEventArgs("AnimationImages"));
				}
			}
		}

		[DefaultValue(0)]
		public int CurrentAnimationFrame
		{
			get
			{
				return m_currentAnimationFrame;
			}
			set
			{
				// If no image list is set, the assignment is ignored. A value equal to or greater
				// than the frame count throws before any clamping, and a negative value becomes 0.
				// With 4 frames, 4 throws and -2 becomes 0.
				if (value != m_currentAnimationFrame)
				{
					ImageList images = m_animationImages;
					if (images != null)
					{
						if (value >= images.Images.Count)
						{
							throw new InvalidDataException("Index of current animation frame can't be greater than the number of images in animation list!");
						}
						if (value < 0)
						{
							value = 0;
						}
						m_currentAnimationFrame = value;
						OnPropertyChanged(new PropertyChangedEventArgs("CurrentAnimationFrame"));
						Redraw();
					}
				}
			}
		}


		
		public override bool ShowImage
		{
			get
			{
				return m_showImage;
			}
			set
			{
				if (value != m_showImage)
				{
					m_showImage = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ShowImage"));
				}
			}
		}

		public override bool ShowText
		{
			get
			{
				return m_showText;
			}
			set
			{
				if (value != m_showText)
				{
					m_showText = value;
					OnPropertyChanged(new PropertyChangedEventArgs("ShowText"));
				}
			}
		}

		public bool DisplayAnimation
		{
			get
			{
				return m_displayAnimation;
			}
			set
			{
				if (m_displayAnimation != value)
				{
					m_displayAnimation = value;
					OnPropertyChanged(new PropertyChangedEventArgs("DisplayAnimation"));
				}
			}
		}

		public String Value
		{
			get
			{
				return m_paneValue;
			}
			set
			{
				if (value != m_paneValue)
				{
					m_paneValue = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				}
			}
		}

		public override bool Visible
		{
			set
			{
				// Clearing m_lastWidth lets the pane be measured again from scratch when it is
				// shown later, so it can shrink after its text gets shorter.
				if (!value)
				{
					m_lastWidth = 0;
				}
				base.Visible = value;
			}
		}

		public override bool Hidden
		{
			set
			{
				if (value)
				{
					m_lastWidth = 0;
				}
				base.Hidden = value;
			}
		}


		[ Browsable(false)]
		public bool IsExtendedElement
		{
			get
			{
				return m_isExtendedElement;
			}
			set
			{
				m_isExtendedElement = value;
			}
		}

		[ Browsable(false),
		DefaultValue(false)]
		public override bool Wrap
		{
			get
			{
				return false;
			}
		}

		
		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			if (this.Visible && !this.Hidden)
			{
				// A separator pane draws only the divider and ignores image and text.
				if (IsSeparator)
				{
					ControlVisualDef vs = new ControlVisualDef(grph, rect, this);
					vs.IsHorizontal = true;
					VisualManager.GetInstance().OnDrawRibbonStatusBarSeparator(vs);
					GC.KeepAlive(this);
					return;
				}
				DrawButtonDef vsdef = new DrawButtonDef(grph, rect, this);
				this.OnFillDrawButtonDef(vsdef);
				vsdef.Highlighted = this.Highlighted;
				vsdef.Pressed = this.Pressed;
				vsdef.Checked = this.Checked;
				// In the designer, the pane is always drawn unpressed and unchecked.
				if (this.DesignMode)
				{
					vsdef.Pressed = false;
					vsdef.Checked = false;
				}
        
				Color drawColorText = VisualManager.GetInstance().OnFillRibbonStatusBarPane(vsdef, IsExtendedElement);

				Image imageToDraw = DisplayImage;
				// While animating, the pane draws the current frame of the list; OnCalculateSize
				// measures the standard image slot, so the drawn and measured widths agree.
				if (DisplayAnimation)
				{
					ImageList images = m_animationImages;
					if (images != null)
					{
						if (images.Images.Count > 0)
						{
							// A stored frame beyond the current list falls back to the first
							// image, so drawing never indexes past the end.
							int frame = m_currentAnimationFrame < images.Images.Count ? m_currentAnimationFrame : 0;
							imageToDraw = images.Images[frame];
						}
					}
				}

				Rectangle rectTemp = rect;
				rectTemp.Inflate(-DefaultMargin, 0);
				if (imageToDraw != null && ShowImage)
				{
					CommandObjectParams commandObjectParams = new CommandObjectParams(
						Size.Empty,
						true,
						true,
						false,
						VisualManager.GetInstance().VisualData.GetTextHeight());
					Size imageSize = GlobalVisualSettings.GetImageSize(commandObjectParams);
					Rectangle rectImage = rectTemp;
					// The image is fitted into the standard slot and centred in it. With a 16x16
					// slot, a 12x12 image and a 22-px-high area, it is drawn at dx 2 and dy 5. The
					// text then starts 16 + 3 px to the right of the slot's left edge.
					rectImage.Width = Math.Min(imageSize.Width, imageToDraw.Width);
					if (imageToDraw.Height < imageSize.Height)
					{
						rectImage.Height = imageToDraw.Height;
					}
					else
					{
						rectImage.Height = imageSize.Height;
					}
					int deltaY = (rectTemp.Height - rectImage.Height) / 2;
					rectImage.Y = rectTemp.Y + deltaY;
					int dx = (imageSize.Width - rectImage.Width) / 2;
					rectImage.X = rectTemp.X + dx;
					grph.DrawImage(imageToDraw, rectImage);
					int offsetX = rectTemp.X + imageSize.Width;
					rectTemp.X = DefaultImageTextSpacing + offsetX;
				}
				if (Text != "" && ShowText)
				{
					TextRenderer.DrawText(
						grph,
						Text,
						VisualManager.GetInstance().VisualData.FontRegular,
						rectTemp,
						drawColorText,
						TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.HidePrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter
						);
				}
				if (this.DesignMode)
				{
					// The gray design-time frame is drawn one pixel inside Bounds, not inside the
					// rect argument.
					Rectangle rectBounds = this.Bounds;
					rectBounds.Width -= 2;
					rectBounds.Height -= 2;
					rectBounds.X += 1;
					rectBounds.Y += 1;
					using (Pen pn = new Pen(Color.Gray))
					{
						grph.DrawRectangle(pn, rectBounds);
					}
					rectTemp = this.Bounds;
					OnDrawDesign(grph, rectTemp);
				}
			}
		}
		
		public override Size OnCalculateSize(Size sizeDefault)
		{
			int requiredWidth = 0;
			if (IsSeparator)
			{
				// Separators always measure 2 px wide, whatever the height.
				sizeDefault.Width = 2;
				GC.KeepAlive(this);
				return sizeDefault; // separator
			}

			Image imageToDraw = DisplayImage;
			if (DisplayAnimation)
			{
				ImageList images = m_animationImages;
				if (images != null)
				{
					if (images.Images.Count > 0)
					{
						imageToDraw = m_animationImages.Images[0];
					}
				}
			}
			if (imageToDraw != null && ShowImage)
			{
				CommandObjectParams commandObjectParams = new CommandObjectParams(
					Size.Empty,
					true,
					true,
					false,
					VisualManager.GetInstance().VisualData.GetTextHeight());
				Size imageSize = GlobalVisualSettings.GetImageSize(commandObjectParams);
				requiredWidth = imageSize.Width;
			}

			Size textSize = GetTextSize();
			int widthText = textSize.Width;
			if (ShowText)
			{
				requiredWidth = widthText + requiredWidth;
			}
			if (ShowImage && imageToDraw != null && ShowText && widthText != 0)
			{
				requiredWidth = DefaultImageTextSpacing + requiredWidth;
			}
			// Example: a 16-px image slot, 40-px text and both shown gives 16 + 40 + 3 + 2 × 8 =
			// 75. With empty text, no spacing is added: 16 + 16 = 32.
			requiredWidth = DefaultMargin * 2 + requiredWidth;
			// Outside design mode the width only grows. If the text later needs just 50, the pane
			// still reports 75 until Visible is set to false or Hidden to true. This check uses
			// GlobalSettings.DesignMode, not this.DesignMode.
			if (!GlobalSettings.DesignMode)
			{
				int lastWidth = m_lastWidth;
				if (requiredWidth > lastWidth)
				{
					m_lastWidth = requiredWidth;
				}
				else
				{
					requiredWidth = lastWidth;
				}
			}
			sizeDefault.Width = requiredWidth;
			GC.KeepAlive(this);
			return sizeDefault;
		}

		public void StartAnimation([ MarshalAs(UnmanagedType.U1)] bool resume)
		{
		}

		public void StopAnimation()
		{
		}

		private void AnimationTimerTick(Object sender, EventArgs e)
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([ MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// The finally block makes sure the base disposal runs even if CleanUp throws.
			if (A_0)
			{
				try
				{
					CleanUp();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}

	} // class RibbonStatusBarPane
} // namespace FenvaVo.ControlBars.Ribbon
