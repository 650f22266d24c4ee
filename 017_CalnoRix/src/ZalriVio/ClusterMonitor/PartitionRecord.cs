/*
 * Holds one record's id, name, item type and weight as a plain data object; Partition keeps these
 * in its Records list.
 */
using CalnoRix.ZalriVio.Client;

namespace ZalriVio.ClusterMonitor
{
    public class PartitionRecord
    {
        string m_RecordId;
        public string RecordID
        {
            get
            {
                return m_RecordId;
            }
            set
            {
                m_RecordId = value;
            }
        }

        string m_Name;
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        eItemType m_itemType;
        public eItemType ItemType
        {
            get
            {
                return m_itemType;
            }
            set
            {
                m_itemType = value;
            }
        }

        float m_Weight;
        public float Weight
        {
            get
            {
                return m_Weight;
            }
            set
            {
                m_Weight = value;
            }
        }

        /// <summary>
        /// Sets all four values through the property setters. Each of them stays publicly settable
        /// afterwards, and no value is checked, so null names or ids are stored as given.
        /// </summary>
        public PartitionRecord(string recordID, string name, eItemType itemType, float weight)
        {
            RecordID = recordID;
            Name = name;
            ItemType = itemType;
            Weight = weight;
        }
    }
}
