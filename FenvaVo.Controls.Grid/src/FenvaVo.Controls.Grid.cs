/*
 * Sorts an IList of grid items in place and defines the option enumerations a grid uses. GridSort
 * runs a quicksort over the list given to its constructor. Each comparison first offers the pair
 * to the GridData's custom comparer when EnableCustomSort is on. Otherwise it falls back to
 * IComparable, placing nulls and non-comparable items by the ascending flag. When sort indexes are
 * supplied, they are assigned to the compared items as GridDataRow before CompareTo runs.
 */
namespace FenvaVo.Controls.Grid {
    using System;
    using System.Collections;

    public class GridSort : IDisposable {
        IList m_array;
        bool m_ascending;
        /// <summary>
        /// Handed to compared GridDataRow items before CompareTo; it is null when built with the
        /// three-argument constructor, and then rows are left untouched.
        /// </summary>
        ArrayList m_sortIndexes;
        GridData m_data;

        public GridSort(GridData data, IList list, bool ascending, ArrayList sortIndexes) {
            this.m_array = list;
            this.m_ascending = ascending;
            this.m_sortIndexes = sortIndexes;
            this.m_data = data;
        }

        public GridSort(GridData data, IList list, bool ascending) {
            this.m_array = list;
            this.m_ascending = ascending;
            this.m_sortIndexes = null;
            this.m_data = data;
        }

        private void ReleaseResources() {
        }

        /// <summary>
        /// A list of zero or one item is already ordered, so QuickSort only runs for two or more,
        /// over the inclusive index range 0 to Count - 1.
        /// </summary>
        public void Sort() {
            int c = this.m_array.Count;
            if (c < 2) {
                GC.KeepAlive(this);
                return;
            }
            this.QuickSort(0, c - 1);
        }

        /// <summary>
        /// Sorts the inclusive range ix..jx. The left part of each partition is sorted by a
        /// recursive call, while the right part is handled by the outer loop setting ix = j, so
        /// only one side grows the stack per level.
        /// </summary>
        protected void QuickSort(int ix, int jx) {
            int i, j, k;
            do {
                j = ix;
                i = jx;
                // k holds the index of the pivot, the middle of the range, e.g. 3 for ix 0 and jx
                // 7; the pivot is compared by position, not copied out.
                k = (ix + jx) >> 1;
                do {
                    // Moves j past items that sort before the pivot; the j != k check keeps the
                    // scan from starting on the pivot itself.
                    if (j != k && this.Compare(this.m_array[j], this.m_array[k]) < 0) {
                        do {
                            ++j;
                        }
                        while (this.Compare(this.m_array[j], this.m_array[k]) < 0);
                    }
                    if (i != k && this.Compare(this.m_array[i], this.m_array[k]) > 0) {
                        do {
                            --i;
                        }
                        while (this.Compare(this.m_array[i], this.m_array[k]) > 0);
                    }
                    if (j > i) {
                        break;
                    }
                    this.Exchange(j, i);
                    // The exchange may have moved the pivot, so k follows it to its new index;
                    // otherwise later comparisons would use whatever item now sits at the old
                    // position.
                    if (k == j) {
                        k = i;
                    } else if (k == i) {
                        k = j;
                    }
                    ++j;
                    --i;
                }
                while (j <= i);
                // After partitioning, ix..i holds items not after the pivot and j..jx items not
                // before it.
                if (ix < i) {
                    this.QuickSort(ix, i);
                }
                ix = j;
            }
            while (j < jx);
        }

        /// <summary>
        /// Returns negative, zero or positive for x before, equal to or after y in the current
        /// direction.
        /// </summary>
        protected int Compare(object x, object y) {
            GridData d = this.m_data;
            if (d != null && d.EnableCustomSort) {
                int res = 0;
                // When the custom comparer reports that it handled the pair, its result is
                // returned as is, with no reversal for descending order.
                if (m_data.CompareElements(x, y, ref res)) {
                    GC.KeepAlive(this);
                    return res;
                }
            }

            // When x is not IComparable, it ties only with a null y; otherwise it sorts before y
            // in ascending order and after it in descending order.
            IComparable xc = x as IComparable;
            if (xc == null) {
                if (y == null) {
                    return 0;
                }
                return (this.m_ascending ? -1 : 1);
            }
            // A null y against a comparable x sorts y first when ascending.
            if (y == null) {
                return (this.m_ascending ? 1 : -1);
            }

            ArrayList sortIndexes = this.m_sortIndexes;
            if (sortIndexes != null) {
                GridDataRow xr = x as GridDataRow;
                GridDataRow yr = y as GridDataRow;
                if (x != null) {
                    xr.SortIndexes = sortIndexes;
                    yr.SortIndexes = this.m_sortIndexes;
                }
            }

            // Descending order comes from negating CompareTo, e.g. a result of 1 becomes -1.
            int res2 = (this.m_ascending ? xc.CompareTo(y) : -xc.CompareTo(y));
            GC.KeepAlive(this);
            return res2;
        }

