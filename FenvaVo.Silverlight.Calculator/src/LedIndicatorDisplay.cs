namespace FenvaVo.Silverlight.Calculator
{
    /// <summary>
    /// The calculator's own display; it keeps the Display template.
    /// </summary>
    public class LedIndicatorDisplay : Display
    {
    }
}
