namespace FenvaVo.Controls.Grid
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.Serialization;
	using System.Globalization;
	using System.Reflection;
	using System.Resources;
	using System.IO;
	using System.Threading;
	using FenvaVo.Controls.Shared;
	using FenvaVo.Visualization;

	/// <summary>
	/// Represents the GridControl class.
	/// </summary>
	public partial class GridControl: Control, ISupportInitialize, ISerializable, IToolTipInfoProvider
	{
		/// <summary>
		/// Performs filtering of the specified column.
		/// This method raises the Filter event.
		/// </summary>
		/// <param name="e">A GridFilterEventArgs object that contains the event data.</param>
		protected virtual void OnFilter(GridFilterEventArgs e) => raise_Filter(this, e);

		/// <summary>
		/// For internal usage only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFilterMenuNeeded(GridFilterMenuNeededEventArgs e) => raise_FilterMenuNeeded(this, e);

		private void ColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (m_initialized)
			{
				if (e.PropertyName == "Width")
				{
					// A non-zero counter means the grid itself is resizing columns. Reacting to
					// those width changes would feed back into the resize, so they are ignored.
					if (0 == m_autoResizingColumns)
					{
						if (sender is GridColumn changedColumn)
						{
							if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill)
							{
								int sizeToFill = m_rectHeader.Width - m_nonFillColumnWidth;
								// When there is no room left for fill columns (header width equals
								// the non-fill width), the divisor is zero and the weight keeps
								// its previous value.
								try
								{
									// Weight is the column's share of the fill area scaled to
									// 0..65535. For example, a 100 px column in 400 px of fill
									// space gets 100 * 65535 / 400 = 16383. The multiplication
									// runs before the division so small widths do not truncate to
									// zero.
									changedColumn.Weight = changedColumn.Width * ushort.MaxValue / sizeToFill;
								}
								catch (DivideByZeroException)
								{
									// Do nothing if divide by zero.
								}
							}
							else
							{
								// Y of -1 marks a column-only change, so only merged cells that
								// span this column are resized.
								Point changedPoint = new Point(m_columns.IndexOf(changedColumn), -1);
								UpdateMergedCellSize(changedPoint, false, true, false);
								ResetTotalColumnWidth();
								ResetColumnPageCount();
							}
						}

						AdjustLayout();
					}
					else
					{
						return;
					}
				}
				else if (e.PropertyName == "Weight")
				{
					// Weight changes made during an automatic resize are ignored for the same
					// reason as width changes.
					if (0 == m_autoResizingColumns)
					{
						GridColumn changedColumn = sender as GridColumn;
						if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill)
						{
							ResizeColumnsFill(ResizeColumnsFillMode.InitialPlacement, changedColumn);
							AdjustLayout();
						}
					}
					else
					{
						return;
					}
				}
				else if (e.PropertyName == "Highlighted" || e.PropertyName == "HighlightedFilterBox")
				{
					Invalidate(m_rectHeader);
					Update();
					return;
				}
				else if (e.PropertyName == "FilterSortStatus")
				{
					if (SortedColumn != null)
					{
						OnSortedColumnChanged(EventArgs.Empty);
					}

					return;
				}
				else if (e.PropertyName == "Visible" 
					|| e.PropertyName == "Image"
					|| e.PropertyName == "ShowImage"
					|| e.PropertyName == "ShowText")
				{
					// -1 marks the header height as stale, so it is recomputed on the next layout;
					// image and text visibility change the header's required height.
					m_headerHeight = -1;

					ResetTotalColumnWidth();
					ResetColumnPageCount();
					ResetTotalVisibleColumnCount();

					if (sender is GridColumn changedColumn)
					{
						if (AutoSizeColumnMode == GridAutoSizeColumnMode.Fill && 0 == m_autoResizingColumns)
						{
							int sizeToFill = m_rectHeader.Width - m_nonFillColumnWidth;
							// As in the Width branch, a zero fill size leaves the weight at its
							// previous value.
							if (sizeToFill != 0)
							{
								changedColumn.Weight = changedColumn.Width * ushort.MaxValue / sizeToFill;
							}

							ResizeColumnsFill(ResizeColumnsFillMode.InitialPlacement, null);
						}
					}

					AdjustLayout();
				}
				else if (e.PropertyName == "IsFrozen")
				{
					// Column is frozen.
					// Move this column up the list if needed.
					if (sender is GridColumn changedColumn)
					{
						// Events are suspended while the column is moved so that the remove and
						// insert do not run ColumnCollectionChanged, which would shift data
						// indexes and resync the data.
						ColumnCollection.DisableEvents = true;
						ColumnCollection.Remove(changedColumn);

						// The column is removed first, so the last frozen index is found without
						// it. It is then placed just after the frozen block, which keeps all
						// frozen columns contiguous at the front.
						int frozenIndex = FindLastFrozenColumnIndex();
						ColumnCollection.Insert(frozenIndex + 1, changedColumn);

						ColumnCollection.DisableEvents = false;
					}

					ResetTotalVisibleColumnCount();
					ResetTotalColumnWidth();
					ResetColumnPageCount();
					AdjustGridColumns(true);
					AdjustLayout();
				}

				Refresh();
			}
		}

		private void ColumnCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Collection changes made before the data exists, for example during designer
			// initialization, are not synced with the data.
			if (m_dataCreated)
			{
				GridColumn column = e.Element as GridColumn;
				if (column == null)
				{
					return;
				}

				if (AllowInsertDeleteColumns)
				{
					int indexColumn = column.DataIndex;
					if (CollectionChangeAction.Add == e.Action
						|| CollectionChangeAction.Remove == e.Action)
					{
						bool add = CollectionChangeAction.Add == e.Action;
						// On removal, merged cells are updated while the column's old data index
						// is still valid; on add, they are updated only after the data has been
						// resynced.
						if (!add)
						{
							UpdateMergedCells(column, add);
						}

						// This step shifts the data indexes of the other columns around
						// indexColumn. For an added column, its own index is restored afterwards
						// in case the shift moved it.
						UpdateColumnDataIndexes(add, indexColumn);

						if (add)
						{
							column.DataIndex = indexColumn;
						}

						// The data store inserts or removes the cell at indexColumn in every row,
						// so row items stay aligned with the column data indexes.
						GridControlData?.SyncWithColumns(indexColumn, add);

						if (add)
						{
							UpdateMergedCells(column, add);
						}

						UpdateChildCells();
					}
				}

				ResetTotalVisibleColumnCount();
				ResetTotalColumnWidth();
				m_totalVisibleColumns = GetVisibleColumnCount();
				AdjustGridColumns(true);
				Refresh();
			}
		}

		private void GroupColumnsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
		}

		private void RowPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Flags for a Filtered change: if filtered rows are hidden, the row total changes; if
			// they are only marked, only merged cell sizes need updating.
			int hideFiltered = GridControlData.HideFilteredRows && e.PropertyName == "Filtered" ? 1 : 0;
			int dontHideFiltered = !GridControlData.HideFilteredRows && e.PropertyName == "Filtered" ? 1 : 0;

			if (m_mergedCells.Count > 0)
			{
				if (e.PropertyName == "Height" || e.PropertyName == "AutoFitContent" ||
					e.PropertyName == "ContentHeight" || 0 != dontHideFiltered)
				{
					if (sender is GridDataRow changedRow)
					{
						// X of -1 marks a row-only change for the merged cell update.
						Point changedPoint = new Point(-1, GridControlData.RowCollection.IndexOf(changedRow));

						UpdateMergedCellSize(changedPoint, false, false, true);
					}
				}
			}

			if (e.PropertyName == "Visible" || e.PropertyName == "Height" 
				|| e.PropertyName == "AutoFitContent" 
				|| e.PropertyName == "ContentHeight"
				|| 0 != hideFiltered)
			{
				ResetTotalRowHeight();
				ResetRowPageCount();
				ResetTotalVisibleRowCount();
				AdjustLayout(true, true, true, true);
				Refresh();
			}

			if (e.PropertyName == "PreviewData" || e.PropertyName == "EnablePreviewPane" ||
				e.PropertyName == "NumberOfPreviewRows")
			{
				if (EnablePreviewPane)
				{
					ResetTotalRowHeight();
					ResetRowPageCount();
					ResetTotalVisibleRowCount();
				}
			}
		}

		private void RowCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (CollectionChangeAction.Add == e.Action)
			{
				GridDataRow row = e.Element as GridDataRow;
				if (row == null)
				{
					// Rows must be GridDataRow; any other element added to the row collection
					// throws.
					throw new InvalidCastException("Attempt to add a row of invalid type.");
				}

				// Group nodes hold no per-column items, so only data rows are padded.
				if (!(typeof(GroupNode).IsInstanceOfType(row)))
				{
					// A data row with fewer items than there are columns is padded with empty
					// items, so every column index has a cell. Extra items are left in place.
					int colCountDiff = ColumnCollection.Count - row.ItemCollection.Count;
					if (colCountDiff > 0)
					{
						for (int i = colCountDiff; i > 0; i--)
						{
							GridDataItem item = new GridDataItem();
							row.ItemCollection.Add(item);
						}
					}
				}
			}

			if (e.Element is GridDataRow row2)
			{
				if (CollectionChangeAction.Add == e.Action
					|| CollectionChangeAction.Remove == e.Action)
				{
					int add = CollectionChangeAction.Add == e.Action ? 1 : 0;
					UpdateMergedCells(row2, 0 != add);
				}

				// Reset row count and height.
				ResetTotalRowHeight();
				ResetRowPageCount();
				ResetTotalVisibleRowCount();

				if (CollectionChangeAction.Remove == e.Action)
				{
					// Update the focused item - the underlying row could have been deleted.
					if (m_focusedItemLocation.Y >= GridControlData.GetRowCount())
					{
						m_focusedItemLocation.Y = GridControlData.GetRowCount() - 1;
					}

					// Update the current selection - the underlying rows could have been deleted.
					if (CurrentSelection != null)
					{
						// Selection ends that fall past the new row count are pulled back to the
						// clamped focused row.
						if (CurrentSelection.StartY >= GridControlData.GetRowCount())
						{
							CurrentSelection.StartY = m_focusedItemLocation.Y;
						}
						if (CurrentSelection.EndY >= GridControlData.GetRowCount())
						{
							CurrentSelection.EndY = m_focusedItemLocation.Y;
						}
					}
				}
			}
		}

		private void GridDataGroupCollectionChanged(object sender, EventArgs e)
		{
			// Reset row count and height.
			ResetRowPageCount();
			ResetTotalVisibleRowCount();

			// Update the focused item - the underlying row could have been deleted.
			if (m_focusedItemLocation.Y >= GridControlData.GetRowCount())
			{
				m_focusedItemLocation.Y = GridControlData.GetRowCount() - 1;
			}
		}

		private void HeaderVisualStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Font")
			{
				// A font change invalidates the cached header height. Layout runs only once the
				// grid is initialized, or in the designer, so the editor reflects the change.
				m_headerHeight = -1;
				if (m_initialized || DesignMode)
				{
					AdjustLayout();
				}
			}
		}

		/// <summary>
		/// Returns whether the hyperlink detection property should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeDetectHyperlinks() => !m_detectHyperlinks;

		/// <summary>
		/// Returns whether the GridControlData property should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGridControlData() => false;

		private void ItemDataChange(object sender, DataItemChangeEventArgs e)
		{
			DataItemUpdatedEventArgs updateArgs = new DataItemUpdatedEventArgs(e.DataItem, ColumnFromDataIndex(e.DataItem.ColumnDataIndex), e.DataItem.Row);
			OnUpdateItemData(updateArgs);

			GridControlData.RaiseGridLayoutChanged(this, true, false);
		}

		/// <summary>
		/// Returns whether the visual style for the header should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeHeaderVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for the row margin should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeMarginVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for alternate rows should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeAlternateRowVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for the new row should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeNewRowVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for rows should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeRowVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for group rows should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeGroupNodeVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for the preview pane should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializePreviewPaneVisualStyle() => false;

		/// <summary>
		/// Returns whether the visual style for the Select All button should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeSelectAllVisualStyle() => false;

		/// <summary>
		/// Returns whether the current selection should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeCurrentSelection() => false;

		/// <summary>
		/// Returns whether the color of the area behind the last row should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeLeftGapColor()
		{
			// The colour is written to the designer file only when it differs from this built-in
			// default.
			Color defaultColor = Color.FromArgb(253, 238, 201);
			if (LeftGapColor == defaultColor)
			{
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the grid line color should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGridLineColor()
		{
			Color defaultColor = Color.FromArgb(208, 215, 229);
			if (GridLineColor == defaultColor)
			{
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the connection line color should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGroupByBoxConnectionLineColor()
		{
			Color defaultColor = Color.FromArgb(21, 74, 147);
			if (GroupByBoxConnectionLineColor == defaultColor)
			{
				GC.KeepAlive(this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the group box font should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGroupBoxFont()
		{
			// Not serialize if Font.
			if (GroupBoxFont == Font)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the group box text color should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGroupBoxTextColor()
		{
			// SystemColors.Highlight is the default group box text colour, so only other colours
			// are saved.
			bool result = GroupBoxTextColor != SystemColors.Highlight;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns whether the group box background color should be serialized.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeGroupBoxBackColor()
		{
			bool result = GroupBoxBackColor != Color.Empty;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns whether the Grid visual style should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeGridVisualStyle() => false;

		/// <summary>
		/// Returns whether the expanding box visual style should be serialized.
		/// Always returns false,
		/// as this property is serialized each time the form is initialized.
		/// </summary>
		public bool ShouldSerializeExpandingBoxVisualStyle() => false;

		/// <summary>
		/// Returns whether the tooltip display property should be serialized.
		/// Returns true if ShowTooltips.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeShowTooltips() => ShowTooltips;

		/// <summary>
		/// Returns whether the tooltip display property should be serialized.
		/// Returns true if RepositionTooltipsInPlace.
		/// </summary>
		/// <returns></returns>
		public bool ShouldSerializeRepositionTooltipsInPlace() => RepositionTooltipsInPlace;

		/// <summary>
		/// Serializes the visual aspects of the control.
		/// </summary>
		/// <param name="formatter">IFormatter used to operate upon the streams used for serialization.</param>
		/// <param name="stream">Stream used during serialization.</param>
		public virtual void SerializeVisualStyles(IFormatter formatter, Stream stream)
		{
			// Visual styles are always written with en-US culture, so that numbers and colours in
			// the stream do not depend on the user's locale.
			CultureInfo currentCultureInfo = Thread.CurrentThread.CurrentCulture;
			CultureInfo cultureInfoUS = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = cultureInfoUS;
			// If Serialize throws, the thread culture is not restored and stays en-US.
			formatter.Serialize(stream, m_visualStyleDef);
			Thread.CurrentThread.CurrentCulture = currentCultureInfo;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Deserializes the specified stream to populate the visual aspects of the control.
		/// </summary>
		/// <param name="formatter">IFormatter used to operate upon the streams used for deserialization.</param>
		/// <param name="stream">Stream used during deserialization.</param>
		public virtual void DeserializeVisualStyles(IFormatter formatter, Stream stream)
		{
			CultureInfo currentCultureInfo = Thread.CurrentThread.CurrentCulture;
			CultureInfo cultureInfoUS = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = cultureInfoUS;
			// Reading uses the same fixed culture as writing. A stream that does not hold a
			// GridVisualStyleDef leaves the style definition null.
			m_visualStyleDef = formatter.Deserialize(stream) as GridVisualStyleDef;
			Thread.CurrentThread.CurrentCulture = currentCultureInfo;

			// -1 marks the group row height as stale, so it is recomputed from the new style.
			m_groupItemHeight = -1;
			ApplyControlBarsColors();
			OnDeserializeVisualStyle(EventArgs.Empty);

			// Update the size of the merged cells.
			Point param = new Point(-1, -1);
			// Point (-1, -1) together with these flags asks for every merged cell to be resized
			// under the new style.
			UpdateMergedCellSize(param, true, false, true);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// For internal usage only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeserializeVisualStyle(EventArgs e) => raise_DeserializeVisualStyle(this, e);

		/// <summary>
		/// Sets the visual style for the GridControl.
		/// </summary>
		/// <param name="style">Style to apply.</param>
		/// <param name="adjustLayout">if set to <c>true</c> [adjust layout].</param>
		/// <param name="refresh">if set to <c>true</c> [refresh].</param>
		public virtual void SetVisualStyle(VisualStyle style, bool adjustLayout, bool refresh)
		{
			string resourceName;
			switch (style)
			{
				case VisualStyle.OfficeXP:
					resourceName = "OfficeXP";
					break;
				case VisualStyle.Office2003:
					resourceName = "Office2003";
					break;
				case VisualStyle.VisualStudio2005:
					resourceName = "VS2005";
					break;
				// Older style names map onto their equivalent theme resources, so several enum
				// values share one resource.
				case VisualStyle.Office2007_Luna:
					resourceName = "Office2007Blue";
					break;
				case VisualStyle.Office2007_Obsidian:
					resourceName = "Office2007Black";
					break;
				case VisualStyle.Office2007_Aqua:
					resourceName = "Office2007Aqua";
					break;
				case VisualStyle.Office2007_Silver:
					resourceName = "Office2007Silver";
					break;
				case VisualStyle.Carbon:
					resourceName = "Carbon";
					break;
				case VisualStyle.VisualStudio2013_Light:
					resourceName = "VS2013Light";
					break;
				case VisualStyle.VisualStudio2013_Dark:
					resourceName = "VS2013Dark";
					break;
				case VisualStyle.Office2013_White:
					resourceName = "Office2013-2016White";
					break;
				case VisualStyle.Office2013_LightGray:
					resourceName = "Office2013Light";
					break;
				case VisualStyle.Office2013_DarkGray:
					resourceName = "Office2013Dark";
					break;
				case VisualStyle.Office2016_Colorful:
					resourceName = "Office2016Colorful";
					break;
				case VisualStyle.Office2016_DarkGray:
					resourceName = "Office2016DarkGrey";
					break;
				case VisualStyle.Office2016_White:
					resourceName = "Office2013-2016White";
					break;
				default:
					// A style with no built-in theme leaves the current look unchanged, and no
					// layout or refresh runs.
					return;
			}

			ResourceManager rm = new ResourceManager("FenvaVo.Controls.Grid.VisualStyles"
				, Assembly.GetExecutingAssembly());
			// Each theme is stored as a string resource holding a SOAP-serialized
			// GridVisualStyleDef, read back through DeserializeVisualStyles.
			string visualStyle = (string)rm.GetObject(resourceName);
			MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(visualStyle));
			stream.Position = 0;
			var formatter = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
			// Simple assembly format matches types by name only and ignores the assembly version,
			// so stored themes still load when the assembly version differs.
			formatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			DeserializeVisualStyles(formatter, stream);

			stream.Close();

			if (adjustLayout)
			{
				AdjustLayout(true, true, true, true);
			}

			if (refresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Sets the visual style for the GridControl.
		/// </summary>
		/// <param name="style">Style to apply.</param>
		public virtual void SetVisualStyle(VisualStyle style) => SetVisualStyle(style, true, true);

		private void GridBeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			Point start;

			// With no print range set, the whole grid is printed, from the first cell to the last
			// column and row.
			if (PrintRange == null)
			{
				// Print the whole thing.
				start = new Point(0, 0);
				m_currentPrintRange.Start = start;
				m_currentPrintRange.EndX = m_columns.Count - 1;
				m_currentPrintRange.EndY = GridControlData.GetRowCount() - 1;
			}
			else
			{
				m_currentPrintRange.CopyFrom(PrintRange);
			}

			// The unnormalized start is read before the range is widened, so printing begins at
			// the column the user chose.
			start = m_currentPrintRange.StartN;
			m_leftMostPrintColumn = start.X;

			RangeToFullRange(m_currentPrintRange);
			m_currentPrintRange.Normalize();

			// Grid lines pen.
			if (PrintGridLinesPen == null)
			{
				Color so = Color.LightGray;
				PrintGridLinesPen = new Pen(so);
				PrintGridLinesPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			}

			// Grid borders pen.
			if (PrintGridBordersPen == null)
			{
				Color so = Color.Black;
				PrintGridBordersPen = new Pen(so);
				PrintGridBordersPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			}

			// Print mode is set before the preview heights are reset, so that the heights are
			// recomputed for printing.
			IsPrintMode = true;

			ResetRowPreviewHeight();
		}

		/// <summary>
		/// For internal usage only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnTooltipDataNeeded(GridTooltipEventArgs e) => raise_TooltipDataNeeded(this, e);

		/// <summary>
		/// For internal usage only.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCalcExpandBoxRect(GridCalcExpandBoxRectEventArgs e) => raise_CalcExpandBoxRect(this, e);
	}
}
