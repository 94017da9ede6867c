using System.Drawing;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Grid
{
	/// <summary>
	/// Internal structure used to draw borders.
	/// </summary>
	class DrawBorderInfo
	{
		///<summary>
		///Graphics surface to draw on.
		///</summary>
		public Graphics Grph;

		/// <summary>
		/// Holds the cell style and state flags passed as one object to the border drawing code.
		/// </summary>
		public GridCellVisualStyle VisualStyle;

		public Rectangle Bounds;

		public bool MarkSelection;

		public bool ShowSelectedState;

		public bool Highlighted;
	}
}
