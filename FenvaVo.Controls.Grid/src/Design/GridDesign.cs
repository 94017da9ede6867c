using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Grid.Design
{
	/// <summary>
	/// Edits a GridCellVisualStyle in a property grid dialog; the edited copy replaces the value on OK.
	/// </summary>
	public class GridCellVisualStyleEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			GridCellVisualStyle style = value as GridCellVisualStyle;
			// The dialog edits a clone, so Cancel leaves the original untouched; a null or foreign
			// value starts from a new default style.
			GridCellVisualStyle copy = style != null ? (GridCellVisualStyle)style.Clone() : new GridCellVisualStyle();
			using (Form form = new Form())
			using (PropertyGrid grid = new PropertyGrid())
			using (Button ok = new Button())
			{
				form.Text = "Edit Cell Visual Style";
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new System.Drawing.Size(360, 420);
				grid.Dock = DockStyle.Fill;
				grid.SelectedObject = copy;
				ok.Text = "OK";
				ok.Dock = DockStyle.Bottom;
				ok.DialogResult = DialogResult.OK;
				form.Controls.Add(grid);
				form.Controls.Add(ok);
				form.AcceptButton = ok;

				// Without a designer editor service, the form is shown as a plain modal dialog.
				IWindowsFormsEditorService service = provider != null ?
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
				DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
				// On OK the edited copy replaces the value; otherwise the very same object comes
				// back, so the property grid sees no change.
				return result == DialogResult.OK ? copy : value;
			}
		}
	}

	/// <summary>
	/// Edits GridVisualStyleDef.VisualStylesCollection, whose items are GridCellVisualStyle.
	/// </summary>
	public class VisualStylesCollectionEditor : CollectionEditor
	{
		public VisualStylesCollectionEditor(Type type) : base(type)
		{
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(GridCellVisualStyle);
		}
	}

	/// <summary>
	/// Picks GridColumn.VisualStyleIndex from the parent grid's style collection; -1 is none.
	/// </summary>
	public class VisualStyleIndexEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			GridColumn column = context != null ? context.Instance as GridColumn : null;
			IWindowsFormsEditorService service = provider != null ?
				(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
			// Without the column, its grid or the drop-down service, the value comes back
			// unchanged.
			if (column == null || column.ParentGrid == null || service == null)
				return value;

			ArrayList styles = column.ParentGrid.GridVisualStyle.VisualStylesCollection;
			using (ListBox list = new ListBox())
			{
				list.Items.Add("(none)");
				for (int i = 0; i < styles.Count; i++)
					list.Items.Add(i.ToString());
				// The stored index is shifted by one because row 0 is "(none)": -1 selects row 0
				// and 2 selects row 3. An index past the collection selects the last row.
				list.SelectedIndex = Math.Min((int)value + 1, list.Items.Count - 1);
				// DropDownControl blocks until the drop-down closes, so a click both picks and
				// commits.
				list.Click += delegate { service.CloseDropDown(); };
				service.DropDownControl(list);
				// Maps the list row back to a style index: row 0 gives -1, row 3 gives 2.
				return list.SelectedIndex - 1;
			}
		}
	}

	/// <summary>
	/// Designer of DBGrid: its verb opens the grid styles editor.
	/// </summary>
	public class DBGridDesigner : ControlDesigner
	{
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				verbs.Add(new DesignerVerb("Edit Grid Styles...", new EventHandler(OnEditStyles)));
				return verbs;
			}
		}

		private void OnEditStyles(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			using (GridStylesEditorForm form = new GridStylesEditorForm((GridControl)Control, host))
			{
				form.ShowDialog();
			}
		}
	}
}
