/*
 * Provides design-time support for a ToolboxGroup. It hides a set of properties from the property
 * grid, offers the "Add Item" and "Select Toolbox" verbs, and keeps the group and its owning
 * toolbox in step with the designer host. Initialize subscribes to the host's component change
 * events and to the group's item collection. Component removals and additions anywhere on the
 * design surface, and additions to this group's items, then pass through the handlers below, which
 * re-lay out the toolbox with AdjustLayout.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using FenvaVo.Shared;

namespace FenvaVo.Controls.Toolbox
{
	/// <summary>
	/// Internal class
	/// </summary>
	public class ToolboxGroupDesigner : ComponentDesigner
	{
		/// <summary>
		/// Rebuilt on every read of Verbs, so the stored collection only holds the last set that
		/// was handed out.
		/// </summary>
		private DesignerVerbCollection m_Verbs;

		private ToolboxGroup m_group = null;

		public override void Initialize(System.ComponentModel.IComponent iComponent)
		{
			base.Initialize(iComponent);
			
			// ComponentRemoving and ComponentAdded fire for every component on the design surface,
			// not just this group, so both handlers check the component's type before acting.
			IComponentChangeService changeSvc = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			changeSvc.ComponentRemoving += new ComponentEventHandler(OnComonentRemoving);
			changeSvc.ComponentAdded += new ComponentEventHandler(OnComponentAdded);

			ToolboxGroup group = this.Component as ToolboxGroup;
			if (group != null)
			{
				// Subscribed only when the designed component is a ToolboxGroup;
				// OnItemsCollectionChanged depends on this subscription to give new items a
				// default icon.
				group.ItemCollection.CollectionChanged += new CollectionChangedHandler(OnItemsCollectionChanged);
			}
		}

		/// <summary>
		/// Overrides designer verbs
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Add Item", new EventHandler(AddItemHandler)));
				m_Verbs.Add(new DesignerVerb("Select Toolbox", new EventHandler(EditToolboxHandler)));

				return m_Verbs;
			}
		}
		/// <summary>
		/// Removes a property by name and ignores names that are not present, so the list below may
		/// name properties the component lacks.
		/// </summary>
		protected void ClearProperty(System.Collections.IDictionary properties, string propName)
		{
			if (properties.Contains(propName))
			{
				properties.Remove(propName);
			}
		}

		protected override void PostFilterProperties(System.Collections.IDictionary properties)
		{
			// Runs after the base filtering, so these removals apply to the final property set
			// shown in the property grid.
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

		protected void OnComonentRemoving(object sender, ComponentEventArgs e)
		{
			IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
				return;

			// Removing a whole group also destroys each of its items in the host, so they are not
			// left behind as components in the designer.
			if (e.Component is ToolboxGroup)
			{
				ToolboxGroup group = e.Component as ToolboxGroup;
			
				// Delete the items of the removed group
				int count = group.ItemCollection.Count;
				
				if (count > 0)
				{
					// The count is read once and index 0 is taken on each pass because Remove
					// shifts the remaining items down; with 3 items the loop runs 3 times, each
					// time taking the current first item.
					for (int i = count; i > 0; --i)
					{
						ToolboxItem item = group.ItemCollection[0];
						
						if (item != null)
						{
							group.ItemCollection.Remove(item);
							host.DestroyComponent(item);						
						}
					}
				}
			}
			
			// When the removed component is an item of this designer's group, it is dropped from
			// the collection and the toolbox is laid out again.
			ToolboxItem toolboxItem = e.Component as ToolboxItem;
			ToolboxGroup parentGrp = this.Component as ToolboxGroup;
			if (toolboxItem != null && parentGrp != null)
			{
				if (parentGrp.ItemCollection.Contains(toolboxItem))
				{
					parentGrp.ItemCollection.Remove(toolboxItem);
				}
				
				if (parentGrp.Toolbox != null)
				{
					parentGrp.Toolbox.AdjustLayout();
				}
			}
		}

		/// <summary>
		/// Handles adding an item to group
		/// </summary>
		protected void OnComponentAdded(object sender, ComponentEventArgs e)
		{
			IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			// While the host is loading it adds components as it deserializes them, so layout is
			// skipped until loading finishes.
			if (host == null || host.Loading)
				return;

			ToolboxItem item = e.Component as ToolboxItem;
			ToolboxGroup parentGrp = this.Component as ToolboxGroup;
			if (item != null && parentGrp != null && parentGrp.Toolbox != null)
			{
				parentGrp.Toolbox.AdjustLayout();
				parentGrp.Toolbox.Invalidate();
			}
		}

		protected void OnItemsCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
			ToolboxGroup group = this.Component as ToolboxGroup;
			// Loading is checked so that only items added interactively get a default icon, not
			// items restored from the serialized form.
			if (host.Loading || group == null)
				return;

			if (e.Action == CollectionChangeAction.Add)
			{
				ToolboxItem item = e.Element as ToolboxItem;
				// An item without an image gets a clone of the toolbox designer's DefaultIcon, so
				// each item owns a separate Bitmap.
				if (item != null && item.HiColorImage == null)
				{
					ToolboxControlDesigner toolboxDesigner = host.GetDesigner(group.Toolbox) as ToolboxControlDesigner;
					if (toolboxDesigner != null && toolboxDesigner.DefaultIcon != null)
					{
						item.HiColorImage = (Bitmap)toolboxDesigner.DefaultIcon.Clone();
					}
				}
			}
		}

		#region Action Handlers

		/// <summary>
		/// Handles invocation of items command "Add Item"
		/// </summary>
		public void AddItemHandler(object sender, EventArgs e)
		{
			try
			{
				ToolboxGroup group = this.Component as ToolboxGroup;
				if (group != null)
				{
					// Add a new item to group
					ToolboxItem item = (this.GetService(typeof(IDesignerHost)) as IDesignerHost).CreateComponent(typeof(FenvaVo.Controls.Toolbox.ToolboxItem)) as ToolboxItem;
					// The item is created through the host so it is sited like any designer
					// component; BaseGroup is set before the item joins the collection.
					item.Text = "ToolboxItem";

					item.BaseGroup = group;
					group.ItemCollection.Add(item);					
					// AdjustLayout recomputes positions before Refresh repaints, so the new item
					// shows up in place right away.
					group.Toolbox.AdjustLayout();
					group.Toolbox.Refresh();
				}
			}
			catch (Exception ex)
			{
				// Errors are shown in a message box instead of propagating into the designer host.
				MessageBox.Show(ex.Message, "Exception");
			}
		}

		/// <summary>
		/// Handles invocation of items command "Select Toolbox"
		/// </summary>
		public void EditToolboxHandler(object sender, EventArgs e)
		{
			try
			{		
				ToolboxGroup group = this.Component as ToolboxGroup;
				if (group != null)
				{
					ISelectionService selectionService = this.GetService(typeof(ISelectionService)) as ISelectionService;
					if (selectionService != null && group.Toolbox != null)
					{
						ArrayList list = new ArrayList();
						list.Add(group.Toolbox);
						// Replaces the current selection with the toolbox alone.
						selectionService.SetSelectedComponents(list);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Exception");
			}
		}
		#endregion
	}	
}
