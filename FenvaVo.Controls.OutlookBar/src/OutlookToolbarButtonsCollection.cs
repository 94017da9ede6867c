/*
 * Typed list of OutlookToolbarButton entries owned by one OutlookToolBar, which sets that toolbar
 * as the ParentCommandBar of each inserted button.
 */
using System;
using System.Collections.Generic;
using FenvaVo.Controls.Shared;

namespace FenvaVo.Controls.OutlookBar
{
    public class OutlookToolbarButtonsCollection : FenvaVo.Shared.CollectionWithEvents
    {
		#region OutlookToolbarButtonsCollection Class Members

        #region CCollectionWithEvents Members

        private OutlookToolBar m_toolBar;

        public OutlookToolbarButtonsCollection(OutlookToolBar toolbar)
        {
            m_toolBar = toolbar;
        }

        /// <summary>
        /// Reading an entry that is not an OutlookToolbarButton yields null; writing stores any
        /// value.
        /// </summary>
        public virtual OutlookToolbarButton this[int index]
        {
            get
            {
                OutlookToolbarButton result = this.List[index] as OutlookToolbarButton;
                System.GC.KeepAlive(this);
                
                return result;
            }
            set
            {
                this.List[index] = value;
                System.GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Base handling runs first; then an inserted OutlookToolbarButton is linked to the owning
        /// toolbar, while other objects are not touched.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);

            OutlookToolbarButton pButton = value as OutlookToolbarButton;

            if (pButton != null)
            {
                pButton.ParentCommandBar = m_toolBar;
            }

            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the index the underlying list gave the new entry.
        /// </summary>
        public override int Add(Object @object)
        {
            int result = List.Add(@object);
            System.GC.KeepAlive(this);
            
            return result;
        }

        #endregion // CollectionWithEvents members.
		#endregion // OutlookToolbarButtonsCollection members.
    }
}
