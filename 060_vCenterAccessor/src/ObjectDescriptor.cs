/*
 * Wraps either a vSphere ObjectContent result or any .NET object as a read-only property bag that
 * property grids and other TypeDescriptor consumers can browse. Both constructors take a snapshot
 * of every value when they run and store it in PropDescList, keyed by name. Arrays become arrays
 * of descriptors, and objects outside System namespaces become nested descriptors, so the wrapping
 * recurses through the object graph. GetProperties and the indexer both read that same map, and
 * ToString labels the object by type plus its managed object ID or its own string form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management.Automation;
using System.Reflection;

namespace vCenterAccessor
{
/// <summary>
/// ExpandableObjectConverter lets a property grid expand the nested descriptors built by
/// GetPropDesc.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
    public class ObjectDescriptor : CustomTypeDescriptor
    {
        string objectType = null;
        string instanceId = null;
        string strValue = null;
        /// <summary>
        /// Adding an entry under an existing name replaces it, so a propSet entry named "MOR" or
        /// "_className" would overwrite the synthetic entries added first.
        /// </summary>
        Dictionary<string, ObjectProperty> PropDescList = new Dictionary<string, ObjectProperty>();

        public ObjectDescriptor() { }

        /// <summary>
        /// Only this constructor sets instanceId, which makes ToString show the managed object ID;
        /// content.obj and propSet must be non-null.
        /// </summary>
        public ObjectDescriptor(Vim25Api.ObjectContent content)
        {
            objectType = content.obj.type;
            instanceId = content.obj.Value;

            AddProperProp(new ObjectProperty("MOR", content.obj.Value, this));
            AddProperProp(new ObjectProperty("_className", objectType, this));

            foreach (Vim25Api.DynamicProperty dp in content.propSet)
            {
                object sValue = dp.val;

                AddProperProp(GetPropDesc(dp.name, sValue));
            }
        }

        /// <summary>
        /// Reflects over public properties; indexers are skipped because they need index arguments,
        /// and any exception thrown by a getter passes out of the constructor.
        /// </summary>
        public ObjectDescriptor(object instance)
        {
            strValue = instance.ToString();

            Type type = instance.GetType();
            objectType = type.Name;
            PropertyInfo[] propArray = type.GetProperties();
            foreach (PropertyInfo pi in propArray)
            {
                if (pi.GetIndexParameters().Length == 0)
                {
                    object sValue = pi.GetValue(instance, null);
                    AddProperProp(GetPropDesc(pi.Name, sValue));
                }
            }
        }

        /// <summary>
        /// Hidden from property grids; returns null both for unknown names and for properties whose
        /// stored value is null.
        /// </summary>
        [Browsable(false)]
        public object this[string prop]
        {
            get
            {
                ObjectProperty pd;

                if (!PropDescList.TryGetValue(prop, out pd))
                    return null;

                return pd.GetValue(this);
            }
        }

        private void AddProperProp(ObjectProperty pd)
        {
            PropDescList[pd.Name] = pd;
        }

        /// <summary>
        /// Array elements are always wrapped, whatever their type, so an int[] {1, 2} becomes two
        /// descriptors that print as "Int32 1" and "Int32 2". Null elements stay null in their
        /// slots.
        /// </summary>
        private ObjectProperty GetPropDesc(string name, object instance)
        {
            if (instance != null && instance.GetType().IsArray)
            {
                ObjectDescriptor[] array = new ObjectDescriptor[(instance as Array).Length];
                int i = 0;
                foreach (object arrayInstance in (instance as Array))
                {
                    if (arrayInstance != null)
                        array[i] = new ObjectDescriptor(arrayInstance);
                    i++;
                }
                return new ObjectProperty(name, array, this);
            }

            // For example, a Vim25Api object gets a nested descriptor, while a string or DateTime
            // is stored as it is.
            if (instance != null && !instance.GetType().Namespace.StartsWith("system",
                StringComparison.InvariantCultureIgnoreCase))
            {
                return new ObjectProperty(name, new ObjectDescriptor(instance), this);
            }
            else
            {
                return new ObjectProperty(name, instance, this);
            }
        }

        public override EventDescriptorCollection GetEvents()
        {
            return base.GetEvents();
        }

        public override EventDescriptor GetDefaultEvent()
        {
            return base.GetDefaultEvent();
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// The attribute filter is ignored, and every stored entry is returned in dictionary order.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptor[] propArray = vCenterFactory.ToArray<ObjectProperty>(PropDescList.Values);
            return new PropertyDescriptorCollection(propArray);
        }

        public override string GetClassName()
        {
            return objectType;
        }

        /// <summary>
        /// Lets consumers reach the descriptor that created the property rather than the one being
        /// browsed.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            ObjectProperty sp = pd as ObjectProperty;
            if (sp == null) return this;
            else return sp.owner;
        }

        /// <summary>
        /// For server objects this gives, for example, "VirtualMachine vm-42". For reflected
        /// objects it gives the type name followed by the instance's own ToString.
        /// </summary>
        public override string ToString()
        {
            if (!String.IsNullOrEmpty(instanceId))
                return String.Format("{0} {1}", objectType, instanceId);

            return String.Format("{0} {1}", objectType, strValue);
        }

        /// <summary>
        /// Holds a fixed value captured at construction; GetValue ignores the component passed to
        /// it.
        /// </summary>
        private class ObjectProperty : PropertyDescriptor
        {
            object value;

            Type type;
            internal ObjectDescriptor owner;

            public ObjectProperty(string name, object value, ObjectDescriptor owner)
                : base(name, null)
            {
                this.owner = owner;
                // A null value has no runtime type, so object is reported instead.
                if (value == null) type = typeof(object);
                else
                {
                    this.value = value;
                    type = value.GetType();
                }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return typeof(ObjectDescriptor); }
            }

            public override object GetValue(object component)
            {
                return value;
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return type; }
            }

            public override void ResetValue(object component)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Writes are rejected, matching IsReadOnly.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                throw new NotSupportedException();
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
