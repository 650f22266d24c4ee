namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    /// <summary>
    /// A key chain preference that uses a single key chain.
    /// </summary>
    public class SingleKeyChainPreference : IKeyChainPreference
    {
        /// <summary>
        /// Null until set; no default key chain is chosen here.
        /// </summary>
        private string _keyChainId;
        /// <summary>
        /// Defaults to false, so a fresh preference describes an unshared key chain.
        /// </summary>
        private bool _isShared;

        public SingleKeyChainPreference()
        {
        }

        /// <summary>
        /// Gets or sets the id of the single key chain to use when encrypting/decrypting.
        /// </summary>
        public string KeyChainId
        {
            get
            {
                return _keyChainId;
            }

            // Accepts any string, including null or empty, without checking it.
            set
            {
                _keyChainId = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the key chain is shared.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return _isShared;
            }

            set
            {
                _isShared = value;
            }
        }
    }
}
