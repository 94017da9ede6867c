// Stand-in for Silverlight's static DesignerProperties.IsInDesignTool, which WPF lacks: true only when the
// code runs inside a design tool, read from WPF's design-mode property of a fresh element.
using System.Windows;

namespace System.ComponentModel
{
    public static class SilverlightDesignerProperties
    {
        extension(DesignerProperties)
        {
            public static bool IsInDesignTool
            {
                get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
            }
        }
    }
}
