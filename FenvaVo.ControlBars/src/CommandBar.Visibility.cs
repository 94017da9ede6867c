using System;
using System.Drawing;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	public partial class CommandBar
	{
		private bool m_userVisible = true;

		/// <summary>
		/// Gets the bar's own visible state, whatever the visibility of its parents; a dock row
		/// keeps room for a bar while this is set.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool IsUserVisible
		{
			get { return m_userVisible; }
		}

		protected override void SetVisibleCore(bool value)
		{
			m_userVisible = value;
			base.SetVisibleCore(value);
		}

		/// <summary>
		/// Gets the smallest size the bar takes when it is created: its borders, gripper and
		/// caption around one standard button.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public virtual Size InitSize
		{
			get
			{
				Size button = GlobalVisualSettings.GetButtonSize(new CommandObjectParams(IgnoreLargeIconsMode,
					VisualManager.GetInstance().VisualData.GetTextHeight()));
				int width = ExcludeNCArea(Math.Max(MinWidth, button.Width), true, false);
				int height = ExcludeNCArea(button.Height, false, false);
				return IsHorizontal ? new Size(width, height) : new Size(height, width);
			}
		}

		/// <summary>
		/// Fills the parts of a drawing definition the bar knows: orientation, floating, mode
		/// and the areas of its items.
		/// </summary>
		public virtual void FillControlVisualDef(ControlVisualDef def)
		{
			def.IsDialogControl = IsDialogControl;
			def.PopupMenuMode = PopupMenuMode || this is PopupMenuBar && !IsRegularToolbarMode;
			def.FillAsRegularControlBar = IsRegularToolbarMode;
			def.IsHorizontal = IsHorizontal;
			def.IsFloating = IsFloating;
			def.IsStandAloneMode = IsStandAloneMode;
			def.IsQuickCustomizeMode = QuickCustomizeMode;
			def.IsRegularToolbarMode = IsRegularToolbarMode;
			def.IgnoreCustomizeMode = IgnoreCustomizeMode;
			def.IsCustomizeMode = IsCustomizeMode();
			System.Windows.Forms.Form form = FindForm();
			def.IsParentActive = form == null || form == System.Windows.Forms.Form.ActiveForm || form.ContainsFocus;
			def.InternalClientRect = InternalClientRect;
			def.SmartMode = SmartMode;
			def.RegularItemsArea = GetRegularItemsArea();
			def.ButtonSize = PreferredObjectSize;
			def.ImageSize = GlobalVisualSettings.GetImageSize(Size.Empty, IgnoreLargeIconsMode, SmartMode);
		}

		/// <summary>
		/// Gets the screen rectangle a key tip of the object is shown in: centred under the
		/// object for horizontal bars, beside it for vertical ones.
		/// </summary>
		public virtual Rectangle GetKeyTipRect(CommandObject @object, Size keyTipPanelSize, bool ignoreLargeMode)
		{
			if (@object == null)
			{
				return Rectangle.Empty;
			}
			Rectangle bounds = @object.Bounds;
			Rectangle rect = new Rectangle(Point.Empty, keyTipPanelSize);
			if (IsHorizontal)
			{
				rect.X = bounds.Left + (bounds.Width - keyTipPanelSize.Width) / 2;
				rect.Y = bounds.Bottom - keyTipPanelSize.Height / 2;
			}
			else
			{
				rect.X = bounds.Right - keyTipPanelSize.Width / 2;
				rect.Y = bounds.Top + (bounds.Height - keyTipPanelSize.Height) / 2;
			}
			System.Windows.Forms.Control container = IsComponentMode ? VisibleContainer : this;
			return container == null ? rect : container.RectangleToScreen(rect);
		}
	}
}
