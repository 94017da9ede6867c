using System;
using System.Collections;
using System.Windows.Forms;

namespace FenvaVo.ControlBars
{
	public partial class MDIClientArea
	{
		/// <summary>
		/// Creates an empty area; ReplaceStandardMDIClient puts it in place of a form's MdiClient
		/// and AddMDIContainer adds the tab groups.
		/// </summary>
		public MDIClientArea()
		{
			m_containers = new MDIContainerCollection();
			m_activationHistory = new ArrayList();
			m_borderStyle = FenvaVo.Shared.MdiClientBorderStyle.None;
			m_TabAlignment = DockStyle.Top;
			m_activationIndex = 0;
		}
	}
}
