namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// The window styles and messages of user32 that the popups use.
	/// </summary>
	public class User32Api
	{
		public enum WindowStyle : uint
		{
			WS_POPUP = 0x80000000,
			WS_CHILD = 0x40000000,
			WS_CAPTION = 0x00C00000,
			WS_BORDER = 0x00800000,
			WS_THICKFRAME = 0x00040000,
		}

		public enum WindowMessage
		{
			WM_ACTIVATE = 0x0006,
			WM_ACTIVATEAPP = 0x001C,
			WM_CANCELMODE = 0x001F,
			WM_NCLBUTTONDOWN = 0x00A1,
			WM_NCLBUTTONUP = 0x00A2,
			WM_MOUSEMOVE = 0x0200,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202,
			WM_LBUTTONDBLCLK = 0x0203,
			WM_RBUTTONDOWN = 0x0204,
			WM_RBUTTONUP = 0x0205,
		}
	}
}
