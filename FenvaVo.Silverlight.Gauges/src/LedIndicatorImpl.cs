/*
 * Builds and styles the Silverlight elements for a row of LED-style character cells that show a
 * text label. Rebuild lays cells out from right to left inside the given bounds. It reads the
 * label from its last character, and a decimal point uses no cell of its own. It fills a shared
 * element list in a fixed order that SetColors, SetOpacity and MoveShape all rely on: background
 * rectangle first, then lit cells, then any unlit cells. Property setters ask the parent to
 * rebuild, so layout changes go through Rebuild.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
    public class LedIndicatorImpl : StaticIndicatorImpl
    {
        /// <summary>
        /// Fill for unlit segments, used when IsShowInvisibleSegments is on.
        /// </summary>
        protected Brush _foregroundInvisible;
        /// <summary>
        /// Unlit cells from the last Rebuild, kept apart so SetColors can find them; they are also
        /// copied onto the end of _uiElem.
        /// </summary>
        protected Collection<UIElement> _uiElemInvisible;

        internal LedIndicatorCell _cell;
        protected String _label = string.Empty;
        protected Int32 _countCells = 7;
        protected Boolean _isShowInvisibleSegments = false;

        protected readonly Size _sizeMargin = new Size(3, 3);
        protected readonly Double _sizePadding = 2;
        protected readonly String _decimalPoint = ".";

        public LedIndicatorImpl()
        {
            _background = ColorEx.CreateBrush(ColorsEx.DarkKhaki, ColorsEx.PaleGoldenrod, GradientType.Radial, ColorsEx.None);
            _foreground = ColorEx.CreateBrush(ColorsEx.DarkSlateGray);
            _border = ColorEx.CreateBrush(ColorsEx.SlateGray);

            _foregroundInvisible = new SolidColorBrush(ColorEx.color_from_hex((Int32)ColorsEx.DarkSlateGray, 32));

            _cell = new LedIndicatorCell8();
            _size = new Size(50, 25);
        }

        public String Label
        {
            set
            {
                _label = (value == null) ? string.Empty : value;

                RebuildParent();
            }
            get { return _label; }
        }

        public Int32 Cells
        {
            set
            {
                if (value <= 0)
                {
                    // Zero or negative counts are rejected here, so Rebuild never divides by a
                    // zero cell count through this setter.
                    throw new ArgumentOutOfRangeException("Cells", "The value must be greater than or equal to 1.");
                }

                SetCells(value);
            }
            get { return _countCells; }
        }
        internal virtual void SetCells(Int32 value)
        {
            _countCells = value;

            RebuildParent();
        }

        public Brush ForegroundInvisible
        {
            set { _foregroundInvisible = value; SetColors(); }
            get { return _foregroundInvisible; }
        }

        public Boolean IsShowInvisibleSegments
        {
            set
            {
                _isShowInvisibleSegments = value;

                RebuildParent();
            }
            get
            {
                return _isShowInvisibleSegments;
            }
        }

        /// <summary>
        /// Returns the same _uiElem collection each time, cleared and refilled, so holders of the
        /// earlier result see the new contents.
        /// </summary>
        internal override Collection<UIElement> Rebuild(Rect bounds)
        {
            if (_uiElem == null)
            {
                _uiElem = new Collection<UIElement>();
            }
            if (_uiElemInvisible == null)
            {
                _uiElemInvisible = new Collection<UIElement>();
            }

            _uiElemInvisible.Clear();
            _uiElem.Clear();

            Collection<UIElement> ui = _uiElem;
            // Index 0 is always the background rectangle; SetColors, SetOpacity and MoveShape
            // treat it apart from the cells that follow.
            ui.Add(new Rectangle { Width = bounds.Width, Height = bounds.Height });

            Rect newBounds = MathUtils.dorvanex_inflate_rect(bounds, -_sizeMargin.Width, -_sizeMargin.Height);
            if (MathUtils.dorvanex_rect_is_empty(newBounds))
            {
                return _uiElem;
            }

            // Width left for one cell after the padding between cells, e.g. a shrunk width of 44
            // with 7 cells and padding 2 gives (44 - 12) / 7 ≈ 4.57.
            Double maxWidth = (newBounds.Width - (_countCells - 1) * _sizePadding) / _countCells;
            if (maxWidth < 0)
            {
                return _uiElem;
            }

            Rect rectCell = _cell.Bounds;

            Rect rectBounds = new Rect(0, newBounds.Top, maxWidth, newBounds.Height);
            // Scales the cell template by the smaller of the width and height ratios, so the cell
            // keeps its shape and fits both ways.
            rectBounds.Width = rectCell.Width * Math.Min(rectBounds.Width / rectCell.Width, rectBounds.Height / rectCell.Height);
            rectBounds.X = newBounds.Right - rectBounds.Width;

            // From here on maxWidth is the horizontal step between cells: twice the scaled cell
            // width plus padding.
            maxWidth = rectBounds.Width * 2 + _sizePadding;

            Int32 countChars = _label.Length;
            Boolean bIsDecimStarted = false;
            Boolean isShowDecimalPoint = false;

            Int32 lblIndex = countChars - 1;
            // Walks the label backwards while placing cells leftwards, so the label is
            // right-aligned; if the label is longer than the cell count, its leftmost characters
            // are dropped.
            for (Int32 i = 0; i < _countCells; i++)
            {
                Char cSymbol = '\0';
                if (lblIndex >= 0)
                {
                    cSymbol = _label[lblIndex];

                    --lblIndex;

                    if (cSymbol == _decimalPoint[0])
                    {
                        // A decimal point takes no cell and sets a flag so the next cell drawn,
                        // the digit to its left, shows the point; for "12.5" the cells are 5, 2
                        // with point, 1.
                        --i;
                        bIsDecimStarted = true;
                        isShowDecimalPoint = true;

                        continue;
                    }
                }

                if (cSymbol == '\0')
                {
                    // Stops once the label runs out, so no empty lit cells are made.
                    break;
                }

                if (_isShowInvisibleSegments)
                {
                    _uiElemInvisible.Add(_cell.CreateCell(rectBounds, cSymbol, true, true));
                }
                _uiElem.Add(_cell.CreateCell(rectBounds, cSymbol, isShowDecimalPoint, false));
                isShowDecimalPoint = false;

                rectBounds.X -= maxWidth;
            }

            if (bIsDecimStarted)
            {
                // Takes one character off for a decimal point, since it used no cell, so the
                // padding below fills exactly the unused cells.
                countChars--;
            }

            if (_isShowInvisibleSegments && countChars < _countCells)
            {
                for (Int32 i = 0; i < _countCells - countChars; ++i)
                {
                    _uiElemInvisible.Add(_cell.CreateCell(rectBounds, '\0', true, true));

                    rectBounds.X -= maxWidth;
                }
            }

            // Unlit cells go after all lit ones; SetColors finds them as the last
            // _uiElemInvisible.Count entries.
            for (Int32 i = 0; i < _uiElemInvisible.Count; ++i)
            {
                _uiElem.Add(_uiElemInvisible[i]);
            }

            _ptOffset = new Point(bounds.Left, bounds.Top);

            SetColors();
            MoveShape();

            return _uiElem;
        }

        internal override void SetColors()
        {
            if (_uiElem == null)
            {
                return;
            }

            Int32 count = _uiElem.Count;
            if (count == 0)
            {
                return;
            }

            Rectangle rect = _uiElem[0] as Rectangle;
            if (rect != null)
            {
                rect.Fill = _background;
                rect.Stroke = _border;
            }

            Int32 invisibleCount = _uiElemInvisible.Count;
            for (Int32 i = 0; i < invisibleCount; ++i)
            {
                Path pathInvisible = _uiElemInvisible[i] as Path;
                if (pathInvisible != null)
                {
                    pathInvisible.Fill = _foregroundInvisible;
                }
            }
            // Lit cells are the entries between the background at index 0 and the trailing unlit
            // block.
            for (Int32 i = 1; i < count - invisibleCount; ++i)
            {
                Path path = _uiElem[i] as Path;
                if (path != null)
                {
                    path.Fill = _foreground;
                }
            }
        }

        internal override void SetOpacity(Double opacity)
        {
            if (_uiElem == null)
            {
                return;
            }

            // Starts at 1 so the background rectangle keeps its opacity.
            for (Int32 i = 1; i < _uiElem.Count; ++i)
            {
                _uiElem[i].Opacity = opacity;
            }
        }

        internal void RebuildParent()
        {
            if (_parent != null)
            {
                _parent.RebuildUIElements();
            }
        }

        internal override void SetOffset()
        {
            RebuildParent();

            MoveShape();
        }

        internal override void MoveShape()
        {
            if (_uiElem == null)
            {
                return;
            }

            Int32 count = _uiElem.Count;

            if (count > 0)
            {
                UIElement rect = _uiElem[0];

                TranslateTransform transform = new TranslateTransform();
                transform.X = _ptOffset.X;
                transform.Y = _ptOffset.Y;

                rect.RenderTransform = transform;
            }

            TranslateTransform transformSvg = new TranslateTransform();
            // Cells get half the horizontal offset that the background rectangle gets, while the
            // vertical offset is the same.
            transformSvg.X = _ptOffset.X / 2;
            transformSvg.Y = _ptOffset.Y;
            for (Int32 i = 1; i < _uiElem.Count; ++i)
            {
                _uiElem[i].RenderTransform = transformSvg;
            }
        }
    }
}
