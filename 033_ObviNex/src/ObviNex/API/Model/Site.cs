/*
 * Holds a site's id, display name, product version and edition as mutable string properties that
 * read and write their fields unchanged.
 */
namespace ObviNex.API.Model
{
    public class Site
    {
        public Site() { }

        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _displayName;

        public string displayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private string productVersion;

        /// <summary>
        /// Kept as plain text, not a parsed version, so null or any string is accepted.
        /// </summary>
        public string ProductVersion
        {
            get { return productVersion; }
            set { productVersion = value; }
        }

        private string _prodEdtion;

        public string ProductEdition
        {
            get { return _prodEdtion; }
            set { _prodEdtion = value; }
        }

    }
}
