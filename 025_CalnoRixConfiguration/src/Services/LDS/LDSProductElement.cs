using System;
using System.DirectoryServices;
using System.Text;
using CalnoRix.Configuration.Services;

namespace CalnoRix.Configuration.Services.LDS
{
	/// <summary>
	/// The directory root of one product (an sx-Configuration-Root): it holds the product's desired
	/// revision and one sx-Configuration-Instance child per configuration instance.
	/// </summary>
	public class LDSProductElement : LDSBaseElement
	{
		private readonly string ldapConnectionString;
		private readonly ICustomTypeRepository typeRepositories;
		private CustomTypeRepository repository;

		public LDSProductElement(DirectoryEntry de, string ldapConnectionString, ICustomTypeRepository typeRepositories)
		{
			this.de = de;
			this.ldapConnectionString = ldapConnectionString;
			this.typeRepositories = typeRepositories;
		}

		/// <summary>
		/// The revision the product's instances should move to; 0 when it was never set.
		/// </summary>
		public int DesiredRevistion
		{
			get { return Convert.ToInt32(GetPropertyValue(LDSSchemaNames.DesiredRevision)); }
			set { SetPropertyValue(LDSSchemaNames.DesiredRevision, value); }
		}

		/// <summary>
		/// The custom element types of this product, read once per element.
		/// </summary>
		internal CustomTypeRepository Repository
		{
			get
			{
				if (repository == null)
				{
					repository = typeRepositories.ReadCustomTypes(Name);
				}
				return repository;
			}
		}

		/// <summary>
		/// Null when the product has no instance of the descriptor's name. The caller owns and
		/// disposes the instance.
		/// </summary>
		public LDSInstance GetInstance(ConfigurationVersionDescriptor version)
		{
			DirectoryEntry instanceDE;
			string path = string.Format("{0}/CN={1},{2}", ldapConnectionString, EscapeRdnValue(version.InstanceName), DistinguishedName);
			if (!TryCreateDirectoryEntry(path, out instanceDE))
			{
				return null;
			}
			return new LDSInstance(instanceDE, Name, ldapConnectionString, typeRepositories);
		}

		/// <summary>
		/// The existing instance of the descriptor's name, or a new, not yet ready one.
		/// </summary>
		public LDSInstance CreateInstance(ConfigurationVersionDescriptor version)
		{
			LDSInstance existing = GetInstance(version);
			if (existing != null)
			{
				return existing;
			}
			DirectoryEntry instanceDE = de.Children.Add("CN=" + EscapeRdnValue(version.InstanceName), LDSSchemaNames.InstanceClassName);
			instanceDE.CommitChanges();
			LDSInstance instance = new LDSInstance(instanceDE, Name, ldapConnectionString, typeRepositories);
			instance.IsReady = false;
			instance.StructuralVersion = version.StructureVersion;
			instance.CommitChanges();
			return instance;
		}

		/// <summary>
		/// Escapes a value for use in a relative distinguished name (RFC 4514): the special
		/// characters, a leading '#' and leading or trailing spaces get a backslash.
		/// </summary>
		internal static string EscapeRdnValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '=' || c == '/'
					|| (c == '#' && i == 0)
					|| (c == ' ' && (i == 0 || i == value.Length - 1)))
				{
					sb.Append('\\');
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
