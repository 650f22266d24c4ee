/*
 * Connects an extension information source's lifecycle callbacks to the records database and to
 * the channel state's status. SetupSource registers the handlers on the source. Deploy marks the
 * state as installing. A snapshot opens a connectivity transaction, records the successful
 * connection, writes the "GPUs" bundle records, commits, and then marks the state connected. Each
 * event batch is applied in its own source-updates transaction, and errors go to the state before
 * the status is set to Error. On disconnect, the stored "GPUs" records linked to the channel's id
 * are removed through the caller's transaction, and NvidiaGpuSourceChannelState builds this
 * handler for its base class.
 */
using System;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Uses the new extension adapter to get the Nvidia GPU information from the info source
    /// </summary>
    public partial class NvidiaGpuSourceEventHandler : IExtensionSourceEventHandler
    {
        private readonly IRecordsDB _recordsDB;
        private readonly IInformationSourceEngine _engine;
        private readonly ILocationChangesDispatcher _locationDispatcher;
        private readonly IExtensionConnectionRecord _channel;
        public NvidiaGpuSourceEventHandler(IRecordsDB recordsDB, IInformationSourceEngine engine, ILocationChangesDispatcher locationDispatcher, IExtensionConnectionRecord channel) {
            _recordsDB = recordsDB;
            _engine = engine;
            _locationDispatcher = locationDispatcher;
            _channel = channel;
        }

        private static readonly ILog logger = LogManager.GetLogger("NvidiaGpuSourceEventHandler");

        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source) {
            ZalriVioInformationSource adapter = source
              .OnDeploy((args) => {
                  state.SetStatus(ExtensionConnectionState.InstallingExtension);
              })
              .OnSnapshot(async (snapshot) => {
                  var transaction = _recordsDB.CreateTransaction(DBTransactionType.Connectivity);
                  // The connection record and the snapshot records share one transaction, so they
                  // are committed together.
                  state.OnSuccessfullConnection(transaction, source.SourceId);

                  HandleInventorySnapshot(state, snapshot, transaction);
                  transaction.Commit();
                  // Connected is set only after the commit. If writing the snapshot throws, this
                  // line is not reached and the earlier status stays.
                  state.SetStatus(ExtensionConnectionState.Connected);
              })
              .OnEvents((e) => {
                  var transaction = _recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
                  HandleEvents(state, e, transaction);
                  transaction.Commit();
              }).OnError((Exception ex) => {
                  state.HandleConnectionError(ex);

                  var transaction = _recordsDB.CreateTransaction(DBTransactionType.Connectivity);
                  state.SetStatus(ExtensionConnectionState.Error, ex.Message);
                  transaction.Commit();
              });
        }


        private void HandleEvents(ExtensionSourceChannelState state, RecordEventCollection e, DBTransaction transaction) {
            // A null collection or a null event list returns without writing anything to the
            // transaction.
            if (e?.Events == null) {
                return;
            }
            foreach (var tb in e.Events) {
                // Add and Update both write through Update. Any other event type is
                // ignored.
                switch (tb.EventType) {
                    case RecordEventType.Add:
                    case RecordEventType.Update:
                        transaction.Update(tb.Data);
                        break;
                    case RecordEventType.Remove:
                        // Removal uses only the table name and record id from the event data, not
                        // the full record.
                        transaction.RemoveRecord(tb.Data.TableName, tb.Data.RecordId, true);
                        break;
                }
            }
        }

        private void HandleInventorySnapshot(ExtensionSourceChannelState state, ComputerSnapshot snapshot, DBTransaction transaction) {
            // Only bundles named exactly "GPUs" are written. For example, with bundles "GPUs" and
            // "Disks", only the GPUs records reach Update. A snapshot with no extension data
            // writes nothing.
            if (snapshot?.ExtentionData == null) {
                return;
            }
            foreach (var bundle in snapshot.ExtentionData) {
                if (bundle.Name != "GPUs") {
                    continue;
                }
                foreach (var value in bundle.Records) {
                    transaction.Update(value);
                }
            }
        }

        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction) {
            logger.Debug("NvidiaGpuSourceEventHandler - OnChannelDisconnected");
            // ToList evaluates the query in full before any removal is added to the transaction.
            var recordsToDelete = _recordsDB.GetInformationSourceRecords(channelInfo.Id).Where(c => c.EntityName == "GPUs").ToList();
            foreach (var record in recordsToDelete) {
                transaction.RemoveRecord(record.EntityName, record.ID, true);
            }
        }
    }

    public class NvidiaGpuSourceChannelState: ExtensionSourceChannelState
    {
        public NvidiaGpuSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine) {
        }


        /// <summary>
        /// The handler takes its records database and location dispatcher from the engine and is
        /// bound to this state's extension connection.
        /// </summary>
        protected override IExtensionSourceEventHandler CreateSourceHandler() {
            return new NvidiaGpuSourceEventHandler(InformationSourceEngine.RecordsDB, InformationSourceEngine, InformationSourceEngine.LocationDispatcher, ExtensionConnection);
        }
    }
}
