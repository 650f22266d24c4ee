/*
 * Describes one upload endpoint by its address, service type and priority, and builds the matching
 * uploader service from them. The descriptor sorts providers by Priority and compares them by
 * IncidentServerName to decide whether the list has changed.
 */
using System;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    /// <summary>
    /// A descriptor for a service provider to be used for reporting to Historical reporting
    /// within ZalriVio organization
    /// </summary>
    public class HRUploaderServiceProvider
    {

        private static readonly log4net.ILog Log =
       log4net.LogManager.GetLogger(
      System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public HRUploaderServiceProvider()
        { 
            
        }

        public string Address { get; set; }

        /// <summary>
        /// Used as strategy
        /// </summary>
        public HRUploaderServiceType ServiceType { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// Create a service proxy for the provider settings
        /// </summary>
        /// <returns></returns>
        public virtual IUploaderService CreateService(IPacketManager packageManager)
        {
            // The service type chooses the implementation: Offline needs neither address nor
            // packet manager, WS uses only the address, and Dual uses both.
            switch (this.ServiceType)
            {
                case HRUploaderServiceType.Offline:
                    return new HRUploaderOfflineService();

                case HRUploaderServiceType.WS:
                    return new HRUploaderServiceWSClientWrapper(Address);
                case HRUploaderServiceType.Dual:
                    return new HRUploaderDualServiceWSClient(Address,packageManager);
                
                default:
                    // A type with no case here ends the call with an exception instead of
                    // returning null.
                    throw new Exception("Unknown service type");
            }
        }
        public string IncidentServerName
        {
            get
            {
                    string serverName = "";
                    int serverNameStart = 0;
                    try
                    {
                        switch (ServiceType)
                        {
                            case HRUploaderServiceType.WS:
                                serverNameStart = Address.IndexOf("://");
                                // An index of 0 means "://" starts the string with no scheme
                                // before it, so only a match after the start is parsed.
                                if (serverNameStart > 0)
                                {
                                    string[] addressParts = Address.Substring(serverNameStart + 3).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (addressParts != null && addressParts.Length > 0)
                                        serverName = addressParts[0];
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {

                    }
                // Any failure, such as a null Address, is caught above and falls back to the empty
                // name.
                return serverName;
            }
        }
    }
}
