/*
 * Exposes the descriptors of the shared scripts in the console engine's public store configuration
 * as the rows of a virtual table named "ConfigSBA". DefineFields maps each column to one property
 * of SBADescriptor. Discover supplies the row objects by taking the non-null descriptors from the
 * SharedScripts values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.VirtualTableTools;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Services;
using paConsoleEngine = CalnoRix.ZalriVio.Client.paConsoleEngine;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class ConfigSbaVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Lazy defers the service lookup until Discover first reads Value. The engine is then
        /// resolved at most once for each table instance, not when the table is constructed.
        /// </summary>
        private readonly Lazy<paConsoleEngine> m_consoleEngine = new Lazy<paConsoleEngine>(() => ServiceDirector.TryGetService<paConsoleEngine>(null));

        public override string Name { get { return "ConfigSBA"; } }

        /// <summary>
        /// Each column's type follows its property's type: Status is ushort, SQN is long, and the
        /// three date columns are DateTime.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<SBADescriptor, string>(builder, "Name", s => s.Name);
            Define<SBADescriptor, string>(builder, "Category", s => s.Category);
            Define<SBADescriptor, string>(builder, "CreatorName", s => s.CreatorName);
            Define<SBADescriptor, string>(builder, "Description", s => s.Description);
            Define<SBADescriptor, string>(builder, "EULAVersion", s => s.EULAVersion);
            Define<SBADescriptor, string>(builder, "Type", s => s.Type);
            Define<SBADescriptor, string>(builder, "LastEditorName", s => s.LastEditorName);
            Define<SBADescriptor, string>(builder, "StoreId", s => s.StoreId);
            Define<SBADescriptor, string>(builder, "Version", s => s.Version);
            Define<SBADescriptor, string>(builder, "RootSBAId", s => s.RootSBAId);
            Define<SBADescriptor, string>(builder, "SBAId", s => s.SBAId);
            Define<SBADescriptor, ushort>(builder, "Status", s => s.Status);
            Define<SBADescriptor, bool>(builder, "MissingCred", s => s.MissingCred);
            Define<SBADescriptor, bool>(builder, "DenyCommunityShare", s => s.DenyCommunityShare);
            Define<SBADescriptor, DateTime>(builder, "DateCreated", s => s.DateCreated);
            Define<SBADescriptor, DateTime>(builder, "DateModified", s => s.DateModified);
            Define<SBADescriptor, DateTime>(builder, "DatePublished", s => s.DatePublished);
            Define<SBADescriptor, long>(builder, "SQN", s => s.SQN);
        }

        public override System.Collections.IEnumerable Discover()
        {
            // Only the values of SharedScripts are used, and its keys are dropped.
            var itemsSba =
                m_consoleEngine.Value.PublicConfiguration.PublicConfig.ZalriVioStoreConfiguration.SharedScripts.Values;

            // Select and Where are lazy, so descriptors are read only when the caller enumerates
            // the result. Entries whose SBADescriptor is null produce no row.
            return itemsSba
                .Select(c => c.SBADescriptor)
                .Where(c => c != null);
        }
    }
}
