/*
 * Applies trigger and email-template edits to the application configuration. Each trigger
 * addition, update and removal is wrapped in a typed changeset. The changeset is submitted through
 * the configuration provider only when it reports changes, so an edit with no effect sends
 * nothing. Email templates skip the changeset step and go straight to the configuration manager's
 * template manager.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Castle.Windsor;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Configuration.Contracts.Interfaces;
using ZalriVio.Configuration.Contracts.Interfaces.ChangesSynchronization;
using ZalriVio.UserManagement.ObjectModels;
using CalnoRix.ZalriVio.Client.ITriggerAccessor;
using ZalriVio.ConfigClient.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions.Validation;
using ZalriVio.ConfigurationModels.Models.Triggers.Serialization;
using ZalriVio.ConfigurationModels.Serialization.JsonSchema;
using ZalriVio.ConfigurationModels.Validation.JsonSchema;
using log4net;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Contracts.Triggers;
using CalnoRix.ZalriVio.Records;
using CalnoRix.ZalriVio.Reporting;
using CalnoRix.ZalriVio.Utils.DebugUtilities;
using paCommon.Core.Misc;

namespace CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers
{
    internal partial class TriggerRepository : ITriggerRepository
    {
        public async Task AddTrigger(IncidentTriggerModel trigger)
        {
            // The single trigger is put into a one-element list because the added-changeset
            // factory takes a collection.
            var changeset = Changeset<IncidentTriggerModel>.CreateAdded(new List<IncidentTriggerModel>() { trigger });
            if (changeset.HasChanges)
                await _appConfigurationProvider.SubmitChanges(changeset);
        }

        public async Task UpdateTrigger(IncidentTriggerModel oldTrigger, IncidentTriggerModel newTrigger)
        {
            // The changeset is built from both the old and new versions. When it reports no
            // changes, the submit is skipped and the task completes without contacting the
            // provider.
            var changeset = Changeset<IncidentTriggerModel>.CreateUpdated(oldTrigger, newTrigger);
            if (changeset.HasChanges)
                await _appConfigurationProvider.SubmitChanges(changeset);
        }

        public async Task RemoveTrigger(IncidentTriggerModel trigger)
        {
            var changeset = Changeset<IncidentTriggerModel>.CreateRemoved(trigger);
            if (changeset.HasChanges)
                await _appConfigurationProvider.SubmitChanges(changeset);
        }

        public async Task AddEmailTemplate(EmailTemplateModel template)
        {
            // Unlike triggers, templates are not wrapped in a changeset or checked for changes;
            // the add is handed over as-is and awaited.
            await _appConfigurationManager.EmailTemplateManager.AddTemplate(template);
        }

        public async Task UpdateEmailTemplate(EmailTemplateModel template)
        {
            await _appConfigurationManager.EmailTemplateManager.UpdateTemplate(template);
        }
    }
}
