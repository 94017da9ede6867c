using System;
using System.Windows;
using FenvaVo.Silverlight.Common;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Pyramid series drawn with depth: the series' DepthPercent of the height, a circular or square base
    /// (IsCircularBase), turned by PyramidRotation degrees about its vertical axis.
    /// </summary>
    internal class Pyramid3DSeries : PyramidSeries
    {
        public Pyramid3DSeries(DataSeries dataSeries)
            : base(dataSeries)
        {
        }

        protected override double GetDepthPercent()
        {
            return _dataSeries.DepthPercent;
        }

        protected override bool IsCircularBase()
        {
            return _dataSeries.IsCircularBase;
        }

        /// <summary>
        /// The front corner of the base moves sideways as the pyramid turns: by half the width times the sine of
        /// the rotation, so 90 degrees shows a side face flat.
        /// </summary>
        protected override double GetCenterOffset(Rect rectFinal)
        {
            return rectFinal.Width / 2 * Math.Sin(MathUtils.dorvanex_deg2rad(_dataSeries.PyramidRotation));
        }
    }
}
