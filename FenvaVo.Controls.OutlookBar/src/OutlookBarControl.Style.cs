using FenvaVo.Visualization;

namespace FenvaVo.Controls.OutlookBar
{
	public partial class OutlookBarControl
	{
		/// <summary>
		/// Tells whether the bar's visual style draws the Office 2003 look (caption, splitter and
		/// toolbar row): the Office 2003 visual manager and those built on it do, the classic and
		/// Office XP ones do not.
		/// </summary>
		public bool IsOffice2003CompatibleStyle()
		{
			return VisualManager.CreateTemporary(VisualStyle) is VisualManager2003;
		}
	}
}
