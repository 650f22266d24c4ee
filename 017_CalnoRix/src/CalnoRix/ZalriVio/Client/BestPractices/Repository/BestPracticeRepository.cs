/*
 * Acts as the client-side best-practice repository and has two roles. Write operations such as
 * adding, removing and updating checklists, GARVIDEX items and their associations are passed
 * straight to m_bestPracticeConfig. Reads come from two local repositories, m_garvidexRepository
 * and m_checklistRepository. Those repositories are rebuilt when the public configuration loads or
 * unloads. Afterwards they are patched by handlers for the configuration's update events. Each
 * handler fetches the changed object from the configuration, applies it locally and then raises
 * RepositoryChanged. Action results are also written to a shared results cache, and IsValid checks
 * keys against it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.BestPractices.BestPracticeScheduler;
using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.DrateVio.Lib.Services;
using CalnoRix.DrateVio.Lib.Caching;
using CalnoRix.DrateVio.Lib.Evaluation;
using CalnoRix.DrateVio.Lib.Execution;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.BestPractices.Repository.BehaviorsTypes;
using CalnoRix.Configuration;




namespace CalnoRix.ZalriVio.Client.BestPractices.Repository
{
#pragma warning disable CS0067
    public class BestPracticeRepository : IBestPracticeRepository
    {
        #region Members

        /// <summary>
        /// One static logger for the class, named after the declaring type through reflection.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Taken from the service directory in the constructor. It is written by
        /// OnGARVIDEXActionDone and queried by IsValid.
        /// </summary>
        private IAVTResultsCache m_garvidexResultsCache;
        private IBestPracticeConfiguration m_bestPracticeConfig = null;
        /// <summary>
        /// Only its Disposed event is used, to unsubscribe from the configuration events when the
        /// engine goes away.
        /// </summary>
        private paConsoleEngine m_engine = null;
        /// <summary>
        /// Replaced by a new instance, together with m_checklistRepository, every time the public
        /// configuration is loaded or unloaded.
        /// </summary>
        private GARVIDEXRepository m_garvidexRepository = null;
        private ChecklistRepository m_checklistRepository = null;
        private BPScheduler m_bpScheduler = null;
        private BPBehaviorClientFactory m_bpBehaviorFactory = null;

        #endregion Members

        #region Events

        /// <summary>
        /// Raised with the same event args the configuration sent, and only after a local
        /// repository change has completed without throwing.
        /// </summary>
        public event EventHandler<BPConfigurationUpdateEventArgs> RepositoryChanged;
        void OnRepositoryChanged(BPConfigurationUpdateEventArgs e)
        {
            if (RepositoryChanged != null)
            {
                RepositoryChanged(this, e);
            }
        }

        /// <summary>
        /// Raised at the end of a public configuration load, once the local repositories have been
        /// filled.
        /// </summary>
        public event EventHandler PublicConfigurationLoaded;
        void OnPublicConfigurationLoaded()
        {
            if (PublicConfigurationLoaded != null)
            {
                PublicConfigurationLoaded(this, EventArgs.Empty);
            }
        }




        #endregion

        #region Ctor

        public BestPracticeRepository()
        {
            // The remaining collaborators are not set here. Until they are, the handler wiring and
            // the pass-through methods have nothing to work with.
            m_garvidexResultsCache = CalnoRix.Services.ServiceDirector.GetService<IAVTResultsCache>();
           
        }

        #endregion

        #region Helper Methods

        public void BindToZalriVio(paConsoleEngine engine)
        {
            
        }

        /// <summary>
        /// Returns early while m_bestPracticeConfig is null. Each call adds another subscription,
        /// so calling it twice makes every handler run twice per event. The engine's Disposed
        /// subscription is added only when m_engine is set.
        /// </summary>
        private void AddBestPracticeConfigHandlers()
        {
            if (m_bestPracticeConfig == null)
            {
                return;
            }

            m_bestPracticeConfig.PublicConfigurationLoaded += new EventHandler(OnPublicConfigurationLoaded);
            m_bestPracticeConfig.PublicConfigurationUnloaded += new EventHandler(OnPublicConfigurationUnloaded);

            m_bestPracticeConfig.CommonConfigurationLoaded += new EventHandler(OnCommonConfigurationLoaded);
            m_bestPracticeConfig.CommonConfigurationUnloaded += new EventHandler(OnCommonConfigurationUnloaded);


            m_bestPracticeConfig.GARVIDEXAssociationUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXAssociationUpdate);
            m_bestPracticeConfig.GARVIDEXAssociationBehaviorsUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXAssociationBehaviorsUpdate);
            m_bestPracticeConfig.GARVIDEXRecordAssociationUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXRecordAssociationUpdate);

            m_bestPracticeConfig.GARVIDEXRecordAssociationBehaviorsUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXRecordAssociationBehaviorsUpdate);

            m_bestPracticeConfig.GARVIDEXUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXUpdate);
            m_bestPracticeConfig.GARVIDEXBehaviorsUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXBehaviorsUpdate);
            m_bestPracticeConfig.ChecklistAssociationUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistAssociationUpdate);
            m_bestPracticeConfig.ChecklistAssociationBehaviorsUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistAssociationBehaviorsUpdate);
            m_bestPracticeConfig.ChecklistUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistUpdate);
            m_bestPracticeConfig.ChecklistBehaviorsUpdate += new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistBehaviorsUpdate);


            if (m_engine == null)
                return;

            m_engine.Disposed += new EventHandler(OnPaConsoleEngineDisposed);
        }

        /// <summary>
        /// Unsubscribing with newly built delegates works because delegates compare equal when they
        /// have the same target and method. Like the subscription method, it skips the engine when
        /// m_engine is null.
        /// </summary>
        void RemoveBestPracticeConfigHandlers()
        {
            if (m_bestPracticeConfig == null)
                return;

            m_bestPracticeConfig.PublicConfigurationLoaded -= new EventHandler(OnPublicConfigurationLoaded);
            m_bestPracticeConfig.PublicConfigurationUnloaded -= new EventHandler(OnPublicConfigurationUnloaded);

            m_bestPracticeConfig.CommonConfigurationLoaded -= new EventHandler(OnCommonConfigurationLoaded);
            m_bestPracticeConfig.CommonConfigurationUnloaded -= new EventHandler(OnCommonConfigurationUnloaded);


            m_bestPracticeConfig.GARVIDEXAssociationUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXAssociationUpdate);
            m_bestPracticeConfig.GARVIDEXAssociationBehaviorsUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXAssociationBehaviorsUpdate);
            m_bestPracticeConfig.GARVIDEXRecordAssociationUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXRecordAssociationUpdate);
            

            m_bestPracticeConfig.GARVIDEXRecordAssociationBehaviorsUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXRecordAssociationBehaviorsUpdate);

            m_bestPracticeConfig.GARVIDEXUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXUpdate);
            m_bestPracticeConfig.GARVIDEXBehaviorsUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnGARVIDEXBehaviorsUpdate);
            m_bestPracticeConfig.ChecklistAssociationUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistAssociationUpdate);
            m_bestPracticeConfig.ChecklistAssociationBehaviorsUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistAssociationBehaviorsUpdate);
            m_bestPracticeConfig.ChecklistUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistUpdate);
            m_bestPracticeConfig.ChecklistBehaviorsUpdate -= new EventHandler<BPConfigurationUpdateEventArgs>(OnChecklistBehaviorsUpdate);



            if (m_engine == null)
                return;

            m_engine.Disposed -= new EventHandler(OnPaConsoleEngineDisposed);
        }

        /// <summary>
        /// Detaches from the configuration once the engine is disposed, so later configuration
        /// events no longer reach this instance.
        /// </summary>
        private void OnPaConsoleEngineDisposed(object sender, EventArgs e)
        {
            RemoveBestPracticeConfigHandlers();
        }

        /// <summary>
        /// On a Remove event only e.CLId is needed, so nothing is fetched. For the other update
        /// types the settings are fetched by CLId. If no ChecklistSettings is found, the handler
        /// returns without raising RepositoryChanged. An update type outside the three cases still
        /// raises RepositoryChanged.
        /// </summary>
        void OnChecklistUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistSettings checklist = null;

            if (e.UpdateType != BPConfigurationUpdateType.Remove)
            {
                // This fetch is outside the try block, so an exception here propagates to the code
                // that raised the event instead of being logged.
                object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.Checklist, null, e.CLId);
                if (updatedObj == null || !(updatedObj is ChecklistSettings))
                    return;

                checklist = updatedObj as ChecklistSettings;
            }

            try
            {
                switch (e.UpdateType)
                {
                    case BPConfigurationUpdateType.Add:
                        {
                            m_checklistRepository.AddChecklist(checklist);
                            break;
                        }
                    case BPConfigurationUpdateType.Remove:
                        {
                            m_checklistRepository.RemoveChecklist(e.CLId);
                            break;
                        }
                    case BPConfigurationUpdateType.Update:
                        {
                            m_checklistRepository.EditChecklist(checklist);
                            break;
                        }

                }

                // Skipped when the repository call throws, so subscribers are only told about
                // changes that were applied.
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist update recieved.", ex);
            }

        }

        /// <summary>
        /// Fetches the checklist for every update type, including Remove, and only refreshes its
        /// behaviors in the checklist repository.
        /// </summary>
        void OnChecklistBehaviorsUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistSettings checklist = null;

            object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.Checklist, null, e.CLId);
            if (updatedObj == null || !(updatedObj is ChecklistSettings))
                return;

            checklist = updatedObj as ChecklistSettings;

            try
            {
                m_checklistRepository.UpdateChecklistBehaviors(checklist);
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist update recieved.", ex);
            }
        }

        /// <summary>
        /// Checklist associations are identified by a composite key built from e.RecordId and
        /// e.CLId. That key is used both to fetch the association and to remove it.
        /// </summary>
        void OnChecklistAssociationUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistAssociation checklistAssociation = null;

            if (e.UpdateType != BPConfigurationUpdateType.Remove)
            {
                object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.ChecklistAssociation, null, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
                if (updatedObj == null || !(updatedObj is ChecklistAssociation))
                    return;

                checklistAssociation = updatedObj as ChecklistAssociation;
            }

            try
            {
                switch (e.UpdateType)
                {
                    case BPConfigurationUpdateType.Add:
                        {
                            m_checklistRepository.AddCheckListAssociation(checklistAssociation);
                            break;
                        }
                    case BPConfigurationUpdateType.Remove:
                        {
                            // The removal gets the checklist id, the record id and the composite
                            // key, because the association is indexed by record as well as by key.
                            m_checklistRepository.RemoveChecklistAssociation(e.CLId, e.RecordId, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
                            break;
                        }
                    case BPConfigurationUpdateType.Update:
                        {
                            m_checklistRepository.EditChecklistAssociation(checklistAssociation);
                            break;
                        }
                }

                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        /// <summary>
        /// Behavior-only counterpart of the association update. It always fetches the association,
        /// and it returns without raising any event when the association is missing.
        /// </summary>
        void OnChecklistAssociationBehaviorsUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistAssociation checklistAssociation = null;

            object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.ChecklistAssociation, null, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
            if (updatedObj == null || !(updatedObj is ChecklistAssociation))
                return;

            checklistAssociation = updatedObj as ChecklistAssociation;

            try
            {
                m_checklistRepository.UpdateChecklistAssociationBehaviors(checklistAssociation);
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        /// <summary>
        /// GARVIDEX objects are fetched by e.GARVIDEXId alone, with no checklist id. Removal needs
        /// only that id.
        /// </summary>
        void OnGARVIDEXUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            GARVIDEXSettings garvidex = null;

            if (e.UpdateType != BPConfigurationUpdateType.Remove)
            {
                object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.Garvidex, e.GARVIDEXId, null);
                if (updatedObj == null || !(updatedObj is GARVIDEXSettings))
                    return;

                garvidex = updatedObj as GARVIDEXSettings;
            }

            try
            {
                switch (e.UpdateType)
                {
                    case BPConfigurationUpdateType.Add:
                        {
                            m_garvidexRepository.Add(garvidex);
                            break;
                        }
                    case BPConfigurationUpdateType.Remove:
                        {
                            m_garvidexRepository.Remove(e.GARVIDEXId);
                            break;
                        }
                    case BPConfigurationUpdateType.Update:
                        {
                            m_garvidexRepository.Edit(garvidex);
                            break;
                        }
                }

                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during GARVIDEX update recieved.", ex);
            }
        }

        /// <summary>
        /// Replaces only the behaviors of an existing GARVIDEX entry locally, through
        /// EditBehaviors.
        /// </summary>
        void OnGARVIDEXBehaviorsUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            GARVIDEXSettings garvidex = null;

            object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.Garvidex, e.GARVIDEXId, null);
            if (updatedObj == null || !(updatedObj is GARVIDEXSettings))
                return;

            garvidex = updatedObj as GARVIDEXSettings;

            try
            {
                m_garvidexRepository.EditBehaviors(garvidex);
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during GARVIDEX update recieved.", ex);
            }
        }

        /// <summary>
        /// A GARVIDEX association belongs to a checklist, so it is fetched by GARVIDEX id plus
        /// checklist id and applied to the checklist repository, not the GARVIDEX repository.
        /// </summary>
        void OnGARVIDEXAssociationUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            GARVIDEXAssociationSettings garvidexAssociationSettings = null;
            if (e.UpdateType != BPConfigurationUpdateType.Remove)
            {
                object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.GarvidexAssociation, e.GARVIDEXId, e.CLId);
                if (updatedObj == null || !(updatedObj is GARVIDEXAssociationSettings))
                    return;

                garvidexAssociationSettings = updatedObj as GARVIDEXAssociationSettings;
            }

            try
            {
                switch (e.UpdateType)
                {
                    case BPConfigurationUpdateType.Add:
                        {
                            m_checklistRepository.AddGARVIDEXAssociation(garvidexAssociationSettings);
                            break;
                        }
                    case BPConfigurationUpdateType.Remove:
                        {
                            m_checklistRepository.RemoveGARVIDEXAssociation(e.CLId, e.GARVIDEXId);
                            break;
                        }
                    case BPConfigurationUpdateType.Update:
                        {
                            m_checklistRepository.EditGARVIDEXAssociation(garvidexAssociationSettings);
                            break;
                        }
                }

                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        /// <summary>
        /// Fetches the association by the same GARVIDEX and checklist ids as the update handler and
        /// refreshes only its behaviors.
        /// </summary>
        void OnGARVIDEXAssociationBehaviorsUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            GARVIDEXAssociationSettings garvidexAssociationSettings = null;

            object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.GarvidexAssociation, e.GARVIDEXId, e.CLId);
            if (updatedObj == null || !(updatedObj is GARVIDEXAssociationSettings))
                return;

            garvidexAssociationSettings = updatedObj as GARVIDEXAssociationSettings;

            try
            {
                m_checklistRepository.UpdateGarvidexAssociationBehaviors(garvidexAssociationSettings);
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        /// <summary>
        /// Record-level GARVIDEX associations come back as a ChecklistAssociation, fetched by
        /// GARVIDEX id plus the record/checklist composite key. The whole association is then
        /// re-applied through the same checklist association methods as
        /// OnChecklistAssociationUpdate.
        /// </summary>
        void OnGARVIDEXRecordAssociationUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistAssociation checklistAssociation = null;
            if (e.UpdateType != BPConfigurationUpdateType.Remove)
            {
                object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.GarvidexRecordAssociation, e.GARVIDEXId, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
                if (updatedObj == null || !(updatedObj is ChecklistAssociation))
                    return;

                checklistAssociation = updatedObj as ChecklistAssociation;
            }

            try
            {
                switch (e.UpdateType)
                {
                    case BPConfigurationUpdateType.Add:
                        {
                            m_checklistRepository.AddCheckListAssociation(checklistAssociation);
                            break;
                        }
                    case BPConfigurationUpdateType.Remove:
                        {
                            m_checklistRepository.RemoveChecklistAssociation(e.CLId, e.RecordId, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
                            break;
                        }
                    case BPConfigurationUpdateType.Update:
                        {
                            m_checklistRepository.EditChecklistAssociation(checklistAssociation);
                            break;
                        }
                }

                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        /// <summary>
        /// Uses the same lookup as the record association update and then refreshes the behaviors
        /// of the whole checklist association.
        /// </summary>
        void OnGARVIDEXRecordAssociationBehaviorsUpdate(object sender, BPConfigurationUpdateEventArgs e)
        {
            ChecklistAssociation checklistAssociation = null;

            object updatedObj = m_bestPracticeConfig.GetConfigObject(BPConfigurationUpdateSource.GarvidexRecordAssociation, e.GARVIDEXId, ChecklistAssociation.GetChecklistAssociationKey(e.RecordId, e.CLId));
            if (updatedObj == null || !(updatedObj is ChecklistAssociation))
                return;

            checklistAssociation = updatedObj as ChecklistAssociation;

            try
            {
                m_checklistRepository.UpdateChecklistAssociationBehaviors(checklistAssociation);
                OnRepositoryChanged(e);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during checklist association update recieved.", ex);
            }
        }

        void OnCommonConfigurationUnloaded(object sender, EventArgs e)
        {
            
        }

        void OnCommonConfigurationLoaded(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Leaves two empty repositories in place of the loaded ones, so reads return no checklists
        /// or GARVIDEX items. RepositoryChanged is not raised.
        /// </summary>
        void OnPublicConfigurationUnloaded(object sender, EventArgs e)
        {
            try
            {
                m_garvidexRepository = new GARVIDEXRepository(this);

                m_checklistRepository = new ChecklistRepository(this);
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during unloading best practice configuration.", ex);
            }
        }

        /// <summary>
        /// Starts from empty repositories and fills them in a fixed order: GARVIDEX items, then
        /// checklists, then checklist associations. Associations are added last, after every
        /// checklist is present. A null collection is skipped. If any add throws, the remaining
        /// items are not loaded, the partly filled repositories stay in place, and
        /// PublicConfigurationLoaded is not raised.
        /// </summary>
        void OnPublicConfigurationLoaded(object sender, EventArgs e)
        {
            try
            {
                m_garvidexRepository = new GARVIDEXRepository(this);

                m_checklistRepository = new ChecklistRepository(this);


                KeyedConfigurationCollection<GARVIDEXSettings> garvidexCollection = m_bestPracticeConfig.GetGARVIDEXSettingsCollection();
                if (garvidexCollection != null)
                {
                    foreach (GARVIDEXSettings garvidexItem in garvidexCollection.Values)
                    {
                        m_garvidexRepository.Add(garvidexItem);
                    }
                }

                KeyedConfigurationCollection<ChecklistSettings> checklistCollection = m_bestPracticeConfig.GetChecklistSettingsCollection();
                if (checklistCollection != null)
                {
                    foreach (ChecklistSettings checklistItem in checklistCollection.Values)
                    {
                        m_checklistRepository.AddChecklist(checklistItem);
                    }
                }

                KeyedConfigurationCollection<ChecklistAssociation> checklistAssociationCollection = m_bestPracticeConfig.GetChecklistAssociationCollection();
                if (checklistAssociationCollection != null)
                {
                    foreach (ChecklistAssociation checklistAssociationItem in checklistAssociationCollection.Values)
                    {
                        m_checklistRepository.AddCheckListAssociation(checklistAssociationItem);
                    }
                }



                // Calls the parameterless overload, which raises this class's own
                // PublicConfigurationLoaded event.
                OnPublicConfigurationLoaded();
            }
            catch (Exception ex)
            {
                Logger.Error("An error occurred during loading best practice configuration.", ex);
            }

        }

        #endregion

        #region IBestPracticeRepository Members

        #region IBestPracticeManagment Members

        /// <summary>
        /// These methods write to the configuration only. In this class, the local repositories
        /// change only when the configuration raises the update events handled above.
        /// </summary>
        public void AddCheckList(ChecklistSettings checklist)
        {
            m_bestPracticeConfig.AddCheckList(checklist);
        }

        public void AddGARVIDEX(GARVIDEXSettings garvidex)
        {
            m_bestPracticeConfig.AddGARVIDEX(garvidex);
        }

        public void AddCheckListAssociation(ChecklistAssociation checklistAssociation)
        {
            m_bestPracticeConfig.AddCheckListAssociation(checklistAssociation);
        }

        public void AddGARVIDEXAssociation(string checklistId, GARVIDEXAssociationSettings garvidexAssociationSettings)
        {
            m_bestPracticeConfig.AddGARVIDEXAssociation(checklistId, garvidexAssociationSettings);
        }

        public void AddGARVIDEXAssociationOnRecord(string checklistAssociationId, GARVIDEXRecordAssoication garvidexRecordAssociation)
        {
            m_bestPracticeConfig.AddGARVIDEXAssociationOnRecord(checklistAssociationId, garvidexRecordAssociation);
        }

        public void RemoveCheckList(string id)
        {
            m_bestPracticeConfig.RemoveCheckList(id);
        }

        public void RemoveGARVIDEX(string id)
        {
            m_bestPracticeConfig.RemoveGARVIDEX(id);
        }

        public void RemoveCheckListAssociation(string checklistAssociationId)
        {
            m_bestPracticeConfig.RemoveCheckListAssociation(checklistAssociationId);
        }

        public void RemoveCheckListAssociationOnRecord(string recordId)
        {
            m_bestPracticeConfig.RemoveCheckListAssociationOnRecord(recordId);
        }

        public void RemoveGARVIDEXAssociation(string recordId, string checklistId)
        {
            m_bestPracticeConfig.RemoveGARVIDEXAssociation(recordId, checklistId);
        }

        public void RemoveGARVIDEXAssociationOnRecord(string checklistAssociationId, string garvidexRecordAssociationId)
        {
            m_bestPracticeConfig.RemoveGARVIDEXAssociationOnRecord(checklistAssociationId, garvidexRecordAssociationId);
        }

        /// <summary>
        /// The local item with the same id is looked up and handed to checklist.Update before its
        /// Settings are sent to the configuration. The configuration therefore receives settings
        /// already combined with the current local state.
        /// </summary>
        public void UpdateCheckList(ChecklistItem checklist)
        {
            ChecklistItem oldChecklist;
            this.m_checklistRepository.TryGetchecklist(checklist.Id, out oldChecklist);
            checklist.Update(oldChecklist);
            this.m_bestPracticeConfig.UpdateCheckList(checklist.Settings);
        }

        public void UpdateGARVIDEX(GARVIDEXItem garvidex)
        {
            this.m_bestPracticeConfig.UpdateGARVIDEX(garvidex.Settings);
        }

        /// <summary>
        /// Same pattern as UpdateCheckList, using the local checklist association looked up by id.
        /// </summary>
        public void UpdateCheckListAssociation(ChecklistAssociationItem checklistAssociation)
        {
            ChecklistAssociationItem oldChecklistAssociation;
            this.m_checklistRepository.TryGetChecklistAssociation(checklistAssociation.Id, out oldChecklistAssociation);
            checklistAssociation.Update(oldChecklistAssociation);
            this.m_bestPracticeConfig.UpdateCheckListAssociation(checklistAssociation.Settings);
        }

        /// <summary>
        /// Needs the checklist to exist locally and to hold AssociationId in DirectAssociations, or
        /// the lookup and the indexer fail before anything reaches the configuration.
        /// </summary>
        public void UpdateGARVIDEXAssociation(string checklistId, GARVIDEXAssociationItem garvidexAssociation)
        {
            ChecklistItem checklistItem;
            this.m_checklistRepository.TryGetchecklist(checklistId, out checklistItem);
            garvidexAssociation.Update(checklistItem.DirectAssociations[garvidexAssociation.AssociationId]);
            this.m_bestPracticeConfig.UpdateGARVIDEXAssociation(checklistId, garvidexAssociation.Settings);
        }

        /// <summary>
        /// Needs the checklist association to exist locally and to hold the association id in
        /// GARVIDEXAssociationItems. Otherwise the indexer throws.
        /// </summary>
        public void UpdateGARVIDEXAssociationOnRecord(string checklistAssociationId, GARVIDEXRecordAssociationItem garvidexRecordAssociation)
        {
            ChecklistAssociationItem chItem;
            this.m_checklistRepository.TryGetChecklistAssociation(checklistAssociationId, out chItem);
            garvidexRecordAssociation.Update(chItem.GARVIDEXAssociationItems[garvidexRecordAssociation.AssociationId]);
            this.m_bestPracticeConfig.UpdateGARVIDEXAssociationOnRecord(checklistAssociationId, garvidexRecordAssociation.Settings);
        }

        public bool IsGARVIDEXNameExist(string name)
        {
            return this.m_bestPracticeConfig.IsGARVIDEXNameExist(name);
        }

        public bool IsChecklistNameExist(string name)
        {
            return this.m_bestPracticeConfig.IsChecklistNameExist(name);
        }

        #endregion

        /// <summary>
        /// Returns the checklist repository's flat view, not a nested structure.
        /// </summary>
        public Collection<ChecklistItem> GetChecklistCollection()
        {
            return this.m_checklistRepository.GetChecklistFlatCollection();
        }

        public Collection<GARVIDEXItem> GetGARVIDEXCollection()
        {
            return this.m_garvidexRepository.GetGARVIDEXCollection();
        }

        public bool TryGetGARVIDEX(string id, out GARVIDEXItem garvidex)
        {
            return this.m_garvidexRepository.TryGetGARVIDEX(id, out garvidex);
        }

        public bool TryGetchecklist(string id, out ChecklistItem ckl)
        {
            return this.m_checklistRepository.TryGetchecklist(id, out ckl);
        }

        public bool TryGetRecordChecklistAssociations(string recordId, out Dictionary<string, ChecklistAssociationItem> dict)
        {
            return this.m_checklistRepository.TryGetRecordChecklistAssociations(recordId, out dict);
        }

        public bool TryGetChecklistAssociation(string cklAssociationId, out ChecklistAssociationItem cklItem)
        {
            return this.m_checklistRepository.TryGetChecklistAssociation(cklAssociationId, out cklItem);
        }

        /// <summary>
        /// The cache key is built from the action's properties. A result is cached only when the
        /// property bag has both "EvaluationResultItem" and "ValidityMinutes". For example, a
        /// ValidityMinutes value of 15 caches the result with a validity of 15. If either property
        /// is missing, nothing is cached.
        /// </summary>
        public void OnGARVIDEXActionDone(paAction oAction) 
        {
            GarvidexCacheItemKey key = GARVIDEXExecutionContext.CreateGarvidexCacheKey(new GARVIDEXPropertyCollection(oAction));
            // One variable is reused for both property lookups, so after the second lookup it
            // holds ValidityMinutes, not the evaluation result.
            ActionProperty prop;

            if(oAction.PropertyBag.TryGetValue("EvaluationResultItem",out prop))
            {
                EvaluationResultItem evaluationResult = prop.GetValueAs<EvaluationResultItem>();

                int validityMinutes = 0;

                if (oAction.PropertyBag.TryGetValue("ValidityMinutes", out prop))
                {
                    validityMinutes = prop.GetValueAs<int>();

                    this.m_garvidexResultsCache.AddToCache(new GarvidexCacheItem() { Key = key, Result = evaluationResult }, validityMinutes);
                }
            }
        }

        /// <summary>
        /// Returns whether the cache reports an entry for the key. The cached item itself is
        /// discarded.
        /// </summary>
        public bool IsValid(GarvidexCacheItemKey key)
        {
            GarvidexCacheItem CachedItem;
            return m_garvidexResultsCache.IsExistInCache(key, out CachedItem);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only the scheduler is disposed, and any exception is logged rather than rethrown. The
        /// event subscriptions stay in place.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.m_bpScheduler.Dispose();

            }
            catch (Exception ex)
            {
                Logger.Error("Error while dispose Best Practice repository.", ex);
            }

        }

        #endregion


        #region Implementation of IBestPracticeClientManagment

        /// <summary>
        /// Serves the CreateBehavior calls that BPRepositoryBaseItem.RefreshBehaviors makes through
        /// IBestPracticeRepository when this instance is its repository. The work is done by
        /// m_bpBehaviorFactory.
        /// </summary>
        public BPBehavior CreateBehavior(int id, string val)
        {
            return this.m_bpBehaviorFactory.CreateBehavior(id, val);
        }

        #endregion

#pragma warning restore CS0067
    }
}
