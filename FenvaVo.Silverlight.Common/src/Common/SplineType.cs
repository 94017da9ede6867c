namespace FenvaVo.Silverlight.Common
{
    /// <summary>
    /// Тип сплайна.
    /// </summary>
    public enum SplineType
    {
        /// <summary>
        /// Cardinal сплайн.
        /// </summary>
        Cardinal,
        /// <summary>
        /// Bezier сплайн.
        /// </summary>
        Bezier
    }
}
