using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;

namespace FenvaVo.Shared
{
	/// <summary>
	/// CollectionWithEvents is provides a strongly typed collection object that can raises events when collection changed.
	/// </summary>
	public class CollectionWithEvents : CollectionBase, IDisposable
	{
		/// <summary>
		/// Drops the event subscribers; derived collections release their items here.
		/// </summary>
		public virtual void Dispose()
		{
			ClearEvents();
		}

		#region Public methods
		/// <summary>
		/// Occurs in the client when server collection is changed.
		/// </summary>
		public event CollectionChangedHandler CollectionChanged;
      
		/// <summary>
		/// Occurs in the client when server collection item is changed.
		/// </summary>
		public event PropertyChangedHandler ItemPropertyChanged;
      
		/// <summary>
		/// Clears all events that occur in the client or remote object.
		/// </summary>
		public void ClearEvents()
		{
			CollectionChanged = null;
			ItemPropertyChanged = null;
		}
      
		/// <summary>
		/// Initializes a new instance of the CollectionWithEvents class. 
		/// </summary>
		public CollectionWithEvents()
		{
			Unique = true;
			DisposeElementsOnClear = true;
			m_disableEventsCount = 0;
			ForceEvents = false;
		}
      
		/// <summary>
		/// Gets or sets whether the collection events are disabled.
		/// </summary>
		public bool DisableEvents
		{
			// Counts nesting: each true set must be matched by one false set, so two callers that
			// disable events both have to re-enable them before events resume.
			get
			{
				// Until GlobalSettings.InitComplete is true, events read as disabled whatever the
				// counter holds.
				if (!GlobalSettings.InitComplete)
				{
					return true;
				}
				return m_disableEventsCount > 0;
			}
			set
			{
				if (value)
				{
					m_disableEventsCount ++;
				}
				else
				{
					m_disableEventsCount --;
				}
				// Going below zero means more false sets than true sets; the assert reports it in
				// debug builds, and the count stays negative, so events stay enabled until enough
				// true sets bring it above zero.
				if (m_disableEventsCount < 0)
				{
					Debug.Assert(false);
				}
			}
		}
      
		/// <summary>
		/// Gets or sets whether the collection will not allow duplicates.
		/// </summary>
		public bool Unique
		{
			get
			{
				return m_bUnique;
			}
			set
			{
				m_bUnique = value;
			}
		}
      
