/*
 * Exposes the current advanced settings as a read-only virtual table called "AdvancedSettings"
 * that holds a single row. Discover supplies that row from the advanced settings component, and
 * DefineFields maps each column to a property of that row. The component is located through
 * ServiceDirector on first use rather than when the table is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class AdvancedSettingsVirtualTable:VirtualTableBase
    {
        public AdvancedSettingsVirtualTable() : base() { 
            
        }

        public override string Name => "AdvancedSettings";

        /// <summary>
        /// Always yields exactly one row: whatever the component's Object holds at the moment of
        /// the call. Reading Value here is what first triggers the service lookup.
        /// </summary>
        public override IEnumerable Discover() {
            return new List<AdvancedSettingsModel>() {
                _advancedSettingsComponent.Value.Object
            };
        }

        /// <summary>
        /// Each call pairs a column name with a typed selector over the model. The column names
        /// match the model's property names one to one, so renaming a property needs the matching
        /// column string changed too.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder) {
           this.Define<AdvancedSettingsModel, string>(builder, "ResourceId", 
                d => d.ResourceId);

            this.Define<AdvancedSettingsModel, bool>(builder, "IsActiveMode", 
                d => d.IsActiveMode);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsMspMode", 
                d => d.IsMspMode);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsMsaMode", 
                d => d.IsMsaMode);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsIndependentSiteMode", 
                d => d.IsIndependentSiteMode);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsMonitorMgmtAllowed", 
                d => d.IsMonitorMgmtAllowed);
            this.Define<AdvancedSettingsModel, bool>(builder, "ProcessDisabled", 
                d => d.ProcessDisabled);
            this.Define<AdvancedSettingsModel, bool>(builder, "SuggestPOD", 
                d => d.SuggestPOD);
            this.Define<AdvancedSettingsModel, bool>(builder, "ConnectionsWarning", 
                d => d.ConnectionsWarning);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsAllowedToChangeMspMode", 
                d => d.IsAllowedToChangeMspMode);
            this.Define<AdvancedSettingsModel, bool>(builder, "IsPrivateCloud", 
                d => d.IsPrivateCloud);
            this.Define<AdvancedSettingsModel, int>(builder, "SuggestPODLimit", 
                d => d.SuggestPODLimit);
            this.Define<AdvancedSettingsModel, int>(builder, "UpdatesConcurrency", 
                d => d.UpdatesConcurrency);
            this.Define<AdvancedSettingsModel, int>(builder, "UpdatesLinuxIntervalInSec", 
                d => d.UpdatesLinuxIntervalInSec);
            this.Define<AdvancedSettingsModel, int>(builder, "ConnectionsLimit", 
                d => d.ConnectionsLimit);
            // BrokerRatio is nullable, and a missing ratio reads as 0 in this float column.
            this.Define<AdvancedSettingsModel, float>(builder, "BrokerRatio", 
                d => d.BrokerRatio.GetValueOrDefault());
        }
                
        /// <summary>
        /// Lazy defers the service lookup until the first Discover, so the table can be built
        /// before the service is registered. The lookup runs once per table instance, and its
        /// result, even null, is reused afterwards.
        /// </summary>
        private Lazy<IAdvancedSettingsComponent> _advancedSettingsComponent = new Lazy<IAdvancedSettingsComponent>(() => ServiceDirector.TryGetService<IAdvancedSettingsComponent>());
    }
}
