using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;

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
        }

		private QuickCustomizeButton (SerializationInfo info, 
			StreamingContext context) : base ()
		{
			// No fields are read from the serialization info, which matches GetObjectData writing
			// nothing.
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
			// Width is the image column, the caption and the arrow image plus five text margins, as
			// DrawMenuItem places them: one between the column and the caption, two between the
			// caption and the arrow and two after the arrow; height is the caption plus the top and
			// bottom margins. With text 40x13, a 26-wide column, a 10-wide image and a margin of 3,
			// the result is 91x19.
			Size size = GetTextSize();
			
            int cx = InternalImages.GetSize(true).Width;
			int column = GlobalVisualSettings.GetImageSize(Size.Empty, true, false).Width + 2 * m_smallImageMargin + VisualManager.GetInstance().GetMenuImageMargin();

			size.Height += ToolbarButton.m_textMargin * 2;
			size.Width += column + cx + ToolbarButton.m_textMargin * 5;
			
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
