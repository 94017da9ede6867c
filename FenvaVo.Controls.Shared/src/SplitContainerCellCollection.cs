/*
 * A collection of SplitContainerCell objects owned by a container and, optionally, by a parent
 * cell. Each element added is given the collection's current container and parent cell,
 * SetParentContainer pushes a new container down to every element, and disposing the collection
 * disposes every cell it holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using FenvaVo.Shared;
using System.Diagnostics;

namespace FenvaVo.Controls.Shared
{
    public class SplitContainerCellCollection : CollectionWithEvents, IDisposable
    {
        #region Fields

        private SplitContainerEx m_parentContainer;

        private SplitContainerCell m_parentCell;
        
        #endregion 

        #region Constructors

        public SplitContainerCellCollection(SplitContainerEx parentContainer, SplitContainerCell parentCell)
		{
			this.m_parentContainer = parentContainer; 
			this.m_parentCell = parentCell;
			
            // ForceEvents is turned on here, in the constructor, before any item is added.
            this.ForceEvents = true;
		}
		
        #endregion

        /// <summary>
        /// Disposes the cells but leaves them in the list, so the collection still references
        /// disposed objects afterwards.
        /// </summary>
        private void removeEventHandlers()
        {
            for (int nItem = 0; nItem < this.List.Count; nItem++)
            {
                SplitContainerCell child = this[nItem];
                if (child != null)
                    child.Dispose();
            }

            GC.KeepAlive(this);
        }

        #region Access

        new public SplitContainerCell this[int index]
		{
			get
			{
				SplitContainerCell cell = this.List[index] as SplitContainerCell;
			
                // Checked in debug builds only; in release builds a non-cell element comes back as
                // null.
                Debug.Assert(cell != null);
            
                GC.KeepAlive(this);
				return cell;
			}
			set 
            { 
                this.List[index] = value; 

                GC.KeepAlive(this);
            }
		}

        /// <summary>
        /// Both Insert and Add go straight to the underlying List and return nothing extra; parent
        /// wiring is done by OnCollectionChanged.
        /// </summary>
        public override void Insert(int index, Object value) 
        { 
            this.List.Insert(index, value);

            GC.KeepAlive(this);
        }

        public override Int32 Add(object value) 
        { 
            int result = this.List.Add(value);

            GC.KeepAlive(this);
            return result;
        }

        #endregion Acess

		protected override void OnCollectionChanged(CollectionChangeAction action, Object element) 
        {
            base.OnCollectionChanged(action, element);
			
            // Hook up the control
            if (action == CollectionChangeAction.Add) 
            {
                // Elements are expected to be SplitContainerCell; any other type makes the calls
                // below throw NullReferenceException.
                SplitContainerCell cell = element as SplitContainerCell;

                cell.SetParentContainer(this.m_parentContainer);
                cell.SetParentCell(this.m_parentCell);
            }

            GC.KeepAlive(this);
        }
		
        #region Helpers
        /// <summary>
        /// Updates only the container; each child keeps its existing parent cell.
        /// </summary>
        public void SetParentContainer(SplitContainerEx parent)
        {
            this.m_parentContainer = parent;

            for (int nItem = 0; nItem < this.List.Count; nItem++)
            {
                SplitContainerCell child = this[nItem];
                if (child != null)
                {
                    child.SetParentContainer(this.m_parentContainer);
                }
            }

            GC.KeepAlive(this);
        }

        public SplitContainerCell GetParentCell()
        {
            return this.m_parentCell;
        }

        #endregion 

        #region Dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                removeEventHandlers();
            }
        }

        /// <summary>
        /// Sealed so subclasses extend cleanup by overriding Dispose(bool) instead;
        /// SuppressFinalize is called after the cells have been disposed.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);

            GC.KeepAlive(this);
        }
        #endregion
    }

}
