using System;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows;
using FenvaVo.Silverlight.Common;
using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Gauges
{
  public abstract class StaticIndicatorImpl : DependencyObject
  {
    /// <summary>
    /// Defaults to a 15 by 15 indicator at a zero offset, with no parent and no elements until
    /// Rebuild runs.
    /// </summary>
    public StaticIndicatorImpl()
    {
      _parent = null;
      _background = null;
      _foreground = null;
      _border = null;
      _uiElem = null;
      _ptOffset = new Point(0.0, 0.0);
      _size = new Size(15.0, 15.0);
      _tmr = null;
    }

    internal void SetParent(GaugeImpl parent)
    {
      _parent = parent;

      /*  If offset wasn't set set it default */
      if (_ptOffset.X == 0.0 && _ptOffset.Y == 0.0)
      {
        // On a circular gauge the indicator is pulled up and left past the cap, e.g. cap size 10
        // gives an offset of (-11, -11). Other gauge types keep (0, 0).
        CircularGaugeImpl circGauge = _parent as CircularGaugeImpl;
        if (null != circGauge)
        {
          _ptOffset.X = -circGauge.GetCapSize() - 1.0;
          _ptOffset.Y = -circGauge.GetCapSize() - 1.0;
        }
      }
    }


    /// <summary>Gets or sets the offset of the indicator</summary>
    public Point Offset
    {
      get
      {
        return _ptOffset;
      }
      set
      {
        _ptOffset = value;
        SetOffset();
      }
    }


    /// <summary>Moves the indicator according to its offset</summary>
    internal virtual void SetOffset()
    {
      MoveShape();
    }


    /// <summary>Gets or sets the Size object that represents the size of the indicator</summary>
    public Size Size
    {
      get
      {
        return _size;
      }
      set
      {
        // The new size takes effect only when the parent rebuilds the elements. Without a parent
        // it is just stored.
        _size = value;

        if (null != _parent)
        {
          _parent.RebuildUIElements();
        }
      }
    }


    /// <summary>Gets or sets a value indicating whether the indicator is visible</summary>
    public bool IsVisible
    {
      get
      {
        return _visible;
      }
      set
      {
        // Hiding uses opacity 0, so the elements stay in the tree and keep their layout space.
        _visible = value;
        this.SetOpacity(_visible == true ? 1.0 : 0.0);
      }
    }



    /// <summary>Gets or sets the Brush background of the indicator</summary>
    public Brush Background
    {
      get
      {
        return _background;
      }
      set
      {
        _background = value;
        this.SetColors();
      }
    }


    /// <summary>Gets or sets the Brush foreground of the indicator</summary>
    public Brush Foreground
    {
      get
      {
        return _foreground;
      }
      set
      {
        _foreground = value;
        this.SetColors();
      }
    }

    /// <summary>Gets or sets the Brush border of the gauge</summary>
    public Brush Border
    {
      get
      {
        return _border;
      }
      set
      {
        _border = value;
        this.SetColors();
      }
    }


    /// <summary>Gets or sets time period in seconds that specifies the flashing time of the indicator.</summary>
    public double FlashingTime
    {
      get
      {
        return _FlashingTime;
      }
      set
      {
        // Zero is accepted; only negative periods throw.
        if (value < 0.0)
        {
          throw new ArgumentOutOfRangeException();
        }

        _FlashingTime = value;

        // Toggling off and on restarts the timer with the new interval. The off step also briefly
        // resets opacity to match the visible flag.
        if (_flashing == true)
        {
          this.IsFlashing = false;
          this.IsFlashing = true;
        }
      }
    }


    /// <summary>Gets or sets  value indicating whether the indicator is blinking</summary>
    public bool IsFlashing
    {
      get
      {
        return _flashing;
      }

      set
      {
        // Setting the current value again does nothing, so the timer is not restarted.
        if (_flashing != value)
        {
          // The timer and its handler are created once and reused, so Tick is never subscribed
          // twice.
          if (null == _tmr)
          {
            _tmr = new DispatcherTimer();
            _tmr.Tick += OnTimerTick;
          }

          _flashing = value;

          if (_flashing)
          {
            _tmr.Interval = TimeSpan.FromSeconds(_FlashingTime);
            _tmr.Start();
          }
          else
          {
            // Stopping leaves the indicator fully opaque if visible, or hidden otherwise, whatever phase the blink was in.
            _tmr.Stop(); SetOpacity(_visible == true ? 1.0 : 0.0);
          }
        }
      }
    }


    /// <summary>Handles timer event for flashing gauge indicators</summary>
    private void OnTimerTick(object sender, EventArgs args)
    {
      // Opacity is kept on a 0 to 255 scale and alternates between 255 and 50, which gives 1.0 and
      // about 0.196 after the division below.
      if (_opacity == 255.0f)
      {
        _opacity = 50.0f;
      }
      else
      {
        _opacity = 255.0f;
      }

      this.SetOpacity(_visible == true ? _opacity / 255.0 : 0.0);
    }


    /// <summary>Sets shape transformation matrix</summary>
    internal virtual void MoveShape()
    {
      // Before the first Rebuild there are no elements, so the offset is only stored.
      if (null == _uiElem)
      {
        return;
      }

      // Create translation matrix
      TranslateTransform t = new TranslateTransform();
      t.X = _ptOffset.X;
      t.Y = _ptOffset.Y;

      // Apply translation matrix to all shapes
      foreach (UIElement uiElem in _uiElem)
      {
        uiElem.RenderTransform = t;
      }
    }


    // Sets the opacity of gauge according to paramter
    internal virtual void SetOpacity(double opacity)
    {
      // Does nothing before the first Rebuild; the value is not remembered for later.
      if (null == _uiElem)
      {
        return;
      }

      foreach (UIElement uiElem in _uiElem)
      {
        uiElem.Opacity = opacity;
      }
    }


    #region Fields

    protected Brush _background;
    protected Brush _foreground;
    protected Brush _border;

    protected Collection<UIElement> _uiElem;

    protected Point _ptOffset;              // Location of the gauge inside the owner gauge
    protected Size _size;                   // Size of the gauge

    internal GaugeImpl _parent;              // Parent gauge (owner)
    protected DispatcherTimer _tmr;           // Timer for flashing

    /// <summary>
    /// Scale is 0 to 255, not 0 to 1.
    /// </summary>
    protected double _opacity = 255.0f;     // Store opacity if the indicator is flashing
    protected bool _visible = true;         // Visible status
    protected bool _flashing;              // Flashing indicator
    protected double _FlashingTime = 0.5;   // Time in second specifies how fast the indicator is flashing

    #endregion Fields


    #region Virtual methods

    internal abstract Collection<UIElement> Rebuild(Rect bounds);
    internal abstract void SetColors();

    #endregion Virtual methods
  }
}
