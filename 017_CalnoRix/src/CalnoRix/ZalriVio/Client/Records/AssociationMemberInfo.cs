namespace CalnoRix.ZalriVio.Client.Records
{

    public class AssociationMemberInfo
    {
        private paRecord m_Record;
        private int m_indexInContainer;
        private int m_attndenceMask;
        private string m_nodeId;

        public AssociationMemberInfo (paRecord record, int i, int mask, string nodeId)
        {
            Record = record;
            Index = i;
            AssociationMask = mask;   
            NodeId = nodeId;
        }
        public string ID => Record.ID;
        public paRecord Record { get => m_Record; private set => m_Record = value; }
        public int Index { get => m_indexInContainer; private set => m_indexInContainer = value; }
        public int AssociationMask { get => m_attndenceMask; private set => m_attndenceMask = value; }
        public string NodeId { get => m_nodeId; set => m_nodeId = value; }

        /// <summary>
        /// Checks whether the record's mask is fully contained in the update flag
        /// </summary>
        /// <param name="updateFlag">The mask to check the record against</param>
        /// <returns>true if the updateFlag contains the record's AssociationMask</returns>
        public bool ShouldFeed(int updateFlag)
        {
            return (AssociationMask & updateFlag) == AssociationMask;
        }
    }
}
