using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Summary description for MDIClientArea.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public partial class MDIClientArea : System.Windows.Forms.Panel, System.Windows.Forms.IMessageFilter
	{
		#region FIELDS
		/// <summary>
		/// Contains original .NET MdiClient control and aligns this MDIClientArea next to MdiClient control.
		/// </summary>
		private System.Windows.Forms.MdiClient m_standardMDIClient;

		/// <summary>
		/// Contains MDI container collection.
		/// </summary>
		private readonly FenvaVo.ControlBars.MDIContainerCollection m_containers;
		
		/// <summary>
		/// Contains border flags of this area.
		/// </summary>
		private FenvaVo.Shared.MdiClientBorderStyle m_borderStyle;

		/// <summary>
		/// Contains allignment of tab strips.
		/// </summary>
		private DockStyle m_TabAlignment;
		
		/// <summary>
		/// Contains MDI activation history
		/// </summary>
		private readonly System.Collections.ArrayList m_activationHistory;

		/// <summary>
		/// Contains a current activation child index in history.
		/// </summary>
		private int m_activationIndex;

		/// <summary>
		/// True to stop processing History in KeyUp event.
		/// </summary>
		private bool m_disableActivationHistory = false;
		#endregion FIELDS

		#region EVENTS
		/// <summary>
		/// The MDIChildActivate event, called from the MDI container when a child form is activated.
		/// </summary>
		public event System.EventHandler MdiChildActivate;
		#endregion EVENTS

		#region PROPERTIES
		/// <summary>
		///  Gets an MDI container collection. 
		/// </summary>
		public MDIContainerCollection MDIContainers
		{
			get { return m_containers; }
		}

		/// <summary>
		/// Gets or sets an active MDI container.
		/// </summary>
		/// <value>An active MDI container.</value>
		public MDIContainer ActiveContainer
		{
			get 
			{
				for (int i = 0; i < m_containers.Count; ++i)
				{
					if (m_containers[i].Active)
					{
						return m_containers[i];
					}
				}
				
				return null;
			}
			set
			{
				// Assigning null is ignored and leaves the current container active.
				if (value != null)
				{
					MDIContainer current = ActiveContainer;	
					// Clears the old container before activating the new one so at most one
					// container reports Active, which the getter relies on since it returns the
					// first match.
					if (current != null && current != value)
					{
						current.Active = false;
					}
					value.Active = true;
				}
			}
		}

		/// <summary>
		/// A MdiClient Border Style.
		/// </summary>
		public FenvaVo.Shared.MdiClientBorderStyle BorderStyle
		{
			get 
			{ 
				return this.m_borderStyle; 
			}
			set 
			{ 
				if (value != m_borderStyle)
				{ 
					m_borderStyle = value;					
				}
				
				// Layout and repaint run even when the value is unchanged, so setting the same
				// style forces a refresh.
				this.AdjustLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets an allignment of the tab strips.
		/// </summary>
		/// <value>An allignment of the all tab strips.</value>
		public DockStyle TabAlignment
		{
			get { return m_TabAlignment; }
			set
			{
				if (value != m_TabAlignment)
				{
					// Existing tab strips are updated here; containers added later keep their own
					// alignment.
					for (int i = 0; i < m_containers.Count; ++i)
					{
						m_containers[i].TabStripControl.DockAlignment = value;
					}
					
					m_TabAlignment = value;
				}
			}
		}

		/// <summary>
		/// Gets an active DockingPane.
		/// </summary>
		public DockingPane ActiveDockingPane
		{
			get 
			{
				MDIContainer container = this.ActiveContainer;
				if (container != null)
				{
					return container.ActiveDockingPane;
				}
				
				return null;
			}
		}

		/// <summary>
		/// Gets an active MDI form.
		/// </summary>
		public FenvaVo.Forms.MdiChildForm ActiveMdiForm
		{
			get 
			{
				MDIContainer container = this.ActiveContainer;
				if (container != null)
				{
					return container.ActiveMdiForm;
				}
				
				return null;
			}
		}

		/// <summary>
		/// Gets an active tab item.
		/// </summary>
		public FenvaVo.Controls.TabStrip.TabItem ActiveTabItem
		{
			get 
			{
				MDIContainer container = this.ActiveContainer;
				if (container != null)
				{
					return container.TabStripControl.SelectedTabItem;
				}
				
				return null;
			}
		}
		#endregion PROPERTIES

		#region METHODS
		/// <summary>
		/// Finds a tab item in all containers by its name.
		/// </summary>
		/// <param name="value">The name of tab item.</param>
		/// <returns>The found tab item, or null.</returns>
		public FenvaVo.Controls.TabStrip.TabItem FindTabItemByName(string value)
		{
			for (int i = 0; i < m_containers.Count; ++i)
			{
				FenvaVo.Controls.TabStrip.TabItem item = m_containers[i].FindTabItemByName(value);
				if (item != null)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds a tab item in all containers by its control.
		/// </summary>
		/// <param name="value">The control of tab item.</param>
		/// <returns>The found tab item, or null.</returns>
		public FenvaVo.Controls.TabStrip.TabItem FindTabItemByControl(System.Windows.Forms.Control value)
		{
			for (int i = 0; i < m_containers.Count; ++i)
			{
				FenvaVo.Controls.TabStrip.TabItem item = m_containers[i].TabStripControl.TabCollection[value];
				if (item != null)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Creates a new MDIContainer and add it to the collection.
		/// </summary>
		/// <returns>If succeeded created a new empty MDIContainer.</returns>
		public virtual MDIContainer AddMDIContainer()
		{
			MDIContainer newContainer = new MDIContainer(this.Parent as Form);
			newContainer.Parent = this;
			this.ActiveContainer = newContainer;
			// The container starts hidden but active, so AdjustLayout below sizes this new
			// container rather than the previous one.
			newContainer.Visible = false;
			this.MDIContainers.Add(newContainer);
			this.AdjustLayout();
			newContainer.TabStripControl.SelectedTabItemChanged += new System.EventHandler(this.OnSelectedTabItemChanged);
			
			return newContainer;
		}

		/// <summary>
		/// Updates a MDI child activation history.
		/// </summary>
		public void UpdateActivationHistory()
		{
			// Skipped while Ctrl+Tab cycling is in progress so the order being walked stays
			// stable.
			if (!m_disableActivationHistory)
			{				
				//Update activation history
				Control form = this.ActiveMdiForm;
				if (form != null)
				{
					// Removing before inserting keeps each form once in the history, most recently
					// activated at index 0.
					if (m_activationHistory.Contains(form))
					{
						m_activationHistory.Remove(form);
					}
					// Insert(0) means index 0 is always the current form, which is why cycling
					// starts by moving to index 1.
					m_activationHistory.Insert(0, form);
				}
			}
		}

		/// <summary>
		/// Replaces original .NET MdiClient control to MDIClientArea.
		/// </summary>
		/// <param name="value">The standard .NET MdiClient to replace.</param>
		/// <param name="replace">true for replacing; false to restore original value.</param>
		public void ReplaceStandardMDIClient(System.Windows.Forms.MdiClient value, bool replace)
		{
			// Replacing twice, or restoring when nothing was replaced, does nothing; only one
			// standard MdiClient is held at a time.
			if (replace && m_standardMDIClient == null)
			{		
				// The standard client stays in its parent but hidden; children added to it are
				// still reported through ControlAdded and turned into tabs.
				value.Visible = false;

				this.Parent = value.Parent;
				this.Dock = DockStyle.Fill;
				this.Visible = true;

				this.Bounds = value.Bounds;
				
				m_standardMDIClient = value;
				// Hooked so every form the framework adds as an MDI child becomes a tab in the
				// active container.
				m_standardMDIClient.ControlAdded += new ControlEventHandler(this.OnMdiClientControlAdded);
			}
			else if (m_standardMDIClient != null && !replace)
			{				
				this.Visible = false;

				m_standardMDIClient.Parent = this.Parent;
				m_standardMDIClient.Visible = true;

				// A new delegate for the same target and method removes the earlier subscription,
				// since delegate equality compares target and method.
				m_standardMDIClient.ControlAdded -= new ControlEventHandler(this.OnMdiClientControlAdded);
				m_standardMDIClient = null;
			}
		}
		
		/// <summary>
		/// Recalculates the bounds of the active container.
		/// </summary>
		public virtual void AdjustLayout()
		{
			Rectangle resultRect = this.ClientRectangle;
			resultRect = FenvaVo.Visualization.VisualManager.GetInstance().OnCalcMdiAreaRect(resultRect, m_borderStyle); 

			MDIContainer container = this.ActiveContainer;
			// With no active container there is nothing to size; only the active one is laid out.
			if (container != null)
			{
				container.Bounds = resultRect;
			}
		}

		/// <summary>
		/// Registers this MDI area as filter of standard messages.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Registration lets PreFilterMessage see keyboard messages application-wide; Dispose
			// unregisters it.
			FenvaVo.Shared.MessageFilter.GetInstance().RegisterObject(this);
			
			this.SetStyle(ControlStyles.AllPaintingInWmPaint , true);
			this.SetStyle(ControlStyles.UserPaint , true);
			this.SetStyle(ControlStyles.DoubleBuffer , true);
		}

		/// <summary>
		/// Calls VisualManager.OnDrawMdiClientAreaBorder to draw the border of this control and fills its background.
		/// </summary>
		/// <param name="e">Describes paint event.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rectBounds = this.ClientRectangle;

			FenvaVo.Visualization.DrawObjectBorderDef def = new FenvaVo.Visualization.DrawObjectBorderDef(e.Graphics, rectBounds, this);
			rectBounds = FenvaVo.Visualization.VisualManager.GetInstance().OnDrawMdiClientAreaBorder(def, m_borderStyle);

			Brush brushClientArea = new SolidBrush(SystemColors.AppWorkspace);	
			// One extra pixel of width covers the column left after the border rectangle is
			// returned.
			rectBounds.Width += 1;
			e.Graphics.FillRectangle(brushClientArea, rectBounds);		
			brushClientArea.Dispose();
		}

		/// <summary>
		/// This method updates a current active MDI container.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);

			this.AdjustLayout();
			this.Invalidate();
		}

		/// <summary>
		/// Used to navigate between MDI children.
		/// </summary>
		/// <param name="e">A description of an event with keyboard data.</param>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			e.Handled = false;
			// Navigation needs at least two entries in the history; with zero or one the key
			// passes through unhandled.
			if (e.Control && e.KeyCode == Keys.Tab && m_activationHistory.Count > 1)
			{
				if (e.Shift)
				{
					m_activationIndex --;
				}
				else
				{
					m_activationIndex ++;
				}

				// Wraps the index in both directions, so Ctrl+Shift+Tab from 0 goes to the last
				// entry and Ctrl+Tab past the end returns to 0.
				if (m_activationIndex < 0)
				{
					m_activationIndex = m_activationHistory.Count - 1;
				}
				if (m_activationIndex >= m_activationHistory.Count)
				{
					m_activationIndex = 0;
				}

				// A disposed child left in the history ends navigation for this key press without
				// selecting anything; the index has still moved.
				if ((m_activationHistory[m_activationIndex] as System.Windows.Forms.Control).IsDisposed)
				{
					return;
				}

				//Reorder child forms
				FenvaVo.Controls.TabStrip.TabItem item = this.FindTabItemByControl(m_activationHistory[m_activationIndex] as System.Windows.Forms.Control);
				if (item != null)
				{
					// Selecting the tab raises SelectedTabItemChanged, which would move this form
					// to the front of the history and reshuffle the list mid-cycle. The flag
					// freezes the order until Ctrl is released.
					m_disableActivationHistory = true;
					item.Selected = true;
					
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Used to navigate in Document MDI and Tool MDI by keyboards and stop processing the activation history.
		/// </summary>
		/// <param name="e">A description of an event.</param>
		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			// Releasing Ctrl ends the cycle: the form reached becomes the head of the history and
			// the index resets so the next Ctrl+Tab starts from the most recent form.
			if (e.KeyCode == Keys.Control || e.KeyCode == Keys.ControlKey)
			{
				if (m_disableActivationHistory)
				{
					m_disableActivationHistory = false;
					this.UpdateActivationHistory();
										
					m_activationIndex = 0;
				}
			}
		}

		/// <summary>
		/// Raises MdiChildActivate.
		/// </summary>
		/// <param name="e">An empty data.</param>
		protected virtual void OnMdiChildActivate(EventArgs e)
		{
			if (this.MdiChildActivate != null)
			{
				this.MdiChildActivate(this, e);
			}
		}

		/// <summary>
		/// Creates a new TabItem and adds the standard MdiClient controls to collection.
		/// </summary>
		/// <param name="sender">This container.</param>
		/// <param name="e">An object, containing the child control for adding.</param>
		private void OnMdiClientControlAdded(object sender, ControlEventArgs e)
		{
			MDIContainer container = this.ActiveContainer;
			// With no active container, the child gets no tab and is not tracked for disposal.
			if (container != null)
			{
				container.TabbedDocuments.Add(new FenvaVo.Controls.TabStrip.TabItem(e.Control));
				// Removes the form from the history when it is disposed, so cycling does not land
				// on a dead form.
				e.Control.Disposed += new System.EventHandler(this.OnMdiChildFormDisposed);
			}
		}

		/// <summary>
		/// Updates an active MDI docking pane and an active MDI child.
		/// </summary>
		/// <param name="sender">Tab strip control of the current container.</param>
		/// <param name="e">Empty.</param>
		private void OnSelectedTabItemChanged(object sender, EventArgs e)
		{
			// Any open popup menu is closed first so it does not stay over a tab that has just
			// changed.
			if (Toolbar.m_currentOpenedPopupMenu != null)
			{
				Toolbar.m_currentOpenedPopupMenu.CloseChain(null, false);
			}
			
			this.UpdateActivationHistory();    
			this.OnMdiChildActivate(new EventArgs());
		}

		/// <summary>
		/// Removes an MDI child from activation history collection.
		/// </summary>
		/// <param name="sender">Must be a Control.</param>
		/// <param name="e">EventArgs.</param>
		private void OnMdiChildFormDisposed(object sender, System.EventArgs e)
		{
			if (m_activationHistory.Contains(sender))
			{
				m_activationHistory.Remove(sender);
			}
		}
		
		/// <summary>
		/// Handles intercepted keyboard messages.
		/// </summary>
		/// <param name="m">A Windows message.</param>
		/// <returns>True to disable msg processing.</returns>
		public virtual bool PreFilterMessage(ref Message m)
		{
			// Only key messages are passed on; returning false lets every other message continue
			// normally.
			if (m.Msg != (int)FenvaVo.Shared.WindowsMessages.WM_KEYDOWN &&
				m.Msg != (int)FenvaVo.Shared.WindowsMessages.WM_KEYUP &&
				m.Msg != (int)FenvaVo.Shared.WindowsMessages.WM_SYSKEYDOWN &&
				m.Msg != (int)FenvaVo.Shared.WindowsMessages.WM_SYSKEYUP)
			{
				return false;
			}

			// Routes the intercepted key message to this control's key handlers so Ctrl+Tab is
			// seen even when focus is inside a child form.
			return ProcessKeyEventArgs(ref m);
		}
		#endregion METHODS

		#region IDisposable Members
		protected override void Dispose(bool A_0)
		{
			if (A_0)
			{
				try
				{
					// Nested finally blocks ensure base disposal and container disposal still run
					// if unregistering throws.
					FenvaVo.Shared.MessageFilter.GetInstance().UnRegisterObject(this);
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						((IDisposable)m_containers).Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion
	}
}
