/*
 * Declares the organization settings contract, exposing the current settings model and the default
 * owner as properties. Changes are made on the update object from InitializeUpdate, sent with
 * SubmitChanges, and announced through OrganizationSettingsUpdated.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.CoreComponents.Events;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IOrganizationSettingsComponent
    {
        event EventHandler<OrganizationSettingsUpdatedEventArgs> OrganizationSettingsUpdated;
        OrganizationSettingsModel OrganizationSettings { get; }
        RoleMember DefaultOrganizationOwner { get; }

        OrganizationSettingsUpdate InitializeUpdate();
        Task SubmitChanges(OrganizationSettingsUpdate update, bool backgroundOperation, AsyncCallback callback = null);
    }
}
