using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Controls.PropertyList;

namespace FenvaVo.Example
{
    /// <summary>The property list (FenvaVo.Controls.PropertyList): it shows some properties of a sample
    /// button grouped by category, and edits them in place (text, numbers, colours through the colour
    /// popup, the font through the font dialog); sizes outside 10..300 are refused.</summary>
    public partial class MainForm
    {
        void AddPropertyList(Control parent)
        {
            GroupBox box = AddGroup(parent, "FenvaVo.Controls.PropertyList", new Rectangle(8, 8, 268, 420));

            Label status = new Label();
            status.Bounds = new Rectangle(8, 392, 252, 20);
            box.Controls.Add(status);

            Button sample = new Button();
            sample.Text = "Sample";
            sample.Bounds = new Rectangle(8, 20, 100, 28);
            box.Controls.Add(sample);

            CheckBox alphabetic = new CheckBox();
            alphabetic.Text = "A-Z";
            alphabetic.Bounds = new Rectangle(160, 22, 100, 24);
            box.Controls.Add(alphabetic);

            PropertyListControl list = new PropertyListControl();
            list.Bounds = new Rectangle(8, 54, 252, 334);

            // One group item per category, each holding an item per property.
            ArrayList groups = new ArrayList();
            Hashtable groupByCategory = new Hashtable();
            // Each name must be a property of Button. An unknown name gives a null descriptor, and
            // GetValue would then fail.
            foreach (string name in new string[] { "Text", "BackColor", "ForeColor", "Font", "Enabled", "Width", "Height" })
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(sample)[name];
                object value = property.GetValue(sample);
                PropertyListItem item;
                // Colours use the colour item's constructor. Other values use a simple property,
                // and fonts get the font item for the font dialog.
                if (value is Color)
                    item = new PropertyListColorItem(name, (Color)value, property.Description);
                else
                {
                    item = value is Font ? new PropertyListFontItem() : new PropertyListItem();
                    item.ItemName = name;
                    item.Value = value;
                    item.CreateSimpleProperty();
                    item.Description = property.Description;
                }
                // Only a change of Value is written back to the button. property and item are
                // declared inside the loop, so each closure keeps its own pair.
                item.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == "Value")
                        property.SetValue(sample, item.Value);
                };

                // Hashtable returns null for a missing category. The groups list keeps first-seen
                // order, which Hashtable enumeration does not.
                PropertyListItem group = (PropertyListItem)groupByCategory[property.Category];
                if (group == null)
                {
                    group = new PropertyListItem();
                    group.ItemName = property.Category;
                    group.CreateGroupProperty();
                    groupByCategory[property.Category] = group;
                    groups.Add(group);
                }
                group.SubItemsCollection.Add(item);
            }
            foreach (PropertyListItem group in groups)
                list.PropertiesCollection.Add(group);

            list.ValidateProperty += delegate(object sender, ValidatePropertyEventArgs e)
            {
                // Only int values are checked (Width, Height here). The range is 10 to 300
                // inclusive, so 5 or 400 is refused and any other type passes.
                if (e.NewValue is int && ((int)e.NewValue < 10 || (int)e.NewValue > 300))
                {
                    e.Valid = false;
                    status.Text = e.Element.ItemName + ": " + e.NewValue + " refused";
                }
            };
            list.SelectionChanged += delegate(object sender, SelectionChangeEventArgs e)
            {
                status.Text = e.Element != null ? "Selected: " + e.Element.ItemName : "";
            };
            list.NeedTipText += delegate(object sender, NeedTipTextEventArgs e)
            {
                // Only the name area gets the description as its tip. Other areas are left
                // unhandled.
                if (e.ClickArea == ItemClickArea.ClickName)
                {
                    e.TipText = e.Prop.Description;
                    e.Handled = true;
                }
            };
            alphabetic.CheckedChanged += delegate { list.AlphabeticMode = alphabetic.Checked; };
            box.Controls.Add(list);
        }
    }
}
