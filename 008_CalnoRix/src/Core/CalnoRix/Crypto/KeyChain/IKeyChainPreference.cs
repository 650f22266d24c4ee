namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// Which key chain item or items a connection uses.
    /// </summary>
    public interface IKeyChainPreference
    {
    }
}
