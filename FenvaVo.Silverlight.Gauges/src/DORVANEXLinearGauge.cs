using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    /// Linear gauge: the LinearScale counterpart of DORVANEXCircularGauge. LinearGaugeImpl draws into
    /// the control's grid, which follows the control's size.
    /// </summary>
    public class DORVANEXLinearGauge : ContentControl
    {
        internal LinearGaugeImpl _impl;
        private readonly Grid grid1 = new Grid();

        public event EventHandler<PointerValueChangedEventArgs> PointerValueChanged;

        public DORVANEXLinearGauge()
        {
            Content = grid1;
            _impl = new LinearGaugeImpl(this);

            // The children are handed over only once the control is loaded, so the first rebuild
            // uses a real size. Loaded fires again each time the control re-enters the tree, and
            // each time it rebuilds.
            Loaded += delegate
            {
                _impl.OnChangeSize(ActualWidth, ActualHeight);
                _impl._uiElements = grid1.Children;
                _impl.RebuildUIElements();
            };
            // Only resizes; it does not rebuild.
            SizeChanged += delegate { _impl.OnChangeSize(ActualWidth, ActualHeight); };
        }

        /// <summary>
        /// Collection of scales
        /// </summary>
        public ObservableCollection<LinearScale> Scales
        {
            get { return _impl._scales; }
        }

        internal void OnPointerValueChanged(Pointer pointer)
        {
            // Raised only when a handler is attached.
            if (PointerValueChanged != null)
                PointerValueChanged(this, new PointerValueChangedEventArgs(pointer));
        }
    }
}
