/*
 * Defines the serializable tree of steps a procedure is built from. A ProcedureConfig holds an
 * ordered ActionConfigCollection. Each entry is either an ActionConfig step, which names an
 * instruction and carries its settings, or a nested ProcedureConfig. Both kinds derive from
 * ActionConfigBase, so DataContractSerializer can write and read either one through the base type.
 * Clone walks the tree to build an independent copy, and GetAllowedEntities walks it to intersect
 * the entity masks of every reachable instruction.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// KnownType lets a member declared as ActionConfigBase, such as an ActionConfigCollection
    /// entry, hold either derived type when serialized.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ProcedureConfig))]
    [KnownType(typeof(ActionConfig))]
    public class ActionConfigBase : ICloneable
    {
        [DataMember]
        public int iExecutionOrder { get; set; }
        [DataMember]
        public bool bBailOnFailure { get; set; }

        /// <summary>
        /// Creates an empty object of the runtime type through its public parameterless
        /// constructor. Derived overrides call base.Clone to get an instance of their own type,
        /// then fill in their members.
        /// </summary>
        public virtual object Clone()
        {
            ActionConfigBase config = (ActionConfigBase)Activator.CreateInstance(this.GetType());
            return config;
        }
    }

    [DataContract]
    public class ProcedureConfig : ActionConfigBase
    {
        [DataMember]
        public string ProcedureId { get; set; }
        [DataMember]
        public string sName { get; set; }
        [DataMember]
        public string sDescription { get; set; }
        [DataMember]
        public ActionConfigCollection Actions { get; set; }

        /// <summary>
        /// Stored mask that ProcedureCollection filters on; it is set independently of the value
        /// GetAllowedEntities computes from Actions.
        /// </summary>
        [DataMember] 
        public uint AllowedEntities { get; set; }

        [DataMember]
        public string Category { get; set; }

        /// <summary>
        /// Starts with an empty Actions list. DataContractSerializer does not run constructors when
        /// deserializing, so Actions can still be null after a load.
        /// </summary>
        public ProcedureConfig()
            : base()
        {
            this.Actions = new ActionConfigCollection();
        }

        /// <summary>
        /// Intersects the entity masks of all child steps, recursing into nested procedures. It
        /// starts from a fixed mask, so an empty list returns that mask unchanged.
        /// </summary>
        public uint GetAllowedEntities()
        {
            uint res = 286331153u;

            // A null list is replaced with an empty one before the start mask is returned.
            if (this.Actions == null)
            {
                Actions = new ActionConfigCollection();
                return res;
            }

            foreach (ActionConfigBase item in this.Actions)
            {
                // An ActionConfig whose instruction the factory cannot find leaves temp at 0,
                // which clears every bit of the result.
                uint temp = 0;
                if (item is ActionConfig)
                {
                    Instruction inst = InstructionFactory.CreateFactory().GetInstruction(((ActionConfig)item).InstractionId);
                    if (inst != null)
                    {
                        temp = inst.AllowedEntities;
                    }
                }
                else if (item is ProcedureConfig)
                {
                    temp = ((ProcedureConfig)item).GetAllowedEntities();
                }

                // Worked example: children with masks 6 and 3 give res = start & 6 & 3, leaving at
                // most the bit with value 2.
                res = res & temp;
            }

            return res;
        }

        /// <summary>
        /// Deep copy: each child is cloned through its own virtual Clone. Nested procedures are
        /// therefore copied recursively, and no child object is shared with the original.
        /// </summary>
        public override object Clone()
        {
            ProcedureConfig Result = (ProcedureConfig)base.Clone();
            Result.ProcedureId = this.ProcedureId;
            Result.sName = this.sName;
            Result.sDescription = this.sDescription;
            Result.AllowedEntities = AllowedEntities;
            Result.Actions = new ActionConfigCollection();


            foreach (ActionConfigBase config in this.Actions)
            {
                Result.Actions.Add((ActionConfigBase)config.Clone());
            }

            return Result;
        }
    }

    [DataContract]
    public class ActionConfig : ActionConfigBase
    {
        public ActionConfig()
        {

        }

        public ActionConfig(string InstractionId)
        {
            this.InstractionId = InstractionId;
            this.Properties = new StringDictionary();
            this.PropertyBag = new ActionPropertyBag();
        }
        /// <summary>
        /// The instraction id
        /// </summary>
        [DataMember]
        public string InstractionId { get; set; }

        /// <summary>
        /// The properties
        /// </summary>
        [DataMember]
        public StringDictionary Properties { get; set; }

        /// <summary>
        /// Holda a bool value whether the propertires have been set
        /// </summary>
        [DataMember]
        public bool bPropertiesSet { get; set; }

        /// <summary>
        /// The property bag
        /// </summary>
        [DataMember]
        public ActionPropertyBag PropertyBag { get; set; }

        public override object Clone()
        {
            // Properties gets a new dictionary with the same entries, and PropertyBag gets a bag
            // of cloned ActionProperty objects, so edits to the copy leave the original untouched.
            ActionConfig Result = (ActionConfig)base.Clone();
            Result.InstractionId = this.InstractionId;
            Result.bPropertiesSet = this.bPropertiesSet;
            Result.Properties = new StringDictionary();

            foreach (string sKey in this.Properties.Keys)
            {
                Result.Properties.Add(sKey, this.Properties[sKey]);
            }

            Result.PropertyBag = PropertyBag.Clone();



            return Result;
        }
        
        /// <summary>
        /// Returns string.Empty rather than null when the store is missing or lacks the key;
        /// StringDictionary matches keys without regard to case.
        /// </summary>
        public string GetPropertyString(string sProperty)
        {
            if (this.Properties == null || false == this.Properties.ContainsKey(sProperty))
            {
                return string.Empty;
            }
            else
            {
                return this.Properties[sProperty];
            }
        }
        /// <summary>
        /// Creates the store on first use, and overwrites an existing key instead of calling Add,
        /// which would throw on a duplicate.
        /// </summary>
        public void SetPropertyString(string sProperty, string sValue)
        {
            if (this.Properties == null)
            {
                this.Properties = new StringDictionary();
            }

            if (this.Properties.ContainsKey(sProperty))
            {
                this.Properties[sProperty] = sValue;
            }
            else
            {
                this.Properties.Add(sProperty, sValue);
            }
        }

        /// <summary>
        /// Returns the value of an ActionProperty in the Properties collection
        /// </summary>
        /// <param name="sPropertyName">The property name</param>
        /// <returns></returns>
        public object GetProperty(string sPropertyName)
        {
            ActionProperty property;

            // Names are lowercased because ActionPropertyBag.AddOrEdit stores every key in
            // lowercase.
            if (this.PropertyBag.TryGetValue(sPropertyName.ToLower(), out property))
            {
                return property.GetValue();
            }

            return null;
        }

        /// <summary>
        /// Sets the value of an ActionProperty in the Properties collection.
        /// </summary>
        /// <param name="sPropertyName">The property name</param>
        /// <param name="oValue">The value object to set</param>
        public void SetProperty(string sPropertyName, object oValue)
        {
            if (this.PropertyBag == null || string.IsNullOrEmpty(sPropertyName))
            {
                return;
            }

            ActionProperty property;

            // Only existing properties are updated; an unknown name is ignored rather than added.
            if (this.PropertyBag.TryGetValue(sPropertyName.ToLower(), out property))
            {
                property.SetValue(oValue);
            }
        }
    }

    [CollectionDataContract]
    public class ActionConfigCollection : Collection<ActionConfigBase>
    {

    }

    /// <summary>
    /// Root type that ProcedureCollection reads from and writes to Procedures.xml.
    /// </summary>
    [CollectionDataContract]
    public class ProcedureInfoCollection : Collection<ProcedureConfig>
    {

    }
}
