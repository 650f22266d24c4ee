/*
 * Extends ParsedOAuthLicenseData with a normalized key and a signed serialized payload, both set
 * once in the constructor and exposed through getter-only properties.
 */
namespace A
{
    internal class SignedOAuthLicenseData : ParsedOAuthLicenseData
    {
        private string _normalizedKey;
        private byte[] _signedSerializedPayload;

        /// <summary>
        /// Stores both arguments as given, with no null check and no copy of the array.
        /// </summary>
        public SignedOAuthLicenseData(string normalizedKey, byte[] signedSerializedPayload)
        {
            _normalizedKey = normalizedKey;
                _signedSerializedPayload = signedSerializedPayload;
        }

        public string NormalizedKey
        {
            get
            {
                return _normalizedKey;
            }
        }

        /// <summary>
        /// Returns the same array instance the constructor received, so element changes made
        /// through it are seen by every holder.
        /// </summary>
        public byte[] SignedSerializedPayload
        {
            get
            {
                return _signedSerializedPayload;
            }
        }
    }
}
