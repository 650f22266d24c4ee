namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Where a key chain comes from. Older names stand for the same sources.
    /// </summary>
    public enum KeyChainSource
    {
        Private,
        Shared,
        Monitor,
        Machine,
        msa,
        CurrentUser = Private,
        LOCAL = Private,
        CurrentUserShared = Shared,
        SHARED = Shared
    }
}
