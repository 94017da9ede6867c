using System;
using System.Drawing;
using System.Windows.Forms;

using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
	/// <summary>
	/// The constructor, and the default drawing of internal image buttons, menu checks, check boxes, track bar colours and
	/// panel scroll buttons, which the derived visual managers override or call as base.
	/// </summary>
	public partial class VisualManager
	{
		/// <summary>
		/// Creates the manager with its own visual data, loaded with the system fonts and colours, and design-time colours.
		/// </summary>
		public VisualManager()
		{
			m_visualData = new GlobalVisualData();
			m_designData = new DesignTimeDef();
			m_visualData.UpdateFonts();
			m_visualData.UpdateSysColors();
		}

		/// <summary>
		/// Draws the internal image of a button centred in its area.
		/// </summary>
		public virtual void OnDrawInternalImageButton(DrawButtonDef vd)
		{
			Rectangle rect = vd.RectArea;
			Size size = InternalImages.GetSize(vd.IgnoreLargeIconsMode);
			Point pt = new Point(rect.Left + (rect.Width - size.Width) / 2, rect.Top + (rect.Height - size.Height) / 2);

			OnDrawInternalImageButtonIcon(vd, vd.ParentActive, pt);
		}

		/// <summary>
		/// Draws the internal image at ptImage: gray when disabled, white on an active parent, else black.
		/// </summary>
		public virtual void OnDrawInternalImageButtonIcon(DrawButtonDef vd, bool parentActive, Point ptImage)
		{
			IMAGE_STATE state = IMAGE_STATE.ImageBlack;

			if (vd.IsDisabled)
			{
				state = IMAGE_STATE.ImageGray;
			}
			else if (parentActive)
			{
				state = IMAGE_STATE.ImageWhite;
			}

			InternalImages.Draw(vd.Graphics, vd.ImageID, ptImage, state, vd.IgnoreLargeIconsMode);
		}

		/// <summary>
		/// Draws the check mark of a menu item at pointCheck.
		/// </summary>
		public virtual void OnDrawMenuCheck(DrawButtonDef vd, Point pointCheck, IMAGES_IDS checkType)
		{
			InternalImages.Draw(vd.Graphics, checkType, pointCheck,
				vd.IsDisabled ? IMAGE_STATE.ImageGray : IMAGE_STATE.ImageBlack, true);
		}

		/// <summary>
		/// Draws a check box in the button area.
		/// </summary>
		public virtual void OnDrawCheckBox(DrawButtonDef vd)
		{
			System.Windows.Forms.ButtonState state = System.Windows.Forms.ButtonState.Normal;

			if (vd.Checked)
			{
				state |= System.Windows.Forms.ButtonState.Checked;
			}
			if (vd.IsDisabled)
			{
				state |= System.Windows.Forms.ButtonState.Inactive;
			}
			else if (vd.Pressed)
			{
				state |= System.Windows.Forms.ButtonState.Pushed;
			}

			ControlPaint.DrawCheckBox(vd.Graphics, vd.RectArea, state);
		}

		/// <summary>
		/// Fills the track bar button colours that the caller left empty.
		/// </summary>
		public virtual void GetTrackBarColors(TrackBarButtonVisualDef vd)
		{
			if (vd.LineColor.IsEmpty)
			{
				vd.LineColor = vd.IsDisabled ? m_visualData.ClrGrayedText : m_visualData.ClrBarText;
			}
			if (vd.FillColor.IsEmpty)
			{
				vd.FillColor = vd.Pressed ? m_visualData.ClrBarShadow :
					(vd.Highlighted ? m_visualData.ClrBarHilite : m_visualData.ClrBarFace);
			}
		}

		/// <summary>
		/// Draws a scroll button of a panel with a left or right arrow.
		/// </summary>
		public virtual void OnDrawPanelScrollButton(DrawButtonDef vd, bool isScrollLeft, bool isHorz)
		{
			OnFillButtonInterior(vd);
			OnDrawButtonBorder(vd);

			vd.ImageID = isScrollLeft ? IMAGES_IDS.IdArrowLeft : IMAGES_IDS.IdArrowRight;
			OnDrawInternalImageButton(vd);
		}
	}
}
