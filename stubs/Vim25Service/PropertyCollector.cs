// Stands in for the vim25 web-service assembly: the data objects of the property collector, the
// service content and the session, as vCenterAccessor reads and sends them. They serialize as the
// vim25 schema (namespace urn:vim25) does, so that VimService's calls carry them over SOAP.
using System;
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlType(Namespace = "urn:vim25")]
    public class ManagedObjectReference
    {
        [XmlAttribute]
        public string type;

        [XmlText]
        public string Value;
    }

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(ObjectContent))]
    [XmlInclude(typeof(DynamicProperty))]
    [XmlInclude(typeof(PropertyFilterSpec))]
    [XmlInclude(typeof(PropertySpec))]
    [XmlInclude(typeof(ObjectSpec))]
    [XmlInclude(typeof(SelectionSpec))]
    [XmlInclude(typeof(TraversalSpec))]
    [XmlInclude(typeof(RetrieveOptions))]
    [XmlInclude(typeof(RetrieveResult))]
    [XmlInclude(typeof(ServiceContent))]
    [XmlInclude(typeof(AboutInfo))]
    [XmlInclude(typeof(UserSession))]
    [XmlInclude(typeof(HostHardwareSummary))]
    [XmlInclude(typeof(HostHardwareInfo))]
    [XmlInclude(typeof(HostConfigInfo))]
    [XmlInclude(typeof(HostListSummary))]
    [XmlInclude(typeof(HostRuntimeInfo))]
    [XmlInclude(typeof(GuestInfo))]
    [XmlInclude(typeof(VirtualMachineSnapshotInfo))]
    [XmlInclude(typeof(VirtualDevice))]
    [XmlInclude(typeof(VirtualDeviceBackingInfo))]
    [XmlInclude(typeof(ClusterConfigInfo))]
    [XmlInclude(typeof(ClusterConfigInfoEx))]
    [XmlInclude(typeof(PerfCounterInfo))]
    [XmlInclude(typeof(PerfMetricId))]
    [XmlInclude(typeof(PerfProviderSummary))]
    [XmlInclude(typeof(PerfQuerySpec))]
    [XmlInclude(typeof(PerfEntityMetricBase))]
    [XmlInclude(typeof(PerfMetricSeries))]
    [XmlInclude(typeof(ManagedObjectReference[]))]
    [XmlInclude(typeof(VirtualDevice[]))]
    [XmlInclude(typeof(VirtualMachineFileLayoutExFileInfo[]))]
    [XmlInclude(typeof(PerfCounterInfo[]))]
    [XmlInclude(typeof(string[]))]
    [XmlInclude(typeof(HostSystemConnectionState))]
    [XmlInclude(typeof(VirtualMachinePowerState))]
    public class DynamicData
    {
    }

    /// <summary>
    /// One object the property collector reports, with the properties asked for.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class ObjectContent : DynamicData
    {
        public ManagedObjectReference obj;

        [XmlElement("propSet")]
        public DynamicProperty[] propSet;
    }

    /// <summary>
    /// A property by its path ("summary.hardware"), with a value of any vim25 type.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class DynamicProperty : DynamicData
    {
        public string name;

        public object val;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class PropertyFilterSpec : DynamicData
    {
        [XmlElement("propSet")]
        public PropertySpec[] propSet;

        [XmlElement("objectSet")]
        public ObjectSpec[] objectSet;
    }

    /// <summary>
    /// The properties wanted of objects of one type: the paths listed, or all of them.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class PropertySpec : DynamicData
    {
        public string type;

        public bool all;

        [XmlIgnore]
        public bool allSpecified;

        [XmlElement("pathSet")]
        public string[] pathSet;
    }

    /// <summary>
    /// Where a search starts, and the traversals followed from there.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class ObjectSpec : DynamicData
    {
        public ManagedObjectReference obj;

        public bool skip;

        [XmlIgnore]
        public bool skipSpecified;

        [XmlElement("selectSet")]
        public SelectionSpec[] selectSet;
    }

    /// <summary>
    /// A selection by name only refers to the traversal of that name.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(TraversalSpec))]
    public class SelectionSpec : DynamicData
    {
        public string name;
    }

    /// <summary>
    /// Follows the property at path of objects of type to the objects it refers to.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class TraversalSpec : SelectionSpec
    {
        public string type;

        public string path;

        public bool skip;

        [XmlIgnore]
        public bool skipSpecified;

        [XmlElement("selectSet")]
        public SelectionSpec[] selectSet;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class RetrieveOptions : DynamicData
    {
        public int maxObjects;

        [XmlIgnore]
        public bool maxObjectsSpecified;
    }

    /// <summary>
    /// One page of objects; a token is given when more are to come.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class RetrieveResult : DynamicData
    {
        public string token;

        [XmlElement("objects")]
        public ObjectContent[] objects;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class ServiceContent : DynamicData
    {
        public ManagedObjectReference rootFolder;

        public ManagedObjectReference propertyCollector;

        public ManagedObjectReference viewManager;

        public AboutInfo about;

        public ManagedObjectReference sessionManager;

        public ManagedObjectReference perfManager;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class AboutInfo : DynamicData
    {
        public string fullName;

        public string version;

        public string build;

        public string apiType;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class UserSession : DynamicData
    {
    }
}
