/*
 * Shows a set of toolbar buttons as one joined group. The constructor removes the borders and the
 * customize button and subscribes to the item collection, so each added button is locked and each
 * removal re-stretches the group. After every layout the first and last buttons are flagged.
 * Drawing paints the group border through the VisualManager instance unless it reports special
 * group-button handling, then draws each button in its own bounds. EndInit finishes each button's
 * initialization before the first stretch, and key-tip positions are taken from the parent
 * CommandBar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using FenvaVo.Shared;
using FenvaVo.Controls.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
    public class ButtonGroupPanel : Toolbar, ISupportInitialize
    {

        /// <summary>
        /// Group this panel belongs to; it is only stored and returned here.
        /// </summary>
        private ToolbarButtonGroup m_buttonGroup;

        public ToolbarButtonGroup ParentGroup
        {
            get
            { return m_buttonGroup; }
            set
            { m_buttonGroup = value; }
        }

        /// <summary>
        /// The getter returns true regardless of any value set through the base class.
        /// </summary>
        public override bool AutoSize
        {
            get
            { return true; }
        }

        public override bool NeedUpdateCommonState
        {
            get
            { return false; }
        }

        public override void OnDraw(Graphics grph, Rectangle clipRect)
        {
            Rectangle bounds = Bounds;
            VisualizationDefBase visualizationParam = new VisualizationDefBase(grph, bounds, this);
            // The border is skipped when the visual manager handles group buttons itself; buttons
            // are drawn in both cases.
            if(!VisualManager.GetInstance().IsGroupButtonSpecialProcessing())
            VisualManager.GetInstance().OnDrawButtonGroupBorder(visualizationParam);

            // Only ToolbarButton items are painted, each with its own bounds instead of clipRect.
            for (int i = 0; i < ItemCollection.Count; i++)
            {
                ToolbarButton btn = ItemCollection[i] as ToolbarButton;
                if (btn != null)
                {
                    Rectangle btnBounds = btn.Bounds;
                    btn.OnDraw(grph, btnBounds);
                }
            }

            GC.KeepAlive(this); 
        }

        public override void AdjustLayout()
        {
            // A null collection skips the whole layout, including the base pass.
            if (ItemCollection != null)
            {
                base.AdjustLayout();

                // The flags are set again after every layout, so the ends stay right after adding,
                // removing or reordering. A non-button item is skipped.
                for (int i = 0; i < ItemCollection.Count; i++)
                {
                    ToolbarButton button = ItemCollection[i] as ToolbarButton;

                    bool fFirstInGoup = (i == 0);
                    bool fLastInGoup = (i == ItemCollection.Count - 1);

                    if (button != null)
                    {
                        button.FirstInGroup = fFirstInGoup;
                        button.LastInGroup = fLastInGoup;
                    }
                }

                GC.KeepAlive(this); 
            }
        }

        /// <summary>
        /// Outside a CommandBar there is nothing to place the tip against, so an empty rectangle is
        /// returned.
        /// </summary>
        public override Rectangle GetKeyTipRect(CommandObject @object, Size keyTipPanelSize, bool ignoreLargeMode)
        {
            CommandBar comBar = Parent as CommandBar;
            if (comBar == null)
                return Rectangle.Empty;
            
            Rectangle rect = comBar.GetKeyTipRect(@object, keyTipPanelSize, ignoreLargeMode);
            GC.KeepAlive(this); 
            return rect;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        //when sprinkling controls on this control, lock them into place
        private void OnCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
		    // A Refresh action changes nothing here.
		    if (e.Action == CollectionChangeAction.Add)
            {
                ToolbarButton button = e.Element as ToolbarButton;
                if (button != null)
                {
                    button.Locked=true;
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                // Removal re-stretches the remaining items; unlike EndInit, it passes true for
                // both flags.
                Stretch(-1, true, true);
            }		    
        }

        public ButtonGroupPanel()
        {
            // Stays false if any setup step throws, so the finally block disposes the partly built
            // control before the exception leaves the constructor.
            bool fSuccess = false;
            try
            {
                // The group is one block of buttons: it has no chevron of its own.
                HasCustomizeButton = false;
                this.LeftBorder = 0;
                this.TopBorder = 0;
                RightBorder=0;
                BottomBorder = 0;

                ItemCollection.CollectionChanged +=new CollectionChangedHandler(OnCollectionChanged);
                // Combined flags: background, hover border and check highlighting.
                HighlightMode = CommandPanelHighlightMode.Background|CommandPanelHighlightMode.HoverBorder|CommandPanelHighlightMode.Check;
                fSuccess = true; 
            }
            finally
            {
                if(!fSuccess)
                    base.Dispose(true);
            }
        }

        virtual public void BeginInit()
        {}

        virtual public void EndInit()
        {

            // Each button's InitComplete runs before the stretch below, so the stretch works on
            // initialized buttons.
            for (int i = 0; i < ItemCollection.Count; i++)
            {
                ToolbarButton button = ItemCollection[i] as ToolbarButton;
                if (button != null)
                    button.InitComplete();
            }    
           
            //stretch the stuff
            Stretch(-1, false, false);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Either branch passes the same flag to the base class; the try is empty, so the
            // finally only ensures base disposal runs.
            if (disposing)
            {
                try
                {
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
    }
}
