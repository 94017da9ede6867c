/*
 * Collection editor for the panel's Items that creates only BackstageTextItem entries, each
 * starting with placeholder text.
 */
using System;
using System.ComponentModel.Design;

namespace FenvaVo.Controls.BackstageView
{
	public class TextItemsCollectionEditor : CollectionEditor
	{
		public TextItemsCollectionEditor(Type type):base(type)
		{ }

		protected override Type[] CreateNewItemTypes()
		{
			return new Type[] { typeof(BackstageTextItem) };
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(BackstageTextItem);
		}
		protected Type CollectionType => typeof(BackstageTextItem);

		protected Type[] NewItemTypes => new Type[] { typeof(BackstageTextItem) };

		/// <summary>
		/// The base call builds the item, and the placeholder text keeps it from starting empty.
		/// </summary>
		protected override object CreateInstance(Type itemType)
		{
			BackstageTextItem item = (BackstageTextItem)base.CreateInstance(itemType);
			item.Text = "New TextItem";
			return item;
		}

	}
}
