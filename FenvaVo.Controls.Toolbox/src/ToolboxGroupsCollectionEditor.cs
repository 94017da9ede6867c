using System;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Toolbox
{
	/// <summary>
	/// Internal class
	/// </summary>
	public class ToolboxGroupsCollectionEditor : CollectionEditor
	{
		public ToolboxGroupsCollectionEditor(System.Type type) : base(type)
		{
		}

		protected override System.Type[] CreateNewItemTypes()
		{
			// Only ToolboxGroup can be created from the editor's add button.
			Type[] newItemTypes = new Type[] {typeof(FenvaVo.Controls.Toolbox.ToolboxGroup)};
			return newItemTypes;
		}

		protected override System.Type CreateCollectionItemType()
		{
			return typeof(FenvaVo.Controls.Toolbox.ToolboxGroup);
		}

		/// <summary>
		/// A new group is bound to the toolbox being edited before it is returned, so layout can
		/// include it right away; outside a toolbox context the group stays unbound.
		/// </summary>
		protected override object CreateInstance(System.Type itemType)
		{
			object instance = base.CreateInstance(itemType);
			ToolboxGroup group = instance as ToolboxGroup;
			ToolboxControl toolbox = this.Context.Instance as ToolboxControl;
			if (toolbox != null && group != null)
			{
				group.Toolbox = toolbox;
				group.Text = "ToolboxGroup";

				toolbox.AdjustLayout();
				toolbox.Invalidate();
			}
			
			return instance;
		}

		/// <summary>
		/// Returns the type of the collection that is being edited
		/// </summary>
		protected System.Type CollectionType
		{
			get
			{
				return typeof(FenvaVo.Controls.Toolbox.ToolboxGroup);
			}
		}

		/// <summary>
		/// Returns an array containing the types of the objects that can be created to add to the collection.
		/// </summary>
		protected System.Type[] NewItemTypes
		{
			get
			{
				return new Type[] {typeof(FenvaVo.Controls.Toolbox.ToolboxGroup)};
			}
		}
	}
}
