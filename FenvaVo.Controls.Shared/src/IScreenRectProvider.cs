using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// Generalization of work with an object which provides data about
	/// object screen bounding rectangle.
	/// </summary>
	public interface IScreenRectProvider
	{
        /// <summary>
        /// Gets the object screen bounding rectangle.
        /// </summary>
        /// <returns>The object screen bounding rectangle.</returns>
        Rectangle GetScreenRect();
	}
}
