using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.TabStrip
{
	/// <summary>
	/// Summary description for TabItemDesigner.This class implements the design  
	/// time functionality for TabItem.
	/// </summary>
	public class TabItemDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TabItemDesigner()
		{
		}
		
		/// <summary>
		/// IComponent interface method implementation
		/// </summary>
		public override void InitializeNewComponent (IDictionary defaultValues)
		{
			base.InitializeNewComponent (defaultValues) ;
		}
		/// <summary>
		/// IComponent interface method implementation
		/// </summary>
		public override void Initialize (IComponent iComponent)
		{
			base.Initialize(iComponent);

			IComponentChangeService objComponentChangeService = this.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// Register Component renamed event handler
			objComponentChangeService.ComponentRename += new System.ComponentModel.Design.ComponentRenameEventHandler(this.OnComponentRenamed);
			// See if it is a TabItem
			TabItem objTabItem = this.Component as TabItem;
			// ComponentName mirrors the site name from the start and is kept in step on every
			// rename below.
			objTabItem.ComponentName = objTabItem.Site.Name;
		}
		protected void OnComponentRenamed (Object sender, System.ComponentModel.Design.ComponentRenameEventArgs e)
		{
			// See if it is a TabItem
			TabItem objTabItem = this.Component as TabItem;
			// The change service is shared by all components, so renames of other components are
			// ignored.
			if ( e.Component.Equals(objTabItem) )
			{
				objTabItem.ComponentName = objTabItem.Site.Name;
			}
		}
	}
}
