/*
 * Adds a "Generate" design-time verb whose handler asks for a file name and writes an indented
 * UTF-16 XML document of the localizable strings held by components on the design surface.
 * GenerateFile walks the designer host's container in order and picks a Write method by comparing
 * each component's exact full type name. Each Write method reads named properties through
 * TypeDescriptor and emits one child element of root. That element holds a type attribute, a key
 * attribute and one child element per string. Components of any other type are skipped, and the
 * Write methods rely on the writer already being positioned inside root.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.IO;

namespace FenvaVo.Localization
{

	/// <summary>
	/// Designer for the localizer component; it keeps no state beyond the last verb collection it
	/// built, and every export goes through GenerateFile.
	/// </summary>
	internal class LocalizerDesigner : ComponentDesigner
	{
		//---------
		// Members
		//---------

		private DesignerVerbCollection m_Verbs;

		//--------------
		// Constructors
		//--------------

		public LocalizerDesigner()
		{
		}

		//---------
		// Methods
		//---------

		public override void Initialize(IComponent iComponent)
		{
			// Only the base setup runs; GenerateFile relies on it so that GetService can reach the
			// services of the component's site.
			base.Initialize(iComponent);
		}

		/// <summary>
		/// Exposes a single verb, labelled Generate, which runs GenerateFile when chosen in the
		/// designer.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// A new collection is built on every read, so callers never share an instance with
				// an earlier call.
				m_Verbs = new DesignerVerbCollection();
				m_Verbs.Add(new DesignerVerb("Generate", new EventHandler(GenerateFile)));
				// GC.KeepAlive(this) only keeps this designer reachable up to this point; it has
				// no effect on the output.
				GC.KeepAlive(this);
				return m_Verbs;
			}
		}

		/// <summary>
		/// Verb handler that writes the XML file for the components in the host container. A
		/// cancelled dialog creates nothing; otherwise FileMode.Create replaces any existing file
		/// of the chosen name.
		/// </summary>
		public void GenerateFile(object sender, EventArgs e)
		{
			IDesignerHost host;
			System.Type type;
			System.ComponentModel.IComponent component;
			XmlTextWriter xmlDoc;			

			// The host supplies the container whose components are exported; the loop below
			// dereferences it directly, so this needs the designer to be running inside a designer
			// host.
			host=this.GetService(typeof(IDesignerHost)) as IDesignerHost;

			SaveFileDialog dlg = new SaveFileDialog();
			// Any result other than OK, such as Cancel, returns before any file is opened.
			if(dlg.ShowDialog()!=DialogResult.OK)
			{
				GC.KeepAlive(this);
				return;
			}
			
			// Encoding.Unicode makes the file UTF-16, and the writer names that encoding in the
			// XML declaration it writes next.
			xmlDoc = new XmlTextWriter(new FileStream(dlg.FileName,FileMode.Create),System.Text.Encoding.Unicode);
			// Indented formatting changes only the whitespace between elements, not the content a
			// reader gets.
			xmlDoc.Formatting = Formatting.Indented;
			xmlDoc.WriteStartDocument();
			// Every element the Write methods produce becomes a direct child of this root element,
			// which is closed after the loop.
			xmlDoc.WriteStartElement("root");
			xmlDoc.WriteAttributeString("version","1.0");
			int count=0;
			// The guard plus do-while acts as a plain while loop; with zero components, only an
			// empty root carrying its version attribute is written.
			if(count<host.Container.Components.Count)
			{
				do
				{
					// Components are visited in container order, which becomes their order in the
					// document.
					component=host.Container.Components[count];
					type=component.GetType();
					// Matching uses the exact full type name, so a subclass of a listed type falls
					// through every branch and is skipped.
					if(String.Compare(type.FullName,("FenvaVo.ControlBars.ToolbarComboBoxButton"))==0)
					{             
						WriteComboButton(xmlDoc,component);
					}
					else
					{
						// These seven types share one property set and are all written as
						// ToolbarButton elements; their real type survives only in the type
						// attribute.
						if(String.Compare(type.FullName,("FenvaVo.ControlBars.ToolbarButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.ToolbarMenuButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.ToolbarLaunchButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.RibbonOptionButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.ToolbarTrackBarButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.MainRibbonButton"))==0 ||
							String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.RibbonStatusBarPane"))==0)
						{
							WriteButton(xmlDoc,component);
						}
						else
						{
							if(String.Compare(type.FullName,("FenvaVo.ControlBars.Toolbar"))==0)
							{             
								WriteToolbar(xmlDoc,component);
							}
							else
							{
								if(String.Compare(type.FullName,("FenvaVo.ControlBars.MenuBar"))==0)
								{             
									WriteMenubar(xmlDoc,component);
								}
								else
								{
									if(String.Compare(type.FullName,("FenvaVo.ControlBars.DockingPane"))==0)
									{             
										WriteDockingPane(xmlDoc,component);
									}
									else
									{
										if(String.Compare(type.FullName,("FenvaVo.ControlBars.StatusBarPaneInfo"))==0)
										{             
											WriteStatusPane(xmlDoc,component);
										}
										else
										{
											if(String.Compare(type.FullName,("FenvaVo.ControlBars.SmartUndoButton"))==0)
											{             
												WriteUndoButton(xmlDoc,component);
											}
											else
											{
												// A component whose type matches none of the names
												// below writes nothing and the loop moves on.
												if(String.Compare(type.FullName,("FenvaVo.Controls.TabStrip.TabItem"))==0)
													WriteTabItem(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.Controls.PropertyList.PropertyListItem"))==0)
													WritePropertyListItem(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.CategoryPanel"))==0)
													WriteRibbonCategoryPanel(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.ControlBars.Ribbon.CategoryItem"))==0)
													WriteRibbonCategoryItem(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.Controls.OutlookBar.OutlookBarControl"))==0)
													WriteOutlookBarControl(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.Controls.OutlookBar.OutlookBarPane"))==0)
													WriteOutlookBarPane(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.Controls.OutlookBar.OutlookBarItem"))==0)
													WriteOutlookBarItem(xmlDoc,component);
												else
												if(String.Compare(type.FullName,("FenvaVo.Controls.OutlookBar.OutlookBarCaption"))==0)
													WriteOutlookBarCaption(xmlDoc,component);
											}     
										}
									}
								}
							}
						}
					}				
					// The count is read from the container again on each pass, so the bound
					// follows the container's current size.
					count++;
				}while(count<host.Container.Components.Count);
			}

			// Closes root. WriteEndDocument would also close any element still open, and Close
			// releases the underlying file stream.
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndDocument();
			xmlDoc.Flush();
			xmlDoc.Close();	

			GC.KeepAlive(this);
		}


		/// <summary>
		/// Writes one ToolbarButton element with ID and type attributes and six text children in
		/// fixed order. For example, a RibbonStatusBarPane whose ID gives 5 becomes
		/// &lt;ToolbarButton ID="5" type="FenvaVo.ControlBars.Ribbon.RibbonStatusBarPane"&gt;,
		/// followed by Text, Group, CommandDescription, CommandText, ToolTipText and MessageString.
		/// </summary>
		public void WriteButton(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			// Properties are looked up by name on the component's type. Each name read below must
			// exist and its value must be non-null, because the indexer yields null for an unknown
			// name and every value goes through ToString.
			collection=TypeDescriptor.GetProperties(componentType);
	
			// All values are read before any XML is written, so a missing property fails before
			// this component adds a partial element.
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);
			object group = collection["Group"].GetValue(component);
			object CommandDescription = collection["CommandDescription"].GetValue(component);
			object commandText = collection["CommandText"].GetValue(component);
			object toolTipText = collection["ToolTipText"].GetValue(component);			
			object MessageString = collection["MessageString"].GetValue(component);
			string strValue;
			strValue = "ToolbarButton";
			// The element name is fixed, so every type GenerateFile routes here shares it.
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			// The type attribute stores the full runtime type name, which is what tells apart the
			// types sharing this element name.
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("Group");
			xmlDoc.WriteString(group.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("CommandDescription");
			xmlDoc.WriteString(CommandDescription.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("CommandText");
			xmlDoc.WriteString(commandText.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("ToolTipText");
			xmlDoc.WriteString(toolTipText.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("MessageString");
			xmlDoc.WriteString(MessageString.ToString());
			xmlDoc.WriteEndElement();
			// Closes the ToolbarButton element, returning the writer to root level for the next
			// component.
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Writes a Toolbar element keyed by ID with a single Text child.
		/// </summary>
		public void WriteToolbar(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string toolStrValue;
			toolStrValue = String.Concat("Toolbar");
			xmlDoc.WriteStartElement(toolStrValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Same shape as WriteToolbar under the element name MenuBar.
		/// </summary>
		public void WriteMenubar(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("MenuBar");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Docking panes are keyed by their Name property, written to a Name attribute instead of
		/// ID, so a reader must look them up by name.
		/// </summary>
		public void WriteDockingPane(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["Name"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("DockingPane");
			xmlDoc.WriteStartElement(strValue);
			xmlDoc.WriteAttributeString("Name", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Writes the ToolbarButton fields plus an ItemCount attribute and one ItemN child per
		/// entry of Items, numbered from zero.
		/// </summary>
		public void WriteComboButton(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);
			object group = collection["Group"].GetValue(component);
			object CommandDescription = collection["CommandDescription"].GetValue(component);
			object commandText = collection["CommandText"].GetValue(component);
			object toolTipText = collection["ToolTipText"].GetValue(component);			
			object MessageString = collection["MessageString"].GetValue(component);

			// Items is read as an ArrayList, and its count is written before the loop, so the
			// ItemCount attribute matches the number of ItemN elements that follow.
			ArrayList collectionText = collection["Items"].GetValue(component) as ArrayList;
			string arrayListItems; 
			string strValue, comboStrValue;
			comboStrValue = String.Concat("ToolbarComboBoxButton");
			xmlDoc.WriteStartElement(comboStrValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteAttributeString("ItemCount",collectionText.Count.ToString()); 
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("Group");
			xmlDoc.WriteString(group.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("CommandDescription");
			xmlDoc.WriteString(CommandDescription.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("CommandText");
			xmlDoc.WriteString(commandText.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("ToolTipText");
			xmlDoc.WriteString(toolTipText.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("MessageString");
			xmlDoc.WriteString(MessageString.ToString());
			xmlDoc.WriteEndElement();
			int count = 0;	

			// Example: Items holding "Small" and "Large" gives ItemCount="2", then <Item0
			// value="Small"/> and <Item1 value="Large"/> after MessageString.
			if(count<collectionText.Count)
			{
				do
				{
					// Each entry is taken as a string; an entry of any other type gives null here.
					arrayListItems = collectionText[count] as string;
					strValue = String.Concat("Item", count.ToString());
					xmlDoc.WriteStartElement(strValue);
					xmlDoc.WriteAttributeString("value",arrayListItems);
					xmlDoc.WriteEndElement();
					count++;
				}while(count<collectionText.Count);
			}
			// Closes the combo element only after all its items, so the ItemN elements stay nested
			// inside it.
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Writes a StatusBarPaneInfo element keyed by ID with Text and DefaultPanelText children.
		/// </summary>
		public void WriteStatusPane(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			object DefaultPanelText = collection["DefaultPanelText"].GetValue(component);
			string strValue;
			strValue = String.Concat("StatusBarPaneInfo");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("DefaultPanelText");
			xmlDoc.WriteString(DefaultPanelText.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Tab items use ComponentName as their key and Label, not Text, as their string.
		/// </summary>
		public void WriteTabItem(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object componentName = collection["ComponentName"].GetValue(component);
			object label = collection["Label"].GetValue(component);			
			string strValue;
			strValue = String.Concat("TabItem");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ComponentName", componentName.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Label");
			xmlDoc.WriteString(label.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Writes a PropertyListItem element. Value and the OptionN children are written only for
		/// an item that is neither a group nor read-only.
		/// </summary>
		public void WritePropertyListItem(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type	componentType;
			PropertyDescriptorCollection collection;
			componentType = component.GetType();
			collection = TypeDescriptor.GetProperties(componentType);
						
			object	componentName	= collection["ComponentName"].GetValue(component);
			object	itemName		= collection["ItemName"].GetValue(component);
			object	groupItem		= collection["IsGroup"].GetValue(component);
			object	accessDescr		= collection["Description"].GetValue(component);
			object	value			= collection["Value"].GetValue(component);

			// OptionsCollection is read as an ArrayList; a value of any other type comes back null
			// and is handled below.
			ArrayList arrayListOptions = collection["OptionsCollection"].GetValue(component) as ArrayList;
			string	subOptions;
			string	spValue;
			string	optionsStrValue;

			// Convert.ToBoolean turns a null IsGroup value into false.
			bool	bGroup		= Convert.ToBoolean(groupItem);
			bool	bReadOnly	= false;
			int		iOptCount   = 0;

			// The item counts as read-only when the options list is null, empty, or its first
			// entry is not a string.
			if(arrayListOptions != null)
			{
				// check if the item is readonly
				if(arrayListOptions.Count > 0 && arrayListOptions[0] as string == null)
				{
					bReadOnly = true;
				}

				if(arrayListOptions.Count != 0)
				{
					// OptionsCount takes the full list size whenever the list is non-empty. This
					// holds even when a non-string first entry makes the item read-only, so such
					// an item reports a non-zero count with no OptionN children.
					iOptCount = arrayListOptions.Count;
				}
				else
				{
					bReadOnly = true;
				}
			}
			else
			{
				bReadOnly = true;
			}

			optionsStrValue = String.Concat("PropertyListItem");
			xmlDoc.WriteStartElement(optionsStrValue); 
			xmlDoc.WriteAttributeString("ComponentName", componentName.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteAttributeString("OptionsCount", iOptCount.ToString());
			// IsGroup is written from the raw value's ToString, so a bool value gives "True" or
			// "False".
			xmlDoc.WriteAttributeString("IsGroup", groupItem.ToString());

			xmlDoc.WriteStartElement("ItemName");
			xmlDoc.WriteString(itemName.ToString());
			xmlDoc.WriteEndElement();

			xmlDoc.WriteStartElement("Description");
			xmlDoc.WriteString(accessDescr.ToString());
			xmlDoc.WriteEndElement();

			// Example: IsGroup false with options "Yes" and "No" gives OptionsCount="2", ItemName,
			// Description, Value, then Option0 and Option1. The same item with IsGroup true keeps
			// OptionsCount="2" but stops after Description.
			if(!bReadOnly && !bGroup)
			{

				xmlDoc.WriteStartElement("Value");
				xmlDoc.WriteString(value.ToString());
				xmlDoc.WriteEndElement();

				int count = 0;
				// arrayListOptions is non-null here, because a null list sets bReadOnly and skips
				// this branch.
				if(count<arrayListOptions.Count)
				{
					do
					{
						subOptions = arrayListOptions[count] as string;
						spValue = String.Concat("Option", count.ToString());
						xmlDoc.WriteStartElement(spValue);
						xmlDoc.WriteAttributeString("value",subOptions);
						xmlDoc.WriteEndElement();
						count++;
					}while(count<arrayListOptions.Count);
				}
				// Both branches close the PropertyListItem element exactly once, leaving the
				// writer at root level.
				xmlDoc.WriteEndElement();

				GC.KeepAlive(this);
			}
			else
			{
				xmlDoc.WriteEndElement();
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Ribbon category panels and items use the same ID plus Text shape as toolbars, under
		/// their own element names.
		/// </summary>
		public void WriteRibbonCategoryPanel(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("CategoryPanel");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		public void WriteRibbonCategoryItem(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ID"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("CategoryItem");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Outlook bar panes, controls and captions are keyed by Name, while outlook bar items are
		/// keyed by ComponentName.
		/// </summary>
		public void WriteOutlookBarPane(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object name = collection["Name"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("OutlookBarPane");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("Name", name.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		public void WriteOutlookBarItem(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object id = collection["ComponentName"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("OutlookBarItem");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("ComponentName", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		public void WriteOutlookBarControl(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object name = collection["Name"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("OutlookBarControl");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("Name", name.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

		public void WriteOutlookBarCaption(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);
	
			object name = collection["Name"].GetValue(component);
			object text = collection["Text"].GetValue(component);			
			string strValue;
			strValue = String.Concat("OutlookBarCaption");
			xmlDoc.WriteStartElement(strValue); 
			xmlDoc.WriteAttributeString("Name", name.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}
        public void WriteGalleryButton(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
        {
        }


        /// <summary>
        /// Writes a SmartUndoButton element keyed by ID, with Text and the five undo and redo
        /// strings as children in fixed order.
        /// </summary>
        public void WriteUndoButton(System.Xml.XmlTextWriter xmlDoc, System.ComponentModel.IComponent component)
		{
			System.Type componentType;
			PropertyDescriptorCollection collection;
			componentType=component.GetType();
			collection=TypeDescriptor.GetProperties(componentType);

			object id = collection["ID"].GetValue(component);		
			object text = collection["Text"].GetValue(component);
			object undoCancel = collection["UndoCancel"].GetValue(component);			
			object undoOne = collection["UndoOne"].GetValue(component);
			object undoMultiple = collection["UndoMultiple"].GetValue(component);
			object undoString = collection["UndoString"].GetValue(component);
			object redoString = collection["RedoString"].GetValue(component);
			
			string strValue;
			strValue = String.Concat("SmartUndoButton");
			xmlDoc.WriteStartElement(strValue);
			xmlDoc.WriteAttributeString("ID", id.ToString());
			xmlDoc.WriteAttributeString("type", componentType.FullName.ToString());
			xmlDoc.WriteStartElement("Text");
			xmlDoc.WriteString(text.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("UndoCancel");
			xmlDoc.WriteString(undoCancel.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("UndoOne");
			xmlDoc.WriteString(undoOne.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("UndoMultiple");
			xmlDoc.WriteString(undoMultiple.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("UndoString");
			xmlDoc.WriteString(undoString.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("RedoString");
			xmlDoc.WriteString(redoString.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteEndElement();
					
			GC.KeepAlive(this);
		}

	}
}
