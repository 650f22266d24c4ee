/*
 * Tracks one computer-down incident for a record. The constructor reads the down reason, error
 * text and last uptime from a properties dictionary. It subscribes to the machine's state event
 * when the record is a machine and takes its MDT from the trigger's computer-down settings. When
 * the incident starts, an optional connection check can discard it at once. A move to the Ready
 * state, reported either by the event or by OnAgentOutBoundReconnecting, ends the incident
 * immediately. InvalidateContinuedIncident moves the incident between states as its filter match
 * changes. Disposal unsubscribes from the machine and removes the incident from the triggers
 * observer.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Incidents.ConnectionCheckProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;
using log4net;

namespace CalnoRix.ZalriVio.Client
{
    public class ComputerDownContinuedIncidentsObservation : ContinuedIncidentsObservation
    {
        #region Static properties

        private static readonly ILog log = LogManager.GetLogger("ComputerDownContinuedIncidentsObservation");

        #endregion

        #region Fields

        private TriggersObserver _triggerProvider;
        private IConnectionCheckProvider _connectionCheckProvider;
        private paMachineRecord _machine;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// parseProperties reads the properties dictionary without a null check, so properties must
        /// not be null.
        /// </summary>
        public ComputerDownContinuedIncidentsObservation(TriggersObserver triggerProvider, paRecord oRecord, IConnectionCheckProvider connectionCheckProvider, IncidentTrigger trigger, Dictionary<string, object> properties, DelayedTaskExecuter oTaskExecuter, string globalId) : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            _triggerProvider = triggerProvider;
            _connectionCheckProvider = connectionCheckProvider;
            IncidentType = eIncidentType.eComputerDown;
            parseProperties(properties);
            // The state event is subscribed only when oRecord is a paMachineRecord; for any other
            // record type _machine stays null.
            SetupMachineStateChangedObserver(oRecord);
            MDT = trigger.ConfigElement.ComputerDownProperties.TriggerMDT;
            // With a zero MDT the connection provider is dropped, so OnIncidentStarted skips the
            // reachability check and starts the incident directly.
            if (MDT == TimeSpan.Zero)
            {
                _connectionCheckProvider = null;
            }
        }

        #endregion Ctor
        #region Public properties

        public TimeSpan LastUptimeRecorded { get; set; }
        public string ErrorDescription { get; set; }

        #endregion Public properties

        /// <summary>
        /// These keys match the keys parseProperties reads, so the values stored here can be passed
        /// back through the constructor unchanged.
        /// </summary>
        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            SynchronizedDictionary<string, object> dic = new SynchronizedDictionary<string, object>();
            dic["Action"] = ComputerDownReason;
            dic["ErrorDescription"] = ErrorDescription;
            dic["LastUptimeRecorded"] = LastUptimeRecorded;
            return dic;
        }

        public override void OnIncidentDisposed()
        {
            if (_machine != null)
            {
                // Unsubscribing keeps a machine record that lives on from calling
                // CloseIncidentDueToReady on an incident that has already been disposed.
                _machine.StateChanded -= _machine_StateChanded;
            }

            //If we're exiting we don't have triggers provider so it's OK
            if (_triggerProvider != null)
            {
                _triggerProvider.ClearContinuedIncidents(Record.ID, ID);
            }
            base.OnIncidentDisposed();
        }

        public override void OnIncidentStarted()
        {
            if (_connectionCheckProvider != null)
            {
                // When the connection check succeeds, the incident is disposed and
                // base.OnIncidentStarted is never called, so the incident never starts.
                if (_connectionCheckProvider.CheckConnection())
                {
                    this.Dispose();
                    return;
                }
                base.OnIncidentStarted();
            }
            else base.OnIncidentStarted();
        }

        public override void LastEvaluateTask()
        {
            // The final evaluation hands both the record and this observation to the current
            // AlertsFactory.
            AlertsFactory.Current.EvaluateComputerDownAlert(Record, this);
        }

        /// <summary>
        /// The action depends on the state. PendingCreation with no filter match disposes the
        /// incident. Alive with no match times the end at now plus mdt; for example, an mdt of 5
        /// minutes gives an end 5 minutes from now. PendingClose with a renewed match cancels the
        /// close. Closed and no longer Valid disposes it.
        /// </summary>
        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            switch (State)
            {
                case eIncidentsObservationState.PendingCreation:
                    {
                        if (unmatchToFilter)
                        {
                            Dispose();
                        }
                    }
                    break;
                case eIncidentsObservationState.Alive:
                    {
                        if (unmatchToFilter)
                        {
                            TimeIncidentEnded(DateTime.Now.Add(mdt));
                        }
                    }
                    break;
                case eIncidentsObservationState.PendingClose:
                    {
                        if (!unmatchToFilter)
                        {
                            // The pending close task is removed before the state returns to Alive,
                            // so the incident does not later close while it is marked as alive.
                            RemoveCloseTask();
                            State = eIncidentsObservationState.Alive;
                        }
                    }
                    break;
                case eIncidentsObservationState.Closed:
                    {
                        if (!Valid)
                        {
                            Dispose();
                        }
                    }
                    break;
            }
        }

        private void _machine_StateChanded(object sender, EventArgs e)
        {
            var machine = sender as paMachineRecord;
            CloseIncidentDueToReady(machine);
        }


        private void CloseIncidentDueToReady(paMachineRecord machine)
        {
            // Only the Ready state ends the incident. Other state changes, and a sender or record
            // that is not a paMachineRecord, are ignored.
            if (machine != null && machine.eState==eClientState.Ready)
            {
                this.TimeIncidentEnded(DateTime.Now);
            }
        }

        public void SetupMachineStateChangedObserver(paRecord oRecord)
        {
            if (oRecord is paMachineRecord machine)
            {
                _machine = machine;
                _machine.StateChanded += _machine_StateChanded;
            }
        }

        public void OnAgentOutBoundReconnecting(paRecord oRecord)
        {
            var machine = oRecord as paMachineRecord;
            CloseIncidentDueToReady(machine);
        }

        #region Private methods

        private void parseProperties(Dictionary<string, object> properties)
        {
            // Convert.ToInt32 accepts any convertible numeric or string value, so a boxed long 4
            // becomes the flags value 4. Values it cannot convert throw.
            if (properties.TryGetValue("Action", out var action))
            {
                ComputerDownReason = (eComputerDownFlags)Convert.ToInt32(action);
            }
            if (properties.TryGetValue("ErrorDescription", out var errDesc))
            {
                ErrorDescription = Convert.ToString(errDesc);
            }
            // Only a value that is already a TimeSpan is accepted. A missing key or a value of any
            // other type leaves LastUptimeRecorded at zero.
            if (properties.TryGetValue("LastUptimeRecorded", out var lastUptimeRecorded) && lastUptimeRecorded is TimeSpan span)
            {
                LastUptimeRecorded = span;
            }
            else
            {
                LastUptimeRecorded = TimeSpan.FromSeconds(0);
            }
        }

        #endregion Private methods
    }
}
