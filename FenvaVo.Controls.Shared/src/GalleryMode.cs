namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Specifies the mode of gallery in the ScrollList an RTG.
	/// </summary>
	public enum GalleryMode
	{
		/// <summary>
		/// Compact gallery - down and up arrows on the right gallery buttons.
		/// </summary>
		Compact,

		/// <summary>
		/// Full gallery - down and up arrows and «expanding» button on the right gallery buttons.
		/// </summary>
		Full,

		/// <summary>
		/// No gallery frame - items in a strip with scroll buttons stacked on the right.
		/// </summary>
		None,

		/// <summary>
		/// Standard gallery in a popup.
		/// </summary>
		Standard,

		/// <summary>
		/// Items run in one column.
		/// </summary>
		Vertical,

		/// <summary>
		/// Items run in one row.
		/// </summary>
		Horizontal,
	}
}
