using System;
using System.Xml.Serialization;

namespace Calnorix.ZalriVio.Analytic
{
    [Serializable]
    [XmlType(Namespace = "http://vendor.example")]
    public class GetAnalyticSettingsRequest
    {
    }
}
