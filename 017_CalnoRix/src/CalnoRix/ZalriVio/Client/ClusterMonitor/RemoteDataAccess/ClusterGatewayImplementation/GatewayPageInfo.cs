/*
 * Adapts a DatasetPageInfo to the gateway's IPageInfo. Offset, count and bounds are read from the
 * wrapped object on every call rather than stored.
 */
using System;
using ClusterGateway.Pages;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    public class GatewayPageInfo : ClusterGateway.Pages.IPageInfo
    {
        /// <summary>
        /// datasetPageInfo is not checked here, so a null value fails only when PageOffset, Count
        /// or the bound methods read it.
        /// </summary>
        public GatewayPageInfo(string queryCacheId, string node, DatasetPageInfo datasetPageInfo)
        {
            QueryCacheId = queryCacheId;
            m_node = node;
            m_datasetPageInfo = datasetPageInfo;
        }

        public string QueryCacheId
        {
            get { return m_queryCacheId; }
            set { m_queryCacheId = value; }
        }

        public String Node
        {
            get { return m_node; }
        }

        public int PageOffset()
        {
            return m_datasetPageInfo.Offset;
        }

        /// <summary>
        /// Returns null when Max is null or when its Value is not IComparable, because of the
        /// null-conditional access and the as cast.
        /// </summary>
        public IComparable MaxValue()
        {
            return m_datasetPageInfo.Max?.Value as IComparable;
        }

        public IComparable MinValue()
        {
            return m_datasetPageInfo.Min?.Value as IComparable;
        }
        public int Count()
        {
            return m_datasetPageInfo.Count;
        }

        readonly DatasetPageInfo m_datasetPageInfo;
        string m_queryCacheId;
        readonly String m_node;
    }
}
