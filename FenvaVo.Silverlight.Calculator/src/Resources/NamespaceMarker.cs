// The display files import FenvaVo.Silverlight.Gauges.Resources but use none of its members; an
// internal type gives the namespace in this assembly.
namespace FenvaVo.Silverlight.Gauges.Resources
{
    internal static class NamespaceMarker
    {
    }
}
