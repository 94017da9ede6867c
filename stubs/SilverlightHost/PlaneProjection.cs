// Stand-in for Silverlight's UIElement.Projection and System.Windows.Media.PlaneProjection (3-D projection of
// an element). WPF has neither: the projection is held on the element and its RotationX can be animated,
// but WPF draws the element unprojected.
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public static class SilverlightProjection
    {
        public static readonly DependencyProperty ProjectionProperty =
            DependencyProperty.RegisterAttached("Projection", typeof(Projection), typeof(SilverlightProjection), null);

        extension(UIElement element)
        {
            public Projection Projection
            {
                get { return (Projection)element.GetValue(ProjectionProperty); }
                set { element.SetValue(ProjectionProperty, value); }
            }
        }
    }
}

namespace System.Windows.Media
{
    public abstract class Projection : Animatable
    {
    }

    public sealed class PlaneProjection : Projection
    {
        public static readonly DependencyProperty RotationXProperty =
            DependencyProperty.Register("RotationX", typeof(double), typeof(PlaneProjection), new PropertyMetadata(0.0));

        public double RotationX
        {
            get { return (double)GetValue(RotationXProperty); }
            set { SetValue(RotationXProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new PlaneProjection();
        }
    }
}
