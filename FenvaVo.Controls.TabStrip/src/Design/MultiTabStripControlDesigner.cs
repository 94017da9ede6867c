using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Design
{
	/// <summary>
	/// A control designer specialized for the <see cref="FenvaVo.Controls.TabStrip.MultiTabStripControl">MultiTabStripControl</see> class.
	/// </summary>
	public class MultiTabStripControlDesigner : System.Windows.Forms.Design.ControlDesigner
  {
    /// <summary>
    /// The MultiTabStripControlDesigner constructor.
    /// </summary>
    public MultiTabStripControlDesigner()
		{
    }

    private void Clean()
    {
    }

    /// <summary>
    /// Initializes the designer with the specified component.
    /// </summary>
    /// <param name="iComponent">Identifies the associated MultiTabStripControl object.</param>
    public override void Initialize(IComponent iComponent)
    {
      // First call the base class Initialize.
      base.Initialize(iComponent);

      // The shared flag is set when any of these designers initializes, and Dispose leaves it as
      // it is.
      FenvaVo.Shared.GlobalSettings.DesignMode = true;
    }
    #region IDisposable

    /// <summary>
    /// Releases unmanaged and managed resources.
    /// </summary>
    /// <param name="bDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources</param>
    protected override void Dispose( bool bDisposing )
    {
      if ( bDisposing )
      {
        // The finally block makes sure the base designer is released even if cleanup throws.
        try
        {
          this.Clean();
        }
        finally
        {
          base.Dispose( true );
        }
      }
      else
      {
        // With false only the base runs, so cleanup never happens on the finalizer path.
        base.Dispose( false );
      }
    }

    #endregion
  }
}
