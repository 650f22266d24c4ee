/*
 * Carries a login token response as public fields named in snake_case, with every lifetime value
 * held as an int.
 */
namespace AzureCloud.API.Models.Login
{
    public class LoginResponse
    {
        public string token_type;
        public int expires_in;
        public int ext_expires_in;
        public int expires_on;
        public int not_before;
        public string resource;
        public string access_token;
    }
}
