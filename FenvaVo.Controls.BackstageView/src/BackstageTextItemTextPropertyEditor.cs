/*
 * Drop-down property editor that edits a backstage text item's text in a multiline box. EditValue
 * shows the box through the editor service and waits until the drop-down closes; hiding the box
 * fires ValueChanged, which copies its text into m_retValue, the value EditValue then returns.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using FenvaVo.Controls.Shared;

using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTextItemTextPropertyEditor : UITypeEditor
	{
		IWindowsFormsEditorService editorService = null;
		ITypeDescriptorContext m_context;
		IDesignerHost m_host;
		TextBox m_textBox;
		object m_retValue;

		private void ValueChanged(object sender, EventArgs e)
		{
			// VisibleChanged fires both when the box is shown and when it is hidden; only the
			// hide, on close, captures the text.
			if (editorService != null && !m_textBox.Visible)
			{
				m_retValue = m_textBox.Text;
				editorService.CloseDropDown();
			}
			GC.KeepAlive(this);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// With no context, instance or provider nothing is shown and the last stored value is
			// returned.
			if (context != null && context.Instance != null && provider != null)
			{
				editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
				m_context = context;
				m_host = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;

				BackstageTextItem textItem = context.Instance as BackstageTextItem;
				m_textBox = new TextBox();
				m_textBox.BorderStyle = BorderStyle.None;
				m_textBox.Text = textItem.Text;
				m_textBox.Multiline = true;
				// The drop-down is a fixed 200 by 200 pixels.
				Size sz = new Size(200, 200);
				m_textBox.Size = sz;
				m_textBox.VisibleChanged += new EventHandler(ValueChanged);
				editorService.DropDownControl(m_textBox);
			}
			GC.KeepAlive(this);
			return m_retValue;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				GC.KeepAlive(this);
				return UITypeEditorEditStyle.DropDown;
			}

			return base.GetEditStyle(context);
		}
	}
}
