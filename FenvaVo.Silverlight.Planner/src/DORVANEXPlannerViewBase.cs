/*
 * Lays out a planner view as a row of day cells (_viewRects, where the index is the day offset
 * from _dateStart) and places the queried items in those cells as per-day pieces kept in
 * _itemRectsView. Subclasses provide the date range, the cell layout, the date formats and the
 * item style. AdjustItems then fills _itemRectsView, and CheckItemsVisibility hides pieces that
 * spill out of their cell. Hit testing and AddUIViewItems read the same rectangles, so they give
 * useful results only after layout has run. Navigation calls AdjustDateRange and then the
 * planner's AdjustLayout.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Globalization;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Planner
{
    internal abstract class PlannerViewBase
    {
	#region Types

	/// <summary>
	/// One day cell: its rectangle, plus a flag that UpdateViewRects sets when any queried item
	/// falls on that day.
	/// </summary>
	internal class ViewRect
	{
		#region Members
		private bool _hasItems;
		private Rect _rect = Rect.Empty;
		#endregion

		#region Properties
		public Rect Rect
		{
			get
			{
				return _rect;
			}
			
			set
			{
				_rect = value;
			}
		}
		
		public bool HasItems
		{
			get
			{
				return _hasItems;
			}
			
			set
			{
				_hasItems = value;
			}
		}
		#endregion

		#region Construction/Deconstruction
		public ViewRect()
		{
		}

		public ViewRect (Rect rect, bool hasItems = false)
		{
			_rect = rect;
			_hasItems = hasItems;
		}
		#endregion
	}
	
	internal class ViewRectCollection : Collection<ViewRect>
	{
		#region Construction/Deconstruction
		public ViewRectCollection ()
		{
		}
		#endregion
	}

	/// <summary>
	/// One piece of an item, drawn inside a single day cell; a multi-day item gets one piece per
	/// day it covers.
	/// </summary>
	internal class ItemRect
	{
		#region Members
		private bool _hasBorderStart;
		private bool _hasBorderFinish;
		private Rect _rect = Rect.Empty;
		private DateTime _date = DateTime.MinValue;
		private bool _isVisible = true;
		#endregion

		#region Properties
		public Rect Rect
		{
			get
			{
				return _rect;
			}
			
			set
			{
				_rect = value;
			}
		}
		
		public DateTime Date
		{
			get
			{
				return _date;
			}
			
			set
			{
				_date = value;
			}
		}
		
		public bool HasBorderStart
		{
			get
			{
				return _hasBorderStart;
			}
			
			set
			{
				_hasBorderStart = value;
			}
		}
		
		public bool HasBorderFinish
		{
			get
			{
				return _hasBorderFinish;
			}
			
			set
			{
				_hasBorderFinish = value;
			}
		}
		
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			
			set
			{
				_isVisible = value;
			}
		}
		#endregion

		#region Construction/Deconstruction
		public ItemRect()
		{
		}

		public ItemRect (Rect rect, PlannerItemClone item, DateTime date)
		{
			_rect = rect;
			_date = date;
			
			// These flags are true only on the day the item starts or finishes; AdjustItems uses
			// them to decide whether the duration bar runs to the cell's left or right edge.
			_hasBorderStart = CalendarHelpers.IsOneDay(date, item.Start);
			_hasBorderFinish = CalendarHelpers.IsOneDay(date, item.Finish);
		}
		#endregion
	}
	
	internal class ItemRectCollection : Collection<ItemRect>
	{
		#region Construction/Deconstruction
		public ItemRectCollection ()
		{
		}
		#endregion
	}
	/// <summary>
	/// Maps each item to all of its per-day pieces, in the order AdjustItems added them.
	/// </summary>
	internal class ItemRectDictionary : System.Collections.Generic.Dictionary<PlannerItemClone, ItemRectCollection>
	{
		#region Construction/Deconstruction
		public ItemRectDictionary ()
		{
		}
		#endregion

		#region Public methods
		public void AddItemRect(PlannerItemClone item, Rect rect, DateTime date)
		{
			AddItemRect(item, new ItemRect(rect, item, date));
		}
		
		/// <summary>
		/// The list for an item is created when its first piece arrives, so every key has a list
		/// with at least one piece.
		/// </summary>
		public void AddItemRect(PlannerItemClone item, ItemRect rect)
		{
			ItemRectCollection list = null;
			
			TryGetValue(item, out list);
			
			if (list == null)
			{
				list = new ItemRectCollection();
				Add(item, list);
			}
			
			list.Add(rect);
		}
		#endregion
	}
	#endregion

	#region Members
	protected int _heightRow;
	protected int _heightHeader;

	protected DateTime _dateStart;
	protected TimeSpan _duration;

	internal ViewRectCollection _viewRects;
	internal ItemRectDictionary _itemRectsView;

	protected DORVANEXPlanner _planner;

	/// <summary>
	/// Fixed spacings and sizes used by the layout: text and item padding, the duration-square
	/// size, and the smallest width a proportional duration bar may have.
	/// </summary>
	internal readonly int _textPaddingHorz = 2;
	internal readonly int _textPaddingVert = 1;
	internal readonly int _itemPaddingHorz = 2;
	internal readonly int _itemPaddingVert = 2;
	internal readonly int _durationWidth = 10;
	internal readonly int _durationHeight = 10;
	internal readonly int _durationMinSize = 3;
	#endregion

	#region Properties
	public DateTime DateStart
	{
		get
		{
			return _dateStart;
		}
	}

	public DateTime DateEnd
	{
		get
		{
			return _dateStart + _duration;
		}
	}

	public TimeSpan Duration
	{
		get
		{
			return _duration;
		}
	}
	
	/// <summary>
	/// Counts the days shown, including the last one; a duration of 6 days gives 7, and any
	/// fractional day is dropped by the cast.
	/// </summary>
	public int TotalDays
	{
		get
		{
			return ((int)_duration.TotalDays) + 1;
		}
	}
	protected DateTime SelectedDate
	{
		get
		{
			return _planner.SelectedDate;
		}
	}

	protected PlannerItemClone SelectedItem
	{
		get
		{
			return _planner.SelectedItem;
		}
	}
	#endregion

	#region Construction/Deconstruction
	protected PlannerViewBase(DORVANEXPlanner planner)
	{
		_planner = planner;

		_viewRects = new ViewRectCollection();
		_itemRectsView = new ItemRectDictionary();
	}
	#endregion

	#region Public virtual functions
	public virtual double GetHeaderHeight ()
	{
		return _heightHeader;
	}
	
	public virtual void OnActivate(PlannerViewBase oldView)
	{
		// On first activation (no previous view) the view opens at today; when switching views it
		// keeps the date the previous view had selected.
		DateTime date = (oldView != null) ? SelectedDate : DateTime.Today;
		AdjustDateRange (date.Date, activate: true);
	}
	
	public virtual void OnDeactivate()
	{
	}

	/// <summary>
	/// Returns DateTime.MinValue when the point is not over a control, is over the header, cannot
	/// be mapped into the control, or falls in no day cell.
	/// </summary>
	public virtual DateTime GetDateFromPosition(Point position)
	{
		DateTime date = DateTime.MinValue;

		FrameworkElement current = _planner.GetControlFromPosition (position);

		if (current == null || current == _planner._header || !_planner.PositionToControlPosition(current, ref position))
		{
			return date;
		}

		int i = 0;
		
		// The cell's index is the day offset, so a hit in the third cell gives DateStart plus 2
		// days.
		foreach (ViewRect rect in _viewRects)
		{
			if (rect.Rect.Contains (position))
			{
				date = DateStart + new TimeSpan (i, 0, 0, 0);
			
				break;
			}
			
			i ++;
		}

		return date;
	}

	/// <summary>
	/// Items are checked in query order and the search stops at the first match, so where pieces
	/// overlap the earliest queried item wins.
	/// </summary>
	public virtual PlannerItemClone GetItemFromPosition(Point position)
	{
		PlannerItemClone item = null;

		FrameworkElement current = _planner.GetControlFromPosition (position);

		if (current == null || current == _planner._header || !_planner.PositionToControlPosition(current, ref position))
		{
			return item;
		}

		foreach (PlannerItemClone i in _planner.GetQueriedItems())
		{
			ItemRectCollection list = null;

			_itemRectsView.TryGetValue (i, out list);

			if (list != null)
			{
				foreach (ItemRect rect in list)
				{
					if (rect.Rect.Contains (position))
					{
						item = i;
			
						break;
					}
				}
				
				if (item != null)
				{
					break;
				}
			}
		}

		return item;
	}

	#endregion

	#region Public functions
	/// <summary>
	/// Moves the selection back by the whole visible span, for example 7 days in a 7-day view,
	/// rebuilds the range around that date and lays out again.
	/// </summary>
	public virtual void PreviousInterval()
	{
		AdjustDateRange(SelectedDate - new TimeSpan(TotalDays, 0, 0, 0), false);
		_planner.AdjustLayout();
	}
	
	public virtual void NextInterval()
	{
		AdjustDateRange(SelectedDate + new TimeSpan(TotalDays, 0, 0, 0), false);
		_planner.AdjustLayout();
	}
	
	public abstract Size AdjustLayout();
	public abstract void AdjustDateRange(DateTime date, bool activate, bool notifySelectionChanged = true);
	#endregion

	#region Protected methods
	protected virtual PlannerOptionsView GetOptions()
	{
		return (_planner != null) ? _planner.GetOptions() : null;
	}
	
	protected PlannerColorTheme GetColors()
	{
		return (_planner != null) ? _planner.Colors : null;
	}
	
	protected virtual DORVANEXControlFont GetFont()
	{
		return (_planner != null) ? DORVANEXControlFont.CreateFont(_planner) : null;
	}
	
	protected virtual int GetFirstDayOfWeek()
	{
		if (_planner == null)
		{
			return 0;
		}

		if (_planner.WeekStart == CalendarWeekStart.System)
		{
			// DayOfWeek counts from Sunday = 0, so the cast gives the same numbering that
			// CalculateStart uses.
			return (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		}
		
		return (int)_planner.WeekStart;
	}
	
	protected virtual DateTime CalculateStart(DateTime date)
	{
		
		DateTime dateStart = date.Date;
		// Goes back to the week's first day; for a Wednesday (3) with Monday (1) as first day, (3
		// - 1 + 7) % 7 = 2 days back. Adding 7 keeps the left operand of % from going negative,
		// e.g. Sunday (0) with a Monday start gives 6.
		return dateStart - new TimeSpan((((int)dateStart.DayOfWeek) - GetFirstDayOfWeek() + 7) % 7, 0, 0, 0);
	}
	
	public virtual DateTime CorrectSelectedDate(DateTime date)
	{
		return date.Date;
	}
	
	/// <summary>
	/// Tries the formats in the order GetDateFormats supplies them and picks the first whose text,
	/// plus padding, fits the width of each cell checked. If none fits it uses the last format;
	/// with no formats it returns an empty string.
	/// </summary>
	protected string ConstructDateFormat (DORVANEXControlFont font)
	{
		string fmt = string.Empty;

		Collection<string> formats = new Collection<string> ();
		
		GetDateFormats (formats);
		
		if (formats.Count > 0)
		{
			// This TextBlock is never added to the tree; it exists only so each candidate string
			// can be measured.
			TextBlock label = CalendarInternals.CreateTextBlock (new Rect(0, 0, 1, 1), string.Empty, font, TextAlignment.Left, false);
			TimeSpan oneDay = new TimeSpan (1, 0, 0, 0);

			foreach (string fmt0 in formats)
			{
				bool empty = false;
				DateTime date = _dateStart;
				int index = 0;

				foreach (ViewRect rect in _viewRects)
				{
					label.Text = date.ToString (fmt0);
					label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					label.Arrange(new Rect(label.DesiredSize));
					date += oneDay;

					if (rect.Rect.Width < label.ActualWidth + 2 * _textPaddingHorz)
					{
						empty = true;
						break;
					}

					// Only the first seven cells are measured, so a longer view is judged by its
					// first week.
					if (index == 6)
					{
						// Reach end of week, stop 
						break;
					}

					index ++;
				}
				
				if (!empty)
				{
					fmt = fmt0;
					break;
				}
			}
			
			if (fmt == string.Empty)
			{
				fmt = formats[formats.Count - 1];
			}
		}

		return fmt;
	}

	/// <summary>
	/// Sets HasItems only to true and never clears it. It returns at once when there are no cells
	/// or no queried items.
	/// </summary>
	protected virtual void UpdateViewRects()
	{
		PlannerItemCloneCollection items = _planner.GetQueriedItems ();

		if (_viewRects.Count == 0 || items.Count == 0)
		{
			return;
		}

		DateTime date = _dateStart.Date;
		TimeSpan oneDay = new TimeSpan (1, 0, 0, 0);

		foreach (ViewRect rect in _viewRects)
		{
			foreach (PlannerItemClone item in items)
			{
				if (item.IsInDate (date))
				{
					rect.HasItems = true;
					break;
				}
			}
			
			date += oneDay;
		}
	}
	
	/// <summary>
	/// The header and the view are rebuilt on their own: a null collection skips that part, and
	/// each part is cleared before its items are added.
	/// </summary>
	public virtual void UpdateUIElements (UIElementCollection uiHeader, UIElementCollection uiView)
	{
		if (uiHeader != null)
		{
			UpdateUIHeader (uiHeader);
			AddUIHeaderItems (uiHeader);
		}
		
		if (uiView != null)
		{
			UpdateUIView (uiView);
			AddUIViewItems (uiView);
		}
	}

	protected virtual void UpdateUIHeader (UIElementCollection uiElements)
	{
		uiElements.Clear ();
	}
	
	protected virtual void UpdateUIView (UIElementCollection uiElements)
	{
		uiElements.Clear ();
	}
	
	protected abstract void GetDateFormats(Collection<string> arFmt);
	
	/// <summary>
	/// Queries the items again for the current DateStart to DateEnd range, then asks the planner to
	/// lay out again so the pieces are rebuilt.
	/// </summary>
	public virtual void OnItemChanged (bool adjustLayout = true)
	{
		if (_planner == null)
		{
			return;
		}
		
		QueryItems ();
		_planner.AdjustLayout();
	}
	
	public void QueryItems()
	{
		if (_planner != null)
		{
			_planner.QueryItems (DateStart, DateEnd);
		}
	}

	/// <summary>
	/// Same pattern for special days, but it only asks for a UI refresh, not a full layout.
	/// </summary>
	public virtual void OnSpecialDayChanged()
	{
		if (_planner == null)
		{
			return;
		}
		
		QuerySpecialDays ();
		_planner.AdjustUI();
	}
	
	public void QuerySpecialDays()
	{
		if (_planner != null)
		{
			_planner.QuerySpecialDays(DateStart, DateEnd);
		}
	}


	public virtual void AdjustItems()
	{
		// Cleared first so pieces from an earlier layout or date range cannot remain.
		_itemRectsView.Clear ();

		if (_viewRects.Count == 0)
		{
			return;
		}

		PlannerItemCloneCollection items = _planner.GetQueriedItems ();

		PlannerViewItemStyle mode = GetItemStyle ();
		
		// Normal items take a full row; both duration styles use the smaller fixed bar height.
		int height = (mode == PlannerViewItemStyle.Normal) ? _heightRow : _durationHeight;
	
		DateTime date = DateStart;

		TimeSpan oneDay = new TimeSpan (1, 0, 0, 0);

		foreach (ViewRect rect in _viewRects)
		{
			// Shrinks the cell on the left and right only; rectItem keeps the cell's full height
			// and bounds the square layout below.
			Rect rectItem = MathUtils.dorvanex_inflate_rect(rect.Rect, -_itemPaddingHorz, 0);
			Rect rectItem0 = rectItem;
			
			// The first item slot starts one row height below the top of the cell.
			rectItem0.Y += _heightRow;
			rectItem0.Height = height;
			
			int width = (int)rectItem0.Width;
			
			// Squares are at most _durationWidth wide but never wider than the cell.
			if (mode == PlannerViewItemStyle.DurationSquares)
			{
				width = Math.Min (_durationWidth, width);
			}
			
			rectItem0.Width = width;
			
			Rect rectFill = rectItem0;

			foreach (PlannerItemClone item in items)
			{
				if (item.IsInDate (date))
				{
					ItemRect newRect = new ItemRect (rectFill, item, date);
					
					// The bar is scaled by minutes of the day. For a cell 144 wide, kX = 0.1; an
					// item from 06:00 to 12:00 that starts and ends on this day gets deltaX = 36
					// and width 36. If the item goes on past this day the bar runs to the right
					// edge, and if it began on an earlier day timeStart is 0.
					if (mode == PlannerViewItemStyle.DurationProportional)
					{
						// X and Width are reset for each item because they were changed for the
						// previous one, while Y keeps moving down.
						rectFill.X = rectItem0.X;
						rectFill.Width = rectItem0.Width;

						// Paint duration
						
						if (!item.IsAllDay)
						{
							var itemStart = item.Start;
							var itemFinish = item.Finish;
							
							double timeStart = itemStart.Hour * 60 + itemStart.Minute;
							double timeEnd = itemFinish.Hour * 60 + itemFinish.Minute;
							
							double kX = rectFill.Width / (24 * 60);
							
							if (!newRect.HasBorderStart)
							{
								timeStart = 0;
							}

							if (!newRect.HasBorderFinish)
							{
								timeEnd = 24 * 60;
							}
							
							int deltaX = (int)(timeStart * kX);

							rectFill.X += deltaX;
							
							if (newRect.HasBorderFinish)
							{
								rectFill.Width = MathUtils.dorvanex_clamp((int)((timeEnd - timeStart) * kX), 0, rectFill.Width);
							}
							else
							{
								rectFill.Width = MathUtils.dorvanex_clamp(rectFill.Width - deltaX, 0, rectFill.Width);
							}
							
							// Very short items are widened to the minimum; if that pushes the bar
							// past the cell's right edge, it is shifted left by the overflow.
							if (rectFill.Width < _durationMinSize)
							{
								rectFill.Width = _durationMinSize;
								
								if (rectItem.Right < rectFill.Right)
								{
									rectFill.X = rectFill.Right - rectFill.Width;
								}
							}
						}

						newRect.Rect = rectFill;
					}

					// The piece keeps the slot rectFill had before it is moved on for the next
					// item.
					_itemRectsView.AddItemRect (item, newRect);

					if (mode == PlannerViewItemStyle.DurationSquares)
					{
						// Try to add on the same row rightward
						rectFill.X += width + _itemPaddingHorz;
					
						Rect test = rectFill;
						test.Intersect (rectItem);
	
						// If the next square is not fully inside the cell, it wraps to the start
						// of a new line below.
						if (test != rectFill)
						{
							// Add downward
							rectFill.X = rectItem0.X;
							rectFill.Y += height + _itemPaddingVert;
						}
					}
					else
					{
						// Next interval: Paint below
						rectFill.Y += height + _itemPaddingVert;
					}
				}
			}
		
			date += oneDay;
		}

		// Must run after all pieces are placed, since it compares each piece with its own day's
		// cell.
		CheckItemsVisibility ();
	}
	
	/// <summary>
	/// A piece stays visible only if it lies fully inside the cell for its date; for example, items
	/// stacked below the bottom of a crowded cell are hidden. A piece already hidden is not checked
	/// again.
	/// </summary>
	protected virtual void CheckItemsVisibility ()
	{
		PlannerItemCloneCollection items = _planner.GetQueriedItems ();

		DateTime date = DateStart;
		TimeSpan oneDay = new TimeSpan (1, 0, 0, 0);

		foreach (ViewRect rect in _viewRects)
		{
			foreach (PlannerItemClone item in items)
			{
				if (item.IsInDate (date))
				{
					ItemRectCollection list = null;
	
					_itemRectsView.TryGetValue (item, out list);
					
					if (list != null && list.Count > 0)
					{
						foreach (ItemRect rItem in list)
						{
							// The date check makes sure each piece of a multi-day item is compared
							// only with its own day's cell.
							if (rItem != null && rItem.IsVisible && rItem.Date == date)
							{
								Rect r = rItem.Rect;
								
								r.Intersect (rect.Rect);
								rItem.IsVisible = r == rItem.Rect;
							}
						}
					}
				}
			}
			
			date += oneDay;
		}
	}

	protected virtual void AddUIHeaderItems(UIElementCollection uiElements)
	{
	}

	/// <summary>
	/// Returns early when there are no cells, no pieces or no item colors. Visible, non-empty
	/// pieces are drawn in query order, so later items are drawn on top.
	/// </summary>
	protected virtual void AddUIViewItems(UIElementCollection uiElements)
	{
		if (_viewRects.Count == 0)
		{
			return;
		}

		if (_itemRectsView.Count == 0)
		{
			return;
		}

		PlannerColorsItem colorsItem = GetColors().Item;

		if (colorsItem == null)
		{
			return;
		}

		PlannerItemCloneCollection items = _planner.GetQueriedItems ();

		bool isNormalMode = GetItemStyle () == PlannerViewItemStyle.Normal;
		
		DORVANEXControlFont font = GetFont ();
		
		foreach (PlannerItemClone item in items)
		{
			ItemRectCollection list = null;

			_itemRectsView.TryGetValue (item, out list);
			
			if (list != null && list.Count > 0)
			{
				foreach(ItemRect rItem in list)
				{
					if (rItem != null && rItem.IsVisible)
					{
						Rect rect = rItem.Rect;

						if (!MathUtils.dorvanex_rect_is_empty(rect))
						{
							if (isNormalMode)
							{
								// In normal mode the item builds its own shape and text; the
								// duration styles use a plain rectangle with the item's duration
								// fill and border brushes.
								item.CreateShape (uiElements, rect, font);
							}
							else
							{
								Rectangle duration = CalendarInternals.CreateRectangle(rect);
								
								duration.Fill = item.DurationBrush;
								duration.Stroke = item.BorderBrush;
								
								uiElements.Add (duration);
							}
						}
					}
				}
			}
		}
	}

	protected abstract PlannerViewItemStyle GetItemStyle ();
	#endregion
    }
}
