/*
 * Three-dimensional funnel series: it refreshes the sorted data point elements and then the
 * markers, and reports half the series depth percent clamped to the range 0 to 15.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    internal class Funnel3DSeries : FunnelSeries
    {
        public Funnel3DSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
        }

        public override void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
        {
            for (int i = 0; i < _dpSorted.Count; ++i)
            {
                _dpSorted[i].UpdateUI(uiElements, mode);
            }

            for (int i = 0; i < _markers.Count; ++i)
            {
                _markers[i].UpdateUI(uiElements, mode);
            }
        }

        protected override double GetDepthPercent()
        {
            if (_dataSeries == null)
            {
                return 0;
            }

            // Halves the configured depth and clamps it: 20 gives 10, 40 gives 15, and a negative
            // value gives 0.
            return MathUtils.dorvanex_clamp((_dataSeries.DepthPercent) / 2, 0, 15);
        }
    }
}
