using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents a typed collection of SeriesColors.
    /// </summary>
    public class SeriesColorsCollection : Collection<SeriesColors>
    {
    }
}
