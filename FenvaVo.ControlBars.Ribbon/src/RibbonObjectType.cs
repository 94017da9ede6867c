namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The part of a ribbon that RibbonControl.RibbonObjectFromPoint (and
	/// CategoryPanel.RibbonObjectFromPoint) found under a point.
	/// </summary>
	public enum RibbonObjectType
	{
		None,
		Caption,
		MainButton,
		Tab,
		ContextCategoryGroup,
		QuickAccessToolbar,
		CategoryPanel,
		CategoryItem,
		TabScrollLeft,
		TabScrollRight
	}
}
