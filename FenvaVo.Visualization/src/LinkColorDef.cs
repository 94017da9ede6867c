/*
 * Holds five System.Drawing colors for a link's states (normal, disabled, active, visited and
 * customizable), each exposed by a plain get/set property with no checks. The parameterless
 * constructor sets the defaults, while the copy constructor and op_Assign copy all five values
 * field by field from another instance. Because Color is a value type, a copy keeps its own values
 * and later changes to the source leave it untouched.
 */
#region Using directives

using System;
using System.Drawing;

#endregion

namespace FenvaVo.Visualization {
    public class LinkColorDef {
        // Fields
        private System.Drawing.Color m_linkColor;
        private System.Drawing.Color m_disabledLinkColor;
        private System.Drawing.Color m_activeLinkColor;
        private System.Drawing.Color m_visitedLinkColor;
        private System.Drawing.Color m_customizableLinkColor;

        #region Constructors and Destructors

        /// <summary>
        /// Builds the copy entirely through op_Assign, so src must not be null; a null src throws
        /// NullReferenceException on the first field read.
        /// </summary>
        public LinkColorDef(LinkColorDef src) {
            op_Assign(src);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Defaults are Blue for normal links, LightGray for disabled, Red for active, Maroon for
        /// visited and Black for the customizable color.
        /// </summary>
        public LinkColorDef() {
            System.Drawing.Color color4;
            System.Drawing.Color color3;
            System.Drawing.Color color2;
            System.Drawing.Color color = Color.Black;
            this.m_customizableLinkColor = color;
            color2 = Color.Maroon;
            this.m_visitedLinkColor = color2;
            color3 = Color.Red;
            this.m_activeLinkColor = color3;
            color4 = Color.LightGray;
            this.m_disabledLinkColor = color4;
            // Reusing color4 here does not alter m_disabledLinkColor, which already holds its own
            // copy of LightGray.
            color4 = Color.Blue;
            this.m_linkColor = color4;
            GC.KeepAlive(this);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Overwrites every field, so no earlier value survives; passing the instance itself leaves
        /// it unchanged.
        /// </summary>
        public void op_Assign(LinkColorDef src) {
            System.Drawing.Color color5;
            System.Drawing.Color color4;
            System.Drawing.Color color3;
            System.Drawing.Color color2;
            System.Drawing.Color color = src.m_linkColor;
            this.m_linkColor = color;
            color2 = src.m_disabledLinkColor;
            this.m_disabledLinkColor = color2;
            color3 = src.m_activeLinkColor;
            this.m_activeLinkColor = color3;
            color4 = src.m_visitedLinkColor;
            this.m_visitedLinkColor = color4;
            color5 = src.m_customizableLinkColor;
            this.m_customizableLinkColor = color5;
            GC.KeepAlive(this);
        }
        #endregion

        #region Properties

        public System.Drawing.Color LinkColor {
            get {
                return this.m_linkColor;
            }
            set {
                this.m_linkColor = value;
            }
        }

        public System.Drawing.Color DisabledLinkColor {
            get {
                return this.m_disabledLinkColor;
            }
            set {
                this.m_disabledLinkColor = value;
            }
        }

        public System.Drawing.Color ActiveLinkColor {
            get {
                return this.m_activeLinkColor;
            }
            set {
                this.m_activeLinkColor = value;
            }
        }

        public System.Drawing.Color VisitedLinkColor {
            get {
                return this.m_visitedLinkColor;
            }
            set {
                this.m_visitedLinkColor = value;
            }
        }

        /// <summary>
        /// Stored and returned as is, with no special handling compared with the other four colors.
        /// </summary>
        public System.Drawing.Color CustomizableLinkColor {
            get {
                return this.m_customizableLinkColor;
            }
            set {
                this.m_customizableLinkColor = value;
            }
        }
        #endregion

    }
}
