using System;
using System.Drawing;

using System.Windows.Forms;
using System.Resources;

using System.Reflection;

namespace FenvaVo.Shared
{
	/// <summary>
	/// Holds one process-wide set of small glyph image lists, one per drawing state, in static
	/// fields shared by every caller; the lists are built on first use, and each non-black list is
	/// the black list with its pure black pixels recolored.
	/// </summary>
	public class InternalImages : IDisposable
	{
		/// <summary>
		/// Read only when Initialize builds the lists, so changing these afterwards does not resize
		/// the lists already built; the large lists use double these values, 18 by 18 with the
		/// defaults.
		/// </summary>
		public static Int32 iImageWidth = 9;
        public static Int32 iImageHeight = 9;

        /// <summary>
        /// A null black list means the images are not loaded; Initialize, SetColor and CleanUp all
        /// test this field to decide what to do.
        /// </summary>
        protected static ImageList m_ImagesBlack = null;
        protected static ImageList m_ImagesDkGray = null;
        protected static ImageList m_ImagesGray = null;
        protected static ImageList m_ImagesLtGray = null;
        protected static ImageList m_ImagesWhite = null;
        protected static ImageList m_ImagesBlack2 = null;

        /// <summary>
        /// These stay null when the large strip resource is absent, and then drawing and sizing
        /// fall back to the small lists.
        /// </summary>
        protected static ImageList m_ImagesBlackLarge = null;
        protected static ImageList m_ImagesDkGrayLarge = null;
        protected static ImageList m_ImagesGrayLarge = null;
        protected static ImageList m_ImagesLtGrayLarge = null;
        protected static ImageList m_ImagesWhiteLarge = null;
        protected static ImageList m_ImagesBlack2Large = null;

        /// <summary>
        /// The loaded strips are kept so SetColor can rebuild the black lists from the untouched
        /// source after they have been recolored.
        /// </summary>
        protected static Bitmap m_internalImages = null;
        protected static Bitmap m_internalImagesLarge = null;

        /// <summary>
        /// The image state is static, so callers use the static members and no instance is created
        /// from outside the class.
        /// </summary>
        private InternalImages()
		{
		}

        /// <summary>
        /// Releases the shared static lists, not anything owned by an instance.
        /// </summary>
        private void Destroy()
        {
            CleanUp();
        }

        // ### Methods ####

        public static void Draw(Graphics graphics, IMAGES_IDS id, Point ptImage, IMAGE_STATE state, Boolean ignoreLargeIconsMode)
        {
            // When Initialize returns false (assembly or resource not found) nothing is drawn, and
            // the next call tries to load again.
            if (Initialize() && id != IMAGES_IDS.Undefined)
            {
                ImageList images = null;

                 // Large lists are used only when the global setting asks for them, the large
                 // strip was loaded, and the caller has not opted out.
                 if (GlobalVisualSettings.UseLargeIcons && m_ImagesBlackLarge != null && !ignoreLargeIconsMode)
                 {
					switch (state)
					{
						case IMAGE_STATE.ImageBlack	 :
							images = m_ImagesBlackLarge;
							break;
                        
                        case IMAGE_STATE.ImageGray :
							images = m_ImagesGrayLarge;
							break;

                        case IMAGE_STATE.ImageDkGray	:
							images = m_ImagesDkGrayLarge;
							break;
                        
                        case IMAGE_STATE.ImageBlack2	:
							images = m_ImagesBlack2Large;
							break;
                        
                        case IMAGE_STATE.ImageLtGray	:
							images = m_ImagesLtGrayLarge;
							break;
                       
                        // Any state not matched above, ImageWhite included, draws with the white
                        // lists.
                        default :// Image White
							images = m_ImagesWhiteLarge;
							break;
                    }
				}
				else
				{
					switch (state)
					{
						case IMAGE_STATE.ImageBlack	 :
							images = m_ImagesBlack;
							break;
                        
                        case IMAGE_STATE.ImageGray :
							images = m_ImagesGray;
							break;

                        case IMAGE_STATE.ImageDkGray	:
							images = m_ImagesDkGray;
							break;
                        
                        case IMAGE_STATE.ImageBlack2	:
							images = m_ImagesBlack2;
							break;
                        
                        case IMAGE_STATE.ImageLtGray	:
							images = m_ImagesLtGray;
							break;
                       
                        default :// Image White
							images = m_ImagesWhite;
							break;
                    }
				}

                // The id's numeric value is the image's position in the strip; a strip 90 pixels
                // wide with 9-pixel images gives positions 0 to 9.
                Image image = images.Images[(Int32)id];
                if (image != null)
				{
					// The image is drawn at its own size with its top-left corner at ptImage, so
					// the large lists draw 18 by 18 with no scaling.
					Rectangle rectRC = new Rectangle(ptImage, image.Size);
					 graphics.DrawImage(image, rectRC);
				}
            }
        }

