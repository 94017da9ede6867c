// Stand-in for the namespaces Microsoft.Windows.Design.Interaction and .PropertyEditing of Visual Studio's
// designer extensibility assembly. The designer-metadata files import them but call none of their members;
// an internal type gives each namespace in this assembly.
namespace Microsoft.Windows.Design.Interaction
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Windows.Design.PropertyEditing
{
    internal static class NamespaceMarker
    {
    }
}
