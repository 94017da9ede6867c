namespace FenvaVo.ControlBars.Ribbon;

public partial class CollapsedCategoryItemButton
{
    /// <summary>
    /// Lets go of the related category item when the button is disposed.
    /// </summary>
    private void Cleanup()
    {
        _relatedCategoryItem = null;
    }
}
