using System.Collections.ObjectModel;

namespace FenvaVo.Silverlight.Charting
{
    /// <summary>
    /// Represents an typed collection of SeriesThemeInfo.
    /// </summary>
    public class SeriesThemeInfoCollection : ObservableCollection<SeriesThemeInfo>
    {
    }
}
