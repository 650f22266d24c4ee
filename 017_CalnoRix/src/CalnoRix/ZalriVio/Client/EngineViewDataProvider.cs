/*
 * Supplies view data (table presets, expert actions with their names, and SBA versions) by reading
 * from the console engine resolved once at construction. Each lookup walks a chain of nullable
 * links: engine, then presets manager or ZalriVio store, then collection. When any link is missing
 * it returns null, or an empty list for expert actions. Expert actions come from the store's SBA
 * collection, each SBA resolved to one version by GetCurrentVersionOrFallback, then filtered by
 * the inherited CheckIfNeedToAddAction and sorted by name. SetSharedSBAs does nothing here,
 * because data is read from the store on every call.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class EngineViewDataProvider : ViewDataProvider
    {
        private readonly paConsoleEngine _engine;
        public EngineViewDataProvider()
        {
            // The service provider is cast with as, so when it is not a paConsoleEngine the field
            // stays null and every method below returns null or an empty result instead of
            // throwing.
            _engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
        }
        public override HashSet<string> GetPresetsByTable(string tableName)
        {
            var engine = this._engine;
            if (engine == null)
            {
                return null;
            }

            var presetsManager = engine.PresetsManager;
            if (null == presetsManager)
            {
                return null;
            }

            var presetsForTable = presetsManager.GetAllPresetsForTable(tableName);
            if (presetsForTable == null)
            {
                return null;
            }


            // Only the keys of the manager's preset map are kept, copied into a new set.
            var keys = presetsForTable.Keys;
            if (keys == null)
            {
                return null;
            }

            var result = keys.ToHashSet();
            return result;
        }

        public override List<string> GetPresetsColumns(string tableName, string presetName)
        {
            var engine = this._engine;
            if (engine == null)
            {
                return null;
            }

            var presetsManager = engine.PresetsManager;
            if (null == presetsManager)
            {
                return null;
            }

            var presets = presetsManager.GetPresetsColumns(tableName, presetName);
            // The null-conditional Select yields null when the manager returns no columns, which
            // the next check turns into a null result; otherwise each column object is reduced to
            // its Name.
            var presetsNames = presets?.Select(p => p.Name);
            if (presetsNames == null)
            {
                return null;
            }

            return presetsNames.ToList();
        }
        public override List<VirtualExpertAction> GetExpertActionsByTable(eEntityType entity)
        {
            var result = new List<VirtualExpertAction>();
            var sbaCollection = this._engine?.ZalriVioStore?.SBACollection;

            if (sbaCollection != null)
            {
                foreach (var kvp in sbaCollection)
                {
                    var currentSBAVersion = GetCurrentVersionOrFallback(kvp.Value);
                    // SBAs with no resolvable version, or whose chosen version is revoked, are
                    // left out of the list.
                    if (currentSBAVersion == null || currentSBAVersion.IsRevoked)
                        continue;
                    var sbaDescriptor = currentSBAVersion.SBADescriptor;

                    if (CheckIfNeedToAddAction(sbaDescriptor, entity))
                    {
                        result.Add(new VirtualExpertAction()
                        {
                            SBAId = sbaDescriptor.RootSBAId,
                            SBAName = sbaDescriptor.Name
                        });
                    }
                }
            }

            // Sorts ascending by name, case-insensitively in the current culture, with SBAId as an
            // ordinal tie-breaker, so actions named "Check" and "check" still keep a fixed order.
            var comparer = new VirtualExpertActionComparer(true, "SBAName");
            result.Sort(comparer);

            return result;
        }
        public override string GetExpertActionNameById(string id)
        {
            var sbaDescriptor = GetSBADescriptorById(id);
            // Returns null, not an empty string, for a null or unknown id.
            return sbaDescriptor == null ? null : sbaDescriptor.Name;
        }

        public override void SetSharedSBAs(SBADescriptorCollection sbaCollection)
        {
            // Descriptors are read from the engine store on each call, so the supplied collection
            // is not kept.
            return;
        }

        private SBADescriptor GetSBADescriptorById(string id)
        {
            var sbaCollection = this._engine?.ZalriVioStore?.SBACollection;
            if (sbaCollection != null && id != null)
            {
                if (sbaCollection.TryGetValue(id, out var sba))
                {
                    return GetSBADescriptorBySBA(sba);
                }
            }
            return null;
        }

        /// <summary>
        /// Looks in the shared SBA collection first. Only when the id is not found there does it
        /// try the personal repository, where the id names a draft whose RootSBAId keys the
        /// personal SBA collection.
        /// </summary>
        public SBAVersion GetSBAVersionById(string id)
        {
            var sbaCollection = this._engine?.ZalriVioStore?.SBACollection;
            if (sbaCollection != null && id != null)
            {
                if (sbaCollection.TryGetValue(id, out var sba))
                {
                    return GetCurrentVersionOrFallback(sba);
                }
            }
            var draftDescriptor = _engine?.ZalriVioStore?.PersonalRepository?.TryGetDraftDescriptor(id);
            if (draftDescriptor != null)
            {
                var personalSbaCollection = _engine?.ZalriVioStore?.PersonalRepository?.SBACollection;
                if (personalSbaCollection != null)
                {
                    // The draft descriptor is found by the given id, but the personal collection
                    // is keyed by the draft's root id.
                    if (personalSbaCollection.TryGetValue(draftDescriptor.RootSBAId, out var draftSba))
                    {
                        return GetCurrentVersionOrFallback(draftSba);
                    }
                }
            }
            return null;
        }

        private SBADescriptor GetSBADescriptorBySBA(SBA sba)
        {
            var version = GetCurrentVersionOrFallback(sba);
            return version?.SBADescriptor;
        }

        /// <summary>
        /// Picks the version that represents an SBA: the latest installed version if there is one,
        /// else the latest version, else the one from GetInvalidVersion. For example, an SBA with
        /// an installed older version and an uninstalled newer one resolves to the installed one.
        /// </summary>
        private static SBAVersion GetCurrentVersionOrFallback(SBA sba)
        {
            if (sba == null)
            {
                return null;
            }

            if (sba.LatestInstalledVersion != null)
            {
                return sba.LatestInstalledVersion;
            }
            else if (sba.LatestVersion != null)
            {
                return sba.LatestVersion;
            }
            else
            {
                return sba.GetInvalidVersion();
            }
        }
    }
}
