/*
 * Represents a directory user as an account entity with its type set to "user". It adds email,
 * surname, given name and user principal name, all fixed at construction and exposed read-only
 * alongside the id and display name.
 */
namespace paClient.Core.Identities
{
    public class User : AccountEntity
    {
        private readonly string email;
        private readonly string surName;
        private readonly string givenName;
        private readonly string userPrincipalName;

        public User(string id, string displayName, string email, string surName, string givenName, string userPrincipalName)
        {
            Id = id;
            DisplayName = displayName;
            Type = "user";
            this.email = email;
            this.surName = surName;
            this.givenName = givenName;
            this.userPrincipalName = userPrincipalName;
        }

        public string Email => email;

        public string SurName => surName;

        public string GivenName => givenName;

        public string UserPrincipalName => userPrincipalName;
    }
}
