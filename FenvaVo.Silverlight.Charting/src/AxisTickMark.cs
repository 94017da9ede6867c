using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents axis tick mark
    /// </summary>
    public class AxisTickMark
    {
        private Shape _shape;
        private double _value;

        /// <summary>
        /// Creates new axis tick mark
        /// </summary>
        /// <param name="val">Tick mark valus</param>
        public AxisTickMark(double val)
        {
            _value = val;
            _shape = new Line();
        }

        /// <summary>
        /// Gets exis tick mark shape
        /// </summary>
        public Shape TickMarkShape
        {
            get { return _shape; }
        }

        /// <summary>
        /// Gets axis tick mark value
        /// </summary>
        public double Value
        {
            get { return _value; }
        }
    }
}
