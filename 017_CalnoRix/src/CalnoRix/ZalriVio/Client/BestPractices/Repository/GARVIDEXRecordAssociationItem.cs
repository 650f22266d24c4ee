/*
 * Presents one GARVIDEXRecordAssoication as an item whose Enable flag can be edited and raises
 * PropertyChanged. The constructor looks up Name and Description in the repository's checklist
 * association entry with the same AssociationId. It reads the starting Enable state from the
 * Enable behavior and uses true when that behavior is absent. The Enable setter writes the flag
 * back into that behavior as an integer. Update adopts another item's settings and behaviors
 * before applying changes.
 */
using System;
using System.ComponentModel;
using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    public class GARVIDEXRecordAssociationItem : BPRepositoryBaseItem, INotifyPropertyChanged
    {
        #region Dim

        private string _name;
        private string _description;
        private bool _enable;
        private GARVIDEXRecordAssoication _settings;

        #endregion Dim

        #region Ctor

        /// <summary>
        /// Settings stays null here, so AssociationId, GarvidexId and ChecklistAssociationId throw
        /// until Settings is assigned.
        /// </summary>
        public GARVIDEXRecordAssociationItem()
        {
        }

        /// <summary>
        /// Besides the base call, the body dereferences both settings and bpRepository, so neither
        /// may be null.
        /// </summary>
        public GARVIDEXRecordAssociationItem(GARVIDEXRecordAssoication settings, IBestPracticeRepository bpRepository)
            : base(settings == null ? null : settings.BehaviorsCollection, bpRepository)
        {
            Settings = settings;

            ChecklistAssociationItem checklist;
            if (bpRepository.TryGetChecklistAssociation(Settings.ChecklistAssociationId, out checklist))
            {
                GARVIDEXRecordAssociationItem association;
                // If the checklist or the matching entry is missing, Name and Description stay
                // null.
                if (checklist.GARVIDEXAssociationItems.TryGetValue(settings.AssociationId, out association))
                {
                    _name = association.Name;
                    _description = association.Description;
                }
            }

            BPBehavior behavior;
            bool enabled = true;
            // The value written by the setter is Convert.ToInt32 of the flag, so 0 reads back as
            // false and 1 as true.
            if (BehaviorsCollection.TryGetValue(BPBehaviorConsts.Enable, out behavior))
                enabled = Convert.ToBoolean(((EnableBehavior)behavior).Enabled);
            _enable = enabled;
        }

        #endregion Ctor

        #region Public Properties

        public GARVIDEXRecordAssoication Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Name and Description have no setter and keep the values found at construction.
        /// </summary>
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
                // Returning early skips both the behavior write and the change event when the
                // value has not changed.
                if (_enable == value)
                    return;

                BPBehavior behavior;
                // When there is no Enable behavior, only the cached flag changes, and the event is
                // still raised.
                if (BehaviorsCollection.TryGetValue(BPBehaviorConsts.Enable, out behavior))
                    ((EnableBehavior)behavior).Enabled = Convert.ToInt32(value);

                _enable = value;
                OnPropertyChanged("Enable");
            }
        }

        public string AssociationId
        {
            get { return Settings.AssociationId; }
        }
        public string GarvidexId
        {
            get { return Settings.GarvidexId; }
        }
        public string ChecklistAssociationId
        {
            get { return (Settings.ChecklistAssociationId); }
        }

        #endregion Public Properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion

        /// <summary>
        /// Name, Description and Enable are worked out again from the cloned settings and the
        /// repository, not copied from this item.
        /// </summary>
        public GARVIDEXRecordAssociationItem Clone() 
        {
            return new GARVIDEXRecordAssociationItem(CalnoRix.Configuration.ConfigManager.CloneElement<GARVIDEXRecordAssoication>(Settings), repository);
        }

        /// <summary>
        /// not using property changed since it is attached to the original item - we shall restore manually.
        /// </summary>
        public void Update(GARVIDEXRecordAssociationItem original)
        {
            // Settings must be replaced first, because ReplaceBeahviors reads the new
            // BehaviorsCollection from it; _name, _description and _enable are left unchanged.
            Settings = original.Settings;
            ReplaceBeahviors(Settings.BehaviorsCollection);
            ApplyChanges();
        }
    }
}
