using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenvaVo.Controls.TabStrip
{
	/// <summary>
	/// Summary description for TabStripContainerControl. The class implements 
	/// a ContainerControl with TabStrip and TabbedPanel supports for the 
	/// TabStripCntrl component.
	/// </summary>
	[ToolboxItem(false)]
	public class TabStripContainerControl : System.Windows.Forms.ContainerControl
	{
		private TabStrip		m_relatedTabStrip;
		private bool			m_dockRelatedTabStrip;
		/// <summary>
		/// Constructor
		/// </summary>
		public TabStripContainerControl()
		{
			// If the body throws before the flag is set, the finally disposes the half-built
			// control.
			bool set = false;
			try
			{
				this.m_relatedTabStrip = null;
				set = true;
			}
			finally
			{
				if (!set)
				{
					base.Dispose(true);
				}
			}
		}

		private void Cleanup()
		{
			// Setting null releases the strip's reparented controls before the container goes
			// away.
			this.RelatedTabStrip = null;
		}
		/// <summary>
		/// Gets or sets the TabStrip control.
		/// </summary>

		public TabStrip RelatedTabStrip
		{
			get {
				return this.m_relatedTabStrip;
				}
			set {
				TabStrip tmpTabStrip = this.m_relatedTabStrip;
				if (tmpTabStrip != value)
				{
					// We need to remove original TabStrip relationship
					if (tmpTabStrip != null && value == null )
					{
						tmpTabStrip.ReparentControls(null);
						this.m_relatedTabStrip = null;
					}
					else
					{
						this.m_relatedTabStrip = value;
						value.ReparentControls(this);
					}
					// If we need to dock the TabStrip to this ContainerControl, do so
					if (this.m_relatedTabStrip != null && this.DockRelatedTabStrip == true)
					{
						this.m_relatedTabStrip.Parent = this;
						this.m_relatedTabStrip.Dock = this.m_relatedTabStrip.DockAlignment;
					}
				}

				GC.KeepAlive(this);
				}
		}
		
		
		/// <summary>
		/// Gets or sets a value which specifies whether Whether the TabStrip 
		/// is automatically docked to the Containercontrol.
		/// </summary>
		public bool DockRelatedTabStrip
		{
			[return : System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
			get {
				return this.m_dockRelatedTabStrip;
				}
			[param: System.Runtime.InteropServices.MarshalAsAttribute (System.Runtime.InteropServices.UnmanagedType.U1)]
			set {
				if (this.m_dockRelatedTabStrip != value)
				{
					this.m_dockRelatedTabStrip = value;
					TabStrip tmpTabStrip = this.m_relatedTabStrip;
					if (tmpTabStrip != null)
					{
						// Assign ownership to the TabStrip
						if ( value == true )
						{
							tmpTabStrip.Parent = this;
							// The strip docks to its own DockAlignment, not a fixed edge.
							this.m_relatedTabStrip.Dock = this.m_relatedTabStrip.DockAlignment;
						}
						// We needn't to assign ourownership to the TabStrip now.
						else
						{
							// Undocking clears Dock before moving the strip to this container's
							// parent, so it keeps its own bounds there.
							tmpTabStrip.Dock = DockStyle.None;
							this.m_relatedTabStrip.Parent = this.Parent;
						}
						GC.KeepAlive(this);
					}
				}
			}
		}
		/// <summary>
		/// Member used to free resources when the control is disposed.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void  Dispose ([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
		{
			if (bDisposing)
			{
                // Clean Up Resourses Code
                try { Cleanup(); }
                finally
                {
                    // Call the base class function
                    base.Dispose(bDisposing);
                }
			}
            // No stuff to dispose
            else { base.Dispose(bDisposing); }
		}

	}
}
