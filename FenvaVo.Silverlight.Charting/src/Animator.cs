/*
 * Builds the storyboards that reveal a chart series: each animator kind turns the series' shapes
 * into timelines that grow, fade, clip or draw them into place. The AnimationManager picks an
 * animator through CreateInstance and sets itself as parent. It then calls CreateAnimations to
 * fill the storyboard and SetDuration to stagger the timelines, and finally OnBeforeBeginAll,
 * OnBeforeBegin and Begin. Timeline completion events feed OnAnimationCompleted, which runs the
 * PostAnimationAction entries tied to that timeline, such as showing a marker or closing a path
 * figure. A failure inside Storyboard.Begin is reported back to the manager as a completion, so
 * the chart still finishes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using AnimationType = FenvaVo.Silverlight.Common.AnimationStyle;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Work deferred until one timeline ends: when tl completes, the marker is shown and the figure
    /// closed or filled. An entry whose tl is null is never matched by OnAnimationCompleted.
    /// </summary>
    internal class PostAnimationAction
    {
        internal Timeline tl;
        internal DataMarkerUIElement markerToDisplay;
        internal PathFigure figureToClose;
        internal PathFigure figureToFill;
    }

    /// <summary>
    /// Base for every series animator. Each one owns a single storyboard, whose children are
    /// created by CreateAnimations and timed by SetDuration, plus the post-animation actions those
    /// timelines trigger.
    /// </summary>
    internal abstract class Animator
    {
        #region Fields

        /// <summary>
        /// Set by the manager before CreateAnimations; Begin reports failures through it, so it
        /// must be assigned before Begin runs.
        /// </summary>
        internal AnimationManager _parentManager;
        protected Storyboard _storyboard;
        protected Collection<PostAnimationAction> _actions;

        #endregion


        #region Internal Methods

        internal abstract void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints);

        #endregion


        #region Constructor

        internal Animator()
        {
            _storyboard = new Storyboard();
            _actions = new Collection<PostAnimationAction>();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Maps the series animation style to an easing function with fixed parameters. Any style
        /// not listed, including no animation, yields null, which leaves the animations
        /// interpolating linearly.
        /// </summary>
        internal EasingFunctionBase CreateEasingFunction(AnimationType at)
        {
            switch (at)
            {
                case AnimationType.Back:
                    BackEase back = new BackEase();
                    back.EasingMode = EasingMode.EaseInOut;
                    back.Amplitude = 0.75;
                    return back;
                case AnimationType.Bounce:
                    BounceEase bounce = new BounceEase();
                    bounce.Bounces = 5;
                    bounce.Bounciness = 6;
                    return bounce;
                case AnimationType.Circle:
                    return new CircleEase();
                case AnimationType.Cubic:
                    return new CubicEase();
                case AnimationType.Elastic:
                    ElasticEase elastic = new ElasticEase();
                    elastic.Oscillations = 1;
                    elastic.Springiness = 0.3;
                    elastic.EasingMode = EasingMode.EaseOut;
                    return elastic;
                case AnimationType.Exponential:
                    return new ExponentialEase();
                case AnimationType.Power:
                    return new PowerEase();
                case AnimationType.Quadratic:
                    return new QuadraticEase();
                case AnimationType.Quartic:
                    return new QuarticEase();
                case AnimationType.Quintic:
                    return new QuinticEase();
                case AnimationType.Sine:
                    return new SineEase();
            }

            return null;
        }

        /// <summary>
        /// Divides the total time evenly among the storyboard's timelines and offsets each start by
        /// the step shortened by the overlap ratio. For 2 seconds, four timelines and ratio 0.5,
        /// the step is 0.5 s and they begin at 0, 0.25, 0.5 and 0.75 s, the last ending at 1.25 s.
        /// Ratio 0 plays them strictly in sequence and ratio 1 starts all of them at once.
        /// </summary>
        internal void SetDuration(double seconds, double overlapRatio = 0)
        {
            // With no timelines there is nothing to time, and no completion handlers are attached.
            if (_storyboard.Children.Count == 0)
                return;

            double step = seconds / _storyboard.Children.Count;
            double elapsedTime = 0;

            foreach (Timeline tl in _storyboard.Children)
            {
                tl.BeginTime = TimeSpan.FromSeconds(elapsedTime);
                tl.Duration = new Duration(TimeSpan.FromSeconds(step));
                elapsedTime += step - step * overlapRatio;

                // Each timeline's completion runs the post-animation actions bound to it.
                tl.Completed += new EventHandler(OnAnimationCompleted);
            }
        }

        /// <summary>
        /// Called for every animator before any of them starts, so markers waiting on an action
        /// stay hidden until their timeline finishes.
        /// </summary>
        internal void OnBeforeBeginAll()
        {
            foreach (PostAnimationAction pa in _actions)
            {
                if (pa.markerToDisplay != null)
                    pa.markerToDisplay.Visible = false;
            }
        }

        /// <summary>
        /// Shows the marker of the first action just as this animator starts. PointAnimator puts
        /// the first marker there with no timeline, since no completion would ever reveal it.
        /// </summary>
        internal void OnBeforeBegin()
        {
            if (_actions.Count > 0 && _actions[0].markerToDisplay != null)
                _actions[0].markerToDisplay.Visible = true;
        }

        /// <summary>
        /// The sender is the timeline that finished. Only actions bound to that exact timeline run,
        /// so a marker appears only after its own segment has been drawn.
        /// </summary>
        void OnAnimationCompleted(object sender, EventArgs e)
        {
            foreach (PostAnimationAction pa in _actions)
            {
                if (pa != null &&
                    pa.tl != null &&
                    pa.tl.Equals(sender))
                {
                    if (pa.figureToClose != null)
                    {
                        pa.figureToClose.IsClosed = true;
                    }
                    if (pa.figureToFill != null)
                    {
                        pa.figureToFill.IsFilled = true;
                    }
                    if (pa.markerToDisplay != null)
                    {
                        pa.markerToDisplay.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Any other animation type, such as the default, gives null, and the manager then records
        /// no animator for the series.
        /// </summary>
        internal static Animator CreateInstance(SeriesAnimationType at)
        {
            switch (at)
            {
                case SeriesAnimationType.ScaleAtOnce:
                    return new ScaleAtOnceAnimator();
                case SeriesAnimationType.ScaleOneByOne:
                    return new ScaleOneByOneAnimator();
                case SeriesAnimationType.Point:
                    return new PointAnimator();
                case SeriesAnimationType.Opacity:
                    return new OpacityAnimator();
                case SeriesAnimationType.Clip:
                    return new ClipAnimator();
            }

            return null;
        }

        /// <summary>
        /// If the storyboard fails to start, the manager is told as if it had completed. Its
        /// completion count still reaches the total, and the elements it hid are shown again.
        /// </summary>
        internal void Begin()
        {
            try
            {
                _storyboard.Begin();
            }
            catch
            {
                _parentManager.NotifyOnException(this);
                return;
            }
        }

        #endregion


        #region Public Properties

        internal Storyboard Storyboard
        {
            get
            {
                return _storyboard;
            }
        }

        #endregion
    }

    /// <summary>
    /// Grows series elements out of a baseline by animating a ScaleTransform from zero to full
    /// size.
    /// </summary>
    internal abstract class ScaleAnimator : Animator
    {
        #region Internal Methods

        /// <summary>
        /// Builds a transform already collapsed to zero along the value direction, and returns
        /// through propAnimate which scale property must be animated. Pie, doughnut, radar and
        /// polar charts grow vertically from the plot's middle, funnels and pyramids from the plot
        /// bottom, and other series from the value axis baseline.
        /// </summary>
        internal ScaleTransform CreateTransformForSeries(DataSeries series, Rect rectPlot, ref DependencyProperty propAnimate)
        {
            SeriesCategory scCategory = series.ActualCategory;
            ScaleTransform stNew = new ScaleTransform();

            bool bRadarOrPolar = series.GetParentChart().DefaultCategory == ChartCategory.Radar
                || series.GetParentChart().DefaultCategory == ChartCategory.Polar;

            propAnimate = ScaleTransform.ScaleYProperty;
            if (scCategory == SeriesCategory.Pie ||
                scCategory == SeriesCategory.Doughnut ||
                bRadarOrPolar)
            {
                stNew.ScaleY = 0;
                stNew.CenterY = rectPlot.Height / 2d;
            }
            else if (scCategory == SeriesCategory.Funnel ||
                scCategory == SeriesCategory.Pyramid ||
                scCategory == SeriesCategory.Funnel3D ||
                scCategory == SeriesCategory.Pyramid3D)
            {
                stNew.ScaleY = 0;
                stNew.CenterY = rectPlot.Height;
            }
            else
            {
                ChartAxis ca = series.YAxis;
                if (ca != null &&
                    ca.Axis != null)
                {
                    double dblMinValue = ca.Axis.GetMinDisplayedValue();
                    double dblMaxValue = ca.Axis.GetMaxDisplayedValue();
                    double dblCenter = 0;

                    // The baseline is the pixel of zero when the displayed range crosses zero,
                    // otherwise the pixel of the minimum. A range of -10 to 50 grows elements from
                    // 0; a range of 5 to 50 grows them from 5.
                    if (dblMinValue < 0 && dblMaxValue > 0)
                    {
                        dblCenter = ca.Axis.PointFromValue(0, false, true);
                    }
                    else
                    {
                        dblCenter = ca.Axis.PointFromValue(dblMinValue, false, true);
                    }

                    // A horizontal value axis means elements grow sideways, so ScaleX is collapsed
                    // and animated instead of ScaleY.
                    if (!ca.IsVertical)
                    {
                        stNew.ScaleX = 0;
                        stNew.CenterX = dblCenter;
                        propAnimate = ScaleTransform.ScaleXProperty;
                    }
                    else
                    {
                        stNew.ScaleY = 0;
                        stNew.CenterY = dblCenter;
                    }
                }
                else
                {
                    // Without a value axis, elements grow upward from the plot bottom.
                    stNew.ScaleY = 0;
                    stNew.CenterY = rectPlot.Height;
                }
            }

            return stNew;
        }

        /// <summary>
        /// Adds a 0-to-1 animation of the chosen scale property; begin time and duration are left
        /// for SetDuration.
        /// </summary>
        internal void AddAnimation(ScaleTransform transform, DependencyProperty propAnimate, EasingFunctionBase easingFunc)
        {
            DoubleAnimation daAnimation = new DoubleAnimation();
            daAnimation.From = 0;
            daAnimation.To = 1;
            daAnimation.EasingFunction = easingFunc;
            Storyboard.SetTarget(daAnimation, transform);
            Storyboard.SetTargetProperty(daAnimation, new PropertyPath(propAnimate));
            _storyboard.Children.Add(daAnimation);
        }

        #endregion
    }

    /// <summary>
    /// One transform covers the whole series, so the storyboard holds a single timeline and the
    /// series grows as one piece over the full duration.
    /// </summary>
    internal class ScaleAtOnceAnimator : ScaleAnimator
    {
        internal override void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints)
        {
            EasingFunctionBase efb = CreateEasingFunction(series.AnimationType);
            DependencyProperty propAnimate = null;

            ScaleTransform st = CreateTransformForSeries(series, rectPlot, ref propAnimate);
            series.ApplyTransform(st);

            AddAnimation(st, propAnimate, efb);
        }
    }

    /// <summary>
    /// A separate transform per data point gives each point its own timeline, which SetDuration
    /// staggers so the points grow in turn.
    /// </summary>
    internal class ScaleOneByOneAnimator : ScaleAnimator
    {
        internal override void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints)
        {
            EasingFunctionBase efb = CreateEasingFunction(series.AnimationType);

            Collection<TemplatedUIElement> coll = new Collection<TemplatedUIElement>();
            series.GetUIDataPoints(ref coll);

            Collection<TemplatedUIElement> collMarkers = new Collection<TemplatedUIElement>();
            series.GetUIDataMarkers(ref collMarkers);

            DependencyProperty propAnimate = null;
            int iMarker = 0;

            foreach (TemplatedUIElement point in coll)
            {
                ScaleTransform st = CreateTransformForSeries(series, rectPlot, ref propAnimate);

                point.SetTransform(st);
                AddAnimation(st, propAnimate, efb);

                // Markers are paired with points by position and share that point's transform, so
                // they grow together. Markers beyond the point count are left untransformed.
                if (iMarker < collMarkers.Count)
                {
                    collMarkers[iMarker++].SetTransform(st);
                }
            }
        }
    }

    /// <summary>
    /// Fades shapes in from transparent. With forDataPoints the data point shapes are animated,
    /// otherwise only the markers, which the manager requests from a second animator.
    /// </summary>
    internal class OpacityAnimator : Animator
    {
        internal override void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints)
        {
            EasingFunctionBase efb = CreateEasingFunction(series.AnimationType);

            if (forDataPoints)
            {
                Collection<TemplatedUIElement> coll = new Collection<TemplatedUIElement>();
                series.GetUIDataPoints(ref coll);
                foreach (TemplatedUIElement point in coll)
                {
                    if (point is MultiShapeUIElement)
                    {
                        MultiShapeUIElement msShape = point as MultiShapeUIElement;
                        foreach (Shape pathShape in msShape.Shapes)
                        {
                            AddAnimation(pathShape, UIElement.OpacityProperty, efb);
                        }
                    }
                    else
                    {
                        Shape path = point.ElementShape;
                        AddAnimation(path, UIElement.OpacityProperty, efb);
                    }
                }
            }
            else
            {
                Collection<TemplatedUIElement> markers = new Collection<TemplatedUIElement>();
                series.GetUIDataMarkers(ref markers);
                foreach (TemplatedUIElement marker in markers)
                {
                    Shape path = marker.ElementShape;
                    AddAnimation(path, UIElement.OpacityProperty, efb);
                }
            }
        }

        /// <summary>
        /// Opacity is set to zero right away, so the shape stays invisible until its staggered
        /// timeline begins. A null shape gets no timeline at all.
        /// </summary>
        protected void AddAnimation(Shape shape, DependencyProperty propAnimate, EasingFunctionBase easingFunc)
        {
            if (shape == null)
                return;

            DoubleAnimation daAnimation = new DoubleAnimation();
            daAnimation.From = 0;
            daAnimation.To = 1;
            daAnimation.EasingFunction = easingFunc;
            Storyboard.SetTarget(daAnimation, shape);
            Storyboard.SetTargetProperty(daAnimation, new PropertyPath(propAnimate));
            _storyboard.Children.Add(daAnimation);
            shape.Opacity = 0;
        }
    }

    /// <summary>
    /// Draws paths progressively by moving each segment's end point from the previous end point to
    /// its real position, and reveals each marker when the drawing reaches it.
    /// </summary>
    internal class PointAnimator : Animator
    {
        internal override void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints)
        {
            Collection<TemplatedUIElement> coll = new Collection<TemplatedUIElement>();
            series.GetUIDataPoints(ref coll);

            Collection<TemplatedUIElement> markers = new Collection<TemplatedUIElement>();
            series.GetUIDataMarkers(ref markers);

            EasingFunctionBase efb = CreateEasingFunction(series.AnimationType);

            // The first marker has no segment ending at it, so it gets an action without a
            // timeline and is shown by OnBeforeBegin when the animation starts.
            if (markers.Count > 0)
            {
                AddMarkerAction(markers[0] as DataMarkerUIElement, null);
            }

            // start animating from the first point, to be able to show markers.
            int iMarker = 1;
            // The marker index runs one ahead of the point index: marker 1 waits on the last
            // animation of point 0, marker 2 on point 1, and so on. It advances even when a point
            // yields no animation, which keeps the pairing aligned.
            foreach (TemplatedUIElement point in coll)
            {
                PointAnimation pa = null;
                if (point is MultiShapeUIElement)
                {
                    MultiShapeUIElement msShape = point as MultiShapeUIElement;
                    // For a multi-shape point, only the last shape's final animation is kept for
                    // the marker.
                    foreach (Path pathShape in msShape.Shapes)
                    {
                        pa = ProcessPath(pathShape, efb);
                    }
                }
                else
                {
                    Path path = point.ElementShape as Path;
                    pa = ProcessPath(path, efb);
                }

                if (pa != null &&
                    iMarker < markers.Count)
                {
                    AddMarkerAction(markers[iMarker] as DataMarkerUIElement, pa);
                }

                iMarker++;
            }
        }

        /// <summary>
        /// Hidden markers get no action, so completing animations never make them visible.
        /// </summary>
        internal void AddMarkerAction(DataMarkerUIElement dm, PointAnimation animation)
        {
            if (dm.Visible == false)
                return;

            PostAnimationAction pa = new PostAnimationAction();
            pa.tl = animation;
            pa.markerToDisplay = dm;
            _actions.Add(pa);
        }

        /// <summary>
        /// Rewrites the path geometry in place. Returns the last animation created, or null when
        /// the path has no PathGeometry or no line, Bezier or arc segments.
        /// </summary>
        internal PointAnimation ProcessPath(Path path, EasingFunctionBase easingFunc)
        {
            if (path == null ||
                path.Data == null)
                return null;

            PathGeometry pg = path.Data as PathGeometry;
            if (pg == null)
                return null;

            PointAnimation pa = null;
            foreach (PathFigure pf in pg.Figures)
            {
                Point pPrevious = pf.StartPoint;
                foreach (PathSegment ps in pf.Segments)
                {
                    // Each segment's end point animates from the end of the segment before it, and
                    // is then parked at the figure start. Until its timeline begins, the segment
                    // therefore collapses onto the start point. Other segment kinds are neither
                    // animated nor moved.
                    if (ps is LineSegment)
                    {
                        LineSegment ls = ps as LineSegment;
                        pa = AddAnimation(ps, pPrevious, ls.Point, System.Windows.Media.LineSegment.PointProperty, easingFunc);
                        pPrevious = ls.Point;
                        ls.Point = pf.StartPoint;
                    }
                    else if (ps is BezierSegment)
                    {
                        // For Bezier segments only the end point moves; both control points keep
                        // their final positions.
                        BezierSegment bs = ps as BezierSegment;
                        pa = AddAnimation(ps, pPrevious, bs.Point3, System.Windows.Media.BezierSegment.Point3Property, easingFunc);
                        pPrevious = bs.Point3;
                        bs.Point3 = pf.StartPoint;
                    }
                    else if (ps is ArcSegment)
                    {
                        ArcSegment ass = ps as ArcSegment;
                        pa = AddAnimation(ps, pPrevious, ass.Point, System.Windows.Media.ArcSegment.PointProperty, easingFunc);
                        pPrevious = ass.Point;
                        ass.Point = pf.StartPoint;
                    }
                }

                // A closed figure is opened now and closed again when the animation of its last
                // segment completes. This keeps the closing edge from cutting across the partly
                // drawn shape.
                if (pf.IsClosed || pf.IsFilled)
                {
                    PostAnimationAction pa2 = new PostAnimationAction();
                    pa2.tl = pa;
                    if (pf.IsClosed)
                    {
                        pa2.figureToClose = pf;
                        pf.IsClosed = false;
                    }
                    _actions.Add(pa2);
                }
            }

            return pa;
        }

        /// <summary>
        /// Targets the segment itself and animates the given point property; timing is set later by
        /// SetDuration.
        /// </summary>
        internal PointAnimation AddAnimation(PathSegment ps, Point from, Point to, DependencyProperty propAnimate, EasingFunctionBase easingFunc)
        {
            PointAnimation pa = new PointAnimation();

            pa.From = from;
            pa.To = to;
            pa.EasingFunction = easingFunc;
            Storyboard.SetTarget(pa, ps);
            Storyboard.SetTargetProperty(pa, new PropertyPath(propAnimate));
            _storyboard.Children.Add(pa);

            return pa;
        }
    }

    /// <summary>
    /// Reveals shapes from left to right by clipping them to the plot area and widening the clip
    /// from the plot's left edge.
    /// </summary>
    internal class ClipAnimator : Animator
    {
        internal override void CreateAnimations(DataSeries series, Rect rectPlot, bool forDataPoints)
        {
            EasingFunctionBase efb = CreateEasingFunction(series.AnimationType);

            if (forDataPoints)
            {
                Collection<TemplatedUIElement> coll = new Collection<TemplatedUIElement>();
                series.GetUIDataPoints(ref coll);
                foreach (TemplatedUIElement point in coll)
                {
                    if (point is MultiShapeUIElement)
                    {
                        MultiShapeUIElement msShape = point as MultiShapeUIElement;
                        foreach (Shape pathShape in msShape.Shapes)
                        {
                            AddAnimation(pathShape, rectPlot, efb);
                        }
                    }
                    else
                    {
                        Shape path = point.ElementShape;
                        AddAnimation(path, rectPlot, efb);
                    }
                }
            }
            else
            {
                Collection<TemplatedUIElement> markers = new Collection<TemplatedUIElement>();
                series.GetUIDataMarkers(ref markers);
                foreach (TemplatedUIElement marker in markers)
                {
                    Shape path = marker.ElementShape;
                    AddAnimation(path, rectPlot, efb);
                }
            }
        }

        /// <summary>
        /// The clip rectangle equals the plot rectangle, and its transform starts at zero width
        /// anchored at rectPlot.Left. Animating ScaleX to 1 uncovers the whole plot, and the clip
        /// stays on the shape after the animation ends.
        /// </summary>
        protected void AddAnimation(Shape shape, Rect rectPlot, EasingFunctionBase easingFunc)
        {
            RectangleGeometry rgClip = new RectangleGeometry();
            rgClip.Rect = rectPlot;
            shape.Clip = rgClip;

            ScaleTransform stNew = new ScaleTransform();
            stNew.ScaleX = 0;
            stNew.CenterX = rectPlot.Left;
            rgClip.Transform = stNew;

            DoubleAnimation daAnimation = new DoubleAnimation();
            daAnimation.From = 0;
            daAnimation.To = 1;
            daAnimation.EasingFunction = easingFunc;
            Storyboard.SetTarget(daAnimation, stNew);
            Storyboard.SetTargetProperty(daAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));
            _storyboard.Children.Add(daAnimation);
        }
    }
}
