/*
 * Holds one snapshot of client-side session metrics: network addresses, OS and adapter details,
 * Wi-Fi data, latencies, CPU and location. Every property reads and writes its own private field
 * directly, with no validation, conversion or locking, so any value, including a negative latency,
 * is kept as given. ToString turns the snapshot into one "Label: value" line per metric for
 * logging or display.
 */
using System;
using System.Text;

namespace  CalnoRix.Core.CalnoRix.ClientMetrics
{
    public class ClientMetricsSessionData
    {
        /// <summary>
        /// Integer fields start at 0, so a metric that was never set looks the same as a measured
        /// zero, both here and in ToString.
        /// </summary>
        private int CLIENTMETRICSERRORCODE;
        private string PRIVATEIPADDRESS;
        private string PUBLICIPADDRESS;
        private string CLIENTOSNAME;
        private string CLIENTNAME;
        private string CLIENTOSVERSION;
        private string CLIENTNICNAME;
        private int CLIENTNICSPEED;
        private string CLIENTNICTYPE;

        /// <summary>
        /// The class does not check or clamp the range of this value.
        /// </summary>
        private int CLIENTWIFISIGNAL;
        
        private int CLIENTPACKETLOSS;
        private string CLIENTINFORGROUND;
        /// <summary>
        /// Nullable so that "not set" (null) stays distinct from a zero-length inactive period.
        /// </summary>
        private TimeSpan? CLIENTINACTIVETIME;
        private string LOCALROUTERIP;

        private int LANLATENCY;
        private int TOTALSESSIONLATENCY;
        private int INTERNETLATENCY;
        private int EUCGATEWAYLATENCY;
        private string EUCGATEWAYADDRESS;

        private string REMOTEDXVERSION;
        private int CLIENTCPU;
        private string CLIENTLOCATION;

        private int ISPLATENCY;
        private string ISPNAME;
        private string LATENCYTARGET;

        private int CLIENTDEVICESCORE;
        /// <summary>
        /// Backs the EvrarixDeviceID property, whose name differs from this field's, so searches by
        /// property name will not find the field.
        /// </summary>
        private string AVACEEDEVICEID;

        private string WIFI_SSID;
        private string WIFI_BSSID;
        private string WIFI_AUTHENTICATION;
        private string WIFI_RADIOTYPE;
        private string WIFI_CHANNEL;

        /// <summary>
        /// Sets nothing, so every string starts as null, every int as 0 and ClientInactiveTime as
        /// null until a caller assigns them.
        /// </summary>
        public ClientMetricsSessionData()
        {
        }

        /// <summary>
        /// The properties below are plain pass-throughs; reading one right after setting it returns
        /// exactly the stored value.
        /// </summary>
        public int ClientMetricsErrorCode
        {
            get { return CLIENTMETRICSERRORCODE; }
            set { CLIENTMETRICSERRORCODE = value; }
        }

        public string PrivateIpAddress
        {
            get { return PRIVATEIPADDRESS; }
            set { PRIVATEIPADDRESS = value; }
        }

        public string PublicIpAddress
        {
            get { return PUBLICIPADDRESS; }
            set { PUBLICIPADDRESS = value; }
        }
        public string ClientOSName
        {
            get { return CLIENTOSNAME; }
            set { CLIENTOSNAME = value; }
        }

        public string ClientName
        {
            get { return CLIENTNAME; }
            set { CLIENTNAME = value; }
        }

        public string ClientOSVersion
        {
            get { return CLIENTOSVERSION; }
            set { CLIENTOSVERSION = value; }
        }

        public string ClientNICName
        {
            get { return CLIENTNICNAME; }
            set { CLIENTNICNAME = value; }
        }

        public int ClientNICSpeed
        {
            get { return CLIENTNICSPEED; }
            set { CLIENTNICSPEED = value; }
        }

        public string ClientNICType
        {
            get { return CLIENTNICTYPE; }
            set { CLIENTNICTYPE = value; }
        }

        public int ClientWiFiSignal
        {
            get { return CLIENTWIFISIGNAL; }
            set { CLIENTWIFISIGNAL = value; }
        }

        
        public int ClientPacketLoss
        {
            get { return CLIENTPACKETLOSS; }
            set { CLIENTPACKETLOSS = value; }
        }

        public string ClientInForground
        {
            get { return this.CLIENTINFORGROUND; }
            set { this.CLIENTINFORGROUND = value; }
        }

        /// <summary>
        /// Stores the TimeSpan as given; callers decide whether null means unknown or not measured.
        /// </summary>
        public TimeSpan? ClientInactiveTime
        {
            get { return this.CLIENTINACTIVETIME; }
            set { this.CLIENTINACTIVETIME = value; }
        }

        public string LocalRouterIP
        {
            get { return LOCALROUTERIP; }
            set { LOCALROUTERIP = value; }
        }
        public int LANLatency
        {
            get { return LANLATENCY; }
            set { this.LANLATENCY = value; }
        }
        public int TotalSessionLatency
        {
            get { return TOTALSESSIONLATENCY; }
            set { this.TOTALSESSIONLATENCY = value; }
        }
        public int InternetLatency
        {
            get { return INTERNETLATENCY; }
            set { this.INTERNETLATENCY = value; }
        }
        public int EucGatewayLatency
        {
            get { return EUCGATEWAYLATENCY; }
            set { this.EUCGATEWAYLATENCY = value; }
        }

