/*
 * Represents one configuration element stored as a directory object under an instance DN, exposing
 * its sx-Configuration attributes as typed properties through the base accessors. The element path
 * comes from the object's DN relative to the instance DN. Instances convert to
 * ConfigurationElement values and back through Update and Import, create child objects and list
 * children with one-level searches. The static CreateElement and GetElementChildren build elements
 * straight from search results without binding each entry. Update, Import and MarkForDeletion
 * commit their own changes.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace CalnoRix.Configuration.Services.LDS
{
	public class LDSConfigElement : LDSBaseElement
	{
		private string instanceDN;
		private string path;

		public LDSConfigElement(DirectoryEntry de, string instanceDN)
		{
			this.de = de;
			this.InstanceDN = instanceDN;
			CalcPath();
		}

		public LDSConfigElement(DirectoryEntry de, string instanceDN, string path)
		{
			this.de = de;
			this.InstanceDN = instanceDN;
			this.Path = path;
			// A null or empty path falls back to computing it from the entry's distinguishedName.
			if (string.IsNullOrEmpty(path))
			{
				CalcPath();
			}
		}

		protected LDSConfigElement()
		{ }

		/// <summary>
		/// Strips the instance DN suffix and the commas left at its edges before conversion, e.g.
		/// CN=b,CN=a,CN=Root with instance DN CN=Root gives CN=b,CN=a. The DN must end with the
		/// instance DN; a shorter DN makes Substring throw.
		/// </summary>
		private void CalcPath()
		{
			string dn = this.DistinguishedName;
			string pathdn = dn.Substring(0, dn.Length - InstanceDN.Length).Trim(new char[] { ',' });
			Path = ConfigurationPath.DistinguishedNameToPath(pathdn);
		}

		public string InstanceDN
		{
			get { return instanceDN; }
			private set { instanceDN = value; }
		}

		public string Path
		{
			get { return path; }
			private set { path = value; }
		}

		public bool IsReady
		{
			get { return Convert.ToBoolean(GetPropertyValue("sx-Configuration-IsReady")); }
			set { SetPropertyValue("sx-Configuration-IsReady", value); }
		}

		/// <summary>
		/// Stored as a large integer holding DateTime ticks; GetDate turns it back into a DateTime.
		/// </summary>
		public long InstanceTimeStamp
		{
			get { return GetLongValue("sx-Configuration-InstanceTimestamp"); }
			set { SetLongValue("sx-Configuration-InstanceTimestamp", value); }
		}

		public string TypeName
		{
			get { return Convert.ToString(GetPropertyValue("sx-Configuration-TypeName")); }
			set { SetPropertyValue("sx-Configuration-TypeName", value); }
		}

		public bool IsAttribute
		{
			get { return Convert.ToBoolean(GetPropertyValue("sx-Configuration-IsAttribute")); }
			set { SetPropertyValue("sx-Configuration-IsAttribute", value); }
		}

		public bool IsContainter
		{
			get { return Convert.ToBoolean(GetPropertyValue("sx-Configuration-IsContainter")); }
			set { SetPropertyValue("sx-Configuration-IsContainter", value); }
		}

		public bool IsPsuadoKey
		{
			get { return Convert.ToBoolean(GetPropertyValue("sx-Configuration-IsPsuadoKey")); }
			set { SetPropertyValue("sx-Configuration-IsPsuadoKey", value); }
		}

		public bool IsDeleted
		{
			get { return Convert.ToBoolean(GetPropertyValue("sx-Configuration-IsDeleted")); }
			set { SetPropertyValue("sx-Configuration-IsDeleted", value); }
		}

		public string ComparableValue
		{
            get { return Convert.ToString(GetPropertyValue("sxConfigurationUniqueValue")); }
			set { SetPropertyValue("sxConfigurationUniqueValue", value); }
		}

        public virtual string[] Restrictions
		{
            get { return GetRestrictions(); }
			// Compares with the stored values first, so assigning the same set in any order writes
			// nothing.
			set
			{
                SyncMultiValueProperty("sxConfigurationRestrictions", GetRestrictions(), value);
			}
		}

        private string[] GetRestrictions()
		{
            return ObjectToStringArray(GetPropertyValue("sxConfigurationRestrictions"));
		}

		public string DataString
		{
			get { return Convert.ToString(GetPropertyValue("sx-Configuration-DataString")); }
			set { SetPropertyValue("sx-Configuration-DataString", value); }
		}

		/// <summary>
		/// Attributes a search must load so that the static CreateElement can fill every field from
		/// the SearchResult alone.
		/// </summary>
		public static string[] GetElementRequiredAttributes()
		{
            return new string[] { "cn",
								  "distinguishedName",
								  "sx-Configuration-TypeName",
								  "sx-Configuration-IsAttribute",
								  "sx-Configuration-IsContainter",
								  "sx-Configuration-IsPsuadoKey",
								  "sx-Configuration-InstanceTimestamp",
								  "sx-Configuration-DataString",
								  "sxConfigurationRestrictions",
                                  "sxConfigurationUniqueValue",
                                  "sx-Configuration-IsDeleted" };
		}

		/// <summary>
		/// dn returns the object's DN, and the path uses the same suffix stripping as CalcPath, so
		/// InstanceDN must be a suffix of dn. Missing single-valued attributes come back null and
		/// convert to an empty string, false or 0.
		/// </summary>
		public static ConfigurationElement CreateElement(SearchResult oSR, string InstanceDN, out string dn)
		{
			ConfigurationElement element = new ConfigurationElement();
			dn = Convert.ToString(GetSearchResultProperty(oSR, "distinguishedName"));
            string pathdn = dn.Substring(0, dn.Length - InstanceDN.Length).Trim(new char[] { ',' });

			element.Name = Convert.ToString(GetSearchResultProperty(oSR, "cn"));
			element.Path = ConfigurationPath.DistinguishedNameToPath(pathdn);
			element.TypeName = Convert.ToString(GetSearchResultProperty(oSR, "sx-Configuration-TypeName"));
			element.IsAttribute = Convert.ToBoolean(GetSearchResultProperty(oSR, "sx-Configuration-IsAttribute"));
			element.IsContainter = Convert.ToBoolean(GetSearchResultProperty(oSR, "sx-Configuration-IsContainter"));
			element.IsPsuadoKey = Convert.ToBoolean(GetSearchResultProperty(oSR, "sx-Configuration-IsPsuadoKey"));
			element.Version = LDSBaseElement.GetLongValue(GetSearchResultProperty(oSR, "sx-Configuration-InstanceTimestamp"));
			element.DataString = Convert.ToString(GetSearchResultProperty(oSR, "sx-Configuration-DataString"));

            element.ComparableValue = Convert.ToString(GetSearchResultProperty(oSR, "sxConfigurationUniqueValue"));
            element.IsDeleted = Convert.ToBoolean(GetSearchResultProperty(oSR, "sx-Configuration-IsDeleted"));

			// Each stored restriction value is copied in order as a string.
			var cret = oSR.Properties["sxConfigurationRestrictions"] as System.DirectoryServices.ResultPropertyValueCollection;
			string[] ret = null;
			if (cret != null)
			{
				ret = new string[cret.Count];
				for (int i = 0; i < ret.Length; i++)
				{
					ret[i] = Convert.ToString(cret[i]);
				}
			}
			element.Restrictions = ret;
            return element;
		}

		/// <summary>
		/// A multi-valued read may already be a string array; any other value becomes a one-element
		/// array, and null or empty text gives null.
		/// </summary>
		protected static string[] ObjectToStringArray(object ret)
		{
			if (ret is string[]) return (string[])ret;

			string sret = Convert.ToString(ret);
			if (string.IsNullOrEmpty(sret)) return null;
			return new string[] { sret };
		}

		/// <summary>
		/// Returns only the first value, or null when the attribute is absent or has no values.
		/// </summary>
		public static object GetSearchResultProperty(SearchResult oSR, string prop)
		{
			var col = oSR.Properties[prop];
			if (col == null || col.Count == 0) return null;
			return col[0];
		}

		/// <summary>
		/// Reads each property from the bound entry; Version comes from the stored timestamp and
		/// Children starts empty, not loaded here.
		/// </summary>
		public ConfigurationElement CreateElement()
		{
			var element = new ConfigurationElement()
			{
				Name = this.Name,
				Path = this.Path,
				TypeName = this.TypeName,
				IsAttribute = this.IsAttribute,
				IsContainter = this.IsContainter,
				IsPsuadoKey = this.IsPsuadoKey,
				Version = this.InstanceTimeStamp,
				DataString = this.DataString,
				Restrictions = this.Restrictions,
                ComparableValue = this.ComparableValue,
				Children = new ConfigurationElementCollection<ConfigurationElement>()
			};
            return element;
		}

		/// <summary>
		/// Update stamps the current UTC ticks as the new version, while Import keeps the version
		/// carried by the element; both commit at once.
		/// </summary>
		public void Update(ConfigurationElement el)
		{
			UpdateFromElement(el);
			InstanceTimeStamp = DateTime.UtcNow.Ticks;
			CommitChanges();
		}

		public void Import(ConfigurationElement el)
		{
			UpdateFromElement(el);
			InstanceTimeStamp = el.Version;
			CommitChanges();
		}

        /// <summary>
        /// Clears the deleted flag and sets IsReady, so writing an element revives one marked for
        /// deletion; setters skip values that have not changed.
        /// </summary>
        protected virtual void UpdateFromElement(ConfigurationElement el)
        {
            IsAttribute = el.IsAttribute;
            IsContainter = el.IsContainter;
            IsPsuadoKey = el.IsPsuadoKey;
            IsDeleted = false;
            TypeName = el.TypeName;
            DataString = el.DataString;
            ComparableValue = el.ComparableValue;
            Restrictions = el.Restrictions;
            IsReady = true;
        }

        /// <summary>
        /// Soft delete: the object stays in the directory, flagged and restamped with the current
        /// UTC ticks.
        /// </summary>
        public virtual void MarkForDeletion()
        {
            IsDeleted = true;
            InstanceTimeStamp = DateTime.UtcNow.Ticks;
            CommitChanges();
        }

        /// <summary>
        /// A type name found in the repository gives the child the mapped directory class and an
        /// LDSCustomElement wrapper; other elements get the generic sx-Configuration-Element class.
        /// Each child is committed before being wrapped, and its path is built from this path and
        /// the child name instead of from its DN.
        /// </summary>
        public virtual LDSConfigElement CreateChild(ConfigurationElement el, CustomTypeRepository repository)
        {
            CustomTypeMapping map;
            if (repository.TryGet(el.TypeName, out map))
            {
                var de = this.de.Children.Add("CN=" + el.Name, map.LDSClass);
                de.CommitChanges();
                string pathUnit = ConfigurationPath.GetChildPath(Path, el.Name);
                return new LDSCustomElement(de, InstanceDN, pathUnit, map);
            }
            var chde = this.de.Children.Add("CN=" + el.Name, "sx-Configuration-Element");
            chde.CommitChanges();
            string path = ConfigurationPath.GetChildPath(Path, el.Name);
            return new LDSConfigElement(chde, InstanceDN, path);
        }

        internal DateTime GetDate()
        {
            return new DateTime(InstanceTimeStamp);
        }

		/// <summary>
		/// One-level search for sx-Configuration-Element objects, paged 1000 at a time so FindAll
		/// returns every match. Only cn is loaded; each child binds its own entry and derives its
		/// path from its DN.
		/// </summary>
		public virtual List<LDSConfigElement> GetChildren()
		{
			List<LDSConfigElement> els = new List<LDSConfigElement>();
			string filter = string.Format("(&(objectClass={0}))", "sx-Configuration-Element");
            using (DirectorySearcher ds = new DirectorySearcher(de, filter, new string[] { "cn" }, SearchScope.OneLevel))
			{
                ds.PageSize = 1000;
                using (SearchResultCollection oRC = ds.FindAll())
				{
                    foreach (SearchResult oSR in oRC)
					{
						els.Add(new LDSConfigElement(oSR.GetDirectoryEntry(),InstanceDN));
					}
                }
            }
			return els;
		}

		/// <summary>
		/// Same search as GetChildren but loads every required attribute and builds detached
		/// elements, so no child entry is bound.
		/// </summary>
		public static List<ConfigurationElement> GetElementChildren(DirectoryEntry elDE, string instanceDN)
		{
			List<ConfigurationElement> children = new List<ConfigurationElement>();
            string filter = string.Format("(&(objectClass={0}))", "sx-Configuration-Element");
			using (DirectorySearcher ds = new DirectorySearcher(elDE, filter, LDSConfigElement.GetElementRequiredAttributes(), System.DirectoryServices.SearchScope.OneLevel))
			{
                ds.PageSize = 1000;
				using (SearchResultCollection oRC = ds.FindAll())
				{
				    foreach (SearchResult oSR in oRC)
				    {
					    string dn;
                        children.Add(LDSConfigElement.CreateElement(oSR, instanceDN, out dn));
				    }
                }
            }
			return children;
		}

		public override string ToString()
		{
			return string.Format("LDS element '{0}'", Path);
		}
	}
}