        protected void Exchange(int i, int j) {
            object tmp = this.m_array[i];
            this.m_array[i] = this.m_array[j];
            this.m_array[j] = tmp;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// ReleaseResources runs only on the disposing path, not when called with false.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                this.ReleaseResources();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    public enum BeginEditType : int {
        ReadOnly = 0,
        FirstClick = 1,
        DoubleClick = 2,
        FirstClickOnActive = 3
    }

    public enum CellBorderStyle : int {
        NotSet = 0,
        None = 1,
        Dash = 2,
        DashDot = 3,
        DashDotDot = 4,
        Dot = 5,
        Solid = 6
    }

    /// <summary>
    /// Flags that combine, e.g. Selected | Focused = 40; Normal is 1, so no named state is zero.
    /// </summary>
    [Flags()]
    public enum CellState : int {
        Normal = 1,
        Highlighted = 2,
        Pressed = 4,
        Selected = 8,
        Disabled = 16,
        Focused = 32
    }

    /// <summary>
    /// Flags; None is 0 and each cursor kind has its own bit, so kinds can be combined.
    /// </summary>
    [Flags()]
    public enum CustomCursorType : int {
        None = 0,
        SelectCell = 1,
        SelectColumn = 2,
        SelectRow = 4,
        Cut = 8,
        IBeam = 16
    }

    public enum DeleteKeyHandlerType : int {
        None = 0,
        BeginEdit = 1,
        ClearData = 2,
        DeleteRow = 3
    }

    public enum EnterKeyHandlerType : int {
        None = 0,
        BeginEdit = 1,
        MoveSelectionRight = 2,
        MoveSelectionDown = 3
    }

    /// <summary>
    /// Sorted is SortedAZ | SortedZA (2 + 4 = 6), so a mask test against it matches either
    /// direction; Clear sets all eight low bits.
    /// </summary>
    [Flags()]
    public enum FilterAndSortStatus : int {
        None = 0,
        Filtered = 1,
        SortedAZ = 2,
        SortedZA = 4,
        Sorted = 6,
        Clear = 255
    }

    public enum GridAutoSizeColumnMode : int {
        NotSet = 0,
        None = 1,
        AllCells = 2,
        AllCellsExceptHeader = 3,
        ColumnHeader = 4,
        Fill = 5,
        DisplayedCells = 6,
        DisplayedCellsExceptHeader = 7
    }

    /// <summary>
    /// Combined values add one horizontal and one vertical bit, e.g. MiddleRight 20 =
    /// VerticalCenter 16 + Right 4; HorzAlignFlags 7 and VertAlignFlags 56 mask each group, and
    /// Fill 1024 lies outside both.
    /// </summary>
    [Flags()]
    public enum GridContentAlignmentFlags : int {
        NotSet = 0,
        Left = 1,
        HorizontalCenter = 2,
        Right = 4,
        Top = 8,
        VerticalCenter = 16,
        Bottom = 32,
        TopLeft = 9,
        TopCenter = 10,
        TopRight = 12,
        MiddleLeft = 17,
        MiddleCenter = 18,
        MiddleRight = 20,
        BottomLeft = 33,
        BottomCenter = 34,
        BottomRight = 36,
        VertAlignFlags = 56,
        HorzAlignFlags = 7,
        Fill = 1024
    }

    public enum GridDataType : int {
        NotSet = 0,
        Standard = 1,
        CheckBox = 2,
        PushButton = 3,
        CommandButton = 4,
        Image = 5,
        ImageList = 6,
        ComboBox = 7,
        Hyperlink = 8,
        Custom = 9,
        Color = 10,
        Font = 11,
        FolderPath = 12,
        FilePath = 13,
        SpinButton = 14,
        PasswordEdit = 15,
        Date = 16,
        MaskEdit = 17,
        ImageAndText = 18
    }

    public enum GridElementFillMode : int {
        NotSet = 0,
        NoFill = 1,
        ExcludeGridLines = 2,
        All = 3
    }

    public enum GridFillExtraSpaceMode : int {
        None = 0,
        Headers = 1,
        GridArea = 2,
        All = 3
    }

    /// <summary>
    /// Flags; Standard is 0, meaning none of the options are set.
    /// </summary>
    [Flags()]
    public enum GridFocusedItemAppearance : int {
        Standard = 0,
        NoSelectionFill = 1,
        BorderInMultiSelectionMode = 2,
        BorderAlways = 4
    }

    public enum GridSelectionBorderAppearance : int {
        NoBorder = 0,
        SingleLine = 1,
        Inverted = 2,
        ThickLine = 3
    }

    public enum GridSelectionType : int {
        None = 0,
        Row = 1,
        Cell = 2
    }

    public enum HeaderDragMode : int {
        None = 0,
        DragHeader = 1,
        DragGroup = 2,
        DragFieldChooser = 3
    }

    public enum MouseEventType : int {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDoubleClick = 3
    }

    public enum MouseOverContentFlag : int {
        NotSet = 0,
        OverContent = 1,
        NotOverContent = 2
    }
}
