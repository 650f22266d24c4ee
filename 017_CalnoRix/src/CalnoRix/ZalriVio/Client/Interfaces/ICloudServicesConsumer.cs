/*
 * All four methods take the same Impl.ZalriVioSession type and return void, so a consumer can only
 * react to session changes and cannot hand a result back to the caller.
 */
using ZalriVio.ConfigurationModels.Models.ControlPoints;
using ZalriVio.ConfigurationModels.Models.GroupPolicy;
using ZalriVio.ConfigurationModels.Models.Integrations;
using ZalriVio.ConfigurationModels.Models.LocalPrivateConfig;
using ZalriVio.ConfigurationModels.Models.PerformanceCounters;
using ZalriVio.ConfigurationModels.Models.Records;
using ZalriVio.ConfigurationModels.Models.SBA;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ConfigurationModels.Models.Filters;
using ZalriVio.ConfigurationModels.Models.LoadBalancingGroups;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Extensions;
using ZalriVio.ConfigurationModels.Options;
using ZalriVio.ConfigurationModels.Models.ActiveRoles;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.AlertRules;
using ZalriVio.ConfigurationModels.Models.AlertCategories;
using ZalriVio.ConfigurationModels.Models.XASites;
using ZalriVio.ConfigurationModels.Models.EnvironmentExpert;
using ZalriVio.ConfigurationModels.Models.OnboardingApp;
using ZalriVio.ConfigurationModels.Models.ProcessPolicies;
using paClient.Core.Artifactory;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.ArtifactoryClient;
using CalnoRix.ZalriVio.Client.Mobile;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    /// <summary>
    /// Receives ZalriVio session lifecycle callbacks and updates to available servers.
    /// </summary>
    public interface ICloudServicesConsumer
    {
        /// <summary>
        /// UpdateAvailableServers takes no server list parameter, only the session.
        /// </summary>
        void UpdateAvailableServers(Impl.ZalriVioSession session);
        /// <summary>
        /// The session methods are declared in the order initialized, created, ended; declaration
        /// order in an interface does not fix the order in which they are called.
        /// </summary>
        void OnSessionInitialized(Impl.ZalriVioSession session);
        void OnSessionCreated(Impl.ZalriVioSession session);
        void OnSessionEnded(Impl.ZalriVioSession session);
    }
}
