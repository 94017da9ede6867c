/*
 * A drop-down color picker with three tab pages: a list of system colors, a list of web colors and
 * a custom color panel. Before the popup is shown, the owner fills in the remembered overall
 * color, the color for each page and the page index. OnCreateControl then pushes these into the
 * child controls. When the user picks a color, CompleteSelection or the panel command handler
 * writes the choice back into those properties. It then raises OnCommandSent, so the owner can
 * read them, and then OnPopupClose. Dispose detaches the handlers before disposing the children.
 */
using FenvaVo.Controls.Shared;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Controls.PropertyList
{
    public partial class ColorPopup : PopupBase
	{
		/// <summary>
		/// List box placed on the system page in OnCreateControl.
		/// </summary>
		private readonly ColorSet			m_sysColors;
		/// <summary>
		/// List box placed on the web page in OnCreateControl.
		/// </summary>
		private readonly ColorSet			m_webColors;
		private readonly ColorPanel			m_colorPanel;
		// Pages
		private readonly TabPage				m_sysPage;
		private readonly TabPage				m_webPage;
		private readonly TabPage				m_custPage;

		private readonly System.Collections.ArrayList	m_colorSelectors;
		private readonly TabControl			m_tabControl;

		/// <summary>
		/// Color chosen on whichever page was used last; the owner reads it through SelectedColor
		/// after OnCommandSent.
		/// </summary>
		private Color				m_selectColor;
		/// <summary>
		/// The three per-page colors are kept apart so each page can show its own previous choice
		/// when the popup is opened again.
		/// </summary>
		private Color				m_selectSysColor;
		private Color				m_selectWebColor;
		private Color				m_selectCustomColor;
		private int					m_selectPageIndex;

		/// <summary>
		/// Unsubscribes the popup's handlers from the tab control, both lists and the panel, so
		/// those controls no longer reference this popup. Dispose calls it first.
		/// </summary>
		private void disEventHandlers()
		{
			m_tabControl.SelectedIndexChanged -= new EventHandler(OnTabSelectedIndexChanged);

			m_sysColors.MouseUp  -= new System.Windows.Forms.MouseEventHandler(OnListMouseUp);
			m_webColors.MouseUp  -= new System.Windows.Forms.MouseEventHandler(OnListMouseUp);
			m_sysColors.KeyDown  -= new System.Windows.Forms.KeyEventHandler(OnListKeyPress);
			m_webColors.KeyDown  -= new System.Windows.Forms.KeyEventHandler(OnListKeyPress);

			m_colorPanel.ExecuteCommand -= new ExecuteCommandEventHandler(OnCustomColorExecuteCommand);
			m_colorPanel.BeforeShowColorDialog -= new CancelEventHandler(OnBeforeShowColorDialog);

			GC.KeepAlive(this);
		}

		public Color SelectedColor
		{
			set { m_selectColor = value; }
			get { return m_selectColor; }
		}

		public Color SelectedSysColor
		{
			set { m_selectSysColor = value; }
			get { return m_selectSysColor; }
		}

		public Color SelectedWebColor
		{
			set { m_selectWebColor = value; }
			get { return m_selectWebColor; }
		}

		public Color SelectedCustomColor
		{
			set { m_selectCustomColor = value; }
			get { return m_selectCustomColor; }
		}

		public int SelectedPageIndex
		{
			set { m_selectPageIndex = value; }
			get { return m_selectPageIndex; }
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// Any exception during setup is swallowed, so the popup can still appear with only
			// part of this configuration applied.
			try
			{
				// The lists get their remembered colors before they are parented and created,
				// because ColorSet selects SelectedColor while it fills itself on creation.
				m_webColors.SelectedColor = SelectedWebColor;
				m_sysColors.SelectedColor = SelectedSysColor;

				m_sysColors.Parent = m_sysPage;
				m_webColors.Parent = m_webPage;
				m_colorPanel.Parent = m_custPage;
				m_sysColors.Visible = true;
				m_webColors.Visible = true;
				m_custPage.Visible  = true;
				m_colorPanel.Visible = true;
				m_colorPanel.Dock = DockStyle.Fill;
				// A 23x23 base size for the panel's color cells, scaled by the global visual
				// settings.
				m_colorPanel.PreferredObjectSize = FenvaVo.Shared.GlobalVisualSettings.Scale(new Size(23,23));
				m_colorPanel.ObjectAreaPadding = new Padding(6,4,0,0);
				m_colorPanel.AutoSize = true;
				m_colorPanel.DefaultInit(ColorObjectStyle.ColorAt, true);
				m_colorPanel.AdjustLayout();
				m_colorPanel.SelectedColor = SelectedCustomColor;
				m_colorPanel.IsDialogControl = true;

				m_tabControl.Dock = DockStyle.Fill;
				m_tabControl.Parent = this;
				// Reopens the page that was active when the last choice was made.
				m_tabControl.SelectedIndex = SelectedPageIndex;
				if (m_tabControl.SelectedTab != null)
				{
					m_tabControl.SelectedTab.Focus();
				}
			}
			catch (Exception)
			{
			}

			GC.KeepAlive(this);
        }

		/// <summary>
		/// Returns false only for tab index 0 and true for any other index; it changes nothing.
		/// PropertyListColorItem.OnDblClick falls back to the base double-click when it gets false.
		/// </summary>
		public virtual bool SelectNextColor(int tabIndex, Color currentValue)
		{
			if (tabIndex == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Forward Tab moves to the next page and wraps around: with 3 pages at index 2, num
		/// becomes 3, which exceeds 2, so it resets to 0. Shift+Tab changes nothing, but both
		/// directions return true, so the key is always consumed.
		/// </summary>
		protected override bool ProcessTabKey(bool forward)
		{
			if (forward)
			{
				// Change selected tab page
				int num = m_tabControl.SelectedIndex;
				num = num + 1;

				if (num < 0)
				{
					num = m_tabControl.TabCount - 1;
				}

				if (num > (m_tabControl.TabCount - 1))
				{
					num = 0;
				}

				m_tabControl.SelectedIndex = num;
			}

			GC.KeepAlive(this);
			return true;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);

			// When the popup becomes visible, focus goes to the first control of the current page,
			// so keys reach the list at once.
			if (Visible && m_tabControl.SelectedTab.Controls.Count > 0)
			{
				m_tabControl.SelectedTab.Controls[0].Focus();
			}


			GC.KeepAlive(this);
        }

        private void OnListMouseUp(object sender, MouseEventArgs e)
		{
			CompleteSelection((ListBox) sender);
		}

		/// <summary>
		/// Escape (27) closes the popup without committing a color; Enter (13) commits the
		/// highlighted item. Other keys stay unhandled, so the list keeps its normal arrow-key
		/// navigation.
		/// </summary>
		private void OnListKeyPress(object sender, KeyEventArgs e)
		{
			e.Handled = false;
			if (e.KeyValue == 27) // Escape
			{
				e.Handled = true;
				OnPopupClose(new EventArgs());
			}
			else if (e.KeyValue == 13) // Enter
			{
				CompleteSelection((ListBox) sender);
				e.Handled = true;
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// After a page switch, focus moves into the page's first control so keyboard selection
		/// keeps working.
		/// </summary>
		private void OnTabSelectedIndexChanged(object sender, EventArgs e)
		{
			m_tabControl.SelectedTab.Focus();
			if (m_tabControl.SelectedTab.Controls.Count > 0)
			{
				m_tabControl.SelectedTab.Controls[0].Focus();
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// A non-null command object commits its color as both the overall and the custom color and
		/// records page index 0. The popup closes in every case, including when no object arrives.
		/// </summary>
		private void OnCustomColorExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			ColorObject obj = (ColorObject)e.CommandObject;

			if (obj != null)
			{
				SelectedColor           = obj.ColorValue;
				SelectedCustomColor		= obj.ColorValue;
				SelectedPageIndex		= 0;

				OnCommandSent(new EventArgs());
			}

			OnPopupClose(new EventArgs());
        }

		/// <summary>
		/// Hides the popup while the panel's color dialog is shown.
		/// </summary>
		private void OnBeforeShowColorDialog(object sender, CancelEventArgs e)
		{
			Visible = false;
		}

		/// <summary>
		/// Does nothing when no item is highlighted. Otherwise it stores the color both overall and
		/// for the matching list, and records the current page. OnCommandSent fires before
		/// OnPopupClose, so the owner reads the values while the popup still exists.
		/// </summary>
		private void CompleteSelection(ListBox lb)
		{
			if (lb.SelectedIndex < 0)
			{
				return;
			}

			SelectedColor = (Color)lb.Items[lb.SelectedIndex];

			if (lb.Equals(m_sysColors))
			{
				SelectedSysColor = SelectedColor;
			}

			if (lb.Equals(m_webColors))
			{
				SelectedWebColor = SelectedColor;
			}

			SelectedPageIndex = m_tabControl.SelectedIndex;

			OnCommandSent(new EventArgs());
			OnPopupClose(new EventArgs());
        }

		#region IDisposable Members


		/// <summary>
		/// With disposing true, the return inside try still runs the finally chain:
		/// base.Dispose(true), then the tab control, the three pages, the panel and both lists.
		/// Nesting each step in a finally means a throwing Dispose does not stop the later ones.
		/// The return skips base.Dispose(false), which only the finalizer path reaches.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
        {
			if (disposing)
			{
				try
				{
					disEventHandlers();
					return;
				}
				finally
				{
					try
					{
						// Dispose of managed resources, if the Dispose method was invoked explicitly.
						//If Disposing equals true, dispose all managed and unmanaged resources

						// call base class Dispose(bool disposing)
						base.Dispose( true );
					}
					finally
					{
						try
						{
							
							m_tabControl.Dispose();
							
							
						}
						finally
						{
							try
							{
								m_custPage.Dispose();
								
								
							}
							finally
							{
								try
								{
									
									m_webPage.Dispose();
									
								}
								finally
								{
									try
									{
										m_sysPage.Dispose();
									}
									finally
									{
										try
										{
										
											
											m_colorPanel.Dispose();
											
										}
										finally
										{
											try
											{
										
												m_webColors.Dispose();
											}
											finally
											{
												try
												{
										
													m_sysColors.Dispose();
												}
												finally
												{
												}
											}
										}
									}
								}
							}
						}
					}

				}
            }


			//If disposing equals false, then called by finalizer, and dispose only unmanaged resources
			base.Dispose(false);
		}

		#endregion
	}
}
