/*
 * Shared timing constants: a retry delay of 5000 ms and a maximal timeout of 1800 seconds, which
 * is 30 minutes.
 */
namespace A
{
    internal static class TimingDefaults
    {
        #region Public fields

        public const int DefaultRetryDelayMilliseconds = 5000;
        public const int MaximalTimeoutSeconds = 1800;

        #endregion
    }
}
