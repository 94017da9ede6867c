using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Стиль анимации.
    /// </summary>
    public enum AnimationStyle
    {
        /// <summary>
        /// Анимации нет.
        /// </summary>
        NoAnimation,
        /// <summary>
        /// Простая анимация - линейное продвижение.
        /// </summary>
        Simple,
        /// <summary>
        /// Back анимация.
        /// </summary>
        Back,
        /// <summary>
        /// Bounce анимация.
        /// </summary>
        Bounce,
        /// <summary>
        /// Circle анимация.
        /// </summary>
        Circle,
        /// <summary>
        /// Cubic анимация.
        /// </summary>
        Cubic,
        /// <summary>
        /// Elastic анимация.
        /// </summary>
        Elastic,
        /// <summary>
        /// Exponential анимация.
        /// </summary>
        Exponential,
        /// <summary>
        /// Power анимация.
        /// </summary>
        Power,
        /// <summary>
        /// Quadratic анимация.
        /// </summary>
        Quadratic,
        /// <summary>
        /// Quartic анимация.
        /// </summary>
        Quartic,
        /// <summary>
        /// Quintic анимация.
        /// </summary>
        Quintic,
        /// <summary>
        /// sine анимация.
        /// </summary>
        Sine,
        BounceEaseOut_4
    }
}
