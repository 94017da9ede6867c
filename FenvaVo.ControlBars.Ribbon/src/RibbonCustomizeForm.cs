using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using FenvaVo.ControlBars;
using FenvaVo.Shared.Localization;

namespace FenvaVo.ControlBars.Ribbon
{
	/// <summary>
	/// The "Customize" page of the ribbon options: the commands of the ribbon's categories on the
	/// left, the quick access toolbar's on the right, with buttons to add, remove and reset them
	/// and a check box that puts the toolbar below the ribbon. Its one panel (Dock Fill) is what
	/// RibbonOptionsDialog.AddForm takes.
	/// </summary>
	public class RibbonCustomizeForm : Form
	{
		private readonly RibbonControl m_ribbon;
		private readonly Panel m_panel = new Panel();
		private readonly ComboBox m_comboSource = new ComboBox();
		private readonly ListBox m_listCommands = new ListBox();
		private readonly ListBox m_listQAT = new ListBox();
		private readonly Button m_btnAdd = new Button();
		private readonly Button m_btnRemove = new Button();
		private readonly Button m_btnReset = new Button();
		private readonly CheckBox m_checkBelow = new CheckBox();

		/// <summary>
		/// The lists stay empty until InitializeCustomizePanel runs, so the page is not usable
		/// straight after construction.
		/// </summary>
		public RibbonCustomizeForm(RibbonControl ribbon)
		{
			m_ribbon = ribbon;
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_FRM_TITLE", culture);
			ClientSize = new Size(640, 420);
			// Sized before its anchored children are added, so that docking it moves them with it.
			m_panel.Size = ClientSize;
			m_panel.Dock = DockStyle.Fill;
			Label label = new Label();
			label.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_CHOOSECMD_TEXT", culture);
			label.SetBounds(8, 8, 260, 18);
			m_comboSource.DropDownStyle = ComboBoxStyle.DropDownList;
			m_comboSource.DisplayMember = "Text";
			m_comboSource.SetBounds(8, 28, 260, 21);
			m_comboSource.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			m_listCommands.SetBounds(8, 56, 260, 300);
			m_listCommands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			m_btnAdd.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_ADD_BUTTON", culture);
			m_btnAdd.SetBounds(276, 140, 90, 24);
			m_btnRemove.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_REMOVE_BUTTON", culture);
			m_btnRemove.SetBounds(276, 172, 90, 24);
			Label labelQAT = new Label();
			labelQAT.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_QAT_CHECK", culture);
			labelQAT.SetBounds(374, 8, 260, 18);
			m_listQAT.SetBounds(374, 56, 260, 300);
			m_listQAT.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_btnReset.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_RESETQAT_BUTTON", culture);
			m_btnReset.SetBounds(374, 362, 90, 24);
			m_btnReset.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_checkBelow.Text = LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_MSG2", culture);
			m_checkBelow.SetBounds(8, 366, 340, 20);
			m_checkBelow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			m_panel.Controls.AddRange(new Control[] { label, m_comboSource, m_listCommands, m_btnAdd, m_btnRemove, labelQAT, m_listQAT, m_btnReset, m_checkBelow });
			Controls.Add(m_panel);

			// The first entry of the combo is the "all commands" string, not a CategoryPanel, so
			// FillCommands passes null for it.
			m_comboSource.SelectedIndexChanged += delegate { FillCommands(); };
			m_btnAdd.Click += delegate { AddSelected(); };
			m_btnRemove.Click += delegate { RemoveSelected(); };
			m_btnReset.Click += delegate
			{
				// The ribbon is laid out and repainted after Reset so the toolbar on screen
				// matches the list refilled below.
				m_ribbon.QAT.Reset();
				m_ribbon.AdjustLayout();
				m_ribbon.Invalidate();
				FillQAT();
			};
			// The check box means "below", so it holds the inverse of IsQATAboveRibbon; it writes
			// to the ribbon at once, not on closing the dialog.
			m_checkBelow.CheckedChanged += delegate { m_ribbon.IsQATAboveRibbon = !m_checkBelow.Checked; };
		}

		/// <summary>The ribbon the page customizes.</summary>
		public RibbonControl Ribbon
		{
			get { return m_ribbon; }
		}

		/// <summary>Fills the lists from the ribbon (called when the page is put into the options dialog).</summary>
		public void InitializeCustomizePanel()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// Clearing the items sets the selected index to -1, so setting it to 0 below always
			// raises SelectedIndexChanged and fills the command list.
			m_comboSource.Items.Clear();
			m_comboSource.Items.Add(LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_STRING_ALLCMD", culture));
			for (int i = 0; i < m_ribbon.CategoryCollection.Count; i++)
			{
				m_comboSource.Items.Add(m_ribbon.CategoryCollection[i]);
			}
			m_comboSource.SelectedIndex = 0;
			// Setting Checked here fires CheckedChanged only when the value changes, and that
			// writes back the same value the ribbon already has.
			m_checkBelow.Checked = !m_ribbon.IsQATAboveRibbon;
			FillQAT();
		}

		private void FillCommands()
		{
			m_listCommands.Items.Clear();
			foreach (ToolbarButton button in m_ribbon.GetCommandButtons(m_comboSource.SelectedItem as CategoryPanel))
			{
				m_listCommands.Items.Add(new CommandItem(button));
			}
		}

		private void FillQAT()
		{
			m_listQAT.Items.Clear();
			for (int i = 0; i < m_ribbon.QAT.ItemCollection.Count; i++)
			{
				ToolbarButton button = (ToolbarButton)m_ribbon.QAT.ItemCollection[i];
				// Hidden toolbar buttons are left out, so list positions do not match
				// ItemCollection positions; each entry carries its button instead.
				if (button.Visible)
				{
					m_listQAT.Items.Add(new CommandItem(button));
				}
			}
		}

		private void AddSelected()
		{
			CommandItem item = m_listCommands.SelectedItem as CommandItem;
			if (item != null)
			{
				m_ribbon.AddButtonToQAT(item.Button);
				// Refilling the list drops its selection.
				FillQAT();
			}
		}

		private void RemoveSelected()
		{
			CommandItem item = m_listQAT.SelectedItem as CommandItem;
			if (item != null)
			{
				m_ribbon.RemoveButtonFromQAT(item.Button);
				FillQAT();
			}
		}

		/// <summary>A command in the lists, shown by its text without mnemonics.</summary>
		private sealed class CommandItem
		{
			public readonly ToolbarButton Button;

			public CommandItem(ToolbarButton button)
			{
				Button = button;
			}

			public override string ToString()
			{
				// Every ampersand is removed, including a doubled one; null text shows as an empty
				// entry.
				return (Button.Text ?? "").Replace("&", "");
			}
		}
	}
}
