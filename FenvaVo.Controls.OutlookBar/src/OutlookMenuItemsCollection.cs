/*
 * Typed list of OutlookMenuItem entries for one OutlookMenuBar, which gives each inserted item
 * that bar as its parent and gives the bar the index lookups its keyboard navigation uses.
 */
using System;
using System.Collections.Generic;

namespace FenvaVo.Controls.OutlookBar
{
    public class OutlookMenuItemsCollection : FenvaVo.Shared.CollectionWithEvents
    {
		#region OutlookMenuItemsCollection Class Members

        #region CCollectionWithEvents Members

        private OutlookMenuBar m_menuBar;

        public OutlookMenuItemsCollection(OutlookMenuBar menubar)
        {
            m_menuBar = menubar;
        }

        /// <summary>
        /// Reading an entry that is not an OutlookMenuItem yields null; the setter stores any value
        /// without that check.
        /// </summary>
        public virtual OutlookMenuItem this[int index]
        {
            get
            {
                OutlookMenuItem result = this.List[index] as OutlookMenuItem;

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
        /// Base handling runs first; then an inserted OutlookMenuItem gets this collection's bar as
        /// its ParentCommandBar, while other objects are left untouched.
        /// </summary>
        protected override void OnInsertComplete(int index, Object value)
        {
            base.OnInsertComplete(index, value);

            OutlookMenuItem pButton = value as OutlookMenuItem;

            if (pButton != null)
            {
                pButton.ParentCommandBar = m_menuBar;
            }

            System.GC.KeepAlive(this);
        }

        public override int Add(Object @object)
        {
            int result = List.Add(@object);
            System.GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Returns -1 for an absent object, which HighlightNextButton treats as a position just
        /// before the first item.
        /// </summary>
        public int IndexOf(Object @object)
        {
            int result = List.IndexOf(@object);
            System.GC.KeepAlive(this);

            return result;
        }

        #endregion // CollectionWithEvents members.

		#endregion // OutlookMenuItemsCollection members.
    }
}
