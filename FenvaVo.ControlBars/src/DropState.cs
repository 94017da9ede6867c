namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Indicates how a drop at current point will be processed.
	/// </summary>
	public enum DropState
	{
		/// <summary>
		/// The drop state is none.
		/// </summary>
		Default,
		/// <summary>
		/// The drop  at the start of position.
		/// </summary>
		DropAtStart,
		/// <summary>
		/// The drop  on same button.
		/// </summary>
		DropOnSameButton,
		/// <summary>
		/// The dropping effect occurs after target object
		/// </summary>
		DropAfterTarget
	}
}
