/*
 * Holds the token reply that AuthenticationClient.Generate deserializes, mapping the JSON names
 * onto properties; AuthenticationClient sets issueSequence when it caches the token.
 */
namespace ObviNex.Authentication
{
    using Newtonsoft.Json;

    public class Token
    {
        internal int issueSequence;

        public Token()
        {
        }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("access_token")]
        public string token { get; set; }

        [JsonProperty("expires_in")]
        private string _expiresInString { get; set; }

        /// <summary>
        /// expires_in is kept as text and parsed on read, giving 0 when it is absent or not an
        /// integer; for example, "3600" yields 3600.
        /// </summary>
        public int expiresIn
        {
            get
            {
                if (!string.IsNullOrEmpty(_expiresInString))
                {
                    if (int.TryParse(_expiresInString, out var seconds))
                        return seconds;
                }
                return 0;
            }
            set => _expiresInString = value.ToString();
        }
    }
}
