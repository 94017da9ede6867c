/*
 * Holds one interlace band as a value range (start and end, fixed at construction) plus a Path
 * shape for drawing it. Only the shape can be changed after construction, through its own members.
 */
using System.Windows.Shapes;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// class that encapsulates interlace band
    /// </summary>
    public class AxisInterlaceBand
    {
        #region Vars
        private double _startValue;
        private double _endValue;
        private Shape _shape;
        #endregion

        #region Constructor
        public AxisInterlaceBand(double startValue, double endValue)
        {
            // The shape is created as an empty Path with no geometry. No check orders the two
            // values, so either one may be the larger.
            _shape = new Path();
            _startValue = startValue;
            _endValue = endValue;
        }
        #endregion

        #region Props
        public double StartValue
        {
            get 
            { 
                return _startValue; 
            }
        }

        public double EndValue
        {
            get 
            {
                return _endValue; 
            }
        }

        public Shape InterlaceBandShape
        {
            get 
            { 
                return _shape; 
            }
        }

        #endregion
    }
}
