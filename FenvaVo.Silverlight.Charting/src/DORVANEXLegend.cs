/*
 * A templated legend control that lists entries for every chart registered through AddRelatedChart
 * and rebuilds its whole item grid whenever a related chart reports a change. It listens to each
 * chart's element, color theme, data point, property and series collection events. RebuildItems
 * does nothing until OnApplyTemplate has found the LegendItemsRoot grid. In vertical mode each
 * entry takes one row with the icon in column 0 and the label in column 1. In horizontal mode
 * there is one row and each entry takes two columns. When Background or BorderBrush is null, the
 * first related chart supplies the legend fill and border colors.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// DORVANEXLegend control to display legend of DORVANEXChart
    /// </summary>
    public class DORVANEXLegend : Control
    {
        /// <summary>
        /// Internal copy of Background. OnApplyTemplate binds it to Background so that a change to
        /// Background reaches OnLegendBackgroundChanged, which repaints the template border.
        /// </summary>
        internal static readonly DependencyProperty LegendBackgroundProperty =
            DependencyProperty.Register("LegendBackground", typeof(Brush), typeof(DORVANEXLegend),
            new PropertyMetadata(OnLegendBackgroundChanged));

        /// <summary>
        /// Internal copy of BorderBrush, bound in OnApplyTemplate so that a change reaches
        /// OnLegendBorderChanged.
        /// </summary>
        internal static readonly DependencyProperty LegendBorderProperty =
            DependencyProperty.Register("LegendBorder", typeof(Brush), typeof(DORVANEXLegend),
            new PropertyMetadata(OnLegendBorderChanged));
        /// <summary>
        /// Identifies the DORVANEXLegend.ItemLabelTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemLabelTemplateProperty = DependencyProperty.Register(
            "ItemLabelTemplate", typeof(DataTemplate), typeof(DORVANEXLegend), null);
        /// <summary>
        /// Identifies the DORVANEXLegend.LegendItemSize dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendItemSizeProperty = DependencyProperty.Register("LegendItemSize",
            typeof(Size), typeof(DORVANEXLegend), new PropertyMetadata(new Size(50, 15), OnLegendItemSizeChanged));
        /// <summary>
        /// Identifies the DORVANEXLegend.LegendItemMargin dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendItemMarginProperty = DependencyProperty.Register("LegendItemMargin",
            typeof(Thickness), typeof(DORVANEXLegend), new PropertyMetadata(new Thickness(5,0,5,0), OnLegendItemMarginChanged));
        /// <summary>
        /// Identifies the DORVANEXLegend.LegendLabelMarginProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendLabelMarginProperty = DependencyProperty.Register("LegendLabelMargin",
            typeof(Thickness), typeof(DORVANEXLegend), new PropertyMetadata(new Thickness(1, 0, 1, 0), OnLegendLabelMarginChanged));

        /// <summary>
        /// Charts whose visible series make up the legend, kept in the order they were added. That
        /// order sets the item order, and index 0 supplies the fallback fill, border and label
        /// foreground colors.
        /// </summary>
        private Collection<DORVANEXChart> _relatedCharts;
        private Grid _layoutRoot;
        private Grid _itemsRoot;
        private Border _legendBack;
        private TextBlock _legendTitle;
        private ScrollViewer _scrollView;
        private TextBlock _designMessage;
        /// <summary>
        /// The legend starts in vertical layout; IsVertical rebuilds the items only when the value
        /// actually changes.
        /// </summary>
        private bool _isVertical = true;

        /// <summary>
        /// Create a new instance of DORVANEXLegend
        /// </summary>
        public DORVANEXLegend()            
        {
            _relatedCharts = new Collection<DORVANEXChart>();

            // Placeholder text that RebuildItems shows only inside a design tool while no chart is
            // related.
            _designMessage = new TextBlock();
            _designMessage.Text = "Bind property DORVANEXChart.Legend to this legend object to create relation between chart and legend.";
            _designMessage.TextWrapping = TextWrapping.Wrap;

            // Makes the control look up its default style, and so its template, under this type.
            this.DefaultStyleKey = typeof(DORVANEXLegend);
        }

        /// <summary>
        /// Called when the System.Windows.Controls.Control.Template for an instance
        /// of System.Windows.Controls.Control is (re)applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template part that is missing comes back as null from the as-casts; RebuildItems
            // returns early while _itemsRoot is null.
            _layoutRoot = GetTemplateChild("LayoutRoot") as Grid;
            _legendBack = GetTemplateChild("PART_LegendBack") as Border;
            _itemsRoot = GetTemplateChild("LegendItemsRoot") as Grid;
            _scrollView = GetTemplateChild("ScrollView") as ScrollViewer;

            // A title assigned through Title before the template was applied is kept and moved
            // into the new layout root; otherwise the template's own PART_Title is used.
            if (_legendTitle == null)
            {
                _legendTitle = GetTemplateChild("PART_Title") as TextBlock;
            }

            else
            {
                DORVANEXChart.InsertElementToLayout(_layoutRoot, _legendTitle, 0, 0, -1, -1);
            }

            if (_legendBack != null)
            {
                //bind background and borders
                Binding backgroundBinding = new Binding();
                // The binding source is this control itself, so the internal brush properties
                // follow its public Background and BorderBrush.
                backgroundBinding.Source = this;
                backgroundBinding.Path = new PropertyPath("Background");
                SetBinding(LegendBackgroundProperty, backgroundBinding);

                Binding borderBinding = new Binding();
                borderBinding.Source = this;
                borderBinding.Path = new PropertyPath("BorderBrush");
                SetBinding(LegendBorderProperty, borderBinding);

                Binding thicknessBinding = new Binding();
                thicknessBinding.Source = this;
                thicknessBinding.Path = new PropertyPath("BorderThickness");
                // Border thickness is bound straight onto the template border and has no chart
                // fallback.
                _legendBack.SetBinding(Border.BorderThicknessProperty, thicknessBinding);

            }
            // Items can only be built now that the items grid exists; charts added before the
            // template was applied got no entries at that point.
            RebuildItems();
        }

        internal Brush LegendBackground
        {
            get
            {
                return (Brush)this.GetValue(LegendBackgroundProperty);
            }
            set
            {
                this.SetValue(LegendBackgroundProperty, value);
            }
        }

        private static void OnLegendBackgroundChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var ax = o as DORVANEXLegend;
            // Before the template supplies the border there is nothing to paint.
            if (ax._legendBack == null)
            {
                return;
            }
            // A null brush falls back to the first related chart's legend fill. With no related
            // chart, the border background is set to null.
            if (e.NewValue == null && ax._relatedCharts.Count > 0)
            {
                ax._legendBack.Background = ax._relatedCharts[0].GetLegendFillColor();
            }
            else
            {
                ax._legendBack.Background = e.NewValue as Brush;
            }
        }

        internal Brush LegendBorder
        {
            get
            {
                return (Brush)this.GetValue(LegendBorderProperty);
            }
            set
            {
                this.SetValue(LegendBorderProperty, value);
            }
        }

        private static void OnLegendBorderChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var ax = o as DORVANEXLegend;
            if (ax._legendBack == null)
            {
                return;
            }

            // Same fallback as the background: a null brush uses the first related chart's legend
            // border color when a chart is related.
            if (e.NewValue == null && ax._relatedCharts.Count > 0)
            {
                ax._legendBack.BorderBrush = ax._relatedCharts[0].GetLegendBorderColor();
            }
            else
            {
                ax._legendBack.BorderBrush = e.NewValue as Brush;
            }
        }


        /// <summary>
        /// The template for the label of legend item.
        /// </summary>
        public DataTemplate ItemLabelTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(ItemLabelTemplateProperty);
            }
            set
            {
                this.SetValue(ItemLabelTemplateProperty, value);
            }
        }

        /// <summary>
        /// The default size for legend item
        /// </summary>
        public Size LegendItemSize
        {
            get
            {
                return (Size)this.GetValue(LegendItemSizeProperty);
            }
            set
            {
                this.SetValue(LegendItemSizeProperty, value);
            }
        }

        private static void OnLegendItemSizeChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var ax = o as DORVANEXLegend;
            // Item size only affects items built by series.CreateLegendItem, but the whole legend
            // is rebuilt to apply it.
            ax.RebuildItems();
        }

        /// <summary>
        /// The margin for legend item
        /// </summary>
        public Thickness LegendItemMargin
        {
            get
            {
                return (Thickness)this.GetValue(LegendItemMarginProperty);
            }
            set
            {
                this.SetValue(LegendItemMarginProperty, value);
            }
        }

        private static void OnLegendItemMarginChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var ax = o as DORVANEXLegend;
            ax.RebuildItems();
        }

        /// <summary>
        /// The margin for legend label
        /// </summary>
        public Thickness LegendLabelMargin
        {
            get
            {
                return (Thickness)this.GetValue(LegendLabelMarginProperty);
            }
            set
            {
                this.SetValue(LegendLabelMarginProperty, value);
            }
        }

        private static void OnLegendLabelMarginChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var ax = o as DORVANEXLegend;
            ax.RebuildItems();
        }

        /// <summary>
        /// Get a value indicates legend orientation.True indicates that the legend displays in vertical position.
        /// </summary>
        public bool IsVertical
        {
            set
            {
                if (_isVertical != value)
                {
                    _isVertical = value;
                    RebuildItems();
                }
            }

            get
            {
                return _isVertical;
            }
        }

        /// <summary>
        /// Get the TextBlock for legend title.
        /// </summary>
        public TextBlock Title
        {
            get
            {
                return _legendTitle;
            }

            set
            {
                if (_legendTitle == value)
                {
                    return;
                }

                // Only the first title ever assigned is centered; a later replacement keeps its
                // own alignment.
                bool bInit = (_legendTitle == null);

                // The old title leaves the layout root before the new one is inserted, so two
                // titles never share the slot.
                DORVANEXChart.RemoveElementFromLayout(_layoutRoot, _legendTitle);

                _legendTitle = value;

                if (bInit)
                {
                    _legendTitle.HorizontalAlignment = HorizontalAlignment.Center;
                }

                DORVANEXChart.InsertElementToLayout(_layoutRoot, _legendTitle, 0, 0, -1, -1);
            }
        }


        /// <summary>
        /// Add a chart to be the relation of legend
        /// </summary>
        /// <param name="chart"></param>
        public void AddRelatedChart(DORVANEXChart chart)
        {
            if (chart == null)
            {
                return;
            }

            // A chart already related is ignored, so its handlers are never attached twice and its
            // series are never listed twice.
            if (!_relatedCharts.Contains(chart))
            {
                _relatedCharts.Add(chart);
                chart.ChartElementChanged += new EventHandler<ChartElementPropertyChangedEventArgs>(OnSeriesElementChanged);
                chart.ColorThemeUpdated += new EventHandler<EventArgs>(OnChartColorThemeUpdated);
                chart.DataPointCollectionChanged += new EventHandler<DataPointCollectionChangedEventArgs>(OnChartDataPointCollectionChanged);
                chart.PropertyChanged += new PropertyChangedEventHandler(OnChartPropertyChanged);
                chart.Series.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnSeriesCollectionChanged);
                RebuildItems();
            }
        }

        void OnChartDataPointCollectionChanged(object sender, DataPointCollectionChangedEventArgs e)
        {
            RebuildItems();
        }

        void OnSeriesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RebuildItems();
        }

        void OnChartPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Of all chart property changes, only DefaultCategory triggers a rebuild.
            if (e.PropertyName == "DefaultCategory")
            {
                RebuildItems();
            }
        }

        /// <summary>
        /// Remove a chart from the relation of legend
        /// </summary>
        /// <param name="chart"></param>
        public void RemoveRelatedChart(DORVANEXChart chart)
        {
            // A chart that was never added is ignored.
            if (_relatedCharts.Contains(chart))
            {
                // A new delegate instance still detaches the handler because delegates compare
                // equal by target and method.
                chart.ChartElementChanged -= new EventHandler<ChartElementPropertyChangedEventArgs>(OnSeriesElementChanged);
                chart.ColorThemeUpdated -= new EventHandler<EventArgs>(OnChartColorThemeUpdated);
                chart.DataPointCollectionChanged -= new EventHandler<DataPointCollectionChangedEventArgs>(OnChartDataPointCollectionChanged);
                chart.PropertyChanged -= new PropertyChangedEventHandler(OnChartPropertyChanged);
                chart.Series.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnSeriesCollectionChanged);
                _relatedCharts.Remove(chart);

                // Rebuilding drops the removed chart's entries, and ApplyColors re-reads the
                // fallback colors, which may now come from a different first chart.
                RebuildItems();
            }
        }

        void OnSeriesElementChanged(object sender, ChartElementPropertyChangedEventArgs e)
        {
            RebuildItems();
        }

        void OnChartColorThemeUpdated(object sender, EventArgs e)
        {
            RebuildItems();
        }

        /// <summary>
        /// Rebuild and update legend items
        /// </summary>
        protected void RebuildItems()
        {
            // Before the template is applied this is a no-op.
            if (_itemsRoot == null)
            {
                return;
            }

            // Every change clears and recreates all entries, so cost grows with the total number
            // of entries.
            _itemsRoot.Children.Clear();

            // In a design tool with no related chart, the hint is placed in row 1 of the layout
            // root once, and no items are built.
            if (_relatedCharts.Count == 0 && DesignerProperties.IsInDesignTool)
            {
                if (_layoutRoot.Children.Contains(_designMessage))
                {
                    return;
                }

                _layoutRoot.Children.Add(_designMessage);
                Grid.SetRow(_designMessage, 1);
                ApplyColors();

                return;
            }
            else if (DesignerProperties.IsInDesignTool && _layoutRoot.Children.Contains(_designMessage))
            {
                // The design hint goes away once a chart is related.
                _layoutRoot.Children.Remove(_designMessage);
            }


            // Definitions are cleared because the orientation may have changed since the last
            // build.
            _itemsRoot.RowDefinitions.Clear();
            _itemsRoot.ColumnDefinitions.Clear();

            if (IsVertical)
            {                
                // Vertical layout: column 0 holds icons and column 1 holds labels, both auto
                // sized. AddLegendItem adds one row per entry.
                ColumnDefinition columnIcon = new ColumnDefinition();
                columnIcon.Width = GridLength.Auto;
                _itemsRoot.ColumnDefinitions.Add(columnIcon);
                ColumnDefinition columnLabel = new ColumnDefinition();
                columnLabel.Width = GridLength.Auto;
                _itemsRoot.ColumnDefinitions.Add(columnLabel); 
            }
            else
            {
                // Horizontal layout: a single row. AddLegendItem adds two columns per entry.
                RowDefinition row = new RowDefinition();
                _itemsRoot.RowDefinitions.Add(row);
            }
            

            // itemIndex counts grid entries across all charts, and seriesIndex counts visible
            // series across all charts rather than per chart. Example: chart A has a series with
            // three points listed per point, then a series listed whole, so items 0 to 3 get
            // series indices 0, 0, 0, 1; chart B's first series then gets series index 2 and item
            // index 4.
            int itemIndex = 0;
            int seriesIndex = 0;
            foreach (var chart in _relatedCharts)
            {
                foreach (DataSeries series in chart.VisibleSeries)
                {
                    // A series either contributes one entry per data point, with its point index,
                    // or a single entry with point index -1.
                    if (series.ActualIncludeDataPointsInLegend)
                    {
                        int dataPointIndex = 0;
                        foreach (DataPoint dp in series.DataPoints)
                        {
                            AddLegendItem(dp, series, seriesIndex, dataPointIndex, itemIndex);
                            ++dataPointIndex;
                            ++itemIndex;
                        }
                    }
                    else
                    {
                        AddLegendItem(series, series, seriesIndex, -1, itemIndex);
                        ++itemIndex;
                    }

                    ++seriesIndex;
                }
            }

            // Colors are reapplied after every rebuild so that fallback colors follow the first
            // related chart's current theme.
            ApplyColors();
        }

        private void ApplyColors()
        {
            // Same fallback rule as the change callbacks, but it reads Background and BorderBrush
            // directly.
            if (base.Background == null && _relatedCharts.Count>0)
            {
                _legendBack.Background = _relatedCharts[0].GetLegendFillColor();
            }
            else
            {
                _legendBack.Background = this.Background;
            }

            if (this.BorderBrush == null && _relatedCharts.Count > 0)
            {
                _legendBack.BorderBrush = _relatedCharts[0].GetLegendBorderColor();
            }
            else
            {
                _legendBack.BorderBrush = this.BorderBrush;
            }
        }

        /// <summary>
        /// Grows the grid by one row (vertical) or two columns (horizontal) and then places the
        /// label and icon for entry elementIndex. Because the grid starts empty and each call adds
        /// one slot, elementIndex always points at the slot just added.
        /// </summary>
        private void AddLegendItem(LogicalSeriesChartElement chartElement, DataSeries series, int seriesIndex, int dataPointIndex, int elementIndex)
        {         
            if (IsVertical)
            {
                RowDefinition rowDef = new RowDefinition();
                _itemsRoot.RowDefinitions.Add(rowDef);               
            }
            else
            {
                ColumnDefinition colDef = new ColumnDefinition();
                _itemsRoot.ColumnDefinitions.Add(colDef);
                colDef = new ColumnDefinition();
                _itemsRoot.ColumnDefinitions.Add(colDef);
            }

            //create label
            string label = series.GetLegendLabelText(seriesIndex, dataPointIndex);

            // Label template: the element's own format first, then the legend-wide
            // ItemLabelTemplate.
            DataTemplate template = chartElement.ElementFormat.LegendLabelDataTemplate;

            // Foreground fallback order: the element's format, the series format, the first
            // chart's theme LegendEntryForeground, then this control's Foreground. For a
            // whole-series entry, chartElement and series are the same object.
            Brush foreBrush = chartElement.ElementFormat.LegendLabelForeground;
            if (foreBrush == null)
            {
                foreBrush = series.ElementFormat.LegendLabelForeground;
            }
            if (foreBrush == null)
            {
                foreBrush = _relatedCharts[0].CurrentThemeColors.LegendEntryForeground;
            }
            if (foreBrush == null)
            {
                foreBrush = this.Foreground;
            }

            //get item template from global item are
            if (template == null)
            {
                template = this.ItemLabelTemplate;
            }

            FrameworkElement labelElement=null;
            // With no template at all, no label is created and the entry shows only its icon.
            if (template != null)
            {
                labelElement = template.LoadContent() as FrameworkElement;
                TextBlock textBlock = labelElement.FindName("PART_LegendItemLabel") as TextBlock;
                // Text, foreground and font are set only when the template contains a TextBlock
                // named PART_LegendItemLabel; otherwise the template content is added unchanged.
                if (textBlock != null)
                {
                    textBlock.Text = label;
                    textBlock.Foreground = foreBrush;
                    chartElement.ElementFormat.ApplyFontToTextBlock(ref textBlock, TextBlockType.LegendLabel);
                }
            }

            if (labelElement != null)
            {
                labelElement.Margin = this.LegendLabelMargin;
                _itemsRoot.Children.Add(labelElement);
                if (IsVertical)
                {
                    Grid.SetRow(labelElement, elementIndex);
                    Grid.SetColumn(labelElement, 1);
                }
                else
                {
                    Grid.SetRow(labelElement, 0);
                    // Horizontal entry k puts its label in column 2k+1, so entry 2 uses column 5.
                    Grid.SetColumn(labelElement, elementIndex*2+1);
                }
            }

            //create element
            DataTemplate elementTemplate = chartElement.ElementFormat.LegendItemDataTemplate;
            FrameworkElement element = null;

            // A custom item template is used at its own size; LegendItemSize applies only to items
            // created by the series.
            if (elementTemplate != null)
            {
                element = elementTemplate.LoadContent() as FrameworkElement;
            }
            else
            {
                element = series.CreateLegendItem(seriesIndex, dataPointIndex);
                if (element != null)
                {
                    element.Width = LegendItemSize.Width;
                    element.Height = LegendItemSize.Height;
                }
            }

            // A null icon leaves the entry with just its label, if it has one.
            if (element != null)
            {
                element.Margin = this.LegendItemMargin;
                _itemsRoot.Children.Add(element);
                if (IsVertical)
                {
                    Grid.SetRow(element, elementIndex);
                    Grid.SetColumn(element, 0);
                }
                else
                {
                    Grid.SetRow(element, 0);
                    // Horizontal entry k puts its icon in column 2k, to the left of its label;
                    // entry 2 uses column 4.
                    Grid.SetColumn(element, elementIndex*2);
                }
            }
        }
    }
}
