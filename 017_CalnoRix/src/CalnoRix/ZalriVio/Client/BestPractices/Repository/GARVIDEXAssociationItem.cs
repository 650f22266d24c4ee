/*
 * Wraps one GARVIDEXAssociationSettings for use with the best-practice repository, adding a name
 * and description looked up from the linked GARVIDEX item and an Enable flag mirrored from the
 * Enable behaviour. The settings' behaviours are passed to the base class on construction, and the
 * Enable setter writes back into that behaviour and raises PropertyChanged. Clone builds a new
 * item from a cloned settings element, and Update pushes this item's parent association to an
 * original, then takes over the original's settings and applies behaviour changes.
 */
namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    using global::CalnoRix.Configuration;
    using global::CalnoRix.DrateVio.Lib.Behaviors;
    using global::CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;
    using System;
    using System.ComponentModel;

    public class GARVIDEXAssociationItem: BPRepositoryBaseItem, INotifyPropertyChanged
    {
        #region ---- members ----
        string _name;
        string _description;
        bool _enable;
        GARVIDEXAssociationSettings _settings;
        #endregion ---- members ----

        #region ---- constructors ----
        public GARVIDEXAssociationItem()
        {
        }
        /// <summary>
        /// Name and Description stay null when the repository has no GARVIDEX with the settings'
        /// GARVIDEXSettingsId.
        /// </summary>
        public GARVIDEXAssociationItem(GARVIDEXAssociationSettings settings, IBestPracticeRepository bpRepository)
            : base(settings == null ? null : settings.BehaviorsCollection, bpRepository)
        {
            Settings = settings;
            GARVIDEXItem garvidex;
            if (bpRepository.TryGetGARVIDEX(Settings.GARVIDEXSettingsId, out garvidex))
            {
                _name = garvidex.Name;
                _description = garvidex.Description;
            }

            // Without an Enable behaviour the item counts as enabled; otherwise the behaviour's
            // integer is read, 0 as false and any other value as true.
            bool enable = true;
            BPBehavior behavior;
            if (BehaviorsCollection.TryGetValue((int) BPBehaviorConsts.Enable, out behavior))
            {
                enable = Convert.ToBoolean(((BehaviorsTypes.EnableBehavior) behavior).Enabled);
            }
            _enable = enable;
        }
        #endregion ---- constructors ----

        #region ---- properties ----
        public GARVIDEXAssociationSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }
        public string Name
        {
            get { return _name; }
        }
        public string Description
        {
            get { return _description; }
        }
        public bool Enable
        {
            get { return _enable; }
            set 
            {
                // Assigning the current value returns early, so the behaviour is untouched and no
                // event is raised.
                if (_enable == value)
                {
                    return;
                }
                BPBehavior behavior;
                // When there is no Enable behaviour only the local flag changes; otherwise true is
                // stored as 1 and false as 0.
                if (BehaviorsCollection.TryGetValue((int) BPBehaviorConsts.Enable, out behavior))
                {
                    ((BehaviorsTypes.EnableBehavior)behavior).Enabled = Convert.ToInt32(value);
                }
                _enable = value;
                OnPropertyChanged("Enable");
            }
        }
        public string AssociationId
        {
            get { return Settings.AssociationId; }
        }
        public string ParentAssociation
        {
            get { return Settings.ParentAssociation; }
            set { Settings.ParentAssociation = value; }
        }
        public string ChecklistId
        {
            get { return Settings.ChecklistId; }
        }
        public string GARVIDEXSettingsId
        {
            get { return Settings.GARVIDEXSettingsId; }
        }
        #endregion ---- properties ----

        #region ---- INotifyPropertyChanged ----
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion ---- INotifyPropertyChanged ----

        #region ---- Clone ----
        /// <summary>
        /// The clone is built from a copy of the settings made by ConfigManager.CloneElement and
        /// shares this item's repository, so its name, description and Enable flag are looked up
        /// again.
        /// </summary>
        public GARVIDEXAssociationItem Clone()
        {
            GARVIDEXAssociationItem clone =
                new GARVIDEXAssociationItem(
                    ConfigManager.CloneElement<GARVIDEXAssociationSettings>(this.Settings),
                    this.repository);
            return clone;
        }
        #endregion ---- Clone ----

        public bool Update(GARVIDEXAssociationItem original)
        {
            bool modified = false;
            // This comparison is case-sensitive, unlike the ones in GARVIDEXSettings, so a change
            // only in letter case is still copied.
            if (string.Compare(original.ParentAssociation, ParentAssociation) != 0)
            {
                original.ParentAssociation = ParentAssociation;
                modified = true;
            }
            // After the parent is copied, this item adopts the original's settings object and
            // reloads its behaviours from them; the method returns true if the parent changed or
            // ApplyChanges returns true.
            this.Settings = original.Settings;
            ReplaceBeahviors(Settings.BehaviorsCollection);

            return modified || ApplyChanges() ;
        }
    }
}
