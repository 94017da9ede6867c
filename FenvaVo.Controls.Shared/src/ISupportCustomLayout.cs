using System.Drawing;

namespace FenvaVo.Shared
{
	/// <summary>
	/// The kinds of controls that arrange themselves along the edges of a form.
	/// </summary>
	public enum LayoutType
	{
		Undefined,
		Other,
		AutoHidePanel,
		DEC_TYPE_DOCKBAR,
	}

	/// <summary>
	/// A control that takes part in the layout of the docked controls of a form (dock bars,
	/// auto hide panels, the outlook bar).
	/// </summary>
	public interface ISupportCustomLayout
	{
		/// <summary>
		/// Gets the kind of the control, which decides its place in the layout.
		/// </summary>
		LayoutType GetLayoutType();

		/// <summary>
		/// Gets the edge of the form the control is attached to.
		/// </summary>
		DockEdge GetDockEdge();

		/// <summary>
		/// Gets whether the control is left out of the layout.
		/// </summary>
		bool ExplicitExclude();

		/// <summary>
		/// Gets the bounds the control wants, or an empty rectangle to keep the laid out ones.
		/// </summary>
		Rectangle AdjustBounds();
	}
}