        public string EucGatewayAddress
        {
            get { return EUCGATEWAYADDRESS; }
            set { this.EUCGATEWAYADDRESS = value; }
        }

        public string RemoteDxVersion
        {
            get { return REMOTEDXVERSION; }
            set { this.REMOTEDXVERSION = value; }
        }

        public int ClientCPU
        {
            get { return CLIENTCPU; }
            set { this.CLIENTCPU = value; }
        }

        public string ClientLocation
        {
            get { return CLIENTLOCATION; }
            set { this.CLIENTLOCATION = value; }
        }

        public int IspLatency
        {
            get { return ISPLATENCY; }
            set { this.ISPLATENCY = value; }
        }

        public string IspName
        {
            get { return ISPNAME; }
            set { this.ISPNAME = value; }
        }

        public string LatencyTarget
        {
            get { return LATENCYTARGET; }
            set { this.LATENCYTARGET = value; }
        }

        public int ClientDeviceScore
        {
            get { return CLIENTDEVICESCORE; }
            set { this.CLIENTDEVICESCORE = value; }
        }

        /// <summary>
        /// The property name and the backing field name differ; read and write through this
        /// property, not by field name.
        /// </summary>
        public string EvrarixDeviceID
        {
            get { return AVACEEDEVICEID; }
            set { this.AVACEEDEVICEID = value; }
        }

        public string WiFiSSID
        {
            get { return WIFI_SSID; }
            set { this.WIFI_SSID = value; }
        }

        public string WiFiBSSID
        {
            get { return WIFI_BSSID; }
            set { this.WIFI_BSSID = value; }
        }

        public string WiFiAuthentication
        {
            get { return WIFI_AUTHENTICATION; }
            set { this.WIFI_AUTHENTICATION = value; }
        }

        public string WiFiRadioType
        {
            get { return WIFI_RADIOTYPE; }
            set { this.WIFI_RADIOTYPE = value; }
        }

        public string WiFiChannel
        {
            get { return WIFI_CHANNEL; }
            set { this.WIFI_CHANNEL = value; }
        }

        /// <summary>
        /// Builds a multi-line report by appending one line per metric, each ended by
        /// Environment.NewLine. The lines do not follow field declaration order, so anything that
        /// parses this text must go by the labels.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Integer and TimeSpan values go through string.Format; an unset int prints as
            // "ClientMetricsErrorCode: 0".
            sb.AppendLine(string.Format("ClientMetricsErrorCode: {0}", ClientMetricsErrorCode));
            // Concatenating a null string gives an empty value, so an unset address prints as
            // "PublicIpAddress: " with nothing after the colon.
            sb.AppendLine("PublicIpAddress: " + PublicIpAddress);
            sb.AppendLine("PrivateIpAddress: " + PrivateIpAddress);
            sb.AppendLine("ClientOSName: " + ClientOSName);
            sb.AppendLine("ClientName: " + ClientName);
            sb.AppendLine("ClientOSVersion: " + ClientOSVersion);
            sb.AppendLine("ClientNICName: " + ClientNICName);
            sb.AppendLine(string.Format("ClientNICSpeed: {0}", ClientNICSpeed));
            sb.AppendLine("ClientNICType: " + ClientNICType);
            sb.AppendLine(string.Format("ClientWiFiSignal: {0}", ClientWiFiSignal));
            sb.AppendLine(string.Format("ClientPacketLoss: {0}", ClientPacketLoss));
            // The label is copied from the property name, spelling included, so log searches must
            // use this exact text.
            sb.AppendLine("ClientInForground: " + ClientInForground);
            // A null TimeSpan? formats as an empty string, while five minutes thirty seconds
            // prints as "ClientInactiveTime: 00:05:30".
            sb.AppendLine(string.Format("ClientInactiveTime: {0}", ClientInactiveTime));
            sb.AppendLine("LocalRouterIP: " + LocalRouterIP);
            sb.AppendLine(string.Format("LANLatency: {0}", LANLatency));
            sb.AppendLine(string.Format("TotalSessionLatency: {0}", TotalSessionLatency));
            sb.AppendLine(string.Format("InternetLatency: {0}", InternetLatency));
            // The Wi-Fi lines follow the device ID and come before the RemoteDxVersion line.
            sb.AppendLine("EvrarixDeviceID: " + EvrarixDeviceID);
            sb.AppendLine("WiFiSSID: " + WiFiSSID);
            sb.AppendLine("WiFiBSSID: " + WiFiBSSID);
            sb.AppendLine("WiFiAuthentication: " + WiFiAuthentication);
            sb.AppendLine("WiFiRadioType: " + WiFiRadioType);
            sb.AppendLine("WiFiChannel: " + WiFiChannel);
            sb.AppendLine("RemoteDxVersion: " + RemoteDxVersion);
            sb.AppendLine(string.Format("ClientCPU: {0}", ClientCPU));
            sb.AppendLine("ClientLocation: " + ClientLocation);
            sb.AppendLine(string.Format("IspLatency: {0}", IspLatency));
            sb.AppendLine("IspName: " + IspName);
            sb.AppendLine("LatencyTarget: " + LatencyTarget);
            // The gateway address and its latency are the last two lines of the report.
            sb.AppendLine("EucGatewayAddress: " + EucGatewayAddress);
            sb.AppendLine(string.Format("EucGatewayLatency: {0}", EucGatewayLatency));

            // The returned text ends with a line terminator because the last entry was added with
            // AppendLine.
            return sb.ToString();
        }
    }
}
