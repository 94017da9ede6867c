/*
 * Wraps a component so a property browser sees its properties minus a fixed set of image and
 * transparent-colour entries. The constructor builds the filtered list once. Both GetProperties
 * overloads return that same list, and GetPropertyOwner returns the host so that edits land on the
 * real component. The class supplies no attributes or events, and its name, converter, editor and
 * defaults are all null.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Drawing.Design;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars.Design
{
	// Types for new property editing stuff
	public class CommandsEditTypeDescriptor : ICustomTypeDescriptor
	{
		private Component _hostControl;
		private PropertyDescriptorCollection _props;

		public CommandsEditTypeDescriptor(Component hostControl)
		{
			// Passing true skips any custom type descriptor the component itself provides, so the
			// list comes from its declared properties.
			PropertyDescriptorCollection inProps = TypeDescriptor.GetProperties(hostControl, true);
			_hostControl = hostControl;

			// remove unused props
			_props = new PropertyDescriptorCollection(null);
			for (int i = 0; i < inProps.Count; i++)
			{
				PropertyDescriptor pd = inProps[i];
				// A property is kept only if its name differs from every listed name, and the
				// comparison is case-sensitive.
				if (String.Compare(pd.Name, "LowColorImage") != 0 &&
					String.Compare(pd.Name, "HiColorImage") != 0  &&
					String.Compare(pd.Name, "HDPIHiColorImage") != 0  &&
					String.Compare(pd.Name, "ColdImage") != 0    &&
					String.Compare(pd.Name, "HDPIColdImage") != 0    &&
					String.Compare(pd.Name, "DisabledImage") != 0 &&
					String.Compare(pd.Name, "HDPIDisabledImage") != 0 &&
					String.Compare(pd.Name, "DisabledMenuImage") != 0 &&
					String.Compare(pd.Name, "HDPIDisabledMenuImage") != 0 &&
					String.Compare(pd.Name, "MenuImage") != 0 &&
					String.Compare(pd.Name, "HDPIMenuImage") != 0 &&
					String.Compare(pd.Name, "FadedImage") != 0    &&
					String.Compare(pd.Name, "FadedMenuImage") != 0 &&
					String.Compare(pd.Name, "ShadowImage") != 0 &&
					String.Compare(pd.Name, "ShadowMenuImage") != 0 &&
					String.Compare(pd.Name, "TransparentColor") != 0) 
				{
					_props.Add(pd);
				}
			}

			GC.KeepAlive(this);
		}

		public System.ComponentModel.Component HostComponent
		{
			get { return _hostControl; }
			// Setting a new host changes the owner handed out for edits but not the property list
			// built in the constructor.
			set { _hostControl = value; }
		}

		public virtual AttributeCollection GetAttributes()
		{
			return new AttributeCollection(null);
		}
		
		public virtual string GetClassName()
		{
			return null;
		}
		
		public virtual string GetComponentName()
		{
			return null;
		}
		
		public virtual TypeConverter GetConverter()
		{
			return null;
		}
		
		public virtual EventDescriptor GetDefaultEvent()
		{
			return null;
		}
		
		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}
		
		public virtual object GetEditor(Type editorBaseType)
		{
			return null;
		}
		
		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return new EventDescriptorCollection(null);
		}
		
		public virtual EventDescriptorCollection GetEvents()
		{
			return new EventDescriptorCollection(null);
		}
		
		/// <summary>
		/// The attribute filter is ignored, so callers get the full filtered list.
		/// </summary>
		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return _props;
		}
		
		public virtual PropertyDescriptorCollection GetProperties()
		{
			return _props;
		}
		
		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			return _hostControl;
		}
	}
}
