using System;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// The window message numbers the command bars (and the designers of the bars built on them)
	/// handle, and the words of an lParam.
	/// </summary>
	public static class Win32
	{
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_ACTIVATE = 0x0006;
		public const int WM_ACTIVATEAPP = 0x001C;
		public const int WM_CANCELMODE = 0x001F;
		public const int WM_MOUSEACTIVATE = 0x0021;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_SETREDRAW = 0x000B;
		public const int WM_USER = 0x0400;

		/// <summary>
		/// Gets the low-order word of a message parameter (the x of a mouse message).
		/// </summary>
		public static short LOWORD(int value)
		{
			return unchecked((short)(value & 0xFFFF));
		}

		/// <summary>
		/// Gets the high-order word of a message parameter (the y of a mouse message).
		/// </summary>
		public static short HIWORD(int value)
		{
			return unchecked((short)((value >> 16) & 0xFFFF));
		}

		/// <summary>
		/// The mouse messages designers pick out of WndProc.
		/// </summary>
		public enum Msgs
		{
			WM_SETREDRAW = 0x000B,
			WM_MOUSEMOVE = 0x0200,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202
		}

		/// <summary>
		/// The mouse button messages, by name.
		/// </summary>
		public enum WparamMsg
		{
			WM_LBUTTONUP = 0x0202,
			WM_LBUTTONDBLCLK = 0x0203,
			WM_RBUTTONUP = 0x0205
		}
	}

	/// <summary>
	/// The flags of the Win32 DrawText function.
	/// </summary>
	[Flags]
	public enum DrawTextFlags
	{
		DT_LEFT = 0x00000000,
		DT_CENTER = 0x00000001,
		DT_RIGHT = 0x00000002,
		DT_VCENTER = 0x00000004,
		DT_SINGLELINE = 0x00000020,
		DT_END_ELLIPSIS = 0x00008000
	}

	/// <summary>
	/// The standard clipboard formats.
	/// </summary>
	public enum ClipboardFormats
	{
		CF_TEXT = 1,
		CF_BITMAP = 2,
		CF_DIB = 8
	}

	/// <summary>
	/// What a check box button needs of its manager: synchronizing the buttons of one command.
	/// </summary>
	public interface ICommBarMgrUI
	{
		void SyncCommandObjects(ISupportCmdUI source);
	}

	/// <summary>
	/// The user shortcuts of one command, as CommandManager.SerializeKeyboardSettings stores
	/// them.
	/// </summary>
	[Serializable]
	public class UserShortcutSerializableData
	{
		public int CommandID;
		public System.Collections.ArrayList shortcuts;
	}
}
