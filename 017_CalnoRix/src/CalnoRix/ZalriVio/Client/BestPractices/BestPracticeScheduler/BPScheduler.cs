/*
 * Builds and tracks best-practice test candidates. For a checklist it pairs every checklist
 * association with every GARVIDEX association and every resource related to the associated record.
 * It stores one candidate for each such pair and resource, keyed by the candidate's Key, under a
 * shared lock. Initialize must run first to set the lock, repository and results cache, subscribe
 * to the repository's configuration-loaded event and create the background evaluator runspace.
 * BindToZalriVio must then supply the engine before resources are looked up or tests are queued.
 * Each candidate gets a behavior set merged from five layers, and running a test queues an engine
 * operation with a property bag built from the candidate. Dispose detaches all candidates and
 * releases the delayed task and the runspace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Common.Runspace;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Threading.Runspaces;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.BestPractices.Repository;
using CalnoRix.DrateVio.Lib.QueryDataSource;
using CalnoRix.Configuration.Lib;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.DrateVio.Lib.Rules;
using CalnoRix.DrateVio.Lib;
using CalnoRix.ZalriVio.BestPractices.Studio.Controls.ChecklistPickerControl;
using System.Data;
using CalnoRix.DrateVio.Lib.GARVIDEX;
using paStudioUI.Utils;
using CalnoRix.DrateVio.Studio.UI.Controls.RuleDescriptor;
using CalnoRix.DrateVio.Lib.Caching;
using CalnoRix.Configuration.Lib.PublicConfigurationLock;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.SecondarySessionService.Message;
using CalnoRix.DrateVio.Lib.Behaviors;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Client.BestPractices.Scheduler;
using CalnoRix.ZalriVio.Client.BestPractices.GARVIDEX;

namespace CalnoRix.ZalriVio.Client.BestPractices.BestPracticeScheduler
{
    public class BPScheduler : IDisposable
    {

        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.BestPractices.BPScheduler");

        private IBestPracticeRepository _bestPracticeRepository;
        private IAVTResultsCache _garvidexResultsCache;
        private paConsoleEngine _zalriVioEngine;
        /// <summary>
        /// Guards _pendingTests; AddCandidate, RemoveCandidate and RemoveAllCandidates all take it.
        /// Initialize creates it, so those methods depend on Initialize having run.
        /// </summary>
        private object _lock;
        /// <summary>
        /// Pending candidates, keyed by their cache key. Adding a candidate whose key is already
        /// present replaces the stored one.
        /// </summary>
        private Dictionary<GarvidexCacheItemKey, BPTestCandidate> _pendingTests;
        /// <summary>
        /// Created in Initialize, handed to every candidate, and disposed in Dispose.
        /// </summary>
        private BackgroundWorkerRunspace _garvidexEvaluatorRunspace;
        private DelayedTaskExecuter _delayedSchedulingTask;

        /// <summary>
        /// Must run before candidates are added, since it creates the lock they use, and before
        /// Dispose, which releases the runspace created here.
        /// </summary>
        internal void Initialize(IAVTResultsCache garvidexResultsCache, IBestPracticeRepository repository)
        {
            _lock = new object();
            _bestPracticeRepository = repository;
            _garvidexResultsCache = garvidexResultsCache;

            _bestPracticeRepository.PublicConfigurationLoaded += _checklistRepository_PublicConfigurationLoaded;
            _garvidexEvaluatorRunspace =
                CalnoRix.Threading.RunspaceFactory.Create<BackgroundWorkerRunspace>("Best Practice Scheduler - evaluator");

        }

        void _checklistRepository_PublicConfigurationLoaded(object sender, EventArgs e)
        {
            OnConfigurationLoad();
        }

        /// <summary>
        /// Supplies the engine that GetResources, TestChecklist and RunTest dereference, so it must
        /// be bound before any of them runs.
        /// </summary>
        public void BindToZalriVio(paConsoleEngine engine)
        {
            _zalriVioEngine = engine;
        }

        public void OnConfigurationLoad()
        {
        }

        private void SetLastTestTime(BPTestCandidate test)
        {
            // Stamps local time, not UTC.
            test.SetLastTestTime(DateTime.Now);
        }

        /// <summary>
        /// Get resouce records associated with the specified checklist association
        /// </summary>
        /// <param name="checklistAssociation"></param>
        /// <returns></returns>
        private IEnumerable<paRepositoryRecord> GetResources(ChecklistAssociationItem checklistAssociation)
        {
            // If the folder tree cannot find the record id, an empty list is returned and this
            // checklist association contributes no candidates.
            var checklistRecord = _zalriVioEngine.FolderTree.FindRecordByGuid(checklistAssociation.RecordId);

            if (checklistRecord == null)
            {
                return new List<paRepositoryRecord>();
            }

            ChecklistItem checklist;

            if (!_bestPracticeRepository.TryGetchecklist(checklistAssociation.ChecklistId, out checklist))
            {
                return new List<paRepositoryRecord>();
            }

            // Computer checklists look for machines; every other resource type looks for
            // processes.
            var entityType = (checklist.ResourceType == GARVIDEXResourceType.Computer) ? eEntityType.Machine : eEntityType.Process;

            //relation traversal will return all level, starting from the given record 
            return new List<paRepositoryRecord>(
                     _zalriVioEngine.GetProvider<IRelatedEntitiesProvider>().GetRelatedEntities(checklistRecord, entityType, RelationTraversalModes.UpAndDown).Cast<paRepositoryRecord>());
        }

        /// <summary>
        /// Builds one candidate for each checklist association, GARVIDEX association and related
        /// resource. Associations whose GARVIDEX is not in the repository are skipped.
        /// </summary>
        private void TestChecklist(ChecklistItem checklist)
        {
            // Both association sets are copied to arrays before looping, so the loops run over a
            // snapshot of the values.
            var checklistAssociations = checklist.ChecklistAssociations.Values.ToArray();

            var garvidexAssociations = checklist.DirectAssociations.Values.ToArray();

            foreach (var checklistAssociation in checklistAssociations)
            {
                foreach (var garvidexAssociation in garvidexAssociations)
                {
                    // Behaviors are merged once per checklist/GARVIDEX association pair. The same
                    // collection is then shared by every candidate built for that pair's
                    // resources.
                    var behaviors = SetBehaviors(garvidexAssociation, checklist, checklistAssociation);
                    // The candidate count is the product of the three loops. For example, 2
                    // checklist associations, 3 GARVIDEX associations and 4 related resources give
                    // up to 24 candidates. There are fewer when a GARVIDEX id is missing from the
                    // repository or when keys coincide.
                    foreach (var resourceRecord in GetResources(checklistAssociation))
                    {
                        GARVIDEXItem garvidex;
                        if (_bestPracticeRepository.TryGetGARVIDEX(garvidexAssociation.GARVIDEXSettingsId, out garvidex))
                        {
                            var candidate = new BPTestCandidate(garvidex, garvidexAssociation, checklistAssociation, resourceRecord, behaviors, _zalriVioEngine, _garvidexEvaluatorRunspace, _bestPracticeRepository,
                                checklist.ResourceType);
                            AddCandidate(candidate);

                        }
                    }
                }
            }
        }

        void candidate_AfterValidateReadyToRun(object sender, EventArgs e)
        {
            var candidate = sender as BPTestCandidate;

            if (candidate == null)
            {
                return;
            }

            if (candidate.ReadyToRun == false)
            {
                return;
            }
        }

        /// <summary>
        /// Get list of behavior per specific GARVIDEX assiciation, the order is very importance
        /// </summary>
        /// <param name="garvidexAssociation"></param>
        /// <returns></returns>
        public BPBehaviorCollection SetBehaviors(GARVIDEXAssociationItem garvidexAssociation, ChecklistItem ckl, ChecklistAssociationItem cla)
        {
            // Layers are applied from broadest to most specific: GARVIDEX defaults, GARVIDEX
            // association, checklist, checklist association, and then the checklist association's
            // per-GARVIDEX entries. Each layer writes by BehaviorId, so a later layer replaces an
            // earlier one. For example, a Timeout set on the GARVIDEX and again on the checklist
            // ends up with the checklist's value, unless a later layer also sets it.
            BPBehaviorCollection behaviors = new BPBehaviorCollection();

            GARVIDEXItem garvidex;
            // If the GARVIDEX id is not in the repository, no layer is applied and an empty
            // collection is returned, even when the checklist or its associations define
            // behaviors.
            if (_bestPracticeRepository.TryGetGARVIDEX(garvidexAssociation.GARVIDEXSettingsId, out garvidex))
            {
                foreach (var behavior in garvidex.BehaviorsCollection.Values)
                {
                    // Each entry is the Clone() result cast with as, so a clone that is not a
                    // BPBehavior is stored as null.
                    behaviors[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                }

                foreach (var behavior in garvidexAssociation.BehaviorsCollection.Values)
                {
                    behaviors[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                }

                foreach (var behavior in ckl.BehaviorsCollection.Values)
                {
                    behaviors[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                }

                foreach (var behavior in cla.BehaviorsCollection.Values)
                {
                    behaviors[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                }

                foreach (var recordAssociation in cla.GARVIDEXAssociationItems.Values)
                {
                    // The GARVIDEX id is matched case-insensitively.
                    if (String.Compare(recordAssociation.GarvidexId, garvidexAssociation.GARVIDEXSettingsId, true) == 0)
                    {
                        foreach (var behavior in recordAssociation.BehaviorsCollection.Values)
                        {
                            behaviors[behavior.BehaviorId] = behavior.Clone() as BPBehavior;
                        }
                    }
                }

            }

            return behaviors;
        }


        private void RunTest(BPTestCandidate test)
        {
            var actionParameters = GetActionPropertyBag(test);

            // The operation targets only the candidate's resource record and uses the candidate's
            // InstructionId.
            _zalriVioEngine.ActionManager.AddOperation(test.InstructionId, new[] { test.ResourceRecord }, actionParameters);
        }

        private ActionPropertyBag GetActionPropertyBag(BPTestCandidate candidate)
        {
            try
            {
                // The property bag template comes from a fixed instruction id that does not depend
                // on the candidate.
                var instruction =
                    InstructionFactory.CreateFactory()
                                      .GetInstruction("D977AEAB-0138-4FAD-992D-C362CA39EE67");

                // Create default actionPropertyBag
                var actionPropertyBag = instruction.GetActionEventHandler().CreateDefaultActionPropertyBag();

                actionPropertyBag.TrySetValue("TemplateId", candidate.GARVIDEX.TemplateId);

                // Alternate credential values are added only when the candidate reports
                // HasAltCreds; otherwise the bag's defaults stay.
                if (candidate.HasAltCreds)
                {
                    actionPropertyBag.TrySetValue("HasCredentials", true);
                    actionPropertyBag.TrySetValue("AltDomain", candidate.Creds.UserDomain);
                    actionPropertyBag.TrySetValue("AltPassword", candidate.Creds.Password);
                    actionPropertyBag.TrySetValue("AltUser", candidate.Creds.UserName);
                }

                actionPropertyBag.TrySetValue("GARVIDEXId", candidate.GARVIDEX.Id);
                actionPropertyBag.TrySetValue("ChecklistId", candidate.CLA.ChecklistId);

                actionPropertyBag.TrySetValue("EvaluationRulesXML", candidate.GARVIDEX.GetGarvidexRulesCollection());
                actionPropertyBag.TrySetValue("InputStringDictionary", new GarvidexParametersObject(candidate.GARVIDEX.TemplateId, candidate.GARVIDEX.InputStringDictionary));
                actionPropertyBag.TrySetValue("RecordId", candidate.ResourceRecordId);
                actionPropertyBag.TrySetValue("TargetAgentId", candidate.TargetRecordId);
                // Integer division truncates here: a 150-second timeout becomes 2 minutes, and
                // anything under 60 seconds becomes 0.
                actionPropertyBag.TrySetValue("TimeoutMinutes", candidate.TimeoutInSeconds / 60);
                actionPropertyBag.TrySetValue("ValidityMinutes", candidate.VaildityInMinutes);
                return actionPropertyBag;
            }
            catch (Exception ex)
            {
                // Any failure while building the bag is logged and an empty bag is returned, so
                // RunTest still queues the operation.
                Log.Error("An error occurred during Create Property Bag.", ex);
                return new ActionPropertyBag();
            }
        }

        /// <summary>
        /// Add a candidate for scheduled run if not exist
        /// </summary>
        /// <param name="candidate"></param>
        private void AddCandidate(BPTestCandidate candidate)
        {
            lock (_lock)
            {
                _pendingTests[candidate.Key] = candidate;
                // The candidate's ready-to-run event is subscribed here, and RemoveCandidate
                // unsubscribes it when the key is removed.
                candidate.AfterValidateReadyToRun += candidate_AfterValidateReadyToRun;
            }
        }

        /// <summary>
        /// Remove the candidate (thread safe)
        /// </summary>
        /// <param name="key"></param>
        private void RemoveCandidate(GarvidexCacheItemKey key)
        {

            lock (_lock)
            {
                BPTestCandidate candidate;
                // A key that is not pending is ignored.
                if (_pendingTests.TryGetValue(key, out candidate))
                {
                    candidate.AfterValidateReadyToRun -= candidate_AfterValidateReadyToRun;
                    _pendingTests.Remove(key);
                }
            }
        }

        private void RemoveAllCandidates()
        {
            lock (_lock)
            {
                // The null check lets this run even when no pending dictionary exists.
                if (_pendingTests != null)
                {
                    foreach (var key in _pendingTests.Keys)
                    {
                        // RemoveCandidate takes _lock again. A C# lock is re-entrant for the
                        // thread that holds it, so this does not deadlock.
                        RemoveCandidate(key);
                    }
                }
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            // Exceptions from any step are logged and not rethrown, so a failure in an earlier
            // step skips the later disposals.
            try
            {
                RemoveAllCandidates();
                if (_delayedSchedulingTask != null)
                {
                    _delayedSchedulingTask.Dispose();
                }
                if (_garvidexEvaluatorRunspace != null)
                {
                    _garvidexEvaluatorRunspace.Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while dispose Best Practice scheduler.", ex);
            }
        }

        #endregion
    }

}
