namespace Monitoring
{
    /// <summary>
    /// The body of a management request that switches a resource on or off.
    /// </summary>
    internal class EnabledFlag<T>
    {
        public EnabledFlag(T enabled)
        {
            Enabled = enabled;
        }

        public T Enabled { get; }
    }
}
