/*
 * Keeps this panel's back and fore colors in step with the visual manager. The colors are applied
 * when the control is created and again each time the global notifier raises VisualManagerChanged.
 * The constructor subscribes to that event and Dispose unsubscribes, so the notifier holds the
 * panel only while it is alive.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;

using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.BackstageView
{
	[ToolboxItem(false), Designer(typeof(BackstageControlPanelDesigner))]
	public class BackstageControlPanel : Panel
	{
		public BackstageControlPanel()
		{
			try
			{
				GlobalNotifier globalNotifier = GlobalNotifier.GetInstance();
				// The global notifier keeps a reference to this panel through this handler until
				// Dispose removes it.
				globalNotifier.VisualManagerChanged += new EventHandler(OnVisualManagerChanged); 
			}
			catch
			{
				// If subscribing throws, the panel is disposed before the exception is rethrown,
				// so a half-built control is not left behind.
				Dispose(true);

				throw;
			}
		}

		public virtual void OnVisualManagerChanged(Object sender, System.EventArgs e)
		{
			BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();
			ForeColor = VisualManager.GetInstance().GetBackstageControlPanelTextColor();
		}

		protected override void Dispose(bool disposing)
		{
			// Removing a new delegate works because delegates compare equal by target and method.
			// Without this, the notifier would keep the panel reachable.
			if (disposing)
				GlobalNotifier.GetInstance().VisualManagerChanged -= new EventHandler(OnVisualManagerChanged);
			base.Dispose(disposing);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.UserPaint |
				ControlStyles.DoubleBuffer, true);

			BackColor = VisualManager.GetInstance().GetBackstageControlPanelBackColor();
			ForeColor = VisualManager.GetInstance().GetBackstageControlPanelTextColor();
		}

		public bool ShouldSerializeBackColor()
		{ 
	  		// BackColor is left out of designer code while it equals this translucent white.
	  		if(this.BackColor == Color.FromArgb(170, Color.White))
	  		{
				return false;
			}
			return true;
		}
	}
}
