/*
 * Holds the colors for a whole tab strip: one TabItemColorDef each for selected, inactive and
 * highlighted tabs, a background definition and three drawing flags. As in TabItemColorDef, the
 * nested objects are readonly and only ever have values copied into them, and their getters return
 * copies.
 */
using System.Runtime.InteropServices;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw a tab strip
    /// </summary>
    public class TabStripColorDef {
        private bool fillGap;
        private bool drawBottomLine;
        private bool useParentGradient;

        private readonly TabItemColorDef selectedTabColors = new TabItemColorDef ();
        private readonly TabItemColorDef inactiveTabColors = new TabItemColorDef ();
        private readonly TabItemColorDef highlightedTabColors = new TabItemColorDef ();
        private readonly TabBackColorDef backColors = new TabBackColorDef ();

        /// <summary>
        /// Does not run the parameterless constructor, but op_Assign sets every flag and nested
        /// part from src, so the result matches src.
        /// </summary>
        public TabStripColorDef (TabStripColorDef src) {
            this.op_Assign (src);
        }
        /// <summary>
        /// Gap filling and the bottom line are on by default and the parent gradient is off, while
        /// the nested color sets start with empty colors.
        /// </summary>
        public TabStripColorDef () {
            this.fillGap = true;
            this.drawBottomLine = true;
            this.useParentGradient = false;
        }

        /// <summary>
        /// Copies all three tab color sets, the background and the three flags, and a null src
        /// throws NullReferenceException.
        /// </summary>
        public void op_Assign (TabStripColorDef src) {
            this.selectedTabColors.op_Assign (new TabItemColorDef (src.selectedTabColors));
            this.inactiveTabColors.op_Assign (new TabItemColorDef (src.inactiveTabColors));
            this.highlightedTabColors.op_Assign (new TabItemColorDef (src.highlightedTabColors));
            this.backColors.op_Assign (new TabBackColorDef (src.backColors));
            this.fillGap = src.fillGap;
            this.drawBottomLine = src.drawBottomLine;
            this.useParentGradient = src.useParentGradient;
        }

        /// <summary>
        /// Because get returns a copy, strip.SelectedTabColors.ForeColor = c changes nothing. Set
        /// ForeColor on a local copy and assign that back, which copies it into the kept instance.
        /// </summary>
        public TabItemColorDef SelectedTabColors {
            set { this.selectedTabColors.op_Assign (value); }
            get {
                TabItemColorDef h = new TabItemColorDef (this.selectedTabColors);
                return h;
            }
        }

        public TabItemColorDef InactiveTabColors {
            set { this.inactiveTabColors.op_Assign (value); }
            get {
                TabItemColorDef h = new TabItemColorDef (this.inactiveTabColors);
                return h;
            }
        }

        public TabItemColorDef HighlightedTabColors {
            set { this.highlightedTabColors.op_Assign (value); }
            get {
                TabItemColorDef h = new TabItemColorDef (this.highlightedTabColors);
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

        public bool FillGap {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.fillGap; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.fillGap = value; }
        }

        public bool DrawBottomLine {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.drawBottomLine; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.drawBottomLine = value; }
        }

        public bool UseParentGradient {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.useParentGradient; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.useParentGradient = value; }
        }
    }
}
