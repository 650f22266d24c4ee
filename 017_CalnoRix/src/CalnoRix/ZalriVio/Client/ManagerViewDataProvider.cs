/*
 * Supplies the same view data as the engine provider but from static sources: presets come from
 * ConsoleSchemaFactory defaults, and expert actions come from a descriptor dictionary filled by
 * SetSharedSBAs. SetSharedSBAs must run before the action lookups, which otherwise see an empty
 * dictionary, and each call replaces the previous contents.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using log4net;
using System.Linq;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class ManagerViewDataProvider : ViewDataProvider
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keyed by RootSBAId; it starts empty and only SetSharedSBAs rebuilds it.
        /// </summary>
        private Dictionary<string, SBADescriptor> _sbaCollection;
        public ManagerViewDataProvider()
        {
            this._sbaCollection = new Dictionary<string, SBADescriptor>();
        }
        public override HashSet<string> GetPresetsByTable(string tableName)
        {
            // Returns the default preset names for the table, copied into a new set, or null when
            // the table has no defaults.
            var presets = ConsoleSchemaFactory.GetDefaultPresetsForTable(tableName);
            if (presets == null)
            {
                return null;
            }
            var columnCollection = presets.Keys;
            if (columnCollection == null)
            {
                return null;
            }

            var columnKeyCollection = columnCollection.ToHashSet();
            return columnKeyCollection;

        }

        public override List<string> GetPresetsColumns(string tableName, string presetName)
        {
            var columns = ConsoleSchemaFactory.GetDefaultPresets(tableName, presetName);
            if (columns == null)
            {
                return null;
            }
            return columns.GetColumns();
        }

        public override List<VirtualExpertAction> GetExpertActionsByTable(eEntityType entity)
        {
            log.Debug(string.Format("GetExpertActionsByTable - {0}", this._sbaCollection?.Count));
            var actions = new List<VirtualExpertAction>();
            // Actions come out in the dictionary's enumeration order, and no sort is applied here.
            foreach (var descriptor in this._sbaCollection.Values)
            {
                if (CheckIfNeedToAddAction(descriptor, entity))
                {
                    actions.Add(new VirtualExpertAction()
                    {
                        SBAId = descriptor.RootSBAId,
                        SBAName = descriptor.Name
                    });
                }
            }

            return actions;
        }
        public override string GetExpertActionNameById(string id)
        {
            if (id != null)
            {
                if (this._sbaCollection.TryGetValue(id, out var descriptor))
                {
                    return descriptor.Name;
                }
            }

            // Returns an empty string, not null, for a null or unknown id.
            return string.Empty;
        }

        public override void SetSharedSBAs(SBADescriptorCollection sbaCollection)
        {
            // A null collection leaves the current descriptors in place, whereas an empty one
            // clears them.
            if (sbaCollection == null)
            {
                return;
            }
            this._sbaCollection.Clear();
            log.Debug(string.Format("SetSharedSBAs - count: {0}", sbaCollection.Count));
            foreach (var descriptor in sbaCollection)
            {
                // When several descriptors share a RootSBAId, the first one wins and later ones
                // are skipped, so Add never throws on a duplicate key.
                if (!this._sbaCollection.ContainsKey(descriptor.RootSBAId))
                {
                    this._sbaCollection.Add(descriptor.RootSBAId, descriptor);
                }
            }
        }
    }

}
