using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// One row of a DockBar: the command bars docked side by side along the dock bar's edge.
	/// The row is as thick as its thickest visible bar; the bars keep their order along the row,
	/// are pushed apart so they never overlap and are shortened (their buttons go under the
	/// chevron) when the row is too short for all of them.
	/// </summary>
	[Serializable]
	public class DockBarRow : ISerializable, IDisposable
	{
		private DockBar m_parentDockBar;
		private readonly ArrayList m_commandBars = new ArrayList();
		private int m_height;
		private bool m_visible;
		private CommandBar m_trackedBar;
		private ArrayList m_savedLocations;
		private ArrayList m_savedVisible;
		private bool m_inLayout;

		public event DockBarRowVisibleChangedEventHandler VisibleChanged;
		public event DockBarRowHeightChangedEventHandler HeightChanged;

		public DockBarRow(DockBar parentDockBar)
		{
			m_parentDockBar = parentDockBar;
		}

		protected DockBarRow(SerializationInfo info, StreamingContext context)
		{
			int count = info.GetInt32("CommandBarCount");
			m_savedLocations = new ArrayList();
			m_savedVisible = new ArrayList();
			for (int i = 0; i < count; i++)
			{
				CommandBar bar = info.GetValue("CommandBar" + i.ToString(), typeof(CommandBar)) as CommandBar;
				if (bar != null)
				{
					m_commandBars.Add(bar);
					PointConverter converter = new PointConverter();
					m_savedLocations.Add(converter.ConvertFromString(null, GlobalSettings.SerializationCulture, info.GetString("Location" + i.ToString())));
					m_savedVisible.Add(info.GetBoolean("Visible" + i.ToString()));
				}
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("CommandBarCount", m_commandBars.Count);
			PointConverter converter = new PointConverter();
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = (CommandBar)m_commandBars[i];
				bar.UpdateCommonState();
				info.AddValue("CommandBar" + i.ToString(), bar, typeof(CommandBar));
				info.AddValue("Location" + i.ToString(), converter.ConvertToString(null, GlobalSettings.SerializationCulture, bar.Location));
				info.AddValue("Visible" + i.ToString(), bar.IsUserVisible);
			}
		}

		#region Properties

		public DockBar ParentDockBar
		{
			get { return m_parentDockBar; }
			set { m_parentDockBar = value; }
		}

		/// <summary>
		/// Gets the bars of the row in their order along it.
		/// </summary>
		public ArrayList CommandBars
		{
			get { return m_commandBars; }
		}

		public int CommandBarCount
		{
			get { return m_commandBars.Count; }
		}

		/// <summary>
		/// Gets whether a bar of the row keeps the row to itself.
		/// </summary>
		public bool IsExclusive
		{
			get
			{
				for (int i = 0; i < m_commandBars.Count; i++)
				{
					if (((CommandBar)m_commandBars[i]).ExclusiveRow)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Gets whether a bar of the row is visible; a hidden row takes no space.
		/// </summary>
		public bool Visible
		{
			get { return m_visible; }
		}

		/// <summary>
		/// Gets the thickness of the row across the dock bar.
		/// </summary>
		public int Height
		{
			get { return m_height; }
		}

		public bool IsHorizontal
		{
			get { return m_parentDockBar == null || m_parentDockBar.IsHorizontal; }
		}

		public DockEdge CurrentDockEdge
		{
			get { return m_parentDockBar == null ? DockEdge.None : m_parentDockBar.DockEdge; }
		}

		public int RowIndex
		{
			get { return m_parentDockBar == null ? -1 : m_parentDockBar.GetRowIndex(this); }
		}

		/// <summary>
		/// Gets the length of the row: the width of a horizontal dock bar, the height of a
		/// vertical one.
		/// </summary>
		public int Length
		{
			get
			{
				if (m_parentDockBar == null)
				{
					return 0;
				}
				Control parent = m_parentDockBar.Parent;
				Size size = m_parentDockBar.ClientSize;
				int length = IsHorizontal ? size.Width : size.Height;
				if (length <= 0 && parent != null)
				{
					length = IsHorizontal ? parent.ClientSize.Width : parent.ClientSize.Height;
				}
				return length;
			}
		}

		#endregion

		#region Bars

		public bool DoesContainCommandBar(CommandBar bar)
		{
			return m_commandBars.Contains(bar);
		}

		/// <summary>
		/// Adds a bar at the place its current offset gives (its Left in a horizontal row).
		/// </summary>
		public void AddCommandBar(CommandBar bar)
		{
			if (m_commandBars.Contains(bar))
			{
				return;
			}
			int offset = Offset(bar);
			int index = 0;
			while (index < m_commandBars.Count && Offset((CommandBar)m_commandBars[index]) <= offset)
			{
				index++;
			}
			m_commandBars.Insert(index, bar);
			HookBar(bar, true);
			if (bar.Parent != m_parentDockBar && m_parentDockBar != null)
			{
				bar.Parent = m_parentDockBar;
			}
			bar.SetRefToCurrentDockRow(this);
			AdjustLayout();
		}

		/// <summary>
		/// Adds a bar that is being dragged; it goes where the mouse is along the row.
		/// </summary>
		public void AddTrackedCommandBar(CommandBar bar)
		{
			if (m_parentDockBar != null)
			{
				Point mouse = m_parentDockBar.PointToClient(Control.MousePosition);
				Point hot = bar.TrackingHotPoint;
				int offset = IsHorizontal ? mouse.X - hot.X : mouse.Y - hot.Y;
				if (IsHorizontal)
				{
					bar.Left = Math.Max(0, offset);
				}
				else
				{
					bar.Top = Math.Max(0, offset);
				}
			}
			AddCommandBar(bar);
		}

		public void RemoveCommandBar(CommandBar bar)
		{
			if (!m_commandBars.Contains(bar))
			{
				return;
			}
			HookBar(bar, false);
			m_commandBars.Remove(bar);
			if (m_trackedBar == bar)
			{
				m_trackedBar = null;
			}
			if (bar.CurrentDockRow == this)
			{
				bar.SetRefToCurrentDockRow(null);
			}
			AdjustLayout();
		}

		/// <summary>
		/// Gets the length the row has left when the given bar is not counted; with a null bar,
		/// the length left beside all bars.
		/// </summary>
		public int GetAvailableSpace(CommandBar bar)
		{
			int used = 0;
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar other = (CommandBar)m_commandBars[i];
				if (other != bar && other.Visible)
				{
					used += IsHorizontal ? other.Width : other.Height;
				}
			}
			return Length - used;
		}

		public int GetAvailableSpace()
		{
			return GetAvailableSpace(null);
		}

		/// <summary>
		/// Moves all bars of the row across the dock bar by delta pixels.
		/// </summary>
		public void Move(int delta)
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = (CommandBar)m_commandBars[i];
				if (IsHorizontal)
				{
					bar.Top += delta;
				}
				else
				{
					bar.Left += delta;
				}
			}
		}

		/// <summary>
		/// Places the bars across the dock bar at the row's place.
		/// </summary>
		public void SetInitialOffset()
		{
			if (m_parentDockBar == null)
			{
				return;
			}
			Rectangle rect = m_parentDockBar.GetRowClientRect(this);
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = (CommandBar)m_commandBars[i];
				if (IsHorizontal)
				{
					bar.Top = rect.Top;
				}
				else
				{
					bar.Left = rect.Left;
				}
			}
		}

		/// <summary>
		/// Orders the bars by offset, shortens them to fit the row, places them without overlap
		/// and updates the row's thickness and visibility.
		/// </summary>
		public void AdjustLayout()
		{
			if (m_inLayout)
			{
				return;
			}
			m_inLayout = true;
			try
			{
				bool horz = IsHorizontal;
				ArrayList bars = new ArrayList();
				for (int i = 0; i < m_commandBars.Count; i++)
				{
					CommandBar bar = (CommandBar)m_commandBars[i];
					if (bar.IsUserVisible)
					{
						bars.Add(bar);
					}
				}
				bars.Sort(new OffsetComparer(horz, m_trackedBar));

				int length = Length;
				int[] lengths = new int[bars.Count];
				int total = 0;
				int thickness = 0;
				for (int i = 0; i < bars.Count; i++)
				{
					CommandBar bar = (CommandBar)bars[i];
					if (bar.ExclusiveRow && length > 0)
					{
						bar.Stretch(length, horz, true);
					}
					else
					{
						bar.Stretch(-1, horz, false);
					}
					lengths[i] = horz ? bar.Width : bar.Height;
					total += lengths[i];
				}

				// Shorten the bars, the last ones first, down to their minimal width.
				int overflow = total - length;
				for (int i = bars.Count - 1; i >= 0 && overflow > 0 && length > 0; i--)
				{
					CommandBar bar = (CommandBar)bars[i];
					int shrink = Math.Min(overflow, lengths[i] - bar.MinWidth);
					if (shrink > 0)
					{
						lengths[i] -= shrink;
						overflow -= shrink;
						bar.Stretch(lengths[i], horz, true);
						lengths[i] = horz ? bar.Width : bar.Height;
					}
				}

				for (int i = 0; i < bars.Count; i++)
				{
					CommandBar bar = (CommandBar)bars[i];
					thickness = Math.Max(thickness, horz ? bar.Height : bar.Width);
				}

				// Offsets: each bar keeps its offset unless that overlaps the previous bar or
				// pushes a following bar out of the row.
				int[] offsets = new int[bars.Count];
				int position = 0;
				for (int i = 0; i < bars.Count; i++)
				{
					CommandBar bar = (CommandBar)bars[i];
					int offset = bar.ExclusiveRow ? 0 : Math.Max(Offset(bar), position);
					offsets[i] = offset;
					position = offset + lengths[i];
				}
				int limit = length;
				for (int i = bars.Count - 1; i >= 0 && length > 0; i--)
				{
					if (offsets[i] + lengths[i] > limit)
					{
						offsets[i] = Math.Max(0, limit - lengths[i]);
					}
					limit = offsets[i];
				}

				SetHeight(thickness);
				SetVisible(bars.Count > 0);

				Rectangle rect = m_parentDockBar == null ? Rectangle.Empty : m_parentDockBar.GetRowClientRect(this);
				for (int i = 0; i < bars.Count; i++)
				{
					CommandBar bar = (CommandBar)bars[i];
					if (!bar.IgnoreRowHeight && !bar.ForceIgnoreRowHeight)
					{
						if (horz)
						{
							bar.Height = thickness;
						}
						else
						{
							bar.Width = thickness;
						}
					}
					if (horz)
					{
						bar.Location = new Point(offsets[i], rect.Top);
					}
					else
					{
						bar.Location = new Point(rect.Left, offsets[i]);
					}
				}
			}
			finally
			{
				m_inLayout = false;
			}
		}

		private int Offset(CommandBar bar)
		{
			return IsHorizontal ? bar.Left : bar.Top;
		}

		private void SetHeight(int height)
		{
			if (height != m_height)
			{
				int old = m_height;
				m_height = height;
				DockBarRowHeightChangedEventHandler handler = HeightChanged;
				if (handler != null)
				{
					handler(this, new DockBarRowHeightChangedEventArgs(old, height));
				}
			}
		}

		/// <summary>
		/// Changes the visibility; the event carries the new state, which DockBar uses to grow
		/// (shown) or shrink (hidden) by the row's thickness.
		/// </summary>
		private void SetVisible(bool visible)
		{
			if (visible != m_visible)
			{
				m_visible = visible;
				DockBarRowVisibleChangedEventHandler handler = VisibleChanged;
				if (handler != null)
				{
					handler(this, new DockBarRowVisibleChangedEventArgs(visible));
				}
			}
		}

		private void HookBar(CommandBar bar, bool hook)
		{
			if (hook)
			{
				bar.VisibleChanged += new EventHandler(OnBarVisibleChanged);
			}
			else
			{
				bar.VisibleChanged -= new EventHandler(OnBarVisibleChanged);
			}
		}

		private void OnBarVisibleChanged(object sender, EventArgs e)
		{
			AdjustLayout();
		}

		public void RemoveEvents()
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				HookBar((CommandBar)m_commandBars[i], false);
			}
		}

		/// <summary>
		/// After the row was read back: gives its bars this row and the dock bar as parent.
		/// </summary>
		public void FixUpDockInfo()
		{
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = (CommandBar)m_commandBars[i];
				HookBar(bar, false);
				HookBar(bar, true);
				bar.SetRefToCurrentDockRow(this);
			}
		}

		/// <summary>
		/// Gets the location a bar of a row read back had when it was saved.
		/// </summary>
		public Point GetSavedLocation(int index)
		{
			if (m_savedLocations == null || index < 0 || index >= m_savedLocations.Count)
			{
				return Point.Empty;
			}
			return (Point)m_savedLocations[index];
		}

		public bool GetSavedVisible(int index)
		{
			if (m_savedVisible == null || index < 0 || index >= m_savedVisible.Count)
			{
				return true;
			}
			return (bool)m_savedVisible[index];
		}

		#endregion

		#region Tracking

		/// <summary>
		/// Starts dragging a bar along the row.
		/// </summary>
		public void InitTrack(CommandBar bar)
		{
			m_trackedBar = bar;
		}

		/// <summary>
		/// Moves the dragged bar along the row to the mouse (x, y in the bar's coordinates).
		/// </summary>
		public void TrackCommandBar(int newX, int newY)
		{
			CommandBar bar = m_trackedBar;
			if (bar == null)
			{
				return;
			}
			Point hot = bar.TrackingHotPoint;
			if (IsHorizontal)
			{
				int delta = newX - hot.X;
				if (delta != 0)
				{
					bar.Left = Math.Max(0, Math.Min(Length - bar.Width, bar.Left + delta));
				}
			}
			else
			{
				int delta = newY - hot.Y;
				if (delta != 0)
				{
					bar.Top = Math.Max(0, Math.Min(Length - bar.Height, bar.Top + delta));
				}
			}
			AdjustLayout();
		}

		/// <summary>
		/// Ends the drag; with removeTrackedCommandBar the bar also leaves the row.
		/// </summary>
		public void EndTrack(bool removeTrackedCommandBar)
		{
			CommandBar bar = m_trackedBar;
			m_trackedBar = null;
			if (bar != null && removeTrackedCommandBar)
			{
				RemoveCommandBar(bar);
			}
			else
			{
				AdjustLayout();
			}
		}

		#endregion

		public void Dispose()
		{
			RemoveEvents();
			for (int i = 0; i < m_commandBars.Count; i++)
			{
				CommandBar bar = (CommandBar)m_commandBars[i];
				if (bar.CurrentDockRow == this)
				{
					bar.SetRefToCurrentDockRow(null);
				}
			}
			m_commandBars.Clear();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Orders bars by their offset along the row; a bar being dragged goes before the bars it
		/// overlaps from the left.
		/// </summary>
		private class OffsetComparer : IComparer
		{
			private readonly bool m_horz;
			private readonly CommandBar m_tracked;

			public OffsetComparer(bool horz, CommandBar tracked)
			{
				m_horz = horz;
				m_tracked = tracked;
			}

			public int Compare(object x, object y)
			{
				CommandBar a = (CommandBar)x;
				CommandBar b = (CommandBar)y;
				int oa = m_horz ? a.Left : a.Top;
				int ob = m_horz ? b.Left : b.Top;
				if (oa != ob)
				{
					return oa < ob ? -1 : 1;
				}
				if (a == m_tracked)
				{
					return -1;
				}
				if (b == m_tracked)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