        public static Size GetSize(Boolean ignoreLargeIconsMode)
        {
            // Loading here lets callers ask for a size before anything has been drawn; if loading
            // fails, the result is 0 by 0.
            Initialize();

            Size result = m_ImagesBlack != null ? m_ImagesBlack.ImageSize : new Size(0, 0);

            if (GlobalVisualSettings.UseLargeIcons && m_ImagesBlackLarge != null && !ignoreLargeIconsMode)
            {
                result = m_ImagesBlackLarge.ImageSize;
            }

            return result;
        }

        /// <summary>
        /// Recolors a bitmap in place, matching only pixels that are exactly opaque black (alpha
        /// 255, RGB 0,0,0); every other pixel is left as it is.
        /// </summary>
        protected static void SetColor(Bitmap pImage, Color color)
        {
            Int32 x, y;
            Int32 nW = pImage.Width;
            Int32 nH = pImage.Height;
            Color cBlack = Color.FromArgb(0, 0, 0);

            for (x = 0; x < nW; x++)
                for (y = 0; y < nH; y++)
                    if (pImage.GetPixel(x, y) == cBlack)
                        pImage.SetPixel(x, y, color);
        }

        /// <summary>
        /// Rebuilds the lists of one state so that the black pixels of the original strip take the
        /// given color, for example ImageGray with red gives red glyphs wherever the strip has
        /// black.
        /// </summary>
        public static void SetColor(IMAGE_STATE state, Color color)
        {
            if (m_ImagesBlack == null) // not initialized
                Initialize();
            else
            { 
                // The black lists are refilled from the kept source strips, which undoes any
                // earlier recolor of the black state, so each state is derived from the original
                // glyphs; after SetColor(ImageBlack, red), any later SetColor call restores the
                // black lists to black.
                m_ImagesBlack.Images.Clear();
                // The large lists exist only when the large strip was found.
                if (m_ImagesBlackLarge != null)
                    m_ImagesBlackLarge.Images.Clear();

                m_ImagesBlack.Images.AddStrip(m_internalImages);
                if (m_ImagesBlackLarge != null)
                    m_ImagesBlackLarge.Images.AddStrip(m_internalImagesLarge);
            }

            // In each case the new copy is built before the old list is disposed, because in the
            // black case the copy is read from that old list.
            switch (state)
            {
                case IMAGE_STATE.ImageBlack:
                    {
                        ImageList pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesBlack != null)
                            m_ImagesBlack.Dispose();
                        m_ImagesBlack = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesBlackLarge != null)
                            m_ImagesBlackLarge.Dispose();
                        m_ImagesBlackLarge = pImages;
                    }
                    break;

