namespace CalnoRix.DrateVio.Lib.Enums
{
    /// <summary>
    /// Severity Level
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Informational / none
        /// </summary>
        None = 0,
        /// <summary>
        /// Low, non-critical
        /// </summary>
        Low = 1,
        /// <summary>
        /// Medium, critical
        /// </summary>
        Medium = 2,
        /// <summary>
        /// High, critical
        /// </summary>
        High = 4,
        /// <summary>
        /// Critical, require immediate action
        /// </summary>
        Critical = 8
    }
}
