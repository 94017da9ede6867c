using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Visualization {
    /// <summary>
    /// A settings to draw a progress bar
    /// </summary>
    public class ProgressBarDef : VisualizationDefBase {
        /// <summary>
        /// Position is meant to lie between Minimum and Maximum; nothing here checks that, and the
        /// chunk rectangle is supplied ready-made rather than derived from them.
        /// </summary>
        public ProgressBarDef(Graphics grph, Rectangle rect, object obj) : base(grph, rect, obj) {
        }

        /// <summary>
        /// Specifies a progress chunk
        /// </summary>
        public Rectangle Chunk;

        /// <summary>
        /// Specifies an infinite mode
        /// </summary>
        public bool IsInfiniteMode;

        /// <summary>
        /// Specifies a current position
        /// </summary>
        public int Position;

        /// <summary>
        /// Specifies a min. position
        /// </summary>
        public int Minimum;

        /// <summary>
        /// Specifies a max. position
        /// </summary>
        public int Maximum;
    }
}
