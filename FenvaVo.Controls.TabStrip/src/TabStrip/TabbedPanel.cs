using System.ComponentModel;

namespace FenvaVo.Controls.TabStrip
{
  /// <summary>
  /// A panel that is used with TabStrips
  /// </summary>
  [Designer(typeof(FenvaVo.Controls.Design.TabbedPanelDesigner))]
  [ToolboxItem(false)]
  public class TabbedPanel : System.Windows.Forms.Panel
  {
    /// <summary>
    /// Constructs a tabbed panel
    /// </summary>
    public TabbedPanel()
    : base()
    {
    }
  }
}
