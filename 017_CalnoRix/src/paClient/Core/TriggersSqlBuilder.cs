/*
 * Holds one group of FilterNodeDescriptor members with an integer connective and two links to
 * other TriggersSqlBuilder instances, so groups can be chained through ConnectedGroup and pointed
 * back through AndAncestorGroup; the class only stores this state and has no logic of its own.
 */
using System.Collections.Generic;
using CalnoRix.Configuration.Client.SqlFiltering.Extensions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;

namespace paClient.Core
{
    internal class TriggersSqlBuilder
    {
        private int m_Connective;
        private List<FilterNodeDescriptor> m_Members;
        private TriggersSqlBuilder m_ConnectedGroup;
        private bool m_HasNarrowing = false;
        private TriggersSqlBuilder m_AndAncestorGroup = null;

        /// <summary>
        /// Members starts as an empty list so callers can add to it at once; the setter can still
        /// replace it, including with null.
        /// </summary>
        public TriggersSqlBuilder()
        {
            Members = new List<FilterNodeDescriptor>();
        }

        public int Connective
        {
            get { return m_Connective; }
            set { m_Connective = value; }
        }

        public List<FilterNodeDescriptor> Members
        {
            get { return m_Members; }
            set { m_Members = value; }
        }

        public TriggersSqlBuilder ConnectedGroup
        {
            get
            {
                return this.m_ConnectedGroup;
            }
            set
            {
                this.m_ConnectedGroup = value; 
            }
        }

        public bool HasNarrowing
        {
            get
            {
                return this.m_HasNarrowing;
            }
            set
            {
                this.m_HasNarrowing = value;
            }
        }

        public TriggersSqlBuilder AndAncestorGroup
        {
            get
            {
                return m_AndAncestorGroup;
            }
            set
            {
                m_AndAncestorGroup = value;
            }
        }
    }
}
