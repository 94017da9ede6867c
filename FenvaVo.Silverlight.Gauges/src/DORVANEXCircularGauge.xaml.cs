/*
 * Silverlight control that hosts a CircularGaugeImpl and connects it to layout, input and property
 * changes. The impl is created in the constructor. When the layout root loads, the impl receives
 * grid1's size and children and builds its elements, and each later size change resizes grid1 and
 * the impl together. FrameSize and CapSize are dependency properties whose change callbacks push
 * values into the impl, while the scale, indicator and colour properties read or write the impl's
 * state directly. Mouse events are passed on with positions relative to grid1, and the impl calls
 * back into OnPointerValueChanged to raise PointerValueChanged.
 */
#region Usings

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

#endregion

namespace FenvaVo.Silverlight.Gauges
{
    /// <summary>
    ///  Changed event args.
    /// </summary>
    public class PointerValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Pointer whose value changed; set once by the constructor and exposed read-only.
        /// </summary>
        protected Pointer _pointer;

        public PointerValueChangedEventArgs(Pointer pointer)
        {
            _pointer = pointer;
        }

        public Pointer Pointer
        {
            get
            {
                return _pointer;
            }
        }
    }




    public partial class DORVANEXCircularGauge : ContentControl
    {
        #region Initialization

        /// <summary>
        /// Created in the constructor after InitializeComponent; the properties and handlers below
        /// delegate to it.
        /// </summary>
        internal CircularGaugeImpl _impl;

        public event EventHandler<PointerValueChangedEventArgs> PointerValueChanged;

        /// <summary>
        /// Default values do not fire change callbacks; the CapSize default of 25 matches the cap
        /// size the impl sets for itself.
        /// </summary>
        public static readonly DependencyProperty FrameSizeProperty = DependencyProperty.Register("FrameSize", typeof(double), typeof(DORVANEXCircularGauge), new PropertyMetadata(6.0, new PropertyChangedCallback(OnFrameSizePropertyChanged)));
        public static readonly DependencyProperty CapSizeProperty = DependencyProperty.Register("CapSize", typeof(double), typeof(DORVANEXCircularGauge), new PropertyMetadata(25.0, new PropertyChangedCallback(OnCapSizePropertyChanged)));


        public DORVANEXCircularGauge()
        {
            InitializeComponent();

            _impl = new CircularGaugeImpl(this);
        }

        #endregion


        /// <summary>
        /// Called by the impl; raises PointerValueChanged only when there are subscribers.
        /// </summary>
        internal void OnPointerValueChanged(Pointer pointer)
        {
            if (PointerValueChanged != null)
                PointerValueChanged(this, new PointerValueChangedEventArgs(pointer));
        }



        #region Properties
        /// <summary>
        /// Collection of scales
        /// </summary>
        public ObservableCollection<CircularScale> Scales
        {
            get
            {
                // Returns the impl's own collection, so scales added or removed here go through
                // the impl's change handler.
                return _impl._scales;
            }
        }

        /// <summary>
        /// Collection of led indicators
        /// </summary>
        public ObservableCollection<LedIndicatorImpl> LedIndicators
        {
            get
            {
                return _impl._ledIndicators;
            }
        }


        /// <summary>
        /// Collection of state indicators
        /// </summary>
        public ObservableCollection<StateIndicatorImpl> Indicators
        {
            get
            {
                return _impl._indicators;
            }
            
        }

        /// <summary>
        /// Color theme data
        /// </summary>
        public ColorThemes ColorTheme
        {
            get
            {
                return _impl._colorThemeData.GetTheme();
            }
            set
            {
                // The theme data is pointed at the impl before the theme is applied, and the
                // colours are rebuilt afterwards.
                _impl._colorThemeData.SetImpl(_impl);
                _impl._colorThemeData.ApplyTheme(value);
                _impl.RebuildColors();
            }
        }

        /// <summary>
        /// Custom colors
        /// </summary>
        public ColorThemeData CustomColors
        {
            get
            {
                return _impl._customColors;
            }
            set
            {
                _impl._customColors = value;
                // Null is accepted, and the colours are rebuilt either way.
                if (_impl._customColors != null)
                    _impl._customColors.SetImpl(_impl);

                _impl.RebuildColors();
            }
        }

        /// <summary>
        /// Frame size
        /// </summary>
        public double FrameSize
        {
            get
            {
                return (double)GetValue(FrameSizeProperty);
            }
            set
            {
                // Negative frame sizes are rejected here in the CLR setter with
                // ArgumentOutOfRangeException.
                if (value < 0)
                    throw new ArgumentOutOfRangeException();

                SetValue(FrameSizeProperty, value);
            }
        }
        private static void OnFrameSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXCircularGauge gauge = d as DORVANEXCircularGauge;
            if (gauge != null)
                gauge._impl.SetFrameSize(gauge.FrameSize);
        }

        /// <summary>
        /// Cap size
        /// </summary>
        public double CapSize
        {
            get
            {
                return (double)GetValue(CapSizeProperty);
            }
            set
            {
                SetValue(CapSizeProperty, value);
            }
        }
        private static void OnCapSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXCircularGauge gauge = d as DORVANEXCircularGauge;
            if (gauge != null)
                gauge._impl.SetCapSize(gauge.CapSize);
        }

        /// <summary>
        /// Fill shape area by ticks
        /// </summary>
        public bool IsShapeByTicksArea
        {
            get
            {
                return _impl.IsShapeByTicksArea();
            }
            set
            {
                // Rebuilds the outline at once.
                _impl.SetShapeByTicksArea(value);
            }
        }

        #endregion

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // The impl gets grid1's size and its children collection before the first
            // RebuildUIElements, which does nothing while that collection is unset.
            _impl.OnChangeSize(grid1.Width, grid1.Height);

            _impl._uiElements = grid1.Children;
            _impl.RebuildUIElements();
        }

        private void ContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // grid1 is sized to the control, so the impl's geometry and the grid it draws into
            // share one size.
            grid1.Width = this.ActualWidth;
            grid1.Height = this.ActualHeight;

            _impl.OnChangeSize(this.ActualWidth, this.ActualHeight);
        }

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void grid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Positions are taken relative to grid1, the same area whose size the impl was given.
            _impl.OnMouseUp(e.GetPosition(grid1));
        }

        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _impl.OnMouseDown(e.GetPosition(grid1));
        }

        private void grid1_MouseMove(object sender, MouseEventArgs e)
        {
            _impl.OnMouseMove(e.GetPosition(grid1));
        }


    }


}
