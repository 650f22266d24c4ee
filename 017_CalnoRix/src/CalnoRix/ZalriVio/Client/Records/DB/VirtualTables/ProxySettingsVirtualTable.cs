/*
 * Exposes the local node's proxy settings as a virtual table named ProxySettings. Discover
 * resolves the cluster controller and the shared-config synchronizer from the service directory,
 * then yields the settings model for the local node. DefineFields maps properties of that model to
 * named columns.
 */
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Services;
using System.Collections;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class ProxySettingsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Assigned on every Discover call; used there to find the local node's ID.
        /// </summary>
        private IClusterController m_ClusterController;
        
        public ProxySettingsVirtualTable()
        {
        }
        
        public override string Name
        {
            get
            {
                return "ProxySettings";
            }
        }
        
        /// <summary>
        /// An iterator, so none of this runs until the result is enumerated, and each enumeration
        /// resolves the services again.
        /// </summary>
        public override IEnumerable Discover()
        {
            this.m_ClusterController = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController>();
            IMonitorSharedConfigSynchronizer configSynchronizer = CalnoRix.Services.ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>();
            // With no synchronizer registered, the sequence ends empty, so the table has zero
            // rows.
            if ((configSynchronizer != null))
            {
                // The lookup is keyed by the local node's ID, so the table never holds more than
                // this single row.
                ProxySettingsModel model = configSynchronizer.GetProxySettingsConfigElement(this.m_ClusterController.Cluster.LocalNode.ID);
                yield return model;
            }
        }
        
        /// <summary>
        /// Each Define call pairs a column name with a delegate that reads that column's value from
        /// a ProxySettingsModel row.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            this.Define(builder, "Domain", delegate(ProxySettingsModel row)
            {
                return row.Domain;
            });
            this.Define(builder, "UserName", delegate(ProxySettingsModel row)
            {
                return row.UserName;
            });
            this.Define(builder, "CredentialsKey", delegate(ProxySettingsModel row)
            {
                return row.CredentialsKey;
            });
            this.Define(builder, "AuthenticationScheme", delegate(ProxySettingsModel row)
            {
                // Converted through ToString, as are RequiresAuthentication, ProxyPort and
                // ProxyType below.
                return row.AuthenticationScheme.ToString();
            });
            this.Define(builder, "RequiresAuthentication", delegate(ProxySettingsModel row)
            {
                return row.RequiresAuthentication.ToString();
            });
            this.Define(builder, "ProxyPort", delegate(ProxySettingsModel row)
            {
                return row.ProxyPort.ToString();
            });
            this.Define(builder, "ProxyAddress", delegate(ProxySettingsModel row)
            {
                return row.ProxyAddress;
            });
            this.Define(builder, "ProxyType", delegate(ProxySettingsModel row)
            {
                return row.ProxyType.ToString();
            });
            this.Define(builder, "ResourceId", delegate(ProxySettingsModel row)
            {
                return row.ResourceId;
            });
            this.Define(builder, "Key", delegate(ProxySettingsModel row)
            {
                return row.Key;
            });
        }
    }
}
