/*
 * Silverlight control that draws a segmented LED display through a LedIndicatorImpl. The colour
 * brushes are dependency properties whose callbacks hand each new brush to the impl once border1
 * exists, while label, cell count, border colour, invisible-segment and flashing settings go to
 * the impl directly. Rebuild replaces grid1's children with the elements the impl builds for
 * grid1's size, and ResizeGrid keeps grid1 equal to border1 minus the border thickness. When the
 * layout root loads, border1's background, border brush and the internal thickness are bound to
 * the control's own properties, and the first Rebuild runs.
 */
#region Usings

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using FenvaVo.Silverlight.Common ;

#endregion

namespace FenvaVo.Silverlight.Gauges
{
    public partial class DORVANEXLedIndicator : ContentControl
    {
        /// <summary>
        /// Bound to the control's own BorderThickness on load, so a thickness change reaches
        /// border1 through this property's callback and resizes the grid.
        /// </summary>
        public static readonly DependencyProperty InternalBorderThicknessProperty = DependencyProperty.Register("InternalBorderThickness", typeof(Thickness), typeof(DORVANEXLedIndicator), new PropertyMetadata(new Thickness(0), OnInternalBorderThicknessPropertyChanged));

        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(Brush), typeof(DORVANEXLedIndicator), new PropertyMetadata(ColorEx.CreateBrush(ColorsEx.DarkKhaki, ColorsEx.PaleGoldenrod, GradientType.TopRight, ColorsEx.None, 0xFF, new Rect()), OnBackgroundColorPropertyChanged));
        public static readonly DependencyProperty ForegroundColorProperty = DependencyProperty.Register("ForegroundColor", typeof(Brush), typeof(DORVANEXLedIndicator), new PropertyMetadata(ColorEx.CreateBrush(ColorsEx.DarkSlateGray), OnForegroundColorPropertyChanged));
        public static readonly DependencyProperty ForegroundInvisibleColorProperty = DependencyProperty.Register("ForegroundInvisibleColor", typeof(Brush), typeof(DORVANEXLedIndicator), new PropertyMetadata(new SolidColorBrush(ColorEx.color_from_hex( 0x2F4F4F ,32)), OnForegroundInvisibleColorPropertyChanged));

        /// <summary>
        /// Created in the constructor; all visual content comes from its Rebuild.
        /// </summary>
        protected LedIndicatorImpl _impl;

        #region Initialization

        public DORVANEXLedIndicator()
        {
            InitializeComponent();

            _impl = new LedIndicatorImpl();
        }

        #endregion

        #region Properties

        public Brush BackgroundColor
        {
            get { return (Brush)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public Brush ForegroundColor
        {
            get { return (Brush)GetValue(ForegroundColorProperty); }
            set { SetValue(ForegroundColorProperty, value); }
        }

        public Brush BorderColor
        {
            get { return _impl.Border; }
            set { _impl.Border=value; }
        }

        public Brush ForegroundInvisibleColor
        {
            get { return (Brush)GetValue(ForegroundInvisibleColorProperty); }
            set { SetValue(ForegroundInvisibleColorProperty, value); }
        }

        public bool IsShowInvisibleSegments
        {
            get { return _impl.IsShowInvisibleSegments; }
            // Label, Cells and this flag change the segment layout, so each of these setters
            // rebuilds the display.
            set { _impl.IsShowInvisibleSegments = value; Rebuild(); }
        }

        public string Label
        {
            get { return _impl.Label; }
            // Null is stored as an empty string before the rebuild.
            set { _impl.Label = (value == null ? "" : value); Rebuild(); }
        }

        public int Cells
        {
            get { return _impl.Cells; }
            set { _impl.Cells = value; Rebuild(); }
        }

        #endregion

        #region Flashing
        /// <summary>
        /// FlashingTime and IsFlashing are passed straight to the impl without a rebuild.
        /// </summary>
        public double FlashingTime
        {
            get { return _impl.FlashingTime; }
            set { _impl.FlashingTime = value; }
        }

        public bool IsFlashing
        {
            get { return _impl.IsFlashing; }
            set { _impl.IsFlashing = value; }
        }
        #endregion

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            border1.SetBinding(Border.BackgroundProperty, new Binding() { Source = this, Path = new PropertyPath("Background") });
            border1.SetBinding(Border.BorderBrushProperty, new Binding() { Source = this, Path = new PropertyPath("BorderBrush") });
            // Binding this dependency property to BorderThickness lets border changes run
            // OnInternalBorderThicknessPropertyChanged.
            SetBinding(DORVANEXLedIndicator.InternalBorderThicknessProperty, new Binding () { Source = this, Path = new PropertyPath("BorderThickness") });

            // First build, after the bindings are in place.
            Rebuild();
        }

        private void ContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            border1.Width= this.ActualWidth;
            border1.Height= this.ActualHeight;

            
            ResizeGrid();
          
        }  


        internal void ResizeGrid()
        {
            if (border1 == null || grid1 == null)
                return;


            // The inner size is the border size minus the thickness on both sides, floored at 0. A
            // 100x40 border with thickness 2 gives 96x36.
            grid1.Width = Math.Max(border1.Width - (BorderThickness.Left + BorderThickness.Right), 0);
            grid1.Height= Math.Max(border1.Height- (BorderThickness.Top + BorderThickness.Bottom), 0);
            

            Rebuild();
        }
 

        #region Visualization

        internal void Rebuild()
        {
            // Old elements are removed first, so each rebuild starts from an empty grid; the impl
            // gets a rectangle at the origin with grid1's size.
            grid1.Children.Clear();
            System.Collections.ObjectModel.Collection<UIElement> elements= _impl.Rebuild(new Rect(0, 0, grid1.Width, grid1.Height));

            // When the impl returns null the grid is left empty.
            if (elements != null)
            {
                foreach (UIElement u in elements)
                    grid1.Children.Add(u);

                App.Finalize(grid1.Children);
            }
        }

        /// <summary>
        /// Sets the same opacity on each element now in the grid, and does nothing when the grid is
        /// empty.
        /// </summary>
        internal void SetOpacity(double opacity)
        {
            if (grid1.Children.Count == 0)
                return;

            foreach (UIElement u in grid1.Children)
                u.Opacity = opacity ; 
        }
        #endregion

        private static void OnInternalBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXLedIndicator led = d as DORVANEXLedIndicator;
            // Ignored until border1 exists; after that, border1 takes the thickness and the grid
            // is resized to the new inner area.
            if (led.border1 != null)
            {
                led.border1.BorderThickness = (Thickness)e.NewValue;
                led.ResizeGrid();
            }
        }

    

        private static void OnBackgroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXLedIndicator led = d as DORVANEXLedIndicator;
            // Until border1 exists the new brush is not passed to the impl; the same check guards
            // both foreground callbacks.
            if (led.border1 != null)
            {
                // We cant use backgroung property in our border because its linear gradient 
                // and calculations are made against border size so we do it our self.


                led._impl.Background = (Brush)e.NewValue;
            }
        }

        private static void OnForegroundColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXLedIndicator led = d as DORVANEXLedIndicator;
            if (led.border1 != null)
            {
                led._impl.Foreground=(Brush )e.NewValue;
            }


        }

        private static void OnForegroundInvisibleColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DORVANEXLedIndicator led = d as DORVANEXLedIndicator;
            if (led.border1 != null)
            {
                led._impl.ForegroundInvisible=(Brush)e.NewValue;
            }
        }

    }
}
