using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The tab of a ribbon category: clicking it makes its category the active one; while the
	/// ribbon is minimized the category opens in a popup (RibbonPopupBar) under the tabs.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class TabCommandObject : ToolbarMenuButton
	{
		/// <summary>Space between the tab text and the tab edges.</summary>
		public static int TextMargin = 9;

		private readonly CategoryPanel m_relatedCategory;
		private string m_tabText = "";
		private string m_keyTip = "";
		private bool m_active;
		private bool m_activeKeyTipMode;
		private Size m_cachedTextSize = Size.Empty;

		public TabCommandObject()
		{
		}

		public TabCommandObject(CategoryPanel category)
		{
			m_relatedCategory = category;
			m_tabText = category.Text ?? "";
		}

		/// <summary>Gets the category the tab shows.</summary>
		public CategoryPanel GetRelatedCategory()
		{
			return m_relatedCategory;
		}

		public override string Text
		{
			get { return m_tabText; }
			set
			{
				m_tabText = value ?? "";
				ResetCachedText();
				Redraw();
			}
		}

		public override string KeyTip
		{
			get { return m_keyTip; }
			set
			{
				if (value != null)
				{
					m_keyTip = value.ToUpper();
				}
			}
		}

		/// <summary>Whether the tab's category is the active one.</summary>
		[Browsable(false)]
		public bool Active
		{
			get { return m_active; }
			set
			{
				if (m_active != value)
				{
					m_active = value;
					Redraw();
				}
			}
		}

		/// <summary>Whether the tab is drawn as the start of key tip navigation.</summary>
		[Browsable(false)]
		public bool ActiveKeyTipMode
		{
			get { return m_activeKeyTipMode; }
			set
			{
				m_activeKeyTipMode = value;
				Redraw();
			}
		}

		public override bool CanAddToCustomizeList
		{
			get { return false; }
		}

		/// <summary>The tab opens a popup only while the ribbon is minimized.</summary>
		public override bool Popup
		{
			get
			{
				RibbonControl ribbon = ParentCommandBar as RibbonControl;
				return ribbon != null && ribbon.Minimized && !GlobalSettings.DesignMode;
			}
		}

		protected override bool IsDrawArrow()
		{
			return false;
		}

		/// <summary>Creates the popup that shows the tab's category while the ribbon is minimized.</summary>
		public override PopupMenuBar CreatePopupMenu()
		{
			RibbonControl ribbon = ParentCommandBar as RibbonControl;
			RibbonPopupBar popup = new RibbonPopupBar(ParentCommandBar, this);
			m_popupMenuBar = popup;
			if (ribbon != null && m_relatedCategory != null)
			{
				ribbon.ShowCategoryInPopup(m_relatedCategory, popup);
			}
			return popup;
		}

		protected override Point CalcPopupMenuLocation(Rectangle rectRelativeBounds)
		{
			// The popup stands under the tab row, from the left edge of the ribbon.
			RibbonControl ribbon = ParentCommandBar as RibbonControl;
			if (ribbon == null)
			{
				return base.CalcPopupMenuLocation(rectRelativeBounds);
			}
			return ribbon.PointToScreen(new Point(0, Bounds.Bottom));
		}

		/// <summary>Forgets the measured text (the font changed).</summary>
		public void ResetCachedText()
		{
			m_cachedTextSize = Size.Empty;
			ResetTextSize();
		}

		private Size TabTextSize
		{
			get
			{
				if (m_cachedTextSize.IsEmpty && m_tabText.Length > 0)
				{
					m_cachedTextSize = TextRenderer.MeasureText(m_tabText, VisualManager.GetInstance().VisualData.FontRegular);
				}
				return m_cachedTextSize;
			}
		}

		public override Size OnCalculateSize(Size sizeDefault)
		{
			int height = GlobalVisualSettings.GetRibbonTabHeight(VisualManager.GetInstance().VisualData.GetTextHeight());
			return new Size(TabTextSize.Width + 2 * GlobalVisualSettings.ScaleX(TextMargin), height);
		}

		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			RibbonControl ribbon = ParentCommandBar as RibbonControl;
			DrawRibbonCategoryTabDef def = new DrawRibbonCategoryTabDef(grph, rect, this);
			def.Active = m_active;
			def.Highlighted = Highlighted || m_activeKeyTipMode && m_active;
			def.Pressed = Pressed;
			def.RibbonHideElements = ribbon != null && ribbon.Minimized;
			def.IsDroppedDown = ribbon != null && ribbon.Minimized && m_active && ribbon.IsMinimizedPopupOpened;
			if (m_relatedCategory != null && m_relatedCategory.ContextCategoryGroup != null)
			{
				def.CategoryColor = m_relatedCategory.ContextCategoryGroup.Color;
			}
			int width = TabTextSize.Width + 2 * GlobalVisualSettings.ScaleX(TextMargin);
			if (width > rect.Width && width > 0)
			{
				def.TruncateRatio = 100 * (width - rect.Width) / width;
			}
			Color textColor = VisualManager.GetInstance().OnDrawRibbonCategoryTab(def);
			string text = m_tabText;
			if (VisualManager.GetInstance().IsTopLevelMenuItemUpperCase())
			{
				text = text.ToUpper();
			}
			TextRenderer.DrawText(grph, text, VisualManager.GetInstance().VisualData.FontRegular, rect, textColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine |
				TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping);
		}

		public override bool OnMouseDown(MouseEventArgs e)
		{
			RibbonControl ribbon = ParentCommandBar as RibbonControl;
			if (ribbon != null && e.Button == MouseButtons.Left && m_relatedCategory != null)
			{
				ribbon.OnTabClick(this);
			}
			return true;
		}

		public override Rectangle GetKeyTipRect(Size keyTipPanelSize)
		{
			if (ParentCommandBar == null)
			{
				return Rectangle.Empty;
			}
			Rectangle bounds = Bounds;
			Rectangle rect = new Rectangle(bounds.Left + (bounds.Width - keyTipPanelSize.Width) / 2,
				bounds.Bottom - keyTipPanelSize.Height / 2, keyTipPanelSize.Width, keyTipPanelSize.Height);
			return ParentCommandBar.RectangleToScreen(rect);
		}
	}
}
