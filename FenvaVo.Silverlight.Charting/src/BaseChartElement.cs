using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;

namespace FenvaVo.Silverlight.Charting
{
	/// <summary>
	/// This is the base class of the Chart Elements. 
	///<example>To customize your chart area, you must do following steps: 
	///  <list>
	///    <item>Inherit this class</item>
	///    <item>Implement all needed methods and member variables in your class</item>
	///    <item>Build and put your dlls to the path of your ChartingEditor program</item>
	/// </list>
	/// </example>
	/// </summary>
	public abstract class BaseChartElement : BaseLogicalChartElement
	{
        #region Dependency Properties
        /// <summary>
        /// Used for implementing Fill property, the fill of the data point
        /// </summary>
		public static readonly DependencyProperty FillProperty;
        /// <summary>
        /// Used for implementing Stroke property, the stroke of data point
        /// </summary>
		public static readonly DependencyProperty StrokeProperty;
        /// <summary>
        /// Used for implementing StrokeThickness property, the thickness of the stroke of data point
        /// </summary>
		public static readonly DependencyProperty StrokeThicknessProperty;
        /// <summary>
        /// Used for implementing StrokeStartLineCap property, the startLineCap of the stroke
        /// </summary>
		public static readonly DependencyProperty StrokeStartLineCapProperty;
        /// <summary>
        /// Used for implementing StrokeEndLineCap property, the end lineCap of the stroke
        /// </summary>
		public static readonly DependencyProperty StrokeEndLineCapProperty;
        /// <summary>
        /// Used for implementing StrokeLineJoin property, How the corners of the stroke are drawn.
        /// </summary>
		public static readonly DependencyProperty StrokeLineJoinProperty;
        /// <summary>
        /// Used for implementing StrokeDashArray property, the dash type of the stroke
        /// </summary>
		public static readonly DependencyProperty StrokeDashArrayProperty;
        /// <summary>
        /// Used for implementing StrokeDashCap property, the dash cap of the stroke
        /// </summary>
		public static readonly DependencyProperty StrokeDashCapProperty;
        /// <summary>
        /// Used for implementing StrokeDashOffset property, the distance within the dash from the start of the line to where the dash begins.
        /// </summary>
		public static readonly DependencyProperty StrokeDashOffsetProperty;
        /// <summary>
        /// Used for implementing StrokeMiterLimit property, the stroke miter limit.
        /// </summary>
		public static readonly DependencyProperty StrokeMiterLimitProperty;
        #endregion

