/*
 * Holds descriptive data for one catalog as a mutable property bag, where each public property
 * reads and writes its own private backing field. Nothing validates values, converts them or links
 * one member to another. A new instance starts with every string and the resource location null,
 * all counts at zero and the physical flag false.
 */
namespace ObviNex.API.Model
{
    public class CatalogDescriptor
    {
        private string _allocationType;
        private string _description;
        private bool _machinesArePhysical;
        private string _minimumFunctionalLevel;
        private string _name;
        private string _sessionSupport;
        private string _uuid;
        /// <summary>
        /// This integer identifier is kept apart from the string UUID. Setting one never updates
        /// the other.
        /// </summary>
        private int _uid;
        /// <summary>
        /// Both counts are stored exactly as given: nothing checks that they are non-negative or
        /// relates them to each other.
        /// </summary>
        private int _unassignedCount;
        private int _usedCount;
        private string _zoneUid;
        private string _zoneName;
        private ResourceLocation _resourceLocation;

        /// <summary>
        /// Assigns nothing, so a caller must set each property it needs, and unset ones keep their
        /// defaults.
        /// </summary>
        public CatalogDescriptor() { }

        public string AllocationType
        {
            get { return _allocationType; }
            set { _allocationType = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool MachinesArePhysical
        {
            get { return _machinesArePhysical; }
            set { _machinesArePhysical = value; }
        }

        public string MinimumFunctionalLevel
        {
            get { return _minimumFunctionalLevel; }
            set { _minimumFunctionalLevel = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string SessionSupport
        {
            get { return _sessionSupport; }
            set { _sessionSupport = value; }
        }

        public string UUID
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        public int Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        public int UnassignedCount
        {
            get { return _unassignedCount; }
            set { _unassignedCount = value; }
        }

        public int UsedCount
        {
            get { return _usedCount; }
            set { _usedCount = value; }
        }

        /// <summary>
        /// ZoneUid is a string, unlike the integer Uid, and is not tied to ZoneName in any way.
        /// </summary>
        public string ZoneUid
        {
            get { return _zoneUid; }
            set { _zoneUid = value; }
        }

        public string ZoneName
        {
            get { return _zoneName; }
            set { _zoneName = value; }
        }

        /// <summary>
        /// Stored as assigned, null included. No check ties it to the zone members above.
        /// </summary>
        public ResourceLocation ResourceLocation
        {
            get { return _resourceLocation; }
            set { _resourceLocation = value; }
        }
    }
}
