// Stands in for PSObject and its members in System.Management.Automation: an object as the
// pipeline carries it, with the note properties and member sets added to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Management.Automation
{
    public class PSObject
    {
        public PSObject() : this(null)
        {
        }

        public PSObject(object obj)
        {
            BaseObject = obj ?? this;
        }

        public object BaseObject { get; }

        public PSMemberInfoCollection<PSMemberInfo> Members { get; } = new PSMemberInfoCollection<PSMemberInfo>();

        /// <summary>
        /// The note properties added, then the public properties of the base object.
        /// </summary>
        public PSMemberInfoCollection<PSPropertyInfo> Properties
        {
            get
            {
                var properties = new PSMemberInfoCollection<PSPropertyInfo>();
                foreach (var note in Members.OfType<PSPropertyInfo>())
                {
                    properties.Add(note);
                }
                if (BaseObject != this)
                {
                    foreach (var property in BaseObject.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                    {
                        properties.Add(new PSNoteProperty(property.Name, property.GetValue(BaseObject)));
                    }
                }
                properties.Owner = Members;
                return properties;
            }
        }

        public static PSObject AsPSObject(object obj) => obj as PSObject ?? new PSObject(obj);

        public override string ToString() =>
            BaseObject != this
                ? BaseObject.ToString()
                : "@{" + string.Join("; ", Members.OfType<PSPropertyInfo>().Select(p => p.Name + "=" + p.Value)) + "}";
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly List<T> _members = new List<T>();

        // Where members added through a copy, as PSObject.Properties gives, are kept.
        internal PSMemberInfoCollection<PSMemberInfo> Owner;

        public void Add(T member)
        {
            if (Owner != null)
            {
                Owner.Add(member);
            }
            _members.RemoveAll(m => string.Equals(m.Name, member.Name, StringComparison.OrdinalIgnoreCase));
            _members.Add(member);
        }

        public T this[string name] => _members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<T> GetEnumerator() => _members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }

        public abstract object Value { get; set; }
    }

    public abstract class PSPropertyInfo : PSMemberInfo
    {
    }

    public class PSNoteProperty : PSPropertyInfo
    {
        public PSNoteProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public override object Value { get; set; }

        public override string ToString() => Name + "=" + Value;
    }

    public class PSMemberSet : PSMemberInfo
    {
        public PSMemberSet(string name, IEnumerable<PSMemberInfo> members)
        {
            Name = name;
            foreach (var member in members)
            {
                Members.Add(member);
            }
        }

        public PSMemberInfoCollection<PSMemberInfo> Members { get; } = new PSMemberInfoCollection<PSMemberInfo>();

        public override object Value
        {
            get => this;
            set => throw new NotSupportedException();
        }
    }

    public class PSPropertySet : PSMemberInfo
    {
        public PSPropertySet(string name, IEnumerable<string> referencedPropertyNames)
        {
            Name = name;
            ReferencedPropertyNames = new Collection<string>(referencedPropertyNames.ToList());
        }

        public Collection<string> ReferencedPropertyNames { get; }

        public override object Value
        {
            get => this;
            set => throw new NotSupportedException();
        }
    }
}