        /// <summary>
        /// Fill and Stroke report an Appearance change; every other stroke setting reports Layout,
        /// because thickness, caps, joins and dashes can change the space a shape takes.
        /// </summary>
        static BaseChartElement()
        {
            // Both brushes default to null, so an element draws nothing until a fill or stroke is
            // set or theme colors are applied.
            FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(BaseChartElement), new PropertyMetadata(null, OnVisualChanged));
            StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(BaseChartElement), new PropertyMetadata(null, OnVisualChanged));
            // Defaults: thickness 1, round caps, miter joins, no dash array, dash offset 0 and
            // miter limit 10.
            StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(BaseChartElement), new PropertyMetadata(1.0, OnLayoutChanged));
            StrokeStartLineCapProperty = DependencyProperty.Register("StrokeStartLineCap", typeof(PenLineCap), typeof(BaseChartElement), new PropertyMetadata(PenLineCap.Round, OnLayoutChanged));
            StrokeEndLineCapProperty = DependencyProperty.Register("StrokeEndLineCap", typeof(PenLineCap), typeof(BaseChartElement), new PropertyMetadata(PenLineCap.Round, OnLayoutChanged));
            StrokeDashCapProperty = DependencyProperty.Register("StrokeDashCap", typeof(PenLineCap), typeof(BaseChartElement), new PropertyMetadata(PenLineCap.Round, OnLayoutChanged));
            StrokeLineJoinProperty = DependencyProperty.Register("StrokeLineJoin", typeof(PenLineJoin), typeof(BaseChartElement), new PropertyMetadata(PenLineJoin.Miter, OnLayoutChanged));
            StrokeDashArrayProperty = DependencyProperty.Register("StrokeDashArray", typeof(DoubleCollection), typeof(BaseChartElement), new PropertyMetadata(null, OnLayoutChanged));
            StrokeDashOffsetProperty = DependencyProperty.Register("StrokeDashOffset", typeof(double), typeof(BaseChartElement), new PropertyMetadata(0.0, OnLayoutChanged));
            StrokeMiterLimitProperty = DependencyProperty.Register("StrokeMiterLimit", typeof(double), typeof(BaseChartElement), new PropertyMetadata(10.0, OnLayoutChanged));
        }

        /// <summary>
        /// Shared callback for Fill and Stroke. It pushes the new values onto the attached shape
        /// before raising the change, so listeners see the shape already updated.
        /// </summary>
        private static void OnVisualChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The cast assumes the property is only set on a BaseChartElement; any other owner
			// would make element null and throw on the next line.
			BaseChartElement element = d as BaseChartElement;

			element.ApplyProperties();
			element.OnChartElementPropertyChanged(element, PropertyChangedEffectType.Appearance);
		}

		/// <summary>
		/// Same order as OnVisualChanged, but reports Layout so the chart measures and arranges
		/// again rather than only repainting.
		/// </summary>
		private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BaseChartElement element = d as BaseChartElement;

			element.ApplyProperties();
			element.OnChartElementPropertyChanged(element, PropertyChangedEffectType.Layout);
		}

        /// <summary>
        /// Gets or sets the fill of the data point
        /// </summary>
        [Category("Visual Settings")]
		public Brush Fill
		{
			get { return (Brush)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}

        /// <summary>
        /// Gets or sets the stroke of data point
        /// </summary>
        [Category("Visual Settings")]
        public Brush Stroke
		{
			get { return (Brush)GetValue(StrokeProperty); }
			set { SetValue(StrokeProperty, value); }
		}

        /// <summary>
        /// Gets or sets the thickness of the stroke of data point
        /// </summary>
        [Category("Visual Settings")]
        public double StrokeThickness
		{
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

        /// <summary>
        /// Gets or sets the startLineCap of the stroke
        /// </summary>
        [Category("Stroke Settings")]
        public PenLineCap StrokeStartLineCap
		{
			get { return (PenLineCap)GetValue(StrokeStartLineCapProperty); }
			set { SetValue(StrokeStartLineCapProperty, value); }
		}

        /// <summary>
        /// Gets or sets the end lineCap of the stroke
        /// </summary>
        [Category("Stroke Settings")]
        public PenLineCap StrokeEndLineCap
		{
			get { return (PenLineCap)GetValue(StrokeEndLineCapProperty); }
			set { SetValue(StrokeEndLineCapProperty, value); }
		}

        /// <summary>
        /// Gets or sets How the corners of the stroke are drawn.
        /// </summary>
        [Category("Stroke Settings")]
        public PenLineJoin StrokeLineJoin
		{
			get { return (PenLineJoin)GetValue(StrokeLineJoinProperty); }
			set { SetValue(StrokeLineJoinProperty, value); }
		}

        /// <summary>
        /// Gets or sets the dash cap of the stroke
        /// </summary>
        [Category("Stroke Settings")]
        public PenLineCap StrokeDashCap
		{
			get { return (PenLineCap)GetValue(StrokeDashCapProperty); }
			set { SetValue(StrokeDashCapProperty, value); }
		}

        /// <summary>
        /// Gets or sets the dash type of the stroke
        /// </summary>
        [Category("Stroke Settings")]
        public DoubleCollection StrokeDashArray
		{
			get { return (DoubleCollection)GetValue(StrokeDashArrayProperty); }
			set { SetValue(StrokeDashArrayProperty, value); }
		}

        /// <summary>
        /// Gets or sets distance within the dash from the start of the line to where the dash begins.
        /// </summary>
        [Category("Stroke Settings")]
        public double StrokeDashOffset
		{
			get { return (double)GetValue(StrokeDashOffsetProperty); }
			set { SetValue(StrokeDashOffsetProperty, value); }
		}

        /// <summary>
        /// Gets or sets the stroke miter limit.
        /// </summary>
        [Category("Stroke Settings")]
        public double StrokeMiterLimit
		{
			get { return (double)GetValue(StrokeMiterLimitProperty); }
			set { SetValue(StrokeMiterLimitProperty, value); }
		}

		/// <summary>
		/// Does nothing here; subclasses that clip their drawing override it.
		/// </summary>
		public virtual void SetClip(Rect rectClip)
		{
		}

		/// <summary>
		/// Optional shape that mirrors this element's fill and stroke settings; null until
		/// SetAttachedUIElement is called.
		/// </summary>
		protected Shape _attachedUIElement;

        /// <summary>
        /// Using this method to set a shape UIElement to this chart element, then UpdateUI is not required.
        /// </summary>
        /// <param name="elem"></param>
		public void SetAttachedUIElement(Shape elem)
		{
			_attachedUIElement = elem;

			ApplyProperties();
		}

        /// <summary>
        /// Override to apply the properties to the UIElements.
        /// </summary>
        public virtual void ApplyProperties()
		{
			if (_attachedUIElement != null)
			{
				_attachedUIElement.Fill = this.Fill;
				_attachedUIElement.Stroke = this.Stroke;
				_attachedUIElement.StrokeThickness = this.StrokeThickness;
				_attachedUIElement.StrokeDashArray = this.StrokeDashArray;
				_attachedUIElement.StrokeDashCap = this.StrokeDashCap;
				_attachedUIElement.StrokeDashOffset = this.StrokeDashOffset;
                _attachedUIElement.StrokeStartLineCap = this.StrokeStartLineCap;
                _attachedUIElement.StrokeEndLineCap = this.StrokeEndLineCap;
                _attachedUIElement.StrokeLineJoin = this.StrokeLineJoin;
                _attachedUIElement.StrokeMiterLimit = this.StrokeMiterLimit;
			}
		}
	}
}
