/*
 * Design-time behaviour for a backstage menu button. When the designer is attached, it marks the
 * global settings as being in design mode and subscribes to component removal. When a new button
 * is dropped, it gets a default caption and a designer-created menu wrapper that holds one popup
 * menu button. Mouse presses on the button's design-mode arrow go straight to the control instead
 * of the designer. Removing the button also destroys its wrapper, so the wrapper lives only as
 * long as the button.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;


using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using FenvaVo.ControlBars;
using FenvaVo.ControlBars.Design;

namespace FenvaVo.Controls.BackstageView
{
    public class BackstageMenuButtonDesigner: BackstageButtonDesigner
    {
        protected System.ComponentModel.Design.DesignerVerbCollection m_Verbs;
        /// <summary>
        /// Used by InitControl to create the menu wrapper through CreateComponent, so the wrapper
        /// is added to the design container rather than built with new.
        /// </summary>
        protected System.ComponentModel.Design.IDesignerHost m_DesignerHost;
        protected System.ComponentModel.Design.ISelectionService m_selService;
        public BackstageMenuButtonDesigner() : base()
        {
        }
        public override void Initialize(IComponent iComponent) // 重载基类方法。
        {
            base.Initialize(iComponent);
            GlobalSettings.DesignMode = true;
            m_DesignerHost = (IDesignerHost)(GetService(typeof(System.ComponentModel.Design.IDesignerHost)));
            m_selService = (ISelectionService)(GetService(typeof(System.ComponentModel.Design.ISelectionService)));
            IComponentChangeService iService = (IComponentChangeService)(GetService(typeof(System.ComponentModel.Design.IComponentChangeService)));

            // This event fires for every component removed from the design surface, so
            // OnComonentRemoving checks that the removed component is a BackstageMenuButton.
            iService.ComponentRemoving += new ComponentEventHandler(this.OnComonentRemoving);
        }
        // 使用一个设计器主机对象的InitNewComponent方法，初始化一个组件。
        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues) // 重载基类方法。
        {
            base.InitializeNewComponent(defaultValues); // 调用基类的该方法来执行相同的行为。

            //设置按钮的默认值
            BackstageMenuButton button = this.Control as BackstageMenuButton;
            if (button != null)
            {
                button.Text = "MenuButton";
            }
            InitControl();
        }
        /// <summary>
        /// A wrapper is created only when the button has no menu yet, so calling this again on a
        /// button that already has one changes nothing. The wrapper's CommandBarManager is set from
        /// its own CmdBarManager, and the first popup button shares that same manager.
        /// </summary>
        public void InitControl()
        {
            BackstageMenuButton button = this.Control as BackstageMenuButton;
            if (button != null)
            {
                if (button.Menu == null)
                {

                    BackstageMenuButtonWrapper comp = m_DesignerHost.CreateComponent(typeof(BackstageMenuButtonWrapper)) as BackstageMenuButtonWrapper;
                    if (comp != null)
                    {
                        button.Menu = comp;
                        comp.CommandBarManager = comp.CmdBarManager;

                        //button wrapper对象的第一个button默认加到popup menu中
                        DesignMenuButton iButton = DORVANEXCommandbarManagerDesigner.CreateBackstageDesignMenuButton();
                        iButton.CmdBarManager = comp.CmdBarManager;
                        comp.PopupMenuButtons.Add(iButton);
                    }
                }
            }
        }
        protected override void WndProc(ref Message m)
        {

            try
            {

//鼠标选中在箭头处，不拖拽
                if (this.SelectionRules == System.Windows.Forms.Design.SelectionRules.None)
                {
                    Cursor.Current = Cursors.Arrow;
                }

                // The click position is in client coordinates. For example, an LParam of
                // 0x00140032 gives x = 50 and y = 20. The values are kept as short, so positions
                // left of or above the control stay negative.
                if (m.Msg == Win32.WM_LBUTTONDOWN || m.Msg == Win32.WM_LBUTTONUP)
                {

                    short num = Win32.LOWORD(unchecked((int)m.LParam.ToInt64()));
                    short num2 = Win32.HIWORD(unchecked((int)m.LParam.ToInt64()));
                    Rectangle rect1 = (this.Control as BackstageMenuButton).CalcDesignModeArrowRect();
                    Point point = new Point(num, num2);
                    // A press inside the arrow goes to the default window procedure and returns
                    // before base.WndProc. The designer therefore neither selects nor drags, and
                    // the control receives the click itself.
                    if (rect1.Contains(point))
                    {
                        this.DefWndProc(ref m);
                        return;
                    }
                }
            }

            catch (System.InvalidOperationException e)
            {
                MessageBox.Show(e.Message, "InvalidOperationException");
                return;
            }

            base.WndProc(ref m);
        }
        protected void OnComonentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {

            BackstageMenuButton button = e.Component as BackstageMenuButton;
            if (button != null && button.Menu != null)
            {
                IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host != null)
                {
                    // Destroying through the host also removes the wrapper from the design
                    // container, so no menu component is left behind once the button is deleted.
                    host.DestroyComponent((IComponent)button.Menu);
                }
            }
        }
    }
}
