/*
 * Defines the data contracts that a WCF monitor client and service exchange: request and response
 * pairs, per-computer connection status, export credential references, version and license
 * details, and an offline-import request. Only members marked DataMember cross the wire.
 * ImportOfflineRequest also turns a signed offline file into XML text and back. Serialize fills
 * XMLOffilneFile on the sending side, and Deserialize reads it back. Both methods retry a failing
 * XmlSerializer call up to ten times, one second apart.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Event;
using CalnoRix.ZalriVio.Store;
using ZalriVio.EX.Monitor.Common;
using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.IncidentsAPI;
using AppLoadTimeTracing.Common;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.ConfigurationModels;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Status of one monitored computer, as returned in ComputerStatusResponse.StatusInfo.
    /// </summary>
    [DataContract]
    public class ComputerStatusInfo
    {
        [DataMember]
        public eClientState State { get; set; }

        [DataMember]
        public string ComputerFQDN { get; set; }

        [DataMember]
        public string ComputerError { get; set; }

        [DataMember]
        public string Since { get; set; }

        /// <summary>
        /// The date and time from the Connection state
        /// </summary>
        [DataMember]
        public DateTime DateTimeSince { get; set; }

        [DataMember]
        public ExtensionConnectionState ExtensionConnectionState { get; set; }

        [DataMember]
        public bool IsHypervisor { get; set; }

        [DataMember]
        public bool IsXDSite { get; set; }

        [DataMember]
        public bool IsAWS { get; set; }

        [DataMember]
        public bool IsAzure { get; set; }

        [DataMember]
        public bool IsNetScaler { get; set; }

        [DataMember]
        public ExtensionInfo ExtensionInfo { get; set; }

        [DataMember]
        public ConnectionType ConnectionType { get; set; }

        [DataMember]
        public Version AgentVersion { get; set; }

        /// <summary>
        /// Is computer type EXTENSION:
        ///Hypervisor or XDSite or AWS or Azure or NetScaler
        /// </summary>
        public bool IsExtension => IsHypervisor || IsXDSite || IsAWS ||IsAzure||IsNetScaler;
    }

    /// <summary>
    /// Extension details carried inside ComputerStatusInfo.
    /// </summary>
    [DataContract]
    public class ExtensionInfo
    {
        [DataMember]
        public global::ZalriVio.Common.Enums.ExtensionTypes ExtensionTypes { get; set; }
        [DataMember]
        
        public bool IsHorizonStandard { get; set; }
    }

    [DataContract]
    public class ComputerStatusRequest : MonitorBaseRequest
    {
    }
    /// <summary>
    /// ComputerCount and the per-kind connection counts are sent as separate members next to the
    /// StatusInfo list, so a client can show totals without walking the collection.
    /// </summary>
    [DataContract]
    public class ComputerStatusResponse : MonitorBaseResponse
    {
        [DataMember]
        public Collection<ComputerStatusInfo> StatusInfo { get; set; }

        [DataMember]
        public int ComputerCount { get; set; }
        [DataMember]
        public int HypervisorConnectionCount { get; set; }
        [DataMember]
        public int XDSiteConnectionCount { get; set; }
        [DataMember]
        public int CloudConnectionCount { get; set; }
        [DataMember]
        public int NetScalerConnectionCount { get; set; }
        [DataMember]
        public int ExcludedHypervisorsCount { get; set; }
    }

    /// <summary>
    /// Holds references to credentials (a key chain id, a path and a resource id) rather than a
    /// username and password; each one starts as null.
    /// </summary>
    [DataContract]
    //Since The settings file holds the Enable export but the export service holds the creds from now on I need to manage the username and password
    public class ExportScheduleCreds
    {


        [DataMember]
        public string KeyChainId { get; set; } = null;

        [DataMember]
        public string Path { get; set; } = null;

        [DataMember]
        public string ResourceId { get; set; } = null;

        public ExportScheduleCreds()
        {
        }

        /// <summary>
        /// Returns a new instance on every access, so callers can change the result without
        /// affecting other callers.
        /// </summary>
        public static ExportScheduleCreds Default => new ExportScheduleCreds();

    }

    /// <summary>
    /// Unlike most requests here, this one does not derive from MonitorBaseRequest.
    /// </summary>
    [DataContract]
    public class GetLastUploadTimeRequest
    {
        [DataMember]
        public bool isOrg { get; set; }
    }

    [DataContract]
    public class GetLastUploadTimeResponse : MonitorBaseResponse
    {
        /// <summary>
        /// Each tuple pairs an activity-type name with its last upload time.
        /// </summary>
        [DataMember]
        public IList<Tuple<string, DateTime>> LastUploadTimeByActivityType { get; set; }
    }

    [DataContract]
    public class GetSharedCredentialsRequest: MonitorBaseRequest
    {
        [DataMember]
        public string KeyChainId { get; set; }

        [DataMember]
        public bool IsMonitorShared { get; set; }
    }

    [DataContract]
    public class GetSharedCredentialsResponse : MonitorBaseResponse
    {
        [DataMember]
        public MonitorKeyChainItem Creds { get; set; }
    }

    [DataContract]
    public class GetVersionInfoRequest : MonitorBaseRequest
    {
    }

    [DataContract]
    public class GetVersionInfoResponse : MonitorBaseResponse
    {
        [DataMember]
        public string RunningVersion { get; set; }
    }
    /// <summary>
    /// Carries an offline file as XML text in XMLOffilneFile, together with a password and an
    /// optional configuration copy.
    /// </summary>
    [DataContract]
    public class ImportOfflineRequest : MonitorBaseRequest
    {

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string XMLOffilneFile { get; set; } = null;
        [DataMember]
        public CalnoRix.Configuration.Communicaton.ConfigurationLatestVersionResponse ConfigurationCopy { get; set; } = null;

        /// <summary>
        /// Seralize the Data
        /// </summary>
        /// <param name="value"></param>
        public void Serialize(UserManagement.OfflineFile.SignedOfflineFile value)
        {


            // The runtime type of value picks the serializer, so value must not be null; GetType
            // is called before any retry begins.
            var type = value.GetType();

            System.Text.StringBuilder stringBuilder = null;

            // Up to ten attempts. Each failure sleeps one second, including the tenth, before
            // rethrowing. A call that never succeeds therefore blocks for about ten seconds and
            // then throws SerializationException.
            var retryCount = 10;
            while (retryCount > 0)
            {
                try
                {
                    // A new serializer and buffer are made on each attempt, so a failed try leaves
                    // no partial XML behind.
                    var serializer = new System.Xml.Serialization.XmlSerializer(type);
                    stringBuilder = new System.Text.StringBuilder();
                    var stringWriter = new System.IO.StringWriter(sb: stringBuilder);
                    serializer.Serialize(stringWriter, value);
                    // Setting the counter to zero ends the loop after a successful write.
                    retryCount = 0;
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    retryCount--;
                    System.Threading.Thread.Sleep(1000);
                    if (retryCount == 0) //Failed to retry 
                    {
                        throw new SerializationException(message: "Failed to serialize.", innerException: ex);
                    }
                }
                catch (Exception ex)
                {
                    retryCount--;
                    System.Threading.Thread.Sleep(1000);
                    if (retryCount == 0) //Failed to retry 
                    {
                        throw new SerializationException(message: "Failed to serialize.", innerException: ex);
                    }
                }
            }
            // This is reached only after a successful attempt, because running out of attempts
            // throws instead.
            XMLOffilneFile = stringBuilder.ToString();

        }

        /// <summary>
        /// Rebuilds the signed offline file from XMLOffilneFile. It returns null instead of
        /// throwing when the text is empty or every attempt fails.
        /// </summary>
        public UserManagement.OfflineFile.SignedOfflineFile Deserialize()
        {
            try
            {
                var type = typeof(UserManagement.OfflineFile.SignedOfflineFile);
 

                // With null or empty text there is nothing to parse, so null comes back at once
                // without trying the serializer.
                if (string.IsNullOrEmpty(XMLOffilneFile))
                {
                    return default(UserManagement.OfflineFile.SignedOfflineFile);
                }

                UserManagement.OfflineFile.SignedOfflineFile result = null;

                // The same ten-attempt, one-second retry as Serialize. Here the final
                // SerializationException is caught by the outer handler below rather than reaching
                // the caller.
                var retryCount = 10;
                while (retryCount > 0)
                {
                    try
                    {
                        var serializer = new System.Xml.Serialization.XmlSerializer(type);
                        // The as cast yields null if the XML produces some other type, and that
                        // null is returned as the result.
                        result = serializer.Deserialize(new System.IO.StringReader(XMLOffilneFile)) as UserManagement.OfflineFile.SignedOfflineFile;
                        retryCount = 0;
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        retryCount--;
                        System.Threading.Thread.Sleep(1000);
                        if (retryCount == 0) //Failed to retry 
                        {
                            throw new SerializationException(message: "Failed to deserialize.", innerException: ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        retryCount--;
                        System.Threading.Thread.Sleep(1000);
                        if (retryCount == 0) //Failed to retry 
                        {
                            throw new SerializationException(message: "Failed to deserialize.", innerException: ex);
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(eEventType: System.Diagnostics.TraceEventType.Warning, MessageFormat: $"Unexpected error occurred during desirialize property\r\nError: {ex.Message}");
                return default(UserManagement.OfflineFile.SignedOfflineFile);
            }
        }
    }

    /// <summary>
    /// Carries nothing beyond the base response fields.
    /// </summary>
    [DataContract]
    public class ImportOfflineResponse : MonitorBaseResponse
    {
        // Empty response
    }

    [DataContract]
    public class LicenseInfoRequest : MonitorBaseRequest
    {
    }

    /// <summary>
    /// Returns the license details together with the restrictions that apply to them.
    /// </summary>
    [DataContract]
    public class LicenseInfoResponse : MonitorBaseResponse
    {
        [DataMember]
        public License.WS.Shared.DataContracts.LicenseInfo Info { get; set; }

        [DataMember]
        public LicenseRestrictions Restrictions { get; set; }
    }
}
