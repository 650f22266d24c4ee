namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Always is 0 and is the default; Initial is 4. Inserting a member changes every later value.
    /// </summary>
    public enum UpdatePolicyEnum
    {
        /// <summary>
        /// Update value always
        /// </summary>
        Always,

        /// <summary>
        /// Never update value always
        /// </summary>
        Never,

        /// <summary>
        /// Update value testing if new value is Max
        /// </summary>
        Max,

        /// <summary>
        /// Update value testing if new value is min
        /// </summary>
        Min,
        /// <summary>
        /// Update once at the beginning of the critical data (fresh copy)
        /// </summary>
        Initial
    }
}
