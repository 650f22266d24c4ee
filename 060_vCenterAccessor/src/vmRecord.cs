using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace vCenterAccessor
{
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class vmRecord
    {
        private Guid _generatedGuid;

        /// <summary>
        /// Copies each DynamicProperty into a map keyed by property path. If the same name appears
        /// twice, the later value wins. data.propSet must be non-null, or the loop throws.
        /// </summary>
        public vmRecord(Vim25Api.ObjectContent data)
        {
            this.MOR = data.obj;
            this.Properties = new Dictionary<string, object>();

            foreach (Vim25Api.DynamicProperty property in data.propSet)
                this.Properties[property.name] = property.val;
        }

        /// <summary>
        /// GUID that is recomputed on every new data collection iteration
        /// </summary>
        public virtual Guid GeneratedGuid
        {
            get { return _generatedGuid; }
            set { _generatedGuid = value; }
        }

        public Vim25Api.ManagedObjectReference Parent 
        { 
            get
            {
                return (Vim25Api.ManagedObjectReference)GetProperty("parent");
            }
        }


        [Browsable(false)]
        public Dictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// Parent ManagedObjectReference value as string - Value attribute
        /// </summary>
        public string ParentMoRef
        {
            get
            {
                var moref = this.Parent;
                if (moref == null) return string.Empty;
                return moref.Value;
            }
        }

      

        /// <summary>
        /// Getter for the Properties object
        /// </summary>
        /// <param name="prop"></param>
        public object GetProperty(string prop)
        {

            object val;
            // A missing key returns null through the out parameter; this never throws for an
            // absent property.
            var r = Properties.TryGetValue(prop, out val);
            return val;

        }

        /// <summary>
        /// UUID for the machine resource
        /// </summary>
        public Vim25Api.ManagedObjectReference MOR { get; private set; }
        
        /// <summary>
        /// Object Type for the MOR
        /// </summary>
        public string ObjectType 
        {
            get
            {
                return MOR.type;
            }
        }

        /// <summary>
        /// Object Id portion of MOR
        /// </summary>
        public string ObjectKey
        {
            get
            {
                return MOR.Value;
            }
        }

        /// <summary>
        /// String format {type}-{value}. Returns the concatenation of MoRef Type and ID
        /// </summary>
        public string MORefString 
        {
            get
            {
                // For example, type "HostSystem" with value "host-12" gives "HostSystem-12"-style
                // text, "HostSystem-host-12".
                return string.Format("{0}-{1}", ObjectType, ObjectKey);
            }
        }

      /// <summary>
        /// Updates the current record with new data from a newly acquired record. All records are compared to each other in the data collection snapshot. Subclasses should override this method.
        /// </summary>
        /// <param name="r"></param>
        /// <param name="snapshot"></param>
        /// <param name="interval"></param>
        public virtual void UpdateRecord(vmRecord r, Dictionary<string, vmRecord> snapshot, int interval = 0)
        {
            // Replaces the whole property map by reference, so properties absent from the new
            // record disappear. The MOR and GeneratedGuid are kept.
            this.Properties = r.Properties;
        }
    }
}
