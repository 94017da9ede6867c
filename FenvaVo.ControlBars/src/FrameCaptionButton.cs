/*
 * Implements a caption button for a top-level frame, identified by an integer id, which copies its
 * pressed, highlighted, enabled and id state into a FrameCaptionButtonDef.
 */
using System.Windows.Forms;

using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// CommandObject inheritor, implements
	/// the buttons for the top-level frame.
	/// </summary>
	public class FrameCaptionButton : CommandObject
	{
		public FrameCaptionButton (int id)
		{
			bool success = false;

            try
            {
			    ID = id;

				success = true;
            }
            finally
            {
                if (!success)
                {
                    Dispose(true);
                }
            }
		}

		public void FillFrameCaptionButtonDef (FrameCaptionButtonDef vd)
		{		
			vd.Pressed = Pressed;
			vd.Highlighted = Highlighted;
			// Disabled is the inverse of Enabled.
			vd.Disabled = Enabled ? false : true;
			vd.ID = ID;
		}
	}
}
