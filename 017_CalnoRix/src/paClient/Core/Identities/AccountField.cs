/*
 * Immutable pair of a field name and a visibility flag, both fixed at construction.
 */
namespace paClient.Core.Identities
{
    public class AccountField
    {
        /// <summary>
        /// Fields are visible unless the caller passes false.
        /// </summary>
        public AccountField(string name, bool visible = true)
        {
            this.name = name;
            this.visible = visible;
        }

        private readonly string name;

        public string Name
        {
            get { return name; }
        }
        
        private readonly bool visible;

        public bool Visible
        {
            get { return visible; }
        }
    }

}
