/*
 * Holds a JWT token string and a URL in two settable properties, both null until assigned.
 */
namespace CalnoRix.ZalriVio.Client.Jwt
{
    public class JwtMeta
    {

        private string _JwtToken;
        private string _Url;

        public JwtMeta()
        {
        }

        public string JwtToken
        {
            get { return this._JwtToken; }
            set { _JwtToken = value; }
        }
        public string Url
        {
            get { return this._Url; }
            set { _Url = value; }
        }

    }
}
