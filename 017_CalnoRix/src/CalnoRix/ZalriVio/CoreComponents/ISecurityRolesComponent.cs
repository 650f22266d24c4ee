/*
 * Declares the security roles contract, which also takes on IConfigurationComponent,
 * IBaseConfigurationComponent and IDeactivatable. It exposes the current roles state and the
 * default roles. Changes are made on an update from InitializeUpdate and submitted with an
 * optional completion callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface ISecurityRolesComponent : IConfigurationComponent, IBaseConfigurationComponent, IDeactivatable
    {
        event EventHandler<SecurityRolesUpdatedEventArgs> SecurityRolesUpdated;
        SecurityRolesState SecurityRolesState { get; }
        IReadOnlyCollection<RoleModel> DefaultRoles { get; }

        SecurityRolesUpdate InitializeUpdate();

        Task SubmitChanges(SecurityRolesUpdate securityRolesUpdate, AsyncCallback callback = null);
    }
}
