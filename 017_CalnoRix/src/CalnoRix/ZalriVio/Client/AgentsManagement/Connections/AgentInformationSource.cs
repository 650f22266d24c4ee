using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.Events.Logging;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class AgentInformationSource : ZalriVioInformationSource
    {
        Action OnSourceLost;

        public AgentInformationSource(AgentConnection connection, bool isReconnectEstablished)
            : base(connection, connection.Id, isReconnectEstablished)
        {
        }

        protected override void OnSnapshotReceived(Communication.Data.ComputerSnapshot snapshot)
        {
            base.OnSnapshotReceived(snapshot);

            // now we'll set the id of the computer entry to the id of the source.
            // this will allow the actual updating of information based on the knowledge of the source. 
            var computerEntry = snapshot.Machine;
            if (computerEntry != null)
            {
                // Both the record id and the ObjectGuid property are set to the source id, so live
                // updates for this computer land on the entry that the source identifies.
                computerEntry.RecordId = SourceId.ToString();
                computerEntry.AddOrUpdateProperty("ObjectGuid", SourceId.ToString());
            }
        }

        protected override void OnBeforeInformationEvent(Communication.Data.RecordEvent e)
        {
            base.OnBeforeInformationEvent(e);

            // We want to override the computer id, because the computer record in the 
            // agent database has ID set to 1, while the live data record needs to have ID set to the id of the source.
            if (e.Data.TableName == "Computers")
            {
                e.Data.RecordId = SourceId.ToString();
            }
        }

        protected override Task CloseSource()
        {
            // The connection provider owns the subscriptions, so closing only hands this source
            // back to it and completes synchronously.
            Connection.ConnectionProvider.TerminateComputerInformationSource(this);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Initialize will create subscriptions for computer events and console session events and register for their results.
        /// Subscribing to actual snapshots is done in the agent connection.
        /// </summary>
        protected override Task InitiateSource()
        {
            return Connection.ConnectionProvider.InitiateComputerInformationSource(this);
        }

        internal void RaiseProcessChannelDisconnected()
        {
            OnSourceLost?.Invoke();
        }

        /// <summary>
        /// Only one handler is kept; a later call replaces the earlier action instead of adding to
        /// it.
        /// </summary>
        public void OnProcessChannelDissconnected(Action action)
        {
            OnSourceLost = action;

        }

        public override InformationSourceInfo GetInformationSourceInfo()
        {
            return new InformationSourceInfo(SourceId, "Agent", Connection.DnsName);
        }
    }
}
