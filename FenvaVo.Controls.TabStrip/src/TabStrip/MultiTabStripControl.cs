using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FenvaVo.Controls.Design;

namespace FenvaVo.Controls.TabStrip
{
  /// <summary>
  /// A control that is composed of 4 tab strips docked on each side and an area where user content can be placed
  /// </summary>
  [Designer(typeof(MultiTabStripControlDesigner))]
  [ToolboxItem(false)]
  public class MultiTabStripControl : System.Windows.Forms.Control
  {
    private readonly TabStrip m_leftTabStrip;
    private readonly TabStrip m_rightTabStrip;
    private readonly TabStrip m_bottomTabStrip;
    private readonly TabStrip m_topTabStrip;
    private readonly System.Windows.Forms.Panel m_controlArea;
    private TabStrip[] m_tabStrips;

    /// <summary>
    /// Creates the four tab strips, each docked to its own side, and the content area between them
    /// </summary>
    public MultiTabStripControl()
    {
      this.m_leftTabStrip = new TabStrip();
      this.m_rightTabStrip = new TabStrip();
      this.m_bottomTabStrip = new TabStrip();
      this.m_topTabStrip = new TabStrip();
      this.m_controlArea = new System.Windows.Forms.Panel();
      this.m_tabStrips = new TabStrip[] { m_leftTabStrip, m_rightTabStrip, m_bottomTabStrip, m_topTabStrip };

      DockStyle[] sides = { DockStyle.Left, DockStyle.Right, DockStyle.Bottom, DockStyle.Top };
      for ( int i=0; i<4; i++ )
      {
        this.m_tabStrips[i].DockAlignment = sides[i];
        this.m_tabStrips[i].Dock = sides[i];
      }
    }
    private void Clean()
    {
    }
    /// <summary>
    /// Returns the left tab strip
    /// </summary>
    [Category("FenvaVo - TabStrips")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TabStrip LeftTabStrip
    {
      get
      {
        return m_leftTabStrip;
      }
    }
    /// <summary>
    /// Returns the top tab strip
    /// </summary>
    [Category("FenvaVo - TabStrips")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TabStrip TopTabStrip
    {
      get
      {
        return m_topTabStrip;
      }
    }
    /// <summary>
    /// Returns the right tab strip
    /// </summary>
    [Category("FenvaVo - TabStrips")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TabStrip RightTabStrip
    {
      get
      {
        return m_rightTabStrip;
      }
    }
    /// <summary>
    /// Returns the bottom tab strip
    /// </summary>
    [Category("FenvaVo - TabStrips")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TabStrip BottomTabStrip
    {
      get
      {
        return m_bottomTabStrip;
      }
    }
    /// <summary>
    /// Adjusts the layout of the tab strips
    /// </summary>
    public virtual void AdjustLayout()
    {
      for ( int i=0; i<4; i++ )
      {
        this.m_tabStrips[i].AdjustLayout();
      }
    }
    /// <summary>
    /// Initializes the control
    /// </summary>
    protected override void OnCreateControl()
    {
      // Parenting is done here rather than in a constructor, so the strips attach only when the
      // control is created; the loop expects the array to hold exactly four strips.
      for ( int i=0; i<4; i++ )
      {
        this.m_tabStrips[i].Parent = this;
      }
      
      // Fill sizes the content area to the client space left over once its docked sibling strips
      // are laid out.
      this.m_controlArea.Parent = this;
      this.m_controlArea.Dock = DockStyle.Fill;
    }
    /// <summary>
    /// Releases unmanaged and managed resources.
    /// </summary>
    /// <param name="bDisposing">true to release both managed and unmanaged resources; false to release only unmanaged resources</param>
    protected override void Dispose( bool bDisposing )
    {
      // Other objects are released only on explicit disposal; the finalizer path passes false
      // straight to the base and touches nothing else.
      if ( bDisposing )
      {
        this.Clean();
        try
        {
          // Base disposal runs inside try so the owned panel and strips are still disposed in
          // finally if it throws.
          base.Dispose( true );
        }
        finally
        {
          // The panel and strips are created by this control, so it disposes them itself as well
          // as through the base.
          this.m_controlArea.Dispose();
          this.m_topTabStrip.Dispose();
          this.m_bottomTabStrip.Dispose();
          this.m_rightTabStrip.Dispose();
          this.m_leftTabStrip.Dispose();
        }
      }
      else
      {
        base.Dispose( false );
      }
    }
  }
}
