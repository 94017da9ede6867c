/*
 * Holds one color for each border of a tab item frame: left, top, right and bottom. The
 * constructors differ only in how many distinct colors they take and how they spread them over the
 * four sides. op_Assign and the copy constructor copy all four.
 */
using System.Windows.Forms;
using System.Drawing;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A frame border color (outer or inner) of a tab item
    /// </summary>
    public class TabItemFrameColorDef {
        public TabItemFrameColorDef (TabItemFrameColorDef src) {
            op_Assign (src);
        }

        /// <summary>
        /// Arguments come in the order left, top, right, bottom, which differs from the order the
        /// fields are assigned below.
        /// </summary>
        public TabItemFrameColorDef (Color left, Color top, Color right, Color bottom) {
            this.leftBorderColor = left;
            this.rightBorderColor = right;
            this.topBorderColor = top;
            this.bottomBorderColor = bottom;
        }

        /// <summary>
        /// Pairs the sides: leftTop colors the left and top borders, and rightBottom colors the
        /// right and bottom borders.
        /// </summary>
        public TabItemFrameColorDef (Color leftTop, Color rightBottom) {
            this.leftBorderColor = leftTop;
            this.rightBorderColor = rightBottom;
            this.topBorderColor = leftTop;
            this.bottomBorderColor = rightBottom;
        }

        /// <summary>
        /// One color is used for all four sides.
        /// </summary>
        public TabItemFrameColorDef (Color value) {
            this.leftBorderColor = value;
            this.rightBorderColor = value;
            this.topBorderColor = value;
            this.bottomBorderColor = value;
        }

        /// <summary>
        /// All four sides stay at the default Color value.
        /// </summary>
        public TabItemFrameColorDef () {
        }

        /// <summary>
        /// Overwrites all four sides, and a null src throws NullReferenceException.
        /// </summary>
        public void op_Assign (TabItemFrameColorDef src) {
            this.leftBorderColor = src.leftBorderColor;
            this.rightBorderColor = src.rightBorderColor;
            this.topBorderColor = src.topBorderColor;
            this.bottomBorderColor = src.bottomBorderColor;
        }

        public Color LeftBorderColor {
            get { return this.leftBorderColor; }
            set { this.leftBorderColor = value; }
        }

        public Color RightBorderColor {
            get { return this.rightBorderColor; }
            set { this.rightBorderColor = value; }
        }

        public Color TopBorderColor {
            get { return this.topBorderColor; }
            set { this.topBorderColor = value; }
        }

        public Color BottomBorderColor {
            get { return this.bottomBorderColor; }
            set { this.bottomBorderColor = value; }
        }

        private Color leftBorderColor;
        private Color rightBorderColor;
        private Color topBorderColor;
        private Color bottomBorderColor;
    }
}
