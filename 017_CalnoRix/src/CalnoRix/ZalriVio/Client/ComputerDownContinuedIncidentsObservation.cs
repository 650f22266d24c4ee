/*
 * Tracks one computer-down incident for a record. The constructor reads the incident's properties,
 * subscribes to the machine record's state-change event, and takes its stress duration from the
 * trigger's computer-down configuration. When the machine reports Ready, or an outbound agent
 * reconnect is passed in, the incident's end time is set to now. On start, a connection check can
 * dispose the incident before the base start runs. Disposal unsubscribes from the record and asks
 * the parent observer to clear the continued incidents for this record and incident id.
 */
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Incidents.ConnectionCheckProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class ComputerDownContinuedIncidentsObservation : ContinuedIncidentsObservation
    {
        private static readonly ILog log = LogManager.GetLogger("ComputerDownContinuedIncidentsObservation");
        private TriggersObserver m_pIncidentTriggerProviderParent;
        private paMachineRecord m__pMachineRecord;
        private TimeSpan m_LastUptimeRecorded;
        private string m_ErrorDescription;
        private eComputerDownFlags m_ComputerDownReason;
        private IConnectionCheckProvider m_ConnectionCheckProvider;

        public TimeSpan LastUptimeRecorded
        {
            get { return m_LastUptimeRecorded; }
            set { m_LastUptimeRecorded = value; }
        }

        public string ErrorDescription
        {
            get { return m_ErrorDescription; }
            set { m_ErrorDescription = value; }
        }

        public eComputerDownFlags ComputerDownReason
        {
            get { return m_ComputerDownReason; }
            private set { m_ComputerDownReason = value; }
        }

        public ComputerDownContinuedIncidentsObservation(
          TriggersObserver triggerProvider,
          paRecord oRecord,
          IConnectionCheckProvider connectionCheckProvider,
          IncidentTrigger trigger,
          Dictionary<string, object> properties,
          DelayedTaskExecuter oTaskExecuter,
          string globalId)
          : base(oRecord, trigger, oTaskExecuter, globalId)
        {
            m_pIncidentTriggerProviderParent = triggerProvider;
            m_ConnectionCheckProvider = connectionCheckProvider;
            // The incident type is set before SetProperties and the subscription, so it holds for
            // the whole constructor and for any event that fires afterwards.
            IncidentType = eIncidentType.ComputerDown;
            SetProperties(properties);
            SetupMachineStateChangedObserver(oRecord);
            // A non-zero TriggerMDT keeps the connection check provider. A zero value nulls it, so
            // OnIncidentStarted starts the incident without a check.
            StressDuration = trigger.ConfigElement.ComputerDownProperties.TriggerMDT;
            if (StressDuration != TimeSpan.Zero)
                return;
            m_ConnectionCheckProvider = null;
        }

        /// <summary>
        /// These keys match those read in SetProperties, so the dictionary can be passed back into
        /// a constructor to rebuild the same values.
        /// </summary>
        public override SynchronizedDictionary<string, object> GetAdditinalProperties()
        {
            return new SynchronizedDictionary<string, object>()
      {
        {
          "Action",
          ComputerDownReason
        },
        {
          "ErrorDescription",
          ErrorDescription
        },
        {
          "LastUptimeRecorded",
          LastUptimeRecorded
        }
      };
        }

        public override void OnIncidentDisposed()
        {
            // The record is null when the constructor received a record that is not a
            // paMachineRecord, because nothing was subscribed in that case.
            if (m__pMachineRecord != null)
                m__pMachineRecord.StateChanded -= new EventHandler(OnChangeRecordState);
            if (m_pIncidentTriggerProviderParent != null)
                m_pIncidentTriggerProviderParent.ClearContinuedIncidents(Record.ID, ID);
            base.OnIncidentDisposed();
        }

        public override void OnIncidentStarted()
        {
            if (m_ConnectionCheckProvider != null)
            {
                // If CheckConnection returns true, the incident is disposed and the base start
                // never runs.
                if (m_ConnectionCheckProvider.CheckConnection())
                    Dispose();
                else
                    base.OnIncidentStarted();
            }
            else
                base.OnIncidentStarted();
        }

        public override void LastEvaluateTask()
        {
            AlertsFactory.Current.EvaluateComputerDownIncidents(Record, this);
        }

        public override void InvalidateContinuedIncident(bool unmatchToFilter, TimeSpan mdt)
        {
            // The same flag acts per state. Take mdt of 5 minutes. With unmatchToFilter true, a
            // PendingCreation incident is disposed and an Alive one is set to end 5 minutes from
            // now. With the flag false, a PendingClose incident loses its close task and goes back
            // to Alive. A Closed incident is disposed whenever Valid is false, whatever the flag.
            switch (State)
            {
                case eIncidentsObservationState.PendingCreation:
                    if (!unmatchToFilter)
                        break;
                    Dispose();
                    break;
                case eIncidentsObservationState.Alive:
                    if (!unmatchToFilter)
                        break;
                    TimeIncidentEnded(DateTime.Now.Add(mdt));
                    break;
                case eIncidentsObservationState.PendingClose:
                    if (unmatchToFilter)
                        break;
                    RemoveCloseTask();
                    State = eIncidentsObservationState.Alive;
                    break;
                case eIncidentsObservationState.Closed:
                    if (Valid)
                        break;
                    Dispose();
                    break;
            }
        }

        private void OnChangeRecordState(object o, EventArgs e)
        {
            OnChangeRecordState(o as paMachineRecord);
        }

        private void OnChangeRecordState(paMachineRecord record)
        {
            // Only the Ready state ends the incident. Other states, and records that are not
            // machine records, are ignored.
            if (record == null || record.eState != eClientState.Ready)
                return;
            TimeIncidentEnded(DateTime.Now);
        }

        public void SetupMachineStateChangedObserver(paRecord oRecord)
        {
            // Records that are not machine records get no subscription, so only the constructor's
            // connection check and outbound reconnects can affect them.
            if (!(oRecord is paMachineRecord machineRecord))
                return;
            m__pMachineRecord = machineRecord;
            m__pMachineRecord.StateChanded += new EventHandler(OnChangeRecordState);
        }

        public void OnAgentOutBoundReconnecting(paRecord oRecord)
        {
            OnChangeRecordState(oRecord as paMachineRecord);
        }

        private void SetProperties(Dictionary<string, object> props)
        {
            if (props.TryGetValue("Action", out object obj1))
                ComputerDownReason = (eComputerDownFlags)Convert.ToInt32(obj1);
            if (props.TryGetValue("ErrorDescription", out object obj2))
                ErrorDescription = Convert.ToString(obj2);
            // Only a boxed TimeSpan is accepted here. A missing value or any other type resets
            // LastUptimeRecorded to zero.
            if (props.TryGetValue("LastUptimeRecorded", out object obj3) && obj3 is TimeSpan)
                LastUptimeRecorded = (TimeSpan)obj3;
            else
                LastUptimeRecorded = TimeSpan.FromSeconds(0.0);
        }
    }
}