                case IMAGE_STATE.ImageGray :
                    {
                        ImageList pImages = null;
                        // If loading failed, m_ImagesBlack is still null, and CreateCopy then sets
                        // the new list to null rather than throwing.
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesGray != null)
                            m_ImagesGray.Dispose();
                        m_ImagesGray = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesGrayLarge != null)
                            m_ImagesGrayLarge.Dispose();
                        m_ImagesGrayLarge = pImages;
                    }
                    break;

                case IMAGE_STATE.ImageDkGray :
                    {
                        ImageList pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesDkGray != null)
                            m_ImagesDkGray.Dispose();
                        m_ImagesDkGray = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesDkGrayLarge != null)
                            m_ImagesDkGrayLarge.Dispose();
                        m_ImagesDkGrayLarge = pImages;
                    }
                    break;

                case IMAGE_STATE.ImageLtGray :
                    {
                        ImageList pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesLtGray != null)
                            m_ImagesLtGray.Dispose();
                        m_ImagesLtGray = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesLtGrayLarge != null)
                            m_ImagesLtGrayLarge.Dispose();
                        m_ImagesLtGrayLarge = pImages;
                    }
                    break;

                case IMAGE_STATE.ImageWhite :
                    {
                        ImageList pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesWhite != null)
                            m_ImagesWhite.Dispose();
                        m_ImagesWhite = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesWhiteLarge != null)
                            m_ImagesWhiteLarge.Dispose();
                        m_ImagesWhiteLarge = pImages;
                    }
                    break;

                case IMAGE_STATE.ImageBlack2 :
                    {
                        ImageList pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlack, color);
                        if (m_ImagesBlack2 != null)
                            m_ImagesBlack2.Dispose();
                        m_ImagesBlack2 = pImages;

                        pImages = null;
                        CreateCopy(ref pImages, m_ImagesBlackLarge, color);
                        if (m_ImagesBlack2Large != null)
                            m_ImagesBlack2Large.Dispose();
                        m_ImagesBlack2Large = pImages;
                    }
                    break;
            } //	switch (state)
        }

        /// <summary>
        /// The six small lists are created together in Initialize, so one null check on the black
        /// list guards all of them; the large set is handled the same way under its own check.
        /// </summary>
        public static void CleanUp()
        {
            if (m_ImagesBlack != null)
            {
                m_ImagesBlack.Images.Clear();
                // Assumes the gray list exists whenever the black list does, which holds because
                // Initialize creates all small lists in one pass.
                m_ImagesGray.Images.Clear();
                m_ImagesDkGray.Images.Clear();
                m_ImagesLtGray.Images.Clear();
                m_ImagesWhite.Images.Clear();
                m_ImagesBlack2.Images.Clear();
    
                m_ImagesBlack.Dispose();
                m_ImagesGray.Dispose();
                m_ImagesDkGray.Dispose();
                m_ImagesLtGray.Dispose();
                m_ImagesWhite.Dispose();
                m_ImagesBlack2.Dispose();
    
                if (m_internalImages != null)
                    m_internalImages.Dispose();
            }

            // The large set exists only when the large strip resource was found, so it needs a
            // separate guard.
            if (m_ImagesBlackLarge != null)
            {
                m_ImagesBlackLarge.Images.Clear();
                m_ImagesGrayLarge.Images.Clear();
                m_ImagesDkGrayLarge.Images.Clear();
                m_ImagesLtGrayLarge.Images.Clear();
                m_ImagesWhiteLarge.Images.Clear();
                m_ImagesBlack2Large.Images.Clear();
    
                m_ImagesBlackLarge.Dispose();
                m_ImagesGrayLarge.Dispose();
                m_ImagesDkGrayLarge.Dispose();
                m_ImagesLtGrayLarge.Dispose();
                m_ImagesWhiteLarge.Dispose();
                m_ImagesBlack2Large.Dispose();
    
                // The large source strip is disposed together with the large lists, because
                // SetColor reads it only while those lists exist.
                if (m_internalImagesLarge != null)
                    m_internalImagesLarge.Dispose();
            }
        }

        protected static Boolean Initialize()
        {
            // Once loaded, the lists are reused; SetColor and CleanUp are the only methods here
            // that change them afterwards.
            if (m_ImagesBlack != null)
			{
				return true;
			}

			// Loads the default internal images
			m_ImagesBlack = new ImageList ();
            m_ImagesBlack.ImageSize = new Size(iImageWidth, iImageHeight);

			Assembly externAssembly = Assembly.GetExecutingAssembly();

			if (externAssembly == null)
			{
				// On any load failure the black list is set back to null, so later calls see the
				// images as not loaded and try again.
				m_ImagesBlack.Dispose();
				m_ImagesBlack = null;
				return false;
			}

            // Both strips come from one embedded resource set of this assembly; the small strip is
            // looked up with a ".bmp" key and the large one without.
            ResourceManager resources = new ResourceManager("FenvaVoShared.DORVANEXSharedResources", externAssembly);
            m_internalImages = (resources.GetObject("internalimages.bmp") as Bitmap);   

            if (m_internalImages == null)
			{
				m_ImagesBlack.Dispose();
				m_ImagesBlack = null;
				return false;
			}

			// Magenta pixels become transparent before the strip is split, so the state copies
			// below recolor only black and keep the transparent background.
			m_internalImages.MakeTransparent(Color.FromArgb(255, 0, 255)/*clrTransparent*/);
			// AddStrip cuts the bitmap into images of the list's ImageSize from left to right,
			// which fixes the index each image id uses.
			m_ImagesBlack.Images.AddStrip(m_internalImages);

			// Create different "state" imagelists
			CreateCopy(ref m_ImagesGray, m_ImagesBlack, Color.FromArgb(128, 128, 128));
			CreateCopy(ref m_ImagesDkGray, m_ImagesBlack, Color.FromArgb(72, 72, 72));
			CreateCopy(ref m_ImagesLtGray, m_ImagesBlack, Color.FromArgb(192, 192, 192));
			CreateCopy(ref m_ImagesWhite, m_ImagesBlack, Color.FromArgb(255, 255, 255));
			// Recoloring black to black gives an unchanged but separate copy, which
			// SetColor(ImageBlack2, ...) can later recolor without touching the black list.
			CreateCopy(ref m_ImagesBlack2, m_ImagesBlack, Color.FromArgb(0, 0, 0));

            // Loads the large internal images
            m_internalImagesLarge = (resources.GetObject("internalimagesLarge") as Bitmap);   

            // Without a large strip the large lists remain null and only the small set is
            // available.
            if (m_internalImagesLarge != null)
			{
				m_ImagesBlackLarge = new ImageList ();
				// Shifting left by one doubles each side, 9 to 18 with the defaults.
				m_ImagesBlackLarge.ImageSize = new Size (iImageWidth << 1, iImageHeight << 1);

				m_internalImagesLarge.MakeTransparent(Color.FromArgb(255, 0, 255)/*clrTransparent*/);
				m_ImagesBlackLarge.Images.AddStrip(m_internalImagesLarge);

				CreateCopy(ref m_ImagesGrayLarge, m_ImagesBlackLarge, Color.FromArgb(128, 128, 128));
				CreateCopy(ref m_ImagesDkGrayLarge, m_ImagesBlackLarge, Color.FromArgb(72, 72, 72));
				CreateCopy(ref m_ImagesLtGrayLarge, m_ImagesBlackLarge, Color.FromArgb(192, 192, 192));
				CreateCopy(ref m_ImagesWhiteLarge, m_ImagesBlackLarge, Color.FromArgb(255, 255, 255));
				CreateCopy(ref m_ImagesBlack2Large, m_ImagesBlackLarge, Color.FromArgb(0, 0, 0));
			}

            return true;
        }

        /// <summary>
        /// Replaces the list in images with a recolored copy of orgImages; any list it held before
        /// is disposed first, so callers must not keep other references to it.
        /// </summary>
        protected static void CreateCopy(ref ImageList images, ImageList orgImages, Color clr)
        {
            if (images != null)
			{
				images.Images.Clear();
				images.Dispose();
            }

            // A null source gives a null result; this is how the large state lists stay null when
            // the large strip is missing.
            if (orgImages == null)
            {
                images = null;
                return;
            }

            images = new ImageList();
			images.ImageSize = new Size(orgImages.ImageSize.Width, orgImages.ImageSize.Height);

            for (Int32 i = 0; i < orgImages.Images.Count; i++)
			{
				// Each image is copied into a new bitmap, so recoloring never changes the source
				// list; ten source images give ten new bitmaps, and the new list takes ownership
				// of them.
				Bitmap pBmp = new Bitmap(orgImages.Images[i]);
    
				Int32 nW = pBmp.Width;
				Int32 nH = pBmp.Height;
    
				for (Int32 x = 0; x < nW; x++)
					for (Int32 y = 0; y < nH; y++)
						if (pBmp.GetPixel(x, y) == Color.FromArgb(0, 0, 0))
							pBmp.SetPixel(x, y, clr);
    
				images.Images.Add(pBmp);
			}
        }

        // IDisposable pattern implementation to provide deterministic object cleanup
        protected virtual void Dispose(Boolean disposing)
        {
            // The lists are static, so disposing any instance frees the images shared by every
            // caller.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Nothing is left for a finalizer to do once CleanUp has run.
            GC.SuppressFinalize(this);
        }
	}
}
