/*
 * Serves configuration from memory rather than over the network. Every read and write goes to one
 * VirtualConfigurationServiceStorage object kept in the current AppDomain's data. The static Add
 * methods turn local tree items, monitors, sites and agent settings into models, serialize them to
 * JSON and store them under a module name and key. ApplyChanges writes client-sent objects into
 * the same storage, and GetPendingUpdates reads them back per module, so every instance in the
 * AppDomain sees the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Abstractions.Models;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.ComputerAttributes;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using FolderTreeSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class VirtualConfigurationServiceClient : IConfigurationServiceClient
    {
        public VirtualConfigurationServiceClient()
        {
        }

        /// <summary>
        /// Creates the storage lazily on first access and keeps it in AppDomain data. New client
        /// instances, including one made per call by a factory, therefore share the same contents
        /// instead of each starting empty.
        /// </summary>
        private static VirtualConfigurationServiceStorage VirtualStorage
        {
            get
            {
                // If the slot holds anything other than this storage type, the pattern match fails
                // and a fresh storage overwrites it below.
                if (AppDomain.CurrentDomain.GetData("virtual-configuration-storage") is VirtualConfigurationServiceStorage storage)
                {
                    return storage;
                }

                storage = new VirtualConfigurationServiceStorage();
                AppDomain.CurrentDomain.SetData("virtual-configuration-storage", storage);

                return storage;
            }
        }

        /// <summary>
        /// Each access builds a new serializer; nothing is cached between calls.
        /// </summary>
        private static ConfigurationServiceJsonSerializer JsonSerializer => new ConfigurationServiceJsonSerializer();

        public string Jwt { get; set; }

        public bool CompressRequests { get; set; }

        public bool CompressResponses { get; set; }

        /// <summary>
        /// Stores each updated object of the request's one module and passes its deleted flag
        /// through. The returned server version is the current UTC time in ticks. The correlation
        /// id and cancellation token are not read, and the task is already complete with a 200
        /// response.
        /// </summary>
        public Task<ServiceResponse<ApplyChangesResponse>> ApplyChanges(
            ApplyChangesRequest changes,
            Guid? correlationId = null,
            CancellationToken cancellationToken = default)
        {
            var moduleName = changes.ModuleUpdate.ModuleName;

            foreach (var objectData in changes.ModuleUpdate.UpdatedObjects)
            {
                // A key lookup that fails throws InvalidOperationException out of this method
                // rather than returning a failed response. Objects already handed to storage
                // earlier in the loop are not undone here.
                var objectKey = this.GetObjectKey(moduleName, objectData.ObjectJson);
                VirtualStorage.AddModuleData(moduleName, objectKey, objectData.ObjectJson, objectData.IsDeleted);
            }

            var response = new ApplyChangesResponse
                           {
                               ServerVersion = DateTime.UtcNow.Ticks
                           };

            return Task.FromResult(new ServiceResponse<ApplyChangesResponse>(new HttpResponseMessage(HttpStatusCode.OK), response));
        }

        public Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            PendingUpdatesRequest request,
            Guid? correlationId = null,
            TimeSpan? timeout = null,
            CancellationToken cancellationToken = default)
        {
            // Adds one entry per requested module, in request order, even when storage returns
            // nothing for that module.
            var response = new PendingUpdatesResponse
                           {
                               ModuleUpdates = new List<ModuleUpdateResponseData>(),
                               ServerVersion = DateTime.UtcNow.Ticks
                           };

            foreach (var moduleVersion in request.Modules)
            {
                // Whatever storage returns for the module and the client's version is sent with
                // IsDeleted always false. The entry is marked FullModuleDataUpdate = false.
                var objects = VirtualStorage.GetModuleData(moduleVersion.ModuleName, moduleVersion.ClientVersion).Select(json => new ObjectData { ObjectJson = json, IsDeleted = false }).ToList();
                var data = new ModuleUpdateResponseData
                           {
                               ModuleName = moduleVersion.ModuleName,
                               UpdatedObjects = objects,
                               ServerVersion = DateTime.UtcNow.Ticks,
                               FullModuleDataUpdate = false
                           };

                response.ModuleUpdates.Add(data);
            }

            return Task.FromResult(new ServiceResponse<PendingUpdatesResponse>(new HttpResponseMessage(HttpStatusCode.OK), response));
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Chooses the storage key by module. Agent and organization settings use the empty key, so
        /// all their objects share one key. Computers, computer attributes, tree items and security
        /// roles read the key from the name, computerName, objectGuid or roleId JSON property; for
        /// example, {"name":"PC1"} in "computers" gives key PC1. A missing or null property throws.
        /// Any other module name also throws, including monitor-clients and cluster-sites, which
        /// the static Add methods write directly with their own keys.
        /// </summary>
        private string GetObjectKey(string moduleName, string objectJson)
        {
            var jsonDeserializedObject = JsonConvert.DeserializeObject(objectJson);

            var objectKey = moduleName switch
                            {
                                "agent-settings" => string.Empty,
                                "organization-settings" => string.Empty,
                                "computers" => ((dynamic)jsonDeserializedObject).name ?? throw new InvalidOperationException("Exception while retrieving object key: Null Name for Computer."),
                                "computer-attributes" => ((dynamic)jsonDeserializedObject).computerName ?? throw new InvalidOperationException("Exception while retrieving object key: Null Computer Name for Computer Attribute."),
                                "tree-items" => ((dynamic)jsonDeserializedObject).objectGuid ?? throw new InvalidOperationException("Exception while retrieving object key: Null Object Guid for Tree Item."),
                                "security-roles" => ((dynamic)jsonDeserializedObject).roleId ?? throw new InvalidOperationException("Exception while retrieving object key: Null Role ID for Security Role."),
                                _ => throw new InvalidOperationException($"Exception while retrieving object key: Unknown Module - '{moduleName}'.")
                            };

            return objectKey;
        }

        /// <summary>
        /// Stores the computer under its model name. When the item has attributes, it also stores
        /// them in computer-attributes under the computer name, the same keys GetObjectKey reads
        /// for those modules.
        /// </summary>
        public static void AddComputer(cuComputerTreeItem computer)
        {
            // Convert to generic model if possible.
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            ComputerModel model = ModelMapping.ToComputerModel(computer);

            var objectJson = JsonSerializer.SerializeToJson(model);
            VirtualStorage.AddModuleData("computers", model.Name, objectJson, false);

            // Save computer attributes.
            var attributes = computer.ComputerAttributes;
            if (attributes == null)
            {
                return;
            }

            // ReSharper disable once SuggestVarOrType_SimpleTypes
            ComputerAttributesModel model2 = attributes.ToModel();

            var objectJson2 = JsonSerializer.SerializeToJson(model2);
            VirtualStorage.AddModuleData("computer-attributes", model2.ComputerName, objectJson2, false);
        }

        public static void AddHypervisorFolder(cuHyperFolderTreeItem folder)
        {
            // Convert to generic model if possible.
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            HypervisorFolderModel model = ModelMapping.ToHypervisorFolderModel(folder);

            var objectJson = JsonSerializer.SerializeToJson(model);
            // Folders and hypervisor connections both go into tree-items, keyed by ObjectGuid, the
            // property GetObjectKey reads for that module.
            VirtualStorage.AddModuleData("tree-items", model.ObjectGuid, objectJson, false);
        }

        public static void AddMonitor(dorveTiaClientConfig monitor)
        {
            // Convert to generic model if possible.
            var model = monitor.ToModel();

            var objectJson = JsonSerializer.SerializeToJson(model);
            // Monitor and site keys come from the model's GetKey rather than from a JSON property,
            // and ApplyChanges cannot resolve keys for these modules.
            VirtualStorage.AddModuleData("monitor-clients", model.GetKey(), objectJson, false);
        }

        public static void AddSite(ClusterSiteConfigElement site)
        {
            // Convert to generic model if possible.
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            ClusterSiteModel model = site.ToCoreModel();

            var objectJson = JsonSerializer.SerializeToJson(model);
            VirtualStorage.AddModuleData("cluster-sites", model.GetKey(), objectJson, false);
        }

        public static void AddHypervisorConnection(cuHypervisorConnectionItem connection)
        {
            // Convert to generic model if possible.
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            HypervisorConnectionModel model = ModelMapping.ToHypervisorConnectionModel(connection);

            var objectJson = JsonSerializer.SerializeToJson(model);
            VirtualStorage.AddModuleData("tree-items", model.ObjectGuid, objectJson, false);
        }

        public static void AddAgentSettings(cuAgentSettings settings)
        {
            // Convert to generic model if possible.
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            AgentSettingsModel model = AgentSettingsMapping.ToModel(settings);

            var objectJson = JsonSerializer.SerializeToJson(model);
            // The empty key matches the one GetObjectKey gives agent-settings, so settings added
            // here and through ApplyChanges share a key.
            VirtualStorage.AddModuleData("agent-settings", string.Empty, objectJson, false);
        }

        /// <summary>
        /// Reports the service as live without any check, since there is no remote service to
        /// probe.
        /// </summary>
        public Task<ServiceResponse> GetHealthLive(Guid? correlationId, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ServiceResponse(new HttpResponseMessage(HttpStatusCode.OK)));
        }
    }
}
