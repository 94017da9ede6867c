/*
 * Shows a popup list of hour or minute numbers for picking one value, built on DORVANEXPopup.
 * CreateContent reads IsHour and Value, so both must be set before it runs. It fills a ListBox
 * with hours 0–23 or 1–12, depending on whether the current culture uses 24-hour time, or with
 * minutes 0–59, and preselects the entry that matches Value. OnPopupOpened sizes the list to the
 * popup child and, when the host's transform is a matrix, centres the list on the host's X
 * position plus the given offset. A second tap on the already selected item closes the popup with
 * OK, and OnPopupClosed turns the selected index back into Value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenvaVo.Silverlight.Planner
{
    class TimePickerPopup : DORVANEXPopup
    {
        FrameworkElement _host;
        Point _ptOffset;
        int _value = 0;
        /// <summary>
        /// Holds the index the popup last treated as selected, which lets OnClickItem tell a first
        /// tap on an item from a repeat tap.
        /// </summary>
        int _selected = 0;
        bool _isHour = true;

        public TimePickerPopup(Control parent, Point ptOffset)
            : base(parent, true)
        {
            _host = parent;
            _ptOffset = ptOffset;
        }

        protected override FrameworkElement CreateContent()
        {
            ListBox box = new ListBox();

            DORVANEXControlFont.CreateFont(Host).CopyTo(box);

            box.Background = (Brush)Application.Current.Resources["PhoneChromeBrush"];
            box.BorderBrush = (Brush)Application.Current.Resources["PhoneForegroundBrush"];
            box.BorderThickness = (Thickness)Application.Current.Resources["PhoneBorderThickness"];
            box.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            box.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            box.FontSize = (double)Application.Current.Resources["PhoneFontSizeLarge"];

            int offset = 0, max = 59;
            int value = Value;

            if (IsHour)
            {
                // In 12-hour mode the list runs from 1 to 12, so the value is mapped to match: 0
                // becomes 12, and 13–23 become 1–11 (15 becomes 3).
                if (CalendarHelpers.Is24Hours())
                {
                    offset = 0;
                    max = 23;
                }
                else
                {
                    offset = 1;
                    max = 12;

                    if (value == 0)
                        value = 12;
                    else if (value > 12)
                        value -= 12;
                }
            }

            for (int i = offset; i <= max; ++i)
            {
                ListBoxItem item = new ListBoxItem()
                    {
                        Content = i.ToString(),
                        HorizontalContentAlignment = HorizontalAlignment.Right,
                        Padding = new Thickness(24, 12, 24, 12)
                    };

                item.MouseLeftButtonUp += new MouseButtonEventHandler(OnClickItem);

                box.Items.Add(item);

                // Index equals value minus offset; for example, 3 in the 12-hour list is at index
                // 2. If no entry matches, such as a minute value of 75, _selected keeps its
                // earlier value, which starts at 0.
                if (i == value)
                    _selected = i - offset;
            }

            box.SelectedIndex = _selected;

            return box;
        }

        void OnClickItem(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;

            if (item == null)
                return;

            // A tap on a newly selected item only records its index; a further tap on that same
            // selected item closes the popup with OK.
            int index = (Content as ListBox).SelectedIndex;

            if (index != _selected)
            {
                _selected = index;
                return;
            }

            if (item.IsSelected)
                Close(MessageBoxResult.OK);
        }

        public bool IsHour
        {
            get { return _isHour; }
            set { _isHour = value; }
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public FrameworkElement Host { get { return _host; } }

        protected override void OnPopupOpened(object sender, EventArgs e)
        {
            ListBox listBox = Content as ListBox;

            listBox.UpdateLayout();

            FrameworkElement child = Popup.Child as FrameworkElement;

            listBox.Height = child.Height;

            if (_host != null)
            {
                double dx = _ptOffset.X;
                MatrixTransform matrix = null;

                try
                {
                    // Transforms relative to the root visual. If the call fails or does not return
                    // a MatrixTransform, the centring step is skipped.
                    matrix = _host.TransformToVisual(null) as MatrixTransform;
                }
                catch { }

                if (matrix != null)
                {
                    dx += matrix.Matrix.OffsetX;

                    listBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    listBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

                    // Centres the list on the host's screen X plus the caller's offset by
                    // subtracting half the measured list width.
                    double x = dx - listBox.ActualWidth / 2;
                    listBox.Margin = new Thickness(x, 0, 0, 0);
                }
            }

            listBox.UpdateLayout();

            // The second layout pass gives the list its new size and margin before it scrolls the
            // preselected entry into view.
            listBox.ScrollIntoView(listBox.SelectedItem);

            base.OnPopupOpened(sender, e);
        }

        protected override void OnPopupClosed(object sender, EventArgs e)
        {
            ListBox listBox = Content as ListBox;
            if (listBox != null)
            {
                int sel = listBox.SelectedIndex;
                // Turns a 12-hour index back into a 0–23 hour and keeps the AM/PM half of the
                // previous Value. Index 0 gives 1, and index 11 gives 12, which becomes 0; with a
                // previous Value of 15, index 2 gives 15 and index 11 gives 12. For minutes and
                // 24-hour lists, the index already equals the value.
                if (IsHour && !CalendarHelpers.Is24Hours())
                {
                    sel += 1;
                    if (sel == 12)
                        sel = 0;

                    if (Value >= 12)
                        sel += 12;
                }
                // Value is overwritten on every close, whatever result the popup closed with.
                Value = sel;
            }

            if (listBox != null)
            {
                // A new delegate for the same target and method compares equal to the one added in
                // CreateContent, so this removes the handler that was attached there.
                foreach (ListBoxItem item in listBox.Items)
                    item.MouseLeftButtonUp -= new MouseButtonEventHandler(OnClickItem);

            }

            base.OnPopupClosed(sender, e);
        }
    }
}
