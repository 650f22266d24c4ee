/*
 * Supplies the incident handler's static tables of placeholder tokens and sets up its statistics.
 * It also holds a private helper that keeps a process record until its user account becomes known.
 * BuildMetaDataTypeValueMapper and BuildCountersTypeValueMapper each return a fresh dictionary
 * keyed by $(...) tokens, one for non-counter fields and one for column-related counter fields.
 * InitStats registers an "incidents" stat model, seeds its totals from the current incidents
 * collection, and only then publishes the state through the stats field. DelayedSessionIncident
 * subscribes to a record's update and disposal events, and it hands itself to
 * AlertsFactory.HandleDelayedSessionReexamine when either event calls for re-examination.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.CountersProvider;
using CalnoRix.ZalriVio.Client.Decisions;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Triggers;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.LogServer;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.DesktopFeatureConfiguration.DesktopFeatureAccess.Utility;
using CalnoRix.ZalriVio.Client.GroupPolicy;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Master incidents/triggers handler.
    /// </summary>
    public partial class AlertsFactory : TriggersAlerts
    {
        /// <summary>
        /// Per type, gets a string that describes the metadata field which contains the value belonging to non-counter metadata fields
        /// </summary>
        public static Dictionary<string, string> BuildMetaDataTypeValueMapper()
        {
            // A new dictionary is built on every call, so a caller that adds to or edits the
            // result does not change what other callers receive.
            var typeValueMapper = new Dictionary<string, string>();

            // Keys are grouped by the source they describe: trigger and object identity, client
            // session, event log, process, session changes, host hardware, timestamps and value
            // changes, script runs, services, and the OS, session, process and host property sets.
            // The dictionary uses the default case-sensitive string comparer, so a lookup must use
            // the exact lowercase $(name) spelling.
            typeValueMapper.AddMany(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("$(triggertype)", ""),
                new KeyValuePair<string, string>("$(triggername)", ""),
                new KeyValuePair<string, string>("$(orgname)", ""),
                new KeyValuePair<string, string>("$(cufoldername)", ""),
                new KeyValuePair<string, string>("$(object)", ""),
                new KeyValuePair<string, string>("$(compname)", ""),
                new KeyValuePair<string, string>("$(fqdn)", ""),
                new KeyValuePair<string, string>("$(objectname)", ""),
                new KeyValuePair<string, string>("$(reportedby)", ""),
                new KeyValuePair<string, string>("$(resourcetype)", ""),
                new KeyValuePair<string, string>("$(stresslevel)", ""),

                new KeyValuePair<string, string>("$(citrixreceiverversion)", ""),
                new KeyValuePair<string, string>("$(branchname)", ""),
                new KeyValuePair<string, string>("$(userlogonserver)", ""),

                new KeyValuePair<string, string>("$(eventmachinename)", ""),
                new KeyValuePair<string, string>("$(eventsource)", ""),
                new KeyValuePair<string, string>("$(eventtype)", ""),
                new KeyValuePair<string, string>("$(eventid)", ""),
                new KeyValuePair<string, string>("$(eventfullmsg)", ""),

                new KeyValuePair<string, string>("$(processname)", ""),
                new KeyValuePair<string, string>("$(processid)", ""),
                new KeyValuePair<string, string>("$(username)", ""),
                new KeyValuePair<string, string>("$(processcompname)", ""),
                new KeyValuePair<string, string>("$(exitcode)", ""),

                new KeyValuePair<string, string>("$(sessionname)", ""),
                new KeyValuePair<string, string>("$(sessionid)", ""),
                new KeyValuePair<string, string>("$(sessioncompname)", ""),
                new KeyValuePair<string, string>("$(clientname)", ""),
                new KeyValuePair<string, string>("$(clientip)", ""),
                new KeyValuePair<string, string>("$(initialprogram)", ""),
                new KeyValuePair<string, string>("$(sessionstarttime)", ""),
                new KeyValuePair<string, string>("$(sessionstartutctime)", ""),
                new KeyValuePair<string, string>("$(sessionstatebeforechange)", ""),
                new KeyValuePair<string, string>("$(sessionstateafterchange)", ""),
                new KeyValuePair<string, string>("$(disconnectreason)", ""),

                new KeyValuePair<string, string>("$(applicationtype)", ""),

                new KeyValuePair<string, string>("$(localdatastore)", ""),

                new KeyValuePair<string, string>("$(servervendor)", ""),
                new KeyValuePair<string, string>("$(servermodel)", ""),
                new KeyValuePair<string, string>("$(cpumodel)", ""),
                new KeyValuePair<string, string>("$(hypervisorversion)", ""),
                new KeyValuePair<string, string>("$(numberofnics)", ""),
                new KeyValuePair<string, string>("$(hyperthreading)", ""),
                new KeyValuePair<string, string>("$(maintenancemode)", ""),

                new KeyValuePair<string, string>("$(incidenttimestamp)", ""),
                new KeyValuePair<string, string>("$(timestamp)", ""),
                new KeyValuePair<string, string>("$(timezone)", ""),
                new KeyValuePair<string, string>("$(valuebefore)", ""),
                new KeyValuePair<string, string>("$(valueafter)", ""),
                new KeyValuePair<string, string>("$(utctimestamp)", ""),

                new KeyValuePair<string, string>("$(scriptstarttimestamp)", ""),
                new KeyValuePair<string, string>("$(scriptstartutctimestamp)", ""),
                new KeyValuePair<string, string>("$(scriptendtimestamp)", ""),
                new KeyValuePair<string, string>("$(scriptendutctimestamp)", ""),
                new KeyValuePair<string, string>("$(scriptname)", ""),
                new KeyValuePair<string, string>("$(lastmodifier)", ""),
                new KeyValuePair<string, string>("$(executioncontext)", ""),
                new KeyValuePair<string, string>("$(executingcomputerrole)", ""),
                new KeyValuePair<string, string>("$(fullmessage)", ""),
                new KeyValuePair<string, string>("$(scriptstatus)", ""),
                new KeyValuePair<string, string>("$(exitcodeorstatus)", ""),
                new KeyValuePair<string, string>("$(triggerschedule)", ""),

                new KeyValuePair<string, string>("$(servicename)", ""),
                new KeyValuePair<string, string>("$(servicestatus)", ""),
                new KeyValuePair<string, string>("$(servicecompname)", ""),

                new KeyValuePair<string, string>("$(aaerrormsg)", ""),

                new KeyValuePair<string, string>("$(osservicepack)", ""),
                new KeyValuePair<string, string>("$(oscpucount)", ""),
                new KeyValuePair<string, string>("$(ostotalmemoryinstalled)", ""),
                new KeyValuePair<string, string>("$(osuptime)", ""),
                new KeyValuePair<string, string>("$(ossessioncountgroup)", ""),
                new KeyValuePair<string, string>("$(oshostname)", ""),

                new KeyValuePair<string, string>("$(sessionaccountname)", ""),
                new KeyValuePair<string, string>("$(sessionclientname)", ""),
                new KeyValuePair<string, string>("$(sessionsessionstate)", ""),
                new KeyValuePair<string, string>("$(sessioninitialprogram)", ""),
                new KeyValuePair<string, string>("$(sessioninitialprogrampid)", ""),
                new KeyValuePair<string, string>("$(sessionbranchname)", ""),
                new KeyValuePair<string, string>("$(sessionlogonserver)", ""),
                new KeyValuePair<string, string>("$(sessionclientip)", ""),

                new KeyValuePair<string, string>("$(processimagename)", ""),
                new KeyValuePair<string, string>("$(processexeversion)", ""),
                new KeyValuePair<string, string>("$(processproductname)", ""),
                new KeyValuePair<string, string>("$(processproductversion)", ""),
                new KeyValuePair<string, string>("$(processmanufacturer)", ""),
                new KeyValuePair<string, string>("$(processusername)", ""),
                new KeyValuePair<string, string>("$(processcommandline)", ""),

                new KeyValuePair<string, string>("$(hostinstalledmemory)", ""),
                new KeyValuePair<string, string>("$(hostservervendor)", ""),
                new KeyValuePair<string, string>("$(hostservermodel)", ""),
                new KeyValuePair<string, string>("$(hostcpumodel)", ""),
                new KeyValuePair<string, string>("$(hosthyperthreading)", ""),
                new KeyValuePair<string, string>("$(hosthypervisorversion)", ""),
                new KeyValuePair<string, string>("$(hostnumberofnics)", ""),
                new KeyValuePair<string, string>("$(hostmaintenancemode)", ""),
            });

            return typeValueMapper;
        }

        /// <summary>
        /// Per type, a string that describes the metadata field which contains the value belonging to counter metadata fields (Other from the ones in #BuildMetaDataTypeValueMapper).
        /// </summary>
        public static Dictionary<string, string> BuildCountersTypeValueMapper()
        {
            // This table is kept separate from the non-counter one. All seven keys start with
            // $(column and cover a counter column's severity, local and UTC timestamps, threshold
            // crossing and before/after values.
            var typeValueMapper = new Dictionary<string, string>();

            typeValueMapper.AddMany(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("$(column)", ""),
                new KeyValuePair<string, string>("$(columnseveritylevel)", ""),
                new KeyValuePair<string, string>("$(columntimestamp)", ""),
                new KeyValuePair<string, string>("$(columnutctimestamp)", ""),
                new KeyValuePair<string, string>("$(columncrossedthreshold)", ""),
                new KeyValuePair<string, string>("$(columnvaluebefore)", ""),
                new KeyValuePair<string, string>("$(columnvalueafter)", ""),
            });

            return typeValueMapper;
        }

        /// <summary>
        /// Registers the incidents statistics and seeds the incident totals from the incidents
        /// collection as it stands at the moment of the call. Later changes to the collection are
        /// not reflected here.
        /// </summary>
        public void InitStats()
        {
            // Any failure, from building the model to counting, is caught and logged rather than
            // thrown. In that case this.stats is not assigned by this call.
            try
            {
                var modelBuilder = new ModelBuilder<IncidentTriggersStats>();
                // Each key name is bound to a selector on IncidentTriggersStats. The two rate
                // entries call SampleRate() on their rate objects whenever the selector is
                // evaluated, rather than holding a stored number.
                modelBuilder.Module("incidents")
                    .AppendKeyValue("totalIncidentsCount", m => m.TotalIncidents)
                    .AppendKeyValue("scheduledTriggerIncidentsCount", m => m.TotalScheduledIncidents)
                    .AppendKeyValue("executedActionsCount", m => m.ExecutedActionsCount)
                    .AppendKeyValue("droppedExecutingActionsCount", m => m.DroppedExecutingActionsCount)
                    .AppendKeyValue("droppedOperationsActionsCount", m => m.DroppedOperationsActionsCount)
                    .AppendKeyValue("executedActionsFailedCount", m => m.ExecutedActionsFailedCount)
                    .AppendKeyValue("actionsQueueSize", m => m.ActionsQueueSize)
                    .AppendKeyValue("actionsQueueRate", m => m.QueueRate.SampleRate())
                    .AppendKeyValue("actionsExecutionRate", m => m.ExecutionRate.SampleRate())
                    .AppendKeyValue("monitorTimeoutCount", m => m.MonitorTimeoutCount);

                var definition = modelBuilder.BuildStatModel();
                // The model is registered before its State totals are filled in. If counting then
                // throws, the stat stays registered while this.stats keeps its previous value.
                _statsController.AddStat(definition);

                // The total counts every incident type, and the scheduled subset is counted
                // separately below. Example: 10 incidents of which 3 are eIncidentType.Scheduled
                // give TotalIncidents 10 and TotalScheduledIncidents 3.
                definition.State.TotalIncidents = incidents.Count;

                var scheduledTriggerIncidentsCounter = 0;
                foreach (var incidentByGUIDValue in incidents.Values)
                    if (incidentByGUIDValue.IncidentType == eIncidentType.Scheduled)
                        scheduledTriggerIncidentsCounter++;

                definition.State.TotalScheduledIncidents = scheduledTriggerIncidentsCounter;
                // This is assigned last, so the field only ever refers to a state object whose
                // totals were seeded.
                this.stats = definition.State;
            }
            catch (Exception e)
            {
                log.Error($"There was an exception in the incidents' init stats process, error = {e}");
            }
        }

        #region filter methods

        /// <summary>
        /// Holds a paRecord whose user account was not yet known and asks AlertsFactory to
        /// re-examine it when the account appears or the record is disposed. Both paths call
        /// RaiseAlert, so re-examination can run more than once unless Unsubscribe is called after
        /// the first.
        /// </summary>
        [IncidentsManager]
        private class DelayedSessionIncident
        {
            /// <summary>
            /// Set only in the constructor. The handlers attached to it keep this object reachable
            /// for as long as the record itself is.
            /// </summary>
            public paRecord Record;

            public DelayedSessionIncident(paRecord p_record)
            {
                Record = p_record;
                // Subscribing here means the record holds a reference to this instance until
                // Unsubscribe detaches both handlers.
                Record.PropertiesUpdated += OnPropertiesUpdated;
                Record.Disposing += OnRecordDisposing;
            }

            /// <summary>
            /// Disposal also triggers re-examination, so the record is still handed back even if
            /// its account never gets filled in.
            /// </summary>
            private void OnRecordDisposing(object sender, EventArgs e)
            {
                RaiseAlert();
            }
            private void OnPropertiesUpdated(object sender, RecordPropertyUpdateEventArgs e)
            {
                // Only updates that touched sUserAccount are considered, and only when the new
                // value is non-empty. An update that clears the account, or leaves it empty, does
                // nothing.
                if (e.UpdateResult.HasPropertyUpdate("sUserAccount"))
                {
                    if (HasUserAccount())
                    {
                        RaiseAlert();
                    }
                }
            }
            public void RaiseAlert()
            {
                // The static handler receives the wrapper itself, not just the record, giving it
                // access to Record and to Unsubscribe.
                AlertsFactory.HandleDelayedSessionReexamine(this);
            }

            /// <summary>
            /// Detaches both handlers added in the constructor. After this, the record no longer
            /// calls back into this instance.
            /// </summary>
            public void Unsubscribe()
            {
                Record.PropertiesUpdated -= OnPropertiesUpdated;
                Record.Disposing -= OnRecordDisposing;
            }
            public bool HasUserAccount()
            {
                // Reads the current property value as text. A null or empty string counts as no
                // account.
                return (!string.IsNullOrEmpty(Record.GetPropertyData("sUserAccount").ToString()));
            }

            /// <summary>
            /// Decides whether a record needs this delayed handling. It returns true only for a
            /// live Process or DiscProcess record whose sUserAccount text is empty. Other entity
            /// types and disposed records return false, and a disposed record's property is never
            /// read.
            /// </summary>
            public static bool IsUserAccountMissing(paRecord record)
            {
                if (record.EntityType != eEntityType.Process && record.EntityType != eEntityType.DiscProcess)
                {
                    return false;
                }
                if (!record.IsDisposed)
                {
                    string username = record.GetPropertyData("sUserAccount").ToString();
                    return (string.IsNullOrEmpty(username));
                }
                return false;
            }
        }

        #endregion
    }
}
