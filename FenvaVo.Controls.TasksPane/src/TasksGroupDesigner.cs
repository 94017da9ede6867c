/*
 * Provides design-time support for task groups and for the list of groups on a task pane page. The
 * group designer subscribes to the host's component-change events in Initialize. It offers an Add
 * Task verb that creates a TaskItem through the designer host, and it keeps a group's item list
 * and its page's layout in step as items are added or removed. The groups collection ties each
 * inserted group to its owning page and lays that page out again in design mode. The collection
 * editor creates new groups already bound to the page being edited.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Shared;

namespace FenvaVo.Controls.TasksPane
{
	public class TasksGroupDesigner : ComponentDesigner 
	{
     /// <summary>
     /// Rebuilt on every read of Verbs, so it only holds the collection most recently handed out.
     /// </summary>
     private DesignerVerbCollection   m_Verbs;
     private TasksGroup m_TaskPanePage;

#region ComponentDesigner overrides

    //************************************
    public override void Initialize(IComponent iComponent)
       {
        // Always call base class initialization first...
        base.Initialize (iComponent);

        // Establish a relationship between a visual component and the host form.
        IComponentChangeService changeService = GetService(typeof(IComponentChangeService
           )) as IComponentChangeService; 
        // Add event handlers to respond to adding/removing/editing a component.  
        changeService.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
        changeService.ComponentAdded += new ComponentEventHandler(OnComponentAdded);
       }


    //************************************
    public override DesignerVerbCollection Verbs
      {
        get 
         {
          // A fresh collection on each get means the Add Task verb always invokes this designer's
          // AddTaskHandler.
          m_Verbs = new DesignerVerbCollection();
          m_Verbs.Add(new DesignerVerb("Add Task", 
          new EventHandler(AddTaskHandler)));
          return m_Verbs;
         }
      }
    #endregion

    //************************************
    protected void ClearProperty(IDictionary properties, string propName)
      {
       // Removing only when the key is present makes the call harmless for names the component
       // does not expose.
       if (properties.Contains(propName))
        {
         properties.Remove(propName);
        }
      }
    
    //************************************
    protected override void PostFilterProperties(IDictionary properties )
		{
       // Base filtering runs first so the entries removed below are already in the dictionary;
       // each name listed is then hidden from the Properties window for a group.
       base.PostFilterProperties(properties);

       ClearProperty(properties, "InternalImageID");
       ClearProperty(properties, "Margin");
       ClearProperty(properties, "TextImagePosition");
       ClearProperty(properties, "VisualState");
       ClearProperty(properties, "VisualStyle");
       ClearProperty(properties, "Checked");
       ClearProperty(properties, "Enabled");
       ClearProperty(properties, "ShowImage");
       ClearProperty(properties, "ShowText");
       ClearProperty(properties, "Pressed");
       ClearProperty(properties, "Visible");
       ClearProperty(properties, "IsHorizontal");
       ClearProperty(properties, "IsSeparator");
		}

	// define event handler to provide notification of a component being removed
	//************************************
	protected void OnComonentRemoving(object sender, ComponentEventArgs e)
		{
       // check if there is  an host container	
       IDesignerHost iDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
       
       // Without a designer host there is nothing to destroy child components through, so the
       // handler does nothing.
       if (iDesignerHost == null) return; 

       TasksGroup group = e.Component as TasksGroup;

       if (group != null)
        {
         int nCountItems = group.ItemCollection.Count;
         if (0 < nCountItems)
          {
           // The loop reads slot 0 each time because Remove shifts the rest down; counting down
           // from the starting count caps the passes, so three items give three passes over slots
           // 0, 0, 0.
           for (int i = nCountItems; 0 < i; i--)
            {
             TaskItem item = group.ItemCollection[0];
             if (item != null)
              {
               group.ItemCollection.Remove(item);
               // Destroying through the host also takes the item off the design surface, not just
               // out of the group's list.
               iDesignerHost.DestroyComponent(item);
              }
            }
          }
        }

       // The second case handles a single item being removed; it is detached only if this
       // designer's own group lists it.
       TaskItem taskItem = e.Component as TaskItem;
  	   TasksGroup groupBase = Component as TasksGroup;

       if (taskItem != null && groupBase != null)
        {
         // remove TaskItem from TaskItem collection
         if (groupBase.ItemCollection.Contains(taskItem))
            groupBase.ItemCollection.Remove(taskItem);

         // The page lays its items out again so the remaining ones close up the gap.
         if (groupBase.BaseTaskPage != null)
             groupBase.BaseTaskPage.AdjustLayout();
        }
		} // void OnComonentRemoving
	
	// define event handler to provide notification of a component being added
	//************************************
	protected void OnComponentAdded(object sender, ComponentEventArgs e) 
		{
       // check if there is  an host container	
       IDesignerHost iDesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
       
       // While the host is loading, components are being recreated from the saved form, so no
       // layout is recomputed for each one.
       if (iDesignerHost == null || iDesignerHost.Loading) return; 

       TaskItem taskItem = e.Component as TaskItem;
  	   TasksGroup groupBase = Component as TasksGroup;

       // Only items added while this designer's group has a page trigger a relayout and repaint.
       if (taskItem != null && groupBase != null && groupBase.BaseTaskPage != null)
        {
         groupBase.BaseTaskPage.AdjustLayout();
         groupBase.BaseTaskPage.Invalidate();
        }
		}

    //******************************************************
	public void AddTaskHandler(object sender, EventArgs e) 
		{
        try 
         {
  	      TasksGroup group = Component as TasksGroup;

          if (group != null)
           {
            // Creating the item through the designer host sites and names it; a missing host or
            // failed cast throws and ends in the catch below.
            TaskItem taskItem = (GetService(typeof(IDesignerHost)) as IDesignerHost).
             CreateComponent(typeof( TaskItem)) as TaskItem;
            taskItem.Text = "New Task!";
            // The back reference and the collection entry are both set, so the item knows its
            // group and the group lists the item.
            taskItem.BaseGroup = group;

            group.ItemCollection.Add(taskItem);
            group.BaseTaskPage.AdjustLayout();
            group.BaseTaskPage.Refresh();
           }
         } catch (Exception ex) {
           // Any failure is shown to the designer user instead of propagating into the IDE.
           MessageBox.Show(ex.Message, "Exception");
         }
		}
}
public class TasksGroupsItemsCollection : CollectionWithEvents
{
  //************************************
  private TasksPanePage m_parentPage;
  /// <summary>
  /// Groups inserted into a collection built with this constructor are attached to page.
  /// </summary>
  public TasksGroupsItemsCollection(TasksPanePage page)
    : base()
   {
    m_parentPage = page;
   }
  //************************************
  public TasksGroupsItemsCollection()
    : base()
   {
   }
  //************************************
  public virtual TasksGroup this[int index] {
   get { 
    // Returns null rather than throwing when the slot holds something other than a TasksGroup.
    return List[index] as TasksGroup; 
   }
   set { 
    List[index] = value; 
   }
  }

  //for Form Designer support - to cast back to the appropriate object
  //************************************
  protected override void OnInsertComplete(int index, object value) {
      base.OnInsertComplete (index, value);  

      TasksGroup group = value as TasksGroup;
      if (group != null)
       {
        // Every inserted group points back to the owning page; with the parameterless constructor
        // this assigns null.
        group.BaseTaskPage = m_parentPage;

        // adjust all BaseTaskPage attributes
        if (GlobalSettings.DesignMode)
            if (m_parentPage?.IsHandleCreated == true)
            {
                m_parentPage.AdjustLayout();
                m_parentPage.Invalidate();
            }
       }

      return;
  }

  //************************************
  public override int Add(object @object)
   {
    return List.Add(@object);
   }
  //************************************
  public virtual int IndexOf(object @object)
   {
    return List.IndexOf(@object);
   }

}//TasksGroupsItemsCollection

public class TasksGroupsItemsCollectionEditor : CollectionEditor {

  public TasksGroupsItemsCollectionEditor(Type type) : base(type) {
  }

  //************************************
  protected override Type[] CreateNewItemTypes() 
   {
    // Only one type is offered, so the editor's Add button always creates a TasksGroup.
    Type[] types = new Type[1];
    types[0] = typeof(TasksGroup);
   return types;
   }
   
  //************************************
  protected override Type CreateCollectionItemType()
   {
	Type collectionType = typeof(TasksGroup);
	return collectionType;
   }

   //************************************
   // Create the new item and set its pane to be the parent's pane
   protected override object CreateInstance(Type itemType) 
    {
       object t = base.CreateInstance(itemType);

       TasksGroup group = t as TasksGroup;
       // Context.Instance is the object whose property is being edited; only when it is a
       // TasksPanePage is the new group bound to it, titled and laid out, otherwise it is returned
       // as the base created it.
       if (Context.Instance is TasksPanePage currentTasksPanePage && group != null)
        {
            group.BaseTaskPage = currentTasksPanePage;
            group.Text = "New Group!";
            currentTasksPanePage.AdjustLayout();
            currentTasksPanePage.Invalidate();
        }

       return t;
    }
  
  //************************************
    protected System.Type CollectionType
    {
        // Both this property and NewItemTypes report TasksGroup, matching the two overrides above.
        get
        {
            System.Type structType = typeof(TasksGroup);
            return structType;
        }
    }
  
  //************************************
    protected System.Type[] NewItemTypes
    {
        get
        {
            System.Type[] structTypes = new System.Type[1];
            structTypes[0] = typeof(TasksGroup);
            return structTypes;
        }
    }
  }//TasksGroupsItemsCollectionEditor
}
