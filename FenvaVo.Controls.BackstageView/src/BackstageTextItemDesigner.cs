/*
 * Designer for a backstage text item that offers one Edit Item verb. The verb opens a text editor
 * dialog seeded with the item's text and writes the edited text and bullet setting back only when
 * the dialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

using FenvaVo.Controls.Shared;

using System.ComponentModel.Design.Serialization;

namespace FenvaVo.Controls.BackstageView
{
	public class BackstageTextItemDesigner : ComponentDesigner
	{
		protected DesignerVerbCollection m_Verbs;
		protected IDesignerHost m_DesignerHost;
		protected ISelectionService m_selService;

		// Default constructor.
		public BackstageTextItemDesigner()
			: base()
		{
		}

		// Initialize method used to set the SelectionService. 
		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);
			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			m_selService = GetService(typeof(ISelectionService)) as ISelectionService;
			GC.KeepAlive(this);
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A fresh collection is built on every read.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Edit Item", new System.EventHandler(this.EditItemVerb)));
				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		public void EditItemVerb(object sender, EventArgs e)
		{
			BackstageTextItem text = this.Component as BackstageTextItem;
			if (text != null)
			{
				// The designer host cached in Initialize is passed to the dialog.
				TextEditorForm form = new TextEditorForm(text, m_DesignerHost);
				form.textBox1.Text = text.Text;
				// Cancelling leaves both Text and IsBullet unchanged.
				if (form.ShowDialog() == DialogResult.OK)
				{
					text.Text = form.resultText;
					text.IsBullet = form.checkBox1.Checked;
				}
			}
			GC.KeepAlive(this);
		}
	}
}
