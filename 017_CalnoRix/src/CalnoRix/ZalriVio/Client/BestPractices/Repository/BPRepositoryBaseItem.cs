/*
 * Pairs a keyed collection of behavior settings with a collection of live BPBehavior objects built
 * from it, and keeps the two in step in both directions. RefreshBehaviors rebuilds the behaviors
 * from the settings through the repository's CreateBehavior. ApplyChanges goes the other way: it
 * writes the behaviors' current values back into the settings, adding and removing settings to
 * match. Both methods work on the same m_behaviorSettings reference, so after ReplaceBeahviors
 * swaps that reference, RefreshBehaviors must run before the behaviors reflect the new settings.
 */
using System;
using System.Collections.Generic;

using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;


namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
    public class BPRepositoryBaseItem
    {
        #region Members

        protected IBestPracticeRepository repository;
        /// <summary>
        /// Settings keyed by the behavior id as a string. The constructors and ReplaceBeahviors
        /// store the reference they are given, so ApplyChanges edits the caller's collection in
        /// place.
        /// </summary>
        private KeyedConfigurationCollection<BPBehaviorSettings> m_behaviorSettings;
        private BPBehaviorCollection m_behaviorsCollection; 

        #endregion 

        #region Ctor

        /// <summary>
        /// With an empty settings collection RefreshBehaviors adds nothing and never calls the
        /// repository, which stays unset here.
        /// </summary>
        public BPRepositoryBaseItem()
        {
            this.m_behaviorSettings = new KeyedConfigurationCollection<BPBehaviorSettings>();

            RefreshBehaviors();
        }

        /// <summary>
        /// Only behaviorSettings is null-checked. RefreshBehaviors calls CreateBehavior once per
        /// setting, so bpRepository must be non-null whenever behaviorSettings has entries.
        /// </summary>
        public BPRepositoryBaseItem(KeyedConfigurationCollection<BPBehaviorSettings> behaviorSettings, IBestPracticeRepository bpRepository)
        {
            if (behaviorSettings == null)
                throw new Exception("Can't instantiate Item with null object.");

            this.repository = bpRepository;
            this.m_behaviorSettings = behaviorSettings;

            RefreshBehaviors();

        }



        #endregion

        #region Properties

        public BPBehaviorCollection BehaviorsCollection
        {
            get { return m_behaviorsCollection; }
            private set { m_behaviorsCollection = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does not rebuild BehaviorsCollection. Call RefreshBehaviors afterwards, or a later
        /// ApplyChanges will write the old behaviors into the new settings.
        /// </summary>
        protected void ReplaceBeahviors(KeyedConfigurationCollection<BPBehaviorSettings> configurationCollection)
        {
            this.m_behaviorSettings = configurationCollection;
        }

        /// <summary>
        /// Keeps the same BPBehaviorCollection instance and clears it, so anyone holding
        /// BehaviorsCollection sees the rebuilt contents.
        /// </summary>
        public void RefreshBehaviors()
        {
            if (BehaviorsCollection == null)
            {
                BehaviorsCollection = new BPBehaviorCollection();
            }

            BehaviorsCollection.Clear();

            foreach (BPBehaviorSettings bpbehavior in m_behaviorSettings.Values)
            {
                BehaviorsCollection.Add(bpbehavior.Id, repository.CreateBehavior(bpbehavior.Id, bpbehavior.Value));
            }

        }


        /// <summary>
        /// Makes m_behaviorSettings match BehaviorsCollection and returns true if anything changed.
        /// Example: behaviors {1:"a", 2:"b"} against settings {"1":"x", "3":"y"} updates 1 to "a",
        /// adds 2 and removes 3, returning true. Identical contents return false.
        /// </summary>
        private bool ReviewBehaviorChanges()
        {
            bool hasChanges = false;

            //Updated & ADDED check
            //==================================

            foreach (BPBehavior bpbehavior in BehaviorsCollection.Values)
            {
                BPBehaviorSettings BehaviorSetting;
                if (this.m_behaviorSettings.TryGetValue(bpbehavior.BehaviorId.ToString(), out BehaviorSetting))
                {
                    // Case-sensitive comparison, so a value that differs only in letter case still
                    // counts as a change.
                    if (string.Compare(BehaviorSetting.Value, bpbehavior.StringValue, false) != 0)
                    {
                        hasChanges = true;
                        BehaviorSetting.Value = bpbehavior.StringValue;
                    }
                }
                else
                {
                    hasChanges = true;

                    m_behaviorSettings.Add(bpbehavior.BehaviorId.ToString(), new BPBehaviorSettings(bpbehavior.BehaviorId, bpbehavior.StringValue));
                }
            }

            //Removed Items
            //==================================
            List<BPBehaviorSettings> removedItems = new List<BPBehaviorSettings>();
            // Removals are collected first so the settings collection is not modified while its
            // Values are being enumerated.
            foreach (BPBehaviorSettings behavior in m_behaviorSettings.Values)
            {
                if (!BehaviorsCollection.ContainsKey(behavior.Id))
                {
                    removedItems.Add(behavior);
                }
            }

            foreach (BPBehaviorSettings removedBehavior in removedItems)
            {
                hasChanges = true;
                m_behaviorSettings.Remove(removedBehavior.GetKey());
            }


            return hasChanges;
        }

        #endregion

        #region Public Methods

        public virtual bool ApplyChanges()
        {
            return ReviewBehaviorChanges();
        }


        public IBestPracticeRepository GetRepository()
        {
            return repository;
        }

        public DrateVio.Lib.Behaviors.ExecutionContext GetExecutionContext()
        {
            BPBehavior behavior;
            // If nothing is stored under key 6, or what is stored there is not an
            // ExecutionContextBehavior, the method falls back to ExecutionContext.All.
            if (BehaviorsCollection.TryGetValue(6, out behavior))
            {
                ExecutionContextBehavior executionContextBehavior = behavior as BehaviorsTypes.ExecutionContextBehavior;
                if (executionContextBehavior != null)
                {
                    return (DrateVio.Lib.Behaviors.ExecutionContext)executionContextBehavior.ExecutionContextCode;
                }
            }

            return DrateVio.Lib.Behaviors.ExecutionContext.All;
        }


        #endregion
    }
}
