/*
 * Draws and describes one entry in a backstage view's tab strip: a command, or a page once a
 * sub-panel is attached. Attaching a sub-panel turns IsCommand false, and that flag then decides
 * the insets, icon placement, disabled colouring and design-time highlight in OnDraw. Backstage
 * drawing goes through the shared VisualManager instance only while the parent command bar is a
 * BackstageViewControl; otherwise the toolbar button base draws the item.
 */
using System;
using System.Windows.Forms;
using System.Media;
using System.Collections;
using System.Reflection;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Drawing;

using System.ComponentModel;
using System.ComponentModel.Design;

using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;



using System.ComponentModel.Design.Serialization;


namespace FenvaVo.Controls.BackstageView
{
	[System.ComponentModel.Designer(typeof(FenvaVo.Controls.BackstageView.BackstageTabItemDesigner))]
	public class BackstageTabItem : FenvaVo.ControlBars.ToolbarButton
	{
		private bool m_selected;

		public BackstageTabItem()
		{
			// If setting up state throws, the half-built component is disposed before the
			// exception is rethrown.
			try
			{
				m_selected = false;
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}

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

		[return: MarshalAsAttribute(UnmanagedType.U1)]
		public bool ShouldSerializeSubPanel()
		{
			if (SubPanel == null)
			{
				return false;
			}
			return true;

		}

		[Browsable(false)]
		public BackstageViewControl ParentBackstageControl
		{
			get
			{
				return m_parentBackstage;
			}
			set
			{
				// The inherited ParentCommandBar and the typed field get the same control, so
				// OnDraw and key-tip lookups see the backstage as the parent.
				ParentCommandBar = value;
				m_parentBackstage = value;
			}
		}

		[DefaultValue(false)]
		[Browsable(false)]
		public bool IsSelected
		{
			get
			{
				return m_selected;
			}
			set
			{
				if (value != m_selected)
				{
					m_selected = value;	
				}
			}
		}

		private BackstageTabPanel m_subPanel;
		private BackstageViewControl m_parentBackstage;


		[Browsable(false)]
		public override bool IsCommand
		{
			get
			{
				if (m_subPanel != null)
				{
					return false;
				}

				return true;
			}
		}

		[Browsable(false)]
		public virtual bool IsQuickAccessItem
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Public static pixel values shared by every item, so changing one changes drawing for all
		/// items at once.
		/// </summary>
		public static int LeftMargin = 21;
		public static int ImageMargin = 5;
		public static int SeparatorHorzMargin = 15;


		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!(ParentCommandBar is BackstageViewControl))
			{
				base.OnDraw(graphics, rect);
				return;
			}

			if (IsSeparator)
			{
				// Separator bar example: rect (0,0,200,10) inflates to (15,2,170,6), and height 2
				// leaves a 170-pixel line two pixels down.
				Rectangle rectSeparator = rect;
				rectSeparator.Inflate(-SeparatorHorzMargin, -2);
				rectSeparator.Height = 2;

				VisualizationDefBase def = new VisualizationDefBase(graphics, rectSeparator, this);

				VisualManager.GetInstance().OnDrawBackstageSeparator(def, true);
				GC.KeepAlive(this);
				return;
			}

			Rectangle boundsRect = Bounds;
			// One pixel is trimmed top and bottom; commands are also inset five pixels per side,
			// while page tabs keep the full width.
			boundsRect.Inflate(0, -1);

			if (IsCommand)
			{
				boundsRect.Inflate(-5, 0);
			}

			DrawButtonDef def2 = new DrawButtonDef(graphics, boundsRect, this);

			def2.Highlighted = Highlighted;
			def2.Checked = m_selected;

			// In the designer, a command selected on the design surface is drawn highlighted and
			// not checked.
			if (IsCommand && DesignMode &&
				((ISelectionService)GetService(typeof(ISelectionService))).GetComponentSelected(this))
			{
				def2.Highlighted = true;
				def2.Checked = false;
			}
			

			VisualManager.GetInstance().OnDrawBackstageTabItem(def2, IsCommand);

			Color fillColor = def2.ForeColor;

			Rectangle textRect = Bounds;

			Image img = DisplayImage;
			if (IsCommand && img != null && !VisualManager.GetInstance().IsRibbonBackstageHighCommands())
			{
				Point pt = Bounds.Location;
				pt.X += LeftMargin;

				Rectangle bounds = Bounds;
				// Centres the icon vertically: a 40-pixel item with a 16-pixel image gives a Y
				// offset of 20 - 8 = 12, and text starts 21 + 5 + 16 = 42 pixels in.
				pt.Y += ((bounds.Height / 2) - (img.Height / 2));

				graphics.DrawImage(img, pt);
				int textLeft = LeftMargin + ImageMargin + img.Width;

				textRect.X += textLeft;
				textRect.Width -= textLeft;
			}
			else
			{
				int textLeft = LeftMargin;

				textRect.X += textLeft;
				textRect.Width -= textLeft;
			}

			// Disabled pages keep the colour set by the visual manager; only disabled commands get
			// grayed text.
			if (!Enabled && IsCommand)
			{
				fillColor = VisualManager.GetInstance().VisualData.ClrGrayedText;
			}

			Font font = VisualManager.GetInstance().VisualData.FontRegular;
			
			
			TextRenderer.DrawText(graphics, Text, font, textRect, fillColor,
				TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);

			GC.KeepAlive(this);
		}

		public override Rectangle GetKeyTipRect(Size keyTipPanelSize)
		{
			// Without a parent there is no key-tip position, so an empty rectangle is returned.
			if (ParentCommandBar == null)
			{
				return Rectangle.Empty;
			}
			return ParentCommandBar.GetKeyTipRect(this, keyTipPanelSize, false);


		}

		public override void GetSubItems(ArrayList list)
		{
			// Sub-panel buttons are collected only when a panel exists; ParentBackstageControl
			// must then be set, as it is read without a null check.
			if (m_subPanel != null && ParentBackstageControl.CanAddButtonsToCustomizeList)
			{
				Module.GetButtons(m_subPanel, list);
			}

			GC.KeepAlive(this);
		}
	}
}
