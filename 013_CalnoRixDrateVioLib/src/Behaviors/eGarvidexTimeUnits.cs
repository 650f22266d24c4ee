namespace CalnoRix.DrateVio.Lib.Behaviors
{
    /// <summary>
    /// GARVIDEX Time Units
    /// </summary>
    public enum eGarvidexTimeUnits
    { //numeric values are serialized in orchestrator
        /// <summary>
        /// Seconds
        /// </summary>
        Seconds = 0,
        /// <summary>
        /// Minutes
        /// </summary>
        Minutes = 1,
        /// <summary>
        /// Hours
        /// </summary>
        Hours = 2,
        /// <summary>
        /// Days
        /// </summary>
        Days = 3
    }
}
