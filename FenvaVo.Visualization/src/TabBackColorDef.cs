/*
 * Describes a tab strip background as a start color, a finish color and a horizontal flag, and
 * turns them into the colors and direction to paint for a given dock side. UseGradient says
 * whether a gradient is needed at all. GetStartColor, GetFinishColor and IsHorzGradient then swap
 * the ends or the direction by DockStyle, so one definition fits any side.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A background color for a tab strip (start and finish colors) and gradient direction 
    /// </summary>
    public class TabBackColorDef {
        public TabBackColorDef (TabBackColorDef src) {
            this.op_Assign (src);
        }

        /// <summary>
        /// A single color fills both ends, so UseGradient returns false.
        /// </summary>
        public TabBackColorDef(Color value) {
            this.backColorStart = value;
            this.backColorFinish = value;
            this.isHorz = true;
        }

        public TabBackColorDef(Color start, Color finish) {
            this.backColorStart = start;
            this.backColorFinish = finish;
            this.isHorz = true;
        }

        public TabBackColorDef (Color start, Color finish, [MarshalAs (UnmanagedType.U1)] bool horz) {
            this.backColorStart = start;
            this.backColorFinish = finish;
            this.isHorz = horz;
        }

        /// <summary>
        /// Leaves both colors empty and isHorz false, so UseGradient is false until both colors are
        /// set.
        /// </summary>
        public TabBackColorDef () {
        }


        public void op_Assign (TabBackColorDef src) {
            this.backColorStart = src.backColorStart;
            this.backColorFinish = src.backColorFinish;
            this.isHorz = src.isHorz;
        }

        public bool UseGradient {
            [return: MarshalAs (UnmanagedType.U1)]
            get {
                // Example: start Red and finish Blue give true, while start Red and finish Red, or
                // either end left empty, give false.
                if (backColorStart.Equals (backColorFinish) || backColorStart.IsEmpty || backColorFinish.IsEmpty) {
                    return false;
                }
                return true;
            }
        }

        public Color GetStartColor (DockStyle dock) {
            // Only Right and Top keep the stored order, and Left, Bottom, Fill and None swap the
            // ends. So start Red and finish Blue yield Blue here for Left and Red for Top, and
            // GetFinishColor gives the other end.
            bool bReverseGradient = (dock == DockStyle.Right || dock == DockStyle.Top);
            return (bReverseGradient ? backColorStart : backColorFinish);
        }

        public Color GetFinishColor (DockStyle dock) {
            bool bReverseGradient = (dock == DockStyle.Right || dock == DockStyle.Top);
            return (bReverseGradient ? backColorFinish : backColorStart);
        }

        [return: MarshalAs (UnmanagedType.U1)]
        public bool IsHorzGradient (DockStyle dock) {
            // Top and Bottom flip the flag: with isHorz true, Top and Bottom give false while Left
            // or Right give true.
            bool bReverseGradient = (dock == DockStyle.Bottom || dock == DockStyle.Top);
            return (bReverseGradient ? !isHorz : isHorz);
        }

        public Color BackColorStart {
            get { return this.backColorStart; }
            set { this.backColorStart = value; }
        }

        public Color BackColorFinish {
            get { return this.backColorFinish; }
            set { this.backColorFinish = value; }
        }

        public bool IsHorz {
            [return: MarshalAs (UnmanagedType.U1)]
            get { return this.isHorz; }
            [param: MarshalAs (UnmanagedType.U1)]
            set { this.isHorz = value; }
        }

        private Color backColorStart;
        private Color backColorFinish;
        private bool isHorz;
    }
}
