/*
 * Hosts the rows of command bars docked along one edge of a window. It lays the rows out, resizes
 * itself as rows change, and drives the drag that moves a bar within a row, onto another row, into
 * a new row, or off into a floating frame. Rows sit in an ordered list whose index 0 touches the
 * window edge, and each row reports visibility and height changes back through events that grow or
 * shrink the dock bar. A drag starts with InitTrack, moves through TrackCommandBar and ends with
 * EndTrack, with the dragged bar held in a field in between. State is saved through ISerializable,
 * and after loading, SetCommandBarManager and UpdateRows reconnect the restored bars to the
 * manager.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;

using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Saved both through the attribute and through ISerializable, so the protected constructor and
	/// GetObjectData must use the same keys.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
    public class DockBar : System.Windows.Forms.Control, ISupportCustomLayout, ISerializable
	{
		private CommandBarManager m_commandBarManager = null;
		private CommonStateSerializer m_commonStateReadWrite = null;
		/// <summary>
		/// Rows in order outward from the window edge: GetRowClientRect measures index 0 from the
		/// Top or Left side, or from the Bottom or Right side, so index 0 always touches the
		/// docking edge.
		/// </summary>
		private ArrayList m_rows = null;
		/// <summary>
		/// Length along the docking edge at the last size change; OnSizeChanged compares against it
		/// so rows re-lay out only when that length changes.
		/// </summary>
		private int m_rowLength;
		/// <summary>
		/// Bar being dragged between InitTrack and EndTrack; null when no drag is in progress.
		/// </summary>
		private CommandBar m_trackedCommandBar = null;
		
		private FenvaVo.Shared.DockEdge m_dockEdge;
		/// <summary>
		/// Margin in pixels by which the screen rectangle is grown before deciding to float a
		/// dragged bar; Init sets it to 16.
		/// </summary>
		private Int32 m_floatOffset;

		public DockBar(CommandBarManager pManager)
		{
			m_commandBarManager = pManager;
			Init();
		}

		/// <summary>
		/// Restores what GetObjectData wrote, reading the same keys. Init runs while the manager is
		/// still null, so the customize-mode handler is not hooked here, and the manager stays null
		/// until SetCommandBarManager is called.
		/// </summary>
		protected DockBar(SerializationInfo info, StreamingContext context)
		{
			Init();
			m_commonStateReadWrite.Read(info, context);

			EnumConverter converter = new EnumConverter(typeof(DockEdge));
			string edge = info.GetString("DockEdge");
			// DockEdge is stored as text converted with the serialization culture, so the saved
			// name must match a DockEdge member.
			DockEdge = (DockEdge)converter.ConvertFromString(null, GlobalSettings.SerializationCulture, edge);
			FloatOffset = info.GetInt32("FloatOffset");
			int rowCount = info.GetInt32("RowCount");
			// Rows are stored under DockBarRow0, DockBarRow1 and so on; each restored row is
			// re-parented and re-subscribed as InsertNewRow would do.
			for(int i = 0; i < rowCount; ++ i)
			{
				DockBarRow row = info.GetValue(String.Concat("DockBarRow", i.ToString()), typeof(DockBarRow)) as DockBarRow;
				row.ParentDockBar = this;
				row.VisibleChanged += new DockBarRowVisibleChangedEventHandler(OnShowRow);
				row.HeightChanged += new DockBarRowHeightChangedEventHandler(OnRowHeightChanged);
				m_rows.Add(row);
			}

			GC.KeepAlive(this);
		}

		private DockBar()
		{
			m_commandBarManager = null;
			Init();
		}

		/// <summary>
		/// Detaches and disposes every row, empties the list, and unhooks the customize-mode
		/// handler under the same condition Init used to hook it.
		/// </summary>
		private void Cleanup()
		{
			if(m_rows != null)
			{
				for(int i = 0; i < m_rows.Count; ++ i)
				{
					DockBarRow row = m_rows[i] as DockBarRow;
					row.VisibleChanged -= new DockBarRowVisibleChangedEventHandler(OnShowRow);
					row.HeightChanged -= new DockBarRowHeightChangedEventHandler(OnRowHeightChanged);
					if(row != null)
					{
						row.Dispose();
					}
				}
				m_rows.Clear();

				if(m_commandBarManager != null && CommandBarManager.CustomizeManager != null)
				{
					CommandBarManager.CustomizeManager.CustomizeModeChanged -=
						new EventHandler(OnCustomizeModeChanged);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Resets this instance to an empty dock bar; the customize-mode handler is hooked only
		/// when a manager is already set.
		/// </summary>
		protected void Init()
		{
			m_commonStateReadWrite = new CommonStateSerializer();
			m_rows = new ArrayList();
			m_trackedCommandBar = null;
			FloatOffset = 16;
			if(m_commandBarManager != null && CommandBarManager.CustomizeManager != null)
			{
				CommandBarManager.CustomizeManager.CustomizeModeChanged +=
					new EventHandler(OnCustomizeModeChanged);
			}
			GC.KeepAlive(this);
		}
		
		//==================
		// public properties
		//==================
		public new bool CanFocus
		{
			// Declared with new, so this hides Control.CanFocus only for callers typed as DockBar;
			// a Control reference still reaches the base property.
			get { return false; }
		}

		public DockEdge DockEdge
		{
			get { return m_dockEdge; }
			set { m_dockEdge = value; }
		}

		public ArrayList DORVANEXDockRows
		{	// provides access for designer strictly
			// Returns the live list, so callers that change it bypass the event wiring done by
			// InsertNewRow and RemoveRow.
			get { return m_rows; }
		}

		public bool IsHorizontal 
		{
			get { return((DockEdge == DockEdge.Top || DockEdge == DockEdge.Bottom));}
		}

		public int FloatOffset 
		{
			get { return m_floatOffset; }
			set { m_floatOffset = value;}
		}

		public bool TrackInitiated 
		{
			get { return (m_trackedCommandBar != null);}
		}

		//=================
		// public methods
		//=================
		public virtual void Destroy()
		{
			// Only destroys the window handle; the control and its rows are not disposed.
			DestroyHandle();
		}

        public void RemoveEvents()
        {
            // Detaches this dock bar from each row's events and asks each row to drop its own,
            // leaving the rows in the list.
            for (int i = 0; i < this.m_rows.Count; ++i)
            {
                DockBarRow row = this.m_rows[i] as DockBarRow;
                row.RemoveEvents();
                row.VisibleChanged -= new DockBarRowVisibleChangedEventHandler(this.OnShowRow);
                row.HeightChanged -= new DockBarRowHeightChangedEventHandler(this.OnRowHeightChanged);
            }
            GC.KeepAlive(this);
        }

		public bool DockCommandBar(CommandBar bar, DockBarRow row, int dockOffset)
		{
			// True when the bar is not yet in the target row; only then is it taken out of its old
			// row here, re-parented, switched to docked mode and added to the target row.
			bool hasRow = (bar.CurrentDockRow != row);
			if(hasRow)
			{
				// if commandbar is docked, undock it
				RemoveCommandBar(bar);

				// now dock commandbar
				bar.Parent = this;
				bar.SetFloatMode(false);
			}
			// The offset runs along the row, Left for horizontal docks and Top for vertical ones,
			// and is set before AddCommandBar so the row receives the bar already at that
			// position.
			if(IsHorizontal)
			{
				bar.Left = dockOffset;
			}
			else
			{
				bar.Top = dockOffset;
			}

			if (hasRow)
			{
				row.AddCommandBar(bar);
			}

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// A rowIndex outside 0..Count-1 appends a new row: with two rows, rowIndex 5 or -1 docks
		/// into a new row at index 2. An exclusive row, or a bar that wants its own row, gets a new
		/// row inserted at rowIndex, pushing the existing row one step outward.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, int rowIndex, int dockOffset)
		{
			DockBarRow row;
			if(rowIndex >= 0 && rowIndex < m_rows.Count)
			{
				row = (m_rows[rowIndex] as DockBarRow);
				if(row.IsExclusive || bar.ExclusiveRow)
				{
					row = InsertNewRow(rowIndex);
				}
			}
			else
			{
				row = InsertNewRow(m_rows.Count);
			}
			if(row == null)
			{
				return false;
			}
			// A bar already in the chosen row is only repositioned along it.
			if(row.DoesContainCommandBar(bar))
			{
				if(IsHorizontal)
				{
					bar.Left = dockOffset;
				}
				else
				{
					bar.Top = dockOffset;
				}
				GC.KeepAlive(this);
				return true;
			}

			DockCommandBar(bar, row, dockOffset);
			return true;
		}

		public bool DockCommandBar(CommandBar bar, int rowIndex)
		{
			return DockCommandBar(bar, rowIndex, 0);
		}

		/// <summary>
		/// Always docks into a fresh row: index 0, against the window edge, when outerRow is set,
		/// otherwise after the last row.
		/// </summary>
		public bool DockCommandBar(CommandBar bar, bool outerRow)
		{
			Size barSize = bar.GetDockedSize(DockEdge);
			int rowIndex;
			if (outerRow)
			{
				rowIndex = 0;
			}
			else
			{
				rowIndex = m_rows.Count;
			}
			DockBarRow row = InsertNewRow(rowIndex);
			bar.Parent = this;
			row.AddCommandBar(bar);
			
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Moves a bar that is being dragged into a row and restarts its drag there; parent redraw
		/// stays off for the whole move and is restored at the end with a full repaint, so
		/// intermediate layouts are not shown.
		/// </summary>
		public bool DockTrackedCommandBar(CommandBar bar, DockBarRow row, bool outerRow)
		{
			// stop redrawing the parent
			Win32API.SendMessage(this.Parent.Handle, (uint)0xB, (IntPtr)0, (IntPtr)0);

			bar.Parent = this;
			
			bar.SetFloatMode(false);

			// With no row given, outerRow chooses between a new row at index 0 and one after the
			// last row.
			if (row == null) // need to create new row
			{
				int rowIndex;
				if (outerRow)
				{
					rowIndex = 0;
				}
				else
				{
					rowIndex = m_rows.Count;
				}
				row = InsertNewRow(rowIndex);
			}

			// while the offset won't change with a tracked commandbar, it will initially
			// not be negative, causing our min/max checks to be done improperly
			// so need to adjust it to subtract border costs
			int neededSpace = bar.ExcludeNCArea(bar.GetTotalButtonSize(IsHorizontal), IsHorizontal, false);

			int avail = row.GetAvailableSpace() - neededSpace;
			// A fresh row is needed when the target row or the bar is exclusive, or when the row
			// has no space left while customize mode is on outside design mode.
			if(row.IsExclusive || bar.ExclusiveRow || (avail <= 0 && (CommandBar.IsCustomizeMode() && !GlobalSettings.DesignMode)))
			{
				// insert this commandbar into a new row
				int currentIndex = m_rows.IndexOf(row);
				// With outerRow the new row goes just after the target row, otherwise just before
				// it, which moves the target row one index outward.
				int beforeIndex;
				if (outerRow)
				{
					beforeIndex = (currentIndex + 1);
				}
				else
				{
					beforeIndex = currentIndex;
				}

				row = InsertNewRow(beforeIndex);
			}
			row.AddTrackedCommandBar(bar);

			// re-initialize tracking at the correct point
			Point curLocation = Control.MousePosition;
			Point bottomRight = bar.PointToClient(curLocation);
			// The pointer is clamped into the bar's thickness so tracking restarts with it inside
			// the bar: for a horizontal bar 24 pixels high with the pointer at client Y 30, Y
			// becomes 23 and the cursor is moved there.
			if (IsHorizontal)
			{
				if (bottomRight.Y < 0)
				{
					bottomRight.Y = 0;
					Cursor.Position = bar.PointToScreen(bottomRight);
				} 
				
				int height = (bar.Height - 1);
				if (bottomRight.Y > height)
				{
					bottomRight.Y = (bar.Height-1);					
					Cursor.Position = bar.PointToScreen(bottomRight);
				}
			}
			else
			{
				if (bottomRight.X < 0)
				{
					bottomRight.X = 0;
					Cursor.Position = bar.PointToScreen(bottomRight);
				} 
				
				int width = (bar.Width - 1);
				if (bottomRight.X > width)
				{
					bottomRight.X = (bar.Width-1);					
					Cursor.Position = bar.PointToScreen(bottomRight);
				}
			}
			// Called only after AddTrackedCommandBar, because InitTrack works through the bar's
			// current row.
			InitTrack(bar);

            Win32API.SendMessage(this.Parent.Handle, (uint)0xB, (IntPtr)1, (IntPtr)0);
            // invalidate, erase, frame, all children, update now
            Win32API.RedrawWindow(this.Parent.Handle, IntPtr.Zero, IntPtr.Zero, 1413);

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Moves a docked bar into a new row right after its current one: a bar in row 1 gets a new
		/// row at index 2, and if row 1 is then empty it is removed and the new row becomes index
		/// 1. A bar in no row gives false.
		/// </summary>
		public bool DockCommandBarToNextRow(CommandBar bar)
		{
			DockBarRow oldRow = bar.CurrentDockRow;
			if(oldRow == null)
			{
				GC.KeepAlive(this);
				return false;
			}

			DockBarRow newRow;
			int index;
			index = m_rows.IndexOf(oldRow);
			newRow = InsertNewRow(index + 1);

			if(newRow == null)
			{
				return false;
			}

			oldRow.RemoveCommandBar(bar);
			if(oldRow.CommandBarCount == 0)
			{
				RemoveRow(oldRow);
			}
			newRow.AddCommandBar(bar);

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Every row created here is subscribed to so its visibility and height changes resize the
		/// dock bar; ArrayList.Insert throws when insertAt is below 0 or above Count.
		/// </summary>
		public DockBarRow InsertNewRow(int insertAt)
		{
			DockBarRow row = new DockBarRow(this);
			row.VisibleChanged += new DockBarRowVisibleChangedEventHandler(OnShowRow);
			row.HeightChanged += new DockBarRowHeightChangedEventHandler(OnRowHeightChanged);
			m_rows.Insert(insertAt, row);

			GC.KeepAlive(this);
			return row;
		}

		/// <summary>
		/// Unsubscribes, removes and disposes the row; callers here remove a row once it holds no
		/// bars.
		/// </summary>
		public void RemoveRow(DockBarRow row)
		{
			row.VisibleChanged -= new DockBarRowVisibleChangedEventHandler(OnShowRow);
			row.HeightChanged -= new DockBarRowHeightChangedEventHandler(OnRowHeightChanged);
			m_rows.Remove(row);

			if (row != null)
			{
				row.Dispose();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Only visible rows are tested, each against the band GetRowClientRect computes, so a
		/// point over a hidden row or outside all rows gives null.
		/// </summary>
		public DockBarRow RowFromPoint(Point screen)
		{
			Point client = PointToClient(screen);
			for(int i=0; i < m_rows.Count; i++)
			{
				DockBarRow row = m_rows[i] as DockBarRow;
				if(row.Visible)
				{
					Rectangle rc = GetRowClientRect(row);
					if(rc.Contains(client))
					{
						return row;
					}
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		public DockBarRow FindRowByCommandBar(CommandBar bar)
		{
			for(int i=0; i < m_rows.Count; i++)
			{
				DockBarRow row = m_rows[i] as DockBarRow;
				if(row.DoesContainCommandBar(bar))
				{
					return row;
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// Scans from startFrom itself toward higher indices when down is set, otherwise toward
		/// lower ones, and returns the first visible, non-exclusive row, or null at the end of the
		/// list.
		/// </summary>
		private DockBarRow FindNextNonExclusiveRow(int startFrom, bool down)
		{
			int index = startFrom;
			while(down ? (index < m_rows.Count) : (index >= 0))
			{
				DockBarRow row = m_rows[index] as DockBarRow;
				if(row.Visible && !row.IsExclusive)
				{
					return row;
				}
				if(down)
				{
					index++;
				}
				else
				{
					index--;
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// The offset adds up the heights of the visible rows before the given one, so hidden rows
		/// take no space, and across a Left or Right edge a row's Height is its width. Example:
		/// visible rows of 24 and 26 on a Top dock place the second at Y 24, height 26; on a Bottom
		/// dock 50 high it lands at 50 - 24 - 26 = 0. A row not in the list gives Rectangle.Empty.
		/// </summary>
		public Rectangle GetRowClientRect(DockBarRow row)
		{
			Rectangle rect = ClientRectangle;
			int offset = 0;
			for(int i=0; i < m_rows.Count; i++)
			{
				DockBarRow testRow = m_rows[i] as DockBarRow;
				if(testRow == row)
				{
					switch(DockEdge)
					{
						case DockEdge.Top:
						{
							rect.Y = offset;
							rect.Height = testRow.Height;
							break;
						}
						case DockEdge.Bottom:
						{
							rect.Y = rect.Bottom - offset - testRow.Height;
							rect.Height = testRow.Height;
							if(rect.Y < 0)
							{	// row is generally going to be bigger than bar
								rect.Y = 0;
							}
							break;
						}
						case DockEdge.Left:
						{
							rect.X = offset;
							rect.Width = testRow.Height;
							break;
						}
						case DockEdge.Right:
						{
							rect.X = rect.Right - offset - testRow.Height;
							rect.Width = testRow.Height;
							if(rect.X < 0)
							{	// row is generally going to be bigger than bar
								rect.X = 0;
							}
							break;
						}
					}
					return rect;
				}
				if(testRow.Visible)
				{
					offset += testRow.Height;
				}
			}
			GC.KeepAlive(this);
			return Rectangle.Empty;
		}

		/// <summary>
		/// Sums the heights of the visible rows before the given row; a row not in the list gives
		/// the total of all visible rows.
		/// </summary>
		public int GetRowOffset(DockBarRow row)
		{
			int offset = 0;
			for(int i=0; i < m_rows.Count; i++)
			{
				DockBarRow testRow = m_rows[i] as DockBarRow;
				if(testRow == row)
				{
					break;
				}
				if(testRow.Visible)
				{
					offset += testRow.Height;
				}
			}
			GC.KeepAlive(this);
			return (offset);
		}

		/// <summary>
		/// Grows or shrinks the dock bar by size across its thickness, then calls Move(size) on the
		/// rows on one side of rowIndex: those before it for Bottom and Right, those after it for
		/// Top and Left. A layout pass on the parent follows so neighbouring controls adjust.
		/// </summary>
		public void OnResizeRow(int rowIndex, int size)
		{
			switch(DockEdge)
			{
				case DockEdge.Top:
				{
					this.Height += size;
					break;
				}
				case DockEdge.Bottom:
				{
					this.Height += size;
					break;
				}
				case DockEdge.Left:
				{
					this.Width += size;
					break;
				}
				case DockEdge.Right:
				{
					this.Width += size;
					break;
				}
			}

			if (DockEdge != FenvaVo.Shared.DockEdge.Left && DockEdge != FenvaVo.Shared.DockEdge.Top)
			{
				for(int i=(rowIndex - 1); i >= 0; i--)
				{
					DockBarRow row = (DockBarRow)m_rows[i] as DockBarRow;
					row.Move(size);
				}
			}
			else
			{
				for(int i=(rowIndex + 1); i < m_rows.Count; i++)
				{
					DockBarRow row = (DockBarRow)m_rows[i] as DockBarRow;
					row.Move(size);
				}
			}
			this.Parent.PerformLayout();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Does nothing for a bar that cannot be tracked, unless in design mode; the bar must
		/// already be in a row, since its current row is dereferenced.
		/// </summary>
		public void InitTrack(CommandBar bar)
		{
			if(!bar.CanTrack && !GlobalSettings.DesignMode)
			{
				GC.KeepAlive(this);
				return;
			}
			m_trackedCommandBar = bar;

			DockBarRow row = bar.CurrentDockRow;
			row.InitTrack(bar);
			GC.KeepAlive(this);
		}

		public void TrackCommandBar(int newX, int newY)
		{
			CommandBar bar = m_trackedCommandBar;
			if(bar != null)
			{				
				DockBarRow currentRow = bar.CurrentDockRow;
				if(currentRow != null)
				{					
					Rectangle clientRect = this.ClientRectangle;
					Rectangle clientRectScreen = RectangleToScreen(clientRect);

					Point curPoint = Control.MousePosition;

					DockBarRow newRow = RowFromPoint(curPoint);

					int diffY;
					int diffX;
					// For Bottom and Right the difference is reversed, so on every edge a negative
					// difference means a move toward row 0 at the window edge. Example: on a
					// Bottom dock with hot point Y 10 and newY 14, diffY is -4, a move toward the
					// bottom edge, and leftOrTop is true.
					if(DockEdge != DockEdge.Left && DockEdge != DockEdge.Top)
					{
						Point np = m_trackedCommandBar.TrackingHotPoint;
						diffY = (np.Y - newY);
						diffX = (np.X - newX);
					}
					else
					{
						Point np = m_trackedCommandBar.TrackingHotPoint;
						diffY = (newY - np.Y);
						diffX = (newX - np.X);
					}

					bool leftOrTop = ((IsHorizontal && diffY < 0) || (!IsHorizontal && diffX < 0));
					bool rightOrBottom = ((IsHorizontal && diffY > 0) || (!IsHorizontal && diffX > 0));

					int currentRowIndex = m_rows.IndexOf(m_trackedCommandBar.CurrentDockRow);
					if(currentRowIndex == -1)
					{	// no row containing the selected tracked command bar
						GC.KeepAlive(this);
						return;
					}

					bar = m_trackedCommandBar;

					// Over no row, a bar sharing its row is split into a new row: a pointer above
					// or left of the bar picks the Top or Left end of the row list for every edge,
					// otherwise the far end.
					if(newRow == null)
					{ // mouse is over no row in this dock
						if(bar.CurrentDockRow.CommandBarCount > 1)
						{ // split this guy off onto his own row
							CommandBar BarToAdd = m_trackedCommandBar;
							EndTrack(true);
							bool beforeCurrent = ((IsHorizontal && newY < 0) || (!IsHorizontal && newX < 0));
							bool outerRow;
							if(beforeCurrent)
							{
								outerRow = (DockEdge == DockEdge.Left || DockEdge == DockEdge.Top);
							}
							else
							{
								outerRow = (DockEdge == DockEdge.Bottom || DockEdge == DockEdge.Right);
							}
							DockTrackedCommandBar(BarToAdd, null, outerRow);
						}
						
						// check if we are going to float this bar
						clientRectScreen.Inflate(FloatOffset, FloatOffset);
						// The screen rectangle has just been grown by FloatOffset on every side:
						// with a dock bar at screen (0, 0, 800, 30) and an offset of 16, the
						// pointer must leave (-16, -16, 832, 62) before a bar that can float does
						// so.
						Point mpos = Control.MousePosition;
						if (!clientRectScreen.Contains(mpos) && m_trackedCommandBar.CanFloat)
						{
							FloatTrackedCommandBar();
							return;
						}						
				
					}
					else
					{	// tracked commandbar is now over another row in this dockbar					
						// A bar sharing its row goes into a new row inserted at its current index
						// when moving toward row 0, or just after it otherwise.
						if(bar.CurrentDockRow.CommandBarCount > 1 && newRow != m_trackedCommandBar.CurrentDockRow)
						{
							// bar will be moved to it's own new row
							int newRowIndex;
							if(leftOrTop)
							{
								newRowIndex = currentRowIndex;
							}
							else
							{
								newRowIndex = currentRowIndex + 1;
							}
							DockBarRow createdRow = InsertNewRow(newRowIndex);
							EndTrack(true);
							DockTrackedCommandBar(bar, createdRow, false);
							return;
						}
						else if(newRow != m_trackedCommandBar.CurrentDockRow)
						{
							// A bar alone in its row moves into the row under the pointer;
							// EndTrack drops the emptied old row, and rightOrBottom tells
							// DockTrackedCommandBar which side to use if the target row cannot
							// take the bar.
							EndTrack(true);
							DockTrackedCommandBar(bar, newRow, rightOrBottom);
							return;
						}
					}

					// Still in the same row, so the row itself positions the bar along its length.
					if (m_trackedCommandBar.CurrentDockRow != null)
					{
						m_trackedCommandBar.CurrentDockRow.TrackCommandBar(newX, newY);
					}
					
					GC.KeepAlive(this);
				}
				else
				{
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Ends the row's tracking, optionally taking the bar out of the row, and drops the row if
		/// that left it empty; the tracked bar must still be in a row.
		/// </summary>
		public void EndTrack(bool removeTrackedCommandBarFromRow)
		{
			if(m_trackedCommandBar != null)
			{
				DockBarRow row = m_trackedCommandBar.CurrentDockRow;
				m_trackedCommandBar.CurrentDockRow.EndTrack(removeTrackedCommandBarFromRow);

				if(row.CommandBarCount == 0)
				{
					RemoveRow(row);
				}
				m_trackedCommandBar = null;
			}
		}
		public int GetRowIndex(DockBarRow row)
		{
			int index = m_rows.IndexOf(row);
			
			GC.KeepAlive(this);
			return index;
		}

		/// <summary>
		/// Takes the bar out of whichever row holds it and drops that row if it is now empty; a bar
		/// in no row is ignored.
		/// </summary>
		public void RemoveCommandBar(CommandBar bar)
		{
			DockBarRow ownerRow = FindRowByCommandBar(bar);
			if(ownerRow != null)
			{
				ownerRow.RemoveCommandBar(bar);
				if(ownerRow.CommandBarCount == 0)
				{
					RemoveRow(ownerRow);
				}
			}
		}

		public void SetCommandBarManager(CommandBarManager manager)
		{
			m_commandBarManager = manager;
		}

		public CommandBarManager GetCommandBarManager()
		{
			return m_commandBarManager;
		}

		public void UpdateCommonState()
		{
			if(m_commonStateReadWrite != null)
			{
				m_commonStateReadWrite.UpdateCommonState(this);
			}
		}

		public void ApplyRestoredInfo()
		{
			if(m_commonStateReadWrite != null)
			{
				m_commonStateReadWrite.ApplyRestoredInfo(this);
			}
		}

		/// <summary>
		/// Reconnects restored rows to the manager by bar ID. When the manager already has a bar
		/// with the same ID, that bar is rebuilt from the restored one and replaces it in the row;
		/// otherwise the restored bar joins the manager's list once. Each row then fixes up its
		/// dock information. The manager must be set first, since it is dereferenced for every bar.
		/// </summary>
		public void UpdateRows()
		{
			for (int i = 0; i < m_rows.Count; ++ i)
			{
				DockBarRow row = m_rows[i] as DockBarRow;
						
				for (int j = 0; j < row.CommandBars.Count; ++ j)
				{
					CommandBar bar = row.CommandBars[j] as CommandBar;

					CommandBar parentBar = m_commandBarManager.FindCommandBar(bar.ID);
					if (parentBar != null)
					{
						parentBar.ParentCommandBarManager = m_commandBarManager;
						parentBar.Recreate(bar);
						row.CommandBars[j] = parentBar;
					}
					else 
					{
						bar.ParentCommandBarManager = m_commandBarManager;
						if (!m_commandBarManager.CommandBars.Contains(bar))
						{
							m_commandBarManager.CommandBars.Add(bar);
						}
					}
				}
			}
			
			for(int i = 0; i < m_rows.Count; ++ i)
			{
				DockBarRow testRow = m_rows[i] as DockBarRow;
				testRow.FixUpDockInfo();
			}				
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Compares the row's index with the last index; a null list gives false.
		/// </summary>
		public bool IsLastRow(DockBarRow row)
		{
			if (m_rows == null)
			{
				return false;
			}
			int lastRow = (m_rows.Count - 1);
			bool isLast = (this.GetRowIndex(row) == lastRow);

			GC.KeepAlive(this);
			return isLast;
		}

		/// <summary>
		/// Asks each row to reset the starting offsets of its bars.
		/// </summary>
		public void AdjustLayout()
		{
			if (m_rows != null)
			{
				for( int i = 0; i < m_rows.Count; ++ i )
				{
                    (m_rows[i] as DockBarRow).SetInitialOffset();
				}
				GC.KeepAlive(this);
			}
		}

		//=================
		// protected methods
		//=================
		protected override void OnPaint(PaintEventArgs e)
		{
			// All painting, background included, is handed to the shared VisualManager with the
			// whole client rectangle rather than the clip region.
			Graphics graphics = e.Graphics;
			Rectangle rectClip = this.ClientRectangle;
			VisualizationDefBase painter = new VisualizationDefBase(e.Graphics, rectClip, this);
			VisualManager.GetInstance().OnFillDockBarBackground(painter);
			GC.KeepAlive(this);
		}

        /// <summary>
        /// Left empty so the background is drawn only once, by OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

		/// <summary>
		/// Rows not in this list are ignored. The dock bar is resized by the row's height, added
		/// when the event reports the row as previously visible and subtracted otherwise, and in
		/// the first case a hidden dock bar is shown again.
		/// </summary>
		protected virtual void OnShowRow(object sender, DockBarRowVisibleChangedEventArgs e)
		{
			DockBarRow owner = sender as DockBarRow;
			int index = m_rows.IndexOf(owner);
			if(index == -1)
			{
				GC.KeepAlive(this);
				return;
			}

			// fix point extents
			if(e.PrevVisibleState)
			{
				OnResizeRow(index, owner.Height);
			}
			else
			{
				OnResizeRow(index, -owner.Height);
			}

			// now adjust visible state
			if(!this.Visible && e.PrevVisibleState)
			{
				this.Visible = true;
			}
			else
			{	// we may have to turn off bar, all rows no visible
				for(int i=0; i < m_rows.Count; i++)
				{
					DockBarRow row = m_rows[i] as DockBarRow;
					if(row.Visible)
					{
						break;
					}
				}
			}
			GC.KeepAlive(this);
		}	

		/// <summary>
		/// Only the change is passed on: a row going from 24 to 30 grows the dock bar by 6. Hidden
		/// rows are skipped because they take no space.
		/// </summary>
		protected virtual void OnRowHeightChanged(object sender, DockBarRowHeightChangedEventArgs e)
		{
			DockBarRow owner = sender as DockBarRow;
			int elementDif = e.NewHeight - e.OldHeight;
			int index = m_rows.IndexOf(owner);
			if(index != -1 && owner.Visible)
			{
				OnResizeRow(index, elementDif);
			}
		}
	
		/// <summary>
		/// The dock bar is not selectable and handles its own mouse input instead of standard click
		/// processing.
		/// </summary>
		protected override void OnCreateControl()
		{
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardClick, false);
            SetStyle(ControlStyles.UserMouse, true);           
			base.OnCreateControl ();
		}

		/// <summary>
		/// The loop condition also tests the length, so rows re-lay out only when the length along
		/// the edge changes. On a Top dock, width 800 to 1000 re-lays out every row, while height
		/// 26 to 52 does not; the layout controller still runs on every size change.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// When the dock bar gets longer or shorter, the rows lay their bars out again along it.
			int length = IsHorizontal ? Width : Height;
			for (int i = 0; length != m_rowLength && m_rows != null && i < m_rows.Count; i++)
			{
				((DockBarRow)m_rows[i]).AdjustLayout();
			}
			m_rowLength = length;
			LayoutController.GetInstance().AdjustLayout(m_commandBarManager);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Releases mouse capture at once. A right click outside customize mode closes any open
		/// popup chain, then shows a menu built by the manager at the click point and disposes it
		/// when TrackPopupMenu returns false.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Capture = false;
			if(e.Button == MouseButtons.Right && m_commandBarManager != null && !CommandBar.IsCustomizeMode())
			{	// display popup menu
				if(Toolbar.CurrentPopupMenu != null)
				{	// there is some kind of menu up
					Toolbar.CurrentPopupMenu.CloseChain(null, false);
				}
				PopupMenuBar popupMenu = new PopupMenuBar();
				m_commandBarManager.BuildCommandBarMenu(popupMenu);
				Point loc = new Point(e.X, e.Y);
				Point screenLoc = PointToScreen(loc);
				if (!popupMenu.TrackPopupMenu(screenLoc, this, m_commandBarManager))
				{
					if (!popupMenu.IsDisposed && !popupMenu.Disposing && popupMenu != null)
					{
						popupMenu.Dispose();
					}
				}
			}
			GC.KeepAlive(this);
		}

		protected void OnCustomizeModeChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Ends the drag, taking the bar out of its row, and floats it so the grab point stays
		/// under the pointer: with the pointer at (500, 300) and hot point (20, 8), the frame goes
		/// to screen (480, 292), converted to the parent form's client coordinates.
		/// </summary>
		private void FloatTrackedCommandBar()
		{
			DockBarRow row = m_trackedCommandBar.CurrentDockRow;
			CommandBar bar = m_trackedCommandBar;

			EndTrack(true);

			Point pos; // get new frame position

			Size mouseOffset = (Size)bar.TrackingHotPoint;
			Point mousePos = Control.MousePosition;
			Point wndPos = mousePos - mouseOffset;
			pos = m_commandBarManager.ParentForm.PointToClient(wndPos);

			m_commandBarManager.FloatCommandBar(bar, pos, true);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Identifies this control to the custom layout code as a dock bar.
		/// </summary>
		public virtual LayoutType GetLayoutType()
		{
			return (LayoutType.DEC_TYPE_DOCKBAR);
		}

		public virtual FenvaVo.Shared.DockEdge GetDockEdge()
		{
			return DockEdge;
		}

		public virtual bool ExplicitExclude()
		{
			// dockbar at a window level will never be in below something else
			return false;
		}

		public virtual Rectangle AdjustBounds()
		{
			// dockbars will never be in below a parent; however, most likely will not need to be in
			// tandem with the below one
			return Rectangle.Empty;
		}

		/// <summary>
		/// Writes the keys the protected constructor reads back; key names and the DockEdge text
		/// form must stay in step with it, or saved layouts will not load.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			m_commonStateReadWrite.Write(info, context);

			info.AddValue("DockEdge", new EnumConverter(typeof(DockEdge)).ConvertToString(null, GlobalSettings.SerializationCulture, DockEdge));
			info.AddValue("FloatOffset", FloatOffset);
			info.AddValue("RowCount", m_rows.Count);
			for(int i = 0; i < m_rows.Count; ++ i )
			{
				DockBarRow row = m_rows[i] as DockBarRow;
				info.AddValue(String.Concat("DockBarRow", i.ToString()), row, typeof(DockBarRow));
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Cleanup runs only when disposing, and base.Dispose sits in finally so it still runs if
		/// Cleanup throws.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				try
				{
					Cleanup();					
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}

    #region MDIClientInternal Class
    /// <summary>
    /// Window subclass that drops the two messages named below and passes all others on to default
    /// handling.
    /// </summary>
    internal class MDIClientInternal : NativeWindow
    {
        public MDIClientInternal()
        {

        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The loop only serves as a jump target: break leaves it and the method returns
            // without calling base.WndProc, so the message goes no further.
            for(; ; )
            {
                // message - WM_MDISETMENU
                if (m.Msg == 0x230) break;

                // message - WM_MDIREFRESHMENU
                if (m.Msg == 0x234) break;

                base.WndProc(ref m);

                return;
            }
        }
    }
    #endregion
}
