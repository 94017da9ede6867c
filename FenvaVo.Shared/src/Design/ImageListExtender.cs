using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;

using System.ComponentModel.Design;

namespace FenvaVo.Shared.Design
{
	#region ImageListExtender
	/// <summary>
	/// The designer shows a StripImage property on each ImageList, read and written through
	/// GetStripImage and SetStripImage.
	/// </summary>
	[ProvideProperty("StripImage", typeof(ImageList))]
	public class ImageListExtender : IExtenderProvider
	{
		/// <summary>
		/// Holds one Properties entry per ImageList, keyed by the ImageList instance itself.
		/// </summary>
		private Hashtable properties = null;
		private IDesignerHost designerHost = null;

		public ImageListExtender(IDesignerHost host)
		{
			properties = new Hashtable();
			designerHost = host;
		}

		#region Other methods

		/// <summary>
		/// Creates and stores an entry on first use, so merely reading the property also adds an
		/// entry to the table.
		/// </summary>
		private Properties IsPropertiesExists(Object key)
		{
			Properties prop = properties[key] as Properties;
			if (prop == null)
			{
				prop = new Properties();
				properties[key] = prop;
			}
			return prop;
		}

		#endregion

		#region IExtenderProvider Members

		public virtual bool CanExtend(object extendee)
		{
            // Only ImageList components get the property.
            return (extendee as ImageList != null); 
		}

        [Category("Behavior"), Description("This is used to place control on DockingPane"), DefaultValue(false)]
        public bool GetStripImage(ImageList images)
		{
			return IsPropertiesExists(images).m_stripimg;
		}

        public void SetStripImage(ImageList images, bool value)
		{
			Properties prop = IsPropertiesExists(images);
			if (prop != null && prop.m_stripimg != value)
			{
				if (value == true)
				{
					// While the designer is loading, the saved value is restored without opening a
					// dialog.
					if (designerHost != null && designerHost.Loading)
						prop.m_stripimg = value;
					else
					if (images.ImageStream == null)
					{
						// With no images loaded yet, the user picks a strip file; cancelling
						// leaves the flag false.
						OpenFileDialog dlg = new OpenFileDialog();
						dlg.Title = "Open file with images";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							System.Drawing.Image img = System.Drawing.Image.FromFile(dlg.FileName);
							images.Images.Clear();
							// AddStrip cuts the image into pieces of the list's image width.
							images.Images.AddStrip(img);
							prop.m_stripimg = value;
						}
					}
					else
						prop.m_stripimg = value;
				}
				else
				{
					// Turning the property off empties the list.
					images.Images.Clear();
					prop.m_stripimg = false;
				}
			}
		}
		#endregion

		public class Properties
		{
			public bool m_stripimg;

			public Properties()
			{
                m_stripimg = false;
			}
		}
	}
	#endregion
}
