/*
 * A progress bar panel that keeps a minimum, maximum and current position and paints itself by
 * passing a ProgressBarDef to the shared VisualManager. Each property setter silently ignores
 * values that would break min ≤ position ≤ max, as well as unchanged values, and repaints with
 * Refresh after any accepted change. The filled chunk width is computed proportionally from the
 * client width.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.Shared
{
    [ToolboxItem(false)]
    [LicenseProvider(typeof(DORVANEXLicenseProvider))]
    [Description("Progress bar control.")]
    public class ProgressBarControl : CommandPanel
    {
        #region Fields

        private int m_minValue;

        private int m_maxValue;

        private int m_currentValue;

        private bool m_isInfiniteMode;

        #endregion

        #region Constructors

        public ProgressBarControl()
            : base()
        {
            // If construction fails, the finally block disposes the base panel before the
            // exception propagates.
            Boolean fDisposeBuffer = true;
		
            try
            {
                this.m_minValue = 0;
                this.m_maxValue = 100;
                this.m_currentValue = 0;

                Size size = new Size(100, 22);
                this.Size = size;

                GC.KeepAlive(this);

                fDisposeBuffer = false;
            }
            finally
            {
                if (fDisposeBuffer)
                {
                    base.Dispose(true);
                }
            }					
        }   
        #endregion

        private void removeEventHandlers()
        {
        }

        #region Events
       #endregion

        #region Destructor
        #endregion

        #region Properties
        public int Position
        {
            get
            {
                return this.m_currentValue;
            }
            set
            {
                // Out-of-range and unchanged values are dropped without an exception; for example,
                // with range 0–100, setting 150 leaves Position as it was.
                if (value >= this.m_minValue && value <= this.m_maxValue && value != this.m_currentValue)
                {
                    this.m_currentValue = value;
                    this.Refresh();
                }
            }
        }

        public int MinValue
        {
            get
            {    
                return this.m_minValue;
            }
            set
            {
                // MinValue may equal MaxValue; OnDraw then draws nothing because the range is
                // zero.
                if (value <= this.m_maxValue && 
                    value != this.m_minValue)
                {
                    this.m_minValue = value;
                    this.Refresh();
                }
            }
        }

        public int MaxValue
        {
            get
            {
                return this.m_maxValue;
            }
            set
            {
                // Changing MinValue or MaxValue does not move Position, which may then lie outside
                // the new range.
                if (value >= this.m_minValue && value != this.m_maxValue)
                {
                    this.m_maxValue = value;
                    this.Refresh();
                }
            }
        }

        public bool IsInfiniteMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isInfiniteMode;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (value != this.m_isInfiniteMode)
                {
                    this.m_isInfiniteMode = value;
                    this.Refresh();
                }
            }
        }

        #endregion

        #region Overriddes

        public override void OnDraw(Graphics grph,  Rectangle rect)
        {
            Rectangle mainRect = rect;

            // Returns early on an empty area or a zero range, which also keeps the division below
            // from dividing by zero.
            if (mainRect.IsEmpty || this.m_maxValue - this.m_minValue <= 0)
                return;
       
		    Rectangle chunk = mainRect;
		    // Integer proportion of the full width. Example: width 200, range 0–100, position 25
		    // gives 200*25/100 = 50; Inflate then trims 1 pixel from every side, giving width 48.
		    chunk.Width = (chunk.Width  * (this.m_currentValue - this.m_minValue)) / (this.m_maxValue - this.m_minValue);
		    chunk.Inflate(-1, -1);

            // The chunk is computed and passed even in infinite mode; how that mode is drawn is
            // left to the VisualManager.
            ProgressBarDef def = new ProgressBarDef(grph, mainRect, this);
            def.IsInfiniteMode = this.m_isInfiniteMode;
            def.Chunk = chunk;
            def.Position = this.m_currentValue;
            def.Minimum = this.m_minValue;
            def.Maximum = this.m_maxValue;

            VisualManager.GetInstance().OnDrawProgressBar(def);
            
            GC.KeepAlive(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = this.ClientRectangle;
            OnDraw(e.Graphics, rect);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.removeEventHandlers();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion
    }
}
