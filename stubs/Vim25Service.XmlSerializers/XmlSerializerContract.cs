// Stands in for the pre-generated XML serializers of the vim25 web-service assembly
// (Vim25Service.XmlSerializers), which VimService names in its XmlSerializerAssembly attribute.
// It holds no serializer of its own: it answers that it can serialize no type, so XmlSerializer
// builds VimService's serializers at run time from the Vim25Service types.
using System;
using System.Xml.Serialization;

namespace Microsoft.Xml.Serialization.GeneratedAssembly
{
    public class XmlSerializerContract : XmlSerializerImplementation
    {
        public override bool CanSerialize(Type type)
        {
            return false;
        }
    }
}
