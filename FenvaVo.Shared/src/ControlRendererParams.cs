/*
 * Holds the settings a control renderer reads: where to load a resource from (assembly, resource
 * name, object name), the image rectangle, the corner and side paddings, the interior rectangle
 * and a transparent color. The copy constructor calls op_Assign to copy every field from another
 * instance.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Shared
{
    public class ControlRendererParams
    {
        private System.Reflection.Assembly resourceAssembly;
        public Assembly ResourceAssembly
        {
            get { return resourceAssembly; }
            set { resourceAssembly = value; }
        }
        /// <summary>
        /// ResourceName starts as an empty string, but ResourceObjectName starts as null.
        /// </summary>
        private string strResourceName = String.Empty;
        public string ResourceName
        {
            get { return strResourceName; }
            set { strResourceName = value; }
        }
        private string strResourceObjectName;
        public string ResourceObjectName
        {
            get { return strResourceObjectName; }
            set { strResourceObjectName = value; }
        }
        private Rectangle rectImage;
        public Rectangle RectImage
        {
            get { return rectImage; }
            set { rectImage = value; }
        }
        private Padding corners;
        public Padding Corners
        {
            get { return corners; }
            set { corners = value; }
        }
        private Padding sides;
        public Padding Sides
        {
            get { return sides; }
            set { sides = value; }
        }
        private Rectangle rectInterior;
        public Rectangle RectInterior
        {
            get { return rectInterior; }
            set { rectInterior = value; }
        }
        /// <summary>
        /// Stays Color.Empty until a caller sets it.
        /// </summary>
        private Color transparentColor = Color.Empty;
        public Color TransparentColor
        {
            get { return transparentColor; }
            set { transparentColor = value; }
        }

        /// <summary>
        /// src must not be null, because op_Assign reads its fields without a check.
        /// </summary>
        public ControlRendererParams(ControlRendererParams src)
        {
            op_Assign(src);
        }
        public ControlRendererParams()
        {
            // Padding.Empty has all values at zero, so corners equals the default that sides
            // already has.
            Padding padding = Padding.Empty;
            corners = padding;
        }

        /// <summary>
        /// Rectangle, Padding and Color are structs, so they are copied by value and later edits on
        /// either instance stay separate. The Assembly reference and the strings are shared.
        /// </summary>
        public void op_Assign(ControlRendererParams src)
        {
            resourceAssembly = src.resourceAssembly;
            strResourceName = src.strResourceName;
            strResourceObjectName = src.strResourceObjectName;

            Rectangle rect = src.rectImage;
            rectImage = rect;

            Padding padding = src.corners;
            corners = padding;

            Padding padd = src.sides;
            sides = padd;

            Rectangle rectangle = src.rectInterior;
            rectInterior = rectangle;

            Color color = src.transparentColor;
            transparentColor = color;
        }
    }
}
