using System;
using System.Xml.Serialization;

namespace Calnorix.ZalriVio.Analytic
{
    /// <summary>
    /// Whether the service collects analytics; a new response reads as off.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://vendor.example")]
    public class GetAnalyticSettingsResponse
    {
        public bool IsEnabled { get; set; }
    }
}
