/*
 * Extends the web login parameters with an error code and a JWT string.
 */
namespace paConsole.UI.LoginWizards
{
    public class ChangeOrganizationParameters : WebLoginParameters
    {
        public ErrorCodes ErrorCode { get; set; }
        public string JwtToken { get; set; }
    }
}
