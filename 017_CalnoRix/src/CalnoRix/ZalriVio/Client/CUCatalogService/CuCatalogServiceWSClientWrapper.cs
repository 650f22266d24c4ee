namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    using CalnoRix.ZalriVio.CUCatalog;
    using CalnoRix.WebServices;
    using CalnoRix.ZalriVio.ValvaRex.Contracts;

    /// <summary>
    /// WebService Wrapper class for the catalog service
    /// </summary>
    public class CuCatalogServiceWSClientWrapper : ValvaRex.IValvaRexService, ITrackSoapMessageSize
    {

        /// <summary>
        /// Creates a new Wrapper class that will call the request method on the web service.
        /// </summary>
        /// <param name="address">The address of the web service</param>
        public CuCatalogServiceWSClientWrapper(string address)
        {
            this.Address = address;
            // 1000 * 10000 is 10,000,000 milliseconds, about 2.8 hours, so a slow catalog call is
            // rarely cut off by the client.
            DefaultTimeout = 1000 * 10000;
        }

        /// <summary>
        /// Gets the address of the web service.
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// Gets or sets the default time out.
        /// </summary>
        /// <value>The default time out.</value>
        public int DefaultTimeout { get; set; }

        /// <summary>
        /// Gets an instance of Web service client initialized according to the wrapper settings.
        /// </summary>
        /// <returns>A newly created CuCatalogWSClient</returns>
        private CuCatalogWSClient GetReadyWSClient()
        {
            // A fresh client is built for every call, so credential or timeout changes made
            // between calls take effect on the next one.
            CuCatalogWSClient client = new CuCatalogWSClient();
            client.Url = Address;
            // Setting this through the client's own property marks it as explicit, so the later
            // Url assignment cannot switch default credentials off.
            client.UseDefaultCredentials = true;
            client.Timeout = this.DefaultTimeout;

            // Stored service credentials, when present, replace the default credentials set just
            // above.
            if (CalnoRix.Core.Services.WebServicesController.Controller.ServiceCredentials != null)
            {
                client.Credentials = CalnoRix.Core.Services.WebServicesController.Controller.ServiceCredentials;
            }

            return client;
        }

        #region Implementation of ITrackSoapMessageSize
        /// <summary>
        /// Not used; the size is taken from the underlying client.
        /// </summary>
        /// <param name="size">size in bytes</param>
        public void RecordLastOutgoingMessageSize(int size)
        {
        }

        /// <summary>
        /// Gets the last message size in bytes
        /// </summary>
        public int LastOutgoingMessageSize
        {
            // Holds the size from the most recent call of any method; concurrent calls on one
            // wrapper overwrite each other.
            get;
            private set;
        }
        #endregion

        #region Implementation of IValvaRexService
        /// <summary>
        /// Makes a web service request for the regions
        /// </summary>
        /// <param name="request">Request with attached data</param>
        /// <returns></returns>
        public CatalogResponse GetRegions(CatalogRequest request)
        {
            // The client is disposed after each call, so none is kept open between requests.
            using (CuCatalogWSClient client = GetReadyWSClient())
            {
                try
                {
                    return client.GetRegions(request);
                }
                finally
                {
                    // Read in finally so the size is recorded even when the call throws; the
                    // client returns null rather than throwing on service errors, so a null
                    // response must be handled by the caller.
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        /// <summary>
        /// Makes a web service request for the instance type mapping
        /// </summary>
        /// <param name="request">Request with attached data</param>
        /// <returns></returns>
        public CatalogResponse GetTypeMapping(CatalogRequest request)
        {
            using (CuCatalogWSClient client = GetReadyWSClient())
            {
                try
                {
                    return client.GetTypeMapping(request);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        /// <summary>
        /// Makes a web service request of new price for Ec2
        /// </summary>
        /// <param name="request">Request with attached data</param>
        /// <returns></returns>
        public CatalogResponse GetEc2Pricing(CatalogRequest request)
        {
            using (CuCatalogWSClient client = GetReadyWSClient())
            {
                try
                {
                    return client.GetEc2Pricing(request);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        /// <summary>
        /// Makes a web service request of new price for Storage
        /// </summary>
        /// <param name="request">Request with attached data</param>
        /// <returns></returns>
        public CatalogResponse GetStoragePricing(CatalogRequest request)
        {
            using (CuCatalogWSClient client = GetReadyWSClient())
            {
                try
                {
                    return client.GetStoragePricing(request);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }

        /// <summary>
        /// Makes a web service request of new price for Storage Snapshot
        /// </summary>
        /// <param name="request">Request with attached data</param>
        /// <returns></returns>
        public CatalogResponse GetSnapshotPricing(CatalogRequest request)
        {
            using (CuCatalogWSClient client = GetReadyWSClient())
            {
                try
                {
                    return client.GetSnapshotPricing(request);
                }
                finally
                {
                    LastOutgoingMessageSize = client.LastOutgoingMessageSize;
                }
            }
        }
        #endregion
    }
}
