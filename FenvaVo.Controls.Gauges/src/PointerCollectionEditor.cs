/*
 * A designer collection editor for pointers: it creates Pointer items and lets only one item be
 * selected at a time.
 */
using System;
using System.ComponentModel.Design;

namespace FenvaVo.Controls.Gauges
{
	public class PointerCollectionEditor : CollectionEditor
	{
		public PointerCollectionEditor(Type type)
			: base(type)
		{
		}
		#region Operations
		protected override bool CanSelectMultipleInstances()
		{
			return false;
		}
		protected override Type CreateCollectionItemType()
		{
			return typeof(Pointer);
		}
		#endregion Operations
	}
}
