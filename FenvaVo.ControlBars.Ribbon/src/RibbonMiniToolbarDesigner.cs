/*
 * Design-time support for RibbonMiniToolbar. When it is initialized, it links the toolbar to the
 * first RibbonControl it finds in the designer's container. It also offers one verb that opens
 * MiniToolbarEditor for the toolbar, but only once a Ribbon has been assigned.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;


namespace FenvaVo.ControlBars.Ribbon
{
	public class RibbonMiniToolbarDesigner  : ComponentDesigner
	{
		protected DesignerVerbCollection m_Verbs = null;

		public override DesignerVerbCollection Verbs
		{
			get 
			{
				// A new collection is built on every read of Verbs, so m_Verbs only ever holds the
				// last list returned.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Edit MiniToolbar", new EventHandler(this.EditFloatyVerb)));
				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		// Initialize component
		public override void Initialize(IComponent iComponent) 
		{
			base.Initialize (iComponent);
			RibbonMiniToolbar floaty = Component as RibbonMiniToolbar;
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			RibbonControl parentControl = null;
			// The search uses container order and stops at the first match. If the container has
			// no RibbonControl, parentControl stays null and Ribbon is set to null.
			for(int i=0; i< idh.Container.Components.Count; i++)
			{
				parentControl = idh.Container.Components[i] as RibbonControl;
				if(parentControl != null)
					break;
			}
			floaty.Ribbon = parentControl;
			GC.KeepAlive(this);
		}

		public void EditFloatyVerb(object sender, EventArgs e)
		{
			RibbonMiniToolbar floaty = Component as RibbonMiniToolbar;
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;

			// When Ribbon is null, the user gets a message and the editor is not opened.
			if(floaty.Ribbon == null)
			{
				MessageBox.Show("Please assign RibbonControl to 'Ribbon' property first.");
				GC.KeepAlive(this);
				return;
			}
			MiniToolbarEditor floatyEditor = new MiniToolbarEditor(idh, floaty);
			floatyEditor.ShowDialog();
			GC.KeepAlive(this);
		}


	}


}
