/*
 * A toolbar button that is drawn as a menu system button. Its ID also serves as the image
 * identifier for the glyph, its size is taken from the system menu-button size, and it never takes
 * focus.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls;

namespace FenvaVo.ControlBars
{
	[Serializable]
	public class ToolbarSysMenuButton : ToolbarButton
	{
		public ToolbarSysMenuButton()
		{
		}
		
		/// <summary>
		/// The command becomes the button ID, which OnDraw casts to IMAGES_IDS to pick the glyph;
		/// if setting it throws, the button is disposed before the exception propagates.
		/// </summary>
		public ToolbarSysMenuButton(int command)
		{
			bool bSucceeded = false;
			
			try
			{
				base.ID = command;
				bSucceeded = true;
			}
			finally
			{
				if (!bSucceeded)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// The serialization constructor restores nothing from info.
		/// </summary>
		protected ToolbarSysMenuButton(SerializationInfo info, StreamingContext context)
		{
		}
		
		public override void OnDraw(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect)
		{
			// The parent is never treated as active and the fore color is left empty; SmartMode
			// follows the parent command bar, and is false when the button has none.
			DrawButtonDef drawButtonDef = new DrawButtonDef(graphics, rect, this);
			drawButtonDef.ButtonParent = null;
			drawButtonDef.ForeColor = System.Drawing.Color.Empty;
			drawButtonDef.Highlighted = this.Highlighted;
			drawButtonDef.ImageID = (IMAGES_IDS)this.ID;
			drawButtonDef.IsDisabled = !this.Enabled;
			drawButtonDef.ParentActive = false;
			drawButtonDef.Pressed = this.Pressed;
			if (this.ParentCommandBar != null && this.ParentCommandBar.SmartMode)
			{
				drawButtonDef.SmartMode = true;
			}
			else
			{
				drawButtonDef.SmartMode = false;
			}
			VisualManager.GetInstance().OnDrawMenuSystemButton(drawButtonDef);
			GC.KeepAlive(this);
		}
		
		/// <summary>
		/// Ignores sizeDefault and always returns the system menu-button size.
		/// </summary>
		public override System.Drawing.Size OnCalculateSize(System.Drawing.Size sizeDefault)
		{
			System.Drawing.Size menuButtonSize = SystemInformation.MenuButtonSize;
			GC.KeepAlive(this);
			return menuButtonSize;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool CanGetFocus()
		{
			return false;
		}
	}
}
