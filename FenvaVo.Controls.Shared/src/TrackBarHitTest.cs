namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// This enumeration describes result of hit test in the TrackBar  control.
	/// </summary>
	public enum TrackBarHitTest
	{
		/// <summary>
		/// Point is nothing hit.
		/// </summary>
		None = 0,

		/// <summary>
		/// Point is left button of track bar.
		/// </summary>
		LeftButton = 1,

		/// <summary>
		/// Point is right button of track bar.
		/// </summary>
		RightButton = 2,

		/// <summary>
		/// Point is tumb button.
		/// </summary>
		Thumb = 3,

		/// <summary>
		/// Point is channel.
		/// </summary>
		Channel = 4,
	};
}
