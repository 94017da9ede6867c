/*
 * Gives MainRibbonButton its design-time behaviour: an "Add OptionButton" verb, clean-up of option
 * buttons, and a trimmed property grid. The verb creates a RibbonOptionButton through the designer
 * host and puts it in the button's OptionButtonsCollection, and in its MainPanel's collection when
 * a live panel exists. The handlers hooked in Initialize run later. On load complete, one
 * non-design popup entry is swapped for a light design menu button. When a component is removed, a
 * deleted option button is taken out of both collections. PostFilterProperties hides a fixed list
 * of properties from the property grid.
 */
using System;
using System.Collections.Generic;
using FenvaVo.ControlBars.Design;

namespace FenvaVo.ControlBars.Ribbon
{
    public class MainRibbonButtonDesigner : DORVANEXToolbarMenuButtonDesigner
    {
        public MainRibbonButtonDesigner()
            :base()
        {

        }

        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            // The collection is rebuilt on every read, so the verb list always follows the parent
            // ribbon's current look and backstage state rather than a cached value.
            get
            {
                m_Verbs = new System.ComponentModel.Design.DesignerVerbCollection();

                // A component that is not a MainRibbonButton, or a button whose parent is not a
                // RibbonControl, gets an empty verb list.
                MainRibbonButton button = Component as MainRibbonButton;
                if (button == null)
                    return m_Verbs;
                RibbonControl ribbonControl = button.ParentCommandBar as RibbonControl;
                if (ribbonControl == null)
                {
                    GC.KeepAlive(this);
                    return m_Verbs;
                }
                // The test reduces to "not the 2010 look, or no BackStageView". For example,
                // IsLook2010 true with a BackStageView set gives no verb, while IsLook2010 false
                // shows the verb whatever BackStageView holds.
                if (ribbonControl.IsLook2010 == false ||
                    (ribbonControl.IsLook2010 == true && ribbonControl.BackStageView == null))
                {
                    m_Verbs.Add(new System.ComponentModel.Design.DesignerVerb("Add OptionButton", 
                        new EventHandler(AddOptionButton)));
                }
                GC.KeepAlive(this);
                return m_Verbs;
            }
        }

