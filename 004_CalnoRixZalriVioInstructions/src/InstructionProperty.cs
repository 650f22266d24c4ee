/*
 * Holds one instruction property name, with an optional entity type and general name, plus a list
 * type for sending these properties as a collection contract. The constructor overloads set
 * different combinations of the three fields. Any field a constructor does not set keeps its
 * default: null for the strings and 0 for EntityType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    [DataContract]
    public class InstructionProperty
    {
        [DataMember]
        public String PropertyName { get; set; }
        [DataMember]
        public long EntityType { get; set; }
        [DataMember]
        public String GeneralPropertyName { get; set; }

        public InstructionProperty()
        { }

        public InstructionProperty(String propertyName)
        {
            this.PropertyName = propertyName;
        }

        public InstructionProperty(String propertyName, long entityType)
        {
            this.PropertyName = propertyName;
            this.EntityType = entityType;
        }

        /// <summary>
        /// A call like InstructionProperty("x", 5) binds to the long overload. A string as the
        /// second argument binds here instead.
        /// </summary>
        public InstructionProperty(String propertyName, String generalName)
        {
            this.PropertyName = propertyName;
            this.GeneralPropertyName = generalName;
        }

        public InstructionProperty(String propertyName, long entityType, String generalName)
        {
            this.PropertyName = propertyName;
            this.EntityType = entityType;
            this.GeneralPropertyName = generalName;
        }
    }

    [CollectionDataContract]
    public class InstructionPropertyCollection : List<InstructionProperty>
    {
    }

}
