/*
 * Gives the designer one verb that moves the selection from a TaskItem to the group it belongs to,
 * and hides a fixed set of inherited properties from the property grid. The verb collection is
 * rebuilt on each read of Verbs. Its handler asks the host's ISelectionService to select the
 * item's BaseGroup, then refreshes the item's TasksPage so the new selection shows.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

namespace FenvaVo.Controls.TasksPane;

public class TaskDesigner : ComponentDesigner
{
    private DesignerVerbCollection m_Verbs;

    public TaskDesigner()
    {
    }

    public override DesignerVerbCollection Verbs
    {
        get
        {
            // A new collection is built on every read, so the field only holds the latest one; its
            // single verb calls SelectGroupHandler.
            m_Verbs = new DesignerVerbCollection
            {
                new DesignerVerb("Select Group",
                    SelectGroupHandler)
            };
            GC.KeepAlive(this);
            return m_Verbs;
        }
    }

    /// <summary>
    /// The key is removed only when present, so a name the component does not expose is simply
    /// skipped.
    /// </summary>
    protected void ClearProperty(IDictionary properties, string propName)
    {
        if (properties.Contains(propName))
            properties.Remove(propName);

        GC.KeepAlive(this);
    }

    protected override void PostFilterProperties(IDictionary properties)
    {
        // The base filter runs first so the removals below act on the final property set; each
        // named entry then disappears from the property grid.
        base.PostFilterProperties(properties);
        ClearProperty(properties, "InternalImageID");
        ClearProperty(properties, "Margin");
        ClearProperty(properties, "TextImagePosition");
        ClearProperty(properties, "VisualState");
        ClearProperty(properties, "VisualStyle");
        ClearProperty(properties, "Checked");
        ClearProperty(properties, "Enabled");
        ClearProperty(properties,
            "ShowImage");
        ClearProperty(properties, "ShowText");
        ClearProperty(properties, "Pressed");
        ClearProperty(properties, "Visible");
        ClearProperty(properties, "IsHorizontal");
    }

    protected void SelectGroupHandler(object sender, EventArgs e)
    {
        // Only TaskItem components are handled; for any other component, or an item with no
        // BaseGroup, the verb does nothing.
        if (Component is TaskItem item)
        {
            var group = item.BaseGroup;
            if (group == null)
            {
                GC.KeepAlive(this);
            }
            else
            {
                // Without a selection service the group cannot be selected, and the method ends
                // without changes.
                if (GetService(typeof(ISelectionService)) is ISelectionService service1)
                {
                    // SetSelectedComponents takes a collection, so the group is wrapped in a
                    // one-element list that replaces the current selection before the page is
                    // refreshed.
                    ArrayList list = new()
                    {
                        group
                    };
                    service1.SetSelectedComponents(list);
                    if (item.TasksPage != null)
                        item.TasksPage.Refresh();
                }

                GC.KeepAlive(this);
            }
        }
    }
}
