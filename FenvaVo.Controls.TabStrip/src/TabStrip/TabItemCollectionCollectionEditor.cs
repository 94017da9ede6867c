/*
 * Shows the designer's collection dialog for a TabControlEx with its new-tab feature switched off
 * while the dialog is open, then turns it back on afterwards.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace FenvaVo.Controls.TabStrip
{
    public class TabItemCollectionCollectionEditor : System.ComponentModel.Design.CollectionEditor
    {
        private bool m_newTabEnabled;

        public TabItemCollectionCollectionEditor(Type type)
          : base(type)
        {
            m_newTabEnabled = false;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TabControlEx tabCtrl = context.Instance as TabControlEx;
            // The previous setting is kept in a field before being cleared, so it can be restored
            // once the dialog returns.
            m_newTabEnabled = tabCtrl.EnableNewTab;
            // Disable the new tab while the editor is open
            tabCtrl.EnableNewTab = false;

            // Invoke the dialog
            object retVal = base.EditValue(context, provider, value);

            // Only a true setting needs restoring; a false one was never changed.
            if (m_newTabEnabled)
            {
                tabCtrl.EnableNewTab = true;
            }

            return retVal;
        }
    }
}
