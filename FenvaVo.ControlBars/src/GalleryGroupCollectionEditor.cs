/*
 * Makes the collection editor create and treat every item as a GalleryGroup. Both overridden type
 * methods return only that type, and the two protected properties return the same.
 */
using System;
using System.ComponentModel.Design;

namespace FenvaVo.ControlBars
{
	public class GalleryGroupCollectionEditor : CollectionEditor
    {
	    public GalleryGroupCollectionEditor(Type type) : base(type) { }
		
        protected override Type[] CreateNewItemTypes()
		{
		    return new Type[] { typeof(GalleryGroup) };
		}

	    protected override Type CreateCollectionItemType()
		{
		    return typeof(GalleryGroup);
		}

	    protected Type CollectionType
		{
			get { return typeof(GalleryGroup); }
		}

	    protected Type[] NewItemTypes
		{
		    get { return new Type[] { typeof(GalleryGroup) }; }
		}
	}
}