		/// <summary>
		/// Gets or sets whether the collection will dispose elements when it is cleared.
		/// </summary>
		public bool DisposeElementsOnClear
		{
			get
			{
				return m_bDisposeElementsOnClear;
			}
			set
			{
				m_bDisposeElementsOnClear = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether the collection will raise events when events are disabled.
		/// </summary>
		public bool ForceEvents
		{
			get
			{
				return m_bForceEvents;
			}
			set
			{
				m_bForceEvents = value;
			}
		}
		#endregion
      
		#region Private methods
		private int m_disableEventsCount = 0;
		private bool m_disableEvents = false;
		private bool m_bUnique;
		private bool m_bDisposeElementsOnClear;
		private bool m_bForceEvents;
		
		/// <summary>
		/// Fires the CollectionChanged event.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeAction action, Object element)
		{
			// ForceEvents lets events through even while they are disabled by the counter or by
			// GlobalSettings.InitComplete.
			if (!DisableEvents || ForceEvents)
			{
				System.ComponentModel.CollectionChangeEventArgs e = new System.ComponentModel.CollectionChangeEventArgs(action, element);
            
				if (CollectionChanged != null)
				{
					CollectionChanged(this, e);
				}
			}
		}
	
		/// <summary>
		/// Fires the ItemPropertyChanged event.
		/// </summary>
		protected virtual void OnItemPropertyChanged(Object sender , PropertyChangedEventArgs e)
		{
			if (!DisableEvents || ForceEvents)
			{
				if (ItemPropertyChanged != null)
				{
					ItemPropertyChanged(sender, e);
				}
			}
		}
	
		/// <summary>
		/// Attaches or detaches the OnItemChanged method to the event handler.
		/// </summary>
		private void AddRemoveItem(Object value, bool insert)
		{
			// Only items that implement INotifyPropertyChanged get their PropertyChanged
			// forwarded; other items are stored but raise no item events.
			INotifyPropertyChanged item = value as INotifyPropertyChanged;
         
			if (item != null)
			{
				if (insert)
				{
					item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
				}
				else
				{
					// Removal uses a new delegate for the same method, which delegate equality
					// treats as the one that was added.
					item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
				}
			}
		}
		#endregion

		#region Override CollectionBase Operations
		/// <summary>
		/// Gets or sets the element at the specified index. In C#, this property is the indexer for the CollectionWithEvents class.
		/// </summary>
		public virtual Object this[int index]
		{
			get
			{
				return List[index];
			}
			set
			{
				List[index] = value;
			}
		}
		
		/// <summary>
		/// Gets an object that can be used to synchronize access to the CollectionBase.
		/// </summary>
		public virtual Object SyncRoot
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether access to the CollectionBase is synchronized (thread safe).
		/// </summary>
		public virtual bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the CollectionBase is read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the CollectionBase has a fixed size.
		/// </summary>
		public virtual bool IsFixedSize
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Determines whether an element is in the CollectionWithEvents.
		/// </summary>
		public bool Contains(Object value)
		{
			return (List.Contains(value));
		}
		
		/// <summary>
		/// Searches for the specified Object and returns the zero-based index of the first occurrence within the entire CollectionWithEvents.
		/// </summary>
		public int IndexOf(Object value)
		{
			return (List.IndexOf(value));
		}
		
		/// <summary>
		/// Adds an item to the CollectionWithEvents.
		/// </summary>
		public virtual int Add(Object value)
		{
			return (List.Add(value));
		}
		
		/// <summary>
		/// Inserts an element into the CollectionWithEvents at the specified index.
		/// </summary>
		public virtual void Insert(int index, Object value)
		{
			// An index outside 0..Count is ignored silently instead of throwing.
			if (index >= 0 && index <= List.Count) 
			{
				List.Insert(index, value);
			}
		}
		
		/// <summary>
		/// Removes the first occurrence of a specific object from the CollectionWithEvents.
		/// </summary>
		public void Remove(Object value)
		{
			// Removing a value that is not in the list does nothing and raises no event.
			if (List.Contains(value))
			{
				List.Remove(value);
			}
		}
		
		/// <summary>
		/// Performs additional custom processes when clearing the contents of the CollectionWithEvents instance.
		/// </summary>
		protected override void OnClear() 
		{
			// In design mode items are neither unhooked nor disposed, so components on the
			// designer surface stay alive.
			if (GlobalSettings.DesignMode)
			{
				base.OnClear();
				return;
			}
			IList list = (IList)this.List;
			// Items are unhooked, and disposed if DisposeElementsOnClear is set, before
			// base.OnClear; Component items in the list are disposed even when the caller still
			// holds them.
			for (int i = 0; i < this.Count; ++ i)
			{
				Object value = list[i];
				AddRemoveItem(value, false);
	            
				if (this.DisposeElementsOnClear)
				{
					Component component = value as Component;
				
					if (component != null)
					{
						component.Dispose();
					}
				}
			}
			base.OnClear();
		}
		
		/// <summary>
		/// Performs additional custom processes after clearing the contents of the CollectionWithEvents instance.
		/// </summary>
		protected override void OnClearComplete() 
		{ 
            // One Remove event with a null element stands for the whole clear, not one event per
            // item.
            OnCollectionChanged(CollectionChangeAction.Remove, null);
		}
		
		/// <summary>
		/// Performs additional custom processes when inserting a new element into the CollectionWithEvents.
		/// </summary>
		protected override void OnInsert(int index, Object value) 
		{
			// With Unique set, a duplicate Insert throws here and the value is not inserted.
			if (this.Unique && List.Contains(value))
			{
				throw new ArgumentException("The collection already contains this element.", "value");
			}
			base.OnInsert(index, value);
		}
		
		/// <summary>
		/// Performs additional custom processes when setting a value in the CollectionWithEvents.
		/// </summary>
		protected override void OnSet(int index, Object oldValue, Object newValue) 
		{
			int actIndex = List.IndexOf(newValue);
			// Assigning a value to the slot it already occupies passes this check; a duplicate
			// elsewhere throws here, and the set does not go ahead.
			if (this.Unique && actIndex != -1 && actIndex != index) 
			{
				throw new ArgumentException("The collection already contains this element.", "newValue");
			}
            
			base.OnSet(index, oldValue, newValue);
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the CollectionWithEvents.
		/// </summary>
		protected override void OnInsertComplete(int index, Object value) 
		{
			AddRemoveItem(value, true);
			
			OnCollectionChanged(CollectionChangeAction.Add, value);
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the CollectionWithEvents.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove from the collection.</param>
		protected override void OnRemoveComplete(int index, Object value) 
		{
			AddRemoveItem(value, false);

			OnCollectionChanged(CollectionChangeAction.Remove, value);
		}

		
		/// <summary>
		/// Performs additional custom processes after setting a value in the CollectionWithEvents.
		/// </summary>
		protected override void OnSetComplete(int index, Object oldValue, Object newValue) 
		{
			// The old item is unhooked before the new one is hooked, so an item set over itself
			// ends up subscribed once.
			AddRemoveItem(oldValue, false);
			AddRemoveItem(newValue, true);

			// A replace is reported as a Remove of the old value followed by an Add of the new
			// one.
			OnCollectionChanged(CollectionChangeAction.Remove, oldValue);
			OnCollectionChanged(CollectionChangeAction.Add, newValue);
		}

        #endregion
    }
}
