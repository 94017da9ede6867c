using System.Windows.Forms;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars
{
	public partial class ImageEditor
	{
		/// <summary>
		/// Creates the editing area, the tools panel, the palette and the tool image list, then
		/// the dialog's controls; OnLoad fills and places them.
		/// </summary>
		public ImageEditor()
		{
			m_imageEditorArea = new ImageEditorArea(this);
			m_ToolsToolBar = new ToolsPanel();
			m_colorBar = new ColorPanel();
			m_ImageEditorToolsImages = new ImageList();
			InitializeComponent();
		}

		/// <summary>
		/// Creates the dialog with a copy of the image to edit.
		/// </summary>
		public ImageEditor(System.Drawing.Image image) : this()
		{
			if (image != null)
			{
				using (System.Drawing.Bitmap copy = new System.Drawing.Bitmap(image))
				{
					EditedImage = copy;
				}
			}
		}
	}
}
