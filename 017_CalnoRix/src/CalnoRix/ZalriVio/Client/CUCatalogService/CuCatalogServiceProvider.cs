/*
 * Describes one catalog service endpoint by address and priority. The descriptor uses the priority
 * as a sort key, with lower values preferred. CreateService builds a new client wrapper around the
 * current Address on each call, so separate calls return separate instances.
 */
using CalnoRix.ZalriVio.CUCatalog;
using CalnoRix.ZalriVio.PasswordManagement;
using System.DirectoryServices;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration;
using System.ServiceModel;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.UI;
using Calnorix.Exceptions;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.DS.Cache;
using CalnoRix.ZalriVio.Client.OS;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.SessionProviders;
using log4net;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public class CuCatalogServiceProvider 
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        string m_address;
        int m_priority;

        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }

        public int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        public ValvaRex.IValvaRexService CreateService()
        {
            return new CuCatalogServiceWSClientWrapper(Address);
        }

    }
}
