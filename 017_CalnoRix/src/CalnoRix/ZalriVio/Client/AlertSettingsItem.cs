/*
 * Holds alert settings as configuration objects: each AlertSettingsItem is keyed by AlertId and
 * owns a keyed collection of AlertItem entries keyed by their address, and AlertSettingsCollection
 * groups settings items by that id. The attributes mark which properties are persisted, which act
 * as collection keys, and that AlertId must be unique within a section. SyncItem copies another
 * item's id, name, type and addresses into this instance in place, so code already holding this
 * object sees the new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client
{
    [UniqueRestriction("ObjectKey", RestrictionScope.Section, ErrorDescription = "There is already alert settings with this id.")]
    public class AlertSettingsItem : IKeyedItem
    {
        public AlertSettingsItem() 
        {
            AlertItemCollection = new KeyedConfigurationCollection<AlertItem>();
        }
        public AlertSettingsItem(AlertType type, string id, string diplayName) 
        {
            AlertItemCollection = new KeyedConfigurationCollection<AlertItem>();
            AlertType = type;
            AlertId = id;
            DisplayName = diplayName;
        }
        /// <summary>
        /// Each read builds a new instance with a fresh GUID as its id, so repeated reads give
        /// separate items with different ids.
        /// </summary>
        public static AlertSettingsItem Default
        {
            get { return new AlertSettingsItem(AlertType.Mail, Guid.NewGuid().ToString(),"New settings"); }
        }
        [ConfigAttribute]
        public AlertType AlertType { get; set; }
        [ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<AlertItem> AlertItemCollection { get; set; }

        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        [RestrictionMember("ObjectKey")]
        public string AlertId { get; set; }

        [ConfigAttribute(NotNull = true)]
        public string DisplayName { get; set;}

        /// <summary>
        /// Adding an address that is already present does nothing, so the collection holds at most
        /// one AlertItem per address.
        /// </summary>
        public void AddAlertItem(string item)
        {
            if (AlertItemCollection.ContainsKey(item))
                return;
            AlertItemCollection.Add(new AlertItem(item));
        }

        /// <summary>
        /// Removing an address that is not in the collection does nothing.
        /// </summary>
        public void RemoveAlertItem(string item)
        {
            if (!AlertItemCollection.ContainsKey(item))
                return;
            var dummy = AlertItemCollection.Remove(item);
        }

        #region IKeyedItem Members

        public string GetKey()
        {
            return AlertId;
        }

        #endregion

        #region Equalty Members

        public override string ToString()
        {
            return DisplayName;
        }
        /// <summary>
        /// The other item must not be null. The id and name checks ignore case, so a value that
        /// differs only in letter case is not copied: for example, a local "Ops" stays "Ops" when
        /// other has "ops".
        /// </summary>
        public void SyncItem(AlertSettingsItem other)
        {
            if (string.Compare(AlertId, other.AlertId, true) != 0)
                AlertId = other.AlertId;
            SyncAlertItemCollection(other.AlertItemCollection);
            if (string.Compare(DisplayName, other.DisplayName, true) != 0)
                DisplayName = other.DisplayName;
            if (AlertType != other.AlertType)
                AlertType = other.AlertType;
        }

        /// <summary>
        /// Merges rather than replaces, so items present on both sides keep the local instance. For
        /// example, local {a, b} and other {b, c}: c is added, a is removed, and the result is {b,
        /// c}. A null other clears the local collection.
        /// </summary>
        private void SyncAlertItemCollection(KeyedConfigurationCollection<AlertItem> other)
        {
            if(AlertItemCollection == null)
                AlertItemCollection = new KeyedConfigurationCollection<AlertItem>();
            if (other == null)
            {
                AlertItemCollection.Clear();
                return;
            }
            //Add new Items from other
            foreach (AlertItem item in other.Values)
            {
                if (!AlertItemCollection.ContainsKey(item.AlertAdress))
                    AlertItemCollection.Add(item);
            }
            //remove obsolete items from Alert Items
            var obsoleteItems = new List<AlertItem>();
            foreach (var item in AlertItemCollection.Values)
            {
                if (!other.ContainsKey(item.AlertAdress))
                    obsoleteItems.Add(item);
            }
            foreach (AlertItem item in obsoleteItems)
            {
                AlertItemCollection.Remove(item.AlertAdress);
            }
        }

        #endregion
    }
    public class AlertSettingsCollection : KeyedConfigurationCollection<AlertSettingsItem>
    {
        public AlertSettingsCollection()
            : base()
        {
           
        }

        /// <summary>
        /// Each read returns a new collection, so callers can fill it without affecting other
        /// callers.
        /// </summary>
        public static AlertSettingsCollection Empty
        {
            get { return new AlertSettingsCollection(); }
        }
    }
    /// <summary>
    /// The address is both the stored value and the key used for lookups in AlertSettingsItem.
    /// </summary>
    public class AlertItem : IKeyedItem
    {
        public AlertItem()
        {

        }
        public AlertItem(string alertAdress)
        {
            AlertAdress = alertAdress;
        }
        [ConfigAttribute(IsCollectionKey = true)]
        public string AlertAdress { get; set; }
        #region IKeyedItem Members

        public string GetKey()
        {
            return AlertAdress;
        }
        #endregion
    }
}
