namespace CalnoRix.Security.KeyChain
{
    /// <summary>
    /// Whether credentials are kept only in memory (no cloud configuration to store them in)
    /// rather than in the secure store.
    /// </summary>
    public static class KeyChainHelper
    {
        public static bool UseInMemoryKeyChain { get; set; }
    }
}
