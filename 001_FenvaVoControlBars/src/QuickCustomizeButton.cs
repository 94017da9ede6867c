using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;

namespace FenvaVo.ControlBars
{
	// QuickCustomizeButton
	[ToolboxItem(false)]
    [Serializable]
	public class QuickCustomizeButton : ToolbarMenuButton, ISerializable 
	{
		//---------------------------
		// QuickCustomizeButton Class
		//---------------------------
        public QuickCustomizeButton()
            : base()
        {
            VisualState = CommandButtonVisualState.Default;
            IgnoreImageArea = true;
        }

		private QuickCustomizeButton (SerializationInfo info, 
			StreamingContext context) : base ()
		{
			// Only the image-area flag is restored on deserialization; no fields are read from the
			// serialization info, which matches GetObjectData writing nothing.
			IgnoreImageArea = true;
		}

		public override bool IgnoreLargeIconsMode 
		{
			get 
			{
				return true;
			}
		}

		public override bool IsQuickCustomizeButton()
		{
			return true;
		}


		/// <summary>
		/// The default size passed in is ignored; size comes only from the caption and the arrow
		/// image.
		/// </summary>
		public override Size OnCalculateSize (Size sizeDefault)
		{
			// Width is the caption plus the arrow image plus six text margins, as DrawMenuItem
			// places them: two before the caption (drawn with its padding), two between it and the
			// arrow and two after the arrow; height is the caption plus the top and bottom margins.
			// With text 40x13, a 10-wide image and a margin of 3, the result is 68x19.
			Size size = GetTextSize();
			
            int cx = InternalImages.GetSize(true).Width;

			size.Height += ToolbarButton.m_textMargin * 2;
			size.Width += cx + ToolbarButton.m_textMargin * 6;
			
			return size;
		}

		public override void OnDraw(Graphics grph, Rectangle rect)
		{
			base.OnDraw (grph, rect);
		}

		public override void GetObjectData (SerializationInfo info, 
			StreamingContext context)
		{
		}
	}
}
