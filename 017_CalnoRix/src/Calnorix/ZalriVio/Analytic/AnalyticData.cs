using System;
using System.Xml.Serialization;

namespace Calnorix.ZalriVio.Analytic
{
    /// <summary>
    /// One analytics entry: the screen and control acted on, and the session it came from.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://vendor.example")]
    public class AnalyticData
    {
        public string FormName { get; set; }
        public string ControlName { get; set; }
        public string ControlText { get; set; }
        public string ComponentType { get; set; }
        public string Action { get; set; }
        public string EventType { get; set; }
        public string StartEndSession { get; set; }
        public string UserLangauge { get; set; }
        public string VersionNumber { get; set; }
        public string EnviromentId { get; set; }
        public string OrganizationId { get; set; }
        public string UserId { get; set; }
        public string ClientIP { get; set; }
    }
}
