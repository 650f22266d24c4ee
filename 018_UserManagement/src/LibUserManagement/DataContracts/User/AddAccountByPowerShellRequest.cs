/*
 * Request object carrying an account's Upn, Email, SAMAccountName, UserDNSDomain, organization and
 * first and last names, beside BaseRequest's fields.
 */
using System;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.User
{
    public class AddAccountByPowerShellRequest : BaseRequest
    {
        
          public AddAccountByPowerShellRequest()
        { }

        public string Upn { get; set; }

        public string Email { get; set; }

        public string SAMAccountName { get; set; }

        public string UserDNSDomain { get; set; }

        /// <summary>
        /// Guid is a value type, so an unset OrganizationId reads as Guid.Empty, never null.
        /// </summary>
        public Guid OrganizationId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
