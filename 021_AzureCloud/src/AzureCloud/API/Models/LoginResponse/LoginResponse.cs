/*
 * Has the same fields as the Login namespace's LoginResponse but is a distinct type, so neither
 * converts to the other without copying.
 */
namespace AzureCloud.API.Models.LoginResponse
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
