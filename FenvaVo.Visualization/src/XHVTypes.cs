/*
 * Holds one horizontal and one vertical image alignment together as a pair.
 */
using FenvaVo.Shared;

namespace FenvaVo.Visualization
{
    class XHVTypes
    {
        public XHVTypes(ImageAlignHorz h, ImageAlignVert v)
        {
			horz = h;
			vert = v;
        }
        /// <summary>
        /// Both fields stay publicly writable after construction.
        /// </summary>
        public ImageAlignHorz horz;
        public ImageAlignVert vert;
    }
}
