namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// A key chain preference that uses multiple key chains.
    /// </summary>
    public class MultipleKeyChainPreference : IKeyChainPreference
    {
        /// <summary>
        /// Starts as an empty array so readers get zero ids instead of null until a value is set.
        /// </summary>
        private string[] _keyChainIds = new string[0];

        public MultipleKeyChainPreference()
        {
        }

        /// <summary>
        /// Gets or sets the ids of the key chains to use when encrypting/decrypting.
        /// </summary>
        public string[] KeyChainIds
        {
            get
            {
                return _keyChainIds;
            }

            // Stores the given array as is, null included, so callers may see null afterwards.
            set
            {
                _keyChainIds = value;
            }
        }
    }
}
