/*
 * Holds the state reported for one connector as a mutable property bag, where each property simply
 * reads or writes a private backing field. Most members use lowercase names, while the resource
 * location uses PascalCase, so callers must use each name exactly as declared. Nothing validates
 * values or keeps the version, status and maintenance members consistent with one another.
 */
namespace ObviNex.API.Model
{
    public class CloudConnector
    {
        private string _id;
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _fqdn;
        public string fqdn
        {
            get { return _fqdn; }
            set { _fqdn = value; }
        }
        private string _windowsSid;
        public string windowsSid
        {
            get { return _windowsSid; }
            set { _windowsSid = value; }
        }
        private string _location;
        public string location
        {
            get { return _location; }
            set { _location = value; }
        }
        /// <summary>
        /// Current and expected versions are both plain strings. This class never compares them, so
        /// versionState holds whatever its setter last received rather than a value derived from
        /// them.
        /// </summary>
        private string _currentVersion;
        public string currentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; }
        }
        private string _currentBootstrapperVersion;
        public string currentBootstrapperVersion
        {
            get { return _currentBootstrapperVersion; }
            set { _currentBootstrapperVersion = value; }
        }
        private string _expectedVersion;
        public string expectedVersion
        {
            get { return _expectedVersion; }
            set { _expectedVersion = value; }
        }
        private string _expectedBootStrapperVersion;
        public string expectedBootStrapperVersion
        {
            get { return _expectedBootStrapperVersion; }
            set { _expectedBootStrapperVersion = value; }
        }
        private string _versionState;
        public string versionState
        {
            get { return _versionState; }
            set { _versionState = value; }
        }
        private bool _inMaintenance;
        public bool inMaintenance
        {
            get { return _inMaintenance; }
            set { _inMaintenance = value; }
        }
        /// <summary>
        /// Held as text, not parsed, so a malformed or null date is accepted here and surfaces only
        /// where some caller converts it.
        /// </summary>
        private string _leaseEndDateTime;
        public string leaseEndDateTime
        {
            get { return _leaseEndDateTime; }
            set { _leaseEndDateTime = value; }
        }
        private bool _upgradeDisabled;
        public bool upgradeDisabled
        {
            get { return _upgradeDisabled; }
            set { _upgradeDisabled = value; }
        }
        /// <summary>
        /// connectorType and status are free strings, and no set of allowed values is enforced
        /// here.
        /// </summary>
        private string _connectorType;
        public string connectorType
        {
            get { return _connectorType; }
            set { _connectorType = value; }
        }
        private string _status;
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Declared apart from the lowercase members and exposed through a PascalCase property. It
        /// starts null.
        /// </summary>
        private ResourceLocation _resourceLocation;

        /// <summary>
        /// Leaves every field at its default: strings and the resource location null, and both
        /// flags false.
        /// </summary>
        public CloudConnector() { }

        public ResourceLocation ResourceLocation
        {
            get { return _resourceLocation; }
            set { _resourceLocation = value; }
        }
    }
}
