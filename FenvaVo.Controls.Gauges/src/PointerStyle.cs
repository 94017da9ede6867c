namespace FenvaVo.Controls.Gauges
{
	/// <summary>
	/// The shapes Pointer.CreateShape builds: needles run from the centre outward, markers sit
	/// on the scale.
	/// </summary>
	public enum PointerStyle
	{
		NeedleTriangle,
		NeedleRectangle,
		NeedleArrow,
		NeedleArrowBase,
		MarkerTriangle,
		MarkerRectangle,
		MarkerDiamond
	}
}
