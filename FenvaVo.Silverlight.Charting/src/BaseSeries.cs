/*
 * Abstract generic base for chart series that turns a DataSeries into visual elements: one element
 * of type T per displayed data point, supplied by subclasses, plus markers, data labels and label
 * connectors held in parallel collections indexed from the first displayed point.
 * RecalcMinMaxValues walks the data points and sends each axis component through
 * OnCalcMinMaxDataPointValues to the simple, stacked or full-stacked calculator. Those calculators
 * also store each point's min and max Y, while the per-axis ranges and the smallest X gap build up
 * in shared fields. Label placement reads each marker's arranged rectangle, so markers must be
 * arranged before labels. ApplyThemeColors resolves brushes from the data point's format first,
 * then the series format, then the theme colours.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenvaVo.Silverlight.Common;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Resources;

namespace FenvaVo.Silverlight.Charting
{
  /// <summary>
  /// Base class for all series
  /// </summary>
  internal abstract class BaseSeries<T> : IChartSeries, IUIProvider
  {
    // All series classes are able to calc min/max values for X,Y and Z coordinates
    protected const int MAX_AXIS_COMPONENT_INDEX = 3; // X,Y,Z

    /// <summary>
    /// Bounds of the displayed data point indices, both inclusive, computed by
    /// CalcNumberOfDataPointsToDisplay.
    /// </summary>
    protected int _minDisplayedDataPointIndex;
    protected int _maxDisplayedDataPointIndex;
    /// <summary>
    /// Minimum values
    /// </summary>
    protected Collection<double> _minValues;

    /// <summary>
    /// Maximum values
    /// </summary>
    protected Collection<double> _maxValues;

    /// <summary>
    /// Smallest non-zero gap between consecutive valid X values, found by RecalcMinMaxValues. It
    /// stays double.MaxValue when fewer than two valid X values exist or when all of them are
    /// equal.
    /// </summary>
    protected double _minDPDistance = double.MaxValue;

    protected DataSeries _dataSeries;
    /// <summary>
    /// This constructor does not create this collection. It must be assigned before
    /// CreateChartDataPoints, UpdateUI, ApplyTransform or any other loop over it runs.
    /// </summary>
    protected Collection<T> _chartDataPoints;

    /// <summary>
    /// Markers, labels and connectors share positions: entry k of each refers to data point
    /// startIndex + k of the last CreateMarkesAndLabels call. ApplyThemeColors reads _connectors[m]
    /// for every label m, so the label and connector counts must stay equal.
    /// </summary>
    protected Collection<DataMarkerUIElement> _markers;
    protected Collection<DataLabelUIElement> _labels;
    protected Collection<DataLabelConnectorUIElement> _connectors;
    protected enum ShapeType { Rectangle, Ellipse };

    protected Size _maxDataLabelSize;

    /// <summary>
    /// Factory that CreateChartDataPoints calls once for each displayed data point.
    /// </summary>
    protected abstract T CreateDPInstance();

    public abstract TemplatedUIElement GetChartDataPoint(int index);

    public abstract void ArrangeUIElements(Rect rectFinal);

    public abstract FrameworkElement CreateLegendItem(int seriesIndex, int dpIndex);

    /// <summary>
    /// The per-point element collection is left unset here, and _maxDataLabelSize starts at zero
    /// size.
    /// </summary>
    protected BaseSeries(DataSeries dataSeries)
    {
      _minValues = new Collection<double>();
      _maxValues = new Collection<double>();
      _markers = new Collection<DataMarkerUIElement>();
      _labels = new Collection<DataLabelUIElement>();
      _connectors = new Collection<DataLabelConnectorUIElement>();

      _maxDataLabelSize = new Size(0, 0);

      // InitMinMaxValues only touches the two collections, so it can run before _dataSeries is
      // assigned.
      InitMinMaxValues();
      _dataSeries = dataSeries;
    }

    /// <summary>
    /// Refills all three component slots with NaN, which means no value has been seen yet.
    /// RecalcMinMaxValues checks for NaN and then takes the first value as it is, because Math.Min
    /// or Math.Max with a NaN argument would return NaN for good.
    /// </summary>
    protected void InitMinMaxValues()
    {
      _minValues.Clear();
      _maxValues.Clear();
      // 3 components: X,Y,Z
      for (int i = 0; i < MAX_AXIS_COMPONENT_INDEX; i++)
      {
        _minValues.Add(double.NaN);
        _maxValues.Add(double.NaN);
      }
    }
    /// <summary>
    /// Get minimum value for specified X, Y or Z
    /// </summary>
    /// <param name="index">component's index</param>
    /// <returns>min value</returns>
    public double GetMinValue(DataPointComponentIndex index)
    {
      // Returns NaN until RecalcMinMaxValues has recorded a finite value for this component.
      return _minValues[(int)index];
    }

    /// <summary>
    /// Get maximum value for specified X, Y or Z
    /// </summary>
    /// <param name="index">component's index</param>
    /// <returns>max value</returns>
    public double GetMaxValue(DataPointComponentIndex index)
    {
      return _maxValues[(int)index];
    }

    /// <summary>
    /// True for Stacked and FullStacked only. Ranged series are reported separately by
    /// IsRangeSeries.
    /// </summary>
    public bool IsStackedSeries
    {
      get
      {
        return _dataSeries.ActualStackType == ChartStackType.Stacked ||
          _dataSeries.ActualStackType == ChartStackType.FullStacked;
      }
    }

    public bool IsRangeSeries
    {
      get
      {
        return _dataSeries.ActualStackType == ChartStackType.Ranged;
      }
    }

    #region IChartSeries Members

    public double GetMinDataPointDistance()
    {
      return _minDPDistance;
    }
    #region virtual protected methods
    /// <summary>
    /// Throws away the previous elements and builds one fresh instance per point. The new elements
    /// are not yet linked to data points; SetRelatedDataPoints does that.
    /// </summary>
    protected virtual void CreateChartDataPoints(int numDataPointToDisplay, Rect rectClip)
    {
      _chartDataPoints.Clear();
      // data points
      for (int i = 0; i < numDataPointToDisplay; i++)
      {
        T ps = CreateDPInstance();
        _chartDataPoints.Add(ps);
      }
    }

    /// <summary>
    /// endIndex is inclusive, so startIndex 3 and endIndex 7 produce five markers, five labels and
    /// five connectors. endIndex must be below DataPoints.Count.
    /// </summary>
    protected virtual void CreateMarkesAndLabels(int startIndex, int endIndex, Rect rectClip)
    {
      // markers
      _markers.Clear();
      for (int i = 0; i <= (endIndex - startIndex); i++)
      {
        DataMarkerUIElement dpMarker = new DataMarkerUIElement();
        _markers.Add(dpMarker);
        int dpIndex = startIndex + i;
        dpMarker.SetRelatedDataPoint(_dataSeries.DataPoints[dpIndex], dpIndex); // chain up to data point
      }
      // labels
      _labels.Clear();
      _connectors.Clear();
      for (int i = 0; i <= (endIndex - startIndex); i++)
      {
        DataLabelUIElement dpLabel = new DataLabelUIElement();
        _labels.Add(dpLabel);
        int dpIndex = startIndex + i;
        dpLabel.SetRelatedDataPoint(_dataSeries.DataPoints[dpIndex], dpIndex); // chain up to data point
        // Passes both the element position i and the absolute index dpIndex. The base
        // implementation uses only dpIndex.
        dpLabel.LabelText = GetDataPointText(i, dpIndex);
        dpLabel.ApplyTemplate(_dataSeries.DataPoints[dpIndex].ElementFormat.DataLabelTemplate);
        dpLabel.ApplyTextStyle(_dataSeries, _dataSeries.DataPoints[dpIndex]);
        // connector
        DataLabelConnectorUIElement lblConn = new DataLabelConnectorUIElement();
        _connectors.Add(lblConn);
        // The connector template falls back from the data point's format to the series format. The
        // label template above is taken from the data point's format alone.
        DataTemplate tmplt = (_dataSeries.DataPoints[dpIndex].ElementFormat.DataLabelConnectorTemplate != null) ?
          _dataSeries.DataPoints[dpIndex].ElementFormat.DataLabelConnectorTemplate:
            _dataSeries.ElementFormat.DataLabelConnectorTemplate;
        lblConn.ApplyTemplate(tmplt);
        lblConn.SetRelatedDataPoint(_dataSeries.DataPoints[dpIndex], dpIndex); // chain up to data point
      }
    }

    /// <summary>
    /// Links element i to DataPoints[startIndex + i] and stops once the element collection runs
    /// out. With 3 elements and the range 10..15, only points 10, 11 and 12 are linked.
    /// </summary>
    protected void SetRelatedDataPoints(int startIndex, int endIndex)
    {
      for (int i = 0; i <= (endIndex - startIndex); i++)
      {
        if (i >= _chartDataPoints.Count)
        {
          return;
        }
        TemplatedUIElement dataPointUI = GetChartDataPoint(i);
        DataPoint dataPoint = _dataSeries.DataPoints[i + startIndex];

        dataPointUI.SetRelatedDataPoint(dataPoint, i + startIndex);
      }
    }

    /// <summary>
    /// Return data point label text
    /// </summary>
    /// <param name="uiDataPointIndex">data point visual element index</param>
    /// <param name="dpIndex">index of element in data points collection</param>
    /// <returns>text</returns>
    protected virtual string GetDataPointText(int uiDataPointIndex, int dpIndex)
    {
      // An index outside the data points yields null instead of throwing.
      if (dpIndex < 0 || dpIndex >= _dataSeries.DataPoints.Count)
      {
        return null;
      }
      DataPoint dp = _dataSeries.DataPoints[dpIndex];
      // Data Label Custom text?
      if (dp.DataLabelCustomText != null)
      {
        // Custom text wins over every format setting and is returned without formatting.
        return dp.DataLabelCustomText;
      }
      string txt;
      // Resolution order for the format: the point's DataLabelFormat, then the series
      // DataLabelFormat, then the Y axis format string with its provider, then the Y axis format
      // string alone, then BaseAxis.DEFAULT_FORMAT. Any exception raised on these paths ends in
      // the catch below, including a null YAxis.
      try
      {
        // DataPoint format
        if (dp.ElementFormat != null && dp.ElementFormat.DataLabelFormat != null)
        {
          txt = dp.YValue.ToString(dp.ElementFormat.DataLabelFormat);
        }
        // series format
        else if (_dataSeries.ElementFormat != null && _dataSeries.ElementFormat.DataLabelFormat != null)
        {
          txt = dp.YValue.ToString(_dataSeries.ElementFormat.DataLabelFormat);
        }
        else
        {
          string defFormat = BaseAxis.DEFAULT_FORMAT;
          // no specific format for this data point
          IFormatProvider ip = _dataSeries.YAxis.AxisLabelFormatProvider;
          string fs = _dataSeries.YAxis.AxisLabelFormatString;
          if (ip != null && fs != null)
          {
            txt = dp.YValue.ToString(fs, ip);

          }
          else if (fs != null)
          {
            txt = dp.YValue.ToString(fs);
          }
          else
          {
            txt = dp.YValue.ToString(defFormat);
          }
        }
      }
      catch (System.Exception)
      {
        // The fallback formats with the default format only, so the label still shows a number.
        txt = dp.YValue.ToString(BaseAxis.DEFAULT_FORMAT);
      }
      return txt;
    }

    /// <summary>
    /// Recalculates min/max value of each component (X,Y,Z)
    /// If <param name="newItems">is equal to null</param>, then all recalculations
    /// will be performed
    /// </summary>
    /// <param name="newItems"></param>
    public virtual void RecalcMinMaxValues(IList newItems)
    {
      // A null argument means a full recalculation: the ranges are reset and every data point of
      // the series is scanned. A non-null list only widens the existing ranges.
      if (newItems == null)
      {
        InitMinMaxValues();
        // Reset only on a full recalculation, so an incremental call keeps the existing distance.
        _minDPDistance = double.MaxValue;
        newItems = _dataSeries.DataPoints;
      }
      // Position within newItems, passed to the calculators as the data point index. It matches
      // the series index only on a full recalculation.
      int idx = 0;

      // Last valid X value seen, used to measure the gap to the next one.
      double prevDP = double.NaN;
      foreach (DataPoint dataPoint in newItems)
      {
        // A component whose calculator returns false, for example because its value is non-finite,
        // adds nothing to the ranges or to the gap.
        for (int i = 0; i < MAX_AXIS_COMPONENT_INDEX; i++)
        {
          // These zeros stay in place when the full-stacked calculator finds a total of zero and
          // returns true without writing them.
          double minDPValue = 0f, maxDPValue = 0f;
          if (OnCalcMinMaxDataPointValues(dataPoint, (AxisComponentIndex)i,
            idx, ref minDPValue, ref maxDPValue))
          {
            // calc min/max distance between DATA POINTS
            if (i == 0)
            {
              // The first valid X only sets the baseline. For X values 1, 3, 3, 4 the gaps are 2,
              // 0 and 1; the 0 is skipped, so the result is 1. Gaps follow list order, not sorted
              // order: 5, 1, 3 gives 4 and 2, so the result is 2.
              if (double.IsNaN(prevDP))
              {
                prevDP = minDPValue;
              }
              else
              {
                if (!double.IsNaN(minDPValue))
                {
                  // Compares the signed values, so X values -3 then 5 give a difference of 8.
                  double diff = Math.Abs(minDPValue - prevDP);
                  if (diff > double.Epsilon)
                  {
                    _minDPDistance = Math.Min(_minDPDistance, diff);
                  }
                  prevDP = minDPValue;
                }
              }
            }

            // calc min/max of DATA POINTS => calc Point in Chart
            if (maxDPValue < minDPValue)
            {
              double t = maxDPValue;
              maxDPValue = minDPValue;
              minDPValue = t;
            }
            double minVAl = _minValues[i];
            double maxVal = _maxValues[i];

            // The NaN left by InitMinMaxValues is replaced outright rather than compared.
            if (double.IsNaN(minVAl))
            {
              _minValues[i] = minDPValue;
            }
            else
            {
              _minValues[i] = Math.Min(minVAl, minDPValue);
            }
            if (double.IsNaN(maxVal))
            {
              _maxValues[i] = maxDPValue;
            }
            else
            {
              _maxValues[i] = Math.Max(maxVal, maxDPValue);
            }
          }
        }

        idx++;
      }
    }

    /// <summary>
    /// Converts axis component index to data point component index
    /// </summary>
    /// <param name="index">axis component index</param>
    /// <returns>data point component index</returns>
    protected DataPointComponentIndex ConverAxisCIToDataPointCI(AxisComponentIndex index)
    {
      // Any value other than X and Z, including Y, maps to the Y data point component.
      switch (index)
      {
        case AxisComponentIndex.X:
          return DataPointComponentIndex.X;
        case AxisComponentIndex.Z:
          return DataPointComponentIndex.Z;
        default:
          return DataPointComponentIndex.Y;
      }
    }
    /// <summary>
    /// Calculates separate DataPoint's value for axis with specified index
    /// Also assignes this values to specific DataPoint
    /// Method chooses correct invokation of concrete MinMaxCalculation function
    /// based on value of axis ComponentIndex and Stacked [Full, Normal]
    /// </summary>
    /// <param name="dp">DataPoint</param>
    /// <param name="index">AxisComponentIndex</param>
    /// <param name="dpIndex">DataPoint Index</param>
    /// <param name="minDPValue">min DataPoint Value</param>
    /// <param name="maxDPValue">max DataPoint Value</param>
    /// <returns></returns>
    protected virtual bool OnCalcMinMaxDataPointValues(DataPoint dp, AxisComponentIndex index, 
      int dpIndex, ref double minDPValue, ref double maxDPValue)
    {
      double dpVal = dp.GetValueByIndex(ConverAxisCIToDataPointCI(index), GetValueMode.RealValue);

      // Non-finite values return false, so the caller ignores this component for this point.
      if (double.IsNaN(dpVal) || double.IsInfinity(dpVal) || double.IsPositiveInfinity(dpVal) || double.IsNegativeInfinity(dpVal))
      {
        return false;
      }
      // normal | index of XValue | no parent chart [not yet added to the chart]
      if (_dataSeries.ActualStackType == ChartStackType.Normal || index == AxisComponentIndex.X ||
        index == AxisComponentIndex.Z || _dataSeries.GetParentChart() == null)
      {
        return OnCalcMinMaxDataPointValuesSimple(dp, dpVal, dpIndex, ref minDPValue, ref maxDPValue);
      }
      else if (_dataSeries.ActualStackType == ChartStackType.Stacked)
      {
        return OnCalcMinMaxDataPointValuesStacked(dp, dpVal, dpIndex, ref minDPValue, ref maxDPValue);
      }
      else if (_dataSeries.ActualStackType == ChartStackType.FullStacked)
      {
        return OnCalcMinMaxDataPointValuesFullStacked(dp, dpVal, dpIndex, ref minDPValue, ref maxDPValue);
      }
      else if (_dataSeries.ActualStackType == ChartStackType.Ranged)
      {
        return OnCalcMinMaxDataPointValuesRanged(dp, dpVal, dpIndex, ref minDPValue, ref maxDPValue);
      }
      // Any other stack type records nothing for this component.
      return false;
    }
    /// <summary>
    /// Calculates a simple min/max values.
    /// Method is virtual. Redefine it to supply a specific calc and min/max values determination algorithm
    /// </summary>
    /// <param name="dp">data point</param>
    /// <param name="dpIndex">DataPoint index</param>
    /// <param name="minDPValue">min dp value</param>
    /// <param name="maxDPValue">max dp value</param>
    protected virtual bool OnCalcMinMaxDataPointValuesSimple(DataPoint dp, double dpVal, int dpIndex, ref double minDPValue,
      ref double maxDPValue)
    {
      // Stock points take their range from Low and High and ignore dpVal. Unlike the other branch,
      // this one does not store the point's min and max Y.
      if (_dataSeries.ActualCategory == SeriesCategory.Stock)
      {
        minDPValue = dp.Low;
        maxDPValue = dp.High;
      }
      else
      {
        minDPValue = dpVal;
        maxDPValue = dpVal;
        dp.SetMinYValue(dpVal);
        dp.SetMaxYValue(dpVal);
      }
      return true;
    }

    /// <summary>
    /// Calculates a stacked min/max values.
    /// Method is virtual. Redefine it to supply a specific calc and min/max values determination algorithm
    /// </summary>
    /// <param name="dp">data point</param>
    /// <param name="dpIndex">DataPoint index</param>
    /// <param name="minDPValue">min dp value</param>
    /// <param name="maxDPValue">max dp value</param>
    protected virtual bool OnCalcMinMaxDataPointValuesStacked(DataPoint dp, double dpVal, int dpIndex, ref double minDPValue,
      ref double maxDPValue)
    {
      // The base of the stack is the sum of Y values from earlier entries in VisibleSeries that
      // share this series' X axis, GroupID and stack type. With earlier values 2 and 3 and this
      // point at 4, min is 5 and max is 9.
      double stackedSum = 0f;
      // calc sum of preceding visible series
      ChartAxis xAxis = _dataSeries.XAxis;
      foreach (DataSeries ds in _dataSeries.GetParentChart().VisibleSeries)
      {
        if (xAxis.IsSeriesDisplayedOnAxis(ds) && ds.GroupID == _dataSeries.GroupID &&
          ds.ActualStackType == _dataSeries.ActualStackType)
        {
          // compare series - speed optimization
          if (_dataSeries.Equals(ds))
          {
            // Only series before this one in VisibleSeries count, so the order of that collection
            // sets the stacking order.
            break;
          }

          // there is no data point with such index - invalid OLAP object || invalid user data point 
          if (dpIndex < ds.DataPoints.Count)
          {
            // do not take into account invalid series
            double val = ds.DataPoints[dpIndex].YValue;
            // An earlier series that lacks this index or has a non-finite value adds nothing to
            // the base.
            if (!double.IsNaN(val) && !double.IsInfinity(val))
            {
              stackedSum += val;
            }
          }
        }
      }

      // The base and the top of the stack are stored on the point as well, so later drawing can
      // read the stacked extent.
      minDPValue = stackedSum;
      maxDPValue = stackedSum + dpVal;
      dp.SetMinYValue(minDPValue);
      dp.SetMaxYValue(maxDPValue);

      return true;
    }

    /// <summary>
    /// Calculates a full stacked min/max values.
    /// Method is virtual. Redefine it to supply a specific calc and min/max values determination algorithm
    /// </summary>
    /// <param name="dp">data point</param>
    /// <param name="dpIndex">DataPoint index</param>
    /// <param name="minDPValue">min dp value</param>
    /// <param name="maxDPValue">max dp value</param>
    protected virtual bool OnCalcMinMaxDataPointValuesFullStacked(DataPoint dp, double dpVal, int dpIndex, ref double minDPValue,
      ref double maxDPValue)
    {
      // Values become percentages of the absolute total across all matching full-stacked series,
      // including this one and those after it.
      double stackedSum = 0;
      double totalSum = 0;
      double positiveStackedSum = 0;
      double negativeStackedSum = 0;
      // Column series stack positive and negative values separately. Other series stack signed
      // values on a single running sum.
      bool isColumn = this is ColumnSeries;
      // Fills the sums from earlier series and the absolute total from all matching series; see
      // CalcFullStackedSums.
      CalcFullStackedSums(dpIndex, ref stackedSum, ref positiveStackedSum, ref negativeStackedSum, ref totalSum);

      // When the total is zero, min and max keep the caller's initial values and true is still
      // returned.
      if (totalSum > 0)
      {
        if (isColumn)
        {
          // Example for a column: earlier values 4 and -2, this value -2, total 8. The negative
          // branch gives min -2*100/8 = -25 and max (-2-2)*100/8 = -50, which the caller then
          // swaps.
          minDPValue = dpVal < 0 ? (negativeStackedSum * 100.0 / totalSum) : (positiveStackedSum * 100.0 / totalSum);
          maxDPValue = dpVal < 0 ? (negativeStackedSum + dpVal) * 100.0 / totalSum :
            (positiveStackedSum + dpVal) * 100.0 / totalSum;
        }
        else
        {
          // Example for other series: earlier values 2 and 3, this value 5, total 10. Min is 50
          // and max is 100.
          minDPValue = stackedSum * 100.0 / totalSum;
          maxDPValue = (stackedSum + dpVal) * 100.0 / totalSum;
        }
      }

      dp.SetMinYValue(minDPValue);
      dp.SetMaxYValue(maxDPValue);

      return true;
    }

    /// <summary>
    /// Calculates a ranged min/max values.
    /// Method is virtual. Redefine it to supply a specific calc and min/max values determination algorithm
    /// </summary>
    /// <param name="dp">data point</param>
    /// <param name="dpIndex">DataPoint index</param>
    /// <param name="minDPValue">min dp value</param>
    /// <param name="maxDPValue">max dp value</param>
    protected virtual bool OnCalcMinMaxDataPointValuesRanged(DataPoint dp, double dpVal, int dpIndex, ref double minDPValue, 
      ref double maxDPValue)
    {
      return false;
    }

    /// <summary>
    /// Unlike the stacked calculator, this loop does not stop at the series itself, because the
    /// total must include the series that come after it.
    /// </summary>
    protected void CalcFullStackedSums(int dpIndex, ref double stackedSum, ref double positiveStackedSum, 
      ref double negativeStackedSum, ref double totalSum)
    {
      // Set before this series' own value is handled, so that value goes into totalSum but into
      // none of the preceding sums.
      bool thisSeriesCame = false;

      ChartAxis xAxis = _dataSeries.XAxis;
      foreach (DataSeries ds in _dataSeries.GetParentChart().VisibleSeries)
      {
        if (ds.ActualStackType == ChartStackType.FullStacked && xAxis.IsSeriesDisplayedOnAxis(ds) &&
          ds.GroupID == _dataSeries.GroupID)
        {
          if (_dataSeries.Equals(ds))
          {
            thisSeriesCame = true;
          }

          // there is no data point with such index - invalid OLAP object || invalid user data point 
          if (dpIndex < ds.DataPoints.Count)
          {
            // do not take into account invalid series
            double val = ds.DataPoints[dpIndex].YValue;
            if (!double.IsNaN(val) && !double.IsInfinity(val))
            {
              if (!thisSeriesCame)
              {
                stackedSum += val; 
                if (val >= 0)
                {
                  positiveStackedSum += val;
                }
                else
                {
                  negativeStackedSum += val;
                }
              }
              // The total uses absolute values, so with 4 and -4 the percentages are taken against
              // 8 rather than 0.
              totalSum += Math.Abs(val); 
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Updates elements collection due to mode
    /// </summary>
    /// <param name="uiElements"></param>
    /// <param name="mode"></param>
    public virtual void UpdateUI(UIElementCollection uiElements, UIUpdateMode mode)
    {
      // Only data point elements and markers go through this update. Labels and connectors enter
      // the element collection through AddDataLabels.
      for (int dp = 0; dp < _chartDataPoints.Count; dp++)
      {
        TemplatedUIElement dataPointUI = GetChartDataPoint(dp);
        dataPointUI.UpdateUI(uiElements, mode);
      }
      for (int m = 0; m < _markers.Count; m++)
      {
        _markers[m].UpdateUI(uiElements, mode);
      }
    }

    /// <summary>
    /// Clips elements by rectClip
    /// </summary>
    /// <param name="rectClip"></param>
    public virtual void ClipUIElements(Rect rectClip)
    {
      for (int dp = 0; dp < _chartDataPoints.Count; dp++)
      {
        TemplatedUIElement dataPointVisual = GetChartDataPoint(dp);
        dataPointVisual.ClipUIElements(rectClip);
      }
      for (int m = 0; m < _markers.Count; m++)
      {
        TemplatedUIElement dataPointVisual = _markers[m];
        dataPointVisual.ClipUIElements(rectClip);
      }
      for (int m = 0; m < _labels.Count; m++)
      {
        TemplatedUIElement dataPointVisual = _labels[m];
      }
    }

    /// <summary>
    /// Every series reports the same shape layer, whatever its type.
    /// </summary>
    public int GetZIndex()
    {
      return PlotArea.SERIES_SHAPE_LAYER;
    }

    /// <summary>
    /// Add data labels and connectors before shaped items
    /// This is done to remove a z-index issue and stop depending from execution flow
    /// </summary>
    /// <param name="uiElements"></param>
    public virtual void AddDataLabels(UIElementCollection uiElements)
    {
      // Connectors are added before labels. With equal z-index, the later element draws on top, so
      // labels cover their connectors.
      for (int m = 0; m < _connectors.Count; m++)
      {
        _connectors[m].UpdateUI(uiElements, UIUpdateMode.Add);
      }
      for (int m = 0; m < _labels.Count; m++)
      {
        _labels[m].UpdateUI(uiElements, UIUpdateMode.Add);
      }
    }

    /// <summary>
    /// Single-row, single-column grid that holds one legend item.
    /// </summary>
    protected virtual Grid CreateLegendItemGrid()
    {
      Grid grid = new Grid();
      ColumnDefinition cd = new ColumnDefinition();
      grid.ColumnDefinitions.Add(cd);
      RowDefinition rd = new RowDefinition();
      grid.RowDefinitions.Add(rd);
      return grid;
    }

    /// <summary>
    /// Returns null when the chart legend is not a DORVANEXLegend. dpIndex -1 means a series-level
    /// item, which uses the series colour.
    /// </summary>
    protected virtual Shape CreateLegendItemShape(int seriesIndex, int dpIndex, ShapeType st)
    {
      // Only this legend type supplies LegendItemSize. Any other legend gets no shape.
      DORVANEXLegend legend = _dataSeries.GetParentChart().Legend as DORVANEXLegend;
      if (legend == null)
      {
        return null;
      }
      // Series-level items (-1), and series that are not ColorEach, take the series' theme colour.
      // A ColorEach series asking for point 2 uses CurrentThemeColors[2].
      int colourIndex = ((dpIndex == -1) || (_dataSeries.ActualColorEachDataPointType != ColorEachDataPointType.ColorEach)) ? 
        seriesIndex : dpIndex;
      SeriesColors si = _dataSeries.GetParentChart().CurrentThemeColors[colourIndex];
      DataPoint dp = null;
      // dp stays null for series-level items, so fill and stroke come from the series format or
      // the theme.
      if (dpIndex >= 0 && dpIndex < _dataSeries.DataPoints.Count)
      {
        dp = _dataSeries.DataPoints[dpIndex];
      }
      Size arrangedLegendSize = legend.LegendItemSize;
      // The polygon spans twice squareSize around the centre. Stretch.Uniform together with Width
      // and Height set to squareSize scales it back into a square. For a 20x12 legend, squareSize
      // is 12 and the centre is (10,6); the corners run from (-2,-6) to (22,18) and render as
      // 12x12.
      double squareSize = Math.Min(arrangedLegendSize.Width, arrangedLegendSize.Height);
      Point centerRect = new Point(arrangedLegendSize.Width / 2, arrangedLegendSize.Height / 2);
      
      Shape shape = null;

      switch (st)
      {
        case ShapeType.Rectangle:
          Polygon poly = new Polygon();
          poly.Points.Add(new Point(centerRect.X - squareSize, centerRect.Y - squareSize));
          poly.Points.Add(new Point(centerRect.X + squareSize, centerRect.Y - squareSize));
          poly.Points.Add(new Point(centerRect.X + squareSize, centerRect.Y + squareSize));
          poly.Points.Add(new Point(centerRect.X - squareSize, centerRect.Y + squareSize));
          shape = poly;
          break;
        case ShapeType.Ellipse:
          shape = new Ellipse();
          break;
      }
      shape.HorizontalAlignment = HorizontalAlignment.Center;
      shape.VerticalAlignment = VerticalAlignment.Center;
      shape.Stretch = Stretch.Uniform;
      // The brush is sized to a square of squareSize at the origin, matching the final shape size.
      shape.Fill = GetLegendItemFill(dp, si, dpIndex, new Rect(0, 0, squareSize, squareSize));
      shape.Stroke = GetStroke(dp, si, dpIndex);
      // Stroke thickness, caps, join and dashes follow the same point-over-series rules as the
      // chart shapes.
      ApplyStrokeProperties(shape, dpIndex);
      shape.Width = shape.Height = squareSize;
      return shape;
    }

    /// <summary>
    /// Checks whether passed else added DataPoints count is less than min requared
    /// </summary>
    /// <returns>true if can arrange</returns>
    protected bool CanArrangeUiElements()
    {
      // Requires at least MinAllowedDataPoints points. Subclasses can raise that value when they
      // need more than one point to draw.
      if (_dataSeries == null || _dataSeries.DataPoints == null || _dataSeries.DataPoints.Count < MinAllowedDataPoints)
      {
        return false;
      }

      // Both axis wrappers and their inner Axis objects must exist before positions can be mapped.
      return (_dataSeries.XAxis != null && _dataSeries.YAxis != null &&
        _dataSeries.XAxis.Axis != null && _dataSeries.YAxis.Axis != null);
    }

    /// <summary>
    /// Return min DataPoints count that must be passed to allow elements arrangement
    /// </summary>
    protected virtual int MinAllowedDataPoints
    {
      get
      {
        return 1;
      }
    }

    protected virtual void ArrangeMarkers(int minIndex, int maxIndex, ChartAxis xAxis, ChartAxis yAxis)
    {
      // minIndex and maxIndex are inclusive data point indices. _markers must have been built for
      // the same range, since marker k belongs to point minIndex + k.
      for (int i = minIndex; i <= maxIndex; i++)
      {
        DataPoint dp = _dataSeries.DataPoints[i];
        Point pt = ChartAxis.PointFromDataPoint(dp, i, xAxis, yAxis, GetValueMode.MaxValue, double.NaN);
        DataMarkerUIElement dataPointMarker = _markers[i - minIndex];

        SetupMarker(ref dataPointMarker, dp, _dataSeries, pt);

        // Visible always shows the marker. UseElementSetting defers to the series'
        // ShowDataMarkers. Any other value hides it.
        dataPointMarker.Visible = (dp.DataMarkerVisibility == DataMarkerVisibility.Visible) || ((dp.DataMarkerVisibility == DataMarkerVisibility.UseElementSetting) && 
          _dataSeries.ShowDataMarkers);
      }
    }

    /// <summary>
    /// Size precedence: the point's positive MarkerSize, then the series' positive MarkerSize, then
    /// 10. A maxSize of 0 means no cap. Size 14 with maxSize 8 at (100,50) gives the rectangle
    /// (96,46,8,8), centred on the position.
    /// </summary>
    protected virtual void SetupMarker(ref DataMarkerUIElement marker, DataPoint dp, DataSeries series, Point markerPos,
      double maxSize = 0)
    {
      double size = 10;
      if (dp != null && !Double.IsNaN(dp.MarkerSize) && dp.MarkerSize > 0)
      {
        size = dp.MarkerSize;
      }
      else if (!Double.IsNaN(series.MarkerSize) && series.MarkerSize > 0)
      {
        size = series.MarkerSize;
      }

      if (maxSize != 0)
      {
        size = Math.Min(size, maxSize);
      }

      Rect rectNewMarker = new Rect();
      rectNewMarker.X = markerPos.X - size / 2;
      rectNewMarker.Y = markerPos.Y - size / 2;
      rectNewMarker.Height = size;
      rectNewMarker.Width = size;

      // A template on the point, or else on the series, is applied and arranged in the square.
      // Without any template, a shape of the chosen MarkerType is drawn. The point's ElementFormat
      // must not be null here.
      if (dp != null && dp.ElementFormat.MarkerTemplate != null)
      {
        marker.ApplyTemplate(dp.ElementFormat.MarkerTemplate);
        marker.ArrangeUIElements(rectNewMarker);
      }
      else if (series.ElementFormat.MarkerTemplate != null)
      {
        marker.ApplyTemplate(series.ElementFormat.MarkerTemplate);
        marker.ArrangeUIElements(rectNewMarker);
      }
      else
      {
        MarkerType mt = MarkerType.Default;
        // Default on the point defers to the series' MarkerType, which may itself be Default.
        if (dp != null && dp.MarkerType != MarkerType.Default)
        {
          mt = dp.MarkerType;
        }
        else
        {
          mt = series.MarkerType;
        }
        marker.CreateMarkerShape(rectNewMarker, mt);
      }
    }

    protected virtual void ArrangeDataLabels(Rect rectPlot, int minIndex, int maxIndex, ChartAxis xAxis,
      ChartAxis yAxis)
    {
      // The first pass sets visibility for every label in the range. The second arranges only the
      // visible ones, and ArrangeDataLabel can still hide a label whose marker lies outside the
      // plot.
      for (int i = minIndex; i <= maxIndex; i++)
      {
        DataPoint dp = _dataSeries.DataPoints[i];
        DataLabelUIElement dpLabel = _labels[i - minIndex];
        dpLabel.Visible = (dp.DataLabelVisibility == DataLabelVisibility.Visible) || (dp.DataLabelVisibility == DataLabelVisibility.UseElementSetting &&
          _dataSeries.ActualDataLabelVisibility == DataLabelVisibility.Visible);
      }

      for (int i = minIndex; i <= maxIndex; i++)
      {
        DataPoint dp = _dataSeries.DataPoints[i];
        DataLabelUIElement dpLabel = _labels[i - minIndex];
        DataMarkerUIElement dpMarker = _markers[i - minIndex];

        if (dpLabel.Visible == true)
        {
          ArrangeDataLabel(ref dpLabel, dpMarker, dp, rectPlot, i - minIndex);
        }
      }
    }

    protected virtual void ArrangeDataLabel(ref DataLabelUIElement dpLabel, DataMarkerUIElement dpMarker,
      DataPoint dp, Rect rectPlot, int dpScreenIndex)
    {
      // Relies on the marker having been arranged already. A marker entirely outside the plot
      // leaves an empty intersection, and its label is hidden.
      Rect rectMarker = dpMarker.ArrangedRect;
      rectMarker.Intersect(rectPlot);
      if (rectMarker.IsEmpty)
      {
        dpLabel.Visible = false;
        return;
      }
      // calc distance
      dpLabel.LayoutRoot.Measure(new Size(rectPlot.Width, rectPlot.Height));
      // Measured against the plot size, so the desired size is limited by the plot area.
      Size sizeLabel = dpLabel.LayoutRoot.DesiredSize;

      // NaN on the point means not set, and the series' distance and angle are used instead.
      double dist = double.IsNaN(dp.DataLabelDistanceToMarker) ? 
        _dataSeries.DataLabelDistanceToMarker : dp.DataLabelDistanceToMarker;
      double angle = MathUtils.dorvanex_deg2rad(double.IsNaN(dp.DataLabelAngle) ? _dataSeries.DataLabelAngle : dp.DataLabelAngle);
      
      Point ptCenterMarker = new Point(rectMarker.Left + (rectMarker.Width / 2),
        rectMarker.Top + (rectMarker.Height / 2));
      // The angle runs clockwise from straight up. Angle 0 puts the label origin dist above the
      // marker centre. 90 degrees with dist 20 puts it at (centreX + 20, centreY).
      Point ptLabelOrigin = new Point(ptCenterMarker.X + dist * Math.Sin(angle), ptCenterMarker.Y -
        dist * Math.Cos(angle)); // angle is clock-wise
      
      // draw rectangle
      Rect rectLabel = new Rect(ptLabelOrigin, new Size(0,0));
      // Grows the zero-size rectangle by half the label size on each side, so the label is centred
      // on the computed origin.
      rectLabel = MathUtils.dorvanex_inflate_rect(rectLabel, sizeLabel.Width / 2, sizeLabel.Height / 2);

      dpLabel.ArrangeUIElements(rectLabel);
    }

    #region IUIProvider members & related methods
    /// <summary>
    /// Applys transform to all UI elements
    /// </summary>
    /// <param name="transform">transform to apply</param>
    public virtual void ApplyTransform(Transform transform)
    {
      // Transforms apply to data point elements and markers only; labels and connectors keep their
      // own placement.
      for (int dp = 0; dp < _chartDataPoints.Count; dp++)
      {
        TemplatedUIElement dataPointUIElement = _chartDataPoints[dp] as TemplatedUIElement;
        dataPointUIElement.SetTransform(transform);
      }
      for (int m = 0; m < _markers.Count; m++)
      {
        TemplatedUIElement dataPointMarker = _markers[m];
        dataPointMarker.SetTransform(transform);
      }
    }

    /// <summary>
    /// Applys series colors to all UIElements
    /// theme - new theme
    /// seriesIndex - series index
    /// colorEachDataPoint - color each data point
    /// </summary>
    /// <param name="theme"></param>
    /// <param name="seriesIndex"></param>
    /// <param name="colorEachDataPoint">Calculate color for each DataPoint or not</param>
    public virtual int ApplyThemeColors(ColorTheme theme, int seriesIndex, bool colorEachDataPoint)
    {
      // Returns the next free theme index so the caller can pass it to the next series. With
      // seriesIndex 2 and 5 elements, ColorEach returns 7; otherwise it returns 3.
      if (_dataSeries == null || _chartDataPoints == null)
      {
        return seriesIndex;
      }

      // Do not make any changes
      if (_dataSeries.DataPoints.Count == 0)
      {
        return seriesIndex;
      }
      int si = seriesIndex;
      SeriesColors colorsData = theme[si];

      for (int dp = 0; dp < _chartDataPoints.Count; dp++)
      {
        TemplatedUIElement dataPointUIElement = _chartDataPoints[dp] as TemplatedUIElement;
        DataPoint dataPoint = dataPointUIElement.GetRelatedDataPoint();
        int dpIndex = dataPointUIElement.GetDataPointIndex();

        Shape sh = dataPointUIElement.ElementShape;
        // The index moves on after the colour is read, so the first element takes
        // theme[seriesIndex]. Each loop below restarts at seriesIndex, so element k, marker k and
        // label k share one colour.
        if (colorEachDataPoint == true)
        {
          colorsData = theme[si];
          si++;
        }
        dataPointUIElement.ApplyThemeColors(GetFill(dataPoint, colorsData, dpIndex), 
          GetStroke(dataPoint, colorsData, dpIndex));
        if (sh != null)
        {
          ApplyStrokeProperties(sh, dpIndex);
        }
      }
      si = seriesIndex;
      colorsData = theme[si];
      for (int m = 0; m < _markers.Count; m++)
      {
        DataMarkerUIElement dataPointMarker = _markers[m];
        DataPoint dataPoint = dataPointMarker.GetRelatedDataPoint();
        // A templated marker keeps its template's colours unless the point or the series sets
        // MarkerOverrideTemplateSettings.
        if ((!dataPointMarker.IsTemplated) || dataPoint.ElementFormat.MarkerOverrideTemplateSettings ||
          _dataSeries.ElementFormat.MarkerOverrideTemplateSettings)
        {
          if (colorEachDataPoint == true)
          {
            colorsData = theme[si];
            si++;
          }
          Shape sh = dataPointMarker.ElementShape;
          sh.Fill = GetMarkerFill(dataPoint, colorsData, dataPointMarker.GetDataPointIndex());
          sh.Stroke = GetMarkerStroke(dataPoint, colorsData, dataPointMarker.GetDataPointIndex());
          sh.StrokeThickness = GetMarkerStrokeThickness(m);
        }
      }
      si = seriesIndex;
      colorsData = theme[si];
      for (int m = 0; m < _labels.Count; m++)
      {
        DataLabelUIElement dataPointLabel = _labels[m];
        DataPoint dataPoint = dataPointLabel.GetRelatedDataPoint();
        if (colorEachDataPoint == true)
        {
          colorsData = theme[si];
          si++;
        }
        Brush fill = GetDataLabelFill(dataPoint, colorsData, dataPointLabel.GetDataPointIndex());
        Brush stroke = GetDataLabelStroke(dataPoint, colorsData, dataPointLabel.GetDataPointIndex());
        dataPointLabel.ApplyThemeColors(fill, stroke);
        dataPointLabel.ApplyForegroundColor(_dataSeries, dataPoint, colorsData);

        // The connector at the same position belongs to the same data point and reuses the label's
        // fill and stroke.
        DataLabelConnectorUIElement lblConn = _connectors[m];
        lblConn.ApplyThemeColors(fill, stroke);
        if (lblConn.ElementShape != null)
        {
          lblConn.ElementShape.StrokeThickness =
            GetDataLabelConnectorStrokeThickness(dataPointLabel.GetDataPointIndex());
        }
      }

      if (colorEachDataPoint == false)
      {
        return seriesIndex + 1;
      }
      else
      {
        return seriesIndex + _chartDataPoints.Count;
      }
    }

    protected virtual Brush GetFill(DataPoint dp, SeriesColors si, int dpIndex)
    {
      // Precedence: the point's fill, then the series fill, then the theme. An all-zero theme
      // colour counts as no original colour, and the theme's ready-made Fill is used instead.
      if (dp != null && dp.ElementFormat.Fill != null)
      {
        return dp.ElementFormat.Fill;
      }
      else if (_dataSeries != null && _dataSeries.ElementFormat.Fill != null)
      {
        return _dataSeries.ElementFormat.Fill;
      }
      else
      {
        // check whether original color provided in XamlPackages
        if (!si.OriginalFill.Equals(Color.FromArgb(0, 0, 0, 0)))
        {
          // check gradient
          GradientType gradType = _dataSeries.ActualSeriesGradient;
          if (gradType == GradientType.NoGradient)
          {
            return new SolidColorBrush(si.OriginalFill);
          }
          else
          {
            Brush gradientBrush = ColorEx.CreateBrush(si.OriginalFill, si.OriginalGradientColor,
              gradType, new Color(), 255, new Rect());
            // Only the gradient path applies the chart's SeriesThemeOpacity. The solid brush above
            // keeps full opacity.
            gradientBrush.Opacity = _dataSeries.GetParentChart().SeriesThemeOpacity;
            return gradientBrush;
          }
        }
        else if (si.Fill != null)
        {
          return si.Fill;
        }
      }
      // Null when the format and the theme offer no fill at all.
      return null;
    }

    protected virtual Brush GetStroke(DataPoint dp, SeriesColors si, int dpIndex)
    {
      // Same precedence as GetFill, but the theme stroke is used directly with no gradient
      // handling.
      if (dp != null && dp.ElementFormat.Stroke != null)
      {
        return dp.ElementFormat.Stroke;
      }
      else if (_dataSeries != null && _dataSeries.ElementFormat.Stroke != null)
      {
        return _dataSeries.ElementFormat.Stroke;
      }
      else
      {
        return si.Stroke;
      }
    }

    protected virtual Brush GetMarkerFill(DataPoint dpData, SeriesColors si, int dpIndex)
    {
      if (dpData != null && dpData.ElementFormat.MarkerFill != null)
      {
        return dpData.ElementFormat.MarkerFill;
      }
      else if (_dataSeries.ElementFormat.MarkerFill != null)
      {
        return _dataSeries.ElementFormat.MarkerFill;
      }
      else
      {
        return GenerateMarkerBrush(si);
      }
    }

    /// <summary>
    /// Builds a bottom-to-top gradient from the theme's original colours, lightening the fill by
    /// 0.15 and the gradient colour by 0.2. When no gradient colour exists, it starts from the
    /// already lightened fill, so that end ends up lightened twice.
    /// </summary>
    protected Brush GenerateMarkerBrush(SeriesColors si)
    {
      // check whether original color provided in XamlPackages
      if (!si.OriginalFill.Equals(Color.FromArgb(0, 0, 0, 0)))
      {
        Color markerFillColor = si.OriginalFill;
        Color markerGradientColor = si.OriginalGradientColor;
        ColorEx.MakeLighter(ref markerFillColor, 0.15);
        if (markerGradientColor.Equals(Color.FromArgb(0,0,0,0)))
        {
            markerGradientColor = markerFillColor;
        }
        ColorEx.MakeLighter(ref markerGradientColor, 0.2);

          Brush gradientBrush = ColorEx.CreateBrush(markerFillColor, markerGradientColor,
            GradientType.BottomToTop, new Color(), 255, new Rect());
        gradientBrush.Opacity = _dataSeries.GetParentChart().SeriesThemeOpacity;
        return gradientBrush;
      }
      else
      {
        // With no original colour, the theme's own MarkerFill is used as is.
        return si.MarkerFill;
      }
    }

    protected virtual Brush GetMarkerStroke(DataPoint dpData, SeriesColors si, int dpIndex)
    {
      if (dpData != null && dpData.ElementFormat.MarkerStroke != null)
      {
        return dpData.ElementFormat.MarkerStroke;
      }
      else if (_dataSeries.ElementFormat.MarkerStroke != null)
      {
        return _dataSeries.ElementFormat.MarkerStroke;
      }
      else
      {
        return si.MarkerStroke;
      }
    }

    protected virtual Brush GetDataLabelFill(DataPoint dpData, SeriesColors si, int dpIndex)
    {
      // A hidden border returns a fully transparent brush for both fill and stroke, so the label's
      // box disappears. The text colour is set separately through ApplyForegroundColor.
      if (!IsDataLabelBorderVisible(dpData))
      {
        return new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
      }
      if (dpData.ElementFormat.DataLabelFill != null)
      {
        return dpData.ElementFormat.DataLabelFill;
      }
      else if (_dataSeries.ElementFormat.DataLabelFill != null)
      {
        return _dataSeries.ElementFormat.DataLabelFill;
      }
      else
      {
        return si.DataLabelFill;
      }
    }

    protected virtual Brush GetDataLabelStroke(DataPoint dpData, SeriesColors si, int dpIndex)
    {
      if (!IsDataLabelBorderVisible(dpData))
      {
        return new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
      }
      if (dpData.ElementFormat.DataLabelStroke != null)
      {
        return dpData.ElementFormat.DataLabelStroke;
      }
      else if (_dataSeries.ElementFormat.DataLabelStroke != null)
      {
        return _dataSeries.ElementFormat.DataLabelStroke;
      }
      else
      {
        return si.DataLabelStroke;
      }
    }

    protected virtual bool IsDataLabelBorderVisible(DataPoint dpData)
    {
      // UseElementSetting on the point defers to the series. Any other point value is visible only
      // when it is Visible.
      if (dpData.DataLabelBorderVisibility == DataLabelBorderVisibility.UseElementSetting)
      {
        return _dataSeries.ActualDataLabelBorderVisibility == DataLabelBorderVisibility.Visible;
      }
      return dpData.DataLabelBorderVisibility == DataLabelBorderVisibility.Visible;
    }

    protected virtual Brush GetLegendItemFill(DataPoint dp, SeriesColors si, int dpIndex, Rect rectItem)
    {
      return GetFill(dp, si, dpIndex);
    }

    /// <summary>
    /// The point's format is consulted only when dpIndex lies within the data points; -1 or an
    /// out-of-range index uses the series settings alone.
    /// </summary>
    protected void ApplyStrokeProperties(Shape element, int dpIndex)
    {
      DataPoint dp = null;
      SeriesChartElement chartElement = null;
      SeriesChartElement seriesElement = _dataSeries.ElementFormat;
      if (dpIndex >= 0 && dpIndex < _dataSeries.DataPoints.Count)
      {
        dp = _dataSeries.DataPoints[dpIndex];
        chartElement = dp.ElementFormat;
      }

      // A point thickness is used only when it differs from the series and is not 1. A point value
      // of 1 therefore counts as unset, so with a series thickness of 3 the point still draws at
      // 3.
      if (chartElement != null && chartElement.StrokeThickness != seriesElement.StrokeThickness
        && chartElement.StrokeThickness != 1)
      {
        element.StrokeThickness = chartElement.StrokeThickness;
      }
      else
      {
        element.StrokeThickness = seriesElement.StrokeThickness;
      }
      // Caps, join and miter limit always come from the series, never from the point.
      element.StrokeStartLineCap = seriesElement.StrokeStartLineCap;
      element.StrokeEndLineCap = seriesElement.StrokeEndLineCap;
      element.StrokeLineJoin = seriesElement.StrokeLineJoin;
      element.StrokeMiterLimit = seriesElement.StrokeMiterLimit;
      DoubleCollection theDashArray = null;
      if (chartElement != null && chartElement.StrokeDashArray != null)
      {
        theDashArray = chartElement.StrokeDashArray;
        element.StrokeDashCap = chartElement.StrokeDashCap;
        element.StrokeDashOffset = chartElement.StrokeDashOffset;
      }
      else
      {
        theDashArray = seriesElement.StrokeDashArray;
        element.StrokeDashCap = seriesElement.StrokeDashCap;
        element.StrokeDashOffset = seriesElement.StrokeDashOffset;
      }
      // The values are copied into the shape's own collection, reusing it if one exists, so later
      // changes to the format's dash array do not reach the shape. When no dash array is set
      // anywhere, the shape's existing dashes are left in place.
      if (theDashArray != null)
      {
        if (element.StrokeDashArray == null)
        {
          element.StrokeDashArray = new DoubleCollection();
        }
        else
        {
          element.StrokeDashArray.Clear();
        }
        foreach (double val in theDashArray)
        {
          element.StrokeDashArray.Add(val);
        }
      }
    }

    /// <summary>
    /// Same rule as in ApplyStrokeProperties: the point wins only when its value differs from the
    /// series and is not 1.
    /// </summary>
    protected double GetStrokeThickness(int dpIndex)
    {
      if (dpIndex >= 0 && dpIndex < _dataSeries.DataPoints.Count)
      {
        DataPoint dp = _dataSeries.DataPoints[dpIndex];
        if (dp != null)
        {
          if (dp.ElementFormat.StrokeThickness != _dataSeries.ElementFormat.StrokeThickness 
            && dp.ElementFormat.StrokeThickness != 1)
          {
            return dp.ElementFormat.StrokeThickness;
          }
        }
      }
      return _dataSeries.ElementFormat.StrokeThickness;
    }

    /// <summary>
    /// Marker version of the point-over-series thickness rule, with 1 again treated as unset on the
    /// point.
    /// </summary>
    protected double GetMarkerStrokeThickness(int dpIndex)
    {
      if (dpIndex >= 0 && dpIndex < _dataSeries.DataPoints.Count)
      {
        DataPoint dp = _dataSeries.DataPoints[dpIndex];
        if (dp != null)
        {
          if (dp.ElementFormat.MarkerStrokeThickness != _dataSeries.ElementFormat.MarkerStrokeThickness 
            && dp.ElementFormat.MarkerStrokeThickness != 1)
          {
            return dp.ElementFormat.MarkerStrokeThickness;
          }
        }
      }
      return _dataSeries.ElementFormat.MarkerStrokeThickness;
    }

    /// <summary>
    /// Connector version of the same thickness rule.
    /// </summary>
    protected double GetDataLabelConnectorStrokeThickness(int dpIndex)
    {
      if (dpIndex >= 0 && dpIndex < _dataSeries.DataPoints.Count)
      {
        DataPoint dp = _dataSeries.DataPoints[dpIndex];
        if (dp != null)
        {
          if (dp.ElementFormat.DataLabelConnectorStrokeThickness != _dataSeries.ElementFormat.DataLabelConnectorStrokeThickness
            && dp.ElementFormat.DataLabelConnectorStrokeThickness != 1)
          {
            return dp.ElementFormat.DataLabelConnectorStrokeThickness;
          }
        }
      }
      return _dataSeries.ElementFormat.DataLabelConnectorStrokeThickness;
    }

    /// <summary>
    /// Returns actual animation type
    /// </summary>
    /// <returns></returns>
    public virtual SeriesAnimationType GetActualAnimationType()
    {
      // Default for every series type that does not override it.
      return SeriesAnimationType.ScaleAtOnce;
    }

    /// <summary>
    /// Returns UIElements of DataPoints
    /// </summary>
    /// <param name="dataPoints"></param>
    public virtual void GetUIDataPoints(ref Collection<TemplatedUIElement> dataPoints)
    {
      // Reuses the caller's collection when one is given, clearing it first, and creates one only
      // for null. The result lists the current elements and is not updated later.
      if (dataPoints == null)
      {
        dataPoints = new Collection<TemplatedUIElement>();
      }
      else
      {
        dataPoints.Clear();
      }

      for (int dp = 0; dp < _chartDataPoints.Count; dp++)
      {
        TemplatedUIElement dataPointUI = _chartDataPoints[dp] as TemplatedUIElement;
        dataPoints.Add(dataPointUI);
      }
    }

    /// <summary>
    /// Returns UIElements of data markers
    /// </summary>
    /// <param name="dataMarkers"></param>
    public virtual void GetUIDataMarkers(ref Collection<TemplatedUIElement> dataMarkers)
    {
      // Same reuse-or-create rule as GetUIDataPoints, applied to markers.
      if (dataMarkers == null)
      {
        dataMarkers = new Collection<TemplatedUIElement>();
      }
      else
      {
        dataMarkers.Clear();
      }

      for (int dp = 0; dp < _markers.Count; dp++)
      {
        dataMarkers.Add(_markers[dp]);
      }
    }

    /// <summary>
    /// Returns UIElements of data labels
    /// </summary>
    /// <param name="dataLabels"></param>
    public virtual void GetUIDataLabels(ref Collection<TemplatedUIElement> dataLabels)
    {
      // Same reuse-or-create rule, applied to data labels.
      if (dataLabels == null)
      {
        dataLabels = new Collection<TemplatedUIElement>();
      }
      else
      {
        dataLabels.Clear();
      }

      for (int dl = 0; dl < _labels.Count; dl++)
      {
        dataLabels.Add(_labels[dl]);
      }
    }

    /// <summary>
    /// Returns UIElements of data label connectors
    /// </summary>
    /// <param name="dataLabelConnectors"></param>
    public virtual void GetUIDataLabelConnectors(ref Collection<TemplatedUIElement> dataLabelConnectors)
    {
      // Same reuse-or-create rule, applied to label connectors.
      if (dataLabelConnectors == null)
      {
        dataLabelConnectors = new Collection<TemplatedUIElement>();
      }
      else
      {
        dataLabelConnectors.Clear();
      }

      for (int i = 0; i < _connectors.Count; i++)
      {
        dataLabelConnectors.Add(_connectors[i]);
      }
    }

    /// <summary>
    /// Does nothing here; subclasses with extra visuals add them to the collection.
    /// </summary>
    public virtual void GetAdditionalUIElements(ref Collection<UIElement> elements)
    {
    }
    #endregion

    /// <summary>
    /// Only empties the four collections. The collection of data point elements must already exist.
    /// </summary>
    public virtual void ClearAllUIElements()
    {
      _chartDataPoints.Clear();
      _markers.Clear();
      _labels.Clear();
      _connectors.Clear();
    }

    /// <summary>
    /// Calculates number of DataPoints to display (worst case)
    /// </summary>
    /// <returns>number of childs to render</returns>
    protected virtual int CalcNumberOfDataPointsToDisplay()
    {
      // Returns how many data points fall in the displayed X range and stores that range in
      // _minDisplayedDataPointIndex and _maxDisplayedDataPointIndex.
      ChartAxis xAxis = _dataSeries.XAxis;

      _minDisplayedDataPointIndex = 0;
      _maxDisplayedDataPointIndex = 0;

      if (xAxis == null)
      {
        return 0;
      }

      switch (xAxis.ActualAxisType)
      {
        case AxisType.Polar:
        case AxisType.Radar:
        case AxisType.Categorical:
          // Axis values here are 1-based positions. Convert.ToInt32 rounds to the nearest integer,
          // with ties going to even. A displayed range of 2.5 to 5 gives indices 1 to 4, a count
          // of 4.
          _minDisplayedDataPointIndex = Math.Max(0, Convert.ToInt32(xAxis.MinDisplayedValue) - 1);
          _maxDisplayedDataPointIndex = Math.Max(0, Convert.ToInt32(xAxis.MaxDisplayedValue) - 1);
          break;
        default:
          // Scans the points in order and assumes X rises, stopping at the first X beyond the
          // fixed maximum. For X 1..5 with a minimum of 2.5 and a maximum of 4, the minimum index
          // reaches 2 and the maximum index 3, so 2 points are shown.
          if (_dataSeries.UseRangeForMinMax && (xAxis.IsFixedMaximumDisplayValue || xAxis.IsFixedMinimumDisplayValue))
          {
            // Starts at -1 so that the count of points before the break becomes an inclusive
            // index.
            _maxDisplayedDataPointIndex = -1;
            bool firstFound = false;
            bool fixedMin = xAxis.IsFixedMinimumDisplayValue;
            foreach (DataPoint dp in _dataSeries.DataPoints)
            {
              double val = dp.GetValueByIndex(xAxis.ComponentIndex, GetValueMode.RealValue);
              if (!double.IsNaN(val) && xAxis.IsFixedMinimumDisplayValue && val >= xAxis.MinDisplayedValue)
              {
                // Once set, this stays true, so later points below the minimum no longer move the
                // start index.
                firstFound = true;
              }
              if (!double.IsNaN(val) && xAxis.IsFixedMaximumDisplayValue && val > xAxis.MaxDisplayedValue)
              {
                // interrupt
                break;
              }
              if (!firstFound)
              {
                if (fixedMin)
                {
                  _minDisplayedDataPointIndex++;
                }
              }
              _maxDisplayedDataPointIndex++;
            }
          }
          else
          {
            _minDisplayedDataPointIndex = 0;
            _maxDisplayedDataPointIndex = _dataSeries.DataPoints.Count - 1;
          }
          break;
      }
      // Capped at the data point count. When no point is in range, for example the first X already
      // exceeds the maximum, the maximum index stays -1 and the result is 0.
      return Math.Min(_maxDisplayedDataPointIndex - _minDisplayedDataPointIndex + 1, _dataSeries.DataPoints.Count);
    }

    protected void DeflateFinalRect(ref Rect rect)
    {
    }
    #endregion


    /// <summary>
    /// Gets the total count of Uid data points.
    /// </summary>
    /// <value>The total count of Uid data points.</value>
    public virtual int GetUIDataPointCount()
    {
      // Counts the visual elements created, which can be fewer than the data points in the series.
      return _chartDataPoints.Count;
    }
  }
}
