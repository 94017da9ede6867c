/*
 * Provides design-time support for property list items. A component designer adds verbs to add,
 * delete and navigate items and hides internal properties from the property grid. A collection
 * editor creates simple or group items, and a modal form parses text lines into typed option
 * values. A CodeDom serializer writes one AddOption call per option, and two UITypeEditors let the
 * user pick a value from the options or edit them in the form. The options are one ArrayList on
 * the item: the form changes it in place, the serializer reads it and the value editor lists it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;

using FenvaVo.Controls.Design;
using FenvaVo.Design;
using FenvaVo.Controls.PropertyList;

namespace FenvaVo.Controls.Design
{
	/// <summary>
	/// Designer for each PropertyListItem on the design surface. Initialize must run before any
	/// verb handler, because the handlers use the services and the item it caches.
	/// </summary>
	public class PropertyListItemDesigner : ComponentDesigner
	{
		/// <summary>
		/// Used only by EditParentPropHandler to move the selection up one level.
		/// </summary>
		ISelectionService m_SelectionService;
		IMenuCommandService m_MenuService;
		/// <summary>
		/// Child items are created and destroyed through the host, so they join the designer's
		/// container instead of being plain objects.
		/// </summary>
		IDesignerHost		m_DesignerHost;
		/// <summary>
		/// Rebuilt on every read of Verbs, so this field only holds the most recently returned
		/// collection.
		/// </summary>
		DesignerVerbCollection m_Verbs;

		public PropertyListItemDesigner()
		{

		}

		/// <summary>
		/// The edited component as a PropertyListItem, or null if it is another type. Both Add
		/// handlers dereference it without a check.
		/// </summary>
		FenvaVo.Controls.PropertyList.PropertyListItem m_dorvanexPropItem;

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);

			m_dorvanexPropItem = iComponent as FenvaVo.Controls.PropertyList.PropertyListItem;
			// get required services
			m_DesignerHost = GetService(typeof(IDesignerHost)) as IDesignerHost;
			m_SelectionService = GetService(typeof(ISelectionService)) as ISelectionService;
			m_MenuService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			IComponentChangeService iCompSvr = 
				(IComponentChangeService)GetService(typeof(IComponentChangeService));
			// Every rename in the designer raises this event; Dispose unsubscribes it so the
			// service stops holding this designer.
			iCompSvr.ComponentRename += new ComponentRenameEventHandler(OnComponentRenamed);

			// Copies the site name once at start; OnComponentRenamed keeps ComponentName in step
			// after that.
			PropertyListItem prop = (PropertyListItem)Component;
			prop.ComponentName = prop.Site.Name;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Looks the service up again rather than caching it, and tolerates its absence
				// during teardown.
				IComponentChangeService iCompSvr = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (iCompSvr != null)
					iCompSvr.ComponentRename -= new ComponentRenameEventHandler(OnComponentRenamed);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Opens the options form modally on the item's own OptionsCollection, so any change made
		/// by OK is already in the item when ShowDialog returns.
		/// </summary>
		public virtual void EditOptionsCollection()
		{
			PropertyListItem prop = Component as PropertyListItem;

			if (prop != null)
			{
				PropertyOptionsEditorForm form = new PropertyOptionsEditorForm(prop.OptionsCollection, prop);
				form.ShowDialog();
			}
		}

		//
		// Each designated add/edit/delete entry is added as a new verb in the
		// component designer.
		//
		public override DesignerVerbCollection Verbs
		{
			// Four verbs in a fixed order. "Add FontItem" is wired to AddFilePropHandler and
			// "EditParent" to EditParentPropHandler.
			get
			{
				m_Verbs = new DesignerVerbCollection();

				// add property verbs
				m_Verbs.Add(new DesignerVerb("Add Item",
											new EventHandler(this.AddChildPropHandler)));
				m_Verbs.Add(new DesignerVerb("Add FontItem",
											new EventHandler(this.AddFilePropHandler)));
				m_Verbs.Add(new DesignerVerb("Delete Item",
											new EventHandler(this.DeletePropHandler)));
				m_Verbs.Add(new DesignerVerb("EditParent",
											new EventHandler(this.EditParentPropHandler)));

				return m_Verbs;
			}
		}
		/// <summary>
		/// Only group items may receive children. A new item is created through the host, made a
		/// simple property and appended to SubItemsCollection. It inherits the owning control from
		/// this item and gets this item as ParentProp. AdjustLayout then lets the control recompute
		/// item positions.
		/// </summary>
		public void AddChildPropHandler(object sender, EventArgs e)
		{
			if (!(Component as FenvaVo.Controls.PropertyList.PropertyListItem).IsGroup)
			{
				MessageBox.Show("Can't add subItems to Non-Group property");
				return;
			}

			FenvaVo.Controls.PropertyList.PropertyListItem addProp;
			addProp = m_DesignerHost.CreateComponent(typeof(FenvaVo.Controls.PropertyList.PropertyListItem)) 
				as FenvaVo.Controls.PropertyList.PropertyListItem;

			if (addProp != null)
			{
				addProp.CreateSimpleProperty();
				m_dorvanexPropItem.SubItemsCollection.Add(addProp);
				addProp.ParentPropList = m_dorvanexPropItem.ParentPropList;
				addProp.ParentProp = m_dorvanexPropItem;
				m_dorvanexPropItem.ParentPropList.AdjustLayout();
			}
		}

		public void AddFilePropHandler(object sender, EventArgs e)
		{
			if (!(Component as FenvaVo.Controls.PropertyList.PropertyListItem).IsGroup)
			{
				MessageBox.Show("Can't add subItems to Non-Group property");
				return;
			}

			FenvaVo.Controls.PropertyList.PropertyListItem addProp;
			// Creates a PropertyListFontItem. Unlike AddChildPropHandler, no CreateSimpleProperty
			// call is made, so the font item keeps its own setup.
			addProp = m_DesignerHost.CreateComponent(typeof(FenvaVo.Controls.PropertyList.PropertyListFontItem)) 
				as FenvaVo.Controls.PropertyList.PropertyListItem;

			if (addProp != null)
			{
				m_dorvanexPropItem.SubItemsCollection.Add(addProp);
				addProp.ParentPropList = m_dorvanexPropItem.ParentPropList;
				addProp.ParentProp = m_dorvanexPropItem;
				m_dorvanexPropItem.ParentPropList.AdjustLayout();
			}
		}

		/// <summary>
		/// Removes this item from the designer's container through the host.
		/// </summary>
		public void DeletePropHandler(object sender, EventArgs e)
		{
			PropertyListItem dorvanexProp = Component as PropertyListItem;

			if (dorvanexProp != null)
				m_DesignerHost.DestroyComponent(dorvanexProp);
		}

		/// <summary>
		/// Selects the parent item, or the owning control for a top-level item. If neither is set,
		/// the selection stays as it is.
		/// </summary>
		public void EditParentPropHandler(object sender, EventArgs e)
		{
			PropertyListItem dorvanexProp = Component as PropertyListItem;

			if (dorvanexProp != null)
			{
				PropertyListItem dorvanexParentProp = dorvanexProp.ParentProp;
				if (dorvanexParentProp != null)
				{
					ArrayList newSelections = new ArrayList();
					newSelections.Add(dorvanexParentProp);
					m_SelectionService.SetSelectedComponents(newSelections);
				}
				else
				{
					PropertyListControl dorvanexParentPropList = dorvanexProp.ParentPropList;
					if (dorvanexParentPropList != null)
					{
						ArrayList newSelections = new ArrayList();
						newSelections.Add(dorvanexParentPropList);
						m_SelectionService.SetSelectedComponents(newSelections);
					}
				}
			}
		}

		// post visual effect modifier - removes property item from editor
		//
		// PostFilterProperties is called by the designer moment before it
		// displays properties in the editor
		protected override void PostFilterProperties(IDictionary properties)
		{
			// Runs before the grid shows this component's properties. Names removed from the
			// dictionary are not displayed.
			base.PostFilterProperties(properties); //let the parent class do it's thing
			//now we can do our thing
			//Get rid of the properties we don't need.

			if (properties.Contains("Data"))
				properties.Remove("Data");

			if (properties.Contains("HasList"))
				properties.Remove("HasList");

			if (properties.Contains("ProcessFirstClick"))
				properties.Remove("ProcessFirstClick");

			if (properties.Contains("PropertyRect"))
				properties.Remove("PropertyRect");

			// Only one of these casts can be non-null for a font or color item. The sub-items
			// editor is hidden for font items and for color items that are not groups. A color
			// item with IsGroup false loses SubItemsCollection; a plain PropertyListItem keeps it.
			FenvaVo.Controls.PropertyList.PropertyListFontItem prop = Component as FenvaVo.Controls.PropertyList.PropertyListFontItem;
			FenvaVo.Controls.PropertyList.PropertyListColorItem colorProp = Component as FenvaVo.Controls.PropertyList.PropertyListColorItem;
			FenvaVo.Controls.PropertyList.PropertyListItem item = Component as FenvaVo.Controls.PropertyList.PropertyListItem;

			if (prop != null || (colorProp != null && !item.IsGroup))
			{
				if (properties.Contains("SubItemsCollection"))
					properties.Remove("SubItemsCollection");
			}
		}

		/// <summary>
		/// The event fires for every component, so only a rename of this designer's own component
		/// updates ComponentName.
		/// </summary>
		protected void OnComponentRenamed(object sender, ComponentRenameEventArgs e)
		{
			PropertyListItem prop = Component as PropertyListItem;

			if (e.Component.Equals(prop))
				prop.ComponentName = prop.Site.Name;
		}
	}
}
	namespace FenvaVo.Design
	{
		/// <summary>
		/// Collection editor for item collections. PropertyGroupItem appears only as a choice in
		/// the Add menu: CreateInstance turns that choice into a PropertyListItem set up as a
		/// group.
		/// </summary>
		public class PropertyListItemCollectionEditor : CollectionEditor
		{
			public PropertyListItemCollectionEditor(Type type)
				: base(type)
			{
			}


			/// <summary>
			/// The two entries the Add button offers: a plain item and a group.
			/// </summary>
			protected override Type[] CreateNewItemTypes()
			{
				Type[] t = {typeof(FenvaVo.Controls.PropertyList.PropertyListItem), typeof(PropertyGroupItem)};
				return t;
			}

			protected override object CreateInstance(Type itemType)
			{
				// Context.Instance is the object whose collection is being edited: either an item
				// holding sub-items or the control holding top-level items.
				FenvaVo.Controls.PropertyList.PropertyListItem groupItem = Context.Instance as FenvaVo.Controls.PropertyList.PropertyListItem;
				FenvaVo.Controls.PropertyList.PropertyListControl propParent = Context.Instance as FenvaVo.Controls.PropertyList.PropertyListControl;
				// New items are allowed only when the edited instance is a group PropertyListItem or a
				// PropertyListControl. In any other context nothing is created and null is
				// returned.
				if ((groupItem == null || !groupItem.IsGroup) && propParent == null)
				{
					MessageBox.Show("Can't add subItems to Non-Group property");
					return null;
				}

				// Marker type chosen, so a real PropertyListItem is built and made a group. This
				// branch sets no parent links.
				if (itemType.Equals(typeof(PropertyGroupItem)))
				{
					object vGroup = base.CreateInstance(typeof(FenvaVo.Controls.PropertyList.PropertyListItem));
					(vGroup as FenvaVo.Controls.PropertyList.PropertyListItem).CreateGroupProperty();
					return vGroup;
				}
				else if (itemType.Equals(typeof(FenvaVo.Controls.PropertyList.PropertyListItem)))
				{
					FenvaVo.Controls.PropertyList.PropertyListItem newItem = 
						base.CreateInstance(typeof(FenvaVo.Controls.PropertyList.PropertyListItem)) 
						as FenvaVo.Controls.PropertyList.PropertyListItem;
					newItem.CreateSimpleProperty();
				
					// Parent links are set only when editing an item's sub-items. Items added
					// directly to the control get none here.
					FenvaVo.Controls.PropertyList.PropertyListItem parentProp = Context.Instance as FenvaVo.Controls.PropertyList.PropertyListItem;
					if (parentProp != null)
					{
						newItem.ParentPropList = parentProp.ParentPropList;
						newItem.ParentProp = parentProp;
						parentProp.ParentPropList.AdjustLayout();
					}
					return newItem;
				}
				// Any other requested type falls back to a plain, unconfigured PropertyListItem.
				return base.CreateInstance(typeof(FenvaVo.Controls.PropertyList.PropertyListItem));
			}

			protected override Type CreateCollectionItemType ()
			{
				return typeof(FenvaVo.Controls.PropertyList.PropertyListItem);
			}

			/// <summary>
			/// Names the collection type this editor is meant for.
			/// </summary>
			protected Type CollectionType
			{
				get
				{
					return typeof(FenvaVo.Controls.PropertyList.PropertyListItemCollection);
				}
			}

			protected override object[] GetItems(object editValue)
			{
				return base.GetItems (editValue);
			}

			/// <summary>
			/// After the base editor writes the items back, the owning control is asked to
			/// re-layout, but only when an item's sub-items were edited.
			/// </summary>
			protected override object SetItems(object editValue, object[] value)
			{
				object ret = base.SetItems (editValue, value);
				FenvaVo.Controls.PropertyList.PropertyListItem dorvanexPropItem = Context.Instance as FenvaVo.Controls.PropertyList.PropertyListItem;
				if (dorvanexPropItem != null)
					dorvanexPropItem.ParentPropList.AdjustLayout();

				return ret;
			}

			/// <summary>
			/// Same two entries as CreateNewItemTypes.
			/// </summary>
			protected Type[] NewItemTypes
			{
				get	{
					Type[] t = 
						{typeof(FenvaVo.Controls.PropertyList.PropertyListItem), typeof(PropertyGroupItem)};
					return t;
				}
			}
		}
	}

	/// <summary>
	/// Marker type for the collection editor's group choice; CreateInstance in the collection
	/// editor builds a PropertyListItem instead of this type.
	/// </summary>
	internal class PropertyGroupItem : PropertyListItem
	{
		public	PropertyGroupItem()
		{
		}
	}

	namespace FenvaVo.Controls.Design
	{
		/// <summary>
		/// Modal form for editing an item's option list as text, one value per line, with a radio
		/// button choosing the value type.
		/// </summary>
		public class PropertyOptionsEditorForm : System.Windows.Forms.Form
		{
			/// <summary>
			/// The caller's list, not a copy. OK replaces its contents in place.
			/// </summary>
			protected System.Collections.ArrayList m_listOptions;
			protected FenvaVo.Controls.PropertyList.PropertyListItem m_dorvanexProp;
			private System.Windows.Forms.GroupBox groupTypes;
			private System.Windows.Forms.TextBox textBox1;
			private System.Windows.Forms.Button button2;
			private System.Windows.Forms.Button button3;
			private System.Windows.Forms.Button button1;
			private System.Windows.Forms.RadioButton radioBool;
			private System.Windows.Forms.RadioButton radioString;
			private System.Windows.Forms.RadioButton radioChar;
			private System.Windows.Forms.RadioButton radioInt32;
			private System.Windows.Forms.RadioButton radioInt64;
			private System.Windows.Forms.RadioButton radioDecimal;
			private System.Windows.Forms.RadioButton radioDouble;
			private System.Collections.ArrayList list;
			private System.ComponentModel.Container components = null;

			/// <summary>
			/// The fields must be set before InitializeComponent, which reads m_listOptions to fill
			/// the text box and pick a type.
			/// </summary>
			public PropertyOptionsEditorForm(System.Collections.ArrayList listOptions, FenvaVo.Controls.PropertyList.PropertyListItem prop)
			{
				m_listOptions = listOptions;
				m_dorvanexProp  = prop;	
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
				CenterToParent();
			}

			public PropertyOptionsEditorForm()
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					if (components != null)
						components.Dispose();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// Builds the controls. It also writes each option's ToString plus CRLF into the text
			/// box and checks the radio button matching the first option's type. For example [1, 2]
			/// of Int32 gives "1\r\n2\r\n" with Int32 checked. A Byte first option leaves no button
			/// checked, and an empty list checks String.
			/// </summary>
			private void InitializeComponent()
			{
				this.groupTypes = new System.Windows.Forms.GroupBox();
				this.textBox1 = new System.Windows.Forms.TextBox();
				this.button2 = new System.Windows.Forms.Button();
				this.button3 = new System.Windows.Forms.Button();
				this.button1 = new System.Windows.Forms.Button();
				this.radioBool = new System.Windows.Forms.RadioButton();
				this.radioString = new System.Windows.Forms.RadioButton();
				this.radioChar = new System.Windows.Forms.RadioButton();
				this.radioInt32 = new System.Windows.Forms.RadioButton();
				this.radioInt64 = new System.Windows.Forms.RadioButton();
				this.radioDecimal = new System.Windows.Forms.RadioButton();
				this.radioDouble = new System.Windows.Forms.RadioButton();
				this.list = new System.Collections.ArrayList();
				this.groupTypes.SuspendLayout();
				this.SuspendLayout();
				// 
				// groupTypes
				// 
				this.groupTypes.Controls.Add(this.radioDouble);
				this.groupTypes.Controls.Add(this.radioDecimal);
				this.groupTypes.Controls.Add(this.radioInt64);
				this.groupTypes.Controls.Add(this.radioInt32);
				this.groupTypes.Controls.Add(this.radioChar);
				this.groupTypes.Controls.Add(this.radioBool);
				this.groupTypes.Controls.Add(this.radioString);
				this.groupTypes.Location = new System.Drawing.Point(208, 24);
				this.groupTypes.Name = "groupTypes";
				this.groupTypes.Size = new System.Drawing.Size(104, 184);
				this.groupTypes.TabIndex = 2;
				this.groupTypes.TabStop = false;
				this.groupTypes.Text = "Value Type";
				// 
				// radioBool
				// 
				this.radioBool.Location = new System.Drawing.Point(8, 40);
				this.radioBool.Name = "radioBool";
				this.radioBool.Size = new System.Drawing.Size(80, 16);
				this.radioBool.TabIndex = 1;
				this.radioBool.Text = "Boolean";
				// 
				// radioString
				// 
				this.radioString.Location = new System.Drawing.Point(8, 16);
				this.radioString.Name = "radioString";
				this.radioString.Size = new System.Drawing.Size(80, 16);
				this.radioString.TabIndex = 0;
				this.radioString.Text = "String";
				// 
				// radioChar
				// 
				this.radioChar.Location = new System.Drawing.Point(8, 64);
				this.radioChar.Name = "radioChar";
				this.radioChar.Size = new System.Drawing.Size(80, 16);
				this.radioChar.TabIndex = 2;
				this.radioChar.Text = "Char";
				// 
				// radioInt32
				// 
				this.radioInt32.Location = new System.Drawing.Point(8, 88);
				this.radioInt32.Name = "radioInt32";
				this.radioInt32.Size = new System.Drawing.Size(80, 16);
				this.radioInt32.TabIndex = 3;
				this.radioInt32.Text = "Int32";
				// 
				// radioInt64
				// 
				this.radioInt64.Location = new System.Drawing.Point(8, 112);
				this.radioInt64.Name = "radioInt64";
				this.radioInt64.Size = new System.Drawing.Size(80, 16);
				this.radioInt64.TabIndex = 4;
				this.radioInt64.Text = "Int64";
				// 
				// radioDecimal
				// 
				this.radioDecimal.Location = new System.Drawing.Point(8, 136);
				this.radioDecimal.Name = "radioDecimal";
				this.radioDecimal.Size = new System.Drawing.Size(80, 16);
				this.radioDecimal.TabIndex = 5;
				this.radioDecimal.Text = "Decimal";
				// 
				// radioDouble
				// 
				this.radioDouble.Location = new System.Drawing.Point(8, 160);
				this.radioDouble.Name = "radioDouble";
				this.radioDouble.Size = new System.Drawing.Size(80, 16);
				this.radioDouble.TabIndex = 6;
				this.radioDouble.Text = "Double";
				// 
				// textBox1
				// 
				this.textBox1.Location = new System.Drawing.Point(24, 24);
				this.textBox1.Multiline = true;
				this.textBox1.Name = "textBox1";
				this.textBox1.Size = new System.Drawing.Size(168, 184);
				this.textBox1.TabIndex = 3;
				string st1 = "";
				for (int i = 0; i < m_listOptions.Count; i++)
				{
					string st2 = m_listOptions[i].ToString();
					st1 += st2;
					st1 += "\r\n";
				}
				textBox1.Text = st1;
				if (m_listOptions.Count > 0)
				{
					Type type = m_listOptions[0].GetType();
					if (type.Equals(typeof(System.Char)))
					{
						radioChar.Checked = true;
					}
					else if (type.Equals(typeof(System.Byte)))
					{

					}
					else if (type.Equals(typeof(System.Int32)))
					{
						radioInt32.Checked = true;
					}
					else if (type.Equals(typeof(System.Int64)))
					{
						radioInt64.Checked = true;
					}
					else if (type.Equals(typeof(System.Decimal)))
					{
						radioDecimal.Checked = true;
					}
					else if (type.Equals(typeof(System.Double)))
					{
						radioDouble.Checked = true;
					}
					else if (type.Equals(typeof(System.Boolean)))
					{
						radioBool.Checked = true;
					}
					else if (type.Equals(typeof(System.String)))
					{
						radioString.Checked = true;
					}
				}
				else
				{
					radioString.Checked = true;
				}

				// 
				// button2	OK		
				// 
				this.button2.Location = new System.Drawing.Point(144, 232);
				this.button2.Name = "button2";
				this.button2.Size = new System.Drawing.Size(72, 24);
				this.button2.TabIndex = 4;
				this.button2.Text = "OK";
				this.button2.Click += new System.EventHandler(button2_Click);
				// 
				// button3	Cancel
				// 
				this.button3.Location = new System.Drawing.Point(232, 232);
				this.button3.Name = "button3";
				this.button3.Size = new System.Drawing.Size(72, 24);
				this.button3.TabIndex = 5;
				this.button3.Text = "Cancel";
				this.button3.Click += new System.EventHandler(button3_Click);
				// 
				// button1 Test
				// 
				this.button1.Location = new System.Drawing.Point(50, 232);
				this.button1.Name = "button1";
				this.button1.Size = new System.Drawing.Size(72, 24);
				this.button1.TabIndex = 6;
				this.button1.Text = "Test";
				this.button1.Click += new System.EventHandler(button1_Click);
				this.button1.Visible = false;
				// 
				// Form1
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.ClientSize = new System.Drawing.Size(336, 270);
				this.Controls.Add(this.button1);
				this.Controls.Add(this.button3);
				this.Controls.Add(this.button2);
				this.Controls.Add(this.textBox1);
				this.Controls.Add(this.groupTypes);
				this.Name = "Form1";
				this.Text = "Options Editor Form";

				this.groupTypes.ResumeLayout(false);
				this.ResumeLayout(false);
			}

			/// <summary>
			/// OK button. Each line is trimmed, blank lines are skipped and each value is converted
			/// by the checked type. On success the item's area is repainted and the form closes.
			/// </summary>
			private			void button2_Click(object sender, System.EventArgs e)
			{
				// Clearing first makes OK replace the options instead of appending. If a
				// conversion below throws, the previous options are restored.
				ArrayList oldOptions = (ArrayList)m_listOptions.Clone();
				m_listOptions.Clear();

				if (radioBool.Checked)
				{
					m_dorvanexProp.Value = true;

					Close();
				}

				string strText = textBox1.Text;
				char[] achSep = {'\n'};
				// Example: "12\r\n 7 \r\n\r\n" splits into "12\r", " 7 \r", "\r" and "". Trimming
				// leaves "12", "7" and two blanks, so Int32 adds 12 and 7.
				string [] itemText = strText.Split(achSep);
				try
				{
				foreach (string txt in itemText)
				{
					string trimText = txt;
					char[] chars = {'\r', '\n', ' '};
					trimText = trimText.Trim(chars);
					if (0 != string.Compare(trimText, ""))
					{
						if (radioInt32.Checked)
						{
							int add = Convert.ToInt32(trimText);
							m_listOptions.Add(add);
						}
						else if (radioInt64.Checked)
						{
							Int64 add = Convert.ToInt64(trimText);
							m_listOptions.Add(add);
						}
						else if (radioDecimal.Checked)
						{
							decimal add = Convert.ToDecimal(trimText);
							m_listOptions.Add(add);
						}
						else if (radioChar.Checked)
						{
							// Convert.ToChar needs exactly one character; a longer line throws,
							// and the catch restores the old options.
							char add = Convert.ToChar(trimText);
							m_listOptions.Add(add);
						}
						else if (radioDouble.Checked)
						{
							// Decimal and double parsing follow the current culture's number
							// format.
							double add = Convert.ToDouble(trimText);
							m_listOptions.Add(add);
						}
						else if (radioString.Checked)
						{
							m_listOptions.Add(trimText);
						}
					}
				}
				}
				catch (Exception ex)
				{
					m_listOptions.Clear();
					m_listOptions.AddRange(oldOptions);
					MessageBox.Show(ex.Message);
					return;
				}

				// Only the item's own rectangle is invalidated, and only when the item belongs to
				// a control.
				if (m_dorvanexProp.ParentPropList != null)
				{
					System.Drawing.Rectangle nRect = m_dorvanexProp.PropertyRect;
					m_dorvanexProp.ParentPropList.Invalidate(nRect, true);
				}
				Close();
			}

			/// <summary>
			/// Cancel leaves the option list untouched.
			/// </summary>
			private void button3_Click(object sender, System.EventArgs e)
			{
				Close();
			}

			private void button1_Click(object sender, System.EventArgs e)
			{
				string strText = textBox1.Text;
				char[] achSep = {'\n'};
				string [] itemText = strText.Split(achSep);
				foreach (string txt in itemText)
				{
					string trimText = txt;
				}
			}
		}

		/// <summary>
		/// Serializer for PropertyListItem. It delegates to the serializer registered for
		/// PropertyListItem's base type and, for non-group items, appends one AddOption(value) call
		/// per option. Options ["a", "b"] produce two calls, AddOption("a") and AddOption("b"), on
		/// the item's variable after the default statements.
		/// </summary>
		public class PropertyListItemSerializer : CodeDomSerializer
		{
		/// <summary>
		/// The whole statement list, including the AddOption calls, goes to the base type's
		/// serializer.
		/// </summary>
		public override object Deserialize(IDesignerSerializationManager manager, object value)
			{
				CodeDomSerializer defaultCodeDomSerializer = 
					(manager.GetSerializer(typeof(FenvaVo.Controls.PropertyList.PropertyListItem).BaseType, 
					typeof(CodeDomSerializer)) as CodeDomSerializer);
				return defaultCodeDomSerializer.Deserialize(manager, value);
			}

			public override object Serialize(IDesignerSerializationManager manager, object value)
			{
				CodeTypeDeclaration type =  manager.GetService(typeof(CodeTypeDeclaration)) 
					as CodeTypeDeclaration;


				CodeDomSerializer defaultCodeDomSerializer = 
					(manager.GetSerializer(typeof(FenvaVo.Controls.PropertyList.PropertyListItem).BaseType, 
					typeof(CodeDomSerializer)) as CodeDomSerializer);

				
				object o;
				//execute default Serialize
				o = defaultCodeDomSerializer.Serialize(manager, value);

				// Extra calls are appended only when the default result is a statement collection;
				// any other result is returned unchanged.
				CodeStatementCollection code = o as CodeStatementCollection;

				// Next we are going to add the implementation necessary for our
				// custom modification.
				if (code != null)
				{
					// Step 1: create the expression that references the InitializeComponent() variable
					CodeExpression field = this.SerializeToExpression(manager, value);
	
					// Step 2:  create the expression that creates a new invocation of the AddOption method...
					FenvaVo.Controls.PropertyList.PropertyListItem dorvanexProp = value as FenvaVo.Controls.PropertyList.PropertyListItem;
					if (!dorvanexProp.IsGroup)
					{
						System.Collections.ArrayList list = dorvanexProp.OptionsCollection;
						for (int i = 0; i < list.Count; i++)
						{
							CodeExpression [] method_params = new CodeExpression[1];
							// Each option is written as a literal, so it must be a value
							// CodePrimitiveExpression can represent.
							method_params[0] = new CodePrimitiveExpression(list[i]);
							CodeMethodInvokeExpression invoke = 
								new CodeMethodInvokeExpression(field, 
								"AddOption", 
								method_params); 
							// ...and add that expression.
							code.Add(invoke);

						}
					}
				}


			
				//return statement
				return o;
			}
		}

		/// <summary>
		/// Drop-down editor that lists the instance item's options. Choosing one closes the list
		/// and returns it; closing without a choice returns the original value.
		/// </summary>
		public class PropertyListItemValueEditor : UITypeEditor
		{
			/// <summary>
			/// Instance state shared between EditValue and the ValueChanged callback that runs
			/// while the drop-down is open.
			/// </summary>
			IWindowsFormsEditorService editorService;
			ITypeDescriptorContext m_context;
			ComboBox m_combo;

			ListBox m_listbox;
			object retValue;

			private void ValueChanged(object sender, System.EventArgs e)
			{
				if (editorService != null)
				{
					retValue = m_listbox.SelectedItem;
					editorService.CloseDropDown();
				}
			}

			public override object EditValue(
				ITypeDescriptorContext context, 
				IServiceProvider provider, 
				object value)
			{ 
				// Default result, kept if the user dismisses the list without selecting.
				retValue = value;

				if ((context != null) && (context.Instance != null) && (provider != null))
				{
					//Access the property editor service.
					editorService = (IWindowsFormsEditorService) 
						provider.GetService(typeof(IWindowsFormsEditorService));
					m_context = context;

					m_listbox = new ListBox();
					m_listbox.BorderStyle = BorderStyle.FixedSingle;

					PropertyListItem item = context.Instance as PropertyListItem;
					if (item != null)
					{
						// When the instance is not a PropertyListItem, the list stays empty.
						for (int i = 0; i < item.OptionsCollection.Count; i++)
						{
							m_listbox.Items.Add(item.OptionsCollection[i]);
						}
					}

					m_listbox.SelectedValueChanged += new EventHandler(ValueChanged);

					// Blocks until ValueChanged calls CloseDropDown or the user dismisses the
					// list, then retValue holds the result.
					editorService.DropDownControl(m_listbox);
				}

				return retValue;
			}

			/// <summary>
			/// Shows the drop-down arrow only when there is an instance to read options from.
			/// </summary>
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
				if (context != null && context.Instance != null)
				{
					return UITypeEditorEditStyle.DropDown;
				}
				return base.GetEditStyle (context);
			}

		}
	
		/// <summary>
		/// Modal editor for an item's option list. The form changes the ArrayList in place, so the
		/// same reference is returned whether or not OK was pressed.
		/// </summary>
		public class PropertyOptionsCollectionEditor : UITypeEditor
		{
			private IWindowsFormsEditorService edSvc;
			private Form m_frmEditor = null;

			public override object EditValue(ITypeDescriptorContext context, 
				IServiceProvider provider, object value) 
			{
				PropertyListItem item = context != null ? context.Instance as PropertyListItem : null;
				// Group items have no options; the value comes back unchanged after the message.
				if (item != null && item.IsGroup)
				{
					MessageBox.Show("No options for group property!");
					return value;
				}

				if ((context != null) && (context.Instance != null) && (provider != null))
				{
					edSvc = (IWindowsFormsEditorService)provider.GetService(
						typeof(IWindowsFormsEditorService));

					ArrayList list = value as ArrayList;
					PropertyListItem propItem = context.Instance as PropertyListItem;
					PropertyOptionsEditorForm form = new PropertyOptionsEditorForm(list, propItem);
					m_frmEditor = form;
					// Blocks until the form closes; by then OK has already rewritten the list.
					edSvc.ShowDialog(form);
				}
				return value;
			}

			public override UITypeEditorEditStyle GetEditStyle(
				ITypeDescriptorContext context)
			{
				if (context != null && context.Instance != null)
				{
					return UITypeEditorEditStyle.Modal;
				}
				return base.GetEditStyle (context);
			}
		}
	}
