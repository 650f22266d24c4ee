using System;
using System.Collections.Generic;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// A group of records that all belong to one site. Each instance gets its own sequential id.
    /// </summary>
    public class Partition
    {
        #region Properties
        int m_PartitionId = 0;
        /// <summary>
        /// Human readable USID
        /// </summary>
        public int PartitionId
        {
            get
            {
                return m_PartitionId;
            }
            private set
            {
                m_PartitionId = value;
            }
        }

        /// <summary>
        /// One counter shared by every instance. It is public, so anything that writes to it
        /// changes the ids handed out afterwards.
        /// </summary>
        public static Int32 PartitionIncrement = 0;

        string m_SiteId;
        /// <summary>
        /// USID of the site that this partition is associated with
        /// </summary>
        public string SiteId
        {
            get
            {
                return m_SiteId;
            }
            private set
            {
                this.m_SiteId = value;
            }
        }

        List<PartitionRecord> m_records;
        public List<PartitionRecord> Records
        {
            get
            {
                return m_records;
            }
            set
            {
                m_records = value;
            }
        }

        private float m_weight;
        public float Weight
        {
            get
            {
                return m_weight;
            }
            set
            {
                m_weight = value;
            }
        }

        /// <summary>
        /// Reads straight through Records, so it depends on Records being non-null.
        /// </summary>
        public int RecordsCount => Records.Count;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for a new Partition class instance
        /// </summary>
        /// <param name="siteId">USID of the site this partition will be attached to</param>
        public Partition(string siteId)
        {
            Records = new List<PartitionRecord>();
            // Interlocked makes ids unique even when partitions are created on several threads at
            // once. The first id is 1.
            PartitionId = System.Threading.Interlocked.Increment(ref PartitionIncrement);
            SiteId = siteId;
        }

        #endregion
    }
}
