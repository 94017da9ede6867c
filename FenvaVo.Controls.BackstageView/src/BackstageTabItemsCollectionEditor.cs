/*
 * Design-time collection editor for a backstage view's items, offering command and page entries.
 * Creating an entry also builds and wires its backing components and selects new pages, so the
 * backstage shows the result right away.
 */
using System;
using System.ComponentModel.Design;

using FenvaVo.Controls.Shared;

using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTabItemsCollectionEditor : System.ComponentModel.Design.CollectionEditor
	{
		public BackstageTabItemsCollectionEditor(Type type)
			: base(type)
		{
		}

		/// <summary>
		/// These two types fill the editor's Add drop-down.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			Type[] types = new Type[] { typeof(BackstageTabItem), typeof(BackstageTabItemPage) };
			return types;
		}

		protected override Type CreateCollectionItemType()
		{
			Type type = typeof(BackstageTabItem);
			GC.KeepAlive(this);
			return type;
		}

		protected Type CollectionType
		{
			get
			{
				Type type = typeof(BackstageTabItem);
				GC.KeepAlive(this);
				return type;
			}
		}

		protected Type[] NewItemTypes
		{
			get
			{
				Type[] types = new Type[] { typeof(BackstageTabItem), typeof(BackstageTabItemPage) };
				return types;
			}
		}

		protected override object CreateInstance(Type itemType)
		{
			Type typeBackstage = typeof(BackstageTabItem);
			// Context.Instance must be the BackstageViewControl being edited; both branches call
			// into it.
			BackstageViewControl backstage = Context.Instance as BackstageViewControl;
			// The item is always built as BackstageTabItem; itemType only chooses which branch
			// sets it up.
			BackstageTabItem item = base.CreateInstance(typeBackstage) as BackstageTabItem;
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

			if (itemType.Equals(typeBackstage))
			{
				item.Text = "Command" + item.ID.ToString();
				backstage.AddCommand(item);
				item.ParentBackstageControl = backstage;
				backstage.AdjustLayout();
				backstage.Invalidate();
			}
			else
			{
				// The panel comes from the designer host, so it is sited on the design surface
				// like other components.
				BackstageTabPanel page =
					host.CreateComponent(typeof(BackstageTabPanel)) as
							BackstageTabPanel;

				item.Text = "Page" + item.ID.ToString();

				item.ParentBackstageControl = backstage;
				// SubPanel is set before AddPage so the item already reports IsCommand false, and
				// the panel designer then adds a left-top pane.
				item.SubPanel = page;

			
				((host.GetDesigner(page)) as BackstageTabPanelDesigner).AddLeftTopPanelVerb(this, new EventArgs());
				backstage.AddPage(item);
				item.IsSelected = true;
				backstage.SelectedTab = item;
				backstage.AdjustLayout();
				backstage.Invalidate();

			}

			return item;
		}

	}
}
