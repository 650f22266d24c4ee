namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    public enum KeyChainListChangeType
    {
        Added,
        Changed,
        Removed,
        ItemRemoved = Removed
    }
}
