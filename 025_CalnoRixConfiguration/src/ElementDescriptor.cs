/*
 * Describes one configuration element type so XmlSerializer can write and read it, including its
 * attribute descriptors and its collection and category flags. Parents, Child and Order are marked
 * XmlIgnore, so they exist only in memory and are lost on a round trip.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalnoRix.Configuration
{
    public class ElementDescriptor
    {
        /// <summary>
        /// Attributes is left null here, and only the Type constructor creates that list.
        /// </summary>
        public ElementDescriptor() { this.Parents = new List<ElementDescriptor>(); }

        public ElementDescriptor(Type t) : this()
        {
            Attributes = new List<AttributeDescriptor>();
            TypeName = t.Name;
        }

        [XmlIgnore]
        public int Order { get; set; }

        [XmlIgnore]
        public List<ElementDescriptor> Parents { get; set; }

        [XmlIgnore]
        public ElementDescriptor Child { get; set; }
        public int Id { get; set; }

        [XmlAttribute] 
        public string TypeName { get; set; }

        [XmlAttribute] 
        public string Name { get; set; }

        [XmlAttribute] 
        public bool IsCollection { get; set; }

        [XmlAttribute] 
        public bool IsCollectionItem { get; set; }

        [XmlAttribute] 
        public string Category { get; set; }

        [XmlAttribute]
        public bool InderitedCategory { get; set; }

        [XmlAttribute]
        public string Path { get; set; }
       
        public List<AttributeDescriptor> Attributes { get; set; }
    }
}
