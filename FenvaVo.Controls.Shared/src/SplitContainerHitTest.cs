namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// This enumeration describes result of hit test in the SplitContainer control.
	/// </summary>
	public enum SplitContainerHitTest
	{
		/// <summary>
		/// Point is inside cell area.
		/// </summary>
		Cell = 0,

		/// <summary>
		/// Point is inside split container border.
		/// </summary>
		Border = 1,

		/// <summary>
		/// Point is inside split container padding area.
		/// </summary>
		PaddingArea = 2,

		/// <summary>
		/// Point is over the splitter.
		/// </summary>
		Splitter = 3,
	};
}
