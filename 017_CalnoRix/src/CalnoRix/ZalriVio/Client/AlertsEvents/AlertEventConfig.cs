/*
 * Holds one alert definition in configuration form, with its fields marked for the
 * CalnoRix.Configuration layer by the Config attributes, and converts it into the runtime
 * AlertEvent. Criteria and recipients are nested configuration objects, so conversion, cloning and
 * syncing each pass down into EventCriteriaConfig and EventRecipientConfigCollection. AlertId is
 * the key that AlertEventConfigCollection uses to match an alert across two copies of the
 * configuration. That is why SyncElement updates every other field but never the id.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class AlertEventConfig : CalnoRix.Configuration.IKeyedItem
    {
        private string _AlertId = null;
        private string _Name = null;
        private bool _Inherited = false;
        private string _InheritedFrom = null;
        private bool _Enabled = false;
        private bool _EventLog = false;
        private bool _Bubble = false;
        private EventCriteriaConfig _Criteria = null;
        private Recipients.EventRecipientConfigCollection _Recipients = null;

        /// <summary>
        /// Leaves every field at its default, including a null AlertId, Criteria and Recipients.
        /// ToAlertEvent and SyncElement dereference Criteria and Recipients, so both must be
        /// assigned before either is called.
        /// </summary>
        public AlertEventConfig()
        { }

        public AlertEventConfig(string name, bool inherited, string inheritedFrom, bool enabled, bool eventLog, bool bubble, EventCriteriaConfig criteria, Recipients.EventRecipientConfigCollection recipients)
        {
            // Every alert built here gets a fresh GUID string as its key, so two alerts with the
            // same name stay distinct in the collection.
            this.AlertId = Guid.NewGuid().ToString();
            this.Criteria = criteria;
            this.Enabled = enabled;
            this.EventLog = eventLog;
            this.Inherited = inherited;
            this.InheritedFrom = inheritedFrom;
            this.Name = name;
            this.NotificationBubble = bubble;
            this.Recipients = recipients;
        }

        /// <summary>
        /// Marked as the collection key and returned by GetKey, which the collection classes use to
        /// match items during SyncElement.
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute(IsCollectionKey = true)]
        public string AlertId
        {
            get { return this._AlertId; }
            set { this._AlertId = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public bool Inherited
        {
            get { return this._Inherited; }
            set { this._Inherited = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public string InheritedFrom
        {
            get { return this._InheritedFrom; }
            set { this._InheritedFrom = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public bool Enabled
        {
            get { return this._Enabled; }
            set { this._Enabled = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public bool EventLog
        {
            get { return this._EventLog; }
            set { this._EventLog = value; }
        }

        /// <summary>
        /// Backed by _Bubble and passed to AlertEvent as its bubble argument.
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute()]
        public bool NotificationBubble
        {
            get { return this._Bubble; }
            set { this._Bubble = value; }
        }

        /// <summary>
        /// Element category name must be the class's type name
        /// </summary>
        [CalnoRix.Configuration.ConfigElement(Category="EventCriteriaConfig")]
        public EventCriteriaConfig Criteria
        {
            get { return this._Criteria; }
            set { this._Criteria = value; }
        }

        /// <summary>
        /// Element category name must be the class's type name
        /// </summary>
        [CalnoRix.Configuration.ConfigElement(Category = "EventRecipientConfigCollection")]
        public Recipients.EventRecipientConfigCollection Recipients
        {
            get { return this._Recipients; }
            set { this._Recipients = value; }
        }

        /// <summary>
        /// Builds the runtime alert by converting criteria and recipients through their own
        /// converters. AlertEvent's constructor is given no id, so the config's AlertId is copied
        /// afterwards to keep both forms on the same key. A null Criteria or Recipients makes this
        /// call fail.
        /// </summary>
        public AlertEvent ToAlertEvent()
        {
            var o = new AlertEvent(this.Name, this.Inherited, this.InheritedFrom, this.Enabled, this.EventLog, this.NotificationBubble, this.Criteria.ToEventCriteria(), this.Recipients.ToEventRecipientCollection());
            o.AlertId = this.AlertId;
            return o;
        }

        public AlertEventConfig Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Copies each setting from other into this instance in place, leaving AlertId alone. Name
        /// and InheritedFrom are compared ignoring case, so a value that differs only by case is
        /// kept: with this.Name "Disk Alert" and other.Name "DISK ALERT", the name stays "Disk
        /// Alert". Criteria and recipients are then synced recursively, so both must be non-null on
        /// each side.
        /// </summary>
        public void SyncElement(AlertEventConfig other)
        {
            if (string.Compare(this.Name, other.Name, true) != 0)
                this.Name = other.Name;

            if (this.Inherited != other.Inherited)
                this.Inherited = other.Inherited;

            if (string.Compare(this.InheritedFrom, other.InheritedFrom, true) != 0)
                this.InheritedFrom = other.InheritedFrom;

            if (this.Enabled != other.Enabled)
                this.Enabled = other.Enabled;

            if (this.EventLog != other.EventLog)
                this.EventLog = other.EventLog;

            if (this.NotificationBubble != other.NotificationBubble)
                this.NotificationBubble = other.NotificationBubble;

            // synchronize criteria
            this.Criteria.SyncElement(other.Criteria);

            // sync recipients
            this.Recipients.SyncElement(other.Recipients);
        }

        #region IKeyedItem Members

        /// <summary>
        /// Supplies the IKeyedItem key. This is the AlertId, which is null for an instance made
        /// with the parameterless constructor until it is assigned.
        /// </summary>
        public string GetKey()
        {
            return this.AlertId;
        }

        #endregion
    }
}
