/*
 * Folder record representing a site; it reports the Site entity and folder type and exposes its
 * children through IChildrenProvider.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Web;
using CalnoRix.ZalriVio.Client.Commands.AgentAPI.Folders;
using CalnoRix.ZalriVio.Client.Commands.Publisher.Folders.Models;
using CalnoRix.ZalriVio.Client.ManagementAppAPI.Configuration.Data;

namespace CalnoRix.ZalriVio.Client.Records.Site
{
    public class paSiteConnection : paFolderRecord, IChildrenProvider
    {
        public paSiteConnection(FolderRecordCreationParams param) : base(param)
        {
        }
        
        public override ICollection<paRecord> GetChildrens()
        {
            // Copies the values of Children into a new list, so callers can change the result
            // without touching Children; Cast throws if a value is not a paRecord.
            return this.Children.Values.Cast<paRecord>().ToList();
        }

        public override eEntityType EntityType => eEntityType.Site;

        protected override eFolderType GetFolderType()
        {
            return eFolderType.Site;
        }
    }
}
