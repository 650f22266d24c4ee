/*
 * Declares a private value type, nested in IncidentsCloudDispatcher, that pairs a trigger id with
 * a record's global id. The surrounding usings bring in the cloud, auditing and incident
 * namespaces that the class works with.
 */
using ZalriVio.ConfigurationModels.ApiModels.Incident;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.Core.Exceptions;
using CalnoRix.Core.Services;
using ZalriVio.Configuration.Contracts;
using CalnoRix.Core.WebServices;
using Auditing;
using CalnoRix.Configuration.Lib.Interfaces;
using CalnoRix.Core.Cloud;
using CalnoRix.CloudServices;
using CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.EventArgs;
using CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.CloudServices.RestClient.ZalriVio.Models.IncidentsManager;
using CalnoRix.Communication;
using Auditing.Interfaces;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// A class that Handle Incidents servers operations
    /// </summary>
    public partial class IncidentsCloudDispatcher : IAlertsDispatcher, ICloudServicesConsumer
    {
        /// <summary>
        /// Being a struct, it is copied on each assignment, and its default value holds null for
        /// both ids. Only code inside IncidentsCloudDispatcher can create or read it.
        /// </summary>
        private struct IncidentTriggerData
        {
            public string TriggerId { get; set; }
            public string RecordGlobalId { get; set; }
        }
    }
}
