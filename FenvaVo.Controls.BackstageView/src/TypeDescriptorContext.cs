/*
 * A hand-built ITypeDescriptorContext for running a type editor on one property outside the
 * property grid. It reports the given property descriptor and instance. Services come from the
 * component's site, except IWindowsFormsEditorService, which is answered with a lazily created
 * FormEditorService wrapping the site's IUIService.
 */
namespace FenvaVo.Controls.BackstageView
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms.Design;
  using System.Drawing.Design;
  using System.Windows.Forms;

  public class TypeDescriptorContext : ITypeDescriptorContext
  {
    private Component m_component;
    private PropertyDescriptor m_prop;
    /// <summary>
    /// The object that owns the property, returned as Instance; it may differ from the component
    /// whose site and container are used.
    /// </summary>
    private object m_propertyInstance;
    private IWindowsFormsEditorService m_winEditorService;

    public TypeDescriptorContext(Component component, object propertyInstance, PropertyDescriptor propDescriptor)
    {
      m_component = component;
      m_prop = propDescriptor;
      m_propertyInstance = propertyInstance;
    }

    public virtual object GetService(Type serviceType)
    {
      ISite site = m_component.Site;

      // This check comes before the site check, so the editor service is returned even for an
      // unsited component; any other service needs a site.
      if (serviceType == typeof(IWindowsFormsEditorService))
      {
        return this.WindowsFormEditorService;
      }

      if (site == null)
      {
        return null;
      }
      else
      {
        return site.GetService(serviceType);
      }
    }

    public virtual void OnComponentChanged()
    {

    }

    /// <summary>
    /// Lets every change proceed, and OnComponentChanged does nothing, so this context sends no
    /// change notifications to the designer.
    /// </summary>
    public virtual bool OnComponentChanging()
    {
      return true;
    }

    public virtual IContainer Container
    {
      get
      {
        return m_component.Container;
      }
    }

    public virtual object Instance
    {
      get
      {
        return m_propertyInstance;
      }
    }

    public virtual PropertyDescriptor PropertyDescriptor
    {
      get
      {
        return m_prop;
      }
    }

    public virtual IWindowsFormsEditorService WindowsFormEditorService
    {
      get
      {
        if (m_winEditorService == null)
        {
          m_winEditorService = new FormEditorService((IUIService)this.GetService(typeof(IUIService)));
        }

        return m_winEditorService;
      }
    }
  }
}
