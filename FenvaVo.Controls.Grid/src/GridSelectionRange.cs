/*
 * Describes a selection between two corners, Start and End, whose X is a column and Y a row, with
 * (-1, -1) marking an unset corner. Every change to a corner re-runs Normalize, which keeps StartN
 * and EndN as the same block with each axis in ascending order and negative values raised to 0;
 * Contains, ToRectangle and the IsInRange checks read only those normalized corners. Three mode
 * flags choose whether Contains tests columns, rows or the whole block. Each setter that changes a
 * value, and CopyFrom when anything differs, tells the owning grid through
 * RaiseSelectionChangedEvent; a range with no grid raises nothing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FenvaVo.Controls.Grid
{
	[Serializable]
	public class GridSelectionRange
	{
		private Point m_start;
		private Point m_end;
		private Point m_normalStart;
		private Point m_normalEnd;

        /// <summary>
        /// Not serialized, so a deserialized range has no grid and raises no selection events.
        /// </summary>
        [NonSerialized]
        private GridControl m_grid;

		private bool m_isColumnRange;
		private bool m_isRowRange;
		private bool m_isFullRange;

		public GridSelectionRange()
		{
			this.Init();
		}

		public GridSelectionRange(GridControl grid)
		{
			this.m_grid = grid;
			this.Init();
		}

		public GridSelectionRange(GridControl grid, GridSelectionRange rangeSrc)
		{
			this.m_grid = grid;
			if (rangeSrc != null)
			{
				this.CopyFrom(rangeSrc);
			}
			else
			{
				this.Init();
			}
		}

		/// <summary>
		/// Marks both corners unset and selects full mode; the row and column flags and the
		/// normalized corners keep their values, and no event is raised.
		/// </summary>
		public void Init()
		{
			this.m_start = new Point(-1, -1);
			this.m_end = new Point(-1, -1);
			this.m_isFullRange = true;
		}

		public bool IsRowRange
		{
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isRowRange;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Turning a mode on turns the other two off, while turning it off leaves them as
                // they are; so all three can be false, and then Contains matches nothing.
                if (this.m_isRowRange != value)
                {
                    this.m_isRowRange = value;
                    if (value)
                    {
                        this.m_isColumnRange = false;
                        this.m_isFullRange = false;
                    }
                    GridControl grid = this.m_grid;
                    if (grid != null)
                    {
                        grid.RaiseSelectionChangedEvent(this);
                    }
                }
            }
		}

		public bool IsColumnRange
		{
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isColumnRange;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (this.m_isColumnRange != value)
                {
                    this.m_isColumnRange = value;
                    if (value)
                    {
                        this.m_isRowRange = false;
                        this.m_isFullRange = false;
                    }
                    GridControl grid = this.m_grid;
                    if (grid != null)
                    {
                        grid.RaiseSelectionChangedEvent(this);
                    }
                }
            }
        }

		public bool IsFullRange
		{
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isFullRange;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (this.m_isFullRange != value)
                {
                    this.m_isFullRange = value;
                    if (value)
                    {
                        this.m_isRowRange = false;
                        this.m_isColumnRange = false;
                    }
                    GridControl grid = this.m_grid;
                    if (grid != null)
                    {
                        grid.RaiseSelectionChangedEvent(this);
                    }
                }
            }
		}

		public Point Start
		{
			get
			{
				return this.m_start;
			}

			set
			{
				if (this.m_start != value)
				{
					// Normalize runs before the event, so handlers already see StartN and EndN for
					// the new corner.
					this.m_start = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public int StartX
        {
            get
            {
                int x = this.m_start.X;
                GC.KeepAlive(this);
                return x;
            }

			set
			{
				if (this.m_start.X != value)
				{
					// Assigning X of the field works because m_start is a field, not a property
					// copy; the other coordinate setters rely on the same.
					this.m_start.X = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public int StartY
		{
			get
			{
				int y = this.m_start.Y;
                GC.KeepAlive(this);
                return y;
            }

			set
			{
				if (this.m_start.Y != value)
				{
					this.m_start.Y = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public Point End
		{
			get
			{
				return this.m_end;
			}

			set
			{
				if (value != this.m_end)
				{
					this.m_end = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public int EndX
		{
			get
			{
				int x = this.m_end.X;
                GC.KeepAlive(this);
                return x;
            }

			set
			{
				if (this.m_end.X != value)
				{
					this.m_end.X = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public int EndY
		{
			get
			{
				int y = this.m_end.Y;
                GC.KeepAlive(this);
                return y;
            }

			set
			{
				if (this.m_end.Y != value)
				{
					this.m_end.Y = value;
					this.Normalize();
					GridControl grid = this.m_grid;
					if (grid != null)
					{
						grid.RaiseSelectionChangedEvent(this);
					}
				}
			}
		}

		public Point StartN
		{
			get
			{
				return this.m_normalStart;
			}
		}

		public Point EndN
		{
			get
			{
				return this.m_normalEnd;
			}
		}

		public bool IsEmpty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Empty when either corner is fully unset; a corner such as (-1, 3) does not count
                // as unset.
                bool x =
                    ((this.m_start.X == -1 && this.m_start.Y == -1) || (this.m_end.X == -1 && this.m_end.Y == -1));
                GC.KeepAlive(this);
                return x;
            }
        }

		public bool IsSingleCell
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool x = !this.IsEmpty && (this.m_start == this.m_end);
                GC.KeepAlive(this);
                return x;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(Point pt)
		{
			if (this.IsEmpty)
			{
				return false;
			}
            // Column mode checks only X, row mode only Y, full mode both. With Start (3, 5) and
            // End (1, 2) the normalized corners are (1, 2) and (3, 5); in row mode (10, 4) is
            // inside because 4 lies in 2..5, while in full mode it is outside because 10 is beyond
            // 3.
            bool x = (this.m_isColumnRange && pt.X >= this.m_normalStart.X && 
				      pt.X <= this.m_normalEnd.X) ||
					 (this.m_isRowRange && pt.Y >= this.m_normalStart.Y && 
				      pt.Y <= this.m_normalEnd.Y) ||
					(this.m_isFullRange && pt.X >= this.m_normalStart.X && 
					 pt.Y >= this.m_normalStart.Y && 
					 pt.X <= this.m_normalEnd.X && 
					 pt.Y <= this.m_normalEnd.Y);
            GC.KeepAlive(this);
            return x;
        }

		public Rectangle ToRectangle()
		{
            // Ends are inclusive, hence the + 1: corners (1, 2) and (3, 5) give X 1, Y 2, width 3
            // and height 4.
            Rectangle rect = new Rectangle(this.m_normalStart.X, 
                                           this.m_normalStart.Y, 
                                           this.m_normalEnd.X - this.m_normalStart.X + 1,
									       this.m_normalEnd.Y - this.m_normalStart.Y + 1);
            GC.KeepAlive(this);
            return rect;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IntersectsWith(GridSelectionRange range)
		{
			if (range == null)
			{
				return false;
			}
			// Compares the cell blocks only; the mode flags of both ranges are ignored.
			bool result = this.ToRectangle().IntersectsWith(range.ToRectangle());
            GC.KeepAlive(this);
            return result;
		}

		/// <summary>
		/// Does nothing on an empty range, which keeps the previous normalized corners. Example:
		/// Start (4, -1) and End (2, 3) are not empty; X is swapped to 2..4, Y stays -1..3, and the
		/// negative start is raised, giving StartN (2, 0) and EndN (4, 3).
		/// </summary>
		public void Normalize()
		{
			if (!this.IsEmpty)
			{
				this.m_normalStart = this.m_start;
				this.m_normalEnd = this.m_end;
				if (this.m_start.X > this.m_end.X)
				{
					this.m_normalStart.X = this.m_end.X;
					this.m_normalEnd.X = this.m_start.X;
				}
				if (this.m_start.Y > this.m_end.Y)
				{
					this.m_normalStart.Y = this.m_end.Y;
					this.m_normalEnd.Y = this.m_start.Y;
				}
				if (this.m_normalStart.Y < 0)
				{
					this.m_normalStart.Y = 0;
				}
				if (this.m_normalStart.X < 0)
				{
					this.m_normalStart.X = 0;
				}
				if (this.m_normalEnd.Y < 0)
				{
					this.m_normalEnd.Y = 0;
				}
				if (this.m_normalEnd.X < 0)
				{
					this.m_normalEnd.X = 0;
				}
            }
            GC.KeepAlive(this);
        }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsInRangeX(int value)
		{
			// Uses the normalized corners only; neither IsEmpty nor the mode flags are checked.
			bool result = 
				this.m_normalStart.X <= value && value <= this.m_normalEnd.X;
            GC.KeepAlive(this);
            return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsInRangeY(int value)
		{
			bool result = 
				this.m_normalStart.Y <= value && value <= this.m_normalEnd.Y;
            GC.KeepAlive(this);
            return result;
        }

		/// <summary>
		/// src must not be null; the copying constructor checks that before calling. The grid link
		/// is not copied, so any event goes to this range's own grid.
		/// </summary>
		public void CopyFrom(GridSelectionRange src)
		{
			bool isModified = false;
			if (this.m_start != src.m_start)
			{
				this.m_start = src.m_start;
				isModified = true;
			}
			if (this.m_end != src.m_end)
			{
				this.m_end = src.m_end;
				isModified = true;
			}
			this.Normalize();
			if (this.m_isColumnRange != src.m_isColumnRange)
			{
				this.m_isColumnRange = src.m_isColumnRange;
				isModified = true;
			}
			if (this.m_isRowRange != src.m_isRowRange)
			{
				this.m_isRowRange = src.m_isRowRange;
				isModified = true;
			}
			// A change of the full flag raises the event by itself; otherwise the method returns
			// early when nothing else changed. So one event is raised when any corner or flag
			// differs, and none when all match.
			if (this.m_isFullRange != src.m_isFullRange)
			{
				this.m_isFullRange = src.m_isFullRange;
			}
			else if (!isModified)
			{
				return;
			}
			GridControl grid = this.m_grid;
			if (grid != null)
			{
				grid.RaiseSelectionChangedEvent(this);
            }
        }

        /// <summary>
        /// Tells equal from unequal only: the result is 0 when both are null or all corners and
        /// flags match, and 1 otherwise, never negative, so it gives no order between ranges.
        /// </summary>
        public static int Compare(GridSelectionRange range1, GridSelectionRange range2)
        {
            if (range1 == null)
            {
                if (range2 == null)
                {
                    return 0;
                }
                return 1;
            }

            if (range2 == null)
            {
                return 1;
            }
            int x;
            if ((range1.m_start != range2.m_start) || (range1.m_end != range2.m_end) ||
                (range1.m_isFullRange != range2.m_isFullRange) ||
                (range1.m_isColumnRange != range2.m_isColumnRange) ||
                (range1.m_isRowRange != range2.m_isRowRange))
            {
                x = 1;
            }
            else
            {
                x = 0;
            }

            return x;
        }
	}
}
