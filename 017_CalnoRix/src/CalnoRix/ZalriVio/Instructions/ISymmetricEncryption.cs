namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The session cipher of an agent channel: the key the agent and the console exchanged, and
    /// the id of that session, which signed claims carry so the agent finds the key again.
    /// </summary>
    public interface ISymmetricEncryption : IEncryptInstructions
    {
        string SessionId { get; }
    }
}
