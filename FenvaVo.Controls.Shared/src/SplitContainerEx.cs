/*
 * Lays out child controls in a tree of cells that grows from one root cell, lets the user drag the
 * splitters between sibling cells, and saves or restores that tree through a formatter. Layout
 * runs from the client rectangle into the root cell through AdjustLayout, which resizes the root,
 * asks it to arrange its children and then repaints. A splitter drag takes three calls:
 * OnMouseDown records the parent cell, the child index and a clamping range; OnMouseMove moves a
 * drag rectangle inside that range through TrackSplitter; OnMouseUp hands the final position to
 * the parent cell and clears the tracking fields. Loading builds a second container from the
 * stream, moves its root cell into this one through Recreate, then disposes that temporary
 * container.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
    [Serializable]
    [Designer(typeof(SplitContainerExDesigner))]
    [Description("Divides a container's display area into two or more resizable cells to which you can add controls.")]
    [LicenseProvider(typeof(DORVANEXLicenseProvider))]
    [DesignerSerializer(typeof(SplitContainerExSerializer), typeof(CodeDomSerializer))]
    [ToolboxBitmap(typeof(SplitContainerEx))]
    
    public class SplitContainerEx : Control, ISupportInitialize, ISerializable
    {
        #region Fields

        private System.ComponentModel.License m_license;

        /// <summary>
        /// Read only once per instance, in the public constructor, so changing it affects only
        /// containers created afterwards.
        /// </summary>
        public static int DefaultSplitterWidth = 4;

        private int m_splitterWidth;

        /// <summary>
        /// Stays false between BeginInit and EndInit and in an instance built by the
        /// deserialization constructor; the public constructor, EndInit and Recreate set it true.
        /// </summary>
        private bool m_initComplete;

        /// <summary>
        /// When true, disposing this control also disposes the root cell. Recreate clears it on the
        /// source container so that a root cell it has handed over survives the disposal of that
        /// container.
        /// </summary>
        private bool m_DeleteRootCell;

        private SplitContainerCell m_rootCell;

        /// <summary>
        /// Holds the parent of the cell whose splitter is being dragged, not the cell itself; it is
        /// null when no drag is in progress.
        /// </summary>
        private SplitContainerCell m_trackedCell;

        /// <summary>
        /// Index, in the tracked parent's CellCollection, of the cell before the dragged splitter;
        /// -1 when idle.
        /// </summary>
        private int m_trackedCellIndex;

        /// <summary>
        /// Current drag rectangle in client coordinates. OnMouseMove and OnMouseUp treat an empty
        /// rectangle as "not dragging".
        /// </summary>
        private Rectangle m_trackedSplitterRect;

        /// <summary>
        /// Range, along the split axis, within which TrackSplitter may place the drag rectangle's
        /// location.
        /// </summary>
        private Rectangle m_trackBounds;

        private Type m_cellType;

        #endregion
        #region Serialize case

        /// <summary>
        /// Restores only the splitter width and the root cell. The instance keeps m_initComplete
        /// and DeleteRootCell false and has no license; LoadState uses it only to carry these two
        /// values into the live control through Recreate. If a read throws, the finally disposes
        /// the base control before the exception propagates.
        /// </summary>
        protected SplitContainerEx(SerializationInfo info, StreamingContext context)
        {
            // Cleared only after every step has succeeded, so an exception at any step disposes
            // the partly built control on its way out.
            bool fDisposeBuffer = true;
		
            try
            {
                this.m_initComplete = false;

                this.m_splitterWidth = info.GetInt32("SplitterWidth");

                this.m_rootCell = (SplitContainerCell)info.GetValue("RootCell", typeof(SplitContainerCell));

                GC.KeepAlive(this);

                fDisposeBuffer = false;
            }
            finally
            {
                if (fDisposeBuffer)
                {
                    base.Dispose(true);
                }
            }			
        }
        #endregion           
        #region Constructors

        public SplitContainerEx()
            : base()
        {
            bool fDisposeBuffer = true;
		
            try
            {
                // A failed validation throws, and the finally block then disposes the control.
                this.m_license = LicenseManager.Validate(typeof(SplitContainerEx), this);

                this.m_cellType = typeof(SplitContainerCell);

                SplitContainerCell cell = new SplitContainerCell(this);
                this.m_rootCell = cell;

                m_rootCell.CalcPadding = CalcCellExtArea.Always; 

                this.m_trackedCell = null;
                // -1 marks that no splitter drag is in progress.
                this.m_trackedCellIndex = -1;

                this.m_splitterWidth = SplitContainerEx.DefaultSplitterWidth;

                // A new container owns its root cell and disposes it along with itself.
                this.DeleteRootCell = true;

                this.m_initComplete = true;

                fDisposeBuffer = false;
            }
            finally
            {
                if (fDisposeBuffer)
                {
                    base.Dispose(true);
                }
            }			
        }  

        #endregion

        /// <summary>
        /// Called from Dispose(true); apart from keeping the object alive, its only work is
        /// disposing the root cell when this container owns it.
        /// </summary>
        private void removeEventHandlers()
        {
            if (this.DeleteRootCell)
            {
                if (this.m_rootCell != null) 
                    this.m_rootCell.Dispose();
            }

            GC.KeepAlive(this);
        }


        #region Events
       #endregion

        #region Destructor
        #endregion

        #region Properties

        [Browsable(false)]
        public bool InitComplete
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_initComplete;
            }
        }
     
        /// <summary>
        /// There is no setter; the Content visibility makes the designer serialize the cell's own
        /// members in place.
        /// </summary>
        [Category("Data")]
        [Description("The root cell of cell collection.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SplitContainerCell RootCell
        {
            get
            {
                return this.m_rootCell;
            }
        }

        [Category("Behavior")]
        [Description("Default width of splitters between cells.")]
        [DefaultValue(4)]
        public int SplitterWidth
        {
            get
            {
                return this.m_splitterWidth;
            }
            set
            {
                // Assigning the current value does nothing; a new value forces a layout pass.
                if (this.m_splitterWidth != value)
                {
                    this.m_splitterWidth = value;

                    this.AdjustLayout(true);
                }
            }
        }

        [Browsable(false)]
        public bool DeleteRootCell
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_DeleteRootCell;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_DeleteRootCell = value;
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The stream must hold a SplitContainerEx or a derived type, otherwise the cast throws. A
        /// null result makes Recreate do nothing. The temporary container is disposed after
        /// Recreate has cleared its DeleteRootCell, so the cell now held by this control is not
        /// disposed with it.
        /// </summary>
        public void LoadState(IFormatter formatter, Stream stream)
        {
            SplitContainerEx controlManager = (SplitContainerEx)formatter.Deserialize(stream);
            
            this.Recreate(controlManager);

            if (controlManager != null)
                controlManager.Dispose();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// A missing file returns silently and leaves the current layout unchanged. Any error while
        /// opening or reading is shown in a message box rather than thrown, and the stream is
        /// closed on both paths.
        /// </summary>
        public void LoadState(string fileName)
        {
            string filePath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), fileName);

            if (!System.IO.File.Exists(filePath))
            {
                GC.KeepAlive(this);

                return;
            }

            Stream stream = null;

            try
            {
                IFormatter formatter = new SoapFormatter();
                // Passing this control's runtime type lets a state written by a derived container
                // class bind as well.
                formatter.Binder = new StateBinder(this.GetType());
                stream = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                this.LoadState(formatter, stream);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message.ToString());
            }
            
            if (stream != null)
                stream.Close();

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The formatter calls GetObjectData, so only the splitter width and the root cell tree are
        /// written.
        /// </summary>
        public void SaveState(IFormatter formatter, Stream stream)
        {
            formatter.Serialize(stream, this);
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file; errors are reported in a message box, and
        /// the stream is closed afterwards.
        /// </summary>
        public void SaveState(string fileName)
        {
            Stream stream = null;

            try
            {
                IFormatter formatter = new SoapFormatter();
                stream = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
                this.SaveState(formatter, stream);
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message.ToString());
            }
            
            if (stream != null)
                stream.Close();

            GC.KeepAlive(this);
        }

        // A state file holds only what SaveState writes: the container, its cells and their
        // rectangles and paddings. Any other type the file names is refused, not created.
        private sealed class StateBinder : SerializationBinder
        {
            private Type m_containerType;

            public StateBinder(Type containerType)
            {
                this.m_containerType = containerType;
            }

            /// <summary>
            /// Matches on the full type name and the simple assembly name only, so an assembly
            /// string that carries a version and a public key still binds on its name alone. The
            /// first entry of the list is the container's runtime type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in new Type[] { this.m_containerType, typeof(SplitContainerEx), typeof(SplitContainerCell), typeof(Rectangle), typeof(Padding) })
                {
                    if (type.FullName == typeName && type.Assembly.GetName().Name == new System.Reflection.AssemblyName(assemblyName).Name)
                        return type;
                }
                // In LoadState(string) this exception is caught and shown in a message box like
                // any other load error.
                throw new SerializationException("A split container state cannot hold " + typeName + ".");
            }
        }
		
        #endregion

        #region Helpers
        /// <summary>
        /// Takes over the source's root cell instead of copying it: the cell is re-parented to this
        /// control and the source stops owning it. The cell then fixes up its controls, and a
        /// normal, unforced layout pass follows.
        /// </summary>
        public void Recreate(SplitContainerEx srcContainer)
        {
            if (srcContainer != null)
            {
                this.m_splitterWidth = srcContainer.SplitterWidth;

                this.m_rootCell = srcContainer.RootCell;
                this.m_rootCell.SetParentContainer(this);

                srcContainer.DeleteRootCell = false;

                // The source came from the deserialization constructor with this flag false, so it
                // is set here before the layout pass.
                this.m_initComplete = true;
                
                this.m_rootCell.FixUpControl();
                this.AdjustLayout(false);
            }
        }

        /// <summary>
        /// Searches only the direct children of this control and returns the first whose Name
        /// equals the argument exactly, or null when none match.
        /// </summary>
        public Control FindControl (string name)
        {
            for (int idx = 0; idx < this.Controls.Count; idx++)
            {
                if (this.Controls[idx].Name == name)
                {
                    Control retControl = this.Controls[idx];
                    GC.KeepAlive(this);
                    return retControl;
                }
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// With force set, the root cell is first given a rectangle one pixel larger on every side
        /// and then the real one, so it receives a different rectangle even when the client size
        /// has not changed. Example: a 200x100 client area gives (-1,-1,202,102) and then
        /// (0,0,200,100).
        /// </summary>
        public void AdjustLayout([MarshalAs(UnmanagedType.U1)] bool force)
        {
            if (this.m_rootCell != null)
            {
                Rectangle rect = this.ClientRectangle;

                if (force)
                {
                    rect.Inflate(1, 1);
                    this.m_rootCell.Resize(rect);

                    rect.Inflate(-1, -1);
                    this.m_rootCell.Resize(rect);
                }
                else
                {
                    this.m_rootCell.Resize(rect);
                }

                // The cells are arranged after resizing, and Refresh then repaints the control at
                // once.
                this.m_rootCell.AdjustLayout();

                Refresh();
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// The background is filled through the VisualManager instance, and the root cell then
        /// draws onto the same Graphics.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = this.ClientRectangle;
            VisualizationDefBase def = new VisualizationDefBase(e.Graphics, rect, this);

            VisualManager.GetInstance().OnFillSplitContainerBackground(def);

            this.m_rootCell.OnDraw(e.Graphics);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// While the top-level form is minimized no layout pass runs, so the cells are not resized
        /// to the minimized client area.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) 
        {
            Form theForm = this.TopLevelControl as Form;

            if (theForm != null && theForm.WindowState == FormWindowState.Minimized)
            {
                GC.KeepAlive(this);
                return;
            }

            this.AdjustLayout(false);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // These styles are set after the control's handle exists.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // GlobalSettings.DesignMode is static, so the container created most recently decides
            // its value.
            GlobalSettings.DesignMode = this.DesignMode;

            GC.KeepAlive(this);
        }  

        /// <summary>
        /// Only a press on a splitter whose cell is not FixedSize starts a drag. The splitter lies
        /// between the hit cell and the next sibling at index + 1. If that neighbor is fixed, the
        /// range has zero length and the splitter cannot move. Otherwise the range covers both
        /// cells minus their minimum sizes and the splitter width.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            SplitContainerHitTest hitTest = SplitContainerHitTest.Cell;
            Point pt = e.Location;
            SplitContainerCell cell = this.m_rootCell.HitTest(pt, ref hitTest);
            if (cell == null || (cell != null && hitTest != SplitContainerHitTest.Splitter) || cell.FixedSize)
            {
                GC.KeepAlive(this);
                return;
            }

            SplitContainerCell parentCell = cell.ParentCell;
            this.m_trackedCell = parentCell;
            this.m_trackedCellIndex = parentCell.CellCollection.IndexOf(cell);

            // Construct the splitter rectangle
            Rectangle rcSplitter = parentCell.BuildSplitterRect(cell);
            this.m_trackedSplitterRect = rcSplitter;

            // Construct the moving range
            bool fVertical = (parentCell.Orientation == Orientation.Vertical);
            SplitContainerCell nextCell = parentCell.CellCollection[this.m_trackedCellIndex + 1];
            if (nextCell.FixedSize)
            {
                this.m_trackBounds = this.m_trackedSplitterRect;

                if (fVertical)
                    this.m_trackBounds.Width = 0;
                else
                    this.m_trackBounds.Height = 0;
            }
            else
            {
                Rectangle rc2 = nextCell.Bounds;
                Rectangle rcTotal = Rectangle.Union(cell.Bounds, rc2);
                this.m_trackBounds = rcTotal;

                Size min1 = cell.GetMinSize();

                Size min2 = nextCell.GetMinSize();

                // Example, vertical: cell at X 0 with width 100 and next cell at X 104 with width
                // 100 give a union at X 0 with width 204. With min widths 20 and 30, X becomes 20
                // and the width becomes 204 - 50 - 4 = 150. The splitter's left edge can then
                // reach 170, leaving 204 - 174 = 30 for the next cell.
                if (fVertical)
                {
                    this.m_trackBounds.X += min1.Width;

                    int nWidth = this.m_trackBounds.Width - min1.Width - min2.Width;

                    this.m_trackBounds.Width = nWidth - this.SplitterWidth;
                }
                else
                {
                    this.m_trackBounds.Y += min1.Height;

                    int nHeight = this.m_trackBounds.Height - min1.Height - min2.Height;

                    this.m_trackBounds.Height = nHeight - this.SplitterWidth;
                }
            }

            // Draws the first drag rectangle in screen coordinates; TrackSplitter and OnMouseUp
            // redraw it at this same position before moving it.
            DrawManager.DrawDragRect(this.RectangleToScreen(this.m_trackedSplitterRect));

            GC.KeepAlive(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // If it is tracking, track it
            if (this.m_trackedCell != null && this.m_trackedCellIndex != -1 && !this.m_trackedSplitterRect.IsEmpty)
            {
                Point pt1 = e.Location;
                this.TrackSplitter(pt1);

                GC.KeepAlive(this);
                return;
            }

            SplitContainerHitTest fHit = SplitContainerHitTest.Cell;
            Point pt = e.Location;
            SplitContainerCell cel = this.m_rootCell.HitTest(pt, ref fHit);
            if (cel == null || (cel != null && fHit != SplitContainerHitTest.Splitter) 
                || cel.FixedSize)
            {
                Cursor = Cursors.Arrow;

                GC.KeepAlive(this);
                return;
            }

            // A vertical parent places its cells side by side, so its splitters move along X and
            // get the VSplit cursor.
            Cursor newCursor;
            if (cel.ParentCell.Orientation == Orientation.Vertical)
            {
                newCursor = Cursors.VSplit;
            }
            else
            {
                newCursor = Cursors.HSplit;
            }

            Cursor = newCursor;

            GC.KeepAlive(this);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // The change is committed only if a drag rectangle exists and the mouse is still
            // captured. The rectangle is redrawn at its last position, and its location is passed
            // to the parent cell together with the index.
            if (!this.m_trackedSplitterRect.IsEmpty && this.Capture)
            {
                DrawManager.DrawDragRect(this.RectangleToScreen(this.m_trackedSplitterRect));

                Point pt = this.m_trackedSplitterRect.Location;

                this.m_trackedCell.MoveSplitter(pt, this.m_trackedCellIndex);

                // In the designer, reporting the change marks the component as modified so the new
                // splitter position is serialized.
                if (this.DesignMode)
                {
                    IComponentChangeService changeService =
                        this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

                    if (changeService != null)
                    {
                        changeService.OnComponentChanged(this, null, null, null);
                    }
                }
            }

            // Tracking is reset on every release, so a release without a drag changes nothing.
            this.m_trackedCell = null;
            this.m_trackedCellIndex = -1;
            this.m_trackedSplitterRect = Rectangle.Empty;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = Cursors.Arrow;

            GC.KeepAlive(this);
        }
        #endregion 

        #region helpers
        /// <summary>
        /// Clamps the pointer's coordinate on the split axis to m_trackBounds and keeps the other
        /// coordinate. The pointer gives the rectangle's left or top edge. Example: bounds X 20
        /// with width 150 and pointer X 185 give 170; pointer X 5 gives 20.
        /// </summary>
        protected virtual void TrackSplitter(Point pt)
        {
            Point point = this.m_trackedSplitterRect.Location;

            if (this.m_trackedCell.Orientation == Orientation.Vertical)
            {
                if (pt.X < this.m_trackBounds.Left)
                    point.X = this.m_trackBounds.Left;				
                else if (pt.X > this.m_trackBounds.Right)
                    point.X = this.m_trackBounds.Right;				
                else
                    point.X = pt.X;				
            }
            else
            {
                if (pt.Y < this.m_trackBounds.Top)
                    point.Y = this.m_trackBounds.Top;				
                else if (pt.Y > this.m_trackBounds.Bottom)
                    point.Y = this.m_trackBounds.Bottom;				
                else
                    point.Y = pt.Y;				
            }

            // The old rectangle is redrawn before the move and the new one after it, always in
            // screen coordinates.
            DrawManager.DrawDragRect(this.RectangleToScreen(this.m_trackedSplitterRect));
            this.m_trackedSplitterRect.Location = point;
            DrawManager.DrawDragRect(this.RectangleToScreen(this.m_trackedSplitterRect));

            GC.KeepAlive(this);
        }
        #endregion 

        #region ISupportInitialize Members

        /// <summary>
        /// Designer-generated code calls this before setting properties and EndInit after them.
        /// </summary>
        public virtual void BeginInit()
        {
            this.m_initComplete = false;
        }

        /// <summary>
        /// Initial cell lengths are computed only after every property has been assigned, and the
        /// layout follows from them.
        /// </summary>
        public virtual void EndInit()
        {
            this.m_initComplete = true;
            this.m_rootCell.SetInitialLength();    
            this.AdjustLayout(false);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The keys must match those read by the deserialization constructor; the root cell is
        /// stored as SplitContainerCell.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SplitterWidth", this.m_splitterWidth);
            info.AddValue("RootCell", this.m_rootCell, typeof(SplitContainerCell));

            GC.KeepAlive(this);
        }
        #endregion 
        
        #region Dispose

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // On the disposing path the root cell is disposed when owned, and the finally block
            // makes sure base disposal still runs if that throws. The finalizer path leaves the
            // cell alone.
            if (disposing)
            {
                try
                {
                    this.removeEventHandlers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion
    }
}
