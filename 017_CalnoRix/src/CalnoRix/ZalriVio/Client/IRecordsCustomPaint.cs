namespace CalnoRix.ZalriVio.Client
{
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Common;

    using CalnoRix.ZalriVio.Performance;

    /// <summary>
    /// Represents a service that handles the coloring and drawing of records affected by a computer/user selection.
    /// </summary>
    public interface IRecordsCustomPaint
    {
        #region Methods

        /// <summary>
        /// Returns the paint style set for a record.
        /// </summary>
        CustomPaintStyle GetPaintStyle(paRecord record);
        /// <summary>
        /// Sets the paint style used when drawing a record.
        /// </summary>
        void SetPaintStyle(paRecord record, CustomPaintStyle style);

        #endregion
    }
}
