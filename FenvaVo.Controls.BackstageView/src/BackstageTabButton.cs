using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared.Serialization;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.Controls;

namespace FenvaVo.Controls.BackstageView
{
	///<summary>
	///Represent a clickable element from the left list of BackstageTabPanel.
	///</summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class BackstageTabButton : CommandButton
	{
		#region constructors

		///<summary>
		///Default ctor.
		///</summary>
		public BackstageTabButton() :base()
		{
		}

		#endregion

		#region attributes

		private BackstageTabPanel m_subPanel;
		private System.Windows.Forms.Control m_parent;
		private System.Drawing.Image m_image;

		/// <summary>
		/// Left text Margin.
		/// </summary>
		public static int LeftMargin		= 21;

		/// <summary>
		/// Image Margin.
		/// </summary>
		public static int ImageMargin		= 5;

		#endregion

		#region properties

		///<summary>
		///Gets or sets the image of the BackstageTab Button.
		///</summary>
		public System.Drawing.Image TabImage
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}

		///<summary>
		///Gets the tab associated with the button.
		///</summary>
		[Browsable(false)]
		public BackstageTabPanel SubPanel
		{
			get
			{
				return m_subPanel;
			}
			set
			{
				m_subPanel = value;
			}
		}

		///<summary>
		///Gets or sets the parent control of the button.
		///</summary>
		[Browsable(false)]
		public System.Windows.Forms.Control Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}

		/// <summary>
		/// Returns true if the command should be displayed with text.
		/// </summary>
		[Browsable(false)]
		public override bool ShowText
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns true if the command is a separator.
		/// </summary>
		[Browsable(false)]
		public override bool IsSeparator
		{
			get
			{
				return base.IsSeparator;
			}
		}

		/// <summary>
		/// Returns true if the command is checked.
		/// </summary>
		[Browsable(false)]
		public override bool Checked
		{
			get
			{
				return base.Checked;
			}
		}

		/// <summary>
		/// Returns true if the command is pressed.
		/// </summary>
		[Browsable(false)]
		public override bool Pressed
		{
			get
			{
				return base.Pressed;
			}
		}

		#endregion

		#region operations

		/// <summary>
		/// This method is called when representation of command is changed and must be redrawn.
		/// </summary>
		public override void OnDraw(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
		{
			Rectangle rc = Bounds;
			// The whole button bounds are used; the rect argument passed in is ignored.
			DrawButtonDef drawDef = new DrawButtonDef(graphics,rc,this);
			drawDef.Highlighted = this.Highlighted;
			drawDef.Checked = Checked;
			drawDef.Pressed = Pressed;

			// A pressed button is drawn pressed only, never also highlighted.
			if(Pressed)
				drawDef.Highlighted = false;
			
			//separator
			if(IsSeparator)
			{
				Rectangle rect2 = Bounds;
			
				//draw dashed line
				Pen bCloseLinePen = new System.Drawing.Pen(System.Drawing.Color.LightGray);
				bCloseLinePen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
				bCloseLinePen.DashOffset = 20;
				bCloseLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

				Point topright = new Point(rect2.Right, rect2.Bottom-3);
				Point topLeft = new Point(rect2.X, rect2.Bottom-3);
				graphics.DrawLine(bCloseLinePen, topLeft, topright);

				//draw the text
				Rectangle rectText = Bounds;

				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				Color clr = VisualManager.GetInstance().GetBackstageTabButtonTextColor();
				TextRenderer.DrawText(graphics, Text, VisualManager.GetInstance().VisualData.FontBold, rectText, clr, TextFormatFlags.EndEllipsis |TextFormatFlags.SingleLine| TextFormatFlags.VerticalCenter);

				//designer mode
				if(GlobalSettings.DesignMode == true)
				{
					System.ComponentModel.Design.ISelectionService selectionService = GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
					if(selectionService !=null && selectionService.GetComponentSelected(this) == true)
					{
						Rectangle rcItem = Bounds;
						VisualizationDefBase def = new VisualizationDefBase(graphics,rcItem,this);
						VisualManager.GetInstance().OnDrawDesignSelection(def);
					}
				}

				GC.KeepAlive(this);
				return;
			}

			VisualManager.GetInstance().OnFillBackstagePageButton(drawDef);

			Rectangle rText = this.Bounds;
			int nLeftText = BackstageTabButton.LeftMargin;

			if(TabImage != null)
			{
				//draw image
				Rectangle rImage = new Rectangle(this.Bounds.Location.X + LeftMargin, this.Bounds.Location.Y, this.Bounds.Height, this.Bounds.Height);
				
				Rectangle rImageArea = rImage;
				rImageArea.Inflate(-5, -5);

				// An image that fits the usable area is drawn at its own size, centred vertically.
				// Example: button height 45 gives a 35 by 35 area, so a 32 by 32 image is drawn as
				// is and text starts at 32 + 5 + 21 = 58.
				if(rImageArea.Size.Width >= TabImage.Size.Width && rImageArea.Size.Height >= TabImage.Size.Height)
				{
					Point ptImage = new Point(this.Bounds.Location.X + LeftMargin, this.Bounds.Location.Y + this.Bounds.Height/2 - TabImage.Height/2);

					Bitmap bf = TabImage as Bitmap;
					// Magenta pixels are made transparent in the image itself, so the change stays
					// on the shared bitmap.
					bf.MakeTransparent(System.Drawing.Color.Magenta);
					graphics.DrawImage(bf, ptImage);

					nLeftText = TabImage.Width + BackstageTabButton.ImageMargin + nLeftText;
				}
				else
				{
					Bitmap bf = TabImage as Bitmap;
					bf.MakeTransparent(System.Drawing.Color.Magenta);
					graphics.DrawImage(bf,rImageArea);

					nLeftText = rImageArea.Width + ImageMargin + nLeftText + 10;
				}
			}


			//draw text
			rText.X = rText.X + nLeftText;
			// The text rectangle shrinks by the same offset so its right edge stays at the
			// button's right edge.
			rText.Width = rText.Width - nLeftText;
			Color clrText = VisualManager.GetInstance().GetBackstagePageButtonTextColor(drawDef, false);
			
			TextRenderer.DrawText(graphics, Text, VisualManager.GetInstance().VisualData.FontRegular, rText, clrText, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

			GC.KeepAlive(this);
		}

		///<summary>
		///Indicates whether the TabImage property should be persisted at design-time as a Base64 string inside the InitializeComponent method.
		///</summary>
		public bool ShouldSerializeTabImage()
		{
			if (TabImage == null)
				return false;

			return true;
		}

		///<summary>
		///Indicates whether the SubPanel property value should be persisted at design-time as a Base64 string inside the InitializeComponent method.
		///</summary>
		public bool ShouldSerializeSubPanel()
		{
			if (SubPanel == null)
				return false;

			return true;
		}

		#endregion
	}
}
