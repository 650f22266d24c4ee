namespace CalnoRix.ZalriVio.Store.Domain
{
    /*
    Empty behavior:
    < None - Pass empty parameter
    Hide - Do not pass parameter
    Abort - Abort script and log   > */
    using System.ComponentModel;
    /// <summary>
    /// How ZalriVio will treat empty parameters
    /// </summary>
    public enum EmptyBehavior : ushort
    {
        /// <summary>
        /// None is the default value, so an uninitialized setting passes the parameter empty.
        /// </summary>
        [Description("Pass empty parameter")]
        None = default(ushort),
        [Description("Do not pass parameter")]
        Hide = 1,
        /// <summary>
        /// Abort stops the whole script rather than skipping the one parameter.
        /// </summary>
        [Description("Abort script and log")]
        Abort = 2,
    }
}
