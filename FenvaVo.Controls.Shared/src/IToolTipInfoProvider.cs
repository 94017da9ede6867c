using System;
using System.Drawing;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Generalization of work with an object which provides data about
	/// the tooltip object.
	/// </summary>
    public interface IToolTipInfoProvider
    {
        /// <summary>
        /// Provides data about tooltip's object.
        /// </summary>
        /// <param name="mousePos">The mouse position.</param>
        /// <param name="data">The tooltip data to fill.</param>
        /// <returns>Result</returns>
        bool GetToolTipData( Point mousePos, ToolTipData data );

		/// <summary>
        /// Reposition the tooltip.
		/// </summary>
		/// <param name="handle">The tooltip handle.</param>
		/// <param name="tooltipSize">The tooltip size.</param>
        void RepositionTooltip( IntPtr handle, Size tooltipSize );
    }
}
