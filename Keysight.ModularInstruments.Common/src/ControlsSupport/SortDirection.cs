namespace Keysight.ModularInstruments.Common.Sfp.ControlsSupport
{
    /// <summary>
    /// Order in which sorted items are arranged
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Ascending is 0, the default value.
        /// </summary>
        Ascending,
        Descending
    }
}
