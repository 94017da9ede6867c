/*
 * Defines toolbox-only creator components that expand into real controls on the design surface.
 * When a creator's designer is initialized, it looks through the host container for the matching
 * manager (CommandBarManager, or DockManager for docking panes). It adds a manager only if none is
 * found, then always adds the target component (Toolbar, MenuBar or DockingPane).
 * InitializeNewComponent then destroys the creator itself, so only the manager and the created
 * control stay in the designer. The shared toolbox item picks its display name and description
 * from the creator's type name.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design.Data;
using System.Collections;
using System.Windows.Forms;

namespace FenvaVo.ControlBars.Design 
{
    /// <summary>
    /// Designer for toolbar creator
    /// </summary>
    public class DORVANEXToolBarCreatorDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        #region Overridden methods from ComponentDesigner
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            // The designer host owns the container. It is used both to look for an existing
            // manager and to create new components.
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

            //First check if the manager is not already inserted in the container:
            int cmpCount = idh.Container.Components.Count;
            // The scan stops at the first match. The "is" test also counts a subclass of
            // CommandBarManager as an existing manager.
            bool found = false;
            for (int i = 0; (i < cmpCount) && (!found); ++i)
            {
                if (idh.Container.Components[i] is CommandBarManager)
                    found = true;
            }
            // A container gets at most one manager from this designer: dropping a second creator
            // reuses the one already present.
            if (!found)
                idh.CreateComponent(typeof(CommandBarManager));

            // A new Toolbar is created on every drop, whether or not a manager had to be added.
            idh.CreateComponent(typeof(Toolbar));
        }
        
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            // Removing the creator here leaves no creator component behind in the container. Its
            // DesignTimeVisible(false) attribute also keeps it out of the component tray.
            idh.DestroyComponent(this.Component);
        }
        #endregion
    }

    /// <summary>
    /// Toolbox Item for the ToolbarCreator
    /// </summary>
    [Serializable()]
    public class DORVANEXCreatorToolboxItem : System.Drawing.Design.ToolboxItem
    {
        public DORVANEXCreatorToolboxItem() : base()
        {
            // This default description remains only when Initialize finds none of the known names
            // in the type name.
            this.Description = "FenvaVo Creator Control";
        }

        protected DORVANEXCreatorToolboxItem(SerializationInfo info, StreamingContext context)
        {
            // The serialization constructor restores state by going through the overridable
            // Deserialize, rather than the base parameterless setup.
            Deserialize(info, context);
        }
    
        /// <summary>
        /// Serializer
        /// </summary>
        protected override void Serialize(SerializationInfo info, StreamingContext context)
        {
            base.Serialize(info, context);
        }
    
        /// <summary>
        /// Deserializer
        /// </summary>
        protected override void Deserialize(SerializationInfo info, StreamingContext context)
        {
            base.Deserialize(info, context);
        }

        /// <summary>
        /// TypeInitializer
        /// </summary>
        public override void Initialize(System.Type type)
        {
            // The base Initialize fills in TypeName from the given type, so the name checks below
            // must come after it.
            base.Initialize(type);
            // The checks are separate, not else-if, so a name matching several keys takes the last
            // match. IndexOf here is case-sensitive. For example, "...DORVANEXToolBarCreator"
            // matches "ToolBar" and gets DisplayName "Toolbar", but a name containing "Toolbar"
            // would not match.
            if (this.TypeName.IndexOf("ToolBar") != -1)
            {
                this.DisplayName = "Toolbar";
                this.Description = "Provides FenvaVo toolbars and other user interface elements";
            }
            if (this.TypeName.IndexOf("MenuBar") != -1)
            {
                this.DisplayName = "MenuBar";
                this.Description = "Provides FenvaVo menus and other user interface elements";
            }
            if (this.TypeName.IndexOf("DockingPane") != -1)
            {
                this.DisplayName = "DockingPane";
                this.Description = "Provides FenvaVo DockingPanes and other user interface elements";
            }
            if (this.TypeName.IndexOf("StatusBarControl") != -1)
            {
                // Only the description is set for these two names, so DisplayName keeps whatever
                // the base Initialize assigned.
                this.Description = "Displays information to the user about the object being viewed or the objects operation.";
            }
            if (this.TypeName.IndexOf("ContextMenuManager") != -1)
            {
                this.Description = "Manages a collection of ContextMenuButtons that are typically used to show context menu.";
            }
        }
    }

    /// <summary>
    /// Creator Control, used to create toolbars at design time
    /// </summary>
    [System.ComponentModel.ToolboxItem(typeof(DORVANEXCreatorToolboxItem))]
    [System.ComponentModel.Designer(typeof(DORVANEXToolBarCreatorDesigner))]
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.Drawing.ToolboxBitmap(typeof(FenvaVo.ControlBars.Toolbar))]
    public class DORVANEXToolBarCreator : Component
    {
    }

    /// <summary>
    /// Designer for menubar creator
    /// </summary>
    public class DORVANEXMenuBarCreatorDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        #region Overridden methods from ComponentDesigner
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            // Same flow as the toolbar creator designer: ensure a CommandBarManager exists, then
            // add a MenuBar.
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

            //First check if the manager is not already inserted in the container:
            int cmpCount = idh.Container.Components.Count;
            bool found = false;
            for (int i = 0; (i < cmpCount) && (!found); ++i)
            {
                if (idh.Container.Components[i] is CommandBarManager)
                    found = true;
            }
            if (!found)
                idh.CreateComponent(typeof(CommandBarManager));
    
            // A new MenuBar is added on each drop; the manager check above only limits the
            // manager.
            idh.CreateComponent(typeof(MenuBar));
        }
        
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            // The menu-bar creator is removed once its MenuBar exists.
            idh.DestroyComponent(this.Component);
        }
        #endregion
    }

    /// <summary>
    /// Creator Control, used to create MenuBars at design time
    /// </summary>
    [System.ComponentModel.ToolboxItem(typeof(DORVANEXCreatorToolboxItem))]
    [System.ComponentModel.Designer(typeof(DORVANEXMenuBarCreatorDesigner))]
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.Drawing.ToolboxBitmap(typeof(FenvaVo.ControlBars.MenuBar))]
    public class DORVANEXMenuBarCreator : Component
    {
    }

    /// <summary>
    /// Designer for DockingPaneCreator
    /// </summary>
    public class DORVANEXDockingPaneCreatorDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        #region Overridden methods from ComponentDesigner
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            // Docking panes depend on a DockManager rather than a CommandBarManager, so the scan
            // looks for that type instead.
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

            //First check if the manager is not already inserted in the container:
            int cmpCount = idh.Container.Components.Count;
            bool found = false;
            for (int i = 0; (i < cmpCount) && (!found); ++i)
            {
                if (idh.Container.Components[i] is DockManager)
                    found = true;
            }
            if (!found)
                idh.CreateComponent(typeof(DockManager));
    
            // A new DockingPane is added on each drop, alongside the single DockManager.
            idh.CreateComponent(typeof(DockingPane));
        }
        
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            IDesignerHost idh = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
            idh.DestroyComponent(this.Component);
        }
        #endregion
    }

    /// <summary>
    /// Creator Control, used to create DockingPanes at design time
    /// </summary>
    [System.ComponentModel.ToolboxItem(typeof(DORVANEXCreatorToolboxItem))]
    [System.ComponentModel.Designer(typeof(DORVANEXDockingPaneCreatorDesigner))]
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.Drawing.ToolboxBitmap(typeof(FenvaVo.ControlBars.DockingPane))]
    public class DORVANEXDockingPaneCreator : Component
    {
    }
}
