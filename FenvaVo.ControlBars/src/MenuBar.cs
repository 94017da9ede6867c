using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Threading;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared.Localization;
using System.Xml;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// This class represents a classic horizontal Menu.
	/// It can become an MDI window menu.
	/// </summary>
	[Serializable()]
	[ToolboxBitmap(typeof(MenuBar))]
	public class MenuBar : Toolbar, IMessageFilter, IFirstPriorityMessageFilter, ISerializable
	{
		private const int SC_MINIMIZE = 0xF020;
		private const int SC_CLOSE = 0xF060;
		private const int SC_RESTORE = 0xF120;

		private const int WS_MAXIMIZEBOX = 0x00020000;
		private const int WS_MINIMIZEBOX = 0x00010000;

		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;
		private const int WM_SYSKEYUP = 0x0105;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONDBLCLK = 0x0206;

		private MDIClientInternal m_mdiSubclassedClient;
		protected Form m_mdiContainer;
		protected Form m_activeMDIChild;
		protected bool m_bAltDown;
		private static bool s_useMRUCommands;
		public static int AltPressCount = 0;
		private static int[] SysMenuIDs = null;
		private static int SysMenuButtonCount = 3;

		/// <summary>
		/// This method will use the information from an info to set the StructValue.
		/// </summary>
		/// <param name="info">The info from which the StructValue is set.</param>
		/// <param name="context">The context of the serialized object.</param>
		private void FromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			// UseMRUCommands is static, so deserializing any MenuBar overwrites the value for
			// every instance.
			UseMRUCommands = info.GetBoolean("UseMRUCommands");
		}
		
		/// <summary>
		/// This method will initialize all member variables.
		/// </summary>
		private void Init()
		{
			if(typeof(MenuBar).Name != null)
			{
				ObjectName.MenuBarName = typeof(MenuBar).Name;
			}

			m_license = LicenseManager.Validate(typeof(MenuBar),this);

			m_processKeyDownWhenMousePressed = true;
			ExclusiveRow = true;
			m_subMenusWithDelay = false;
			Wrap = true;
			m_bMenuMode = true;
			m_processMnemonic = true;
			m_mdiSubclassedClient = null;
			m_activeMDIChild = null;
			CanBeClosed = false;
			m_bAltDown = false;

			GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(OnLocaleChanged);
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public MenuBar()
		{
			bool bSuccess = false;
			try
			{
				// The default constructor resets the shared flag to true for all instances.
				UseMRUCommands = true;
				Init();
				bSuccess = true;	
			}
			finally
			{
				// If initialization throws, base resources are released before the exception
				// propagates.
				if(!bSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary> 
		/// This constructor is needed to serialize MenuBar.
		/// It also can be called to deserialize MenuBar.
		/// </summary> 
		/// <param name="info">The information object that contains the information used to serialize or deserialize an object..</param>
		/// <param name="context">The source and destination of a given serialized stream.</param>
		protected MenuBar(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			bool bSuccess = false;
			try
			{
				Init();
				FromSerializationInfo(info, context);
				bSuccess = true;	
			}
			finally
			{
				if(!bSuccess)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// This method will use the information from an info to set the StructValue.
		/// This method should only be used in the constructor.
		/// </summary>
		/// <param name="info">The info from which the StructValue is set.</param>
		/// <param name="context">The context of the serialized object.</param>
		///	<exception cref="ArgumentNullException">info must not be null</exception>
		protected override void CloneFromSerializationInfo(SerializationInfo info, StreamingContext context)
		{
			base.CloneFromSerializationInfo(info, context);
			FromSerializationInfo(info, context);
			// After state is restored from the serialization info, item visibility is reapplied
			// for the current active child.
			SetRelatedMenuButtons(m_activeMDIChild, (m_activeMDIChild != null)? m_activeMDIChild.GetType(): null);
		}

		/// <summary>
		/// Used when the MenuBar is destroyed.
		/// </summary>
		private void UnHookContainers()
		{
			HookContainer(false);
		}

		/// <summary>
		/// Gets the collection that stores the items CustomizeButton ,SpacerButton and ToolbarMenuButton for a CommandBar.
		/// </summary>
		/// <value>The collection that stores the items CustomizeButton ,SpacerButton and ToolbarMenuButton for a CommandBar.</value>
		[Category("FenvaVo")]
		[Description("Collection of ToolbarMenuButtons")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(FenvaVo.ControlBars.Design.DORVANEXToolbarMenuButtonCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override CollectionWithEvents ItemCollection
		{
			get
			{
				return base.ItemCollection;
			}
		}
		
		/// <summary>
		/// This property specifies the default size of a MenuBar.
		/// </summary>
		/// <value>The default size of a MenuBar</value>
		protected override Size DefaultSize
		{
			get
			{
				// A width of 0 leaves the width to the layout and stretch logic. The height is 24.
				return new Size(0, 24);
			}
		}

		/// <summary>
		/// Get or sets the MDI container.
		/// </summary>
		/// <value>The MDI container.</value>
		[Browsable(false)]
		public Form MDIContainer
		{
			get
			{
				return m_mdiContainer;
			}
			set
			{
				// The old container is unhooked before the field is replaced, because
				// HookContainer works on m_mdiContainer. Assigning the same form again neither
				// unhooks nor hooks.
				bool changed = !ReferenceEquals(m_mdiContainer, value);
				if ((m_mdiContainer != null) && changed)
				{
					HookContainer(false);
				}
				m_mdiContainer = value;
				if (value != null && changed)
				{
					HookContainer(true);
				}
			}
		}
		
		/// <summary>
		/// MenuBar must be the only one toolbar on its row.
		/// </summary>
		[DefaultValue(true)]
		public override bool ExclusiveRow
		{
			// The getter always returns true, whatever was assigned, because a MenuBar must have
			// its row to itself.
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets or sets a value telling if our application use MRUCommands.
		/// </summary>
		/// <value>A value telling if our application use MRUCommands.</value>
		public static bool UseMRUCommands
		{
			get
			{
				return s_useMRUCommands;
			}
			set
			{
				s_useMRUCommands = value;
			}
		}

		/// <summary>
		/// Set or reset the maximize mode.
		/// </summary>
		/// <param name="set">Indicate is the maximize mode should be set or reset.</param>
		public virtual void SetMaximizeMode(bool set)
		{
			// Item events are suspended while the system buttons are added or removed, so the
			// collection raises no per-item updates. Every exit path must set DisableEvents back
			// to false, including the early return below.
			ItemCollection.DisableEvents = true;

			if (set)
			{
				Form mdiChild = m_activeMDIChild;
				// With no active child there is nothing to maximize, so events are re-enabled and
				// the method returns without a layout pass.
				if (mdiChild == null)
				{
					ItemCollection.DisableEvents = false;
					GC.KeepAlive(this);
					return;
				}
				else
				{
					int style = Win32API.GetWindowLong(mdiChild.Handle , GWLIndex.Style);
					// The current culture is read once, so all three tooltips are localized for
					// the same culture.
					CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;

					// Each system button is added only if no button with that ID exists yet.
					// Repeated calls from SizeChanged therefore never add duplicates.
					if ((style & WS_MINIMIZEBOX) != 0 && ButtonFromID(SC_MINIMIZE, false, false) == null)
					{
						ToolbarSysMenuButton minButton = new ToolbarSysMenuButton(SC_MINIMIZE);
						minButton.ToolTipText = LocalizeManager.GetResourceString("ID_CTRLBARS_MENUBAR_MIN_BTN", oldCulture);
						minButton.Text = minButton.ToolTipText;						
						ItemCollection.Add(minButton);
					}

					if ((style & WS_MAXIMIZEBOX) != 0 && ButtonFromID(SC_RESTORE, false, false) == null)
					{
						ToolbarSysMenuButton restoreButton = new ToolbarSysMenuButton(SC_RESTORE);
						restoreButton.ToolTipText = LocalizeManager.GetResourceString("ID_CTRLBARS_MENUBAR_RESTORE_BTN", oldCulture);
						restoreButton.Text = restoreButton.ToolTipText;
						ItemCollection.Add(restoreButton);
					}
					
					if (ButtonFromID(SC_CLOSE, false, false) == null)
					{
						ToolbarSysMenuButton closeButton = new ToolbarSysMenuButton(SC_CLOSE);
						closeButton.ToolTipText = LocalizeManager.GetResourceString("ID_CTRLBARS_MENUBAR_CLOSE_BTN", oldCulture);
						closeButton.Text = closeButton.ToolTipText;						
						ItemCollection.Add(closeButton);
					}
				}
			}
			else
			{
				RemoveButtonByID(SC_MINIMIZE);
				RemoveButtonByID(SC_RESTORE);
				RemoveButtonByID(SC_CLOSE);
			}

			ItemCollection.DisableEvents = false;

			// The layout pass runs after events are re-enabled so the new or removed system
			// buttons are positioned in the same call.
			AdjustLayout();
			Stretch(-1, true, false);
			Invalidate();
		}
		
		/// <summary>
		/// This method will adjust the layout of the CommandBar,look for the right Rectangle of all toolbars and look where the CommandBar as to be stretched.
		/// </summary>
		public override void AdjustLayout()
		{
			base.AdjustLayout();
			if (!IsFloating && ItemCollection != null)
			{
				ItemCollection.DisableEvents = true;

				// The array is built once and shared by all instances. Its order sets the
				// placement: close is laid out first and ends up at the far end, then restore,
				// then minimize.
				if (SysMenuIDs == null)
				{
					SysMenuIDs = new int[SysMenuButtonCount];
					SysMenuIDs[0] = SC_CLOSE;
					SysMenuIDs[1] = SC_RESTORE;
					SysMenuIDs[2] = SC_MINIMIZE;
				}
				
				int pos;
				
				// Default value is the end of the toolbar.
				if (IsHorizontal)
				{
					pos = InternalClientRect.Right - 1;
				}
				else
				{
					pos = InternalClientRect.Bottom - 1;
				}
				
				// This code treats the customize button as the last item in the collection. When
				// it is visible, the system buttons are placed before it instead of at the bar's
				// end.
				if (HasCustomizeButton && !base.DesignMode)
				{
					ToolbarButton customizeButton = (ToolbarButton)ItemCollection[ItemCollection.Count - 1];
					if (((CommandObject)customizeButton).Visible)
					{
						if (IsHorizontal)
						{
							pos = ((CommandObject)customizeButton).Location.X - 1;
						}
						else
						{
							pos = ((CommandObject)customizeButton).Location.Y - 1;
						}
					}
				}

				// System buttons are packed backwards from pos, with one pixel between neighbours.
				// For example, if Right is 300, the start pos is 299. A 16-wide close button then
				// gets X = 283 and pos becomes 282, so a 16-wide restore button gets X = 266.
				for (int index = 0; index < SysMenuButtonCount; index++)
				{
					ToolbarButton sysMenuButton = ButtonFromID(SysMenuIDs[index], false, false);
					if (sysMenuButton != null)
					{
						Rectangle bounds = ((CommandObject)sysMenuButton).Bounds;
						
						if (IsHorizontal)
						{
							bounds.X = pos - bounds.Width;
							// The button is centred across the row. For a 24-high row and a
							// 16-high button, (24 - 16) >> 1 = 4 is added to Y. Math.Max keeps the
							// offset at 0 or more when the button is taller than the row.
							bounds.Y = Math.Max(0, (GetRowHeight(false) - bounds.Height) >> 1) + bounds.Y;
						}
						else
						{
							bounds.Y = pos - bounds.Height;
							bounds.X = Math.Max(0, (GetColumnWidth(false) - bounds.Width) >> 1) + bounds.X;
						}

						sysMenuButton.SetRectangle(bounds);

						if (IsHorizontal)
						{
							pos = bounds.X - 1;
						}
						else
						{
							pos = bounds.Y - 1;
						}
					}
				}
				
				ItemCollection.DisableEvents = false;
			}
		}

		/// <summary>
		/// Will set the "enable"ness and "visible"ness of all buttons relating to the specified form/object
		/// </summary>
		/// <param name="form">The form related to the menu buttons.</param>
		/// <param name="formType">The form class related to the menu buttons.</param>
		public void SetRelatedMenuButtons(Form form, Type formType)
		{
			ItemCollection.DisableEvents = true;

			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)ItemCollection[i];
				if (button != null)
				{
					// A button is visible when its RelatedForms is null or empty, or when it
					// contains either the form instance or the form's type. With a null form and a
					// non-empty list, the button is hidden unless the list holds null.
					button.Visible = !((button.RelatedForms != null && button.RelatedForms.Count > 0 &&
						!button.RelatedForms.Contains(form) && !button.RelatedForms.Contains(formType)));
				
					ToolbarMenuButton menuButton = button as ToolbarMenuButton;
					if (menuButton != null)
					{
						// Nested menu buttons apply the same rule to their own items.
						menuButton.SetRelatedMenuButtons(form, formType);
					}
				}
			}

			ItemCollection.DisableEvents = false;

			AdjustLayout();
			Stretch(-1, true, false);
			Refresh();
		}

		/// <summary>
		/// This method is called when creating the control.
		/// </summary>
		protected override void OnCreateControl()
		{			
			SetStyle(ControlStyles.Selectable, true);
			base.OnCreateControl();	   
			// The bar attaches itself to the parent form as MDI container only when that form is
			// one. Otherwise the MDIContainer property keeps its value.
			if (ParentCommandBarManager != null)
			{
				Form parentForm = ParentCommandBarManager.ParentForm;
				if (parentForm != null && parentForm.IsMdiContainer)
				{
					MDIContainer = parentForm;
				}
			}
		}

		/// <summary>
		/// Process the KeyDown event.
		/// </summary>
		/// <param name="e">The KeyEventArgs that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			//
			// If the ALT key is pressed and the custom menu is not active:
			//
			if (e.KeyCode == Keys.Menu && !m_bAltDown && ((int)Control.MouseButtons) == 0)
			{
				// This flag indicates to select the first item when the ALT is released
				if (Toolbar.m_MenuClosedByAlt)
				{
					// When a menu has just been closed by Alt, the count is set to 1 so that
					// releasing Alt selects the first item.
					AltPressCount = 1;
					Toolbar.m_MenuClosedByAlt = false;
					base.OnKeyDown(e);
					return;
				}
				else
				{
					m_bAltDown = true;
					ClearCaptureState();
					ChangeHighlightedButton(null);

					if (CurrentPopupMenu != null)
					{
						CurrentPopupMenu.CloseChain((CommandBar)null, false);
					}
		
					// AltPressCount toggles between 1 and 0. A first press sets it to 1, which
					// makes the release select the first item. A second press resets it to 0,
					// which cancels that selection.
					AltPressCount++;
					if (AltPressCount == 2)
					{
						AltPressCount = 0;
					}
					e.Handled = true;
				}
			}

			//
			// If the user wants to close a menu the ESC key shouldn't select the first item when the ALT key will be released:
			//
			if (e.KeyCode == Keys.Escape)
			{
				// Escape clears the count so the next Alt release does not highlight an item.
				AltPressCount = 0;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Process the KeyPress event.
		/// </summary>
		/// <param name="e">The KeyPressEventArgs that contains the event data.</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}

		/// <summary>
		/// Process the KeyUp event.
		/// </summary>
		/// <param name="e">The KeyEventArgs that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// If the ALT key is released: the flag that indicates the ALT key state is reset:
			if (e.KeyCode == Keys.Menu)
			{
				m_bAltDown = false;
			}

			//
			// If an MDI application having menu only is used:
			//
			if (e.KeyCode == Keys.Menu && !base.Capture && ItemCollection.Count > 0 && AltPressCount == 1)
			{
				TakeInput();
				ToolbarButton button = ItemCollection[0] as ToolbarButton;
				m_capturedButton = button;
				m_capturedHere = true;
				ChangeHighlightedButton(button);
				InitiatedByKeyboard = true;
				m_startTrackFromRegularButton = false;
				// Keyboard tracking begins in customize-button mode when the first item is the
				// customize button itself.
				m_startTrackFromCustomizeButton = ((object)m_capturedButton).GetType() == typeof(CustomizeButton);

				e.Handled = true;
				GC.KeepAlive(this);
			}
			else
			{
				base.OnKeyUp(e);
			}
		}

		/// <summary>
		/// Process the MouseUp event.
		/// </summary>
		///	<param name="e">The MouseEventArgs that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		/// <summary>
		/// Process the MouseMove event.
		/// </summary>
		///	<param name="e">The MouseEventArgs that contains the event data.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
		}

		/// <summary>
		/// This method will be called when the active MDI child changes.
		/// </summary>
		/// <param name="sender">The object which has sent the event.</param>
		///	<param name="e">The EventArgs.</param>
		protected void OnMDIChildActivate(object sender, EventArgs e)
		{
			// The SizeChanged handler is moved from the previous child to the new one. Without the
			// removal, a deactivated child would keep driving this bar.
			if (m_activeMDIChild != null)
			{
				m_activeMDIChild.SizeChanged -= new EventHandler(OnMDIChildSizeChanged);
			}

			Form currentForm = m_mdiContainer.ActiveMdiChild;
			m_activeMDIChild = currentForm;
			if (m_activeMDIChild != null)
			{
				m_activeMDIChild.SizeChanged += new EventHandler(OnMDIChildSizeChanged);
			}
			else
			{
				// When no child remains active, the system buttons are removed.
				SetMaximizeMode(false);
			}
			SetRelatedMenuButtons(m_activeMDIChild, (m_activeMDIChild != null)? m_activeMDIChild.GetType(): null);
			
			if (ParentCommandBarManager != null)
			{
				ParentCommandBarManager.SetRelatedToolbars(m_activeMDIChild);
			}

			if (m_activeMDIChild != null)
			{
				// Maximize mode is set after visibility is updated, so the system buttons are laid
				// out against the final set of items.
				SetMaximizeMode((m_activeMDIChild.WindowState == FormWindowState.Maximized));
			}
		}

		/// <summary>
		/// This method will be called when the size of the child has changed.
		/// </summary>
		/// <param name="sender">The object which has sent the event.</param>
		///	<param name="e">The EventArgs.</param>
		protected void OnMDIChildSizeChanged(object sender, EventArgs e)
		{
			if (m_activeMDIChild != null)
			{
				SetMaximizeMode((m_activeMDIChild.WindowState == FormWindowState.Maximized));
			}
		}
		
		/// <summary>
		/// This method will be called when executing a button.
		/// </summary>
		/// <param name="manager">The CommandBarManager which has created the button.</param>
		/// <param name="button">The button which must be executed.</param>
		/// <returns>true if the click was executed,else false.</returns>
		protected override bool OnExecuteCommand(CommandBarManager manager,ToolbarButton button)
		{
			// The system command IDs are handled here only while a child is active. Otherwise the
			// button falls through to the base handling.
			if (m_activeMDIChild != null)
			{
				switch (((CommandObject)button).ID)
				{
					case SC_MINIMIZE:
						m_activeMDIChild.WindowState = FormWindowState.Minimized;
						return true;
					case SC_CLOSE:
						m_activeMDIChild.Close();
						return true;
					case SC_RESTORE:
						m_activeMDIChild.WindowState = FormWindowState.Normal;
						return true;
				}
			}

			return base.OnExecuteCommand(manager, button);
		}

		/// <summary>
		/// The MenuBar can always display a customize button.
		/// </summary>
		/// <returns>true if the MenuBar can display a customize button</returns>
		protected override bool CanDisplayCutsomizeButton()
		{
			// The customize button is never shown while floating or docked on the left edge.
			return !IsFloating && HasCustomizeButton && (CurrentDockEdge != DockEdge.Left);
		}

		/// <summary>
		/// This method will be called when the global notifier is changing the 
		/// current locale. The global notifier gives the new xml content of the
		/// file containing the new locale to use. Then this method can use the 
		/// <see cref="LocalizeManager"/> to get the new locale data.
		/// </summary>
		/// <param name="sender">The object which has sent the event.</param>
		/// <param name="e">The new locale data.</param>
		protected virtual void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
		{
			XmlTextReader reader;
			reader = new XmlTextReader(new StringReader(e.LocaleXML));
			// A null resolver keeps the reader from fetching external resources named in the
			// locale XML.
			reader.XmlResolver = null;

			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent(); // We don't want to read processing instructions and comments now.
			if (String.Compare(reader.Name,"root") != 0)
			{
				// The root node is not a locale.
				return;
			}
			else
			{
				bool found = false;
				if (reader.Read())
				{
					do
					{
						// The scan looks for a MenuBar element whose ID attribute equals this
						// bar's ID, and whose next node is a Text element. Convert.ToInt32 turns a
						// missing attribute into 0 and throws on text that is not a number.
						if (String.Compare(reader.Name, "MenuBar") == 0 && ID == Convert.ToInt32(reader.GetAttribute("ID")))
						{
							reader.Read();
							if (String.Compare(reader.Name, "Text") == 0)
							{
								found = true;
							}
						}
					}
					while (!found && reader.Read());
				}
				
				if (found)
				{
					// The reader is positioned on the Text element, so its content becomes the
					// bar's caption. If no match is found, the caption stays unchanged.
					Text = reader.ReadElementString();
				}
			}
		}

		/// <summary>
		/// This method will be called when required to set or remove a form hook on this MenuBar.
		/// </summary>
		///	<param name="setHook">True to add the hook,else false.</param>
		protected virtual void HookContainer(bool setHook)
		{
			if (m_mdiContainer != null)
			{
				if (setHook)
				{
					// A native-window wrapper is created for each MdiClient child, and only the
					// last one found stays in m_mdiSubclassedClient.
					for (int i = 0; i < m_mdiContainer.Controls.Count;)
					{
						if (m_mdiContainer.Controls[i] is MdiClient)
						{
							m_mdiSubclassedClient = new MDIClientInternal();
							IntPtr handle = ((MdiClient)m_mdiContainer.Controls[i]).Handle;
							m_mdiSubclassedClient.AssignHandle(handle);
						}
						
						i++;
					}
					
					m_mdiContainer.MdiChildActivate += new EventHandler(OnMDIChildActivate);
				}
				else
				{
					if (m_mdiSubclassedClient != null)
					{
						m_mdiSubclassedClient.ReleaseHandle();
						m_mdiSubclassedClient = null;
					}
					
					m_mdiContainer.MdiChildActivate -= new EventHandler(OnMDIChildActivate);
				}
				
				if (m_mdiContainer != null)
				{
					// After hooking or unhooking, the active child is read again and button and
					// toolbar visibility are refreshed to match it.
					m_activeMDIChild = m_mdiContainer.ActiveMdiChild;
				}
				
				SetRelatedMenuButtons(m_activeMDIChild, (m_activeMDIChild != null)? m_activeMDIChild.GetType(): null);
				if (ParentCommandBarManager != null)
				{
					ParentCommandBarManager.SetRelatedToolbars(m_activeMDIChild);
				}
			}
		}

		private bool ShouldSerializeVisualStyle()
		{
			return false;
		}

		private bool ShouldSerializeMDIContainer()
		{
			// The container is written by the designer only when one is set.
			return (m_mdiContainer != null);
		}
		
		/// <summary>
		/// This method is used internally to filter keyboard and mouse messages, without intruding on the message queue.
		/// You can use this method if you need a low-level message filter. Please read the documentation of the .netframework for more information about it.
		/// </summary>
		/// <param name="m">The message which must be filtered.</param>
		/// <returns>true if the message not as to be sent to any destination else false.</returns>
		public override bool PreFilterMessage(ref Message m)
		{
			// When the left or right button of the mouse is pressed out of a menu during the modal state,
			// the menu must be closed and the message must be processed normally:
			if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_RBUTTONDBLCLK)
			{
				if (m_capturedButton != null)
				{
					ClearCaptureState();
					ChangeHighlightedButton(null);
					AltPressCount = 0;
				}
				return false;
			}
			else
			{
				// If the ALT key is pressed the hooked commands must be enabled:
				if (((m.Msg == WM_SYSKEYDOWN || m.Msg == WM_SYSKEYUP) && m_currentPopupMenuBar == null && !base.Capture) ||  ((m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && m_currentPopupMenuBar == null && m_capturedButton != null))
				{
					return ProcessKeyEventArgs(ref m);
				}
				else
				{
					return base.PreFilterMessage(ref m);
				}
			}
		}
		
		/// <summary>
		/// Populates the serialization info with data from the current <see cref="MenuBar"/> instance.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> in which the data is to be stored</param>
		/// <param name="context">A <see cref="StreamingContext"/> object</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("UseMRUCommands", UseMRUCommands);
		}

		/// <summary>
		/// Indicates if the <see cref="MenuBar"/> is a filter with the first priority.
		/// </summary>
		/// <returns>True if the <see cref="MenuBar"/> is a filter with the first priority. Otherwise, false.</returns>
		public virtual bool IsFirstPriority()
		{
			return true;
		}

		/// <summary>
		/// This method will dispose all resources used by this instance.
		/// </summary>
		/// <param name="A_0">True if all managed resouces should be disposed;false otherwise.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool A_0)
		{
			if (A_0)
			{
				// Base disposal runs even if unhooking the container throws.
				try
				{
					GlobalNotifier.GetInstance().LocaleChanged -= new LocaleChangedEventHandler(OnLocaleChanged);
					UnHookContainers();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
