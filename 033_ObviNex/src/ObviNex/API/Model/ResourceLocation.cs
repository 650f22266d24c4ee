/*
 * Holds a resource location's id, name, time zone and two flags as mutable properties that read
 * and write their fields with no validation.
 */
namespace ObviNex.API.Model
{
    public class ResourceLocation
    {
        public ResourceLocation() { }
        private string _id;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _timezone;

        /// <summary>
        /// Stored as a raw string; nothing here parses it, so null or any text passes.
        /// </summary>
        public string timeZone
        {
            get { return _timezone; }
            set { _timezone = value; }
        }

        /// <summary>
        /// Defaults to false, as does readOnly, until set.
        /// </summary>
        private bool _internalOnly;

        public bool internalOnly
        {
            get { return _internalOnly; }
            set { _internalOnly = value; }
        }

        private bool _readOnly;

        public bool readOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

    }
}
