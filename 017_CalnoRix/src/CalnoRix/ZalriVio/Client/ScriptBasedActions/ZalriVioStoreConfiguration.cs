/*
 * Holds the script-based-action settings: a keyed collection of shared script items and an
 * obsolete automation flag. Each SBAConfigurationItem is keyed and kept unique by its root id, and
 * supplies the fields that configuration auditing reads. When a version id is audited,
 * VersionIDTranslator turns it into a readable version string. It looks first in the store's SBA
 * collection, then in the cloud repository, and finally falls back to the item's own descriptor.
 */
using System.Runtime.CompilerServices;
using CalnoRix.Configuration;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions
{
	public class ZalriVioStoreConfiguration
	{
		[ConfigElement(Category = "ScriptBasedActions", IsCollection = true)]
		public KeyedConfigurationCollection<SBAConfigurationItem> SharedScripts
		{
			get
			{
				return this.sharedScripts;
			}
			set
			{
				this.sharedScripts = value;
			}
		}

		[ConfigAttribute(Category = "ScriptBasedActions")]
		[System.Obsolete("Use OrganizationSettingsComponent instead")]
		public bool AutomatedByDefault
		{
			get
			{
				return this.automatedByDefault;
			}
			set
			{
				this.automatedByDefault = value;
			}
		}

		private KeyedConfigurationCollection<SBAConfigurationItem> sharedScripts;


		private bool automatedByDefault;


		/// <summary>
		/// Every read builds a fresh instance with its own empty collection, so changing one
		/// default never affects another.
		/// </summary>
		public static ZalriVioStoreConfiguration Default
		{
			get
			{
				return new ZalriVioStoreConfiguration
				{
					SharedScripts = new KeyedConfigurationCollection<SBAConfigurationItem>(),
					AutomatedByDefault = false
				};
			}
		}

		public ZalriVioStoreConfiguration()
		{
		}
	}

    #region SBA Configuration items

	/// <summary>
	/// The "SharedSBA" restriction applies to SBARootId, the only member marked for it, so two
	/// items with the same root id are rejected with this message.
	/// </summary>
	[UniqueRestriction("SharedSBA", ErrorDescription="The script action was already added by another user.", RestoreDeleted = true)]
	public class SBAConfigurationItem : IKeyedItem, IConfigurationAuditElement
	{
		/// <summary>
		/// Serves as both the collection key and the uniqueness member, and is left out of audit
		/// output.
		/// </summary>
		[RestrictionMember("SharedSBA")]
		[ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit=false)]
		public string SBARootId
		{
			get
			{
				return this.sbaRootId;
			}
			set
			{
				this.sbaRootId = value;
			}
		}

        /// <summary>
        /// Audited as "Link Version", where the translator shows the version string instead of the
        /// raw id.
        /// </summary>
        [ConfigAttribute(NotNull = true, AuditName="Link Version", AuditValTranslator=typeof(IVersionIDTranslator), Category="SBAVersion")]
		public string SBAVersionId
		{
			get
			{
				return this.sbaVersionId;
			}
			set
			{
				this.sbaVersionId = value;
			}
		}

		[ConfigAttribute(NotNull = true, IsShouldAudit = false)]
		public string CheckSum
		{
			get
			{
				return this.checkSum;
			}
			set
			{
				this.checkSum = value;
			}
		}

		[ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<ConfigurationContentType>))]
		public ushort ContentType
		{
			get
			{
				return this.contentType;
			}
			set
			{
				this.contentType = value;
			}
		}

		[ConfigElement(AuditOnUpdate = true)]
		public SBADescriptor SBADescriptor
		{
			get
			{
				return this.sbaDescriptor;
			}
			set
			{
				this.sbaDescriptor = value;
			}
		}

		/// <summary>
		/// Implemented explicitly, so the key is reachable only through IKeyedItem and always
		/// equals the root id.
		/// </summary>
		string IKeyedItem.GetKey()
		{
			return this.SBARootId;
		}
			
		private string sbaRootId;

		private string sbaVersionId;

		private string checkSum;

		private ushort contentType;

		private SBADescriptor sbaDescriptor;

		private string name;

		/// <summary>
		/// Typed view over the stored ushort; an enum value outside 0..65535 would not survive the
		/// cast back to ushort.
		/// </summary>
		public ConfigurationContentType eContentType
		{
			get
			{
				return (ConfigurationContentType)((int)this.ContentType);
			}
			set
			{
				this.ContentType = (ushort)value;
			}
		}

		/// <summary>
		/// Audit entries identify the item by its version id, not by its root id.
		/// </summary>
		public string ObjectGuid
		{
			get
			{
				return this.SBAVersionId;
			}
		}

		public string ObjectType
		{
			get
			{
				return "Settings";
			}
		}

		public string Type
		{
			get
			{
				return "Script Action";
			}
		}

		public string ObjectPath
		{
			get
			{
				return "";
			}
		}

		public string sName
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}

	public class VersionIDTranslator : AuditValTranslator, IVersionIDTranslator, IAuditValTRanlator
	{
		public VersionIDTranslator(ZalriVioStore cuStore) : base(null)
		{
			this.cuStore = cuStore;
		}

		/// <summary>
		/// For example, if val is "v1" and the store's SBA collection holds "v1", the result is
		/// that SBA's latest descriptor version, even when the cloud repository also holds "v1".
		/// </summary>
		public override object GetVal(object val, object instance)
		{
			SBAConfigurationItem sbaconfigurationItem = instance as SBAConfigurationItem;
			// A null val skips both lookups and goes straight to the instance fallback.
			string text = (val != null) ? val.ToString() : null;
			if (text != null)
			{
				SBA sba;
				if (this.cuStore.SBACollection.TryGetValue(text, out sba))
				{
					return sba.LatestVersion.SBADescriptor.Version;
				}
				if (this.cuStore.CloudRepository.Contains(text))
				{
					return this.cuStore.CloudRepository[text].Version;
				}
			}
			// This branch is reached through the single-argument overload, or when instance is not
			// an SBAConfigurationItem; an unresolved id then yields an empty string.
			if (sbaconfigurationItem == null)
			{
				return string.Empty;
			}
			// An item without a descriptor yields null, which differs from the empty string
			// returned above.
			return ((sbaconfigurationItem != null) ? sbaconfigurationItem.SBADescriptor : null) != null ? sbaconfigurationItem.SBADescriptor.Version : null;
		}

		public override object GetVal(object val)
		{
			return this.GetVal(val, null);
		}

		private readonly ZalriVioStore cuStore;

		#endregion
	}
}
