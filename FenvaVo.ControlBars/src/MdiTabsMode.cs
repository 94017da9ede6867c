namespace FenvaVo.ControlBars
{
	 /// <summary>
	 /// Specifies the mode for tabbed documents display.
	 /// </summary>
	 public enum MdiTabsMode
	 {
		/// <summary>
		/// The mode tabs display is normal.
		/// </summary>
		Normal,
		/// <summary>
		/// The mode tabs display is basic with closing button pressing.
		/// </summary>
		Basic
	 }
}
