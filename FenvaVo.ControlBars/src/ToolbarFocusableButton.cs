using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A toolbar button with an editor control (a text box, a combo box): the bar draws the
	/// button with its ControlText; clicking it (or Tab from the keyboard) shows the editor over
	/// the text and gives it the focus. Enter ends the edit and runs the command, Escape ends it
	/// and restores the text, a click elsewhere ends it as ExecuteCommandOnLostFocus says.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ToolbarFocusableButton : ToolbarBaseControlButton, IMessageFilter
	{
		protected string m_controlText = "";
		protected int m_EditBoxWidth = DefaultWidth;
		private bool m_popupMode;
		private bool m_editing;
		private string m_textBeforeEdit = "";
		private bool m_executeCommandOnLostFocus = true;
		private bool m_hooked;

		/// <summary>
		/// Occurs when the text of the button changes.
		/// </summary>
		public event EventHandler ControlTextChanged;

		public ToolbarFocusableButton()
		{
			Init();
		}

		protected ToolbarFocusableButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			try
			{
				m_controlText = info.GetString("ControlText");
			}
			catch (SerializationException)
			{
				m_controlText = "";
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ControlText", m_controlText);
		}

		#region Properties

		/// <summary>
		/// Gets or sets the text of the button's editor.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue("")]
		public virtual string ControlText
		{
			get { return m_controlText; }
			set
			{
				string text = value == null ? "" : value;
				if (text != m_controlText)
				{
					m_controlText = text;
					if (m_embeddedControl != null && !m_editing)
					{
						m_embeddedControl.Text = text;
					}
					Redraw();
					OnControlTextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the editor control of the button.
		/// </summary>
		[Browsable(false)]
		public Control FocusableControl
		{
			get { return EmbeddedControl; }
		}

		/// <summary>
		/// Gets or sets whether the button opens its editor in a popup instead of in place.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public bool PopupMode
		{
			get { return m_popupMode; }
			set
			{
				if (m_popupMode != value)
				{
					m_popupMode = value;
					OnPropertyChanged(new PropertyChangedEventArgs("PopupMode"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the editor part of the button.
		/// </summary>
		[Category("FenvaVo")]
		public int EditBoxWidth
		{
			get { return m_EditBoxWidth; }
			set
			{
				if (value > 0 && value != m_EditBoxWidth)
				{
					m_EditBoxWidth = value;
					Toolbar bar = ParentCommandBar as Toolbar;
					if (bar != null)
					{
						bar.UpdateToolbarSize();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether leaving the editor by clicking elsewhere runs the command.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(true)]
		public bool ExecuteCommandOnLostFocus
		{
			get { return m_executeCommandOnLostFocus; }
			set { m_executeCommandOnLostFocus = value; }
		}

		/// <summary>
		/// Gets whether the editor is shown.
		/// </summary>
		[Browsable(false)]
		public bool IsEditing
		{
			get { return m_editing; }
		}

		public override bool CanExecuteDefaultCommand
		{
			get { return true; }
		}

		#endregion

		#region Editing

		/// <summary>
		/// Shows the editor over the text of the button, with the button's text, and gives it the
		/// focus.
		/// </summary>
		public virtual void BeginEdit(bool byTab)
		{
			CommandBar bar = ParentCommandBar;
			if (bar == null || !Enabled || IsCustomizeMode() || GlobalSettings.DesignMode)
			{
				return;
			}
			Control control = EmbeddedControl;
			if (control == null)
			{
				return;
			}
			Control container = bar.IsComponentMode ? bar.VisibleContainer : bar;
			if (control.Parent != container)
			{
				control.Parent = container;
			}
			AdjustRect();
			HookControl(true);
			m_textBeforeEdit = m_controlText;
			if (!m_editing)
			{
				control.Text = m_controlText;
			}
			m_editing = true;
			control.Visible = true;
			control.BringToFront();
			control.Focus();
			MessageFilter.GetInstance().RegisterObject(this);
			Toolbar toolbar = bar as Toolbar;
			if (toolbar != null && byTab)
			{
				toolbar.SetCapturedButton(this);
			}
			Redraw();
		}

		/// <summary>
		/// Hides the editor and keeps its text; with executeCommand the command of the button
		/// runs.
		/// </summary>
		public virtual void EndEdit(bool executeCommand)
		{
			if (!m_editing)
			{
				return;
			}
			m_editing = false;
			MessageFilter.GetInstance().UnRegisterObject(this);
			Control control = m_embeddedControl;
			if (control != null)
			{
				string text = control.Text;
				control.Visible = false;
				if (text != m_controlText)
				{
					m_controlText = text;
					OnControlTextChanged(EventArgs.Empty);
				}
			}
			CommandBar bar = ParentCommandBar;
			if (bar != null && bar.ParentCommandBarManager != null)
			{
				bar.ParentCommandBarManager.SyncCommandObjects(this);
			}
			Redraw();
			if (executeCommand && bar != null)
			{
				bar.ExecuteButtonCommand(this);
			}
		}

		/// <summary>
		/// Ends the edit because Tab moved the focus on.
		/// </summary>
		public virtual void EndEditByTab()
		{
			EndEdit(m_executeCommandOnLostFocus);
		}

		/// <summary>
		/// Gets whether the popup the button is on may close while the button is highlighted.
		/// </summary>
		public virtual bool AllowClosePopupWhenHighlighted()
		{
			return !m_editing;
		}

		/// <summary>
		/// Gets the background colour of selected text in the editor.
		/// </summary>
		public virtual Color GetSelectionBackColor()
		{
			return VisualManager.GetInstance().GetEditSelectedBackColor();
		}

		/// <summary>
		/// Handles a key pressed in the editor: Enter ends the edit and runs the command, Escape
		/// restores the text, Tab moves to the next button of the bar.
		/// </summary>
		protected virtual void OnControlKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					e.Handled = true;
					EndEdit(true);
					break;
				case Keys.Escape:
					e.Handled = true;
					if (m_embeddedControl != null)
					{
						m_embeddedControl.Text = m_textBeforeEdit;
					}
					EndEdit(false);
					break;
				case Keys.Tab:
					e.Handled = true;
					EndEditByTab();
					Toolbar bar = ParentCommandBar as Toolbar;
					if (bar != null)
					{
						bar.SetCapturedButton(this);
						bar.HighlightNextButton(!e.Shift, false);
						ToolbarFocusableButton next = bar.HighlightedButton as ToolbarFocusableButton;
						if (next != null)
						{
							next.BeginEdit(true);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Ends the edit when the mouse is pressed outside the editor. Returns whether the
		/// message is used up.
		/// </summary>
		protected virtual bool ProcessPreFilteredMessage(ref Message m, ref bool processed)
		{
			const int WM_LBUTTONDOWN = 0x0201;
			const int WM_RBUTTONDOWN = 0x0204;
			const int WM_NCLBUTTONDOWN = 0x00A1;
			if (!m_editing || m_embeddedControl == null)
			{
				return false;
			}
			if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_NCLBUTTONDOWN)
			{
				Rectangle rect = m_embeddedControl.RectangleToScreen(m_embeddedControl.ClientRectangle);
				if (!rect.Contains(Control.MousePosition) && !IsOwnControlWindow(m.HWnd))
				{
					EndEdit(m_executeCommandOnLostFocus);
				}
			}
			return false;
		}

		/// <summary>
		/// Gets whether the window belongs to the editor (its drop-down list, for instance).
		/// </summary>
		protected virtual bool IsOwnControlWindow(IntPtr hwnd)
		{
			Control control = Control.FromHandle(hwnd);
			while (control != null)
			{
				if (control == m_embeddedControl)
				{
					return true;
				}
				control = control.Parent;
			}
			return false;
		}

		public virtual bool PreFilterMessage(ref Message m)
		{
			bool processed = false;
			return ProcessPreFilteredMessage(ref m, ref processed);
		}

		protected virtual void OnControlTextChanged(EventArgs e)
		{
			EventHandler handler = ControlTextChanged;
			if (handler != null)
			{
				handler(this, e);
			}
			OnPropertyChanged(new PropertyChangedEventArgs("ControlText"));
		}

		private void HookControl(bool hook)
		{
			Control control = m_embeddedControl;
			if (control == null || hook == m_hooked)
			{
				return;
			}
			m_hooked = hook;
			if (hook)
			{
				control.KeyDown += new KeyEventHandler(OnEmbeddedKeyDown);
				control.PreviewKeyDown += new PreviewKeyDownEventHandler(OnEmbeddedPreviewKeyDown);
			}
			else
			{
				control.KeyDown -= new KeyEventHandler(OnEmbeddedKeyDown);
				control.PreviewKeyDown -= new PreviewKeyDownEventHandler(OnEmbeddedPreviewKeyDown);
			}
		}

		private void OnEmbeddedPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Tab)
			{
				e.IsInputKey = true;
			}
		}

		private void OnEmbeddedKeyDown(object sender, KeyEventArgs e)
		{
			OnControlKeyDown(e);
			if (e.Handled)
			{
				e.SuppressKeyPress = true;
			}
		}

		#endregion

		#region Mouse and layout

		public override bool OnMouseDown(MouseEventArgs e)
		{
			bool result = base.OnMouseDown(e);
			if (result && Enabled && !IsCustomizeMode() && !Toolbar.IsAltCustomization() && !GlobalSettings.DesignMode && !m_popupMode)
			{
				BeginEdit(false);
			}
			return result;
		}

		public override void OnCancelMode()
		{
			base.OnCancelMode();
			EndEdit(false);
		}

		protected override int GetEmbeddedControlWidth()
		{
			return m_EditBoxWidth;
		}

		protected override void OnParentCommandBarChanged()
		{
			base.OnParentCommandBarChanged();
			EndEdit(false);
			if (m_embeddedControl != null)
			{
				m_embeddedControl.Visible = false;
				CommandBar bar = ParentCommandBar;
				m_embeddedControl.Parent = bar == null ? null : (bar.IsComponentMode ? bar.VisibleContainer : bar);
			}
		}

		protected override void OnEmbeddedControlDisposed()
		{
			HookControl(false);
			m_editing = false;
			base.OnEmbeddedControlDisposed();
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom(button);
			ToolbarFocusableButton source = button as ToolbarFocusableButton;
			if (source != null)
			{
				m_controlText = source.m_controlText;
				m_EditBoxWidth = source.m_EditBoxWidth;
				m_executeCommandOnLostFocus = source.m_executeCommandOnLostFocus;
				m_popupMode = source.m_popupMode;
			}
		}

		public override void SyncronizeWith(ISupportCmdUI source)
		{
			ToolbarFocusableButton focusable = source as ToolbarFocusableButton;
			if (focusable != null)
			{
				ControlText = focusable.ControlText;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MessageFilter.GetInstance().UnRegisterObject(this);
				HookControl(false);
			}
			base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// The edit box button of smart (ribbon-like) bars: a label and an edit box of EditBoxWidth.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class SmartEditBoxButton : ToolbarEditBoxButton
	{
		public SmartEditBoxButton()
		{
			HorzOnly = false;
			VisualState = CommandButtonVisualState.Full;
		}

		protected SmartEditBoxButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override bool ShowText
		{
			get { return Text != null && Text.Length > 0 && (ParentCommandBar == null || ParentCommandBar.SmartMode || ButtonMode == ToolBarButtonMode.MenuItem || base.ShowText); }
		}
	}

	/// <summary>
	/// A toolbar button with a combo box: the button shows the selected text and a drop-down
	/// arrow; clicking it opens the combo box in place. Choosing an item, or Enter, runs the
	/// command; Items, SelectedIndex and ControlText report the choice.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[System.ComponentModel.Design.Serialization.DesignerSerializer(typeof(FenvaVo.ControlBars.Design.ToolbarComboBoxButtonSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class ToolbarComboBoxButton : ToolbarFocusableButton
	{
		private readonly ArrayList m_items = new ArrayList();
		private ComboBoxStyle m_dropDownStyle = ComboBoxStyle.DropDown;
		private int m_selectedIndex = -1;
		private bool m_updatingControl;

		/// <summary>
		/// Occurs when another item is chosen.
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		public ToolbarComboBoxButton()
		{
			HorzOnly = true;
			m_preferredWidth = DefaultWidth;
		}

		protected ToolbarComboBoxButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			HorzOnly = true;
		}

		/// <summary>
		/// Gets the items of the combo box.
		/// </summary>
		[Category("FenvaVo")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public ArrayList Items
		{
			get { return m_items; }
		}

		[Category("FenvaVo")]
		[DefaultValue(ComboBoxStyle.DropDown)]
		public ComboBoxStyle DropDownStyle
		{
			get { return m_dropDownStyle; }
			set
			{
				m_dropDownStyle = value;
				ComboBox combo = m_embeddedControl as ComboBox;
				if (combo != null)
				{
					combo.DropDownStyle = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the chosen item, -1 for none; choosing an item sets the
		/// text to it.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(-1)]
		public int SelectedIndex
		{
			get { return m_selectedIndex; }
			set
			{
				if (value < -1 || value >= m_items.Count)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				if (value != m_selectedIndex)
				{
					m_selectedIndex = value;
					if (value >= 0)
					{
						ControlText = Convert.ToString(m_items[value]);
					}
					ComboBox combo = m_embeddedControl as ComboBox;
					if (combo != null && !m_updatingControl && combo.Items.Count == m_items.Count)
					{
						m_updatingControl = true;
						combo.SelectedIndex = value;
						m_updatingControl = false;
					}
					EventHandler handler = SelectedIndexChanged;
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}
			}
		}

		[Browsable(false)]
		public object SelectedItem
		{
			get { return m_selectedIndex >= 0 ? m_items[m_selectedIndex] : null; }
			set { SelectedIndex = value == null ? -1 : m_items.IndexOf(value); }
		}

		public override string ControlText
		{
			get { return base.ControlText; }
			set
			{
				base.ControlText = value;
				int index = m_items.IndexOf(value);
				if (index != m_selectedIndex && (index >= 0 || m_dropDownStyle != ComboBoxStyle.DropDownList))
				{
					m_selectedIndex = index;
				}
			}
		}

		protected override Rectangle CalcEmbeddedControlRect()
		{
			// The combo box draws no label: its control starts at the button's left edge.
			m_endLabelOffset = Bounds.Left;
			return base.CalcEmbeddedControlRect();
		}

		protected override Control CreateEmbeddedControl()
		{
			ComboBox combo = new FenvaVo.ControlBars.ControlBarControls.ToolbarComboBox(this);
			combo.DropDownStyle = m_dropDownStyle;
			combo.Visible = false;
			combo.SelectionChangeCommitted += new EventHandler(OnComboSelectionCommitted);
			combo.DropDownClosed += new EventHandler(OnComboDropDownClosed);
			return combo;
		}

		public override void BeginEdit(bool byTab)
		{
			ComboBox combo = EmbeddedControl as ComboBox;
			if (combo != null)
			{
				m_updatingControl = true;
				combo.BeginUpdate();
				combo.Items.Clear();
				combo.Items.AddRange(m_items.ToArray());
				combo.EndUpdate();
				combo.SelectedIndex = m_selectedIndex < combo.Items.Count ? m_selectedIndex : -1;
				m_updatingControl = false;
			}
			base.BeginEdit(byTab);
			if (combo != null && combo.Visible && !byTab && m_dropDownStyle == ComboBoxStyle.DropDownList)
			{
				combo.DroppedDown = true;
			}
		}

		public override void EndEdit(bool executeCommand)
		{
			ComboBox combo = m_embeddedControl as ComboBox;
			if (combo != null && IsEditing)
			{
				int index = combo.SelectedIndex;
				if (index < 0 && combo.Text.Length > 0)
				{
					index = m_items.IndexOf(combo.Text);
				}
				m_updatingControl = true;
				if (index >= 0 && index < m_items.Count)
				{
					SelectedIndex = index;
				}
				else if (m_dropDownStyle != ComboBoxStyle.DropDownList)
				{
					m_selectedIndex = -1;
				}
				m_updatingControl = false;
			}
			base.EndEdit(executeCommand);
		}

		private void OnComboSelectionCommitted(object sender, EventArgs e)
		{
			if (!m_updatingControl && IsEditing)
			{
				ComboBox combo = (ComboBox)sender;
				if (combo.SelectedIndex >= 0)
				{
					combo.Text = Convert.ToString(combo.SelectedItem);
				}
			}
		}

		private void OnComboDropDownClosed(object sender, EventArgs e)
		{
			ComboBox combo = (ComboBox)sender;
			if (!m_updatingControl && IsEditing && combo.SelectedIndex >= 0 && combo.SelectedIndex != m_selectedIndex)
			{
				EndEdit(true);
			}
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!IsHorizontal)
			{
				base.OnDraw(graphics, rect);
				return;
			}
			DrawCommandObjectEventArgs ev = new DrawCommandObjectEventArgs(this, graphics, rect);
			OnDrawCommandObject(ev);
			if (ev.Handled)
			{
				return;
			}
			OnDrawInterior(graphics, rect, Color.Empty);
			Rectangle box = GetEmbeddedControlBorder();
			box.Inflate(-1, -1);
			DrawEditDef def = new DrawEditDef(graphics, box, this);
			def.Highlighted = Highlighted && !DesignMode;
			def.Disabled = !Enabled;
			def.Flat = Flat;
			def.ButtonMode = ButtonMode;
			VisualManager.GetInstance().OnDrawEditBorder(def);
			Rectangle inner = box;
			inner.Inflate(-1, -1);
			def.ModifyRectArea(inner);
			VisualManager.GetInstance().OnFillEditBoxInterior(def);

			Size arrow = InternalImages.GetSize(true);
			Rectangle arrowRect = new Rectangle(inner.Right - arrow.Width - 6, inner.Top, arrow.Width + 6, inner.Height);
			DrawButtonDef arrowDef = new DrawButtonDef(graphics, arrowRect, this);
			arrowDef.Highlighted = Highlighted;
			arrowDef.IsDisabled = !Enabled;
			VisualManager.GetInstance().OnDrawComboBorder(arrowDef);
			InternalImages.Draw(graphics, IMAGES_IDS.IdArrowDown, new Point(arrowRect.Left + 3, arrowRect.Top + (arrowRect.Height - arrow.Height) / 2),
				Enabled ? (IMAGE_STATE)VisualManager.GetInstance().GetMenuDownArrowState(Highlighted, Pressed, false) : IMAGE_STATE.ImageGray, true);

			Rectangle textRect = new Rectangle(inner.Left + 2, inner.Top, inner.Width - arrowRect.Width - 2, inner.Height);
			DrawButtonDef textDef = new DrawButtonDef(graphics, textRect, this);
			textDef.IsDisabled = !Enabled;
			textDef.QueryColorForEditPart = true;
			TextRenderer.DrawText(graphics, m_controlText, VisualManager.GetInstance().VisualData.FontRegular, textRect,
				VisualManager.GetInstance().GetToolbarButtonTextColor(textDef),
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom(button);
			ToolbarComboBoxButton source = button as ToolbarComboBoxButton;
			if (source != null)
			{
				m_items.Clear();
				m_items.AddRange(source.m_items);
				m_dropDownStyle = source.m_dropDownStyle;
				m_selectedIndex = source.m_selectedIndex;
			}
		}

		public override void SyncronizeWith(ISupportCmdUI source)
		{
			ToolbarComboBoxButton combo = source as ToolbarComboBoxButton;
			if (combo != null)
			{
				m_updatingControl = true;
				if (combo.SelectedIndex >= -1 && combo.SelectedIndex < m_items.Count)
				{
					SelectedIndex = combo.SelectedIndex;
				}
				m_updatingControl = false;
			}
			base.SyncronizeWith(source);
		}
	}
}
