/*
 * Describes a directory provider by its name, its list of fields and the name of the column that
 * holds the domain; all three are fixed at construction and exposed read-only.
 */
namespace paClient.Core.Identities
{
    public class Provider
    {
        private readonly string name;
        private readonly ProviderField[] fields;
        private readonly string domainColumnName;

        public Provider(string name, ProviderField[] fields, string domainColumnName)
        {
            this.name = name;
            this.fields = fields;
            this.domainColumnName = domainColumnName;
        }

        public string Name => name;
        public ProviderField[] Fields => fields;
        public string DomainColumnName => domainColumnName;
    }
}
