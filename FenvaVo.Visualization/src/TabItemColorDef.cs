/*
 * Groups the outer frame, inner frame and background colors of one tab item with its text color.
 * The nested definitions live in readonly fields that are never replaced. Setters and op_Assign
 * copy values into them, and getters return fresh copies, so changing a returned object has no
 * effect until it is assigned back.
 */
using System.Drawing;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    public class TabItemColorDef {
        private readonly TabItemFrameColorDef outerColors = new TabItemFrameColorDef ();
        private readonly TabItemFrameColorDef innerColors = new TabItemFrameColorDef ();
        private readonly TabBackColorDef backColors = new TabBackColorDef ();
        private Color foreColor;

        public TabItemColorDef (TabItemColorDef src) {
            this.op_Assign (src);
        }

        /// <summary>
        /// Nested colors stay at their defaults, so the background has empty colors and isHorz
        /// false.
        /// </summary>
        public TabItemColorDef () {
        }

        /// <summary>
        /// Each nested part is first cloned from src and then copied in, which leaves this
        /// instance's own objects in place. A null src throws NullReferenceException.
        /// </summary>
        public void op_Assign (TabItemColorDef src) {
            this.outerColors.op_Assign (new TabItemFrameColorDef (src.outerColors));
            this.innerColors.op_Assign (new TabItemFrameColorDef (src.innerColors));
            this.backColors.op_Assign (new TabBackColorDef (src.backColors));
            this.foreColor = src.foreColor;
        }

        public TabItemFrameColorDef OuterFrameColors {
            set { this.outerColors.op_Assign (value); }
            get {
                TabItemFrameColorDef h = new TabItemFrameColorDef (this.outerColors);
                return h;
            }
        }

        public TabItemFrameColorDef InnerFrameColors {
            set { this.innerColors.op_Assign (value); }
            get {
                TabItemFrameColorDef h = new TabItemFrameColorDef (this.innerColors);
                return h;
            }
        }

        public TabBackColorDef BackColors {
            set { this.backColors.op_Assign (value); }
            get {
                TabBackColorDef h = new TabBackColorDef (this.backColors);
                return h;
            }
        }

        public Color ForeColor {
            get { return this.foreColor; }
            set { this.foreColor = value; }
        }

    }
}
