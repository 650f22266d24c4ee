/*
 * Presents the audit settings as a one-row virtual table named "AuditSettings". On the first call
 * to Discover, the settings component is fetched through ServiceDirector and cached. Discover
 * wraps that component's Object in a list. DefineFields maps seven of the model's properties to
 * typed columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class AuditLogVirtualTable : VirtualTableBase
    {
        public override string Name => "AuditSettings";
        public AuditLogVirtualTable()
        {
            // The service lookup is deferred until Value is first read, so building the table does
            // not touch ServiceDirector.
            _auditSettings = new Lazy<IAuditSettingsComponent>(() => ServiceDirector.TryGetService<IAuditSettingsComponent>());
        }

        public override IEnumerable Discover()
        {
            // Each call yields exactly one row, holding whatever Object returns at that moment.
            var collection = new List<AuditSettingsModel>
            {
                _auditSettings.Value.Object
            };
            return collection;
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<AuditSettingsModel, bool>(builder, nameof(AuditSettingsModel.GrayLogIsAuditEnabled), r => r.GrayLogIsAuditEnabled);
            Define<AuditSettingsModel, bool>(builder, nameof(AuditSettingsModel.GrayLogIsEnforcedMode), r => r.GrayLogIsEnforcedMode);
            Define<AuditSettingsModel, bool>(builder, nameof(AuditSettingsModel.SysLogIsAuditEnabled), r => r.SysLogIsAuditEnabled);
            Define<AuditSettingsModel, string>(builder, nameof(AuditSettingsModel.SysLogHost), r => r.SysLogHost);
            Define<AuditSettingsModel, int>(builder, nameof(AuditSettingsModel.MaxAsyncCollectionSize), r => r.MaxAsyncCollectionSize);
            // ToString stores the protocol as text in a string column, rather than as its own
            // type.
            Define<AuditSettingsModel, string>(builder, nameof(AuditSettingsModel.SysLogProtocol), r => r.SysLogProtocol.ToString());
            Define<AuditSettingsModel, int>(builder, nameof(AuditSettingsModel.SysLogPort), r => r.SysLogPort);
        }

        private readonly Lazy<IAuditSettingsComponent> _auditSettings;
    }
}
