/*
 * Hosts a single panel in a popup: the popup sizes itself to its first child control, paints a
 * minimized-ribbon background when that child is a CategoryPanel, and then has the panel draw
 * itself. Escape closes the popup when no popup menu bar is recorded as currently open, other
 * keyboard messages are passed on unfiltered, and closing clears the parent menu button's pressed
 * and highlighted states.
 */
namespace FenvaVo.ControlBars.Ribbon
{
   using System;
   using System.Drawing;
   using System.Runtime.ExceptionServices;
   using System.Windows.Forms;
   using FenvaVo.ControlBars;
   using FenvaVo.Shared;
   using FenvaVo.Controls.Shared;
   using FenvaVo.Visualization;
   using FenvaVo.ControlBars.Ribbon;
   
   public class RibbonPopupBar : PopupMenuBar, IMessageFilter
   {
      public RibbonPopupBar(CommandBar topLevelCommandBar, ToolbarMenuButton parentMenuButton ) : base( topLevelCommandBar, parentMenuButton )
      {
         bool constructed = false;
         try {
            base.ShowToolTips = true;
            ((ToolTip)base.ToolTipControl).ShowAlways = true;
            if( string.Empty != null )
            {
               ObjectName.RibbonPopupBarName = typeof(RibbonPopupBar).Name;
            }
            GC.KeepAlive( this );
            constructed = true;
         }
         finally {
            if (!constructed) base.Dispose(true);
         }
      }
      
      private void ReleaseManagedResources(){
      }
      
      /// <summary>
      /// Sizes the popup to its first child control minus one pixel each way (a 200x100 child gives
      /// 199x99) and moves the child to the origin. With no children nothing changes.
      /// </summary>
      public override void AdjustLayout()
      {
         if( base.Controls.Count > 0 )
         {
            Control ctrl = base.Controls[0];
            Rectangle r = ctrl.Bounds;
            r.Width--;
            r.Height--;
            base.Size = r.Size;
      
            Point pt = new Point( 0, 0 );
            ctrl.Location = pt;
         }
         
         GC.KeepAlive( this );
      }
      
      public override bool SmartMode
      {
         get
         {
            return true;
         }
      }
      
      /// <summary>
      /// Any CommandPanel child is drawn, but only a CategoryPanel gets the minimized-ribbon
      /// background painted beneath it first.
      /// </summary>
      protected override void OnPaint( PaintEventArgs e )
      {
         if( base.Controls.Count > 0 )
         {
            CommandPanel panel = base.Controls[0] as CommandPanel;
            if( panel != null )
            {
               if( typeof(CategoryPanel).IsInstanceOfType( panel ) )
               {
                  Rectangle rectClient = base.ClientRectangle;
                  ControlVisualDef visData = new ControlVisualDef( e.Graphics, rectClient, this );
                  FillControlVisualDef( visData );
                  VisualManager.GetInstance().OnFillPopupBarBkInRibbonMinimizeMode( visData );
               }
      
               Rectangle rectPanel = panel.Bounds;
               panel.OnDraw( e.Graphics,  rectPanel );
            }
         }
         
         GC.KeepAlive( this );
      }
      
      protected override void OnMouseUp( MouseEventArgs e )
      {
         RouteMouseUp( e );
         // A command run by the hosted panel closes (and disposes) the popup.
         if( !IsDisposed )
         {
            base.OnMouseUp( e );
         }
      }
      
      public override bool PreFilterMessage( ref Message m )
      {
         // Escape closes the popup and is consumed only when no popup menu bar is recorded as
         // currently open.
         if( m.Msg == 0x0100 /* WM_KEYDOWN */ && (int)( m.WParam) == 27 /* VK_ESCAPE */ &&
            PopupMenuBar.m_currentlyOpenedBar == null )
         {
            Close( true );
            return true;
         }
      
         switch( m.Msg )
         {

         // Other key messages return false so they reach their target without base filtering.
         case 0x0100: /* WM_KEYDOWN */
         case 0x0101: /* WM_KEYUP */
         case 0x0104: /* WM_SYSKEYDOWN */
         case 0x0105: /* WM_SYSKEYUP */
            return false;
         }
      
         GC.KeepAlive( this );
      
         // Every message that is not a key message goes to the base filter.
         return base.PreFilterMessage( ref m );
      }
      
      protected override void OnClosed( System.EventArgs e )
      {
         // The opening button loses its pressed and highlighted look before the base close
         // handling runs.
         this.ParentMenuButton.Pressed = false;
         this.ParentMenuButton.Highlighted = false;
      
         base.OnClosed( e );
      }
      
      [HandleProcessCorruptedStateExceptions()]
      protected override void Dispose( bool disposing )
      {
         // Same disposal pattern as CategoryPanel: base.Dispose(true) runs even if releasing
         // managed resources throws.
         if(disposing)
         {
            try
            {
               ReleaseManagedResources();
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
