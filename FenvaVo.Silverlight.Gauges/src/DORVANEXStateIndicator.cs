using System.Windows;
using System.Windows.Controls;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// Stand-alone state indicator: shows a StateIndicatorImpl over the whole control, rebuilt when
    /// the size changes.
    /// </summary>
    public class DORVANEXStateIndicator : ContentControl
    {
        protected StateIndicatorImpl _impl = new StateIndicatorImpl();
        private readonly Grid grid1 = new Grid();

        public DORVANEXStateIndicator()
        {
            Content = grid1;
            SizeChanged += delegate { Rebuild(); };
        }

        internal void Rebuild()
        {
            grid1.Children.Clear();
            foreach (UIElement u in _impl.Rebuild(new Rect(0, 0, ActualWidth, ActualHeight)))
                grid1.Children.Add(u);

            App.Finalize(grid1.Children);
        }
    }
}
