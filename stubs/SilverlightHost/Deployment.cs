// Stand-in for Silverlight's System.Windows.Deployment (the application manifest of the Silverlight host),
// with only the members the code calls. The entry point assembly is the name of the running program's
// entry assembly.
using System.Reflection;

namespace System.Windows
{
    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public string EntryPointAssembly
        {
            get { return Assembly.GetEntryAssembly()?.GetName().Name; }
        }
    }
}
