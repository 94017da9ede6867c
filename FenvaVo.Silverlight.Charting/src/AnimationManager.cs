#region

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;
using AnimationType = FenvaVo.Silverlight.Common.AnimationStyle;

#endregion

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Manages animation of the chart.
    /// </summary>
    public class AnimationManager : DependencyObject
    {
        #region Fields

        bool _isAnimationInProgress;
        int _completedCount;
        bool _oneByOne;
        Collection<Animator> _animators;
        Collection<UIElement> _elementsShowOnComplete;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor of the <see cref="AnimationManager"/> class.
        /// </summary>
        public AnimationManager()
		{
            _animators = new Collection<Animator>();
            _elementsShowOnComplete = new Collection<UIElement>();
		}

        #endregion

        #region Public Methods


        /// <summary>
        /// Prepares animation creating animator instances and connecting them to
        /// event listeners.
        /// </summary>
        public void PrepareAnimation(Collection<DataSeries> series, Rect rectPlot)
        {
            // Rebuilding during a running animation would clear animators whose storyboards are
            // still reporting completion.
            if (_isAnimationInProgress)
                return;

            _animators.Clear();
            _elementsShowOnComplete.Clear();
            Collection<TemplatedUIElement> dataLabels = new Collection<TemplatedUIElement>();
            Collection<TemplatedUIElement> labelConnectors = new Collection<TemplatedUIElement>();
            foreach (DataSeries ds in series)
            {
                if (ds.AnimationType != AnimationType.NoAnimation &&
                    CreateAnimator(ds, rectPlot, false))
                {
                    // Labels, connectors and additional elements are collected only for animated
                    // series and stay collapsed until all animators finish.
                    ds.GetAdditionalUIElements(ref _elementsShowOnComplete);

                    ds.GetUIDataLabelConnectors(ref labelConnectors);
                    ds.GetUIDataLabels(ref dataLabels);

                    // dataLabels and labelConnectors are not cleared between series, so earlier
                    // labels can be added again; only visible ones are added.
                    foreach (TemplatedUIElement tue in dataLabels)
                    {
                        if (tue.Visible)
                            _elementsShowOnComplete.Add(tue.LayoutRoot);
                    }
                    foreach (TemplatedUIElement tue in labelConnectors)
                    {
                        if (tue.Visible)
                            _elementsShowOnComplete.Add(tue.LayoutRoot);
                    }

                    // Clip and Opacity also animate markers with a second animator of the same
                    // kind.
                    if (ds.ActualSeriesAnimationType == SeriesAnimationType.Clip ||
                        ds.ActualSeriesAnimationType == SeriesAnimationType.Opacity)
                    {
                        CreateAnimator(ds, rectPlot, true, ds.ActualSeriesAnimationType);
                    }
                }
            }

            foreach (FrameworkElement fe in _elementsShowOnComplete)
            {
                fe.Visibility = Visibility.Collapsed;
            }
        }

        internal bool CreateAnimator(DataSeries ds, Rect rectPlot, bool isMarker, SeriesAnimationType markerAnimationType = SeriesAnimationType.Default)
        {
            Animator animator = Animator.CreateInstance(isMarker ? markerAnimationType : ds.ActualSeriesAnimationType);
            // For the opacity animation of data points the duration is per point, so the total is
            // duration times the point count.
            bool bOverlap = ds.ActualSeriesAnimationType == SeriesAnimationType.Opacity && !isMarker;

            if (animator != null)
            {
                animator._parentManager = this;
                animator.CreateAnimations(ds, rectPlot, !isMarker);
                double dblDuration = bOverlap ?
                    ds.AnimationDuration * ds.UIDataPointCount : ds.AnimationDuration;
                animator.SetDuration(dblDuration, ds.ActualAnimationOneByOneRatio);
                _animators.Add(animator);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts animation of flash charts.
        /// </summary>
        /// <param name="oneByOne">Whether all elements of the chart will be animated one by one (true) or at once (false)</param>
        public void BeginAnimation(bool oneByOne)
        {
            if (_animators == null)
            {
                return;
            }

            // With nothing to animate, finish at once so hidden labels are shown and Completed
            // still fires.
            if (_animators.Count == 0)
            {
                OnStoryboardCompleted(null, new EventArgs());
                return;
            }

            _completedCount = 0;
            _isAnimationInProgress = true;

            foreach (Animator an in _animators)
            {
                an.Storyboard.Completed += new EventHandler(OnStoryboardCompleted);
            }

            foreach (Animator an in _animators)
            {
                // Every animator's markers are hidden first, so later animators in one-by-one mode
                // don't show markers early.
                an.OnBeforeBeginAll();
            }

            _oneByOne = oneByOne;
            try
            {
                // In one-by-one mode only the first animator starts; each completion starts the
                // next.
                if (_oneByOne)
                {
                    _animators[0].OnBeforeBegin();
                    _animators[0].Begin();
                }
                else
                {
                    foreach (Animator an in _animators)
                    {
                        an.OnBeforeBegin();
                        an.Begin();
                    }
                }
            }
            catch
            {
                // protect from animator's code bugs - we do not want the cahrt to be empty
                OnStoryboardCompleted(null, new EventArgs());
                return;
            }
        }

        internal void BeginScheduledAnimation()
        {
            BeginAnimation(_scheduledOneByOne);
        }

        bool _scheduledOneByOne;
        /// <summary>
        /// Schedules beginning animation at the end of the current dispatcher tick.
        /// </summary>
        /// <param name="bOneByOne">Whether all elements of the chart will be animated one by one (true) or at once (false)</param>
        public void ScheduleAnimation(bool bOneByOne)
        {
            _scheduledOneByOne = bOneByOne;
            // Deferred to the dispatcher so the animation starts after the current layout work.
            Dispatcher.BeginInvoke(new Action(BeginScheduledAnimation));
        }

        internal void NotifyOnException(Animator animator)
        {
            OnStoryboardCompleted(animator, new EventArgs());
        }

        private void OnStoryboardCompleted(object sender, EventArgs e)
        {
            // A failed Begin and a storyboard completion both count here, so each animator must
            // report once; the null-sender call from an empty list also reaches the show-all
            // branch.
            _completedCount++;

            if (_completedCount >= _animators.Count)
            {
                _isAnimationInProgress = false;
                foreach (FrameworkElement fe in _elementsShowOnComplete)
                {
                    fe.Visibility = Visibility.Visible;
                }
                OnRaiseCompletedEvent(new EventArgs());
            }
            else
            {
                if (_oneByOne)
                {
                    // _completedCount now indexes the next animator not yet started.
                    _animators[_completedCount].OnBeforeBegin();
                    _animators[_completedCount].Begin();
                }
            }
        }


        #endregion

        #region Events

        /// <summary>
        /// Occurs when animation is completed
        /// </summary>
        public event EventHandler<EventArgs> Completed;

        /// <summary>
        /// Raises an Completed event
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data</param>
        protected virtual void OnRaiseCompletedEvent(EventArgs e)
        {
            var notify = Completed;
            if (notify != null)
                notify(this, e);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets whether flash (silverlight) chart animation is in progress.
        /// </summary>
        public bool IsAnimationInProgress
        {
            get
            {
                return _isAnimationInProgress;
            }
        }

        /// <summary>
        /// Gets/sets whether the control was flash animated when loaded first time.
        /// </summary>
        public bool WasAnimatedOnLoad
        {
            get;
            set;
        }

        #endregion
    }
}
