/*
 * Declares a repeatable assembly attribute whose constructor takes one string and keeps nothing.
 */
namespace vc.cppcli.attributes.b {
    [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true, Inherited = true)]
    internal class CppInlineNamespaceAttribute : System.Attribute
    {
        public CppInlineNamespaceAttribute(string value)
        {
        }
    }
}
