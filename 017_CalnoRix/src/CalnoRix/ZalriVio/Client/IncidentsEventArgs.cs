using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A class for managing the incidents event data
    /// </summary>
    public class IncidentsEventArgs : EventArgs
    {
        private Incident m_incident;

        /// <summary>
        /// The resend details are left null when the single-argument constructor is used.
        /// </summary>
        private TriggerAction m_resendAction;

        /// <summary>
        /// Defaults to zero unless the extended constructor supplies a count. The value is stored
        /// as given, and nothing here checks its range.
        /// </summary>
        private int m_repettions;

        /// <summary>
        /// Never set by either constructor, so it starts as false and must be set explicitly by
        /// whoever handles the event.
        /// </summary>
        private bool m_needToExeTrigger;

        /// <summary>
        /// Incident event args class - constructor
        /// </summary>
        public IncidentsEventArgs(Incident incident)
        {
            this.Incident = incident;
        }

        /// <summary>
        /// Incident event args class - extended constructor
        /// </summary>
        public IncidentsEventArgs(Incident incident, TriggerAction resendAction, int repettions) : this(incident)
        {
            this.ResendAction = resendAction;
            this.Repettions = repettions;
        }

        /// <summary>
        /// The associated incident
        /// </summary>
        public Incident Incident
        {
            get
            {
                return m_incident;
            }

            set
            {
                m_incident = value;
            }
        }

        /// <summary>
        /// The associated resend action
        /// </summary>
        public TriggerAction ResendAction
        {
            get
            {
                return m_resendAction;
            }

            set
            {
                m_resendAction = value;
            }
        }

        /// <summary>
        /// Counter for redo
        /// </summary>
        public int Repettions
        {
            get
            {
                return m_repettions;
            }

            set
            {
                m_repettions = value;
            }
        }

        /// <summary>
        /// Whether there's need to execute the trigger
        /// </summary>
        public bool NeedToExeTrigger
        {
            get
            {
                return m_needToExeTrigger;
            }

            set
            {
                m_needToExeTrigger = value;
            }
        }
    }
}
