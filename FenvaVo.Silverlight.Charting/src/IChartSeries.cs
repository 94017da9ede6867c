using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// An element that puts its UIElements on the plot area, arranges and clips them.
    /// </summary>
    public interface IUIProvider
    {
        void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode);

        void ArrangeUIElements(Rect rectFinal);

        void ClipUIElements(Rect rectClip);
    }

    /// <summary>
    /// The renderer of a DataSeries for its category (BaseSeries and its line, area, column, pie, pyramid, funnel,
    /// stock and scatter kinds): value ranges of the data points and their UI elements.
    /// </summary>
    internal interface IChartSeries
    {
        double GetMinValue(DataPointComponentIndex index);

        double GetMaxValue(DataPointComponentIndex index);

        double GetMinDataPointDistance();

        /// <summary>
        /// Recalculates the ranges with the given data points, or afresh from all points of the series when null.
        /// </summary>
        void RecalcMinMaxValues(IList newItems = null);

        int ApplyThemeColors(ColorTheme theme, int seriesIndex, bool colorEachDataPoint);

        void ApplyTransform(Transform transform);

        FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex);

        SeriesAnimationType GetActualAnimationType();

        int GetUIDataPointCount();

        void GetUIDataPoints(ref Collection<TemplatedUIElement> dataPoints);

        void GetUIDataMarkers(ref Collection<TemplatedUIElement> dataMarkers);

        void GetUIDataLabels(ref Collection<TemplatedUIElement> dataLabels);

        void GetUIDataLabelConnectors(ref Collection<TemplatedUIElement> dataLabelConnectors);

        void GetAdditionalUIElements(ref Collection<UIElement> elements);

        void ClearAllUIElements();

        void AddDataLabels(UIElementCollection uiElements);
    }
}
