/*
 * Keeps an OutlookBarItem's ComponentName equal to the name of its designer site and hides its
 * state and layout properties from the property grid. Initialize copies the site name once, and
 * the rename handler copies it again whenever the designer renames this item.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FenvaVo.Shared;
using System.Collections;

namespace FenvaVo.Controls.OutlookBar
{
	#region OutlookBarItemDesigner Class
	public class OutlookBarItemDesigner : ComponentDesigner
	{
		public OutlookBarItemDesigner()
		{
		}
		
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
             base.InitializeNewComponent (defaultValues);
		}

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// Unsubscribed in Dispose with a new delegate, which removes this one because both
			// share the same target and method.
			changeService.ComponentRename += new ComponentRenameEventHandler( OnComponentRenamed );
			OutlookBarItem oBItem = Component as OutlookBarItem;
			// Site is set by base.Initialize, so the name can be read here.
			oBItem.ComponentName = oBItem.Site.Name;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IComponentChangeService changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService != null)
					changeService.ComponentRename -= new ComponentRenameEventHandler( OnComponentRenamed );
			}
			base.Dispose(disposing);
		}
		#region Private
		/// <summary>
		/// ComponentRename fires for every component on the surface, so only a rename of this
		/// designer's own item is copied.
		/// </summary>
		protected void OnComponentRenamed( Object sender, ComponentRenameEventArgs e )
		{
			OutlookBarItem oBItem = Component as OutlookBarItem;
			if ( e.Component.Equals( oBItem ) )
				oBItem.ComponentName = oBItem.Site.Name;
		}
		
		/// <summary>
		/// Hides the same names that OutlookBarItemSerializer strips on load, except Checked, which
		/// is stripped but still shown.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties (properties);
			ClearProperty(properties, "Enable");
			ClearProperty(properties, "IsHorizontal");
			ClearProperty(properties, "IsSeparator");
			ClearProperty(properties, "Pressed");
			ClearProperty(properties, "ShowImage");
			ClearProperty(properties, "ShowText");
			ClearProperty(properties, "Wrap");
			ClearProperty(properties, "Visible");
			ClearProperty(properties, "VisualState");
			ClearProperty(properties, "Margin");
		}
		/// <summary>
		/// Names not present in the dictionary are ignored.
		/// </summary>
		protected void ClearProperty(IDictionary properties, string propName)
		{
			if( properties.Contains(propName) )
				properties.Remove(propName);
		}

		#endregion
	}
	#endregion
}