        public override void Initialize(System.ComponentModel.IComponent iComponent)
        {
            // base.Initialize runs first so the component and its site are recorded before
            // GetService looks up the designer host and the change service. Both services are cast
            // and used without a null check, so the site must provide them.
            base.Initialize(iComponent);
            ((System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost))).LoadComplete +=
                new EventHandler(OnLoadComplete);
            ((System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService))).ComponentRemoving +=
                new System.ComponentModel.Design.ComponentEventHandler(this.OnComonentRemoving);
            GC.KeepAlive(this);
        }
        public void EditButtons(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Coming Soon!");
            GC.KeepAlive(this);
        }
        public void AddOptionButton(object sender, EventArgs e)
        {
            MainRibbonButton button = Component as MainRibbonButton;
            // CreateComponent adds the new RibbonOptionButton to the designer's container and
            // sites it there, rather than only building a bare object.
            RibbonOptionButton optionBtn = ((System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost))).
                CreateComponent(typeof(RibbonOptionButton))as RibbonOptionButton;

            // The button's own collection is always updated. The panel copy is updated only when
            // MainPanel exists and is not disposed, and that panel is then laid out again and
            // repainted so the new button shows at once.
            button.OptionButtonsCollection.Add(optionBtn);
            if (button.MainPanel != null && button.MainPanel.IsDisposed == false)
            {
                button.MainPanel.OptionButtonsCollection.Add(optionBtn);
                button.MainPanel.AdjustLayout();
                button.MainPanel.Refresh();
            }
            GC.KeepAlive(this);
        }
        public void OnLoadComplete(object sender, EventArgs e)
        {
            MainRibbonButton mainRibbonButton = Component as MainRibbonButton;
            if (mainRibbonButton != null)
            {
                // Only the first popup entry that is a ToolbarMenuButton not in design mode is
                // removed. The break also stops the loop from stepping over the entry that shifts
                // into the removed slot. A light design menu button is then appended, so the list
                // gains that entry on every load.
                for (int i = 0; i < mainRibbonButton.PopupMenuButtons.Count; i++)
                { 
                    ToolbarMenuButton removeMenuButton  = mainRibbonButton.PopupMenuButtons[i] as ToolbarMenuButton;
                    if (removeMenuButton != null && removeMenuButton.IsDesignMode() == false)
                    {
                        mainRibbonButton.PopupMenuButtons.Remove(removeMenuButton);
                        break;
                    }
                }
                DesignMenuButton menuButton = DORVANEXCommandbarManagerDesigner.CreateLightDesignMenuButton() as DesignMenuButton;
                mainRibbonButton.PopupMenuButtons.Add(menuButton);
            }
            GC.KeepAlive(this);
        }
        public void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Only removals of RibbonOptionButtons held by this button are handled; other
            // components, and option buttons of other main buttons, are ignored.
            RibbonOptionButton optBtn = e.Component as RibbonOptionButton;
            if (optBtn != null)
            { 
                MainRibbonButton mainRibbonBtn = Component as MainRibbonButton;
                if (mainRibbonBtn != null && mainRibbonBtn.OptionButtonsCollection.Contains(optBtn))
                {
                    mainRibbonBtn.OptionButtonsCollection.Remove(optBtn);
                    // The panel list is checked on its own because the panel may be missing or may
                    // not hold the button, for example when the button was added while no live
                    // panel existed.
                    if (mainRibbonBtn.MainPanel != null && mainRibbonBtn.MainPanel.OptionButtonsCollection.Contains(optBtn))
                        mainRibbonBtn.MainPanel.OptionButtonsCollection.Remove(optBtn);
                }
            }
            GC.KeepAlive(this);
        }

        protected override void PostFilterProperties(System.Collections.IDictionary properties)
        {
            // The names are removed after the base filtering, so the removal works on the final
            // set the base designer produced. The entries from BasicCommand down are the same 41
            // names MainRibbonButtonSerializer strips on load; the ones above them are hidden from
            // the grid only.
            base.PostFilterProperties(properties);
            ClearProperty(properties, "FirstInGroup");
            ClearProperty(properties, "LastInGroup");
            ClearProperty(properties, "CollapseState");
            ClearProperty(properties, "GroupIndexInCategoryList");
            ClearProperty(properties, "HorzOnly");
            ClearProperty(properties, "InternalImageID");
            ClearProperty(properties, "MaxAllowedCollapseState");
            ClearProperty(properties, "MinAllowedCollapseState");
            ClearProperty(properties, "MenuAlwaysBelow");
            ClearProperty(properties, "MinHeightPopupMenu");
            ClearProperty(properties, "MinWidthPopupMenu");
            ClearProperty(properties, "ResizeType");
            ClearProperty(properties, "TextAlignment");
            ClearProperty(properties, "VisualState");
            ClearProperty(properties, "BasicCommand");
            ClearProperty(properties, "CanExecuteDefaultCommand");
            ClearProperty(properties, "CanStretch");
            ClearProperty(properties, "CanUpdateCommandUI");
            ClearProperty(properties, "Checked");
            ClearProperty(properties, "CommandDescription");
            ClearProperty(properties, "CommandIndexInCommandList");
            ClearProperty(properties, "CommandName");
            ClearProperty(properties, "CommandText");
            ClearProperty(properties, "Enabled");
            ClearProperty(properties, "Exclusive");
            ClearProperty(properties, "Group");
            ClearProperty(properties, "IgnoreImageArea");
            ClearProperty(properties, "IsItemList");
            ClearProperty(properties, "IsSeparator");
            ClearProperty(properties, "IsWindowPositionMenu");
            ClearProperty(properties, "MessageString");
            ClearProperty(properties, "ReplaceDefaultCommand");
            ClearProperty(properties, "SerializeItemList");
            ClearProperty(properties, "ShowImage");
            ClearProperty(properties, "ShowText");
            ClearProperty(properties, "Visible");
            ClearProperty(properties, "Wrap");
            ClearProperty(properties, "ShowTextWithDescription");
            ClearProperty(properties, "ColdImage");
            ClearProperty(properties, "HDPIColdImage");
            ClearProperty(properties, "DisabledImage");
            ClearProperty(properties, "HDPIDisabledImage");
            ClearProperty(properties, "DisabledLargeImage");
            ClearProperty(properties, "HDPIDisabledLargeImage");
            ClearProperty(properties, "DisabledMenuImage");
            ClearProperty(properties, "HDPIDisabledMenuImage");
            ClearProperty(properties, "HiColorImage");
            ClearProperty(properties, "HDPIHiColorImage");
            ClearProperty(properties, "LargeImage");
            ClearProperty(properties, "HDPILargeImage");
            ClearProperty(properties, "MenuImage");
            ClearProperty(properties, "HDPIMenuImage");
            ClearProperty(properties, "MaxItemListDisplayedItems");
            ClearProperty(properties, "MaxItemListItems");
            ClearProperty(properties, "NumberItemList");
        }
        public void ClearProperty(System.Collections.IDictionary properties, string propName)
        {
            // Names absent from the dictionary are skipped, so listing a property the component
            // does not expose has no effect.
            if (properties.Contains(propName))
                properties.Remove(propName);
            GC.KeepAlive(this);
        }
    }
}
