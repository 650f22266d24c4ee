/*
 * Holds the same six fields as SendSolveInstanceRequest, plus a sign-up flag and solve settings,
 * with no data contract attributes.
 */
namespace UserManagement.DataContracts
{
    public class SendInfoSolveInstanceRequest
    {
        public string Upn { get; set; }
        public string OrgName { get; set; }
        public string EnvId { get; set; }
        public string OrgId { get; set; }
        public EmailType EmailType { get; set; }
        public string Email { get; set; }
        public bool IsSignUpUser { get; set; }
        /// <summary>
        /// The settings type comes from the LibUserManagement namespace.
        /// </summary>
        public LibUserManagement.DataContracts.SolveSettings SolveSettings { get; set; }
    }
}
