/*
 * Holds one color page's state as public fields: the control that shows the colors, the chosen
 * color, a color list and the page name.
 */
namespace FenvaVo.Controls.PropertyList
{
	/// <summary>
	/// Summary description for ColorPage.
	/// </summary>
	public class ColorPage
	{
		public System.Windows.Forms.Control ColorSelector;
		public System.Drawing.Color SelectedColor;
		public readonly System.Collections.ArrayList ListColors = new System.Collections.ArrayList();

		public string PageName;

		public ColorPage()
		{
		}
	}
}
