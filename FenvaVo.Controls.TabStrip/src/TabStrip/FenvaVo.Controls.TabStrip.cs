/*
 * Declares the command, layout and tab-tracking state enumerations, and the handler signatures for
 * tab close, tab change, new-tab click and tab-tracking events, each taking a sender and its own
 * event-args type.
 */
namespace FenvaVo.Controls.TabStrip
{
	public enum TabStripCommand
	{
		Close,
		ScrollBack,
		ScrollForward,
		ScrollFirst,
		ScrollLast,
	}
	public enum TabStripLayout
	{
		AutoSize,
		FitSize,
		Fixed,
		Compressed,
		Multirow,
		Reverse,
		None,
	}
	public enum TrackTabItemState
	{
		Begin,
		Continue,
		End,
		Cancel,
	}
	public delegate void BeforeCloseTabItemEventHandler(object sender, BeforeCloseTabEventArgs e);
	public delegate void BeforeTabItemChangedEventHandler(object sender, BeforeTabItemChangedEventArgs e);
	public delegate void NewTabClickedEventHandler(object sender, NewTabClickedEventArgs e);
	public delegate void TrackTabItemHandler(object sender, TrackTabItemEventArgs e);
}
