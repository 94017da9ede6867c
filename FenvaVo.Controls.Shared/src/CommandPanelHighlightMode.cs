using System;
using System.Runtime.Serialization.Formatters.Soap;
using System.CodeDom.Compiler;
using FenvaVo.Controls.Shared.Design;
using System.Xml.Serialization;


namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// This enumeration describes the available highlight modes of CommandPanel.
	/// </summary>
	[Flags] // Applies to enumerations in which multiple values can be combined.
	public enum CommandPanelHighlightMode
	{
		/// <summary>
		/// CommandPanel object will be highlighted only when users move the mouse down.
		/// To use this mode set <b>NoHighlightOnMouseMove</b> flag.
		/// </summary>
		NoHighlightOnMouseMove = 0x0001,

		/// <summary>
		/// CommandPanel object will be always highlighted when mouse is over this object even when command panel is not captured. To use this mode set the <b>HighlightAlways</b> flag.
		/// </summary>
		HighlightAlways = 0x0002,

		/// <summary>
		/// CommandPanel object will be highlighted when mouse is over this
		/// object and command panel is captured. For example, toolbar button
		/// will be highlighted when user moves the mouse over toolbar
		/// button and never highlighted when pointer is not over toolbar.
		/// To use this mode set the <b>HighlightOnlyWhenCaptured</b> flag.
		/// </summary>
		HighlightOnlyWhenCaptured = 0x0004,

		/// <summary>
		/// CommandPanel object will be highlighted only when the mouse is pressed on this object 
		/// (regardless of whether a command panel is captured or not) and
		/// reset when the mouse is either moved to another CommandPanel object or mouse button is released. 
		/// For example, a user can press the mouse button and then drag.
		/// To use this mode set the <b>HighlightOnlyPressedObject</b> flag.
		/// </summary>
		HighlightOnlyPressedObject = 0x0008,

		/// <summary>
		/// CommandPanel object will be highlighted if the command panel is captured
		/// but not when the mouse is pressed on this object 
		/// (the highlight will be cleared when the mouse is pressed
		/// and the user changes his mind releasing mouse over the pressed
		/// object but it will be set back once the mouse is moved to another object).
		/// For example, user can press the mouse button over cell in CommandMenu
		/// and then release the mouse button without running current command or
		/// pressing the mouse button over current cell, moving it to any other cell
		/// in command menu and releasing it to run the command related to the current cell.
		/// To use this mode set the <b>NoHighlightWhenCaptured</b> flag.
		/// </summary>
		NoHighlightWhenCaptured = 0x0010,

		/// <summary>
		/// Highlight behavior for command panels similar to toolbar buttons. When command panel is not captured then object will be highlighted only when mouse is over this object.
		/// When command panel is captured then mouse hovering does not matter and object will be highlighted only when it is pressed.
		/// Use <b>HighLightOnlyPressedObject</b> highlight mode instead if pressing of empty space in the command panel should be allowed without deactivating captured CommandPanel object. 
		/// </summary>
		ToolBarBehavior =
			HighlightAlways | HighlightOnlyPressedObject,

		// The names the panels of the other parts use for these behaviours: the hover
		// highlight of buttons, tabs, menus and color swatches, and the toolbar behaviour.
		Button = HighlightAlways,
		Color = HighlightAlways,
		HighlightColor = HighlightAlways,
		SetHighlight = HighlightAlways,
		Background = HighlightAlways,
		HoverBorder = HighlightAlways,
		Check = HighlightAlways,
		Hybrid = ToolBarBehavior,
		HighBeak = ToolBarBehavior,
		PressedRect = ToolBarBehavior,
	}
}
