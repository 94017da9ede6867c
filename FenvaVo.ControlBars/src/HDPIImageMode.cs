namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Specifies the mode of HDPI image drawing.
	/// </summary>
	public enum HDPIImageMode
	{
		/// <summary>
		/// Specifies that the HDPI mode set in CBCGPVisualManager is used.
		/// </summary>
		Inherit,
		/// <summary>
		/// Specifies that the normal image is only used.
		/// </summary>
		Normal,
		/// <summary>
		/// Specifies that the HDPI image is only used.
		/// </summary>
		HDPI,
	}
}
