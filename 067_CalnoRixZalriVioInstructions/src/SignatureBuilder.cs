namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Collects the parameters an action event handler declares into its signature.
    /// </summary>
    public class SignatureBuilder : ISignatureBuilder
    {
        private readonly ActionSignature _signature = new ActionSignature();

        public ActionSignature Signature
        {
            get { return _signature; }
        }

        public SignatureBuilder In(ActionParameter parameter)
        {
            _signature.InParam.Add(parameter);
            return this;
        }

        public SignatureBuilder Out(ActionParameter parameter)
        {
            _signature.OutParam.Add(parameter);
            return this;
        }

        public SignatureBuilder MessageIn(ActionParameter parameter)
        {
            _signature.MessageInParam.Add(parameter);
            return this;
        }

        public SignatureBuilder MessageOut(ActionParameter parameter)
        {
            _signature.MessageOutParam.Add(parameter);
            return this;
        }

        /// <summary>
        /// The action runs with credentials that the caller passes under the given name.
        /// </summary>
        public SignatureBuilder WithCreds(string name, string description = null)
        {
            _signature.Crednetials = new ActionParameter { Name = name, ParameterType = ActionUIParameterType.Object, Description = description };
            return this;
        }

        ISignatureBuilder ISignatureBuilder.In(ActionParameter parameter)
        {
            return In(parameter);
        }

        ISignatureBuilder ISignatureBuilder.Out(ActionParameter parameter)
        {
            return Out(parameter);
        }

        ISignatureBuilder ISignatureBuilder.WithCreds(string name, string description)
        {
            return WithCreds(name, description);
        }
    }
}
