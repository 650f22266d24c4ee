/*
 * Holds the stored configuration of one checklist as properties whose Config attributes and
 * elements mark what the configuration layer reads and writes. The constructor gives an empty
 * checklist that is enabled, with fresh attributes and two empty keyed collections, while Icon
 * stays null. CreateNewItem adds to that a new GUID as Id and one Schedule behaviour, so a
 * brand-new checklist already carries a schedule entry. GetKey hands Id to the keyed collections
 * that store checklists.
 */
namespace CalnoRix.ZalriVio.Client.BestPractices
{
    using global::CalnoRix.Configuration;
    using static global::CalnoRix.ZalriVio.Client.IncidentSchedule;
    using global::CalnoRix.Configuration.Lib.Icons;
    using System;

    /// <summary>
    /// Stored settings of one checklist: its behaviours keyed by behaviour type, and its template
    /// links, each being one GARVIDEXAssociationSettings.
    /// </summary>
    public class ChecklistSettings : IKeyedItem
    {
        string _id;
        string _Name;
        string _description;
        bool _enabled;
        /// <summary>
        /// Stored as a short with no range check in the setter, so any short value is accepted.
        /// </summary>
        short _resourcetype;
        BPAttributes _Attributes;
        KeyedConfigurationCollection<BPBehaviorSettings> _behaviorsCollection;
        KeyedConfigurationCollection<GARVIDEXAssociationSettings> _garvidexAssociationCollection;
        IconDescriptor _icon;

        #region ---- properties ----

        [ConfigAttribute()]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ConfigAttribute()]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [ConfigAttribute()]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [ConfigAttribute()]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        [ConfigAttribute()]
        public short ResourceType
        {
            get { return _resourcetype; }
            set 
            {
                _resourcetype = value;
              
            }
        }

        [ConfigElement()]
        public BPAttributes Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; }
        }

        [ConfigElement(IsCollection = true, Category="ChecklistBehaviorsUpdate")]
        public KeyedConfigurationCollection<BPBehaviorSettings> BehaviorsCollection
        {
            get { return _behaviorsCollection; }
            set { _behaviorsCollection = value; }
        }

        [ConfigElement(IsCollection=true , Category="GarvidexAssociation")]
        public KeyedConfigurationCollection<GARVIDEXAssociationSettings> GARVIDEXAssociationCollection
        {
            get { return _garvidexAssociationCollection; }
            set { _garvidexAssociationCollection = value; }
        }
        [ConfigElement()]
        public IconDescriptor Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        #endregion ---- properties ----

        #region ---- constructors ----
        /// <summary>
        /// Enabled defaults to true and the attributes and both collections are created here, so
        /// callers can add to them without null checks; Id, the strings and Icon stay unset.
        /// </summary>
        public ChecklistSettings()
        {
            Enabled = true;
            Attributes = new BPAttributes();
            BehaviorsCollection = new KeyedConfigurationCollection<BPBehaviorSettings>();
            GARVIDEXAssociationCollection = new KeyedConfigurationCollection<GARVIDEXAssociationSettings>();
        }
        #endregion ---- constructors ----


        #region ---- IKeyedItem members ----
        /// <summary>
        /// Id must be assigned before the item is stored in a keyed collection, because calling
        /// ToString on a null Id throws.
        /// </summary>
        public string GetKey()
        {
            return Id.ToString();
        }
        #endregion ---- IKeyedItem members ----

        /// <summary>
        /// Id comes from a new GUID string, so each created checklist gets a distinct key; the
        /// Schedule behaviour is keyed by its integer BPBehaviorConsts value and given Weekdays.ID
        /// as its value.
        /// </summary>
        public static ChecklistSettings CreateNewItem()
        {
            ChecklistSettings item = new ChecklistSettings { Id = Guid.NewGuid().ToString() };

            BPBehaviorSettings behavior = new BPBehaviorSettings(
                (int)global::CalnoRix.DrateVio.Lib.Behaviors.BPBehaviorConsts.Schedule, Weekdays.ID);
            item.BehaviorsCollection.Add(behavior);

            return item;
        }
    }


}
