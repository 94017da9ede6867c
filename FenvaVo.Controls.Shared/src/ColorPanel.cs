using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using FenvaVo.Shared.Localization;

namespace FenvaVo.Controls.Shared
{
	/// <summary>
	/// A palette of <see cref="ColorObject"/> swatches laid out in <see cref="Columns"/> columns,
	/// with an optional "Other..." button (<see cref="OtherButton"/>) under them that opens the
	/// color dialog. A click on a swatch, or a color picked in the dialog, becomes
	/// <see cref="SelectedColor"/> and raises ExecuteCommand with the ColorObject of that color.
	/// </summary>
	[ToolboxItem(false)]
	public class ColorPanel : CommandPanel
	{
		/// <summary>
		/// The palette DefaultInit fills the panel with, eight colors a row.
		/// </summary>
		private static readonly int[] s_defaultColors =
		{
			0x000000, 0x993300, 0x333300, 0x003300, 0x003366, 0x000080, 0x333399, 0x333333,
			0x800000, 0xFF6600, 0x808000, 0x008000, 0x008080, 0x0000FF, 0x666699, 0x808080,
			0xFF0000, 0xFF9900, 0x99CC00, 0x339966, 0x33CCCC, 0x3366FF, 0x800080, 0x969696,
			0xFF00FF, 0xFFCC00, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x00CCFF, 0x993366, 0xC0C0C0,
			0xFF99CC, 0xFFCC99, 0xFFFF99, 0xCCFFCC, 0xCCFFFF, 0x99CCFF, 0xCC99FF, 0xFFFFFF,
		};

		private Color m_selectedColor;
		private OtherButton m_otherButton;
		private ColorObject m_customColor;

		public ColorPanel()
		{
			Columns = 8;
			m_selectedColor = Color.Empty;
			HighlightMode = CommandPanelHighlightMode.Color;
		}

		/// <summary>
		/// Occurs before the color dialog of the "Other..." button opens; a handler can cancel it.
		/// </summary>
		public event CancelEventHandler BeforeShowColorDialog;

		/// <summary>
		/// Gets or sets the selected color; setting it checks the swatch of that color.
		/// </summary>
		public Color SelectedColor
		{
			get { return m_selectedColor; }
			set
			{
				m_selectedColor = value;
				SetCheckedObject(FindColorObject(value));
			}
		}

		/// <summary>
		/// Gets or sets whether the "Other..." button is shown under the swatches.
		/// </summary>
		[DefaultValue(false)]
		public bool EnableOtherButton
		{
			get { return m_otherButton != null; }
			set
			{
				if (value && m_otherButton == null)
				{
					m_otherButton = new OtherButton();
					m_otherButton.Text = LocalizeManager.GetResourceString("ID_CONTROLSSHARED_OTHER_BTN", CultureInfo.CurrentUICulture);
					m_otherButton.CustomLayout = true;
					ItemCollection.Add(m_otherButton);
				}
				else if (!value && m_otherButton != null)
				{
					ItemCollection.Remove(m_otherButton);
					m_otherButton.Dispose();
					m_otherButton = null;
				}
			}
		}

		/// <summary>
		/// Fills the panel with the default palette drawn in the given style, eight to a row, and
		/// shows or hides the "Other..." button.
		/// </summary>
		public void DefaultInit(ColorObjectStyle style, bool enableOtherButton)
		{
			EnableOtherButton = false;
			ItemCollection.Clear();
			for (int i = 0; i < s_defaultColors.Length; i++)
			{
				ItemCollection.Add(new ColorObject(Color.FromArgb(255, Color.FromArgb(s_defaultColors[i])), style));
			}
			Columns = 8;
			EnableOtherButton = enableOtherButton;
		}

		/// <summary>
		/// Lays the swatches out, Columns to a row, and puts the "Other..." button under them
		/// across the rows' width.
		/// </summary>
		public override void AdjustLayout()
		{
			int right = 0;
			int bottom = InternalClientRect.Top;

			base.AdjustLayout();

			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ColorObject obj = ItemCollection[i] as ColorObject;
				if (obj != null && obj.Visible)
				{
					right = Math.Max(right, obj.Bounds.Right + obj.Margin.Right);
					bottom = Math.Max(bottom, obj.Bounds.Bottom + obj.Margin.Bottom);
				}
			}

			if (m_otherButton != null)
			{
				Rectangle area = InternalClientRect;
				int width = (right > area.Left) ? right - area.Left : area.Width;
				m_otherButton.Bounds = new Rectangle(area.Left, bottom + 2, width, PreferredObjectSize.Height);
			}
		}

		/// <summary>
		/// A swatch becomes the selected color; the "Other..." button opens the color dialog
		/// instead of being passed on.
		/// </summary>
		protected override void OnExecuteCommand(ExecuteCommandEventArgs e)
		{
			if (e.CommandObject is OtherButton)
			{
				ShowColorDialog();
				return;
			}

			ColorObject obj = e.CommandObject as ColorObject;
			if (obj != null)
			{
				m_selectedColor = obj.ColorValue;
			}
			base.OnExecuteCommand(e);
		}

		protected virtual void OnBeforeShowColorDialog(CancelEventArgs e)
		{
			CancelEventHandler handler = BeforeShowColorDialog;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void ShowColorDialog()
		{
			CancelEventArgs args = new CancelEventArgs();
			OnBeforeShowColorDialog(args);
			if (args.Cancel)
			{
				return;
			}

			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.FullOpen = true;
				dialog.Color = m_selectedColor;
				if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
				{
					return;
				}
				if (m_customColor == null)
				{
					m_customColor = new ColorObject(dialog.Color, true);
				}
				m_customColor.ColorValue = dialog.Color;
			}

			SelectedColor = m_customColor.ColorValue;
			base.OnExecuteCommand(new ExecuteCommandEventArgs(this, m_customColor, m_customColor.ID));
		}

		private ColorObject FindColorObject(Color color)
		{
			for (int i = 0; i < ItemCollection.Count; i++)
			{
				ColorObject obj = ItemCollection[i] as ColorObject;
				if (obj != null && obj.ColorValue.ToArgb() == color.ToArgb())
				{
					return obj;
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_customColor != null)
			{
				m_customColor.Dispose();
				m_customColor = null;
			}
			base.Dispose(disposing);
		}
	}
}
