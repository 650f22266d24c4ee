// Stands in for the XenServer SDK's RRD update reader: reads a host's rrd_updates export (the
// performance samples since a start time) and tells its time span and sample count.
using System;
using System.Net;
using System.Xml.Linq;

namespace XenAPI
{
    public class RRD_Updates
    {
        /// <summary>The start asked for, by the collector's clock.</summary>
        public DateTime Start { get; set; }

        /// <summary>The last sample's time, by the host's clock; MinValue when none came.</summary>
        public DateTime End { get; set; }

        public int SamplesCount { get; set; }
    }

    public class RRDUpdateReader
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string _address;
        private readonly bool _allowSelfSignedCertificate;

        /// <summary>host is the host's address, reached over https, or a full base address.</summary>
        public RRDUpdateReader(string host, bool allowSelfSignedCertificate)
        {
            _address = host.Contains("://") ? host.TrimEnd('/') : "https://" + host;
            _allowSelfSignedCertificate = allowSelfSignedCertificate;
            Credentials = new NetworkCredential();
        }

        public DateTime StartTime { get; set; }

        public NetworkCredential Credentials { get; private set; }

        public RRD_Updates Get()
        {
            long start = (long)(StartTime.ToUniversalTime() - Epoch).TotalSeconds;
            var request = (HttpWebRequest)WebRequest.Create(_address + "/rrd_updates?start=" + start + "&cf=AVERAGE&host=true");
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(
                System.Text.Encoding.UTF8.GetBytes(Credentials.UserName + ":" + Credentials.Password));
            if (_allowSelfSignedCertificate)
                request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            XElement meta;
            using (var response = request.GetResponse())
                meta = XDocument.Load(response.GetResponseStream()).Root.Element("meta");
            int rows = (int)meta.Element("rows");
            return new RRD_Updates
            {
                Start = StartTime,
                End = rows == 0 ? DateTime.MinValue : Epoch.AddSeconds((long)meta.Element("end")).ToLocalTime(),
                SamplesCount = rows,
            };
        }
    }
}
