// Stand-in for Microsoft.Windows.Design.ToolboxBrowsableAttribute and
// Microsoft.Windows.Design.Features.FeatureAttribute of Visual Studio's designer extensibility assembly.
using System;

namespace Microsoft.Windows.Design
{
    public sealed class ToolboxBrowsableAttribute : Attribute
    {
        public ToolboxBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; }
    }
}

namespace Microsoft.Windows.Design.Features
{
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
            FeatureProviderType = featureProviderType;
        }

        public Type FeatureProviderType { get; }
    }
}
