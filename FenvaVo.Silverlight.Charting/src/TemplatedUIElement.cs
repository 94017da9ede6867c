/*
 * Base for chart visuals that wrap a root element loaded from a DataTemplate and reach the drawn
 * shape through the element named PART_ElementShape. ApplyTemplate must run first; until a root
 * exists, adding to the UI, positioning and shape access do nothing or return null. After that,
 * UpdateUI inserts or removes the root in a panel's children, ArrangeUIElements places it on a
 * Canvas, and ClipUIElements, ApplyThemeColors and SetTransform act on the root or its shape. Each
 * element also records the data point and index it draws.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Implements the base class for UI objects of the chart.
    /// </summary>
    public abstract class TemplatedUIElement : DependencyObject, IUIProvider
    {
        protected bool _visible;

        protected FrameworkElement _rootElement;

        protected int _dataPointIndex;
        protected DataPoint _relatedDataPoint;
        protected Rect _arrangedRect;

        /// <summary>
        /// Z-order applied to the root when UpdateUI adds it.
        /// </summary>
        public abstract int GetZIndex();

        public TemplatedUIElement()
        {
            _visible = true;
        }

        public virtual void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            switch (mode)
            {
                // The root is added only when visible and not already present, so repeated Add
                // calls never insert it twice; the z-index is set only at that moment.
                case UIUpdateMode.Add:
                    if (_rootElement != null &&
                        !uiElements.Contains(_rootElement) &&
                         Visible)
                    {
                        uiElements.Add(_rootElement);

                        Canvas.SetZIndex(_rootElement, GetZIndex());
                    }
                    break;

                case UIUpdateMode.Remove:
                    // Removal ignores Visible, so a hidden element can still be taken out.
                    if (_rootElement != null &&
                        uiElements.Contains(_rootElement))
                    {
                        uiElements.Remove(_rootElement);
                    }
                    break;
            }
        }

        public virtual void ArrangeUIElements(Rect rectFinal)
        {
            if (_rootElement != null)
            {
                Canvas.SetLeft(_rootElement, rectFinal.Left);
                Canvas.SetTop(_rootElement, rectFinal.Top);
                _rootElement.Width = rectFinal.Width;
                _rootElement.Height = rectFinal.Height;
            }

            // The rect is recorded even without a root, so ArrangedRect always reflects the last
            // layout pass.
            _arrangedRect = rectFinal;
        }

        public virtual void ClipUIElements(Rect rectClip)
        {
            RectangleGeometry clipRect = new RectangleGeometry();
            clipRect.Rect = rectClip;

            // A templated element clips its whole root; because IsTemplated means the root exists,
            // the ElementShape branch is reached only without a root, where this class's
            // ElementShape returns null, so only an overriding ElementShape gets clipped there.
            if (IsTemplated && _rootElement != null)
            {
                _rootElement.Clip = clipRect;
                return;
            }

            if (ElementShape != null)
            {
                ElementShape.Clip = clipRect;
            }
        }

        public virtual void ApplyTemplate(DataTemplate template)
        {
            if (template != null)
            {
                // A null template or content that is not a FrameworkElement keeps the current
                // root.
                FrameworkElement el = template.LoadContent() as FrameworkElement;

                if (el != null)
                {
                    _rootElement = el;
                }
            }
        }

        public virtual void ApplyThemeColors(Brush fill, Brush stroke)
        {
            if (ElementShape == null) return;
            ElementShape.Fill = fill;
            ElementShape.Stroke = stroke;
        }

        public virtual UIElement LayoutRoot
        {
            get { return _rootElement; }
        }

        public virtual Shape ElementShape
        {
            get
            {
                if (_rootElement == null) return null;

                // Looked up on every access; returns null when the named element is missing or is
                // not a Shape.
                return _rootElement.FindName("PART_ElementShape") as Shape;
            }
        }

        public virtual void SetTransform(Transform transform)
        {
            Shape p = ElementShape;

            if (p != null) { p.RenderTransform = transform; }
        }

        public bool IsTemplated
        {
            get
            {
                return _rootElement != null;
            }
        }

        public void SetRelatedDataPoint(DataPoint dp, int index)
        {
            _relatedDataPoint = dp;
            _dataPointIndex = index;
        }

        public int GetDataPointIndex()
        {
            return _dataPointIndex;
        }

        public DataPoint GetRelatedDataPoint()
        {
            return _relatedDataPoint;
        }

        public bool Visible
        {
            set
            {
                _visible = value;

                // Visibility is pushed only to the root that exists now; an invisible element is
                // also skipped by UpdateUI when adding.
                if (LayoutRoot != null)
                {
                    LayoutRoot.Visibility = _visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            get { return _visible; }
        }

        /// <summary>
        /// Records the rect without moving or resizing the root, unlike ArrangeUIElements.
        /// </summary>
        internal void SetArrangedRect(Rect rect)
        {
            _arrangedRect = rect;
        }

        public Rect ArrangedRect
        {
            get { return _arrangedRect; }
        }
    }
}
