using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// One table of the schema: its fields by name, in the order they were added. Enumerating a
    /// table gives its fields keyed by name.
    /// </summary>
    public class ZalriVioTableSchema : IEnumerable<KeyValuePair<string, ZalriVioFieldDescriptor>>
    {
        private Dictionary<string, ZalriVioFieldDescriptor> fields = new Dictionary<string, ZalriVioFieldDescriptor>();
        private List<string> order = new List<string>();

        public ZalriVioTableSchema()
        {
            AuxiliaryClasses = new List<string>();
        }

        public ZalriVioTableSchema(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// The name the table is shown under; null when it is shown under its name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The name an auxiliary class reports under; its own name when none is set.
        /// </summary>
        public string Alias
        {
            get { return alias ?? Name; }
            set { alias = value; }
        }
        private string alias;

        public bool IsVirtual { get; set; }

        /// <summary>
        /// An auxiliary class adds its fields to the tables that list it in AuxiliaryClasses.
        /// </summary>
        public bool IsAuxClass { get; set; }

        /// <summary>
        /// A sub class stands under the table named by BaseClass.
        /// </summary>
        public bool IsSubClass { get; set; }

        public string BaseClass { get; set; }

        public List<string> AuxiliaryClasses { get; private set; }

        public ICollection<string> ColumnNames
        {
            get { return order.ToList(); }
        }

        public int Count
        {
            get { return order.Count; }
        }

        /// <summary>
        /// The field of that name, or null when the table has none.
        /// </summary>
        public ZalriVioFieldDescriptor this[string fieldName]
        {
            get
            {
                ZalriVioFieldDescriptor field;
                return fieldName != null && fields.TryGetValue(fieldName, out field) ? field : null;
            }
        }

        public bool TryGetValue(string fieldName, out ZalriVioFieldDescriptor field)
        {
            field = this[fieldName];
            return field != null;
        }

        public bool Contains(string fieldName)
        {
            return fieldName != null && fields.ContainsKey(fieldName);
        }

        /// <summary>
        /// Adds the field, or replaces the field of the same name in its place. The field takes
        /// this table's name.
        /// </summary>
        public void Add(ZalriVioFieldDescriptor field)
        {
            if (field == null || string.IsNullOrEmpty(field.Name))
            {
                throw new ArgumentException("A field needs a name", "field");
            }
            if (!fields.ContainsKey(field.Name))
            {
                order.Add(field.Name);
            }
            if (Name != null)
            {
                field.TableName = Name;
            }
            fields[field.Name] = field;
        }

        public bool Remove(string fieldName)
        {
            order.Remove(fieldName);
            return fields.Remove(fieldName);
        }

        public List<ZalriVioFieldDescriptor> GetFields()
        {
            return order.Select(name => fields[name]).ToList();
        }

        /// <summary>
        /// A copy with cloned fields, so the copy's fields can change without touching this table.
        /// </summary>
        public ZalriVioTableSchema Clone()
        {
            var clone = (ZalriVioTableSchema)MemberwiseClone();
            // MemberwiseClone shares the collections, so the clone gets its own.
            clone.fields = new Dictionary<string, ZalriVioFieldDescriptor>();
            clone.order = new List<string>();
            foreach (var field in GetFields())
            {
                clone.fields[field.Name] = field.Clone();
                clone.order.Add(field.Name);
            }
            clone.AuxiliaryClasses = new List<string>(AuxiliaryClasses);
            return clone;
        }

        /// <summary>
        /// A copy under another name; its fields carry the new table name.
        /// </summary>
        public ZalriVioTableSchema Clone(string name)
        {
            var clone = Clone();
            clone.Name = name;
            foreach (var field in clone.fields.Values)
            {
                field.TableName = name;
            }
            return clone;
        }

        public IEnumerator<KeyValuePair<string, ZalriVioFieldDescriptor>> GetEnumerator()
        {
            return order.Select(name => new KeyValuePair<string, ZalriVioFieldDescriptor>(name, fields[name])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
