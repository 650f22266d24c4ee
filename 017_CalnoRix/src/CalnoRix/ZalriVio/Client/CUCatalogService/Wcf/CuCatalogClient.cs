/*
 * Calls remote catalog operations (regions, type mapping, EC2, storage and snapshot pricing) by
 * name through the base client's Invoke, turning any exception into a null response. The wrapper
 * runs each call on the thread pool, logs any error carried in the response, and hands back only
 * the list that call asks for. Default credentials are on from construction, and moving the Url
 * away from a local address turns them off unless a caller has set them on purpose.
 */
using log4net;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.Core;
using CalnoRix.Core.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Client.CUCatalogService.Wcf
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CuCatalogWSClient : CalnoRix.Core.WebServices.StubbornWebClient
    {
        /// <summary>
        /// Set by the UseDefaultCredentials setter; once true, changing Url never alters
        /// credentials again.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;

        private int lastOutgoingMessageSizeField;

        public CuCatalogWSClient() {
            base.UseDefaultCredentials = true;
        }

        public new string Url {
            get {
                return base.Url;
            }
            set {
                if (((this.IsLocalhost(base.Url) == true) 
                            && ((this.useDefaultCredentialsSetExplicitly == false) 
                            && (this.IsLocalhost(value) == false)))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            // Marks the choice as explicit so the Url setter leaves it alone afterwards.
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        private bool IsLocalhost(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Holds whatever value was last passed to RecordLastOutgoingMessageSize, and 0 before
        /// that.
        /// </summary>
        public int LastOutgoingMessageSize {
            get {
                return this.lastOutgoingMessageSizeField;
            }
            private set {
                this.lastOutgoingMessageSizeField = value;
            }
        }

        /// <summary>
        /// Unlike the typed methods below, this does not catch exceptions, so failures reach the
        /// caller.
        /// </summary>
        public object[] InvokeBase(string method, object[] parameters) {
            return this.Invoke(method, parameters);
        }

        public CatalogResponse GetRegions(CatalogRequest request) {
            try {
                // The remote method's return value is the first element of the results array. Any
                // failure, including a failed cast, gives null, so a caller sees the same result
                // for a transport error as for an empty reply.
                object[] results = base.Invoke("GetRegions", new object[] {
                            request});
                return ((CatalogResponse)(results[0]));
            }
            catch (Exception ex) {
                return null;
            }
        }

        public CatalogResponse GetTypeMapping(CatalogRequest request) {
            try {
                object[] results = this.Invoke("GetTypeMapping", new object[] {
                            request});
                return ((CatalogResponse)(results[0]));
            }
            catch (Exception ex) {
                return null;
            }
        }

        public CatalogResponse GetEc2Pricing(CatalogRequest request) {
            try {
                object[] results = this.Invoke("GetEc2Pricing", new object[] {
                            request});
                return ((CatalogResponse)(results[0]));
            }
            catch (Exception ex) {
                return null;
            }
        }

        public CatalogResponse GetStoragePricing(CatalogRequest request) {
            try {
                object[] results = this.Invoke("GetStoragePricing", new object[] {
                            request});
                return ((CatalogResponse)(results[0]));
            }
            catch (Exception ex) {
                return null;
            }
        }

        public CatalogResponse GetSnapshotPricing(CatalogRequest request) {
            try {
                object[] results = this.Invoke("GetSnapshotPricing", new object[] {
                            request});
                return ((CatalogResponse)(results[0]));
            }
            catch (Exception ex) {
                return null;
            }
        }
        public void RecordLastOutgoingMessageSize(int size) {
            this.LastOutgoingMessageSize = size;
        }
    }

    public partial class CuCatalogWSClientWrapper : ICuCatalogClient, IDisposable
{
        /// <summary>
        /// The logger is named by a fixed string rather than by type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("CuCatalogWSClientWrapper");

        /// <summary>Logs the error a response carries; unlike CheckResponseForError it does not throw.</summary>
        private void LogResponseResult(CatalogResponse response)
        {
            // A null response is tolerated here; only a response carrying oException is logged.
            if (response?.oException != null)
                Log.Error(response.oException.Message);
        }

        public async Task<List<PriceCatalogItem>> GetEc2Pricing(CatalogRequest request)
        {
            // Task.Run moves the blocking SOAP call off the caller's thread.
            var response = await Task.Run(() => _cuCatalogService.GetEc2Pricing(request));
            LogResponseResult(response);
            // The error is only logged, so the caller gets whatever list the response holds.
            return response.EC2Catalog;
        }

        public async Task<List<RegionItem>> GetRegions(CatalogRequest request)
        {
            var response = await Task.Run(() => _cuCatalogService.GetRegions(request));
            LogResponseResult(response);
            return response.Regions;
        }

        public async Task<List<SnapshotItem>> GetSnapshotPricing(CatalogRequest request)
        {
            var response = await Task.Run(() => _cuCatalogService.GetSnapshotPricing(request));
            LogResponseResult(response);
            return response.Snapshots;
        }

        public async Task<List<StorageItem>> GetStoragePricing(CatalogRequest request)
        {
            var response = await Task.Run(() => _cuCatalogService.GetStoragePricing(request));
            LogResponseResult(response);
            return response.Storage;
        }

        public async Task<List<TypeMappingItem>> GetTypeMapping(CatalogRequest request)
        {
            // Follows the same run, log and return-list pattern as the other wrapper methods.
            var response = await Task.Run(() => _cuCatalogService.GetTypeMapping(request));
            LogResponseResult(response);
            return response.TypeMapping;
        }
    }
}
