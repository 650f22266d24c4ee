namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The cipher of an agent channel: what the console sends the agent (instructions, user
    /// tokens) is encrypted with it, and what the agent sends back is decrypted.
    /// </summary>
    public interface IEncryptInstructions
    {
        byte[] Encrypt(byte[] data);

        byte[] Decrypt(byte[] data);
    }
}
