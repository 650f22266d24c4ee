/*
 * Converts SBA service data contracts into client-side SBA descriptor objects. Each public
 * FromServiceContract overload takes a different contract shape (full read, repository update or
 * summary) and fills a new SBADescriptor, calling the private ToStore/ToDto helpers for nested
 * parts. Enum-typed fields are cast through int to ushort, and ids become strings. The private
 * helpers are only reached through the public overloads and through each other.
 */
using System.Collections.Generic;
using System.Linq;
using A;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Core.Common
{
    using global::ZalriVio.SBA.Common.Contracts;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaSummary;
    using global::ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates;
    using FolderTreeSync;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Lib.Icons;
    using CalnoRix.ZalriVio.Store.Domain;

    // ReSharper disable once InconsistentNaming
    public static class CoreSbaCommonToDtoMappers
    {
        #region Public Methods

        /// <summary>
        /// Builds a full descriptor from a read result. SbaDescriptorDataContract is dereferenced
        /// without a null check, so it must be present; the execution, icon and sharing parts may
        /// be null and then stay null on the result.
        /// </summary>
        public static SBADescriptor FromServiceContract(this ReadSbaDataContract dto)
        {

            // Category is copied into both Category and ActionCategory. Status goes enum to int to
            // ushort, so a status with underlying value 2 is stored as 2.
            return new SBADescriptor
            {
                Category = dto.SbaDescriptorDataContract.Category,
                ActionCategory = dto.SbaDescriptorDataContract.Category,
                CheckSum = dto.SbaDescriptorDataContract.CheckSum,
                CreatorName = dto.SbaDescriptorDataContract.CreatorName,
                DateCreated = dto.SbaDescriptorDataContract.DateCreated,
                DateModified = dto.SbaDescriptorDataContract.DateModified,
                DatePublished = dto.SbaDescriptorDataContract.DatePublished,
                Description = dto.SbaDescriptorDataContract.Description,
                ExecutionDescriptor = dto.SbaExecutionDescriptorDataContract?.ToStore(),
                Icon = dto.SbaDescriptorDataContract.Icon?.ToDto(),
                ShareDescriptor = dto.SbaSharingDescriptorDataContract?.ToDto(),
                EULAVersion = dto.SbaDescriptorDataContract.EulaVersion,
                IsVersionAudited = dto.SbaDescriptorDataContract.IsVersionAudited,
                LastEditorName = dto.SbaDescriptorDataContract.LastEditorName,
                Name = dto.SbaDescriptorDataContract.Name,
                SBAId = dto.SbaDescriptorDataContract.SbaId.ToString(),
                SQN = dto.SbaDescriptorDataContract.Sqn,
                Status = (ushort)(int) dto.SbaDescriptorDataContract.Status,
                RootSBAId = dto.SbaDescriptorDataContract.RootSbaId.ToString(),
                StoreId = dto.SbaDescriptorDataContract.StoreId.ToString(),
                Version = dto.SbaDescriptorDataContract.Version
            };
        }

        /// <summary>
        /// Maps a repository update entry, whose descriptor is nested one level deeper under
        /// SbaDataContract. Both SbaDataContract and its descriptor must be non-null.
        /// </summary>
        public static SBADescriptor FromServiceContract(this RepositoryUpdatesDataContract dto)
        {
            // Sets the same descriptor fields as the read overload, but no ExecutionDescriptor,
            // and adds SummaryRow, which is null when the update carries no summary row.
            return new SBADescriptor
            {
                Category = dto.SbaDataContract.SbaDescriptorDataContract.Category,
                ActionCategory = dto.SbaDataContract.SbaDescriptorDataContract.Category,
                CheckSum = dto.SbaDataContract.SbaDescriptorDataContract.CheckSum,
                CreatorName = dto.SbaDataContract.SbaDescriptorDataContract.CreatorName,
                DateCreated = dto.SbaDataContract.SbaDescriptorDataContract.DateCreated,
                DateModified = dto.SbaDataContract.SbaDescriptorDataContract.DateModified,
                DatePublished = dto.SbaDataContract.SbaDescriptorDataContract.DatePublished,
                Description = dto.SbaDataContract.SbaDescriptorDataContract.Description,
                Icon = dto.SbaDataContract.SbaDescriptorDataContract.Icon?.ToDto(),
                ShareDescriptor = dto.SbaDataContract.SbaSharingDescriptorDataContract?.ToDto(),
                EULAVersion = dto.SbaDataContract.SbaDescriptorDataContract.EulaVersion,
                IsVersionAudited = dto.SbaDataContract.SbaDescriptorDataContract.IsVersionAudited,
                LastEditorName = dto.SbaDataContract.SbaDescriptorDataContract.LastEditorName,
                Name = dto.SbaDataContract.SbaDescriptorDataContract.Name,
                SBAId = dto.SbaDataContract.SbaDescriptorDataContract.SbaId.ToString(),
                SQN = dto.SbaDataContract.SbaDescriptorDataContract.Sqn,
                Status = (ushort)(int) dto.SbaDataContract.SbaDescriptorDataContract.Status,
                RootSBAId = dto.SbaDataContract.SbaDescriptorDataContract.RootSbaId.ToString(),
                StoreId = dto.SbaDataContract.SbaDescriptorDataContract.StoreId.ToString(),
                Version = dto.SbaDataContract.SbaDescriptorDataContract.Version,
                SummaryRow = dto.SbaSummaryRowDataContract?.ToDto()
            };
        }

        /// <summary>
        /// Produces a sparse descriptor: only SBAId and SummaryRow are set, and every other
        /// property keeps its default.
        /// </summary>
        public static SBADescriptor FromServiceContract(this SbaSummaryDataContract dto)
        {
            return new SBADescriptor
            {
                SBAId = dto.SbaId.ToString(),
                SummaryRow = dto.SbaSummaryRowDataContract?.ToDto()
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Turns the execution part of a read result into its store form. Fields read through
        /// .Value must carry a value, or the read fails; InstructionsExecutionOnComputer and
        /// ScriptData are copied as they are.
        /// </summary>
        private static SBAExecutionDescriptor ToStore(this SbaExecutionDescriptorDataContract dto)
        {
            // Each allowed entity type is wrapped in its own SBAAllowedEntityType before being
            // gathered into a keyed collection; a null list stays null. Arguments go through the
            // dictionary overload of ToStore.
            return new SBAExecutionDescriptor
            {
                AllowedEntitiesEx = dto.AllowedEntitiesEx.Value,
                AllowedEntityTypes =
                    dto.AllowedEntityTypes?.Select(x => new SBAAllowedEntityType { EntityType = x }).ToKeyedCollection(),
                AltCredentialsType = (ushort)(int) dto.AltCredentialsType.Value,
                Arguments = dto.Arguments?.ToStore(),
                AtomicEntityEx = dto.AtomicEntityEx.Value,
                ConcurrencyMode = (ushort)(int) dto.ConcurrencyMode.Value,
                ExecutionContext = (ushort)(int) dto.ExecutionContext.Value,
                Interactive = dto.Interactive.Value,
                InstructionsExecutionOnComputer = dto.InstructionsExecutionOnComputer,
                IsCompressed = dto.IsCompressed.Value,
                ScriptData = dto.ScriptData,
                ScriptType = (ushort)(int) dto.ScriptType.Value,
                Timeout = dto.Timeout.Value,
                TimeoutPolicy = (ushort)(int) dto.TimeoutPolicy.Value,
            };
        }

        /// <summary>
        /// Turns the argument dictionary into a keyed collection of argument descriptors. Only the
        /// dictionary values are read; the keys play no part in the result.
        /// </summary>
        private static KeyedConfigurationCollection<SBAArgumentDescriptor> ToStore(
            this IDictionary<string, SbaArgumentDescriptorDataContract> dto)
        {
            // Null input gives a null collection rather than an empty one, so callers can tell "no
            // arguments" apart from "empty arguments".
            if (dto == null)
            {
                return null;
            }

            var result = new KeyedConfigurationCollection<SBAArgumentDescriptor>();

            // ArgumentType is stored twice: cast to ushort in ArgumentType and as the original
            // value in eArgumentType. ArgumentNumber, EntityType, MaskTypedCharacters and
            // EmptyBehavior are read through .Value and must be set.
            dto.ForEach(x => result.Add(new SBAArgumentDescriptor
            {
                ArgumentId = x.Value.ArgumentId,
                ArgumentName = x.Value.ArgumentName,
                ArgumentNumber = x.Value.ArgumentNumber.Value,
                ArgumentType = (ushort)(int) x.Value.ArgumentType.Value,
                DefaultValue = x.Value.DefaultValue,
                Name = x.Value.Name,
                eArgumentType = x.Value.ArgumentType.Value,
                EntityType = x.Value.EntityType.Value,
                MaskTypedCharacters = x.Value.MaskTypedCharacters.Value,
                ValidationError = x.Value.ValidationError,
                ValidationString = x.Value.ValidationString,
                EmptyBehavior = (ushort)(int) x.Value.EmptyBehavior.Value
            }));

            // Entries are added in the dictionary's enumeration order.
            return result;
        }

        /// <summary>
        /// Copies icon data and type across unchanged; reached only when the source icon is
        /// non-null.
        /// </summary>
        private static IconDescriptor ToDto(this IconDescriptorDataContract dto)
        {
            return new IconDescriptor
            {
                IconData = dto.IconData,
                IconType = dto.IconType
            };
        }

        /// <summary>
        /// Only AllowExposeEmail is read through .Value and must be set; author, contact, credits,
        /// download count, notes and tags are copied directly.
        /// </summary>
        private static SBASharingDescriptor ToDto(this SbaSharingDescriptorDataContract dto)
        {
            return new SBASharingDescriptor
            {
                AllowExposeEmail = dto.AllowExposeEmail.Value,
                Author = dto.Author,
                ContactEmail = dto.ContactEmail,
                Credits = dto.Credits,
                DownloadCount = dto.DownloadCount,
                Notes = dto.Notes,
                Tags = dto.Tags
            };
        }

        /// <summary>
        /// Maps a summary row. Unlike the execution descriptor, these fields are read without
        /// .Value; ExecutionContext is still cast to ushort.
        /// </summary>
        private static SBASummaryRow ToDto(this SbaSummaryRowDataContract dto)
        {
            // AllowedEntityTypes is copied into a new array, so a null source leaves the result
            // null.
            return new SBASummaryRow
            {
                AllowedEntitiesEx = dto.AllowedEntitiesEx,
                AllowedEntityTypes = dto.AllowedEntityTypes?.ToArray(),
                AtomicEntityEx = dto.AtomicEntityEx,
                ExecutionContext = (ushort)(int) dto.ExecutionContext,
                Timeout = dto.Timeout,
            };
        }
        #endregion
    }
}
