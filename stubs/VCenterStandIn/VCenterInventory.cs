// Stand-in for a vCenter server: the inventory it answers from. It is read from XML in the vim25
// schema: the service content, every managed object with its properties (values of any vim25
// type), and the performance samples of each entity.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Vim25Api;

namespace VCenterStandIn
{
    [XmlRoot("inventory", Namespace = "urn:vim25")]
    public class VCenterInventory
    {
        public ServiceContent serviceContent;

        [XmlElement("object")]
        public List<ObjectContent> objects = new List<ObjectContent>();

        /// <summary>
        /// Seconds between two performance samples.
        /// </summary>
        public int perfInterval = 20;

        [XmlElement("perf")]
        public List<PerfEntityMetric> perf = new List<PerfEntityMetric>();

        public static VCenterInventory Load(string path)
        {
            using (var reader = File.OpenRead(path))
                return (VCenterInventory)new XmlSerializer(typeof(VCenterInventory), "urn:vim25").Deserialize(reader);
        }

        public ObjectContent Find(ManagedObjectReference mor)
        {
            return mor == null ? null : objects.FirstOrDefault(o => o.obj.type == mor.type && o.obj.Value == mor.Value);
        }

        public object Property(ObjectContent content, string name)
        {
            var property = content.propSet?.FirstOrDefault(p => p.name == name);
            return property?.val;
        }

        public void SetProperty(ObjectContent content, string name, object value)
        {
            var properties = (content.propSet ?? new DynamicProperty[0]).Where(p => p.name != name).ToList();
            properties.Add(new DynamicProperty { name = name, val = value });
            content.propSet = properties.ToArray();
        }
    }
}
