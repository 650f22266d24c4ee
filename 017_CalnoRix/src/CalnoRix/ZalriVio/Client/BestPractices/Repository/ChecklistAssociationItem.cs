/*
 * Wraps a checklist association settings object for client-side editing. It exposes the
 * checklist's name and description, looked up once in the best-practice repository, and an Enable
 * flag mirrored onto an Enable behavior. It also builds one child item per association in the
 * settings, keyed by association id. ApplyChanges writes edits on the children back into the
 * settings, adding and removing collection entries to match them. Only Enable raises a
 * property-change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;

namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    public class ChecklistAssociationItem : BPRepositoryBaseItem, INotifyPropertyChanged
    {
        private string m_Name = null;
        private string m_Description = null;
        private Dictionary<string, GARVIDEXRecordAssociationItem> m_GARVIDEXAssociationItems = null;
        private bool m_Enable;
        private ChecklistAssociation m_Settings = null;
        /// <summary>
        /// Starts from an empty settings object, so Name and Description stay null and Enable stays
        /// false.
        /// </summary>
        public ChecklistAssociationItem() : base()
        {
            Settings = new ChecklistAssociation();
            InitGARVIDEXRecordAssociationItems();
        }

        public ChecklistAssociationItem(ChecklistAssociation settings, IBestPracticeRepository bpRepository)
            : base(settings == null ? null : settings.BehaviorsCollection, bpRepository)
        {
            Settings = settings;
            // If the checklist id is not found in the repository, Name and Description stay null;
            // they are never refreshed afterwards.
            ChecklistItem checklist;
            if (bpRepository.TryGetchecklist(Settings.ChecklistId, out checklist))
            {
                m_Name = checklist.Name;
                m_Description = checklist.Description;
            }
            // With no Enable behavior present, the item counts as enabled; a stored value counts
            // as true when it is nonzero, e.g. 1 gives true and 0 gives false.
            bool enable = true;
            BPBehavior enableBehavior;
            if(BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.Enable,out enableBehavior))
            {
                enable = Convert.ToBoolean(((EnableBehavior)enableBehavior).Enabled);
            }
            m_Enable = enable;
            InitGARVIDEXRecordAssociationItems();

        }

        public Dictionary<string, GARVIDEXRecordAssociationItem> GARVIDEXAssociationItems
        {
            get { return m_GARVIDEXAssociationItems; }
            private set { m_GARVIDEXAssociationItems = value; }
        }

        public ChecklistAssociation Settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string Description
        {
            get { return m_Description; }
        }

        public bool Enable
        {
            get
            {
                return m_Enable;
            }
            set
            {
                // Setting the same value returns early, so no PropertyChanged event fires.
                if (m_Enable == value)
                    return;
                // The behavior stores the flag as an integer, true as 1 and false as 0; if there
                // is no Enable behavior, only the field changes.
                BPBehavior enable;
                if(BehaviorsCollection.TryGetValue((int)BPBehaviorConsts.Enable,out enable))
                {
                    ((EnableBehavior) enable).Enabled = Convert.ToInt32(value);
                }
                m_Enable = value;
                OnPropertyChanged("Enable");                               
            }
        }

        public string Id
        {
            get
            {
                return Settings.GetKey();
            }
        }

        public string RecordId
        {
            get { return Settings.RecordId; }
        }

        public string ChecklistId
        {
            get { return Settings.ChecklistId; }
        }

        public string InheritId
        {
            get
            {
                return Settings.InheritId;
            }
            set
            {
                Settings.InheritId = value;
            }
        }

        private void OnPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replaces any existing children; Add throws if two settings entries share an
        /// AssociationId.
        /// </summary>
        private void InitGARVIDEXRecordAssociationItems()
        {
            GARVIDEXAssociationItems = new Dictionary<string, GARVIDEXRecordAssociationItem>();
            foreach (GARVIDEXRecordAssoication item in Settings.GARVIDEXAssociationCollection.Values)
            {
                GARVIDEXAssociationItems.Add(item.AssociationId, new GARVIDEXRecordAssociationItem(item, repository));
            }            
        }

        /// <summary>
        /// Syncs the settings collection to the children and returns true if anything changed:
        /// known children apply their own edits, new children are added to the settings, and
        /// settings entries without a child are removed.
        /// </summary>
        private bool UpdateGARVIDEXAssociationCollection()
        {
            bool result = false;
            foreach (GARVIDEXRecordAssociationItem garvidexItem in GARVIDEXAssociationItems.Values)
            {
                GARVIDEXRecordAssoication garvidexSettings;
                if (Settings.GARVIDEXAssociationCollection.TryGetValue(garvidexItem.AssociationId, out garvidexSettings))
                {
                    if (garvidexItem.ApplyChanges())
                        result = true;
                }
                else
                {
                    result = true;
                    garvidexItem.ApplyChanges();
                    Settings.GARVIDEXAssociationCollection.Add(garvidexItem.AssociationId, garvidexItem.Settings);
                }
            }

            // Removals are collected first because removing from the dictionary while enumerating
            // its Values would throw.
            List<GARVIDEXRecordAssoication> removedAVTsSettings = new List<GARVIDEXRecordAssoication>();
            foreach (GARVIDEXRecordAssoication garvidexSettings in Settings.GARVIDEXAssociationCollection.Values)
            {
                if (!GARVIDEXAssociationItems.ContainsKey(garvidexSettings.AssociationId))
                {
                    removedAVTsSettings.Add(garvidexSettings);
                }
            }
            foreach (GARVIDEXRecordAssoication removedGARVIDEXSettings in removedAVTsSettings)
            {
                result = true;
                Settings.GARVIDEXAssociationCollection.Remove(removedGARVIDEXSettings.GetKey());
            }
            return result;
        }

        /// <summary>
        /// Discards the change flag that ApplyChanges returns.
        /// </summary>
        public void Update()
        {
            ApplyChanges();
        }

        public override bool ApplyChanges()
        {
            return base.ApplyChanges() || UpdateGARVIDEXAssociationCollection();
        }
        
        /// <summary>
        /// Deep-copies the settings, then runs the full constructor, so the clone re-reads the
        /// name, description and Enable state from the copied settings.
        /// </summary>
        public ChecklistAssociationItem Clone()
        {
            return new ChecklistAssociationItem(ConfigManager.CloneElement<ChecklistAssociation>(Settings), repository);
        }

        internal void CopySettings(ChecklistAssociationItem itemToCopy)
        {
            // The compared item's InheritId is overwritten with this item's, case-insensitively,
            // so the settings adopted next keep this item's inheritance.
            if (string.Compare(InheritId, itemToCopy.InheritId, true) != 0)
            {
                itemToCopy.InheritId = InheritId;                
            }
            // Takes the other item's settings object itself, so both items then share it.
            Settings = itemToCopy.Settings;
            ReplaceBeahviors(Settings.BehaviorsCollection);
            ApplyChanges();
        }
    }
}
