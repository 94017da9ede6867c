/*
 * Designer collection editor for a list of backstage mini panels, in which every item it offers to
 * create is a BackstageMiniPanel. After the base editor creates an item, it looks up that panel's
 * designer through the host's IDesignerHost service. It then calls the designer's AddButtonVerb
 * handler with itself as sender, as though that designer verb had been run on the new panel.
 */
namespace FenvaVo.Controls.BackstageView
{
    using System;
    using System.Drawing.Design;
    using System.ComponentModel.Design;


    public class BackstageMiniPanelsCollectionEditor : CollectionEditor
    {
        public BackstageMiniPanelsCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override object CreateInstance(Type itemType)
        {
            object objNew = base.CreateInstance(itemType);

            BackstageMiniPanel bsPanel = objNew as BackstageMiniPanel;

            if (bsPanel != null)
            {
                // The host service and the designer lookup are both optional; if either is
                // missing, the panel is returned without the verb being run.
                IDesignerHost designerHost = this.GetService(typeof(IDesignerHost)) as IDesignerHost;

                if (designerHost != null)
                {
                    BackstageMiniPanelDesigner miniPanelDesigner = designerHost.GetDesigner(bsPanel) as BackstageMiniPanelDesigner;

                    if (miniPanelDesigner != null)
                    {
                        miniPanelDesigner.AddButtonVerb(this, new EventArgs());
                    }
                }
            }

            return bsPanel;
        }

        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(BackstageMiniPanel) };
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(BackstageMiniPanel);
        }

        protected Type CollectionType
        {
            get { return typeof(BackstageMiniPanel); }
        }

        protected Type[] NewItemTypes
        {
            get { return new Type[] { typeof(BackstageMiniPanel) }; }
        }
    }
}
