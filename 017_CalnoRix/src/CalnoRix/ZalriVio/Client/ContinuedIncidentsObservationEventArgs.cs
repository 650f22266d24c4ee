/*
 * Carries the data for continued-incident observation events and builds lookup keys for them. The
 * event args hold a record and its incident type. Which constructor is used decides whether they
 * also hold an explicit-close flag, or a resend action with a repetition count. The key descriptor
 * joins a trigger id, a record global id and an incident type into one lower-cased string.
 */
using CalnoRix.ZalriVio.Incidents;
using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The two longer constructors chain to the two-argument one first, so Record and IncidentType
    /// are always set. Fields a constructor doesn't take keep their defaults: ClosedExplicit false,
    /// ResendAction null, Repettions 0.
    /// </summary>
    public class ContinuedIncidentsObservationEventArgs : EventArgs
    {
        bool _closedExplicit;
        Records.paRecord _record;
        eIncidentType _type;
        TriggerAction _resendAction;
        int _repettions;

        public ContinuedIncidentsObservationEventArgs(Records.paRecord record, eIncidentType type)
        {
            this.Record = record;
            this.IncidentType = type;
        }


        public ContinuedIncidentsObservationEventArgs(Records.paRecord record, eIncidentType type, bool closedExplicit)
            : this(record, type)
        {
            this.ClosedExplicit = closedExplicit;
        }


        public ContinuedIncidentsObservationEventArgs(Records.paRecord record, eIncidentType type, TriggerAction resendAction, int repettions)
            : this(record, type)
        {
            this.ResendAction = resendAction;
            this.Repettions = repettions;
        }


        public bool ClosedExplicit
        {
            get { return _closedExplicit; }
            set { _closedExplicit = value; }
        }

        public Records.paRecord Record
        {
            get { return _record; }
            set { _record = value; }
        }

        public eIncidentType IncidentType
        {
            get { return _type; }
            set { _type = value; }
        }

        public TriggerAction ResendAction
        {
            get { return _resendAction; }
            set { _resendAction = value; }
        }

        public int Repettions
        {
            get { return _repettions; }
            set { _repettions = value; }
        }
    }


    public class ContinuedIncidentsObservationKeyDescriptor
    {
        private string _triggerId;
        private string _recordGlobalId;
        private eIncidentType _incidentType;


        public ContinuedIncidentsObservationKeyDescriptor(string triggerId, string recordGlobalId, eIncidentType incidentType)
        {
            this.TriggerId = triggerId;
            this.RecordGlobalId = recordGlobalId;
            this.IncidentType = incidentType;
        }



        public string TriggerId
        {
            get
            {
                return this._triggerId;
            }
            set
            {
                this._triggerId = value;
            }
        }



        public string RecordGlobalId
        {
            get
            {
                return this._recordGlobalId;
            }
            set
            {
                this._recordGlobalId = value;
            }
        }



        public eIncidentType IncidentType
        {
            get
            {
                return this._incidentType;
            }
            set
            {
                this._incidentType = value;
            }
        }



        /// <summary>
        /// Joins the three parts with semicolons and lower-cases the whole result, so ids that
        /// differ only in letter case give the same key. For example, trigger "T1" and record
        /// "Rec9" give "t1;rec9;" followed by the lower-cased enum name. A null id formats as an
        /// empty segment between the semicolons.
        /// </summary>
        public string Key
        {
            get
            {
                return string.Format("{0};{1};{2}", this.TriggerId, this.RecordGlobalId, this.IncidentType.ToString()).ToLower();
            }
        }
    }
}
