using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Client
{
    public abstract class ContinuedIncidentsObservation
    {
        #region Static members
        private static readonly ILog _Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Incidents.ContinuedIncidentsObservation");
        #endregion
        
        private readonly DateTime _CreationTimeUtc;
        protected DateTime creationTime;
        
        public DateTime CreationTimeUtc
        {
            get { return _CreationTimeUtc; }
        }

        public DateTime CreationTime
        {
            get { return creationTime; }
        }

        private IncidentTrigger _Trigger;
        public IncidentTrigger Trigger
        {
            get { return _Trigger; }
            protected set { _Trigger = value; }
        }

        private eIncidentsObservationState _State;
        public eIncidentsObservationState State
        {
            get { return _State; }
            protected set { _State = value; }
        }

        private ContinuedIncidentsObservationKeyDescriptor _ClientIncidentID;
        public ContinuedIncidentsObservationKeyDescriptor ClientIncidentID
        {
            get { return _ClientIncidentID; }
            private set { _ClientIncidentID = value; }
        }

        public string ID
        {
            get
            {
                // An observation without a key has an empty ID, which shows up as empty brackets
                // in the log lines.
                return ClientIncidentID != null ? ClientIncidentID.Key : string.Empty;
            }
        }

        private paRecord _Record;
        public paRecord Record
        {
            get { return _Record; }
            protected set { _Record = value; }
        }

        protected DelayedTaskExecuter taskExecuter;
        private eIncidentType _IncidentType;
        public eIncidentType IncidentType
        {
            get { return _IncidentType; }
            protected set { _IncidentType = value; }
        }

        private TimeSpan _StressDuration;
        public TimeSpan StressDuration
        {
            get
            { return _StressDuration; }
            protected set
            { _StressDuration = value; }
        }

        protected ContinuedIncidentsObservation(paRecord oRecord,IncidentTrigger trigger, DelayedTaskExecuter oTaskExecuter,string globalRecordId)
        {
            // UTC and local creation times are both kept; all scheduling and Valid use the local
            // time.
            _CreationTimeUtc = DateTime.UtcNow;
            creationTime = DateTime.Now;
            Trigger = trigger;
            Record = oRecord;
            taskExecuter = oTaskExecuter;
            // Trigger must not be null here, as its settings are read without a check.
            MinTimeBetweenIncidents = trigger.ConfigElement.MinTimeBetweenIncidents;
            ClientIncidentID = new ContinuedIncidentsObservationKeyDescriptor(Trigger.TriggerID, globalRecordId, Trigger.TriggerType);
            resendActions = new CalnoRix.Collections.SynchronizedList<ResendActionInfo>();
            _Log.Debug(string.Format("[{0}] ContinuedIncidentsObservation.ctor. triggerId = {1} created at {2}", ID ,trigger.TriggerID, creationTime));
        }

        protected CalnoRix.Collections.SynchronizedList<ResendActionInfo> resendActions;
        public class ResendActionInfo
        {
            #region Static members
            private static readonly ILog _Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Incidents.ContinuedIncidentsObservation.ResendActionInfo");

            #endregion
            private DelayedTaskExecuter _TaskExecuter;
            private TriggerAction _ResendAction;
            public TriggerAction ResendAction
            {
                get { return _ResendAction; }
                set { _ResendAction = value; }
            }

            int _Resend;
            public int Resend
            {
                get { return _Resend; }
                private set { _Resend = value; }
            }

            int _MaxRepettions;
            public int MaxRepettions
            {
                get { return _MaxRepettions; }
                set { _MaxRepettions = value; }
            }

            public TimeSpan Interval
            {
                get 
                {
                    // Without a resend behavior the interval falls back to 30 seconds.
                    if (ResendAction.ResendBehavior == null)
                        return TimeSpan.FromSeconds(30);
                    return ResendAction.ResendBehavior.Interval;
                }
            }

            private Action<ResendActionInfo> _Function;
            public Action<ResendActionInfo> Function
            {
                get { return _Function; }
                private set { _Function = value; }
            }

            public int Repittions
            {
                get { return MaxRepettions - Resend; }
            }
            

            public ResendActionInfo(TriggerAction resendAction, Action<ResendActionInfo> func, DelayedTaskExecuter taskExecuter)
            {
                ResendAction = resendAction;
                if (resendAction.ResendBehavior != null)
                {
                    // MaxRepettions and Resend begin equal, so Repittions, their difference,
                    // begins at zero and grows by one with each send.
                    MaxRepettions = Resend = resendAction.ResendBehavior.MaxRepettions;
                }
                else
                {
                    // With no resend behavior the action is sent only once.
                    MaxRepettions = Resend = 1;
                }

                Function = func;
                _TaskExecuter = taskExecuter;
            }

            /// <summary>
            /// Counts down before calling the callback, so the callback sees how many sends are
            /// left after this one; it schedules itself again only while sends remain.
            /// </summary>
            public void NextSend()
            {
                Resend--;
                Function(this);
                _Log.Info(string.Format("ResendActionInfo.NextSend Action callback {0} invoked. Resend={1} Interval={2}", Function.GetType(), Resend, Interval));
                if (Resend > 0)
                {
                    _TaskExecuter.Add(new DelayedTask(DateTime.Now.Add(Interval), new Action(NextSend)));
                }
            }

            public void TimeNextSend()
            {
                // The first send is set one minute from now, not after Interval.
                _TaskExecuter.Add(new DelayedTask(DateTime.Now.Add(TimeSpan.FromMinutes(1)), new Action(NextSend)));
            }
        }

        private void TimeResendActions()
        {
            _Log.Debug(string.Format("[{0}] function=TimeResendActions. Adding resend actions to taskExecuter. Count = {1}.", ID,resendActions.Count));
            foreach (ResendActionInfo action in resendActions)
            {
                _Log.Debug(String.Format("[{0}] ContinuedIncidentsObservation.TimeResendActions. Adding NextSend to taskExecuter for action {1}.",ID,action.ResendAction));
                // This sends the first repetition immediately rather than only queueing it; later
                // sends are scheduled by NextSend.
                action.NextSend();
            }
        }

        private TimeSpan _MinTimeBetweenIncidents;
        public TimeSpan MinTimeBetweenIncidents
        {
            get{return _MinTimeBetweenIncidents;}
            set{_MinTimeBetweenIncidents = value;}
        }

        public void SetState(eIncidentsObservationState state)
        {
            State = state;
        }

        public bool Valid
        {
            get
            {
                // True while less than MinTimeBetweenIncidents has passed since creation in local
                // time, e.g. a 10 minute minimum and 4 minutes elapsed gives true; at or past 10
                // minutes it is false.
                return MinTimeBetweenIncidents.CompareTo(DateTime.Now.Subtract(creationTime)) > 0;
            }
        }

        #region Events
        /// <summary>
        /// Triggered when the incident is created
        /// </summary>
        public event EventHandler<ContinuedIncidentsObservationEventArgs> IncidentStarted;
        protected void FireIncidentStarted(ContinuedIncidentsObservationEventArgs e)
        {
            if (IncidentStarted != null) IncidentStarted(this, e);
        }

        /// <summary>
        /// Triggered when the incident closed by Server.
        /// </summary>
        public event EventHandler<ContinuedIncidentsObservationEventArgs> IncidentEnded;
        protected void FireIncidentEnded(ContinuedIncidentsObservationEventArgs e)
        {
            if (IncidentEnded != null) IncidentEnded(this, e);
        }

        /// <summary>
        /// Triggered when the incident explicity closed by Client.
        /// </summary>
        public event EventHandler<ContinuedIncidentsObservationEventArgs> IncidentEndedExplicitly;
        public void FireIncidentEndedExplicitly(ContinuedIncidentsObservationEventArgs e)
        {
            if (IncidentEndedExplicitly != null) IncidentEndedExplicitly(this, e);
        }

        /// <summary>
        /// Triggered when the incident message expires
        /// </summary>
        public event EventHandler<ContinuedIncidentsObservationEventArgs> IncidentDisposed;
        protected void FireIncidentDisposed(ContinuedIncidentsObservationEventArgs e)
        {
            if (IncidentDisposed != null) IncidentDisposed(this, e);
        }

        /// <summary>
        /// Triggered when the context of the incident changes.
        /// </summary>
        public event EventHandler<ContinuedIncidentsObservationEventArgs> IncidentIsAlive;
        protected void FireIncidentIsAlive(ContinuedIncidentsObservationEventArgs e)
        {
            if (IncidentIsAlive != null) IncidentIsAlive(this, e);
        }

        #endregion Events
        
        public virtual CalnoRix.Collections.SynchronizedDictionary<string,object> GetAdditinalProperties()
        {
            return new CalnoRix.Collections.SynchronizedDictionary<string, object>();
        }

        #region Event Invocations

        /// <summary>
        /// The Time* wrappers run on the executer; they log and swallow exceptions so a failing
        /// handler cannot break the scheduler.
        /// </summary>
        private void TimeIncidentDisposed()
        {
            try
            {
                OnIncidentDisposed();
            }
            catch(Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("Unexpected error occurred during incident dispose.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }
        }

        private void TimeIncidentStarted()
        {
            try
            {
                OnIncidentStarted();
            }
            catch (Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("Unexpected error occurred during incident started.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }
        }

        private void TimeIncidentEnded()
        {
            try
            {
                _Log.Debug("[" + ID + "] ContinuedIncidentsObservation.OnIncidentEndedInternal.  OnIncidentEnded invoked.");
                OnIncidentEnded();
            }
            catch (Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("Unexpected error occurred during incident ended.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }
        }
        
        public virtual void OnIncidentDisposed()
        {
            FireIncidentDisposed(new ContinuedIncidentsObservationEventArgs(Record,IncidentType));
        }

        public virtual void OnIncidentStarted()
        {
            // lets consider this type of incident as starting
            State = eIncidentsObservationState.Alive;
            ContinuedIncidentsObservation._Log.Info(String.Format("[{0}][{1}] OnIncidentStarted. State= {2} createdTime = {3}", ID, Trigger.TriggerID, State,Trigger.CreationTime));
            FireIncidentStarted(new ContinuedIncidentsObservationEventArgs(Record,IncidentType));
        }

        public virtual void OnIncidentEnded()
        {
            _Log.Debug(String.Format("[{0}] ContinuedIncidentsObservation.OnIncidentEnded IncidentType = {1} State = {2}", ID, IncidentType, eIncidentsObservationState.Closed));
            State = eIncidentsObservationState.Closed;
            FireIncidentEnded(new ContinuedIncidentsObservationEventArgs(Record, IncidentType, true));
        }

        public void NotifyOnResendAction(ResendActionInfo resendActionInfo)
        {
            // A null info is ignored, so no IsAlive event is raised without an action and count.
            if (resendActionInfo == null)
                return;
            TimeNotifyIncidentIsAlive(resendActionInfo);
        }
        
        private void TimeNotifyIncidentIsAlive(ResendActionInfo resendActionInfo)
        {
            try
            {
                NotifyIncidentIsAlive(resendActionInfo);
            }
            catch (Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("Unexpected error occurred during incident notify.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true));
            }
        }

        public virtual void NotifyIncidentIsAlive(ResendActionInfo resendActionInfo)
        {
            FireIncidentIsAlive(new ContinuedIncidentsObservationEventArgs(Record,IncidentType,resendActionInfo.ResendAction,resendActionInfo.Resend));
        }
        
        private void RunLastEvaluateTask()
        {
            try
            {
                LastEvaluateTask();
            }
            catch (Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("[{1}]Unexpected error occurred during incident last evaluate.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true),ID);
            }
        }

        public void TimeLastEvaluateTask()
        {
            // With a zero minimum there is nothing to wait for, so the last evaluation runs at
            // once on the caller's thread rather than through the executer.
            if (MinTimeBetweenIncidents.TotalSeconds == 0)
            {
                RunLastEvaluateTask();
                return;
            }
            // The due time is counted from creation, not from now, so a call made after the
            // minimum has already passed gives a due time that is already reached.
            taskExecuter.Add(new DelayedTask(creationTime.Add(MinTimeBetweenIncidents), new Action(RunLastEvaluateTask)));
        }

        public virtual void LastEvaluateTask()
        {
        }

        private void TimeObservationDispose()
        {
            try
            {
                Dispose();
            }
            catch (Exception e)
            {
                ContinuedIncidentsObservation._Log.ErrorFormat("[{1}]Unexpected error occurred during incident dispose function.\r\n{0}", CalnoRix.General.sxEventLog.GetExceptionDescription(e, true), ID);
            }
        }
        
        /// <summary>
        /// call this method to time the dispose this observation after waiting the  minTimeBetweenIncidents
        /// this method depends on timeouts and gets called by paActionScheduler that already makes the call asynchronously, no need to wrap in another thread
        /// </summary>
        public void TimeDispose()
        {
            _Log.Debug(string.Format("[{0}] ContinuedIncidentsObservation.TimeDispose invoked MinTimeBetweenIncidents.Min= {1}",ID,MinTimeBetweenIncidents.TotalMinutes));
            // Disposal is due at creation plus MinTimeBetweenIncidents, the same point at which
            // Valid turns false.
            taskExecuter.Add(new DelayedTask(creationTime.Add(MinTimeBetweenIncidents), new Action(TimeObservationDispose)));
        }

        /// <summary>
        /// Call this method to dispose the observation
        /// This method depends on timeouts
        /// This method gets called by a paActionSceduler thats alrady call them asycnrhonously,
        /// no need to warp in another thread
        /// </summary>
        public void Dispose()
        {
            _Log.Info(String.Format("[{0}][{1}]ContinuedIncidentsObservation. Dispose State= {2}",ID,Trigger.TriggerID, State));
            // its important to remove delegate first,before we change the state, this deletegate may be in progress
            // if it is in progress its state will change to Alive and will not close the incident properly.
            taskExecuter.Remove(new Action(TimeIncidentStarted));
            
            // if we never closed the incident, close it now, and send an ingeident ended event only
            if (State != eIncidentsObservationState.Closed)
            {
                // An incident that was never closed still sends IncidentEnded, with the last
                // argument false to mark an implicit end rather than one closed by its own timer.
                OnIncidentEndedImplicit();
            }
            // Disposed is set before ClearTasks and the disposed event, so listeners see the final
            // state.
            State = eIncidentsObservationState.Disposed;
            ClearTasks();
            OnIncidentDisposed();
        }

        private void OnIncidentEndedImplicit()
        {
            _Log.Debug(String.Format("[{0}] ContinuedIncidentsObservation.OnIncidentEndedImplicit IncidentType = {1} (State = {2})", ID,IncidentType, eIncidentsObservationState.Closed));
            State = eIncidentsObservationState.Closed;
            // there are cases where we receive close command and time close command 
            _Log.Info(String.Format("[{0}][{1}] OnIncidentEndedImplicit. State= {2}, createTime= {3}.", ID, Trigger.TriggerID, State, Trigger.CreationTime));
            FireIncidentEnded(new ContinuedIncidentsObservationEventArgs(Record, IncidentType,false));
        }

        public void ClearTasks()
        {
            // Removal is by delegate, so each call builds a new delegate over the same target and
            // method; this relies on the executer matching such delegates as equal, not as the
            // same reference.
            taskExecuter.Remove(new Action(TimeIncidentStarted));
            taskExecuter.Remove(new Action(TimeIncidentEnded));
            taskExecuter.Remove(new Action(TimeObservationDispose));

            // Each pending resend is a NextSend delegate bound to its own ResendActionInfo, so
            // each must be removed one by one before the list is emptied.
            foreach (ResendActionInfo resendInfo in resendActions)
                taskExecuter.Remove(new Action(resendInfo.NextSend));
             _Log.Info(String.Format("[{0}] ContinuedIncidentsObservation.ClearTasks. taskExecuter.Count= {1}.", ID, taskExecuter.Count));
            // The list is cleared only after the loop, because the loop needs every entry to find
            // its queued NextSend.
            resendActions.Clear();
        }

        /// <summary>
        /// remove the TimeIncidentEnd tasks
        /// </summary>
        public void RemoveCloseTask()
        {
            taskExecuter.Remove(new Action(TimeIncidentEnded));
        }
        /// <summary>
        /// Call this method to set the incident to start at a time span interval
        /// this method depends on timeouts and gets called by paActionScheduler that already makes the call asynchronously, no need to wrap in another thread
        /// </summary>
        /// <param name="time"></param>
        public void TimeIncidentCreated(TimeSpan time)
        {
            State = eIncidentsObservationState.PendingCreation;
            _Log.Info(String.Format("[{0}][{1}] TimeIncidentCreated.  State= {2} createdTime = {3} MDT= {4}",ID, Trigger.TriggerID, State, Trigger.CreationTime,time));
            // The start delay is counted from now, and State becomes PendingCreation at once so
            // that InvalidateContinuedIncident can cancel the start.
            taskExecuter.Add(new DelayedTask(DateTime.Now.Add(time), new Action(TimeIncidentStarted)));
        }

        /// <summary>
        /// Call this method to set the incident to end at a time span interval
        /// this method depends on timeouts and gets called by paActionScheduler that already makes the call asynchronously, no need to wrap in another thread
        /// </summary>
        /// <param name="dateTime"></param>
        public void TimeIncidentEnded(DateTime dateTime)
        {
            _Log.Debug(String.Format("[{0}] TimeIncidentEnded. Adding OnIncidentEndedInternal to tasks. State = {1}", ID,eIncidentsObservationState.PendingClose));
            // State is set before the task is queued, so a later update can cancel the close
            // through RemoveCloseTask.
            State = eIncidentsObservationState.PendingClose;
            taskExecuter.Add(new DelayedTask(dateTime, new Action(TimeIncidentEnded)));
        }

        /// <summary>
        /// check if a paRecord is connected. Support IRepository (server), IMachine (machine), and IHypervisor classes
        /// </summary>
        /// <param name="record">recorde to check connection</param>
        /// <returns></returns>
        public bool IsRecordConnected(paRecord record)
        {
            // A repository record reports its own connection; other records are checked through
            // their connection record, then their machine or hypervisor.
            paRepositoryRecord rr = record as paRepositoryRecord;
            if (rr != null)
            {
                return rr.IsConnected;
            }
            

            //if the record is not a the repository iretself, get the identity record and check if 
            //that is the identity of the machine that the incident occured on.
            paRecord ri = record.GetConnectionRecord();
            if (ri != null)
            {
                rr = ri as paRepositoryRecord;
                if (rr != null)
                {
                    return rr.IsConnected;
                }
            }

            paMachineResourceRecord rm = record as paMachineResourceRecord;
            if(rm != null)
            {
                rr = rm.oMachine;
                if (rr != null)
                    return rr.IsConnected;
            }

            paHypervisorResourceRecord rh = record as paHypervisorResourceRecord;
            if(rh != null)
            {
                rr = rh.Hypervisor;
                if (rr != null)
                    return rr.IsConnected;
            }
                
            //no connection is valid
            return false;
        }
        
        #endregion
     
        #region State Methods
        /// <summary>
        /// This method handles changes to the observation depending on the hasImproved parameter and the current observation's state 
        /// 
        /// Observation States:
        ///     1. Pending:     Observation is not alive, pending until SleepingPeriod.     --> 1.1 Can be closed, 
        ///                                                                                 1.2 Haven't improved - starts
        ///     2. Hold:        Observation is alive, needs to hold until HoldingPeriod.    --> 2.1 Stopped stressing - Ends IF enough time passed
        ///     3. Closing:     Observation is not alive, pending until Closing.            --> 3.1 Stopped stressing - Removes
        ///     4. Closed:      Observation is not alive, was closed by time,               --> 4.1 If Valid - Restarts, Invalid - Disposes
        ///     
        /// Flow chart:
        ///             ----
        ///            | 1  |
        ///             --> 2 --> 3 --> 4 ---
        ///                   |             |
        ///                    <-------------
        /// 
        /// Parameters:
        /// hasImproved	- Did the trigger's value cross the trigger's threshold (Start to stress)
        /// mdt         - Minimum Disturbing Time as TimeSpan
        /// </summary>
        public virtual void InvalidateContinuedIncident(Boolean hasImproved, TimeSpan mdt)
        {
            switch(State)
            {
                case eIncidentsObservationState.PendingCreation:
                    // Improving before the start delay has passed removes the observation without
                    // it ever having started.
                    if (hasImproved) //remove observation
                    {
                        Dispose();
                    }
                    break;
               case eIncidentsObservationState.Alive:
                    if (hasImproved)// observation has improved and the mdt is passed, start closing the observation, but don't remove it, wait a little before removing it
                    {
                        // Only stress incidents wait mdt before closing; other types are set to
                        // close straight away.
                        TimeSpan timeToClose = IncidentsSchema.IsStressIncident(IncidentType)
                            ? mdt : TimeSpan.FromMinutes(0);
                        TimeIncidentEnded(DateTime.Now.Add(timeToClose));
                    }
                    break;
                case eIncidentsObservationState.PendingClose:
                    // Stressing again while a close is pending cancels the close, but State stays
                    // PendingClose.
                    if (!hasImproved) //if it hasn't improved, remove close method
                    {
                        RemoveCloseTask();
                    }
                    break;
                case eIncidentsObservationState.Closed:
                    // Once closed and past the minimum time, the observation is disposed; this
                    // check runs before the hasImproved check, so a last evaluation may still be
                    // scheduled after disposal.
                    if (!Valid) //if we waited a little and we still have trouble close
                    {
                        Dispose();
                    }
                    // A closed observation that is stressing again schedules LastEvaluateTask
                    // instead of reopening directly.
                    if (!hasImproved)
                    {
                        TimeLastEvaluateTask();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets up TriggerActions to be sent until the observation is disposed of.
        /// </summary>
        public void SetFollowUpActions()
		{
            // Iterates a copy so that changes to the trigger's action list do not break the loop.
            foreach (TriggerAction action in Trigger.TriggerActions.ToArray())
            {
				// Create a pending action for each of the recurring actions
                if (action.ResendBehavior != null)
                {
                    _Log.Info(String.Format("[{0}][{1}] SetFollowUpActions. Adding ResendActionInfo, CreateTime= {2}", ID, Trigger.TriggerID, Trigger.CreationTime));
                    ResendActionInfo resendActionInfo = new ResendActionInfo(action, NotifyOnResendAction, taskExecuter);
                    resendActions.Add(resendActionInfo);
                }
                else
                {
                    _Log.Info(String.Format("[{0}][{1}] SetFollowUpActions. Skipping.. Action has not ResendBehavior. , CreateTime= {2}", ID, Trigger.TriggerID, Trigger.CreationTime));
                }
			}
            // Resends start as soon as they are set up, so this must run only after the incident
            // has started.
            TimeResendActions();
		}
        #endregion
    }
}
