/*
 * Lays out a tree of split panels: each cell either hosts one embedded control or divides its
 * inner area among child cells held in m_cells, placed side by side along X when Orientation is
 * Vertical and stacked along Y otherwise, with SplitterWidth gaps between them. Resize,
 * ResizeProportional and Move set this cell's bounds and then recurse into the children, while
 * CalcInternalRect removes border and padding according to CalcBorder and CalcPadding. Layout work
 * is skipped until the parent container reports InitComplete, and property changes ask the
 * container to run AdjustLayout. Serialization writes child cells recursively and stores the
 * embedded control only by name, so FixUpControl must run once the container is set to resolve it
 * again.
 */
namespace FenvaVo.Controls.Shared
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;

	/// <summary>
	/// A node of the split layout; it is kept out of the toolbox and the component tray and is
	/// edited through its own designer.
	/// </summary>
	[
	Serializable(),
	Designer(typeof(SplitContainerCellDesigner)),
	DesignTimeVisible(false),
	ToolboxItem(false)
	]
	public class SplitContainerCell :
		Component, ISerializable
	{
		#region IDisposable implementation
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool bVal)
		{
			if (bVal)
			{
				try
				{
					NativeDispose();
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
		#endregion //IDisposable implementation

		#region ISerializable implementation
		/// <summary>
		/// Rebuilds a cell from the keys written by GetObjectData. Init(false) runs first so
		/// m_cells exists before children are added. m_parentContainer is still null here, so the
		/// Orientation setter triggers no layout pass and no control is reparented.
		/// </summary>
		protected SplitContainerCell(SerializationInfo info, StreamingContext context)
		{
			bool initSuccess = false;
			try
			{
				Init(false);

				// int, number of cells in the collection
				int nCellCount = (int)info.GetInt32("CellCount");
				for (int i = 0; i < nCellCount; i++)
				{
					// Child keys are "Cell0", "Cell1" and so on in index order, so the collection
					// keeps the order in which it was saved.
					SplitContainerCell cell = (SplitContainerCell)info.GetValue("Cell" + (string)i.ToString(), typeof(SplitContainerCell));
					m_cells.Add(cell);
				}
				info.GetInt32("InitialLength");
				// Orientation is stored as a bool, true meaning Vertical.
				bool bCollVertical = (bool)info.GetBoolean("Orientation");
				if (bCollVertical)
				{
					Orientation = Orientation.Vertical;
				}
				else
				{
					Orientation = Orientation.Horizontal;
				}
				m_bounds = (Rectangle)info.GetValue("Bounds", typeof(System.Drawing.Rectangle));
				m_visible = (bool)info.GetBoolean("Visible");
				m_embeddedControlName = (string)info.GetString("EmbeddedControlName");
				m_borderSize = (Padding)info.GetValue("BorderSize", typeof(System.Windows.Forms.Padding));
				m_cellPadding = (Padding)info.GetValue("CellPadding", typeof(System.Windows.Forms.Padding));
				// Enum values are stored as names and parsed with the shared serialization
				// culture, so text written by ConvertToString in GetObjectData is read back as the
				// same value.
				EnumConverter converter = new EnumConverter(typeof(CalcCellExtArea));
				string strClacBorder = (string)info.GetString("CalcBorder");
				m_calcBorder = (CalcCellExtArea)converter.ConvertFromString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, strClacBorder);
				string strCalcPadding = (string)info.GetString("CalcPadding");
				m_calcPadding = (CalcCellExtArea)converter.ConvertFromString(null, FenvaVo.Shared.GlobalSettings.SerializationCulture, strCalcPadding);

				// GC.KeepAlive keeps this object reachable up to this point; it has no effect on
				// any result.
				GC.KeepAlive(this);

				initSuccess= true;
			}
			finally
			{
				// If any read fails, the partly built component is disposed before the exception
				// propagates; calling base.Dispose rather than this class's Dispose skips
				// NativeDispose.
				if (!initSuccess)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion //ISerializable implementation

		/// <summary>
		/// Creates a cell with no container, so layout side effects stay off until
		/// SetParentContainer is called.
		/// </summary>
		public SplitContainerCell()
		{
			bool initSuccess = false;
			try
			{
				m_parentContainer = null;
				Init(true);

				initSuccess = true;
			}
			finally
			{
				if (!initSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		public SplitContainerCell(SplitContainerEx parent)
		{
			bool initSuccess = false;
			try
			{
				m_parentContainer = parent;
				Init(true);

				initSuccess = true;
			}
			finally
			{
				if (!initSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Wraps an existing control: Init hides it and reparents it onto the container when one is
		/// given.
		/// </summary>
		public SplitContainerCell(SplitContainerEx parent, Control embeddedControl)
		{
			bool initSuccess = false;
			try
			{
				m_parentContainer = parent;
				m_control = embeddedControl;
				Init(false);

				initSuccess = true;
			}
			finally
			{
				if (!initSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Resets the cell to defaults: vertical orientation, a 1-pixel border on every side, 2x2
		/// bounds, a 1x1 minimum size, and border and padding counted only while the cell has no
		/// children. It then creates the child collection and subscribes to its changes.
		/// </summary>
		public virtual void Init([MarshalAs(UnmanagedType.U1)] bool createEmbeddedPanel)
		{
			m_orientation = Orientation.Vertical;
			m_borderSize.All = 1;
			m_parentCell = null;
			m_lastResizedCell = -1;

			m_bounds = new Rectangle(0, 0, 2, 2);
			m_minSize = new Size(1, 1);

			FixedSize = false;
			CalcBorder = CalcCellExtArea.EmptyCollectionOnly;
			CalcPadding = CalcCellExtArea.EmptyCollectionOnly;

			// The collection gets both the container and this cell as owner.
			m_cells = new SplitContainerCellCollection(m_parentContainer, this);
			m_cells.CollectionChanged += new FenvaVo.Shared.CollectionChangedHandler(this.OnCellCollectionChanged);

			Control embeddedControl = m_control;
			if (embeddedControl != null)
			{
				// The embedded control starts hidden.
				embeddedControl.Visible = false;
				SplitContainerEx parentContainer = m_parentContainer;
				if (parentContainer != null)
				{
					m_control.Parent = parentContainer;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Disposes the embedded control, which the cell treats as its own, then unhooks and
		/// disposes the child collection. Removing a new delegate instance works because delegates
		/// compare equal by target and method.
		/// </summary>
		private void NativeDispose()
		{
			Control embeddedControl = m_control;
			if (embeddedControl != null)
			{
				embeddedControl.Dispose();
			}

			m_cells.CollectionChanged -= new FenvaVo.Shared.CollectionChangedHandler(this.OnCellCollectionChanged);
			SplitContainerCellCollection cells = m_cells;
			if ((object)cells != null)
			{
				cells.Dispose();
			}
			GC.KeepAlive(this);
		}

		#region Properties

		[
		RefreshProperties(RefreshProperties.All),
		Description("Defines the layout of nested cells. It's recommended to set this property before adding new cells.")
		]
		public Orientation Orientation
		{
			get
			{
				return m_orientation;
			}
			set
			{
				// The equality check avoids a full container layout pass when the value does not
				// change; the other layout setters follow the same pattern.
				if (m_orientation != value)
				{
					m_orientation = value;

					SplitContainerEx parent = m_parentContainer;
					if (parent != null)
					{
						parent.AdjustLayout(true);
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Collection of split panels (cells).")
		]
		public SplitContainerCellCollection CellCollection
		{
			get
			{
				return m_cells;
			}
		}

		[
		RefreshProperties(RefreshProperties.All),
		Description("Current bounds of the cell in parent client coordinates.")
		]
		public Rectangle Bounds
		{
			get
			{
				return m_bounds;
			}
		}

		[
		RefreshProperties(RefreshProperties.All),
		Description("Size of border drawn around the cell. Can be adjusted for each side.")
		]
		public Padding BorderSize
		{
			get
			{
				return m_borderSize;
			}
			set
			{
				if (m_borderSize != value)
				{
					m_borderSize = value;

					SplitContainerEx parent = m_parentContainer;
					if (parent != null)
					{
						parent.AdjustLayout(true);
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		RefreshProperties(RefreshProperties.All),
		Description("Spacing between cell interior and border. Can be adjusted for each side.")
		]
		public Padding CellPadding
		{
			get
			{
				return m_cellPadding;
			}
			set
			{
				if (m_cellPadding != value)
				{
					m_cellPadding = value;

					SplitContainerEx parent = m_parentContainer;
					if (parent != null)
					{
						parent.AdjustLayout(true);
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		Description("Reference to the parent cell")
		]
		public SplitContainerCell ParentCell
		{
			get
			{
				return m_parentCell;
			}
		}

		[
		DefaultValue(CalcCellExtArea.EmptyCollectionOnly),
		RefreshProperties(RefreshProperties.All),
		Description("Defines conditions when the border sould be calculated and drawn.")
		]
		public CalcCellExtArea CalcBorder
		{
			get
			{
				return m_calcBorder;
			}
			set
			{
				if (value != m_calcBorder)
				{
					m_calcBorder = value;

					SplitContainerEx parent = m_parentContainer;
					if (parent != null)
					{
						parent.AdjustLayout(true);
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		DefaultValue(CalcCellExtArea.EmptyCollectionOnly),
		RefreshProperties(RefreshProperties.All),
		Description("Defines conditions when the cell padding sould be calculated.")
		]
		public CalcCellExtArea CalcPadding
		{
			get
			{
				return m_calcPadding;
			}
			set
			{
				if (value != m_calcPadding)
				{
					m_calcPadding = value;

					SplitContainerEx parent = m_parentContainer;
					if (parent != null)
					{
						parent.AdjustLayout(true);
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		Description("Reference to embedded control.")
		]
		public Control EmbeddedControl
		{
			get
			{
				return m_control;
			}
			set
			{
				if (!ReferenceEquals(m_control, value))
				{
					m_control = value;

					if (value != null)
					{
						value.Parent = m_parentContainer;
						Rectangle intRect = CalcInternalRect();
						m_control.Bounds = intRect;
					}
				}
				GC.KeepAlive(this);
			}
		}

		[
		Description("Defines initial width or height of the cell."),
		RefreshProperties(RefreshProperties.All)
		]
		public int InitialLength
		{
			get { return m_initialLength; }
			set { m_initialLength = value; }
		}

		[Description("Fixed cells can't be stretched by its slider.")]
		[DefaultValue(false)]
		public bool FixedSize
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_fixedSize; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_fixedSize = value; }
		}
		#endregion //Properties

		#region Manage parents
		/// <summary>
		/// Passes the container to the embedded control and, through the collection, to the whole
		/// subtree.
		/// </summary>
		public void SetParentContainer(SplitContainerEx value)
		{
			m_parentContainer = value;
			Control embeddedControl = m_control;
			if (embeddedControl != null)
			{
				embeddedControl.Parent = value;
			}
			m_cells.SetParentContainer(value);
			GC.KeepAlive(this);
		}

		public SplitContainerEx GetParentContainer()
		{
			return m_parentContainer;
		}

		public void SetParentCell(SplitContainerCell value)
		{
			m_parentCell = value;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsDesignMode()
		{
			return (DesignMode);
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the border through VisualManager when IsCalcBorder holds, then draws children
		/// recursively over it, and in design mode draws a selection outline when this cell is
		/// selected.
		/// </summary>
		public virtual void OnDraw(Graphics grph)
		{
			CalcInternalRect();

			if (IsCalcBorder())
			{
				FenvaVo.Visualization.DrawObjectBorderDef visEntry = new FenvaVo.Visualization.DrawObjectBorderDef(grph, m_bounds, this);
				visEntry.BorderSize = m_borderSize;
				FenvaVo.Visualization.VisualManager.GetInstance().OnDrawSplitControlCellBorders(visEntry);
			}

			for (int i = 0; i < m_cells.Count; i++)
			{
				m_cells[i].OnDraw(grph);
			}
			if (DesignMode &&
				(GetService(typeof(ISelectionService)) as ISelectionService).GetComponentSelected(this))
			{
				// Example: bounds (0,0,100,50) inflated by -2 give (2,2,96,46), minus 1 gives
				// (2,2,95,45); DrawRectangle covers width+1 pixels, so the outline spans x 2..97.
				Rectangle selRect = Bounds;
				selRect.Inflate(-2, -2);
				selRect.Width = selRect.Width - 1;
				selRect.Height = selRect.Height - 1;
				grph.DrawRectangle(Pens.Black, selRect);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Fits the embedded control to the inner rectangle and recurses into children without
		/// changing any bounds.
		/// </summary>
		public virtual void AdjustLayout()
		{
			if (m_control != null)
			{
				Rectangle intRect = CalcInternalRect();
				m_control.Bounds = intRect;
			}
			for (int i = 0; i < m_cells.Count; i++)
			{
				m_cells[i].AdjustLayout();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets this cell's bounds and spreads the gained or lost length along the split axis among
		/// non-fixed children in proportion to their lengths, with rounding remainders given to one
		/// cell. Example: new inner width 300, splitter 4, two children 100 wide, old inner width
		/// 204: added 96, scale 47.06, each gains 47, and the missing 2 go to the first cell,
		/// giving 149+4+147=300.
		/// </summary>
		public virtual Rectangle Resize(Rectangle bounds)
		{
			bool bHorizontalMode;
			int nAddedSpace;
			SplitContainerEx parentContainer = m_parentContainer;
			// Before the container has finished initialising, the bounds are returned unchanged.
			if (parentContainer?.InitComplete == true)
			{
				int nInitialLength = InitialLength;

				// Vertical orientation means children sit side by side, so widths are distributed.
				bHorizontalMode = (Orientation == Orientation.Vertical) ? true : false;
				bounds = NormalizeRect(bounds);

				// In design mode the current length is recorded as InitialLength, measured along
				// the parent cell's axis when nested and along this cell's own axis at the root.
				if (FenvaVo.Shared.GlobalSettings.DesignMode)
				{
					if (ParentCell != null)
					{
						InitialLength = ParentCell.Orientation == Orientation.Vertical ? bounds.Width : bounds.Height;
					}
					else
					{
						InitialLength = bHorizontalMode ? bounds.Width : bounds.Height;
					}
				}

				int cellCount = m_cells.Count;
				// Total splitter gap space, for example 3 children with width 4 give 8.
				int paddingScale = m_parentContainer.SplitterWidth * (cellCount - 1);

				// Computed from the old bounds, before m_bounds is replaced, and clamped to at
				// least one pixel per child plus splitters; it becomes the base for nFreeLength.
				Rectangle intRect = CalcInternalRect();

				if (bHorizontalMode)
				{
					int totalMinWidth = paddingScale + m_cells.Count;

					if (intRect.Width < totalMinWidth)
					{
						intRect.Width = m_cells.Count + paddingScale;
					}
				}
				else
				{
					int totalMinHeight = paddingScale + m_cells.Count;

					if (intRect.Height < totalMinHeight)
					{
						intRect.Height = m_cells.Count + paddingScale;
					}
				}

				m_bounds = bounds;
				Rectangle intRectDest = CalcInternalRect();

				int nMaxLength = 0;
				int nFixedLength = 0;

				// First pass: stretch each child over the full cross axis and sum the current
				// lengths along the split axis.
				if (m_cells.Count > 0)
				{
					for (int i = 0; i < m_cells.Count; i++)
					{
						SplitContainerCell cell = m_cells[i];
						Rectangle rectCell = cell.Bounds;

						if (bHorizontalMode)
						{
							// Vertical fill
							rectCell.Y = intRectDest.Top;
							rectCell.Height = intRectDest.Height;
							nMaxLength += rectCell.Width;

							if (cell.FixedSize)
							{
								nFixedLength += rectCell.Width;
							}
						}
						else
						{
							// Horizontal fill
							rectCell.X = intRectDest.Left;
							rectCell.Width = intRectDest.Width;
							nMaxLength += rectCell.Height;

							if (cell.FixedSize)
							{
								nFixedLength += rectCell.Height;
							}
						}

						// Preliminary resize the cell
						cell.Resize(rectCell);
					}

					// nAddedSpace is what the children must gain when positive or give up when
					// negative to fill the new inner length.
					nMaxLength = paddingScale + nMaxLength;
					int nFreeLength;
					if (bHorizontalMode)
					{
						nAddedSpace = intRectDest.Width - nMaxLength;
						nFreeLength = intRect.Width - nFixedLength;
					}
					else
					{
						nAddedSpace = intRectDest.Height - nMaxLength;
						nFreeLength = intRect.Height - nFixedLength;
					}

					// If extra space exists, distribute it among the cells
					if (nFreeLength > 0 && nAddedSpace != 0)
					{
						// Calculate the scale at which to adjust cell widths
						double nScale = (nAddedSpace * 100.0) / nFreeLength;

						int nFillerInAllCells = 0;
						SplitContainerCell cellFillerMax = null;
						// Sentinels: when growing, cellFillerMax ends as the smallest cell after
						// scaling; when shrinking, as the largest. That cell absorbs the rounding
						// remainder.
						int nFillerTmpMax = 65535;
						int nFillerTmpMin = 0;

						for (int n = 0; n < m_cells.Count; n++)
						{
							SplitContainerCell cell = m_cells[n];
							if (cell.FixedSize)
							{
								continue;
							}

							Rectangle rectCell = cell.Bounds;

							// Apply the scale to the cell
							int fillerInCell;
							if (bHorizontalMode)
							{
								fillerInCell = (int)((rectCell.Width * nScale) / 100.0);
								rectCell.Width = rectCell.Width + fillerInCell;

								if (rectCell.Width < nFillerTmpMax && nAddedSpace > 0)
								{
									nFillerTmpMax = rectCell.Width;
									cellFillerMax = cell;
								}
								if (rectCell.Width > nFillerTmpMin && nAddedSpace < 0)
								{
									nFillerTmpMin = rectCell.Width;
									cellFillerMax = cell;
								}
							}
							else
							{
								fillerInCell = (int)((rectCell.Height * nScale) / 100.0);
								rectCell.Height = rectCell.Height + fillerInCell;

								if (rectCell.Height < nFillerTmpMax && nAddedSpace > 0)
								{
									nFillerTmpMax = rectCell.Height;
									cellFillerMax = cell;
								}
								if (rectCell.Height > nFillerTmpMin && nAddedSpace < 0)
								{
									nFillerTmpMin = rectCell.Height;
									cellFillerMax = cell;
								}
							}

							nFillerInAllCells += fillerInCell;
							cell.Resize(rectCell);
						}

						// The small widths can cause some round errors.Adjust the
						// widths of the cells to eliminate the round errors.

						if (nFillerInAllCells != nAddedSpace && cellFillerMax != null)
						{
							// Sum of truncated fillers differs from the target; the difference
							// goes to one cell so the lengths add up exactly.
							int nFillerDelta = nAddedSpace - nFillerInAllCells;
							Rectangle rectCell = cellFillerMax.Bounds;
							if (bHorizontalMode)
							{
								rectCell.Width = rectCell.Width + nFillerDelta;
							}
							else
							{
								rectCell.Height = rectCell.Height + nFillerDelta;
							}
							cellFillerMax.Resize(rectCell);
						}

						// Move lays the resized children end to end from this cell's origin.
						Point ptLoc = m_bounds.Location;
						Move(ptLoc);

					}
					else
					{
						// No free length or no change: children are only repositioned, and the
						// design-time change notice below is skipped.
						Point ptLoc = m_bounds.Location;
						Move(ptLoc);
						GC.KeepAlive(this);
						return m_bounds;
					}
				}

				// Tells the designer that InitialLength changed so the new value gets serialized.
				if (DesignMode && InitialLength != nInitialLength)
				{
					IComponentChangeService svc = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					svc?.OnComponentChanged(this, null, null, null);
				}

				return m_bounds;
			}
			else
			{
				GC.KeepAlive(this);
				return m_bounds;
			}

		}

		/// <summary>
		/// Sets bounds and splits the inner length equally among children, with the division
		/// remainder given to the last child; this runs only for cells without an embedded control.
		/// Example: inner width 301, splitter 4, 3 cells: size 97, extra 2, widths 97, 97, 99 at
		/// offsets 0, 101, 202.
		/// </summary>
		public virtual Rectangle ResizeProportional(Rectangle bounds)
		{
			SplitContainerEx parentContainer = m_parentContainer;
			if (parentContainer?.InitComplete == true)
			{
				bounds = NormalizeRect(bounds);
				m_bounds = bounds;

				Rectangle r = CalcInternalRect();

				if (m_control == null && m_cells.Count > 0)
				{
					bool horz = Orientation == Orientation.Vertical;
					for (int i = 0; i < m_cells.Count; i++)
					{
						SplitContainerCell cell = m_cells[i];
						Rectangle rr = cell.Bounds;
						if (horz)
						{
							// Vertical fill
							rr.Y = r.Top;
							rr.Height = r.Height;
						}
						else
						{
							// Horizontal fill
							rr.X = r.Left;
							rr.Width = r.Width;
						}

						// Preliminary resize the cell
						cell.Resize(rr);
					}
					int cellCount = m_cells.Count - 1;
					int padding = m_parentContainer.SplitterWidth * cellCount;
					int size;
					int sliceExtra;
					if (horz)
					{
						size = (r.Width - padding) / m_cells.Count;
						sliceExtra = (r.Width - padding) % m_cells.Count;
					}
					else
					{
						size = (r.Height - padding) / m_cells.Count;
						sliceExtra = (r.Height - padding) % m_cells.Count;
					}

					Rectangle lastPlacedRect = new Rectangle();
					for (int i = 0; i < m_cells.Count; i++)
					{
						SplitContainerCell cell = m_cells[i];
						Rectangle rr = cell.Bounds;
						if (horz)
						{
							// Vertical fill
							rr.Width = size;
							if (i == m_cells.Count - 1)
							{
								rr.Width += sliceExtra;
							}
							// On the first iteration lastPlacedRect is still default and empty, so
							// the first cell starts at the inner left edge.
							if (!lastPlacedRect.IsEmpty)
							{
								rr.X = m_parentContainer.SplitterWidth + lastPlacedRect.Right;
							}
							else
							{
								rr.X = r.Left;
							}
						}
						else
						{
							// Horizontal fill
							rr.Height = size;
							if (i == m_cells.Count - 1)
							{
								rr.Height += sliceExtra;
							}
							if (!lastPlacedRect.IsEmpty)
							{
								rr.Y = m_parentContainer.SplitterWidth + lastPlacedRect.Bottom;
							}
							else
							{
								rr.Y = r.Top;
							}
						}

						// Resize the cell
						cell.Resize(rr);
						lastPlacedRect = rr;
					}
				}
				GC.KeepAlive(this);
				return m_bounds;
			}
			else
			{
				GC.KeepAlive(this);
				return m_bounds;
			}
		}

		/// <summary>
		/// Moves this cell's origin and keeps its size, then places children end to end along the
		/// split axis with SplitterWidth gaps, recursively; without a container nothing happens.
		/// </summary>
		public virtual void Move(Point location)
		{
			if (m_parentContainer != null)
			{
				bool horz = Orientation == Orientation.Vertical;
				m_bounds.Location = location;
				Rectangle r = CalcInternalRect();

				Rectangle lastPlacedRect = default;
				if (m_cells.Count > 0)
				{
					for (int i = 0; i < m_cells.Count; i++)
					{
						SplitContainerCell cell = m_cells[i];
						Rectangle rr = cell.Bounds;
						if (horz)
						{
							// Vertical layout
							if (!lastPlacedRect.IsEmpty)
							{
								rr.X = m_parentContainer.SplitterWidth + lastPlacedRect.Right;
							}
							else
							{
								rr.X = r.Left;
							}
							rr.Y = r.Top;
						}
						else
						{
							// Horizontal layout
							if (!lastPlacedRect.IsEmpty)
							{
								rr.Y = m_parentContainer.SplitterWidth + lastPlacedRect.Bottom;
							}
							else
							{
								rr.Y = r.Top;
							}
							rr.X = r.Left;
						}

						Point ptLoc = rr.Location;
						cell.Move(ptLoc);
						lastPlacedRect = rr;
					}
				}
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Shrinks bounds by border and padding, each counted only when IsCalcBorder or
		/// IsCalcPadding holds. Example: bounds (10,10,100,50) with border 1 and padding 2 on all
		/// sides give (13,13,94,44); the result is not clamped, so small bounds can yield negative
		/// sizes.
		/// </summary>
		public Rectangle CalcInternalRect()
		{
			Padding bsize;
			if (IsCalcBorder())
			{
				bsize = m_borderSize;
			}
			else
			{
				bsize = default(Padding);
			}

			Padding cpad;
			if (IsCalcPadding())
			{
				cpad = m_cellPadding;
			}
			else
			{
				cpad = default(Padding);
			}

			Rectangle r = m_bounds;

			r.X = bsize.Left + cpad.Left + r.X;
			r.Width = r.Width - bsize.Left - bsize.Right - cpad.Left - cpad.Right;

			r.Y = bsize.Top + cpad.Top + r.Y;
			r.Height = r.Height - bsize.Top - bsize.Bottom - cpad.Top - cpad.Bottom;
			GC.KeepAlive(this);
			return r;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsCalcBorder()
		{
			// Always gives true, EmptyCollectionOnly gives true only with no children, and any
			// other value gives false.
			bool res = CalcBorder == CalcCellExtArea.Always || (CalcBorder == CalcCellExtArea.EmptyCollectionOnly && m_cells.Count == 0);
			GC.KeepAlive(this);
			return res;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsCalcPadding()
		{
			bool res = CalcPadding == CalcCellExtArea.Always || (CalcPadding == CalcCellExtArea.EmptyCollectionOnly && m_cells.Count == 0);
			GC.KeepAlive(this);
			return res;
		}
		#endregion //Drawing

		#region Splitting
		/// <summary>
		/// Returns the deepest leaf cell under pt with ht set to Cell, or the cell before a
		/// splitter gap with ht set to Splitter. Children are checked before splitters. Null is
		/// returned, and ht left unchanged, when pt is outside or falls on no child or splitter,
		/// such as the border area.
		/// </summary>
		public virtual SplitContainerCell HitTest(Point pt, ref SplitContainerHitTest ht)
		{
			if (!m_bounds.Contains(pt))
			{
				GC.KeepAlive(this);
				return null;
			}
			if (m_cells.Count == 0)
			{
				ht = SplitContainerHitTest.Cell;
				GC.KeepAlive(this);
				return this;
			}

			for (int i = 0; i < m_cells.Count; i++)
			{
				SplitContainerCell cell = m_cells[i].HitTest(pt, ref ht);

				if (cell != null)
				{
					return cell;
				}
			}
			for (int i = 0; i < m_cells.Count - 1; i++)
			{
				SplitContainerCell cell = m_cells[i];
				Rectangle rectSplitter = BuildSplitterRect(cell);

				if (rectSplitter.Contains(pt))
				{
					ht = SplitContainerHitTest.Splitter;
					GC.KeepAlive(this);
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// The gap after cell: for Vertical, a strip starting at the cell's right edge,
		/// SplitterWidth wide and as tall as the cell. Example: cell (0,0,97,200) with splitter 4
		/// gives (97,0,4,200). Empty when there is no container.
		/// </summary>
		public Rectangle BuildSplitterRect(SplitContainerCell cell)
		{
			SplitContainerEx parentContainer = m_parentContainer;
			if (parentContainer == null)
			{
				return Rectangle.Empty;
			}
			Rectangle r = default(Rectangle);
			if (Orientation == Orientation.Vertical)
			{
				Rectangle a = cell.Bounds;
				Rectangle b;
				b = cell.Bounds;
				Point prt = new Point(b.Right, a.Top);
				r.Location = prt;
				var c = cell.Bounds;
				Size sz = new Size(m_parentContainer.SplitterWidth, c.Height);
				r.Size = sz;
			}
			else
			{
				Rectangle a = cell.Bounds;
				Rectangle b;
				b = cell.Bounds;
				Point p = new Point(b.Left, a.Bottom);
				r.Location = p;
				var c = cell.Bounds;
				Size sz = new Size(c.Width, m_parentContainer.SplitterWidth);
				r.Size = sz;
			}
			GC.KeepAlive(this);
			return r;
		}

		/// <summary>
		/// Drags the splitter after cellIndex to location, resizing that cell and the next one
		/// while the next cell's far edge stays fixed. Example: rects (0,0,100,h) and
		/// (104,0,100,h), splitter 4, min width 3, drag to X=250: the first is clamped to width 197
		/// and the second becomes (201,0,3,h).
		/// </summary>
		public void MoveSplitter(Point location, int cellIndex)
		{
			if (cellIndex != (m_cells.Count - 1) && cellIndex >= 0)
			{
				SplitContainerEx parentContainer = m_parentContainer;
				if (parentContainer != null)
				{
					Rectangle unionRect = default(Rectangle);
					SplitContainerCell cell1 = m_cells[cellIndex];
					SplitContainerCell cell2 = m_cells[cellIndex + 1];

					if (cell2.FixedSize)
					{
						GC.KeepAlive(this);
						return;
					}

					Rectangle rect1 = cell1.Bounds;
					Rectangle rect2 = cell2.Bounds;
					// The union of the old rectangles is kept so the later invalidation covers
					// both old and new areas; Update then repaints at once.
					unionRect = Rectangle.Union(rect1, rect2);

					Size min1 = cell1.GetMinSize();
					Size min2 = cell2.GetMinSize();
					if (Orientation == Orientation.Vertical)
					{
						rect1.Width = location.X - rect1.Left;

						int max = rect2.Right - min2.Width;
						if (rect1.Right > max)
						{
							int newMax = rect2.Right - min2.Width - m_parentContainer.SplitterWidth;
							rect1.Width = newMax - rect1.Left;
						}

						if (rect1.Width < min1.Width)
						{
							rect1.Width = min1.Width;
						}

						int right = rect2.Right;
						rect2.X = m_parentContainer.SplitterWidth + rect1.Right;
						rect2.Width = right - rect2.X;
					}
					else
					{
						rect1.Height = location.Y - rect1.Top;

						int max = rect2.Bottom - min2.Height;
						if (rect1.Bottom > max)
						{
							int newMax = rect2.Bottom - min2.Height - m_parentContainer.SplitterWidth;
							rect1.Height = newMax - rect1.Top;
						}

						if (rect1.Height < min1.Height)
						{
							rect1.Height = min1.Height;
						}

						int bottom = rect2.Bottom;
						rect2.Y = m_parentContainer.SplitterWidth + rect1.Bottom;
						rect2.Height = bottom - rect2.Y;
					}

					cell1.Resize(rect1);
					cell2.Resize(rect2);

					cell1.AdjustLayout();
					cell2.AdjustLayout();

					unionRect = Rectangle.Union(rect1, unionRect);
					unionRect = Rectangle.Union(rect2, unionRect);

					parentContainer.Invalidate(unionRect);
					parentContainer.Update();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Applies InitialLength to width when the parent cell is vertical, else to height; the
		/// root cell's bounds stay as they are. Recurses into all children.
		/// </summary>
		public void SetInitialLength()
		{
			if (ParentCell != null)
			{
				SplitContainerCell parent = ParentCell;
				if (parent.Orientation == Orientation.Vertical)
				{
					m_bounds.Width = InitialLength;
				}
				else
				{
					m_bounds.Height = InitialLength;
				}
			}

			for (int k = 0; k < m_cells.Count; k++)
			{
				m_cells[k].SetInitialLength();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Resolves the stored control name through the container's FindControl, replacing
		/// m_control with the result, and recurses; it is meant to run after deserialization once
		/// the container is set.
		/// </summary>
		public void FixUpControl()
		{
			if (m_embeddedControlName != null && m_embeddedControlName.Length > 0)
			{
				SplitContainerEx parent = m_parentContainer;
				if (parent != null)
				{
					m_control = parent.FindControl(m_embeddedControlName);
					if (m_control != null)
					{
						m_control.Parent = m_parentContainer;
					}
				}
			}

			for (int i = 0; i < m_cells.Count; i++)
			{
				m_cells[i].FixUpControl();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Minimum size plus border and padding on both sides of each axis, whatever CalcBorder and
		/// CalcPadding say; the defaults give 3x3.
		/// </summary>
		public Size GetMinSize()
		{
			int xPadding = m_cellPadding.Bottom + m_cellPadding.Top + m_borderSize.Top + m_borderSize.Bottom;
			int yPadding = m_cellPadding.Right + m_cellPadding.Left + m_borderSize.Left + m_borderSize.Right;
			Size sz = new Size(m_minSize.Width + yPadding, m_minSize.Height + xPadding);
			GC.KeepAlive(this);
			return sz;
		}

		/// <summary>
		/// On add, a first child takes the whole inner rectangle, and later adds re-split equally
		/// only in design mode. On remove, design mode splits equally, otherwise Resize spreads the
		/// freed length proportionally.
		/// </summary>
		private void OnCellCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Add)
			{
				Rectangle intRect = CalcInternalRect();
				if (m_cells.Count == 1)
				{
					// This is the first cell in the collection
					m_cells[0].Resize(intRect);
				}
				else if (FenvaVo.Shared.GlobalSettings.DesignMode)
				{
					SplitContainerEx parentContainer = m_parentContainer;
					if (parentContainer?.InitComplete == true)
					{
						ResizeProportional(m_bounds);
						m_parentContainer.Refresh();
					}
				}
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				if (FenvaVo.Shared.GlobalSettings.DesignMode)
				{
					ResizeProportional(m_bounds);
				}
				else
				{
					Resize(m_bounds);
				}
			}

			SplitContainerEx parentContainer2 = m_parentContainer;
			if (parentContainer2?.InitComplete == true)
			{
				m_parentContainer.Refresh();
			}
			GC.KeepAlive(this);
		}

		// Set the cell size to meet the minimum size requirements.
		private Rectangle NormalizeRect(Rectangle rect)
		{
			Size szMin = GetMinSize();

			if (rect.Width < szMin.Width)
			{
				rect.Width = szMin.Width;
			}
			if (rect.Height < szMin.Height)
			{
				rect.Height = szMin.Height;
			}

			// m_maxSize is empty by default, meaning no upper limit.
			if (m_maxSize.IsEmpty)
			{
				GC.KeepAlive(this);
				return rect;
			}

			if (rect.Width > m_maxSize.Width)
			{
				rect.Width = m_maxSize.Width;
			}
			if (rect.Height > m_maxSize.Height)
			{
				rect.Height = m_maxSize.Height;
			}
			GC.KeepAlive(this);
			return rect;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool ShouldSerializeEmbeddedControl()
		{
			bool res = m_control != null;
			return res;
		}
		#endregion //Splitting

		#region ISerializable Members
		/// <summary>
		/// Writes the keys read by the deserialization constructor. The control is stored by Name,
		/// as an empty string when there is none, which FixUpControl skips.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("CellCount", (int)m_cells.Count);
			for (int i = 0; i < m_cells.Count; i++)
			{
				SplitContainerCell cell = m_cells[i];
				info.AddValue("Cell" + (string)i.ToString(), cell, typeof(SplitContainerCell));
			}
			int nCellLength;
			if (Orientation == Orientation.Vertical)
			{
				nCellLength = m_bounds.Height;
			}
			else
			{
				nCellLength = m_bounds.Width;
			}
			info.AddValue("InitialLength", nCellLength);
			bool bVertOrientation;
			if (Orientation == Orientation.Vertical)
			{
				bVertOrientation = true;
			}
			else
			{
				bVertOrientation = false;
			}

			info.AddValue("Orientation", bVertOrientation);
			info.AddValue("Bounds", m_bounds, typeof(System.Drawing.Rectangle));
			info.AddValue("Visible", m_visible);

			Control embeddedControl = m_control;
			string strEmbeddedControlName;
			if (embeddedControl != null)
			{
				strEmbeddedControlName = embeddedControl.Name;
			}
			else
			{
				strEmbeddedControlName = "";
			}

			info.AddValue("EmbeddedControlName", strEmbeddedControlName);
			info.AddValue("BorderSize", m_borderSize, typeof(System.Windows.Forms.Padding));
			info.AddValue("CellPadding", m_cellPadding, typeof(System.Windows.Forms.Padding));
			EnumConverter converter = new EnumConverter(typeof(CalcCellExtArea));
			info.AddValue("CalcBorder", converter.ConvertToString(m_calcBorder));
			info.AddValue("CalcPadding", converter.ConvertToString(m_calcPadding));
			GC.KeepAlive(this);
		}
		#endregion

		#region Data Members
		// About this SplitContainerCell
		private Orientation m_orientation;
		/// <summary>
		/// Child cells; each needs a non-null collection from Init before any other member runs.
		/// </summary>
		private SplitContainerCellCollection m_cells;
		/// <summary>
		/// Bounds in parent client coordinates.
		/// </summary>
		private Rectangle m_bounds;
		private Control m_control;

		// Parenting
		private SplitContainerEx m_parentContainer;
		private SplitContainerCell m_parentCell;
		/// <summary>
		/// Only copied through serialization.
		/// </summary>
		private bool m_visible;
		private Padding m_borderSize;
		private Padding m_cellPadding;
		private Size m_minSize;
		private Size m_maxSize;
		private CalcCellExtArea m_calcBorder;
		private CalcCellExtArea m_calcPadding;

		private int m_lastResizedCell;
		/// <summary>
		/// Set only by deserialization and read by FixUpControl.
		/// </summary>
		private string m_embeddedControlName;
		private int m_initialLength;
		private bool m_fixedSize;
		#endregion //Data Members

	}
}
