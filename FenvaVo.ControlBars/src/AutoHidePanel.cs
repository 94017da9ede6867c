using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using FenvaVo.Shared;
using FenvaVo.Visualization;
using FenvaVo.Controls.TabStrip;
using FenvaVo.ControlBars;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// Auto hide panel object
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	public class AutoHidePanel : Panel, ISupportCustomLayout, ISerializable
	{
		/// <summary>
		/// Offset of the first button
		/// </summary>
		static public int
			FirstButtonOffset = 2;
		/// <summary>
		/// Default space between buttons
		/// </summary>
		static public int
			ButtonGap = 13;
		/// <summary>
		/// Margin between the buttons and the panel edge
		/// </summary>
		static public int
			VertMargin = 2;

		private DockManager
			m_dockManager;
		private ArrayList
			m_autoHideButtons;
		private DockEdge
			m_dockEdge;

		#region Construction/Destruction

		/// <summary>
		/// Creates a new auto hide panel
		/// </summary>
		/// <param name="dockManager">a refenrence to the DockManager object</param>
		public AutoHidePanel(DockManager dockManager)
			: base()
		{
			try
			{
				ObjectName.AutoHidePanelName = typeof(AutoHidePanel).Name;

				if (dockManager == null)
				{
					throw new ArgumentNullException("'dockManager' can't be nullptr");
				}

				m_dockManager = dockManager;
				m_autoHideButtons = new ArrayList();
			}
			catch
			{
				// The partly built control is disposed before the exception is rethrown, so a
				// failed construction leaves no live window handle behind.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		///  Constructor used when de-serializing 
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming Context</param>
		protected AutoHidePanel(SerializationInfo info, StreamingContext context)
		{
			try
			{
				// The manager stays null here and is attached later by FixUpDockingInfo, whose
				// DockManager setter accepts a value only while the field is still null.
				m_dockManager = null;

				/////////////////////////////////////////////
				// Just read all values and store it locally
				// we'll create child DockingControlBars 
				// from DockManager during fix-up call.
				EnumConverter theConverter = new EnumConverter(typeof(DockEdge));
				string tempValue = info.GetString("PanelAlignment");
				// The edge is stored as culture-fixed text and parsed back with the same converter
				// and culture that GetObjectData uses, so a saved layout reads the same under any
				// UI culture.
				DockEdge = (DockEdge)theConverter.ConvertFromString(null, GlobalSettings.SerializationCulture, tempValue);

				m_autoHideButtons = new ArrayList();
				// Entries are keyed "AutoHideButton0" up to "AutoHideButton" plus (ButtonCount -
				// 1), in list order. With ButtonCount 3 the keys are AutoHideButton0,
				// AutoHideButton1 and AutoHideButton2.
				int nCount = info.GetInt32("ButtonCount");
				for (int i = 0; i < nCount; ++i)
				{
					string entryBarButton = "AutoHideButton" + i.ToString();
					AutoHideButton theButton = info.GetValue(entryBarButton,
						typeof(AutoHideButton)) as AutoHideButton;
					m_autoHideButtons.Add(theButton);
				}

				// A panel restored with no buttons starts hidden, matching the state
				// RemoveDockingPane leaves when the last button goes.
				Visible = (nCount > 0 ? true : false);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Destruction
		/// </summary>
		private void ReleaseResources()
		{
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Get/set an edge of the docking area where the auto hide panel can be attached
		/// </summary>
		public DockEdge DockEdge
		{
			get
			{
				return m_dockEdge;
			}
			set
			{
				m_dockEdge = value;
			}
		}

		/// <summary>
		/// Information about layout alignments
		/// </summary>
		public bool IsHorizontal
		{
			get
			{
				return (DockEdge == DockEdge.Top
						|| DockEdge == DockEdge.Bottom ? true : false);
			}
		}

		/// <summary>
		/// DockManager object
		/// </summary>
		public DockManager DockManager
		{
			get
			{
				return m_dockManager;
			}

			set
			{
				// The manager can be set only once. Later assignments are ignored while a manager
				// is already attached.
				if (m_dockManager == null)
				{
					m_dockManager = value;
				}
			}
		}

		/// <summary>
		/// List of AutoHideButton objects
		/// </summary>
		public ArrayList AutoHideButtons
		{
			get
			{
				return m_autoHideButtons;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Add a new docking pane
		/// </summary>
		/// <param name="pane">a new instance (DockingPane) to add</param>
		/// <param name="withAnimation">specify is animation is desired to show panes in 
		/// auto hide mode - set to true, or if not - false</param>
		public void AddDockingPane(DockingPane pane, bool withAnimation)
		{
			if (pane == null)
			{
				throw new ArgumentNullException("'pane' can't be nullptr");
			}

			// The panel must be visible before the docking layout is recomputed, so that the
			// manager sees its edge taking space before buttons are placed on it.
			if (!Visible)
			{
				Visible = true;

				m_dockManager.AdjustDockingLayout();
			}

			/////////////////////////////////////////
			// In case of tabbed toolbar with tabs,
			// we have to create a collection of 
			// auto-hide buttons, one button for
			// every visible tabbed button
			TabbedGroup
				tabbedGroup = pane.EmbeddedControl as TabbedGroup;
			// A plain pane gets exactly one button at index 0, which is then first, last and
			// selected in its own group.
			int
				numberOfVisibleItems = 1;
			int
				selectedItemIndex = 0;
			int
				firstVisibleTabIndex = 0;
			int
				lastVisibleTabIndex = 0;

			if (tabbedGroup != null)
			{
				numberOfVisibleItems = tabbedGroup.TabCollection.GetNumberOfVisibleItems();
				selectedItemIndex = tabbedGroup.SelectedIndex;
				firstVisibleTabIndex = tabbedGroup.FirstVisibleTabIndex;
				lastVisibleTabIndex = tabbedGroup.LastVisibleTabIndex;
			}

			AutoHideButton
				buttonToMakeActive = null;
				
			////////////////////////////////////////
			// Prepare the collection of controls 
			// that will be re-parented under 
			// every AutoHideButton object
			ArrayList
				tabbedControls = new ArrayList();

			////////////////////////////////////////
			// If the embedded control is a toolbar
			// with tabs, clean the related TabbedGroup object.
			// We'll use the controls collection from 
			// the tabbedControls to set a correct 
			// embedded control - iteration through available
			// tabs.
			if (tabbedGroup != null)
			{
				int
					i = 0;
				
				// Add all visible tabbed controls to the tabbedControls
				// collection.
				for (; i < tabbedGroup.TabCollection.Count; ++i)
				{
					TabItem 
						tabItem = tabbedGroup.TabCollection[i];
					if (tabItem.Visible)
					{
						tabbedControls.Add(tabItem.RelatedControl);
					}
				}
				
				// remove all items from the TabbedGroup
				// and hide all docking panes
				for (i = 0; i < tabbedControls.Count; ++i)
				{
					Control
						control = tabbedControls[i] as Control;

					control.Visible = false;
					tabbedGroup.TabCollection.Remove(control);
				}
				
				// make sure that no item is selected
				tabbedGroup.SelectedIndex = -1;
			}
			
			for (int i = 0; i < numberOfVisibleItems; ++i)
			{
				DockingPane dockingPane = pane;

				// For a tabbed group the i-th button takes the i-th collected tab control. This
				// assumes the visible-item count equals the number of controls collected above.
				if (tabbedControls.Count > 0)
				{
					dockingPane = tabbedControls[i] as DockingPane;
				}

				AutoHideButton
					button = new AutoHideButton(m_dockManager);
				button.Parent = this;
				Controls.Add(button);

				///////////////////////////////////////////
				// add the new button to the local list
				m_autoHideButtons.Add(button);

				// Group flags come from the group's first and last visible tab indexes. With one
				// button, index 0 is both first and last. With three buttons, 0 is first, 1 is
				// neither, and 2 is last.
				if (i == firstVisibleTabIndex)
				{
					button.FirstInGroup = true;
					button.LastInGroup = false;
				}
				if (i > 0 && i < lastVisibleTabIndex)
				{
					button.FirstInGroup = false;
					button.LastInGroup = false;
				}
				if (i == lastVisibleTabIndex)
				{
					button.LastInGroup = true;
					if (i != firstVisibleTabIndex)
					{
						button.FirstInGroup = false;
					}
				}
				/////////////////////////////////////
				// First, let the docking pane knows
				// the button that own this pane (we need it for auto-hide panes),
				// and set its state to the auto-hide mode 
				if (tabbedGroup == null)
				{
					dockingPane.SetAutoHideModeInternal(true, true, withAnimation);
				}
				else
				{
					dockingPane.RelatedAutoHideButton = button;
					dockingPane.SetAutoHideModeInternal(true, false, false);
				}
				
				/////////////////////////////////////
				// Now, call the AutoHideButton's method
				// SetDockingPane that will re-parent the panel
				// and fill the button's fields.
				button.SetDockingPane(dockingPane, (i == selectedItemIndex ? true : false));
				button.Visible = true;
				button.ActiveInGroup = false;
				// Only the selected button stays open. Every other button in the group slides its
				// bar closed straight away.
				if (i == selectedItemIndex)
				{
					buttonToMakeActive = button;
				}
				else
				{
					button.SlideBar(false, true);
				}
			}

			if (tabbedGroup != null)
			{
				pane.Visible = false;
			}

			// Layout runs before the selected button is activated, so its bar slides in from the
			// button's final position.
			AdjustLayout();

			if (buttonToMakeActive != null)
			{
				buttonToMakeActive.ActiveInGroup = true;
				// The bar slides in only when animation was requested. The second argument is the
				// negation of withAnimation.
				buttonToMakeActive.SlideBar(false, !withAnimation);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Remove a single docking pane 
		/// </summary>
		/// <param name="button">a button root of the auto hide group that should be removed</param>
		/// <param name="barsInGroup">a list of all docking panes in the group</param>
		/// <param name="adjustLayout">specify should the AdjustLayout method be called or not</param>
		public void RemoveDockingPane(AutoHideButton button, ArrayList barsInGroup, bool adjustLayout)
		{
			int
				nFirstIndex = m_autoHideButtons.IndexOf(button);
			if (nFirstIndex == -1)
			{
				return;
			}

			// The index walks back to the group's first button so that the whole group is removed,
			// even when a middle button was passed in.
			while (nFirstIndex > 0
					&& (m_autoHideButtons[nFirstIndex] as AutoHideButton).FirstInGroup == false)
			{
				--nFirstIndex;
			}

			ArrayList buttons = new ArrayList();
			for (; nFirstIndex < m_autoHideButtons.Count; ++nFirstIndex)
			{
				AutoHideButton buttonTmp = m_autoHideButtons[nFirstIndex] as AutoHideButton;

				buttons.Add(buttonTmp);
				// The caller's list receives each removed button's pane in group order, so the
				// caller can re-dock them.
				barsInGroup.Add(buttonTmp.RelatedDockingPane);

				if (buttonTmp.LastInGroup)
				{
					break;
				}
			}

			for (int i = 0; i < buttons.Count; ++i)
			{
				AutoHideButton buttonTmp = (AutoHideButton)buttons[i];
				// Each pane is detached from its button before the button leaves the list and is
				// disposed.
				buttonTmp.RemoveDockingPane();
				m_autoHideButtons.Remove(buttonTmp);
				if (buttonTmp != null)
				{
					buttonTmp.Dispose();
				}
			}

			// An empty panel hides itself so that it takes no space on its edge.
			if (m_autoHideButtons.Count == 0)
			{
				Visible = false;
			}

			if (adjustLayout)
			{
				AdjustLayout();
			}
		}

		/// <summary>
		/// Return AutoHideButton related to a given DockingPane 
		/// </summary>
		/// <param name="pane">a looking docking pane</param>
		public AutoHideButton FindButton(DockingPane pane)
		{
			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				AutoHideButton button = m_autoHideButtons[i] as AutoHideButton;
				if (button.RelatedDockingPane == pane)
				{
					return button;
				}
			}

			GC.KeepAlive(this);

			return null;
		}

		/// <summary>
		/// Set the active auto hide button in the group
		/// </summary>
		/// <param name="buttonActive">a button to become active</param>
		public void SetActiveInGroup(AutoHideButton buttonActive)
		{
			if (buttonActive == null)
			{
				throw new ArgumentNullException("'buttonActive' can't be nullptr");
			}

			if (buttonActive.ActiveInGroup)
			{
				GC.KeepAlive(this);
				return;
			}

			int
				nFirstIndex = m_autoHideButtons.IndexOf(buttonActive);

			// Only the buttons of the same group are deactivated. The scan stops at the nearest
			// FirstInGroup going back and the nearest LastInGroup going forward, so other groups
			// keep their active buttons.
			if (buttonActive.FirstInGroup == false)
			{
				int 
					nIndex = nFirstIndex - 1;
				if (nIndex >= 0)
				{
					for (; nIndex >= 0; --nIndex)
					{
						AutoHideButton button =
							(AutoHideButton)m_autoHideButtons[nIndex];
						button.ActiveInGroup = false;
						if (button.FirstInGroup)
						{
							break;
						}
					}
				}
			}
			if (buttonActive.LastInGroup == false)
			{
				int
					nIndex = nFirstIndex + 1;

				if (nIndex < m_autoHideButtons.Count)
				{
					for (; nIndex < m_autoHideButtons.Count; ++nIndex)
					{
						AutoHideButton nButton =
							(AutoHideButton)m_autoHideButtons[nIndex];
						nButton.ActiveInGroup = false;
						if (nButton.LastInGroup)
						{
							break;
						}
					}
				}
			}

			buttonActive.ActiveInGroup = true;
			AdjustLayout();
		}

		/// <summary>
		/// Adjust buttons's positions
		/// </summary>
		virtual public void AdjustLayout()
		{
			int nOffset = FirstButtonOffset;
			// On a vertical edge, offsets are shifted by the outer docking bounds' top minus this
			// panel's top. With bounds top 30, panel top 10 and offset 2, the first button sits at
			// 22.
			if (!IsHorizontal)
			{
				Rectangle rectClient = DockManager.OuterDockingBounds;
				int nTmp = nOffset - this.Top;
				nOffset = rectClient.Top + nTmp;
			}

			if (VisualManager.GetInstance().IsAutoHideBarExtraSpace())
			{
				VertMargin = 0;
			}

			// Relayout in the manager is suppressed while buttons move, so that changing their
			// bounds does not trigger a nested docking layout.
			DockManager.DisableAdjustLayout = true;

			int nHeight = DockManager.DefaultAutoHidePanelHeight;
			int nWidth = DockManager.DefaultAutoHidePanelHeight;

			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				AutoHideButton button = m_autoHideButtons[i] as AutoHideButton;
				button.AdjustLayout();

				if (IsHorizontal)
				{
					button.Left = nOffset;
					// Adjacent buttons overlap by one pixel, so their borders share a line. A
					// 60-pixel button at offset 2 puts the next button at 61.
					nOffset = button.Width + nOffset - 1;
					if (button.Height + VertMargin > nHeight)
					{
						nHeight = button.Height + VertMargin;
					}
					if (VisualManager.GetInstance().IsAutoHideBarExtraSpace())
					{
						button.Height = nWidth;
					}
					if (DockEdge == DockEdge.Bottom)
					{
						button.Top = VertMargin;
					}
				}
				else
				{
					button.Top = nOffset;
					nOffset = button.Height + nOffset - 1;
					// For a vertical edge nHeight holds the strip's thickness, taken from button
					// widths, and it is applied as Width below.
					if (button.Width + VertMargin > nHeight)
					{
						nHeight = button.Width + VertMargin;
					}
					if (VisualManager.GetInstance().IsAutoHideBarExtraSpace())
					{
						button.Width = nWidth;
					}
					if (DockEdge == DockEdge.Right)
					{
						button.Left = VertMargin;
					}
				}

				// ButtonGap is added only after a group's last button, separating groups while the
				// buttons within a group stay touching.
				if (button.LastInGroup)
				{
					nOffset = ButtonGap + nOffset;
				}
			}

			DockManager.DisableAdjustLayout = false;
			if (IsHorizontal)
			{
				Height = nHeight;
			}
			else
			{
				Width = nHeight;
			}
		}

		/// <summary>
		/// Return DockingPane related to a given CaptionDescriptor and/or given type
		/// of the embedded control
		/// </summary>
		/// <param name="findByEmbeddedControlName">name of the embedded control we looking for</param>
		/// <param name="findByName">name of the CaptionDescriptor we looking for</param>
		public DockingPane FindDockingPane(string findByEmbeddedControlName, string findByName)
		{
			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				DockingPane pane =
					(m_autoHideButtons[i] as AutoHideButton).RelatedDockingPane;
				if ((pane != null
						&& findByEmbeddedControlName.Length > 0
						&& pane.EmbeddedControl != null
						&& pane.EmbeddedControl.Name.CompareTo(findByEmbeddedControlName) == 0)
					|| (findByName.Length > 0 
						&& pane.Name.CompareTo(findByName) == 0)
					)
				{
					return pane;
				}
			}

			GC.KeepAlive(this);

			return null;
		}

		/// <summary>
		/// Clean the panel - after this call the panel became invisible
		/// </summary>
		virtual public void CleanState()
		{
			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				AutoHideButton button = m_autoHideButtons[i] as AutoHideButton;
				if (button != null)
				{
					button.Dispose();
				}
			}

			// The list is cleared only after every button has been disposed, so the loop never
			// sees a shrinking list.
			Visible = false;
			m_autoHideButtons.Clear();

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Restores the reference to the DockManager object after de-serialization,
		/// attaches the panel to the DockManager's parent form and fixes up all
		/// auto hide buttons. Buttons that can't be fixed up are removed.
		/// </summary>
		/// <param name="dockManager">a reference to the DockManager object</param>
		public void FixUpDockingInfo(DockManager dockManager)
		{
			if (DockManager != null)
			{
				throw new ArgumentNullException("'dockManager' can't be nullptr");
			}

			DockManager = dockManager;
			Parent = dockManager.ParentForm;
			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				AutoHideButton button = m_autoHideButtons[i] as AutoHideButton;
				// Buttons that fail fix-up are dropped. i is stepped back so the element that
				// shifts into the vacated slot is not skipped.
				if (!button.FixUpDockingInfo(dockManager))
				{
					m_autoHideButtons.Remove(button);
					if (button != null)
					{
						button.Dispose();
					}
					--i;
				}
				else
				{
					// Surviving buttons are reparented to this panel, because deserialized buttons
					// have no parent yet.
					button.Parent = this;
				}
			}
		}
		#endregion

		#region ISupportCustomLayout Members

		/// <summary>
		/// Returns the layout type of the ISupportCustomLayout object
		/// </summary>
		/// <returns> A layout type</returns>
		virtual public LayoutType GetLayoutType()
		{
			return LayoutType.AutoHidePanel;
		}

		/// <summary>
		/// Returns an edge of the docking area where there object
		/// can be attached
		/// </summary>
		/// <returns>an edge</returns>
		virtual public DockEdge GetDockEdge()
		{
			return DockEdge;
		}

		/// <summary>
		/// This method specifies whether the object is explicitly excluded
		/// from the layout.
		/// </summary>
		/// <returns>specifies exclasion</returns>
		virtual public bool ExplicitExclude()
		{
			return false;
		}

		/// <summary>
		/// This method allows inherited objects to adjust the whole layout.
		/// </summary>
		/// <returns>adjusted bounding rectangle of the object</returns>
		virtual public Rectangle AdjustBounds()
		{
			return Rectangle.Empty;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Serialization routine.
		///  </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming Context</param>
		virtual public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			///////////////////////////////
			// Save all values beginning
			// from the DockEdge indicator. See FixUpDockingInfo
			// method for more details.
			EnumConverter theConverter = new EnumConverter(typeof(DockEdge));
			info.AddValue("PanelAlignment", theConverter.ConvertToString(null, GlobalSettings.SerializationCulture, DockEdge));

			info.AddValue("ButtonCount", m_autoHideButtons.Count);
			for (int i = 0; i < m_autoHideButtons.Count; ++i)
			{
				AutoHideButton button = m_autoHideButtons[i] as AutoHideButton;
				string entryBarButton = "AutoHideButton" + i.ToString();
				// Buttons are saved in list order under indexed keys, which is the order and key
				// scheme the deserializing constructor reads back.
				info.AddValue(entryBarButton, button, typeof(AutoHideButton));
			}

			GC.KeepAlive(this);
		}

		#endregion

		/// <summary>
		/// When implemented in a derived class, releases the
		/// unmanaged resources used by the control and its child
		/// controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					// Base disposal always runs, even if ReleaseResources throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		#region Protected methods

		/// <summary>
		/// Paints the background of the Control.
		/// </summary>
		/// <param name="e">The PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			ControlVisualDef
				pvd = new ControlVisualDef(e.Graphics, ClientRectangle, this);
			VisualManager.GetInstance().OnFillAutoHideBarBackground(pvd);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// OnPaintBackground does nothing 
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Resize hanlder
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			// Any size change recomputes button positions, which themselves depend on the panel's
			// top and on the manager's outer bounds.
			AdjustLayout();
		}
		#endregion
	}
}
