using System;
using System.Collections;
using System.Drawing.Design;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A serializable serialization helper
	/// </summary>
	[Serializable]
	public class CommandEntrySerializeHelper
	{
		private int m_nCommandID = 0;
		private ArrayList m_userShortcuts = null;

		/// <summary>
		/// The constructor
		/// <param name="entry">The command entry object</param>
		/// </summary>
		public CommandEntrySerializeHelper(CommandEntry entry)
		{
			this.m_nCommandID = entry.CommandID;
			// Clone gives the helper its own shallow copy of the list, so later edits to the
			// entry's shortcut list do not change what gets serialized. The shortcut objects
			// themselves are still shared.
			this.m_userShortcuts = (ArrayList)entry.UserShortcutsCollection.Clone();
		}

		/// <summary>
		/// The ID of the command
		/// </summary>
		public int CommandID
		{
			get
			{
				return this.m_nCommandID;
			}		
		}

		/// <summary>
		/// The user shortcuts
		/// </summary>
		public ArrayList UserShortcuts
		{
			get
			{
				return this.m_userShortcuts;
			}
		}
	}

	/// <summary>
	/// The command manager, used as a container for command entries. Also provides method to find commands entries  using IDs, 
	/// labels or shortcut keys.
	/// </summary>
	public class CommandManager : IDisposable
	{
		#region Member variables
		/// <summary>
        /// Hash table for command IDs and command entries
        /// </summary>
		protected Hashtable			m_commands;
		/// <summary>
		/// Hash table for command IDs and ToolbarButton objects, the mapping can be One to Many
		/// </summary>
		protected Hashtable			m_commandsToObjects;
		#endregion
		/// <summary>
		/// Clean up all internal images
		/// </summary>
		public void CleanInternalImages( )
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					// Both image variants are cleared, so every cached image is rebuilt under the
					// new visual manager.
					entry.CleanInternalImages(true);
					entry.CleanInternalImages(false);
				}while(enu.MoveNext());
			}
		}

		/// <summary>
		/// The constructor
		/// </summary>
		public CommandManager()
		{
			m_commands = new Hashtable();
			m_commandsToObjects = new Hashtable();

            // The notifier events are hooked only at runtime. Destructor checks the same
            // condition, so every subscription made here is matched by exactly one removal.
            if (!GlobalSettings.DesignMode)
            {
                GlobalNotifier.GetInstance().VisualManagerChanged += new EventHandler(OnVisualManagerChanged);
                GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(OnLocaleChanged);
            }
		}

        private void Destructor()
        {
            if (!GlobalSettings.DesignMode)
            {
                // A new delegate with the same target and method compares equal to the one added,
                // so this removes the handler that the constructor attached.
                GlobalNotifier.GetInstance().VisualManagerChanged -= new EventHandler(OnVisualManagerChanged);
                GlobalNotifier.GetInstance().LocaleChanged -= new LocaleChangedEventHandler(OnLocaleChanged);
            }
        }
		/// <summary>
		/// The command table getter
		/// </summary>
		public Hashtable CommandTable
		{
			get
			{
				// This returns the ID-to-objects map, not the command entries. Use AllCommands for
				// the entries.
				return m_commandsToObjects;
			}
		}

		/// <summary>
		/// The command entries getter
		/// </summary>
		public Hashtable AllCommands
		{
			get
			{
				return m_commands;
			}
		}

		/// <summary>
		/// Find the specific command entry using the id of the command
		/// </summary>
		/// <param name="id">The id of the command</param>
		/// <returns>if not found returns null</returns>
		public CommandEntry FindEntryByID(int id)
		{
			if (m_commands.Contains(id))
			{
				return (CommandEntry)m_commands[id];
			}
			return null;
		}

		/// <summary>
		/// Find the specific command entry using the name of the command
		/// </summary>
		/// <param name="text">The name of the command</param>
		/// <returns>if not found returns null</returns>
		public CommandEntry FindEntryByString(string text)
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					string name = entry.CommandName;
					// string.Compare with two arguments is case-sensitive and culture-sensitive.
					// Hashtable order is unspecified, so if two entries share a name, either one
					// may be returned.
					if(string.Compare(text, name) == 0)
					{
						return entry;
					}
				}while(enu.MoveNext());
			}
			return null;
		}

		/// <summary>
		/// Find the command related to the keyboard shortcut
		/// </summary>
		/// <param name="keyData">The shortcut key data</param>
		/// <returns>If not found return -1</returns>
		public int FindShortcutCommand(int keyData)
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					// -1 means the entry has no command for this key; any other value ends the
					// search.
					int cmd = entry.FindShortcutCommand(keyData);
					if(cmd != -1)
					{
						return cmd;
					}
				}while(enu.MoveNext());
			}
			return -1;
		}

		/// <summary>
		/// Find the command entry using the shortcut
		/// </summary>
		/// <param name="obj">The shortcut, it can be string or integer</param>
		/// <param name="userShortcut">Decide find which shortcut, user defined or application defined</param>
		/// <returns>If not found return null</returns>
		public CommandEntry FindEntryByShortcut(object obj, bool userShortcut)
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					// The first entry found wins. If a shortcut is assigned to several commands,
					// the one returned depends on hashtable order.
					if(entry.HasShortcut(obj, userShortcut) != null)
					{
						return entry;
					}
				}while(enu.MoveNext());
			}
			return null;
		}

		/// <summary>
		/// Clear User defined shortcuts for all commands
		/// </summary>
		public void ResetKeyboardSettings()
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					entry.ResetShortcuts();
				}while(enu.MoveNext());
			}
		}

		/// <summary>
		/// Find the specific command entry using the key tip of the command
		/// </summary>
		/// <param name="keyTip">The key tip of the command</param>
		/// <returns>if not found returns null</returns>
		public CommandEntry FindEntryByKeyTip(string keyTip)
		{
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					if(string.Compare(entry.KeyTip, keyTip) == 0)
					{
						return entry;
					}
				}while(enu.MoveNext());
			}
			return null;
		}
	
		/// <summary>
		/// Serialize and Deserialize shortcut settings
		/// </summary>
		/// <param name="info">The serialization info object</param>
		/// <param name="context">The serialization context object</param>
		/// <param name="store">True if storing settings, False if retrieveing settings</param>
        public void SerializeKeyboardSettings(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, bool store)
		{
			if(store == true)
			{
				ArrayList userShortcutData = new ArrayList();
				IDictionaryEnumerator enu = m_commands.GetEnumerator();
				if (enu.MoveNext())
				{
					do 
					{
						CommandEntry entry = (CommandEntry)enu.Value;
						ArrayList shortcuts = entry.UserShortcutsCollection;
						// Only entries with a positive ID and at least one user shortcut are
						// written. Restoring matches entries by ID, so entries with ID 0 or a
						// negative ID could not be found again anyway.
						if(entry.CommandID > 0 && shortcuts.Count > 0)
						{
							// Only if there aer shortcuts to be stored.
							UserShortcutSerializableData data = new UserShortcutSerializableData();
							data.CommandID = entry.CommandID;
							// This stores the entry's live list rather than a copy. Serialization
							// should happen before anything edits that list.
							data.shortcuts = shortcuts;
							userShortcutData.Add(data);
						}

					}while(enu.MoveNext());
				}
				info.AddValue("UserShortcuts", userShortcutData, typeof(ArrayList));
			}
			else
			{
				// Restoring touches only entries named in the stored data. An ID with no
				// registered entry is skipped, and entries not in the data keep their current user
				// shortcuts.
				ArrayList userShortcutData = (ArrayList)info.GetValue("UserShortcuts", typeof(ArrayList));
				for(int i = 0; i < userShortcutData.Count ; i++)
				{
					UserShortcutSerializableData dat = (UserShortcutSerializableData)userShortcutData[i];
					CommandEntry entry = FindEntryByID(dat.CommandID);
					if(entry != null)
					{
						// Clearing first makes the stored shortcuts replace the existing ones
						// instead of being appended to them.
						entry.UserShortcutsCollection.Clear();
						entry.UserShortcutsCollection.AddRange(dat.shortcuts);
					}
				}
				IDisposable disp = userShortcutData as IDisposable;
				if (disp != null)
				{
					disp.Dispose();
				}
			}
		}
		/// <summary>
		/// Add the command entry to the manager
		/// </summary>
		/// <param name="entry">The command entry, preferred to use all members are set</param>
		/// <remarks>Preferred to specify the ID of the entry, so that it is serializable</remarks>
		public void AddCommand(CommandEntry entry)
		{
			// A duplicate ID is ignored, so the first entry added keeps the slot. Only an entry
			// that is actually added gets this manager as its parent.
			if (!m_commands.Contains(entry.CommandID))
			{
				m_commands.Add(entry.CommandID, entry);
				entry.ParentCommandManager = this;
			}
		}

		/// <summary>
		/// Remove the specific command entry from the manager
		/// </summary>
		/// <param name="commandID">The command ID</param>
		public void RemoveCommand(int commandID)
		{
			if (m_commands.Contains(commandID))
			{
				// This removes only the entry. Any objects mapped to the same ID in
				// m_commandsToObjects stay there.
				m_commands.Remove(commandID);
			}
		}

		/// <summary>
		/// Add the specific object supporting command ui to the object hash table
		/// </summary>
		/// <param name="object">ISupportCmdUI object</param>
		/// <remarks>This is the mapping of one command ID to multiple objects.</remarks>
		public void AddCommandToHash(ISupportCmdUI @object)
		{
            // In design mode, a ToolbarButton that reports it is not in design mode belongs only
            // to the runtime, so it is left out of the map.
            if (GlobalSettings.DesignMode)
            {// If in design mode, some object is only used for the runtime not the designer.
                ToolbarButton tb = @object as ToolbarButton;
                if (tb != null && tb.IsDesignMode() == false)
                {
                    return;
                }
            }

            if (@object != null)
            {
                System.Collections.ArrayList values = null;
                int commandID = @object.ObjCommandID();
                if (!m_commandsToObjects.Contains(commandID))
                {
                    values = new System.Collections.ArrayList();
                    m_commandsToObjects.Add(commandID, values);
                }
                else
                {
                    values = m_commandsToObjects[commandID] as System.Collections.ArrayList;
                }
                // Each object is listed at most once per command ID, even if it registers
                // repeatedly.
                if (!values.Contains(@object))
                {
                    values.Add(@object);
                }
            }
		}

		/// <summary>
		/// Remove the specific object supporting command ui from the object hash table
		/// </summary>
		/// <param name="object">The object supporting cmdui</param>
		public void RemoveCommandFromHash(ISupportCmdUI @object)
		{
			if (@object != null)
			{
				int commandID = @object.ObjCommandID();
				if (m_commandsToObjects.Contains(commandID))
				{
					ArrayList values = m_commandsToObjects[commandID] as ArrayList;
					if (values.Contains(@object))
					{
						values.Remove(@object);
					}
					// An ID with no objects left is removed entirely, so ObjectsFromCommand
					// returns null for it rather than an empty list.
					if (values.Count == 0)
					{
						// When there are no more correspoinding objects, remove it .. 
						m_commandsToObjects.Remove(commandID);
					}
				}
			}
		}
		/// <summary>
		/// Get all objects associated with the specific command
		/// </summary>
		/// <param name="commandID">The specific command ID</param>
		/// <returns>The object list. If not found, return null automatically.</returns>
		public System.Collections.ArrayList ObjectsFromCommand(int commandID)
		{
			if (!m_commandsToObjects.ContainsKey(commandID))
			{
				return null;
			}
			System.Collections.ArrayList objList = (System.Collections.ArrayList)m_commandsToObjects[commandID];
			return objList;
		}
		/// <summary>
		/// For XML file resource, move to next element automatically
		/// </summary>
		/// <param name="xmlReader">The xml file reader object</param>
		public void MoveToNextElement(System.Xml.XmlTextReader xmlReader)
		{
			// With whitespace nodes skipped, one extra Read steps over a closing tag, so the
			// reader lands on the next element.
			xmlReader.Read();
			if (xmlReader.NodeType == System.Xml.XmlNodeType.EndElement)
				xmlReader.Read();
		}
		/// <summary>
		/// Localize a single ToolbarButton object 
		/// </summary>
		/// <param name="button">The ToolbarButton object to be localized</param>
		/// <param name="LocaleXML">the string content for locale XML</param>
		public void LocalizeObject(ToolbarButton button, string LocaleXML)
		{
			System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(new System.IO.StringReader(LocaleXML));
			// With no resolver, external entities or DTDs referenced by the locale XML are never
			// fetched.
			xmlReader.XmlResolver = null;
			// Whitespace nodes are dropped, so each Read lands on an element, text or end tag,
			// which the name checks below depend on.
			xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
			xmlReader.MoveToContent();
			if (string.Compare(xmlReader.Name, "root") == 0)
			{
				bool moreElement = xmlReader.Read();
				if (moreElement == true)
				{
					while(true)
					{
						if (string.Compare(xmlReader.Name, "ToolbarButton") == 0 )
						{
							// Convert.ToInt32(null) returns 0. A ToolbarButton element without an
							// ID attribute therefore matches a button whose ID is 0.
							int toolbarID = Convert.ToInt32(xmlReader.GetAttribute("ID"));
							if (button.ID == toolbarID)
							{
								break;
							}
						}
						// If no element matches, the method returns and the button is left
						// unchanged.
						if(!xmlReader.Read())
							return;
					};
					// The child elements must appear in this order: Text, Group,
					// CommandDescription, CommandText, ToolTipText, MessageString, KeyTip.
					// ReadElementString moves past each one, so any child may be omitted, but one
					// out of order stops it and all later children from being applied.
					xmlReader.Read();//ToolbarButton  element;
					if (string.Compare(xmlReader.Name, "Text") == 0)
					{
						string text =xmlReader.ReadElementString();
						button.Text = text;
					}
					if (string.Compare(xmlReader.Name, "Group") == 0)
					{
						string group = xmlReader.ReadElementString();
						button.Group = group;
					}
					if (string.Compare(xmlReader.Name, "CommandDescription") == 0)
					{
						string description = xmlReader.ReadElementString();
						button.CommandDescription = description;
					}
					if (string.Compare(xmlReader.Name, "CommandText") == 0)
					{
						string commandText = xmlReader.ReadElementString();
						button.CommandText = commandText;
					}
					if (string.Compare(xmlReader.Name, "ToolTipText") == 0)
					{
						string ToolTipText = xmlReader.ReadElementString();
						button.ToolTipText = ToolTipText;
					}
					if (string.Compare(xmlReader.Name, "MessageString") == 0)
					{
						string MessageString = xmlReader.ReadElementString();
						button.MessageString = MessageString;
					}
					if (string.Compare(xmlReader.Name, "KeyTip") == 0)
					{
						string KeyTip = xmlReader.ReadElementString();
						button.KeyTip = KeyTip;
					}
				}
			}
		}
		/// <summary>
		/// Localize a single ToolbarComboBoxButton object 
		/// </summary>
		/// <param name="button">The ToolbarComboBoxButton object to be localized</param>
		/// <param name="LocaleXML">the string content for locale XML</param>
		public void LocalizeComboObject(ToolbarComboBoxButton button, string LocaleXML)
		{
			System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(new System.IO.StringReader(LocaleXML));
			xmlReader.XmlResolver = null;
			xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
			xmlReader.MoveToContent();
			if (string.Compare(xmlReader.Name, "root") == 0)
			{
				bool moreElement = xmlReader.Read();
				if (moreElement == true)
				{
					while(true)
					{
						if (string.Compare(xmlReader.Name, "ToolbarComboBoxButton") == 0 )
						{

							// An element without an ID attribute reads as ID 0, the same as for
							// plain buttons.
							int toolbarID = Convert.ToInt32(xmlReader.GetAttribute("ID"));
							if (button.ID == toolbarID)
							{
								break;
							}
						}
						if(!xmlReader.Read())
							return;
					};
					// The existing items are dropped as soon as a matching element is found, even
					// when the XML lists no items.
					button.Items.Clear();
					int itemCount = 0;
					// ItemCount has to be read here, while the reader is still on the button
					// element. After the next Read its attributes are no longer available. A
					// missing attribute means no items.
					if(xmlReader.GetAttribute("ItemCount") != null)
					{
						itemCount = Convert.ToInt32(xmlReader.GetAttribute("ItemCount"));
					}
					xmlReader.Read();//ComboButton  element;
					if (string.Compare(xmlReader.Name, "Text") == 0)
					{
						string text =xmlReader.ReadElementString();
						button.Text = text;
					}
					if (string.Compare(xmlReader.Name, "Group") == 0)
					{
						string group = xmlReader.ReadElementString();
						button.Group = group;
					}
					if (string.Compare(xmlReader.Name, "CommandDescription") == 0)
					{
						string description = xmlReader.ReadElementString();
						button.CommandDescription = description;
					}
					if (string.Compare(xmlReader.Name, "CommandText") == 0)
					{
						string commandText = xmlReader.ReadElementString();
						button.CommandText = commandText;
					}
					if (string.Compare(xmlReader.Name, "ToolTipText") == 0)
					{
						string ToolTipText = xmlReader.ReadElementString();
						button.ToolTipText = ToolTipText;
					}
					if (string.Compare(xmlReader.Name, "MessageString") == 0)
					{
						string MessageString = xmlReader.ReadElementString();
						button.MessageString = MessageString;
					}
					if (string.Compare(xmlReader.Name, "KeyTip") == 0)
					{
						string KeyTip = xmlReader.ReadElementString();
						button.KeyTip = KeyTip;
					}
					// Items must be named Item0, Item1 and so on in sequence. Each match advances
					// one node. A missing index does not advance the reader, so later items can
					// still match. Item elements are expected to carry their text in a value
					// attribute.
					for (int i=0; i<itemCount; i++)
					{
						if (string.Compare(xmlReader.Name, "Item" + i.ToString() ) == 0)
						{
							string itemString = xmlReader.GetAttribute("value");
							button.Items.Add(itemString);
							xmlReader.Read();
						}
					}
				}
			}
		}
        #region Dispose
        /// <summary>
        /// Release the resources of the instance.
        /// </summary>
        /// <param name="disposing">True if called from the user</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {// Call from the User
                // Unsubscribing only when called explicitly means an undisposed manager stays
                // referenced by the global notifier and keeps receiving events.
                Destructor();
            }
        }

        /// <summary>
        /// Call to dispose an instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // All cleanup happens in Dispose(true), so there is nothing left for a finalizer to
            // do.
            GC.SuppressFinalize(this);
        }
        #endregion
		#region Event receiver
		/// <summary>
		/// Receive event from GlobalNotifier when visual manager changed.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event argument</param>
		private void OnVisualManagerChanged(object sender, EventArgs e)
		{
			CleanInternalImages();
		}
		/// <summary>
		/// Receive event from GlobalNotifier when locale changed.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event argument</param>
		private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
		{

			System.Collections.ArrayList objList = null;
			IDictionaryEnumerator enu = m_commands.GetEnumerator();
			if (enu.MoveNext())
			{
				do 
				{
					CommandEntry entry = (CommandEntry)enu.Value;
					// Only objects whose command ID has a registered entry are re-localized.
					// Objects mapped to IDs without an entry keep their current text.
					objList = ObjectsFromCommand(entry.CommandID);
					if (objList != null)
					{
						for(int i = 0; i < objList.Count; i ++)
						{
							ToolbarButton button = objList[i] as ToolbarButton;
							ToolbarComboBoxButton comboButton = objList[i] as ToolbarComboBoxButton;
							// The combo type is tested first so that combo buttons get their item
							// list localized. Every other object goes through the plain button
							// path.
							if (comboButton != null)
							{
								LocalizeComboObject(comboButton, e.LocaleXML);
							}
							else
							{
								LocalizeObject(button, e.LocaleXML);
							}
						}
					}

				}while(enu.MoveNext());
			}
		}
		#endregion
    }
}
