/*
 * Holds an id and a name that are set once in the constructor and exposed through read-only
 * properties.
 */
namespace Monitoring
{
    internal class NamedIdentity
    {
        private readonly string id;

        private readonly string name;

        /// <summary>
        /// Neither argument is checked, so null or empty values are stored as given.
        /// </summary>
        public NamedIdentity(string id, string name)
        {
            this.id=id;
            this.name=name;
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}
