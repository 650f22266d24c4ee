/*
 * Represents a directory group as an account entity with its type set to "group", keeping the
 * on-premises SAM account name next to the id and display name.
 */
namespace paClient.Core.Identities
{
    public class Group : AccountEntity
    {
        private readonly string onPremisesSamAccountName;

        public Group(string id, string displayName, string onPremisesSamAccountName)
        {
            Id = id;
            DisplayName = displayName;
            Type = "group";
            this.onPremisesSamAccountName = onPremisesSamAccountName;
        }

        public string OnPremisesSamAccountName => onPremisesSamAccountName;
    }
}
