/*
 * Keeps the two colors used to draw design-time selection marks for groups and items, and the copy
 * constructor and op_Assign copy both values from another instance.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw design-time handlers
    /// </summary>
    public class DesignTimeDef {
        public DesignTimeDef (DesignTimeDef src) {
            op_Assign (src);
        }

        /// <summary>
        /// Both selection colors default to black.
        /// </summary>
        public DesignTimeDef () {
            this.groupSelectionColor = System.Drawing.Color.Black;
            this.itemSelectionColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// A null src throws NullReferenceException, and the copy constructor passes its argument
        /// straight here.
        /// </summary>
        public void op_Assign (DesignTimeDef src) {
            this.groupSelectionColor = src.groupSelectionColor;
            this.itemSelectionColor = src.itemSelectionColor;
        }

        public Color GroupSelectionColor {
            get { return this.groupSelectionColor; }
            set { this.groupSelectionColor = value; }
        }

        public Color ItemSelectionColor {
            get { return this.itemSelectionColor; }
            set { this.itemSelectionColor = value; }
        }

        private Color groupSelectionColor;
        private Color itemSelectionColor;
    }
}
