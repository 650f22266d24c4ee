/*
 * Pairs a client identifier with a secret key as two plain settable strings, both null until
 * assigned.
 */
namespace AzureCloud.API.Settings
{
    public sealed class ClientInfo
    {
        private string _clientId;
        private string _secretKey;

        public ClientInfo()
        {
        }

        public string ClientId
        {
            get
            {
                return _clientId;
            }

            set
            {
                _clientId = value;
            }
        }

        public string SecretKey
        {
            get
            {
                return _secretKey;
            }

            // Stores the given string reference directly; nothing here checks for null or empty
            // values.
            set
            {
                _secretKey = value;
            }
        }
    }
}
