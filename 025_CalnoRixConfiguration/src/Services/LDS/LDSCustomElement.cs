/*
 * Extends a configuration element whose directory class comes from a custom type mapping, storing
 * mapped child attributes on this same directory object. Writes through WriteChildValue are
 * recorded until CommitChanges, which stores the latest of their timestamps and, when any write
 * reported changed restrictions, rebuilds this object's restrictions from the nested attributes
 * before committing. Nested attributes are exposed as LDSCustomTypeAttribure wrappers built per
 * mapping.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System;
using System.Linq;


namespace CalnoRix.Configuration.Services.LDS
{
	public class LDSCustomElement: LDSConfigElement
	{
		CustomTypeMapping mapping;
		/// <summary>
		/// Keyed by mapped property name, ignoring case; filled once in Init, where a later
		/// duplicate name replaces an earlier one.
		/// </summary>
		Dictionary<string, CustomAttributeMapping> attributeDictionary;
        /// <summary>
        /// Writes pending since the last commit, keyed by directory attribute; IsDirty reports
        /// whether any exist.
        /// </summary>
        Dictionary<string, ManagedAttributeInfo> writtenChildElements;
        private volatile  bool restrictionsChanged = false;

		public LDSCustomElement(DirectoryEntry de, string instanceDN, CustomTypeMapping map)
			: base(de, instanceDN)
		{
			Init(map);
		}

		public LDSCustomElement(DirectoryEntry de, string instanceDN, string path, CustomTypeMapping map)
			: base(de, instanceDN, path)
		{
			Init(map);
		}

        private void Init(CustomTypeMapping mapping)
		{
			attributeDictionary = new Dictionary<string, CustomAttributeMapping>(StringComparer.InvariantCultureIgnoreCase);
			this.mapping = mapping;
			if (this.mapping.Attributes != null)
			{
				foreach (var m in this.mapping.Attributes)
					attributeDictionary[m.Property] = m;
			}
            writtenChildElements = new Dictionary<string, ManagedAttributeInfo>(StringComparer.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// The flag is OR-ed, so one changed write keeps it set until the next commit; a second
		/// write to the same attribute replaces the earlier record.
		/// </summary>
		public void WriteChildValue(CustomAttributeMapping attrib, ManagedAttributeInfo data)
		{
            SetPropertyValue(attrib.Attribute, data.FormatValue());
            restrictionsChanged = restrictionsChanged | data.RestrictionsChanged;
            writtenChildElements[attrib.Attribute] = data;
		}

		public void ReadChildValue(CustomAttributeMapping attrib, ManagedAttributeInfo data)
		{
            string val = Convert.ToString(GetPropertyValue(attrib.Attribute));
            data.ReadData(val);
		}

        public override List<LDSConfigElement> GetChildren()
		{
			return base.GetChildren();
		}

        /// <summary>
        /// A mapped attribute element becomes a wrapper over this object instead of a new directory
        /// child; anything else goes to the base.
        /// </summary>
        public override LDSConfigElement CreateChild(ConfigurationElement el, CustomTypeRepository repository)
		{
            if (el.IsAttribute)
            {
                CustomAttributeMapping map;
                if (this.attributeDictionary.TryGetValue(el.Name, out map))
                {
                    return new LDSCustomTypeAttribure(this, map);
                }
            }
			return base.CreateChild(el, repository);
        }

		/// <summary>
		/// Timestamps of 100 and 250 store 250 as the last attribute change; if all are zero
		/// nothing is stored. Restrictions are flattened to name:value, e.g. Port with a and b
		/// gives Port:a and Port:b, with duplicates dropped. Pending writes are cleared only after
		/// the base commit returns, so a failed commit keeps them.
		/// </summary>
		public override void CommitChanges()
		{
			if (writtenChildElements.Count > 0)
			{
	            long maxTicks = 0;
                foreach (var data in writtenChildElements.Values)
	            {
		            if (data.Timestamp > maxTicks) maxTicks = data.Timestamp;
	            }

	            if (maxTicks > 0)
		            SetLongValue("sx-Configuration-LastAttributeChange", maxTicks);

                if (restrictionsChanged)
                {
                    HashSet<string> uniq = new HashSet<string>();
                    foreach (var v in GetNestedAttributes())
                    {
                        var res = v.Restrictions;
                        if (res != null)
                        {
                            foreach (var restrVal in res)
                                uniq.Add(string.Format("{0}:{1}", v.Name, restrVal));
                        }
                    }
                    SyncMultiValueProperty("sxConfigurationRestrictions", Restrictions, uniq.ToArray());
                    restrictionsChanged = false;
                }
			}
			base.CommitChanges();
            writtenChildElements.Clear();
		}

		/// <summary>
		/// Returns only wrappers whose IsValid is true, each given this object's deleted flag.
		/// </summary>
		public List<LDSConfigElement> GetNestedAttributes()
		{
			List<LDSConfigElement> els = new List<LDSConfigElement>();
			bool isdel = IsDeleted;
			foreach (var attrib in attributeDictionary.Values)
			{
				LDSCustomTypeAttribure el = new LDSCustomTypeAttribure(this, attrib);
                if (el.IsValid())
                {
                    el.IsDeleted = isdel;
                    els.Add(el);
                }
			}
			return els;
		}

        /// <summary>
        /// Unlike GetNestedAttributes, includes every mapping without a validity check, keyed by
        /// path ignoring case.
        /// </summary>
        public Dictionary<string, LDSConfigElement> CreateNestedAtttributes()
        {
            Dictionary<string, LDSConfigElement> dic = new Dictionary<string, LDSConfigElement>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var attrib in attributeDictionary.Values)
            {
                LDSCustomTypeAttribure el = new LDSCustomTypeAttribure(this, attrib);
                dic[el.Path] = el;
            }
			return dic;
        }

		/// <summary>
		/// Restamps every valid nested attribute with the same UTC tick value before the base marks
		/// and commits this object.
		/// </summary>
		public override void MarkForDeletion()
		{
			long now = DateTime.Now.ToUniversalTime().Ticks;
			foreach (var el in GetNestedAttributes())
			{
				el.InstanceTimeStamp = now;
			}
			base.MarkForDeletion();
		}

		public bool IsDirty()
		{
			return (this.writtenChildElements.Count > 0);
		}

		public bool IsMappedAttribute(ConfigurationElement element)
		{
			if (element.IsAttribute)
			{
				if (!string.IsNullOrEmpty(element.Name)) return attributeDictionary.ContainsKey(element.Name);
			}
			return false;
		}

        /// <summary>
        /// Assignments are ignored; this object's restrictions are rebuilt only from nested
        /// attributes in CommitChanges.
        /// </summary>
        public override string[] Restrictions
		{
            get { return base.Restrictions; }
            set { }
		}
	}
}
