using System;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    /// <summary>
    /// Base of the faults the View API reports; the server's faults derive from it.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ViewServerFault))]
    [XmlType(Namespace = "urn:vdi")]
    public partial class MethodFault : DynamicData
    {
    }

    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class LogCollectorFault : ViewServerFault
    {
    }

    [Serializable]
    [XmlType(Namespace = "urn:vdi")]
    public partial class PartialFailureFault : ViewServerFault
    {
    }
}
