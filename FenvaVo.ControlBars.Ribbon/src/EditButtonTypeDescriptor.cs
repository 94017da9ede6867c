/*
 * Wraps a component so a property grid shows all of its properties except a fixed set of image and
 * transparent-color ones. The constructor builds the filtered list once, and both GetProperties
 * overloads return that same list. GetPropertyOwner sends edits back to the host. Attributes and
 * events come back empty, and the other lookups return null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

class EditButtonTypeDescriptor : ICustomTypeDescriptor
{
	private Component _hostControl;
	private PropertyDescriptorCollection _props;

	public EditButtonTypeDescriptor (Component hostControl)
	{
		// Passing true skips custom type descriptors, so the host's own properties are read rather
		// than those of a wrapper like this one.
		PropertyDescriptorCollection props = TypeDescriptor.GetProperties (hostControl, true);
		_hostControl = hostControl;
		_props = new PropertyDescriptorCollection (null);

		foreach (PropertyDescriptor pd in props)
		{
			// Names must match exactly, including case. Any property not in this list is kept, in
			// its original order.
			if (pd.Name != "LowColorImage" &&
				pd.Name != "HiColorImage" &&
				pd.Name != "HDPIHiColorImage" &&
				pd.Name != "ColdImage" &&
				pd.Name != "HDPIColdImage" &&
				pd.Name != "DisabledImage" &&
				pd.Name != "HDPIDisabledImage" &&
				pd.Name != "DisabledMenuImage" && 
				pd.Name != "HDPIDisabledMenuImage" &&
				pd.Name != "MenuImage" && 
				pd.Name != "HDPIMenuImage" && 
				pd.Name != "FadedImage" && 
				pd.Name != "FadedMenuImage" && 
				pd.Name != "ShadowImage" && 
				pd.Name != "ShadowMenuImage" && 
				pd.Name != "TransparentColor")
			{
				_props.Add (pd);
			}
		}
	}

	#region ICustomTypeDescriptor interface members
	
	public Component HostComponent
	{
		get
		{
			return _hostControl;
		}
		set
		{
			_hostControl = value;
		}
	}

	public AttributeCollection GetAttributes ()
	{
		return new AttributeCollection (null);
	}

	public string GetClassName ()
	{
		return null;
	}

	public string GetComponentName ()
	{
		return null;
	}

	public TypeConverter GetConverter ()
	{
		return null;
	}

	public EventDescriptor GetDefaultEvent ()
	{
		return null;
	}

	public PropertyDescriptor GetDefaultProperty ()
	{
		return null;
	}

	public object GetEditor (Type editorBaseType)
	{
		return null;
	}

	public EventDescriptorCollection GetEvents (Attribute[] attributes)
	{
		return new EventDescriptorCollection(null);
	}

	public EventDescriptorCollection GetEvents ()
	{
		return new EventDescriptorCollection(null);
	}

	/// <summary>
	/// The attribute filter is ignored, so callers get the same shared collection as the
	/// parameterless overload.
	/// </summary>
	public PropertyDescriptorCollection GetProperties (Attribute[] attributes)
	{
		return _props;
	}

	public PropertyDescriptorCollection GetProperties ()
	{
		return _props;
	}

	public object GetPropertyOwner (PropertyDescriptor pd)
	{
		return _hostControl;
	}

	#endregion
}
