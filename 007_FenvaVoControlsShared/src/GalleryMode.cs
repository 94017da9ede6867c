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
	}
}
