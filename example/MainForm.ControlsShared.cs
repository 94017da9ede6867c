using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Localization;
using FenvaVo.Shared;

namespace FenvaVo.Example
{
    /// <summary>The shared controls (FenvaVo.Controls.Shared): command panels, color panel, track bar,
    /// progress bar, popups, menu renderer, about box, localizer, and the licensed panel, split
    /// container, tooltip and desktop alert.</summary>
    public partial class MainForm
    {
        /// <summary>
        /// A field, so every delegate made in AddControlsShared writes to the same label.
        /// </summary>
        private Label m_sharedStatus;

        void AddControlsShared(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.Shared", new Rectangle(8, 8, 480, 420));

            m_sharedStatus = new Label();
            m_sharedStatus.Bounds = new Rectangle(8, 392, 464, 20);
            box.Controls.Add(m_sharedStatus);

            // A menu strip painted by the visual manager.
            MenuStrip menu = new MenuStrip();
            menu.Renderer = new MenuStripRendererEx();
            ToolStripMenuItem help = new ToolStripMenuItem("Help");
            // The using disposes the about box once the modal dialog returns.
            help.DropDownItems.Add("About...", null, delegate { using (AboutBox about = new AboutBox()) about.ShowDialog(this); });
            help.DropDownItems.Add("Apply locale", null, delegate
            {
                // A root element with no entries.
                Localizer.ApplyLocale("<root version=\"1.0\" />");
                m_sharedStatus.Text = "Locale applied";
            });
            menu.Items.Add(help);
            // A MenuStrip docks at the top by default; without None the Bounds below would be
            // overridden.
            menu.Dock = DockStyle.None;
            menu.Bounds = new Rectangle(8, 18, 200, 24);
            box.Controls.Add(menu);

            // A command panel with command buttons; a click raises ExecuteCommand.
            CommandPanel panel = new CommandPanel();
            panel.Bounds = new Rectangle(8, 48, 220, 34);
            panel.ObjectAreaPadding = new Padding(4);
            AddArrowButtons(panel);
            OtherButton other = new OtherButton();
            other.ID = 10;
            other.Text = "Other";
            panel.ItemCollection.Add(other);
            // Only OtherButton gets a fixed 60 x 23 size; Handled stays unset for the arrow
            // buttons, which keep their own sizing.
            panel.CalcCommandObjectSize += delegate(object sender, CalcCommandObjectSizeEventArgs e)
            {
                if (e.CommandObject is OtherButton)
                {
                    e.ObjectSize = new Size(60, 23);
                    e.Handled = true;
                }
            };
            panel.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e) { m_sharedStatus.Text = "Command " + e.CommandID; };
            box.Controls.Add(panel);
            // Laid out after the items are added and the panel is parented, so the sizing handler
            // above is already attached.
            panel.AdjustLayout();

            // A color panel: a swatch click selects its color.
            ColorPanel colors = new ColorPanel();
            colors.Bounds = new Rectangle(240, 48, 230, 160);
            colors.PreferredObjectSize = new Size(23, 23);
            colors.ObjectAreaPadding = new Padding(4);
            colors.DefaultInit(ColorObjectStyle.Standard, true);
            colors.ExecuteCommand += delegate { m_sharedStatus.Text = "Color " + colors.SelectedColor.Name; };
            box.Controls.Add(colors);
            // Laid out after DefaultInit has filled the swatches.
            colors.AdjustLayout();

            // A track bar moving a progress bar.
            ProgressBarControl progress = new ProgressBarControl();
            progress.Bounds = new Rectangle(8, 130, 220, 22);
            box.Controls.Add(progress);
            TrackBarEx track = new TrackBarEx();
            track.Bounds = new Rectangle(8, 96, 220, 26);
            // The handler is attached before Value is set, so the progress bar starts at 40 as
            // well.
            track.ValueChanged += delegate { progress.Position = track.Value; };
            track.Value = 40;
            box.Controls.Add(track);

            // A popup opened under a button and closed by a click outside it.
            Button popupButton = new Button();
            popupButton.Text = "Popup";
            popupButton.Bounds = new Rectangle(8, 164, 100, 24);
            popupButton.Click += delegate
            {
                PopupBase popup = new PopupBase(null);
                popup.Size = new Size(160, 80);
                popup.StartPosition = FormStartPosition.Manual;
                // Placed under the button, in screen coordinates.
                popup.Location = popupButton.PointToScreen(new Point(0, popupButton.Height));
                // A new popup is made per click and disposed when it closes.
                popup.PopupClose += delegate { m_sharedStatus.Text = "Popup closed"; popup.Dispose(); };
                popup.Show(this);
            };
            box.Controls.Add(popupButton);

            // The licensed controls: each shows the evaluation screen once, then the licence check refuses.
            Button alertButton = new Button();
            alertButton.Text = "Desktop alert";
            alertButton.Bounds = new Rectangle(120, 164, 108, 24);
            alertButton.Click += delegate
            {
                try
                {
                    DesktopAlert alert = new DesktopAlert();
                    alert.Caption = "FenvaVo";
                    alert.Message = "A desktop alert";
                    alert.AnimationType = ANIMATION_TYPE.SLIDE;
                    alert.IsAutoClose = true;
                    alert.DesktopAlertVisibilityChanged += delegate { m_sharedStatus.Text = "Alert visible: " + alert.IsAlertControlVisible; };
                    alert.ShowPopupAlert();
                }
                catch (Exception ex)
                {
                    m_sharedStatus.Text = "DesktopAlert: " + ex.Message;
                }
            };
            box.Controls.Add(alertButton);

            Shown += delegate
            {
                // The label holds the place; it stays and shows the refusal if any of the licensed
                // controls throws.
                Label refused = new Label();
                refused.Bounds = new Rectangle(8, 220, 464, 160);
                box.Controls.Add(refused);
                try
                {
                    PanelEx panelEx = new PanelEx();
                    panelEx.Bounds = refused.Bounds;
                    SplitContainerEx split = new SplitContainerEx();
                    split.Dock = DockStyle.Fill;
                    panelEx.Controls.Add(split);
                    ToolTipEx toolTip = new ToolTipEx();
                    toolTip.SetToolTip(panelEx, "A panel");
                    toolTip.SetToolTipDescription(panelEx, "Painted by the visual manager");
                    // The label is swapped out only after all three controls were made.
                    box.Controls.Remove(refused);
                    box.Controls.Add(panelEx);
                }
                catch (Exception ex)
                {
                    refused.Text = "PanelEx, SplitContainerEx, ToolTipEx: " + ex.Message;
                }
            };
        }
    }
}
