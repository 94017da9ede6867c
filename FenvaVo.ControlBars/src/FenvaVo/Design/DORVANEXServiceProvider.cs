using System;
using System.ComponentModel.Design;

namespace FenvaVo.Design
{
    /// <summary>
    /// Implements the base service provider
    /// which not implements the <see cref="IServiceProviderEx"/> interface
    /// </summary>
    
    public class DORVANEXServiceProvider : IServiceProvider
    {
        //--------------------------
        // DORVANEXServiceProvider Class
        //--------------------------
        private ComponentDesigner m_designer;

        // Constructor(s)
        public DORVANEXServiceProvider(ComponentDesigner designer)
        {
            m_designer = designer;

        }

        // IServiceProvider implementation

        public virtual object GetService(Type serviceType)
        {
            // The designer must implement IServiceProviderEx, or this cast yields null and the
            // call throws.
            object ret = (m_designer as IServiceProviderEx).GetServiceEx(serviceType);
            // Keeps this provider reachable until the designer call returns.
            GC.KeepAlive(this);
            return ret;
        } 
    }
}
