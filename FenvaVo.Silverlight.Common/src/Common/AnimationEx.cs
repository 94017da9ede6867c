using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Animates a double dependency property from one value to another with the easing of an
    /// AnimationStyle.
    /// </summary>
    public static class AnimationEx
    {
        /// <summary>
        /// Starts a one-second animation and returns at once. The storyboard is not kept, so it
        /// cannot be stopped from here. When it ends, the property holds To.
        /// </summary>
        public static void ShowAnimation(double from, double to, DependencyObject target, DependencyProperty property, AnimationStyle style)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = from;
            animation.To = to;
            animation.Duration = new Duration(TimeSpan.FromSeconds(1));
            // A null easing runs linearly.
            animation.EasingFunction = CreateEasingFunction(style);

            Storyboard storyboard = new Storyboard();
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(property));
            storyboard.Children.Add(animation);
            storyboard.Begin();
        }

        /// <summary>
        /// Easing of a style; Simple (and NoAnimation) give null, a linear animation.
        /// </summary>
        internal static EasingFunctionBase CreateEasingFunction(AnimationStyle style)
        {
            // Every ease except BounceEaseOut_4 keeps its own defaults, including EaseOut mode.
            switch (style)
            {
                case AnimationStyle.Back:
                    return new BackEase();
                case AnimationStyle.Bounce:
                    return new BounceEase();
                case AnimationStyle.BounceEaseOut_4:
                    // Four bounces instead of the default three.
                    return new BounceEase { EasingMode = EasingMode.EaseOut, Bounces = 4 };
                case AnimationStyle.Circle:
                    return new CircleEase();
                case AnimationStyle.Cubic:
                    return new CubicEase();
                case AnimationStyle.Elastic:
                    return new ElasticEase();
                case AnimationStyle.Exponential:
                    return new ExponentialEase();
                case AnimationStyle.Power:
                    return new PowerEase();
                case AnimationStyle.Quadratic:
                    return new QuadraticEase();
                case AnimationStyle.Quartic:
                    return new QuarticEase();
                case AnimationStyle.Quintic:
                    return new QuinticEase();
                case AnimationStyle.Sine:
                    return new SineEase();
            }

            // Any style without a case, such as Simple, ends here.
            return null;
        }
    }
}
