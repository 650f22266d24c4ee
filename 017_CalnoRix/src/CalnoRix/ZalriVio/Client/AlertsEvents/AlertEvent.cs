/*
 * Holds one alert definition: its id, name, inheritance source, its enable, event-log and
 * notification-bubble flags, a criteria object and a recipient collection. The full constructor
 * stamps a new GUID string as AlertId, while the parameterless one leaves every field at its
 * default. ToAlertEventConfig turns an event into an AlertEventConfig and converts its criteria
 * and recipients along the way. AlertEventCollection is a synchronized string-keyed dictionary
 * that applies that conversion to every event it stores.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.AlertsEvents.Recipients;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class AlertEvent
    {
        private string _alertId;
        private string _name;
        private bool _inherited;
        private string _inheritedFrom;
        private bool _enabled;
        private bool _eventLog;
        private bool _notificationBubble;
        private EventCriteria _criteria;
        private EventRecipientCollection _eventRecipients;

        /// <summary>
        /// Leaves AlertId, Name, Criteria and Recipients null and all flags false, so Criteria and
        /// Recipients must be set before ToAlertEventConfig is called.
        /// </summary>
        public AlertEvent()
        {
        }

        public AlertEvent(string name, bool inherited, string inheritedFrom, bool enabled, bool eventLog, bool bubble, EventCriteria criteria, EventRecipientCollection recipients)
        {
            // Each call produces a different id, so two events built from identical arguments are
            // still distinct.
            AlertId = Guid.NewGuid().ToString();
            Criteria = criteria;
            Enabled = enabled;
            EventLog = eventLog;
            Inherited = inherited;
            InheritedFrom = inheritedFrom;
            Name = name;
            NotificationBubble = bubble;
            Recipients = recipients;
        }


        public string AlertId
        {
            get { return _alertId; }
            set { _alertId = value; }
        }
        public string Name
        {
            get{
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public bool Inherited
        {
            get { return _inherited; }
            set { _inherited = value; }
        }
        public string InheritedFrom
        {
            get { return _inheritedFrom; }
            set { _inheritedFrom = value; }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        public bool EventLog
        {
            get { return _eventLog; }
            set { _eventLog = value; }
        }

        public bool NotificationBubble
        {
            get { return _notificationBubble; }
            set { _notificationBubble = value; }
        }
        public EventCriteria Criteria
        {
            get { return _criteria; }
            set { _criteria = value; }
        }
        public EventRecipientCollection Recipients
        {
            get { return _eventRecipients; }
            set { _eventRecipients = value; }
        }

        public AlertEventConfig ToAlertEventConfig()
        {
            // Criteria and Recipients are dereferenced here, so a null in either one throws.
            // AlertId is assigned by the object initializer after the constructor has run.
            var alertEventConfig = new AlertEventConfig(Name, Inherited, InheritedFrom, Enabled, EventLog, NotificationBubble, Criteria.ToEventCriteriaConfig(), Recipients.ToEventRecipientConfigCollection()) { AlertId = AlertId };
            return alertEventConfig;
        }
    }

    public class AlertEventCollection : SynchronizedDictionary<string,AlertEvent>
    {
        public AlertEventCollection()
          : base()
        {
        }
        /// <summary>
        /// The result is keyed by each event's AlertId, not by the key the event is stored under
        /// here. If two events share an AlertId, only the one enumerated last is kept.
        /// </summary>
        public AlertEventConfigCollection ToAlertEventConfigCollection()
        {
            AlertEventConfigCollection config = new AlertEventConfigCollection();

            foreach (var pair in Values)
            {
                AlertEventConfig alertEventConfig  = pair.ToAlertEventConfig();
                config[pair.AlertId] = alertEventConfig;

            }
            return config;
        }
    }
}
