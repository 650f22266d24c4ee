using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Base for supplying the expert actions and column presets of each entity type. The
    /// entity-type maps are loaded once, when the object is built.
    /// </summary>
    public abstract class ViewDataProvider
    {
        private readonly Dictionary<eEntityType, EntityTypeSet> _expertActionEntityTypes;
        private readonly EntityTypeSet _consoleIgnoredEntities;

        public ViewDataProvider()
        {
            _expertActionEntityTypes = ZalriVioSchema.GetExpertActionsEntityTypes();
            _consoleIgnoredEntities = ConsoleEdition.GetIgnoredEntitiesForCudMode();
        }

        /// <summary>
        /// An entity qualifies for the action in three cases: it is in the descriptor's allowed
        /// set, it equals the atomic type, or it is allowed to invoke the atomic type. A null
        /// descriptor, or one rejected by GetAllowedEntities, always gives false.
        /// </summary>
        public bool CheckIfNeedToAddAction(SBADescriptor descriptor, eEntityType entity)
        {
            if (descriptor == null)
            {
                return false;
            }

            EntityTypeSet allowedEntities;
            eEntityType atomicEntityType;

            if (GetAllowedEntities(descriptor, out allowedEntities, out atomicEntityType))
            {
                return allowedEntities.Contains(entity) || atomicEntityType == entity || CheckIfEntityCanInvoke(entity, atomicEntityType);
            }

            return false;
        }

        /// <summary>
        /// False when the entity has no entry in the expert-action map.
        /// </summary>
        public bool CheckIfEntityCanInvoke(eEntityType entity, eEntityType atomicEntityType)
        {
            EntityTypeSet expertActionEntities;
            return _expertActionEntityTypes.TryGetValue(entity, out expertActionEntities) && expertActionEntities.Contains(atomicEntityType);
        }

        /// <summary>
        /// Get all allowed entities for a given SBA descriptor.
        /// </summary>
        /// <param name="descriptor">The SBA descriptor.</param>
        /// <param name="allowedEntities">Allowed enitites.</param>
        /// <param name="atomicEntityType">Atomic entity type.</param>
        /// <returns>True if one of the descriptors (execution or summary row) exists and its atomic entity type is not ignored, otherwise False.</returns>
        public bool GetAllowedEntities(SBADescriptor descriptor, out EntityTypeSet allowedEntities, out eEntityType atomicEntityType)
        {
            // The outs are set before any return, so callers get EntityTypes.None and the default
            // type on failure.
            allowedEntities = EntityTypes.None;
            atomicEntityType = default(eEntityType);
            if (descriptor == null)
            {
                return false;
            }

            // The execution descriptor takes precedence. The summary row is used only when it is
            // absent.
            if (descriptor.ExecutionDescriptor != null)
            {
                allowedEntities = descriptor.ExecutionDescriptor.GetAllowedEntityTypes();
                atomicEntityType = (eEntityType)descriptor.ExecutionDescriptor.AtomicEntityEx;
            }
            else if (descriptor.SummaryRow != null)
            {
                allowedEntities = descriptor.SummaryRow.GetAllowedEntityTypes();
                atomicEntityType = (eEntityType)descriptor.SummaryRow.AtomicEntityEx;
            }
            else
            {
                return false;
            }

            // Only in this console mode are some atomic types hidden. In every other mode a found
            // descriptor is always accepted.
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                return !_consoleIgnoredEntities.Contains(atomicEntityType);
            }

            return true;
        }

        /// <summary>
        /// Overload for callers that need only the yes-or-no answer.
        /// </summary>
        public bool GetAllowedEntities(SBADescriptor descriptor)
        {
            EntityTypeSet allowedEntities;
            eEntityType atomicEntityType;
            return GetAllowedEntities(descriptor, out allowedEntities, out atomicEntityType);
        }


        /// <summary>
        /// Called up by expert action to create its presets and fill them with the wanted data (that is defined in vmWaresBackgroundServices.LoadAction()).
        /// Stores all the presets in a HashSet.
        /// </summary>
        /// <param name="tableName">The table name that was registered in the expert action's xml global field list under "RegisteredTables".
        /// e.g. TableName </param>
        public abstract HashSet<string> GetPresetsByTable(string tableName);

        /// <summary>
        /// Returns all the columns of a certain preset.
        /// </summary>
        /// <param name="tableName">The table containing the preset..</param>
        /// <param name="presetName">The preset name who we want to extract its columns.</param>
        /// <returns></returns>
        public abstract List<string> GetPresetsColumns(string tableName, string presetName);

        /// <summary>
        /// Retrieves all the Expert Actions that are registered for a specific table
        /// </summary>
        /// <param name="entity">Specific section that its Expert Actions are retrieved</param>
        /// <returns></returns>
        public abstract List<VirtualExpertAction> GetExpertActionsByTable(eEntityType entity);

        /// <summary>
        /// Given a valid action id, returns its name.
        /// </summary>
        /// <param name="id">The Expert Action's unique id.(taken from the id attribute in the xml schema)</param>
        /// <returns></returns>
        public abstract string GetExpertActionNameById(string id);

        /// <summary>
        /// Allows to get and cache that shared SBA data that is recieved by the server.
        /// Used to enable shows contextual menues in Remote PCoIP Cu client screens (in screen capture cases).
        /// </summary>
        public abstract void SetSharedSBAs(SBADescriptorCollection sbaCollection);
    }
}
