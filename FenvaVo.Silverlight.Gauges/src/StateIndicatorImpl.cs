using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using FenvaVo.Silverlight.Common;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Gauges
{
  public class StateIndicatorImpl : StaticIndicatorImpl
  {
    /// <summary>Style of the status indicator</summary>
    public enum IndicatorStyle
    {
      Ellipse,            // Ellipse
      Rectangle,          // Rectangle
      Image,              // Image
      Label               // Text
    }


    /// <summary>Used to represent smart guges status with colors and customizable images</summary>
    public StateIndicatorImpl()
    {
      // Defaults give a radial crimson-to-white fill with brown border and text, drawn as an
      // ellipse.
      _background = ColorEx.CreateBrush(ColorsEx.Crimson, ColorsEx.White, GradientType.GradientRadialBottom, ColorsEx.Empty, 255);
      _foreground = ColorEx.CreateBrush(ColorsEx.Brown);
      _border = ColorEx.CreateBrush(ColorsEx.Brown);

      _style = IndicatorStyle.Ellipse;
    }


    /// <summary>Gets or sets the Style of the state indicator</summary>
    public IndicatorStyle Style
    {
      get
      {
        return _style;
      }
      set
      {
        // Changing the style needs new element types, so the parent rebuilds them. Without a
        // parent the style applies at the next Rebuild.
        _style = value;

        if (null != _parent)
        {
          _parent.RebuildUIElements();
        }
      }
    }


    /// <summary>Gets or sets the string that represents text to be shown in the center of the indicator</summary>
    public string Label
    {
      get
      {
        return _label;
      }
      set
      {
        _label = value;

        // The text is updated in place only when a label is already built. Otherwise it is stored
        // and used by the next Rebuild.
        if (_style == IndicatorStyle.Label && null != _uiElem && _uiElem.Count > 0)
        {
          TextBlock txt = _uiElem[0] as TextBlock;

          if (null != txt)
          {
            txt.Text = _label;
          }
        }
      }
    }


    /// <summary>Gets or sets the image to be shown in the center of the indicator</summary>
    public ImageSource ImageSource
    {
      get
      {
        return _imageSource;
      }
      set
      {
        _imageSource = value;

        // As with Label, only an already built image is updated in place. Otherwise the source
        // waits for the next Rebuild.
        if (_style == IndicatorStyle.Image && null != _uiElem && _uiElem.Count > 0)
        {
          Image img = _uiElem[0] as System.Windows.Controls.Image;

          if (null != img)
          {
            img.Source = _imageSource;
          }
        }
      }
    }



    #region Fields

    protected IndicatorStyle _style;           // Style of the indicator

    protected string _label;                   // Text that specifies label to be shown in the center of indicator
    protected ImageSource _imageSource;        // Image to be shown in the center of indicator

    #endregion Fields



    #region Overrides


    internal override Collection<UIElement> Rebuild(Rect bounds)
    {
      // The same collection instance is kept and cleared, so a caller holding the earlier result
      // sees the new contents.
      if (null == _uiElem)
      {
        _uiElem = new Collection<UIElement>();
      }

      _uiElem.Clear();

      if (_style == IndicatorStyle.Ellipse)
      {
        // Only the ellipse and rectangle take the bounds size. The label and image keep their
        // natural size.
        _uiElem.Add(new System.Windows.Shapes.Ellipse() { Width = bounds.Width, Height = bounds.Height });
      }
      else if (_style == IndicatorStyle.Rectangle)
      {
        _uiElem.Add(new System.Windows.Shapes.Rectangle() { Width = bounds.Width, Height = bounds.Height });
      }
      else if (_style == IndicatorStyle.Label)
      {
        _uiElem.Add(new TextBlock() { Text = _label, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center });
      }
      else if (_style == IndicatorStyle.Image)
      {
        _uiElem.Add(new System.Windows.Controls.Image() { Source = _imageSource, Stretch = Stretch.None });
      }

      // The top-left of the bounds replaces any offset set before, including the default from
      // SetParent.
      _ptOffset = new Point(bounds.Left, bounds.Top);

      // Both calls need the elements just created, so they must come after the element is added.
      this.SetColors();
      this.MoveShape();

      return _uiElem;
    }


    internal override void SetColors()
    {
      if (null == _uiElem || _uiElem.Count == 0)
      {
        return;
      }

      // Only the first element is styled. The ellipse returns early; a rectangle fails the
      // TextBlock cast below. An image gets no brushes.
      Ellipse el = _uiElem[0] as Ellipse;

      if (null != el)
      {
        el.Stroke = _border;
        el.Fill = _background;
        return;
      }

      Rectangle rect = _uiElem[0] as System.Windows.Shapes.Rectangle;

      if (null != rect)
      {
        rect.Stroke = _border;
        rect.Fill = _background;
      }

      TextBlock txt = _uiElem[0] as TextBlock;

      if (null != txt)
      {
        txt.Foreground = _foreground;
      }
    }

    #endregion Overrides
  }
}
