namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Tells where an item dragged over a panel (outlook bar pane, toolbox) would be dropped.
	/// </summary>
	public enum DropState
	{
		/// <summary>
		/// Not worked out yet.
		/// </summary>
		None,

		/// <summary>
		/// The item cannot be dropped here.
		/// </summary>
		Nowhere,

		/// <summary>
		/// Before the target item.
		/// </summary>
		Target,

		/// <summary>
		/// After the target item.
		/// </summary>
		TargetAfter,

		/// <summary>
		/// On the dragged item itself.
		/// </summary>
		SourceSelf,

		/// <summary>
		/// Over the upper half of an item.
		/// </summary>
		InsideUpperHALFOfItem,

		/// <summary>
		/// Over the lower half of an item.
		/// </summary>
		InsideBottomHalfOFItem,

		/// <summary>
		/// Outside the group of items.
		/// </summary>
		OutsideTheGroup,
	}
}
