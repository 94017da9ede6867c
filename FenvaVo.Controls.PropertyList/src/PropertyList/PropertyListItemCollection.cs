using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Generic;
using FenvaVo.Shared;

namespace FenvaVo.Controls.PropertyList
{
    /// <summary>
    /// Summary description for PropertyListItemCollection.
    /// </summary>
    public class PropertyListItemCollection : CollectionWithEvents, IDisposable
    {
        private PropertyListControl m_parentPropList;

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// Property list items collection constructor
        /// </summary>
        /// <param name="parentList">Parent property list control</param>
        //-----------------------------------------------------------------------------------------
        public PropertyListItemCollection(PropertyListControl parentList)
        {
            m_parentPropList = parentList;
            // Clearing must not dispose the entries, since they can still be referenced elsewhere,
            // for example as sub items.
            DisposeElementsOnClear = false;
        }

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// Property list items collection constructor
        /// </summary>
        //-----------------------------------------------------------------------------------------
        public PropertyListItemCollection()
        {
            m_parentPropList = null;
            DisposeElementsOnClear = false;
            // A collection with no owner raises its events regardless, so listeners are notified
            // before it is attached to a control.
            ForceEvents = true;
        }

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// Releases managed resources of this collection
        /// </summary>
        //-----------------------------------------------------------------------------------------
        private void DisposeManagedResources()
        {
        }

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// Index operator to access collection items
        /// </summary>
        //-----------------------------------------------------------------------------------------
        public PropertyListItem this[int index]
        {
            get
            {
                PropertyListItem itemToRet = List[index] as PropertyListItem;
                // Keeps the collection reachable until the indexer returns, so it cannot be
                // finalized while the item is being read.
                GC.KeepAlive(this);
                return itemToRet;
            }
            // Replacing skips silently when the value is already in the list or is a sub item of
            // any entry, so the slot keeps its old item and no change event is raised. Each entry
            // is cast with as, so a non PropertyListItem in the list makes IsSubItem throw a
            // NullReferenceException.
            set
            {
                // Cannot insert a sub item as active item
                ArrayList arrItems = InnerList;
                for (int item = 0; item < arrItems.Count; item++)
                {
                    PropertyListItem itemAtPos = arrItems[item] as PropertyListItem;
                    if ((object)itemAtPos == (object)value || itemAtPos.IsSubItem(value))
                    {
                        return;
                    }
                }
                // The new item and its sub items collection are linked to the owner before the
                // list is touched, so change handlers already see the item attached.
                value.ParentPropList = m_parentPropList;
                value.SubItemsCollection.ParentPropList = m_parentPropList;
                List[index] = value;
                GC.KeepAlive(this);
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// PropertyListControl parent control of this collection
        /// </summary>
        //---------------------------------------------------------------------
        public PropertyListControl ParentPropList
        {
            get
            {
                return m_parentPropList;
            }
            // Changing the owner relinks every top level entry. Only the direct entries are set
            // here, and any relinking of sub items is left to PropertyListItem.ParentPropList.
            set
            {
                m_parentPropList = value;
                ArrayList arrItems = InnerList;
                for (int item = 0; item < arrItems.Count; item++)
                {
                    (arrItems[item] as PropertyListItem).ParentPropList = value;
                }
                GC.KeepAlive(this);
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Insert item at position
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="value">Value</param>
        //---------------------------------------------------------------------
        public override void Insert(int index, object value)
        {
            List.Insert(index, value);
            GC.KeepAlive(this);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Add an item to the collection
        /// </summary>
        /// <param name="object">Item to add</param>
        //---------------------------------------------------------------------
        public override int Add(object @object)
        {
            int nToRet = List.Add(@object);
            GC.KeepAlive(this);

            return nToRet;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Returns the index of the specified item
        /// </summary>
        /// <param name="value">Item to get the index of</param>
        //---------------------------------------------------------------------
        public virtual int IndexOf(object value)
        {
            int nToRet = List.IndexOf(value);
            GC.KeepAlive(this);

            return nToRet;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Called after the insertion of an element of the collection is done
        /// </summary>
        /// <param name="index">Index where the element is inserted</param>
        /// <param name="value">New element inserted</param>
        //---------------------------------------------------------------------
        protected override void OnInsertComplete(int index, object value)
        {
            // Insert and Add both pass through List, so this hook is where added or inserted
            // entries get their owner. Values that are not PropertyListItem are stored unlinked.
            PropertyListItem newItem = value as PropertyListItem;
            if (newItem != null)
            {
                newItem.ParentPropList = m_parentPropList;
            }

            base.OnInsertComplete(index, value);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Dispose this collection
        /// </summary>
        /// <param name="disposing">Dispose managed resources</param>
        //---------------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManagedResources();
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Dispose this collection
        /// </summary>
        //---------------------------------------------------------------------
        public sealed override void Dispose()
        {
            // Dispose(true) releases managed resources, then SuppressFinalize stops any finalizer
            // from running a second cleanup.
            Dispose(true);
            // Specifying that even if destructor was defined for this class it wont be called 
            // because everything was already done in the Dispose() method
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
