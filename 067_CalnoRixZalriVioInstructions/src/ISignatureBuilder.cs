namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Builds an action's signature one parameter at a time.
    /// </summary>
    public interface ISignatureBuilder
    {
        ISignatureBuilder In(ActionParameter parameter);

        ISignatureBuilder Out(ActionParameter parameter);

        ISignatureBuilder WithCreds(string name, string description = null);

        ActionSignature Signature { get; }
    }
}
