using System.Windows.Forms.Design;

namespace FenvaVo.Controls.Design
{
  using global::FenvaVo.Controls.TabStrip;

  /// <summary>
  /// Summary description for TabbedPanelDesigner.
  /// </summary>
  public class TabbedPanelDesigner : ParentControlDesigner
  {
    public TabbedPanelDesigner()
      : base()
    {
    }
    /// <summary>
    /// Gets a value indicating what selection rules are in effect for the component being designed.
    /// </summary>
    /// <returns>Some combination of the values of <see cref="SelectionRules"/>.</returns>
    public override SelectionRules SelectionRules
    {
      get
      {
        // Visible alone gives no move or resize handles, so the panel can be selected but its
        // bounds stay with the owning control.
        return SelectionRules.Visible;
      }
    }
  }
}
