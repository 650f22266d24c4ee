/*
 * Exposes one mapped property of an LDSCustomElement as an attribute-style configuration element
 * of its own, and keeps that property's fields in a ManagedAttributeInfo. The info is loaded
 * lazily from the owning element and is written back only on CommitChanges. ManagedAttributeInfo
 * converts those fields to and from one length-prefixed text string. CustomTypeMapping and
 * CustomTypeRepository link a custom type name and its LDS class to the property-to-attribute
 * pairs. LDSElementsCollection disposes the elements it holds, at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalnoRix.Configuration.Services.LDS
{
    // Classes für die benutzerdefinierten Typen
    public class LDSCustomTypeAttribure : LDSConfigElement
    {
        /// <summary>
        /// Cached child value; it stays null until Value is first read, and afterwards every
        /// getter, setter and commit works on this same instance.
        /// </summary>
        ManagedAttributeInfo _Value;
        LDSCustomElement _original;
        CustomAttributeMapping _map;
        /// <summary>
        /// Passes a null DirectoryEntry to the base and builds this element's path as a child of
        /// the owner's path, named after the mapped property, e.g. "sName" under the owner's path.
        /// </summary>
        public LDSCustomTypeAttribure(LDSCustomElement element, CustomAttributeMapping map) :
            base((DirectoryEntry)null, element.InstanceDN, ConfigurationPath.GetChildPath(element.Path,map.Property))
        {
            _original = element;
            _map = map;
        }
        private ManagedAttributeInfo Value
        {
            get
            {
                // The first access from any getter, setter, commit or IsValid creates the info and
                // fills it once from the owner through ReadChildValue with this mapping; later
                // accesses never re-read it.
                if(_Value == null)
                {
                    _Value = new ManagedAttributeInfo();
                    _original.ReadChildValue(_map,_Value);
                }
                return _Value;
            }
        }

        /// <summary>
        /// The ready, pseudo-key, container and attribute flags are fixed constants, the rest come
        /// from the cached info, and any unknown property name yields null.
        /// </summary>
        protected override object GetPropertyValue(string prop)
        {
            switch(prop)
            {
                case "sx-Configuration-IsReady": return true;
                case "sx-Configuration-IsDeleted": return Value.IsDeleted;
                case "sx-Configuration-IsPsuadoKey": return false;
                case "sx-Configuration-IsContainter": return false;
                case "sx-Configuration-InstanceTimestamp": return Value.Timestamp;
                case "sx-Configuration-IsAttribute": return true;

                case "sx-Configuration-TypeName": return Value.TypeName;
                case "sx-Configuration-DataString": return Value.Data;
                case "sxConfigurationUniqueValue": return Value.UniqueValue;
                case "cn": return Value.Name;
                case "sxConfigurationRestrictions":return Value.Restrictions;
            }
            return null;
        }

        /// <summary>
        /// Writes change only the cached info; nothing reaches the owner until CommitChanges.
        /// Unknown names, including the constant flags, are ignored without error.
        /// </summary>
        protected override void SetPropertyValue(string prop, object value)
        {
            switch(prop)
            {
                case "sx-Configuration-IsDeleted":
                {
                    Value.IsDeleted = Convert.ToBoolean(value);
                    break;
                }
                case "sx-Configuration-InstanceTimestamp":
                {
                    Value.Timestamp = Convert.ToInt64(value);
                    break;
                }

                case "sx-Configuration-TypeName":
                {
                    Value.TypeName = Convert.ToString(value);
                    break;
                }
                case "sx-Configuration-DataString":
                {
                    Value.Data = Convert.ToString(value);
                    break;
                }
                case "sxConfigurationUniqueValue":
                {
                    Value.UniqueValue= Convert.ToString(value);
                    break;
                }
                case "cn":
                {
                    Value.Name = Convert.ToString(value);
                    break;
                }
                case "sxConfigurationRestrictions":
                {
                    var restrictions = ObjectToStringArray(value);
                    // The change flag must be computed before the old array is overwritten, since
                    // it compares the new values against the stored ones.
                    Value.RestrictionsChanged= CollectionChanged(restrictions,Value.Restrictions);
                    Value.Restrictions = restrictions;
                    break;
                }
            }
        }
        /// <summary>
        /// Order-insensitive comparison: both null means unchanged and exactly one null means
        /// changed. Otherwise each new value must still be in the old set and is removed once
        /// matched, and any leftovers mean a change. For example, {a,b} against {b,a} is unchanged,
        /// {a} against {a,b} is changed, {a,a} against {a} is changed, and {a} against {a,a} is
        /// unchanged because the set collapses duplicates.
        /// </summary>
        bool CollectionChanged(string[] Data,string [] mapped)
        {
            if(Data == null)
            {
                if(mapped == null)
                    return false;
            }
            if(Data == null || mapped==null)
                return true;
            // ok both aren't null
            HashSet<string> hs = new HashSet<string>(mapped);
            foreach(string val in Data)
            {
                if(!hs.Contains(val))
                    return true;
                hs.Remove(val);
            }
            if(hs.Count>0)
                return true;
            return false;
        }
        protected override long GetLongValue(string prop)
        {
            // Convert.ToInt64 turns null into 0, so unknown properties read as 0 here.
            return Convert.ToInt64(GetPropertyValue(prop));
        }

        protected override void SetLongValue(string prop, long value)
        {
            SetPropertyValue(prop, value);
        }

        /// <summary>
        /// The existing values are not consulted; the whole new array replaces the restrictions,
        /// and this also recomputes RestrictionsChanged.
        /// </summary>
        protected override void SyncMultiValueProperty(string prop, IEnumerable existing, string[] value)
        {
            SetPropertyValue(prop, value);
        }
        public override void CommitChanges()
        {
            // Sends the whole cached info to the owner. If nothing was read yet, Value loads it
            // first and the loaded data is written back unchanged.
            _original.WriteChildValue(_map, Value);
            // After this, a later commit reports changed restrictions only if they are assigned
            // again.
            Value.RestrictionsChanged = false; // reset this
        }

        protected override void UpdateFromElement(ConfigurationElement el)
        {
            // Setting the name here also triggers the lazy load before the base copies the
            // remaining values.
            Value.Name = el.Name; // this needs to be set
            base.UpdateFromElement(el);
        }
        public bool IsValid()
        {
            // we don't allow an entry with an empty name
            return !string.IsNullOrEmpty(Value.Name); 
        }
    }
    /// <summary>
    /// Plain holder for one child value's fields plus a restrictions change flag; FormatValue and
    /// ReadData convert it to and from a single string.
    /// </summary>
    public class ManagedAttributeInfo
    {
        public ManagedAttributeInfo()
        {

        }


        /// <summary>
        /// maps to cn
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// maps to sx-Configuration-TypeName
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// maps to sx-Configuration-DataString
        /// </summary>
        public string Data { get; set; }
        
        /// <summary>
        /// maps to sxConfigurationUniqueValue
        /// </summary>
        public string UniqueValue { get; set; }

        /// <summary>
        /// maps to sxConfigurationRestrictions
        /// </summary>
        public string[] Restrictions { get; set; }
        /// <summary>
        /// maps to sx-Configuration-InstanceTimestamp
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// maps to sx-Configuration-IsDeleted
        /// </summary>
        public bool IsDeleted { get; set; }


        /// <summary>
        /// Set by LDSCustomTypeAttribure whenever restrictions are assigned, and cleared after it
        /// commits.
        /// </summary>
        public bool RestrictionsChanged { get; internal set; }
        /// <summary>
        /// Emits the tagged fields n, t, v, d, u, r in a fixed order, each as "[length]text" or
        /// empty. Example: Name "ab", Timestamp 5, Restrictions {"x"}, others null gives
        /// "n:[2]ab,t:,v:[1]5,d:,u:,r:{[1]x}". The length prefix lets values safely contain commas,
        /// colons and braces. Null restrictions produce "r:{}", which ReadData reads back as an
        /// empty array, not null.
        /// </summary>
        public string FormatValue()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("n:{0}", FormatItem(Name)).Append(',');
            sb.AppendFormat("t:{0}", FormatItem(TypeName)).Append(',');
            sb.AppendFormat("v:{0}", FormatItem(this.Timestamp.ToString(CultureInfo.InvariantCulture))).Append(',');
            sb.AppendFormat("d:{0}", FormatItem(this.Data)).Append(',');
            sb.AppendFormat("u:{0}", FormatItem(this.UniqueValue)).Append(',');
            string s = string.Empty;
            if (Restrictions != null)
            {
                s = string.Join(",", Restrictions.Select(r => FormatItem(r)).ToArray());
            }
            sb.Append("r:{").AppendFormat("{0}",s ).Append("}");

            return sb.ToString();


        }
        /// <summary>
        /// Null and empty both become an empty string, so after a round trip both come back as
        /// null.
        /// </summary>
        private string FormatItem(string data)
        {
            if (string.IsNullOrEmpty(data))
                return string.Empty;
            return string.Format("[{1}]{0}", data, data.Length.ToString(CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// A tag letter is followed by a colon, so i += 2 lands on the value. ReadItem leaves i on
        /// the comma after the value, and the loop's i++ steps past it. Letters inside values are
        /// never seen as tags because ReadItem consumes the whole value. Characters that are not
        /// tags are skipped. Fields absent from the input, and a timestamp that does not parse,
        /// keep their current values.
        /// </summary>
        public void ReadData(string format)
        {
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                switch (c)
                {
                    case 'n':
                        i += 2;
                        this.Name = ReadItem(format, ref i);
                        break;

                    case 't':
                        i += 2;
                        this.TypeName = ReadItem(format, ref i);
                        break;

                    case 'v':
                        i += 2;
                        var tsText = ReadItem(format, ref i);
                        long ts;
                        if (long.TryParse(tsText, out ts))
                            this.Timestamp = ts;
                        break;

                    case 'd':
                        i += 2;
                        this.Data = ReadItem(format, ref i);
                        break;

                    case 'u':
                        i += 2;
                        this.UniqueValue = ReadItem(format, ref i);
                        break;

                    case 'r':
                        i += 2;
                        this.Restrictions = ReadArray(format, ref i);
                        break;
                }
            }
        }
        /// <summary>
        /// Expects '{' at i and reads items until '}', skipping the comma between them; i is left
        /// on the closing brace. Returns null when there is no '{'. Example: "{[1]x,[2]yz}" gives
        /// {"x","yz"}.
        /// </summary>
        private string[] ReadArray(string format, ref int i)
        {
            if (i >= format.Length)
                return null;
            if (format[i] != '{')
                return null;
            List<string> list = new List<string>();
            i += 1;
            while (i < format.Length && format[i] != '}')
            {
                string item = ReadItem(format, ref i);
                list.Add(item);
                if (i < format.Length && format[i] == ',')
                {
                    i += 1;
                }

            }
            return list.ToArray();
        }
        /// <summary>
        /// Parses the decimal count between '[' and ']' and then copies exactly that many
        /// characters, leaving i just after them. At "[3]a,b," it returns "a,b" with i on the last
        /// comma. It returns null when the bracketed count is absent or malformed.
        /// </summary>
        private string ReadItem(string format, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            if (i >= format.Length)
                return null;
            if (format[i] != '[')
                return null;
            i += 1;
            while (i < format.Length && char.IsDigit(format[i]))
            {
                sb.Append(format[i]);
                i += 1;
            }
            if (i >= format.Length)
                return null;
            if (format[i] != ']')
                return null;
            i += 1;
            int count;
            if (!int.TryParse(sb.ToString(), out count))
                return null;
            // The same builder is reused to collect the value text after the digits are parsed.
            sb.Length = 0; // clear the existing
            for(int j = 0; j < count; j++)
            {
                sb.Append(format[i]);
                i += 1;
            }

            return sb.ToString();

        }


    }

    /// <summary>
    /// Attributes must be filled before IndexAttributes is called; TryGetByProperty sees only what
    /// was indexed then, matches ignoring case, and a repeated property keeps the later entry.
    /// </summary>
    public class CustomTypeMapping
    {
        public string TypeName { get; set; }

        public string LDSClass { get; set; }
        public List<CustomAttributeMapping> Attributes { get; set; }

        Dictionary<string, CustomAttributeMapping> _map = new Dictionary<string, CustomAttributeMapping>(StringComparer.InvariantCultureIgnoreCase);
        public void IndexAttributes()
        {
            foreach (CustomAttributeMapping map in Attributes)
                _map[map.Property] = map;
        }
        public bool TryGetByProperty(string prop, out CustomAttributeMapping map)
        {
            return _map.TryGetValue(prop, out map);
        }
    }
    public class CustomAttributeMapping
    {
        public CustomAttributeMapping()
        {

        }
        /// <summary>
        /// The first argument becomes Property and the second becomes Attribute.
        /// </summary>
        public CustomAttributeMapping(string p, string a)
        {
            Property = p;
            Attribute = a;
        }
        public string Property { get; set; }

        public string Attribute { get; set; }
    }
    /// <summary>
    /// Each mapping is stored under both its TypeName and its LDSClass in one case-insensitive
    /// dictionary, so TryGet accepts either name; a key shared by two mappings resolves to the one
    /// added last.
    /// </summary>
    public class CustomTypeRepository
    {
        Dictionary<string, CustomTypeMapping> _customTypes = new Dictionary<string, CustomTypeMapping>(StringComparer.InvariantCultureIgnoreCase);

        public bool TryGet(string type, out CustomTypeMapping map)
        {
            return _customTypes.TryGetValue(type, out map);
        }
        /// <summary>
        /// Builds a repository holding one sample mapping, a computer tree item type with its LDS
        /// class and fourteen attribute pairs, indexed before it is registered under both keys.
        /// </summary>
        public static CustomTypeRepository Test()
        {
            CustomTypeRepository repo = new CustomTypeRepository();

            CustomTypeMapping computer = new CustomTypeMapping();
            computer.TypeName = "CalnoRix.ZalriVio.Client.cuComputerTreeItem";
            computer.LDSClass = "sx-Configuration-ManagedComputer";
            computer.Attributes = new List<CustomAttributeMapping>();
            computer.Attributes.Add(new CustomAttributeMapping("sName", "sx-Configuration-sName"));
            computer.Attributes.Add(new CustomAttributeMapping("sFQDN", "sx-Configuration-FQDN"));
            computer.Attributes.Add(new CustomAttributeMapping("iPort", "sx-Configuration-Port"));
            computer.Attributes.Add(new CustomAttributeMapping("bInstallMode", "sx-Configuration-InstallMode"));
            computer.Attributes.Add(new CustomAttributeMapping("ParentGuid", "sx-Configuration-ParentGuid"));
            computer.Attributes.Add(new CustomAttributeMapping("ObjectGuid", "sx-Configuration-ObjectGuid"));
            computer.Attributes.Add(new CustomAttributeMapping("NetBios", "sx-Configuration-NetBios"));
            computer.Attributes.Add(new CustomAttributeMapping("FrameworkVersionSP", "sx-Configuration-FrameworkSP"));
            computer.Attributes.Add(new CustomAttributeMapping("FrameworkReleaseNumber", "sx-Configuration-FrameworkReleaseNumber"));
            computer.Attributes.Add(new CustomAttributeMapping("FrameworkTypeCode", "sx-Configuration-FrameworkTypeCode"));
            computer.Attributes.Add(new CustomAttributeMapping("ExcludeFromMonitor", "sx-Configuration-ExcludeFromMonitor"));
            computer.Attributes.Add(new CustomAttributeMapping("DomainDnsName", "sx-Configuration-DomainDnsName"));
            computer.Attributes.Add(new CustomAttributeMapping("Description", "sx-Configuration-Description"));
            computer.Attributes.Add(new CustomAttributeMapping("DeploymentStatus", "sx-Configuration-DeploymentStatus"));
            computer.IndexAttributes();
            repo._customTypes[computer.TypeName] = computer;
            repo._customTypes[computer.LDSClass] = computer;
            return repo;
        }

        /// <summary>
        /// Add does not call IndexAttributes, so the caller must index the mapping for property
        /// lookups to work.
        /// </summary>
        internal void Add(CustomTypeMapping map)
        {
            _customTypes[map.TypeName] = map;
            _customTypes[map.LDSClass] = map;
        }

        /// <summary>
        /// Returns a fresh copy of the dictionary values, so a mapping usually appears twice: once
        /// for its type name and once for its LDS class.
        /// </summary>
        public List<CustomTypeMapping> CustomTypes { get { return new List<CustomTypeMapping>(_customTypes.Values); } }
    }

    /// <summary>
    /// List of elements that are disposed together, either explicitly or by the finalizer.
    /// </summary>
    public class LDSElementsCollection : List<LDSConfigElement> , IDisposable
    {
        private bool _isDisposed;
        private object _objLock = new object();
        public LDSElementsCollection()
        {
        }
        /// <summary>
        /// The finalizer also disposes the contained elements, and it swallows any exception so
        /// that finalization never throws.
        /// </summary>
        ~LDSElementsCollection()
        {
            try
            {
                Dispose(false);
            }
            catch (Exception)
            {
                // do nothing; however make sure we don't throw an exception
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// The lock and flag make disposal happen only once, even across threads; the elements are
        /// not removed from the list. Only the explicit Dispose passes true, which suppresses
        /// finalization.
        /// </summary>
        private void Dispose(bool suppress)
        {
            lock (_objLock)
            {
                if (_isDisposed)
                {
                    return;
                }
                foreach (LDSConfigElement el in this)
                    el.Dispose();
                _isDisposed = true;
            }
            if (suppress)
                GC.SuppressFinalize(this);

        }
    }
}
