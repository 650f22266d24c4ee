using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A named view that joins records of several tables into one row: the member tables, the
    /// links that match their records, and which member feeds a shared field first.
    /// </summary>
    public class NamedAssociationDescriptor
    {
        public NamedAssociationDescriptor(string name)
        {
            Name = name;
            Memebers = new List<NamedAssociationMemeber>();
            Links = new List<NamedAssoicationJoinDescriptor>();
            CustomFeedOptions = new List<CustomizedFieldFeedOptions>();
            AssociationLevelVirtualFields = new List<ZalriVioFieldDescriptor>();
        }

        public string Name { get; private set; }

        public List<NamedAssociationMemeber> Memebers { get; private set; }

        public List<NamedAssoicationJoinDescriptor> Links { get; private set; }

        public List<CustomizedFieldFeedOptions> CustomFeedOptions { get; private set; }

        /// <summary>
        /// A local association is built from the records of this monitor only.
        /// </summary>
        public bool IsLocalAssociation { get; set; }

        /// <summary>
        /// The virtual fields of the view table, filled when the view table is built.
        /// </summary>
        public List<ZalriVioFieldDescriptor> AssociationLevelVirtualFields { get; set; }
    }
}
