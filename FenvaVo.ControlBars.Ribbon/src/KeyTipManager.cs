/*
 * Drives keyboard KeyTip navigation for a ribbon by filtering application messages before other
 * filters: Alt and F10 key messages turn KeyTip mode on and off, and activation loss, mouse clicks
 * or the wheel turn it off. In the mode, keytip panels are collected for the current context,
 * which is the ribbon itself (tabs, main button, quick access toolbar), a category panel, or an
 * open popup menu. Typed characters narrow the panels, and a unique full match activates a
 * category, opens a popup as the new context, starts editing a focusable button, or executes the
 * button's command. Escape and Left walk the context back up. The methods share the context, the
 * typed sequence, the list of shown panels, an Alt release counter and several flags, and a
 * one-shot timer shows the tips when Alt is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Controls;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Shared.Win32;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// Implements KeyTips management
	/// </summary>
	public class KeyTipManager : IMessageFilter, IFirstPriorityMessageFilter, IDisposable
	{
		#region Fields_______________________________________________________

		/// <summary>
		/// The time delay to the keytips displaying when we press the alt key.
		/// </summary>
		public static int ShowKeyTipsTimeOut = 1000;

		/// <summary>
		/// Counts how many times we have pressed and released the Alt key. This is used to determine 
		/// whether or not to cancel key tip navigation mode.
		/// </summary>
		private int m_altPressCount;

		/// <summary>
		/// Determines whether or not the KeyTipManager is in KeyTip mode
		/// </summary>
		private bool m_keyTipMode;

		/// <summary>
		/// Determines whether or not the keytips are displayed for the current context
		/// </summary>
		private bool m_keyTipsDisplayed;

		/// <summary>
		/// Indicates whether or not to close any open popup menu after the KeyTipManager exits Key Tips navigation mode.
		/// </summary>
		private bool m_closePopup;

		/// <summary>
		/// If <b>true</b>, when we will get next AfterShowPopupMenu event
		/// do not "unselect" keytips
		/// </summary>
		private bool m_ignoreOnShowPopupMenu;

		/// <summary>
		/// If the alt button pressed with a number, like alt+0
		/// this is set to true and then the keyboards acts as usual
		/// </summary>
		private bool m_altnumPressed;

		/// <summary>
		/// The ribbon control this key tip manager belongs to
		/// </summary>
		private RibbonControl m_ribbon;

		/// <summary>
		/// When navigating using Key Tips, Key Tips actually take the focus.
		/// We need to store the old one to resume back having this control focused.
		/// </summary>
		private IntPtr m_focusedControl;

		/// <summary>
		/// Contains the key sequence typed by the user while the KeyTipManager is in key tip mode.
		/// </summary>
		private StringBuilder m_keySequence;

		/// <summary>
		/// Current keytip context
		/// </summary>
		private Object m_keyTipContext;

		/// <summary>
		/// The list of displaying keytips
		/// </summary>
		private ArrayList m_lstKeyTipPanels;

		/// <summary>
		/// The timer used to show the KeyTips when we press the alt key
		/// </summary>
		private System.Windows.Forms.Timer m_showKeyTipsTimer;

		/// <summary>
		/// Button currently in edit mode
		/// </summary>
		private ToolbarFocusableButton m_btnInEditMode;

		/// <summary>
		/// All key tip panels are ceated only once
		/// </summary>
		private Hashtable m_keyTipPanels;
		#endregion Fields

		#region Constants____________________________________________________

		/// <summary>
		/// Messages handled by PreFilterMessage; the key messages go to ProcessKeyDown and
		/// ProcessKeyUp, the others only leave KeyTip mode, and WM_ACTIVATEAPP does so only when
		/// its WParam is zero.
		/// </summary>
		private const int WM_ACTIVATEAPP = 0x001C;
		private const int WM_MOUSEACTIVATE = 0x0021;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int WM_NCRBUTTONDOWN = 0x00A4;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_SYSKEYDOWN = 0x0104;
		private const int WM_SYSKEYUP = 0x0105;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_MOUSEWHEEL = 0x020A;
		#endregion Constants

		#region Events_______________________________________________________

		/// <summary>
		/// Occurs when the KeyTip mode changes.
		/// </summary>
		public event EventHandler KeyTipModeChanged;
		#endregion Events

		#region Construction_________________________________________________

		/// <summary>
		/// Creates the key tip manager of a ribbon; it reads the keyboard as an application
		/// message filter.
		/// </summary>
		public KeyTipManager(RibbonControl ribbon)
		{
			m_ribbon = ribbon;
			m_keySequence = new StringBuilder();
			m_lstKeyTipPanels = new ArrayList();
			m_keyTipPanels = new Hashtable();
			m_showKeyTipsTimer = new System.Windows.Forms.Timer();
			// The interval is read once here, so a later change to ShowKeyTipsTimeOut only affects
			// managers created after it.
			m_showKeyTipsTimer.Interval = ShowKeyTipsTimeOut;
			m_showKeyTipsTimer.Tick += ShowKeyTipsTimerTick;
			// Registration is what routes messages to PreFilterMessage; ReleaseResources
			// unregisters, so the manager keeps filtering until it is disposed.
			MessageFilter.GetInstance().RegisterObject(this);
		}
		#endregion Construction

		#region Properties___________________________________________________

		/// <summary>
		/// Gets or sets whether or not the KeyTipManager is in KeyTip mode
		/// </summary>
		public bool KeyTipMode
		{
			get { return m_keyTipMode; }
			// The setter always uses the timer path, so turning the mode on leaves the tips for
			// the timer or a later DisplayKeyTips call, and turning it off also restores the saved
			// focus.
			set { SetKeyTipMode(value, true); }
		}
		#endregion Properties

		#region Methods______________________________________________________

		/// <summary>
		/// Displays the keytips of the current context
		/// </summary>
		/// <param name="addOnly">If <b>true</b>, the keytips are only collected and not shown</param>
		public void DisplayKeyTips(bool addOnly)
		{
			// Tips already shown are not rebuilt; callers that change context call ClearKeyTips
			// first, because only it resets m_keyTipsDisplayed.
			if (m_ribbon == null || m_keyTipContext == null || m_keyTipsDisplayed)
				return;

			// Keytips collected earlier without being shown are collected again before showing.
			if (m_lstKeyTipPanels.Count > 0)
			{
				// A second collect-only call keeps the earlier panels so they are not added twice;
				// a real display discards them and rebuilds from scratch.
				if (addOnly)
					return;
				ClearKeyTips();
			}

			// A collect-only pass leaves the flag false, so the next display call still runs and
			// shows the panels.
			m_keyTipsDisplayed = !addOnly;

			// In BackStage mode only the BackStage view's own buttons get tips, and the method
			// returns before the ordinary contexts below are considered.
			if (GlobalSettings.IsBackStageMode)
			{
				m_lstKeyTipPanels.Clear();
				if (m_ribbon.BackStageView != null && GlobalSettings.IsBackStageMode)
				{
					for (int i = 0; i < m_ribbon.BackStageView.ItemCollection.Count; i++)
					{
						ToolbarButton btn = (ToolbarButton)m_ribbon.BackStageView.ItemCollection[i];
						if (!btn.Hidden && btn.Visible && !btn.IsSeparator)
						{
							Rectangle btnBounds = btn.Bounds;
							Rectangle viewBounds = m_ribbon.BackStageView.Bounds;
							// A button is only given a tip when its whole bounds lie inside the
							// view's bounds and it has a keytip text.
							if (viewBounds.Contains(btnBounds) && !string.IsNullOrEmpty(btn.KeyTip))
								AddKeyTip(btn, btn.KeyTip, false);
						}
					}

					Rectangle backStageFormBounds = m_ribbon.ParentCommandBarManager.ParentForm.Bounds;
					for (int i = 0; i < m_lstKeyTipPanels.Count; i++)
					{
						KeyTipPanel panel = (KeyTipPanel)m_lstKeyTipPanels[i];
						// The strict comparisons mean a panel touching the form's left or right
						// edge is not shown.
						if (panel != null && !panel.IsDisposed && !addOnly &&
							panel.Left > backStageFormBounds.Left && panel.Right < backStageFormBounds.Right)
						{
							panel.Show(true);
							panel.Hidden = false;
						}
					}
				}
				return;
			}

			// Ribbon context: category tabs, the main button and the quick access toolbar.
			if (m_keyTipContext.Equals(m_ribbon))
			{
				// Category tabs
				for (int i = 0; i < m_ribbon.CategoryCollection.Count; i++)
				{
					CategoryPanel category = m_ribbon.CategoryCollection[i] as CategoryPanel;
					if (!string.IsNullOrEmpty(category.KeyTip))
					{
						// Tab panels are created anew on every display instead of going through
						// the m_keyTipPanels cache, which is why ClearKeyTips disposes panels tied
						// to a CategoryPanel; a tab that reports an empty rectangle has its panel
						// disposed at once.
						KeyTipPanel panel = new KeyTipPanel(category, category.KeyTip);
						Rectangle rect = category.RelatedTabCommandObject.GetKeyTipRect(panel.PreferredSize);
						if (!rect.IsEmpty)
						{
							panel.SetLocation(rect.Location);
							m_lstKeyTipPanels.Add(panel);
						}
						else
						{
							panel.Dispose();
						}
					}
				}

				// Main button
				ToolbarMenuButton mainButton = m_ribbon.MainButton;
				if (mainButton != null)
					AddKeyTip(mainButton, mainButton.KeyTip, false);

				// Quick access toolbar buttons are numbered automatically
				int visibleIndex = 0;
				// Quick access toolbar buttons are numbered by visible position, skipping hidden,
				// invisible and separator buttons. Positions 0 to 8 get "1" to "9"; positions 9 to
				// 17 count down, e.g. 9 gives "0" + (18 - 9) = "09" and 17 gives "01"; positions
				// 18 to 43 get "0A" to "0Z", and the loop stops at position 44. "00" is left for
				// the customize button.
				for (int i = 0; i < m_ribbon.QAT.ItemCollection.Count; i++)
				{
					ToolbarButton btn = (ToolbarButton)m_ribbon.QAT.ItemCollection[i];
					if (btn.Hidden || !btn.Visible || btn.IsSeparator)
						continue;

					string keyTip;
					if (visibleIndex < 9)
					{
						keyTip = (visibleIndex + 1).ToString();
					}
					else if (visibleIndex < 18)
					{
						keyTip = "0" + (18 - visibleIndex).ToString();
					}
					else
					{
						if (visibleIndex - 18 >= 26)
							break;
						keyTip = "0" + (char)('A' + (visibleIndex - 18) % 26);
					}

					AddKeyTip(btn, keyTip, false);
					visibleIndex++;
				}

				// The customize button only gets its "00" tip when some toolbar buttons are
				// hidden.
				if (m_ribbon.QAT.GetHiddenButtonCount() > 0)
					AddKeyTip(m_ribbon.QAT.CustomizeButton, "00", false);
			}
			else if (m_keyTipContext is CategoryPanel)
			{
				// Category context: a collapsed item is reachable only through one tip on its
				// default button, while an expanded item exposes every button, with button groups
				// expanded into their member buttons, plus its launch button.
				CategoryPanel category = m_keyTipContext as CategoryPanel;
				for (int i = 0; i < category.CategoryItems.Count; i++)
				{
					CategoryItem item = (CategoryItem)category.CategoryItems[i];
					if (item.Collapsed)
					{
						AddKeyTip(item.DefaultButton, item.KeyTip, false);
						continue;
					}

					for (int j = 0; j < item.ItemCollection.Count; j++)
					{
						ToolbarButton btn = item.ItemCollection[j] as ToolbarButton;
						ToolbarButtonGroup group = btn as ToolbarButtonGroup;
						if (group != null)
						{
							// The group's layout is forced before its members' keytip rectangles
							// are read.
							group.ForceAdjustLayout();
							for (int k = 0; k < group.Items.Count; k++)
							{
								ToolbarButton groupButton = group.Items[k] as ToolbarButton;
								if (groupButton != null)
									AddKeyTip(groupButton, groupButton.KeyTip, false);
							}
						}
						else
						{
							AddKeyTip(btn, btn.KeyTip, false);
						}
					}

					ToolbarLaunchButton launchButton = item.LaunchButton;
					if (launchButton != null)
						AddKeyTip(launchButton, launchButton.KeyTip, false);
				}
			}
			else if (m_keyTipContext is PopupMenuBar)
			{
				PopupMenuBar popup = (PopupMenuBar)m_keyTipContext;
				// A popup that hosts a category item, such as a collapsed item opened as a menu,
				// first exposes that item's buttons; the popup's own buttons follow.
				CategoryItem categoryItem = popup.GetInternalControl() as CategoryItem;
				if (categoryItem != null)
				{
					for (int j = 0; j < categoryItem.ItemCollection.Count; j++)
					{
						ToolbarButton btn = categoryItem.ItemCollection[j] as ToolbarButton;
						ToolbarButtonGroup group = btn as ToolbarButtonGroup;
						if (group != null)
						{
							for (int k = 0; k < group.Items.Count; k++)
							{
								ToolbarButton groupButton = group.Items[k] as ToolbarButton;
								if (groupButton != null)
									AddKeyTip(groupButton, groupButton.KeyTip, false);
							}
						}
						else
						{
							AddKeyTip(btn, btn.KeyTip, false);
						}
					}

					ToolbarLaunchButton launchButton = categoryItem.LaunchButton;
					if (launchButton != null)
						AddKeyTip(launchButton, launchButton.KeyTip, false);
				}

				for (int j = 0; j < popup.ItemCollection.Count; j++)
				{
					ToolbarButton btn = (ToolbarButton)popup.ItemCollection[j];
					AddKeyTip(btn, btn.KeyTip, false);
					// Each popup button may get two panels, one for the main part and one placed
					// with GetKeyTipRectSplit for the split part; AddKeyTip skips empty texts.
					AddKeyTip(btn, btn.KeyTipSplit, true);
				}

				MainRibbonPanel mainPanel = m_keyTipContext as MainRibbonPanel;
				if (mainPanel != null)
				{
					for (int k = 0; k < mainPanel.OptionButtonsCollection.Count; k++)
					{
						RibbonOptionButton optionButton = mainPanel.OptionButtonsCollection[k] as RibbonOptionButton;
						AddKeyTip(optionButton, optionButton.KeyTip, false);
					}
				}
			}

			// Showing pass: a panel inside the form horizontally is shown. Otherwise it is shown
			// only when its button sits in a container other than the ribbon itself, or in a
			// ribbon popup bar whose screen rectangle horizontally contains the panel.
			Rectangle formBounds = m_ribbon.ParentCommandBarManager.ParentForm.Bounds;
			for (int i = 0; i < m_lstKeyTipPanels.Count; i++)
			{
				KeyTipPanel panel = (KeyTipPanel)m_lstKeyTipPanels[i];
				// Collect-only calls keep the panels in the list for matching but show none of
				// them.
				if (addOnly)
					continue;

				if (panel.Left > formBounds.Left && panel.Right < formBounds.Right)
				{
					panel.Show(true);
					panel.Hidden = false;
					continue;
				}

				ToolbarButton relatedButton = panel.RelatedObject as ToolbarButton;
				if (relatedButton == null)
					continue;

				CommandBar parentBar = relatedButton.ParentCommandBar;
				if (parentBar == null)
					continue;

				Control container = parentBar.VisibleContainer;
				RibbonPopupBar popupBar = container as RibbonPopupBar;
				if (popupBar == null)
				{
					if (!(container is RibbonControl))
					{
						panel.Show(true);
						panel.Hidden = false;
					}
				}
				else
				{
					Rectangle popupRect = popupBar.RectangleToScreen(popupBar.ClientRectangle);
					if (panel.Left > popupRect.Left && panel.Right < popupRect.Right)
					{
						panel.Show(true);
						panel.Hidden = false;
					}
				}
			}
		}

		/// <summary>
		/// Hides all displayed keytips
		/// </summary>
		public void ClearKeyTips()
		{
			// Every panel is hidden, but only tab panels are disposed; button panels stay in
			// m_keyTipPanels and AddKeyTip reuses them.
			for (int i = 0; i < m_lstKeyTipPanels.Count; i++)
			{
				((Form)m_lstKeyTipPanels[i]).Visible = false;
				if (((KeyTipPanel)m_lstKeyTipPanels[i]).RelatedObject is CategoryPanel)
					((Form)m_lstKeyTipPanels[i]).Dispose();
			}

			m_lstKeyTipPanels.Clear();
			m_keyTipsDisplayed = false;
		}

		/// <summary>
		/// Processes the key down message
		/// </summary>
		protected bool ProcessKeyDown(ref Message m)
		{
			// The return value follows IMessageFilter: true swallows the message. Nothing is
			// handled unless the ribbon's parent holds the focus.
			if (!m_ribbon.Parent.ContainsFocus)
				return false;

			int keyCode = (int)m.WParam;

			// Ctrl+F1 toggles the minimized ribbon and lets the key through.
			if (keyCode == (int)Keys.F1 && Control.ModifierKeys == Keys.Control)
			{
				m_ribbon.Minimized = !m_ribbon.Minimized;
				return false;
			}

			// Alt press. With a popup open outside KeyTip mode, the popups and the mini toolbar
			// are closed and m_closePopup makes the coming Alt release a no-op. Otherwise the mode
			// starts with the timer, unless an Alt+number combination is in progress. The Alt
			// key-down is always swallowed.
			if (keyCode == (int)Keys.Menu)
			{
				PopupMenuBar popup = Toolbar.CurrentPopupMenu;
				if (popup != null && !popup.IsDisposed && !popup.Disposing && !m_keyTipMode)
				{
					popup.CloseChain(null, false);
					if (Toolbar.CurrentPopupMenu != null && Toolbar.CurrentPopupMenu != popup)
						Toolbar.CurrentPopupMenu.CloseChain(null, false);
					if (Toolbar.m_currentMiniToolbar != null)
						Toolbar.m_currentMiniToolbar.CloseChain(null, false);
					m_closePopup = true;
				}
				else if (!m_closePopup && !m_altnumPressed)
				{
					SetKeyTipMode(true, true);
				}
				return true;
			}

			// F10 is swallowed while a popup is open; otherwise the mode starts and the tips are
			// shown at once without the timer, and the key passes through.
			if (keyCode == (int)Keys.F10)
			{
				PopupMenuBar popup = Toolbar.CurrentPopupMenu;
				if (popup != null && !popup.IsDisposed && !popup.Disposing)
					return true;

				SetKeyTipMode(true, false);
				return false;
			}

			// F1 to F9 never take part in keytip matching.
			if (keyCode >= (int)Keys.F1 && keyCode <= (int)Keys.F9)
				return false;

			// Virtual key codes for letters and digits equal their character codes, so this gives
			// the typed character, e.g. Keys.A (65) becomes 'A'.
			char keyChar = char.ToUpper(Convert.ToChar(keyCode));
			bool isLetterOrDigit = char.IsLetterOrDigit(keyChar);
			bool isControl = char.IsControl(keyChar);
			// True for numpad digits and for every code up to Keys.Down (40), which covers Enter,
			// Escape, the arrows, Home and End.
			bool altNumKey = (keyCode >= (int)Keys.NumPad0 && keyCode <= (int)Keys.NumPad9) || keyCode <= (int)Keys.Down;

			// While the show timer is still running, numpad and low-code keys skip keytip handling
			// and fall to the Alt+number bookkeeping at the end.
			if (m_keyTipMode && (!m_showKeyTipsTimer.Enabled || !altNumKey))
			{
				bool ribbonPopup = Toolbar.CurrentPopupMenu is RibbonPopupBar;

				// Enter leaves the mode and reaches the focused control.
				if (keyCode == (int)Keys.Enter)
				{
					SetKeyTipMode(false, true);
					return false;
				}

				// Left and Right are swallowed at ribbon level and inside ribbon popups, so the
				// Left and Right branches below only run for a popup that is not a RibbonPopupBar.
				if ((ribbonPopup || Toolbar.CurrentPopupMenu == null) &&
					(keyCode == (int)Keys.Right || keyCode == (int)Keys.Left))
					return true;

				if (keyCode == (int)Keys.Up || keyCode == (int)Keys.Down ||
					keyCode == (int)Keys.Home || keyCode == (int)Keys.End)
					return false;

				// Escape goes one level up and drops the sequence; it is swallowed unless the
				// current popup is a ribbon popup and nothing was closed.
				if (keyCode == (int)Keys.Escape)
				{
					bool navigated = NavigateContextUp();
					m_keySequence.Remove(0, m_keySequence.Length);
					return !ribbonPopup || navigated;
				}

				// When the current popup's top-level bar is itself a popup menu, the context moves
				// up and the key passes through; otherwise Left is swallowed without navigating.
				if (keyCode == (int)Keys.Left)
				{
					if (Toolbar.CurrentPopupMenu == null)
						return false;

					CommandBar topLevelBar = Toolbar.CurrentPopupMenu.TopLevelBar;
					bool handled = !(topLevelBar is PopupMenuBar);
					if (!handled)
					{
						NavigateContextUp();
						m_keySequence.Remove(0, m_keySequence.Length);
					}
					return handled;
				}

				// Right opens the submenu of the highlighted menu button and shows the tips of the
				// new popup; the popup is non-null here because the null case returned above.
				if (keyCode == (int)Keys.Right)
				{
					ToolbarMenuButton highlightedButton = Toolbar.CurrentPopupMenu.HighlightedObject as ToolbarMenuButton;
					if (ShowPopupMenu(highlightedButton) != null)
					{
						m_keySequence.Remove(0, m_keySequence.Length);
						ClearKeyTips();
						DisplayKeyTips(false);
					}
					return true;
				}

				// A key that is neither a letter, a digit nor a control character counts as part
				// of an Alt+number combination and stops the pending display.
				if (!isLetterOrDigit && !isControl)
				{
					m_altnumPressed = true;
					m_showKeyTipsTimer.Enabled = false;
					return true;
				}

				// In ribbon context before the timer fires, the tips are collected silently so
				// typed keys can already match them.
				if (m_keyTipContext == (object)m_ribbon && !m_keyTipsDisplayed)
					DisplayKeyTips(true);

				int previousLength = m_keySequence.Length;
				m_keySequence.Append(keyChar);

				ArrayList matches = new ArrayList();
				FindObjectsByKey(m_keySequence.ToString(), matches);

				// On no match the typed character is removed again, leaving the sequence as it
				// was; the key is swallowed only when it is an Alt+number-range key.
				if (matches.Count == 0)
				{
					m_keySequence.Remove(previousLength, 1);
					m_altnumPressed = altNumKey;
					m_showKeyTipsTimer.Enabled = false;
					return m_altnumPressed;
				}

				// A single match whose full text has been typed activates its object. Example:
				// typing "0" matches "01" to "09", "0A" and so on and only hides the rest; typing
				// "9" next leaves "09", whose length 2 equals the sequence length.
				if (matches.Count == 1 && (matches[0] as KeyTipPanel).KeyTipText.Length == m_keySequence.Length)
				{
					KeyTipPanel panel = matches[0] as KeyTipPanel;
					PopupMenuBar popup = null;

					// A tab switches the active category. When minimized, the category opens in a
					// popup, so the ignore flag stops AfterShowPopupMenu from ending the mode, and
					// the popup's internal control becomes the context.
					if (panel.RelatedObject is CategoryPanel)
					{
						ClearKeyTips();
						if (m_ribbon.Minimized)
							m_ignoreOnShowPopupMenu = true;

						m_ribbon.ActiveCategory = (CategoryPanel)panel.RelatedObject;

						if (m_ribbon.Minimized)
						{
							popup = Toolbar.CurrentPopupMenu;
							m_keyTipContext = popup.GetInternalControl();
						}
						else
						{
							m_keyTipContext = m_ribbon.ActiveCategory;
						}
						m_ribbon.ActiveCategory.RelatedTabCommandObject.ActiveKeyTipMode = true;
					}
					else if (panel.RelatedObject is ToolbarButton)
					{
						ToolbarButton btn = (ToolbarButton)panel.RelatedObject;
						ToolbarMenuButton menuButton = btn as ToolbarMenuButton;
						ToolbarFocusableButton focusableButton = btn as ToolbarFocusableButton;
						ToolbarGalleryButton galleryButton = btn as ToolbarGalleryButton;

						// For a disabled button the typed sequence is dropped and the key
						// swallowed, while the mode and context stay as they are.
						if (btn != null && !btn.Enabled)
						{
							m_keySequence.Remove(0, m_keySequence.Length);
							return true;
						}

						ClearKeyTips();

						// A focusable button enters editing. Non-gallery buttons end the mode at
						// once; a gallery button stays in the mode and is remembered so leaving
						// the context or the mode ends its editing.
						if (focusableButton != null)
						{
							ClearKeyTips();
							focusableButton.BeginEdit(true);
							if (galleryButton == null)
							{
								SetKeyTipMode(false, true);
								return true;
							}
							m_btnInEditMode = focusableButton;
						}

						// A menu button opens its popup when it has no split keytip or when the
						// typed sequence is its split keytip; typing its main keytip instead
						// executes its command below.
						bool showMenu = menuButton != null &&
							((menuButton.KeyTipSplit != null && menuButton.KeyTipSplit == m_keySequence.ToString()) ||
							string.IsNullOrEmpty(menuButton.KeyTipSplit));
						if (showMenu)
							popup = ShowPopupMenu(menuButton);

						// Without a popup the mode ends and the command runs: the bar chain is
						// hidden first, then the command is raised, then the chain is closed.
						if (popup == null)
						{
							SetKeyTipMode(false, true);
							CommandBar parentBar = btn.ParentCommandBar;
							if (parentBar != null && !parentBar.IsDisposed && !parentBar.Disposing)
							{
								parentBar.HideChain(null);
								parentBar.RaiseExecuteCommand(new ExecuteCommandEventArgs(btn, btn.ID));
								parentBar.CloseChain(null, false);
							}
							return true;
						}

						// For the main panel or the customize button's popup, the tab's keytip
						// highlight is switched off.
						if (popup is MainRibbonPanel || menuButton is QATCustomizeButton)
							m_ribbon.ActiveCategory.RelatedTabCommandObject.ActiveKeyTipMode = false;
					}

					// The sequence is reset and the tips of the new context are shown;
					// ClearKeyTips ran earlier on both paths, so DisplayKeyTips does not return
					// early.
					m_keySequence.Remove(0, m_keySequence.Length);
					DisplayKeyTips(false);
					return true;
				}

				// Partial match: non-matching panels are hidden and marked Hidden, which keeps
				// them out of further matching in FindObjectsByKey.
				for (int i = 0; i < m_lstKeyTipPanels.Count; i++)
				{
					KeyTipPanel panel = m_lstKeyTipPanels[i] as KeyTipPanel;
					if (!matches.Contains(panel))
					{
						panel.Visible = false;
						panel.Hidden = true;
					}
				}
				return true;
			}

			// Outside keytip handling the key only records whether it belongs to an Alt+number
			// combination, so the following Alt release does not start the mode.
			m_altnumPressed = altNumKey;
			if (altNumKey)
				m_showKeyTipsTimer.Enabled = false;
			return false;
		}

		/// <summary>
		/// Processes the key up message
		/// </summary>
		protected bool ProcessKeyUp(ref Message m)
		{
			int keyCode = (int)m.WParam;

			// Alt and F10 releases drive the mode; other keys only reach the Alt+number check at
			// the end.
			if (keyCode == (int)Keys.Menu || keyCode == (int)Keys.F10)
			{
				if (!m_ribbon.Parent.ContainsFocus)
					return false;

				// The release that ends an Alt+number combination clears the flag and changes
				// nothing else.
				if (m_altnumPressed)
				{
					m_altnumPressed = false;
					return false;
				}

				// The previously focused window is saved once per session, so SetKeyTipMode can
				// hand focus back when the mode ends; the ribbon then takes the focus.
				if (m_focusedControl == IntPtr.Zero)
				{
					m_focusedControl = Win32API.GetFocus();
					// Where GetFocus knows no window (under Mono), the form's focused control is kept
					// instead.
					if (m_focusedControl == IntPtr.Zero)
					{
						ContainerControl container = m_ribbon.FindForm();
						Control focused = null;
						// Follows ActiveControl down through nested containers to the innermost
						// focused control.
						while (container != null && container.ActiveControl != null)
						{
							focused = container.ActiveControl;
							container = focused as ContainerControl;
						}
						if (focused != null)
							m_focusedControl = focused.Handle;
					}
					m_ribbon.Focus();
				}

				// The Alt press closed a popup, so this release is consumed without starting the
				// mode.
				if (m_closePopup)
				{
					m_closePopup = false;
					return false;
				}

				if (Toolbar.CurrentPopupMenu != null && !Toolbar.CurrentPopupMenu.IsDisposed &&
					!Toolbar.CurrentPopupMenu.Disposing && keyCode == (int)Keys.F10 && !m_keyTipMode)
				{
					Toolbar.CurrentPopupMenu.CloseChain(null, false);
					if (Toolbar.m_currentMiniToolbar != null)
						Toolbar.m_currentMiniToolbar.CloseChain(null, false);
				}

				// Releases are counted. The first Alt release starts the mode and shows the tips
				// at once, without waiting for the timer; a second release ends it, resets the
				// count and, for Alt only, closes any open popup.
				m_altPressCount++;
				if (m_altPressCount > 1)
				{
					SetKeyTipMode(false, true);
					m_altPressCount = 0;

					if (Toolbar.CurrentPopupMenu != null && !Toolbar.CurrentPopupMenu.IsDisposed &&
						!Toolbar.CurrentPopupMenu.Disposing && keyCode != (int)Keys.F10)
					{
						Toolbar.CurrentPopupMenu.CloseChain(null, false);
						if (Toolbar.m_currentMiniToolbar != null)
							Toolbar.m_currentMiniToolbar.CloseChain(null, false);
					}
				}
				else
				{
					SetKeyTipMode(true, true);
					DisplayKeyTips(false);
				}
			}

			// Any release while an Alt+number combination is recorded ends the mode.
			if (m_altnumPressed)
			{
				SetKeyTipMode(false, true);
				m_altPressCount = 0;
			}
			return false;
		}

		/// <summary>
		/// Raises the KeyTipModeChanged event
		/// </summary>
		protected virtual void OnKeyTipModeChanged(EventArgs e)
		{
			// Copying the delegate first keeps the null check and the call on the same list of
			// handlers.
			EventHandler handler = KeyTipModeChanged;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Finds the visible keytips that match the typed key sequence
		/// </summary>
		protected void FindObjectsByKey(string str, ArrayList lst)
		{
			// Matching compares only the first one or two characters and ignores hidden panels, so
			// keytips are effectively at most two characters. Example: "0" matches "00", "01" and
			// "0A"; "0A" matches only "0A"; once two characters are typed, one-character tips drop
			// out. The sequence must not be empty.
			for (int i = 0; i < m_lstKeyTipPanels.Count; i++)
			{
				KeyTipPanel panel = m_lstKeyTipPanels[i] as KeyTipPanel;
				if (panel.Hidden || string.IsNullOrEmpty(panel.KeyTipText) || panel.KeyTipText[0] != str[0])
					continue;

				if (str.Length == 2 && (panel.KeyTipText.Length == 1 || panel.KeyTipText[1] != str[1]))
					continue;

				lst.Add(panel);
			}
		}

		/// <summary>
		/// Moves the keytip context one level up
		/// </summary>
		/// <returns><b>true</b> if a popup menu was closed</returns>
		protected bool NavigateContextUp()
		{
			bool result = false;

			// A gallery button left in edit mode by a keytip ends editing before the context
			// changes.
			if (m_btnInEditMode != null)
			{
				m_btnInEditMode.EndEdit(false);
				m_btnInEditMode = null;
			}

			CommandBar contextBar = m_keyTipContext as CommandBar;
			if (contextBar != null)
				contextBar.ChangeHighlightedButton(null);

			// At ribbon level there is no level above, so the mode ends.
			if (m_keyTipContext == null || m_keyTipContext.Equals(m_ribbon))
			{
				SetKeyTipMode(false, true);
				return false;
			}

			if (m_keyTipContext is CategoryPanel)
			{
				m_keyTipContext = m_ribbon;
				m_ribbon.ChangeHighlightedButton(null);
			}
			else if (m_keyTipContext is PopupMenuBar)
			{
				PopupMenuBar popup = (PopupMenuBar)m_keyTipContext;
				CommandBar parentBar = popup.ParentMenuButton.ParentCommandBar;

				// The popup's parent bar decides the new context: a category item leads to its
				// category panel, a button group panel to the panel two levels up, the quick
				// access toolbar to the ribbon, and anything else, such as a parent menu, to that
				// bar itself.
				if (parentBar is CategoryItem)
					m_keyTipContext = parentBar.Parent;
				else if (parentBar is ButtonGroupPanel)
					m_keyTipContext = parentBar.Parent.Parent;
				else if (parentBar is QuickAccessToolbar)
					m_keyTipContext = m_ribbon;
				else
					m_keyTipContext = parentBar;

				popup.Close(true);
				result = true;
			}

			// The tips are always rebuilt for the new context; ClearKeyTips must run first so
			// DisplayKeyTips does not return early.
			ClearKeyTips();
			DisplayKeyTips(false);
			return result;
		}

		/// <summary>
		/// Shows the popup menu of the given button and makes it the keytip context
		/// </summary>
		protected PopupMenuBar ShowPopupMenu(ToolbarMenuButton menuBtn)
		{
			PopupMenuBar popup = null;
			if (menuBtn != null)
			{
				// The flag is set before the popup opens, so the AfterShowPopupMenu event raised
				// by this opening does not end the mode.
				m_ignoreOnShowPopupMenu = true;
				popup = menuBtn.ShowPopupMenu();
				if (popup != null)
				{
					menuBtn.ParentCommandBar.ChangeHighlightedButton(menuBtn);
					if (popup.ItemCollection.Count > 0)
						popup.ChangeHighlightedButton(popup.ItemCollection[0] as ToolbarButton);

					// The popup is repainted immediately after its highlight changes.
					popup.Invalidate();
					popup.Update();
					popup.InitiatedByKeyboard = true;
					m_keyTipContext = popup;
				}
			}
			return popup;
		}

		/// <summary>
		/// Adds a keytip for the given button
		/// </summary>
		protected void AddKeyTip(ToolbarButton btn, string tipText, bool split)
		{
			if (btn == null || !btn.Visible || btn.IsSeparator || string.IsNullOrEmpty(tipText))
				return;

			// Panels are cached per button text and keytip text, so a button's main and split tips
			// with different texts get separate panels that are reused across sessions; a disposed
			// panel is replaced.
			string key = btn.ToString() + tipText;
			KeyTipPanel panel = (KeyTipPanel)m_keyTipPanels[key];
			if (panel == null || panel.IsDisposed)
			{
				panel = new KeyTipPanel(btn, tipText);
				m_keyTipPanels[key] = panel;
			}
			panel.SetRelatedObject(btn);

			Rectangle rect;
			if (split)
				rect = btn.GetKeyTipRectSplit(panel.PreferredSize);
			else
				rect = btn.GetKeyTipRect(panel.PreferredSize);

			// A button that reports an empty rectangle gets no tip, and its panel is disposed, so
			// it will be recreated next time.
			if (!rect.IsEmpty)
			{
				panel.SetLocation(rect.Location);
				m_lstKeyTipPanels.Add(panel);
			}
			else
			{
				panel.Dispose();
			}
		}

		/// <summary>
		/// Switches the KeyTip mode
		/// </summary>
		/// <param name="value">The new mode</param>
		/// <param name="withTimer">If <b>true</b>, the keytips are displayed after the timer delay</param>
		protected void SetKeyTipMode(bool value, bool withTimer)
		{
			// Work is only done on a real change. While the ribbon is hidden the mode cannot
			// change and the Alt counter is reset.
			if (value != m_keyTipMode)
			{
				if (m_ribbon.HideRibbon)
				{
					m_altPressCount = 0;
					return;
				}

				m_keyTipMode = value;
				ClearKeyTips();
				m_keySequence.Remove(0, m_keySequence.Length);
				// Entering the mode always starts at ribbon level; leaving drops the context,
				// which also makes a later DisplayKeyTips call do nothing.
				m_keyTipContext = m_keyTipMode ? m_ribbon : null;

				// With the timer, the tips wait for the tick when turning on; without it, they are
				// shown now.
				if (withTimer)
					m_showKeyTipsTimer.Enabled = m_keyTipMode;
				else
					DisplayKeyTips(false);

				if (!m_keyTipMode)
					m_altPressCount = 0;

				if (m_btnInEditMode != null)
				{
					m_btnInEditMode.EndEdit(false);
					m_btnInEditMode = null;
				}

				OnKeyTipModeChanged(new EventArgs());

				// The AfterShowPopupMenu handler is attached on entry and detached on exit, so a
				// popup opened by other means while the mode is on ends it.
				if (m_keyTipMode)
				{
					m_ribbon.ParentCommandBarManager.AfterShowPopupMenu += AfterShowPopupMenu;
					if (m_ribbon.ActiveCategory != null)
						m_ribbon.ActiveCategory.RelatedTabCommandObject.ActiveKeyTipMode = true;
				}
				else
				{
					m_ribbon.ParentCommandBarManager.AfterShowPopupMenu -= AfterShowPopupMenu;
					if (m_ribbon.ActiveCategory != null)
						m_ribbon.ActiveCategory.RelatedTabCommandObject.ActiveKeyTipMode = false;
				}
			}

			// Focus is handed back whenever the mode is turned off, even if it was already off, as
			// long as a window was saved.
			if (!value && m_focusedControl != IntPtr.Zero)
			{
				Control control = Control.FromHandle(m_focusedControl);
				if (control != null)
					control.Focus();
				m_focusedControl = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Filters the keyboard and mouse messages
		/// </summary>
		public virtual bool PreFilterMessage(ref Message m)
		{
			// Only the key handlers can swallow a message; losing activation, mouse clicks and the
			// wheel end the mode but still pass through.
			switch (m.Msg)
			{
				case WM_KEYDOWN:
				case WM_SYSKEYDOWN:
					return ProcessKeyDown(ref m);

				case WM_KEYUP:
				case WM_SYSKEYUP:
					return ProcessKeyUp(ref m);

				case WM_ACTIVATEAPP:
					if (m.WParam == IntPtr.Zero)
						SetKeyTipMode(false, true);
					break;

				case WM_MOUSEACTIVATE:
				case WM_NCLBUTTONDOWN:
				case WM_NCRBUTTONDOWN:
				case WM_LBUTTONDOWN:
				case WM_RBUTTONDOWN:
				case WM_MOUSEWHEEL:
					SetKeyTipMode(false, true);
					break;
			}
			return false;
		}

		/// <summary>
		/// The filter is processed before the others
		/// </summary>
		public virtual bool IsFirstPriority()
		{
			return true;
		}

		private void ShowKeyTipsTimerTick(object sender, EventArgs e)
		{
			// The timer is one-shot: it stops on its first tick and shows the tips only if the
			// ribbon is active and no Alt+number combination is in progress.
			m_showKeyTipsTimer.Enabled = false;
			if (m_ribbon != null && m_ribbon.IsActive() && !m_altnumPressed)
				DisplayKeyTips(false);
		}

		private void AfterShowPopupMenu(object sender, ShowPopupMenuEventArgs e)
		{
			// A popup opened by anything other than this manager ends the mode; the ignore flag
			// applies to a single event and is cleared here.
			if (!m_ignoreOnShowPopupMenu)
				SetKeyTipMode(false, true);
			m_ignoreOnShowPopupMenu = false;
		}

		private void ReleaseResources()
		{
			// Unregistering stops PreFilterMessage from being called, and detaching the handler
			// keeps a late tick from reaching this manager.
			MessageFilter.GetInstance().UnRegisterObject(this);
			m_showKeyTipsTimer.Tick -= ShowKeyTipsTimerTick;
		}

		/// <summary>
		/// Releases the resources used by the KeyTipManager
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally block disposes the timer even if unregistering throws.
				try
				{
					ReleaseResources();
				}
				finally
				{
					m_showKeyTipsTimer.Dispose();
				}
			}
		}

		/// <summary>
		/// Releases the resources used by the KeyTipManager
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion Methods
	}
}
