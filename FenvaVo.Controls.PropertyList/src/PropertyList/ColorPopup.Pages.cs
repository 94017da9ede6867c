using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared.Localization;

namespace FenvaVo.Controls.PropertyList
{
	public partial class ColorPopup
	{
		/// <summary>
		/// Builds the three tabs (custom colours, web colours, system colours) and hooks their
		/// selectors; OnCreateControl places them once the popup is shown.
		/// </summary>
		public ColorPopup(PropertyListColorItem parentItem) : base(parentItem)
		{
			m_colorPanel = new ColorPanel();
			m_webColors = new ColorSet(false);
			m_sysColors = new ColorSet(true);

			m_custPage = new TabPage(LocalizeManager.GetResourceString("ID_PROPLIST_COLORPOPUP_CUST", CultureInfo.CurrentUICulture));
			m_webPage = new TabPage(LocalizeManager.GetResourceString("ID_PROPLIST_COLORPOPUP_WEB", CultureInfo.CurrentUICulture));
			m_sysPage = new TabPage(LocalizeManager.GetResourceString("ID_PROPLIST_COLORPOPUP_SYS", CultureInfo.CurrentUICulture));

			m_tabControl = new TabControl();
			// The tab order here is custom, web, system.
			m_tabControl.TabPages.AddRange(new TabPage[] { m_custPage, m_webPage, m_sysPage });

			// Pages are added in the same order as the tabs, so an index into m_colorSelectors
			// matches the tab's index.
			m_colorSelectors = new ArrayList();
			AddColorPage(m_custPage, m_colorPanel);
			AddColorPage(m_webPage, m_webColors);
			AddColorPage(m_sysPage, m_sysColors);

			m_tabControl.SelectedIndexChanged += new EventHandler(OnTabSelectedIndexChanged);
			// Only the two lists pick a colour by mouse up or keys. The custom panel reports
			// through ExecuteCommand instead.
			m_sysColors.MouseUp += new MouseEventHandler(OnListMouseUp);
			m_webColors.MouseUp += new MouseEventHandler(OnListMouseUp);
			m_sysColors.KeyDown += new KeyEventHandler(OnListKeyPress);
			m_webColors.KeyDown += new KeyEventHandler(OnListKeyPress);
			m_colorPanel.ExecuteCommand += new ExecuteCommandEventHandler(OnCustomColorExecuteCommand);
			m_colorPanel.BeforeShowColorDialog += new System.ComponentModel.CancelEventHandler(OnBeforeShowColorDialog);

			// The popup opens at the bounds its item gives it, under the item's row.
			StartPosition = FormStartPosition.Manual;
			// The size is 212x230 at normal scale and grows with the display scale.
			m_preferredSize = FenvaVo.Shared.GlobalVisualSettings.Scale(new Size(212, 230));
		}

		private void AddColorPage(TabPage page, Control selector)
		{
			ColorPage colorPage = new ColorPage();
			colorPage.ColorSelector = selector;
			// The page takes the localized text of its tab, so the tabs must be created first.
			colorPage.PageName = page.Text;
			m_colorSelectors.Add(colorPage);
		}
	}
}
