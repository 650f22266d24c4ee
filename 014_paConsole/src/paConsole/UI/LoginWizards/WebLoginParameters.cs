/*
 * Holds the inputs for a web login: a JWT, app version, org, infra and user identifiers, and two
 * timeouts in minutes.
 */
namespace paConsole.UI.LoginWizards
{
    public class WebLoginParameters
    {
        public string Jwt { get; set; }
        public string AppVersion { get; set; }
        public int StartLoginTimeout_minutes { get; set; }
        public string OrgId { get; set; }
        public string InfraGuid { get; set; }
        public string UserEmail { get; set; }
        public int ShortRequestsLoginTimeout_minutes { get; set; }
    }
}
