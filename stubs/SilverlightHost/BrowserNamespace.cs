// Stand-in for Silverlight's System.Windows.Browser namespace (the browser bridge of the Silverlight
// plug-in, System.Windows.Browser.dll). The code imports the namespace and calls none of its members;
// an internal type gives the namespace in this assembly.
namespace System.Windows.Browser
{
    internal static class NamespaceMarker
    {
    }
}
