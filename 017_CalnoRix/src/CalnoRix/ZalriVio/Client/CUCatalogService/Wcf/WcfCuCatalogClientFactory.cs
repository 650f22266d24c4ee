/*
 * Builds catalog clients on demand: each CreateService call makes a new web service proxy aimed at
 * Address, sets its credentials and timeout, and returns it wrapped. Set Address before calling
 * CreateService, because its value is copied into the proxy at that point.
 */
using System.ServiceModel;
using log4net;
using CalnoRix.Core.Services;

namespace CalnoRix.ZalriVio.Client.CUCatalogService.Wcf
{
        public class WcfCuCatalogClientFactory : ICuCatalogClientFactory
        {
            public WcfCuCatalogClientFactory()
            {

            }

            private static readonly ILog s_EventLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            private string m_Address;
            /// <summary>
            /// Only stored and exposed; CreateService does not read it.
            /// </summary>
            private int m_Priority;
            public string Address
            {
                get { return m_Address; }
                set { m_Address = value; }
            }

            public int Priority
            {
                get { return m_Priority; }
                set { m_Priority = value; }
            }

            public ICuCatalogClient CreateService()
            {

                CuCatalogWSClient service = new CuCatalogWSClient();
                service.Url = this.Address;
                service.UseDefaultCredentials = true;
                service.Timeout = 10000000;

            // When the shared controller holds credentials, they are assigned to the proxy;
            // otherwise it keeps the default-credentials setting above.
            if (WebServicesController.Controller.ServiceCredentials != null)
                {
                    service.Credentials = WebServicesController.Controller.ServiceCredentials;
                }

                // Callers receive only the ICuCatalogClient interface.
                return new CuCatalogWSClientWrapper(service);
            }


        }
    
}
