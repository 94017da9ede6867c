/*
 * Holds the colors for a calendar: caption background and text, selected-day background and text,
 * today's border, and a separate text color. Each setting is a plain mutable field behind a
 * get/set property. op_Assign copies one instance into another, and op_Equality and op_Inequality
 * compare two instances field by field. Both cover the five caption, selection and today-border
 * colors but not ColorText.
 */
using System.Drawing;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to calendar colors
    /// </summary>
    public class CalendarColorDef {
        public CalendarColorDef (Color colorCaption, Color colorCaptionText, Color colorSelected, Color colorSelectedText, Color colorTodayBorder) {
            this.colorCaption = colorCaption;
            this.colorCaptionText = colorCaptionText;
            this.colorSelected = colorSelected;
            this.colorSelectedText = colorSelectedText;
            this.colorTodayBorder = colorTodayBorder;
        }

        /// <summary>
        /// Leaves every color, including ColorText, as Color.Empty, so IsEmpty is true for each
        /// until its property is set.
        /// </summary>
        public CalendarColorDef () {
            this.colorCaption = Color.Empty;
            this.colorCaptionText = Color.Empty;
            this.colorSelected = Color.Empty;
            this.colorSelectedText = Color.Empty;
            this.colorTodayBorder = Color.Empty;            
            this.colorText = Color.Empty;  // Backward compatibility
        }

        /// <summary>
        /// Overwrites the five caption, selection and today-border colors with those of src, and
        /// ColorText keeps its current value. A null src throws NullReferenceException.
        /// </summary>
        public void op_Assign (CalendarColorDef src) {
            this.colorCaption = src.colorCaption;
            this.colorCaptionText = src.colorCaptionText;
            this.colorSelected = src.colorSelected;
            this.colorSelectedText = src.colorSelectedText;
            this.colorTodayBorder = src.colorTodayBorder;            
        }

        /// <summary>
        /// Uses the Color == operator, which compares how a color was created as well as its
        /// channels, so Color.Red and Color.FromArgb(255, 0, 0) count as different. ColorText takes
        /// no part in the result, and a null src throws NullReferenceException.
        /// </summary>
        public bool op_Equality (CalendarColorDef src) {
            return (this.colorCaption == src.colorCaption &&
                this.colorCaptionText == src.colorCaptionText &&
                this.colorSelected == src.colorSelected &&
                this.colorSelectedText == src.colorSelectedText &&
                this.colorTodayBorder == src.colorTodayBorder);
        }

        public bool op_Inequality (CalendarColorDef src) {
            return !(op_Equality (src));
        }

        public Color ColorCaption {
            get { return colorCaption; }
            set { colorCaption = value; }
        }

        public Color ColorCaptionText {
            get { return colorCaptionText; }
            set { colorCaptionText = value; }
        }

        public Color ColorSelected {
            get { return colorSelected; }
            set { colorSelected = value; }
        }

        public Color ColorSelectedText {
            get { return colorSelectedText; }
            set { colorSelectedText = value; }
        }

        public Color ColorTodayBorder {
            get { return colorTodayBorder; }
            set { colorTodayBorder = value; }
        }

        public Color ColorText {
            get { return colorText; }
            set { colorText = value; }
        }

        private Color colorCaption;
        private Color colorCaptionText;
        private Color colorSelected;
        private Color colorSelectedText;
        private Color colorTodayBorder;
        private Color colorText;   // Backward compatibility
    }
}
