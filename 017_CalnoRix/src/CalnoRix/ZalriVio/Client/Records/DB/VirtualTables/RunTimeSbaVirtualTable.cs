/*
 * Publishes script-based actions as a virtual table named "RunTimeSBA", with one row per
 * SBAVersion. DefineFields maps each column name to a lambda that reads one value from an
 * SBAVersion. Discover supplies the rows from a new instruction factory: it keeps instructions
 * flagged IsSBA and casts their Tag to SBAVersion. Every column accessor therefore assumes that
 * Discover yields SBAVersion objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    // "Name","Category","CreatorName","Description","EULAVersion","LastEditorName","StoreId"
    // ,"Version","InstructionId","MissingCred","DenyCommunityShare","DateCreated","DateModified"
    // ,"DatePublished","SQN","SBAId","Status","HasUpdates","LatestVersion","IsDownloaded"
    // ,"IsInUse","MayBeUsed","Source","IsDraft"
    public class RunTimeSbaVirtualTable : VirtualTableBase
    {
        public RunTimeSbaVirtualTable() { }

        public override string Name => "RunTimeSBA";

        /// <summary>
        /// Most columns read from the version's SBADescriptor. InstructionId, SBAId and the status
        /// and flag columns read from the SBAVersion itself.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define(builder, "Name", (SBAVersion sba) => sba.SBADescriptor.Name);
            Define(builder, "Category", (SBAVersion sba) => sba.SBADescriptor.Category);
            Define(builder, "CreatorName", (SBAVersion sba) => sba.SBADescriptor.CreatorName);
            Define(builder, "Description", (SBAVersion sba) => sba.SBADescriptor.Description);
            Define(builder, "EULAVersion", (SBAVersion sba) => sba.SBADescriptor.EULAVersion);
            Define(builder, "LastEditorName", (SBAVersion sba) => sba.SBADescriptor.LastEditorName);
            Define(builder, "StoreId", (SBAVersion sba) => sba.SBADescriptor.StoreId);
            Define(builder, "Version", (SBAVersion sba) => sba.SBADescriptor.Version);
            Define(builder, "InstructionId", (SBAVersion sba) => sba.InstructionId);
            Define(builder, "MissingCred", (SBAVersion sba) => sba.SBADescriptor.MissingCred);
            Define(builder, "DenyCommunityShare", (SBAVersion sba) => sba.SBADescriptor.DenyCommunityShare);
            Define(builder, "DateCreated", (SBAVersion sba) => sba.SBADescriptor.DateCreated);
            Define(builder, "DateModified", (SBAVersion sba) => sba.SBADescriptor.DateModified);
            Define(builder, "DatePublished", (SBAVersion sba) => sba.SBADescriptor.DatePublished);
            Define(builder, "SQN", (SBAVersion sba) => sba.SBADescriptor.SQN);
            Define(builder, "SBAId", (SBAVersion sba) => sba.SBAId);
            // Status and Source are turned into text with ToString, so these columns hold strings
            // rather than the underlying values.
            Define(builder, "Status", (SBAVersion sba) => sba.Status.ToString());
            Define(builder, "HasUpdates", (SBAVersion sba) => sba.HasUpdates);
            // The null-conditional chain yields an empty string instead of throwing when the
            // parent SBA, its LatestVersion or that version's descriptor is null. For example, a
            // version with no parent SBA shows "" here.
            Define(builder, "LatestVersion", (SBAVersion sba) => sba.SBA?.LatestVersion?.SBADescriptor?.Version ?? string.Empty);
            Define(builder, "IsDownloaded", (SBAVersion sba) => sba.IsDownloaded);
            Define(builder, "IsInUse", (SBAVersion sba) => sba.IsInUse);
            Define(builder, "MayBeUsed", (SBAVersion sba) => sba.MayBeUsed);
            Define(builder, "Source", (SBAVersion sba) => sba.Source.ToString());
            Define(builder, "IsDraft", (SBAVersion sba) => sba.IsDraft);
        }

        /// <summary>
        /// Each call builds a fresh factory and asks it for instructions of every entity type.
        /// </summary>
        public override System.Collections.IEnumerable Discover()
        {
            var instructionFactory = InstructionFactory.CreateFactory();
            var instructions = instructionFactory.GetInstructions(EntityTypes.All);

            // Where and Select run lazily, so filtering and casting happen only when the caller
            // enumerates. A Tag that is not an SBAVersion throws InvalidCastException at that
            // point, and a null Tag passes through as a null row.
            return instructions.Where(instruction => instruction.IsSBA)
                .Select(instruction => (SBAVersion)instruction.Tag);
        }
    }
}
