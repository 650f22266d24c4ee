using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using CalnoRix.Configuration.Services;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.Configuration.Services.LDS
{
	/// <summary>
	/// One configuration instance of a product (an sx-Configuration-Instance): its version state
	/// and, below it, the element tree as sx-Configuration-Element objects whose timestamps say
	/// when each was last changed. Deleted elements stay, flagged, until ClearDeletedSince.
	/// </summary>
	public class LDSInstance : LDSConfigElement
	{
		/// <summary>
		/// What a configuration interception sees of the check-in it takes part in.
		/// </summary>
		public class CheckInState
		{
			public CheckInState(LDSInstance instance, ConfigurationCheckInRequest request, ConfigurationCheckInResponse response)
			{
				Instance = instance;
				Request = request;
				Response = response;
			}

			public LDSInstance Instance { get; private set; }
			public ConfigurationCheckInRequest Request { get; private set; }
			public ConfigurationCheckInResponse Response { get; private set; }
		}

		private readonly string productKey;
		private readonly string ldapConnectionString;
		private readonly ICustomTypeRepository typeRepositories;
		private CustomTypeRepository repository;

		internal LDSInstance(DirectoryEntry de, string productKey, string ldapConnectionString, ICustomTypeRepository typeRepositories)
			: base(de, Convert.ToString(de.Properties[LDSSchemaNames.DistinguishedNameAttribute].Value), string.Empty)
		{
			this.productKey = productKey;
			this.ldapConnectionString = ldapConnectionString;
			this.typeRepositories = typeRepositories;
		}

		public ElevationPolicyProvider ElevationPolicy { get; set; }

		public Guid InstanceGuid
		{
			get { return new Guid((byte[])GetPropertyValue(LDSSchemaNames.InstanceGUID)); }
		}

		public int CurrentRevision
		{
			get { return Convert.ToInt32(GetPropertyValue(LDSSchemaNames.InstanceRevision)); }
			set { SetPropertyValue(LDSSchemaNames.InstanceRevision, value); }
		}

		public int DesiredRevision
		{
			get { return Convert.ToInt32(GetPropertyValue(LDSSchemaNames.DesiredRevision)); }
			set { SetPropertyValue(LDSSchemaNames.DesiredRevision, value); }
		}

		/// <summary>
		/// When the instance last changed (UTC), kept in ticks like the elements' timestamps.
		/// </summary>
		public new DateTime InstanceTimeStamp
		{
			get { return new DateTime(base.InstanceTimeStamp); }
			set { base.InstanceTimeStamp = value.Ticks; }
		}

		public string RDSAlias
		{
			get { return Convert.ToString(GetPropertyValue(LDSSchemaNames.RDSAlias)); }
			set { SetPropertyValue(LDSSchemaNames.RDSAlias, value); }
		}

		/// <summary>
		/// Clients whose version is older than this take the whole latest version instead of a
		/// diff.
		/// </summary>
		public DateTime MinSyncTimeStamp
		{
			get { return new DateTime(GetLongValue(LDSSchemaNames.SyncMinVersionAttribute)); }
		}

		public int PublishProgress
		{
			get { return Convert.ToInt32(GetPropertyValue(LDSSchemaNames.PublishProgressAttribute)); }
			set { SetPropertyValue(LDSSchemaNames.PublishProgressAttribute, value); }
		}

		public int StructuralVersion
		{
			get { return Convert.ToInt32(GetPropertyValue(LDSSchemaNames.StructuralVersionAttribute)); }
			set { SetPropertyValue(LDSSchemaNames.StructuralVersionAttribute, value); }
		}

		public string Checksum
		{
			get { return Convert.ToString(GetPropertyValue(LDSSchemaNames.InstanceChecksum)); }
			set { SetPropertyValue(LDSSchemaNames.InstanceChecksum, value); }
		}

		private CustomTypeRepository Repository
		{
			get
			{
				if (repository == null)
				{
					repository = typeRepositories.ReadCustomTypes(productKey);
				}
				return repository;
			}
		}

		public void SetMinimumSyncTime(DateTime timestamp)
		{
			SetLongValue(LDSSchemaNames.SyncMinVersionAttribute, timestamp.Ticks);
			CommitChanges();
		}

		/// <summary>
		/// How much newer the instance is than the client's version, counting changes made up to
		/// the tolerance before that version as newer. Above zero the client has to sync.
		/// </summary>
		public TimeSpan GetTimeSkewAsMiliSeconds(ConfigurationVersionDescriptor request, TimeSpan tolerance)
		{
			return InstanceTimeStamp - (request.VersionTimestamp - tolerance);
		}

		/// <summary>
		/// Throws when the client's structure differs from the stored one: an older client gets a
		/// ClientNotUpToDateException, a newer one has to publish its structure first.
		/// </summary>
		public void EnsureValidStructureVersion(ConfigurationVersionDescriptor version)
		{
			int stored = StructuralVersion;
			if (version.StructureVersion < stored)
			{
				throw new ClientNotUpToDateException();
			}
			if (version.StructureVersion > stored)
			{
				throw new InvalidOperationException(string.Format("Instance {0} holds structure version {1}; version {2} has to be published first.", Name, stored, version.StructureVersion));
			}
		}

		public ConfigurationVersionDescriptor GetServerVersionDescriptor()
		{
			var descriptor = new ConfigurationVersionDescriptor();
			FillVersion(descriptor);
			return descriptor;
		}

		private void FillVersion(ConfigurationVersionDescriptor descriptor)
		{
			descriptor.ProductKey = productKey;
			descriptor.InstanceName = Name;
			descriptor.StoreId = InstanceGuid.ToString();
			descriptor.Revision = CurrentRevision;
			descriptor.HasOrgDesiredRevision = GetPropertyValue(LDSSchemaNames.DesiredRevision) != null;
			descriptor.MaxRevision = DesiredRevision;
			descriptor.StructureVersion = StructuralVersion;
			descriptor.VersionTimestamp = InstanceTimeStamp;
		}

		public AsyncActionInfo CreateNewAsyncInfo()
		{
			return new AsyncActionInfo { InstanceName = Name, Progress = 0 };
		}

		/// <summary>
		/// Marks the instance as being published: not ready, at progress 0.
		/// </summary>
		public void StatPublishAnnotation()
		{
			IsReady = false;
			PublishProgress = 0;
			CommitChanges();
		}

		/// <summary>
		/// The live element tree, without deleted elements.
		/// </summary>
		public ConfigurationBaseObject GetLatestVersion()
		{
			return BuildConfiguration(false);
		}

		/// <summary>
		/// The element tree with the deleted elements still held.
		/// </summary>
		public ConfigurationBaseObject GetFullInstance()
		{
			return BuildConfiguration(true);
		}

		private ConfigurationBaseObject BuildConfiguration(bool withDeleted)
		{
			var config = new ConfigurationBaseObject();
			FillVersion(config);
			var byPath = new Dictionary<string, ConfigurationElement>(StringComparer.OrdinalIgnoreCase);
			List<ConfigurationElement> elements = ReadElements().Where(e => withDeleted || !e.IsDeleted).ToList();
			elements.Sort(ConfigurationPath.CreateTreeSortComparer<ConfigurationElement>(e => e.Path));
			foreach (ConfigurationElement element in elements)
			{
				element.Children = new ConfigurationElementCollection<ConfigurationElement>();
				string parentPath = ConfigurationPath.GetParentPath(element.Path);
				ConfigurationElement parent;
				if (parentPath.Length == 0)
				{
					if (config.RootElement == null) config.RootElement = element;
				}
				else if (byPath.TryGetValue(parentPath, out parent))
				{
					parent.Children.Add(element);
				}
				else
				{
					// The parent is deleted, so the element is out of the live tree too.
					continue;
				}
				byPath[element.Path] = element;
			}
			return config;
		}

		/// <summary>
		/// Every element of the instance, read from one paged subtree search.
		/// </summary>
		private List<ConfigurationElement> ReadElements()
		{
			var elements = new List<ConfigurationElement>();
			string filter = string.Format("(&(objectClass={0}))", LDSSchemaNames.ElementClassName);
			using (DirectorySearcher ds = new DirectorySearcher(GetDirectoryEntry(), filter, GetElementRequiredAttributes(), SearchScope.Subtree))
			{
				ds.PageSize = 1000;
				using (SearchResultCollection results = ds.FindAll())
				{
					foreach (SearchResult result in results)
					{
						string dn;
						elements.Add(CreateElement(result, InstanceDN, out dn));
					}
				}
			}
			return elements;
		}

		/// <summary>
		/// The elements changed after the client's version, parents first: deleted ones as removals,
		/// the others as updates.
		/// </summary>
		public ConfigurationUpdate GetPendingChanges(ConfigurationVersionDescriptor version)
		{
			var update = new ConfigurationUpdate();
			FillVersion(update);
			update.ElementUpdates = ChangesSince(version.VersionTimestamp, null);
			return update;
		}

		private ElementsUpdateCollection ChangesSince(DateTime timestamp, ICollection<string> skipPaths)
		{
			var updates = new ElementsUpdateCollection();
			List<ConfigurationElement> changed = ReadElements().Where(e => e.Version > timestamp.Ticks).ToList();
			changed.Sort(ConfigurationPath.CreateTreeSortComparer<ConfigurationElement>(e => e.Path));
			foreach (ConfigurationElement element in changed)
			{
				if (skipPaths != null && skipPaths.Contains(element.Path)) continue;
				updates.Add(new ConfigurationElementUpdate
				{
					Element = element,
					ElementPath = element.Path,
					UpdateType = element.IsDeleted ? UpdateRequestType.Remove : UpdateRequestType.Update,
					Status = UpdateStatus.ElementUpdate,
					UpdateSource = UpdateSource.ExternalUpdate
				});
			}
			return updates;
		}

		/// <summary>
		/// Applies a client's element updates, parents first; each comes back with its own status.
		/// With PullLatestUpdates the changes that others made since the client's version are
		/// added as external updates.
		/// </summary>
		public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
		{
			var response = new ConfigurationCheckInResponse();
			var applied = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<ConfigurationElementUpdate> updates = (changes.ElementUpdates ?? new ElementsUpdateCollection()).ToList();
			updates.Sort(ConfigurationPath.CreateTreeSortComparer<ConfigurationElementUpdate>(u => PathOf(u)));
			foreach (ConfigurationElementUpdate update in updates)
			{
				try
				{
					ApplyUpdate(update);
					update.Status = UpdateStatus.Success;
					applied.Add(PathOf(update));
				}
				catch (Exception ex)
				{
					update.Status = UpdateStatus.Error;
					update.SetErrorMessage(ex.Message);
				}
				update.UpdateSource = UpdateSource.Response;
				response.ElementUpdates.Add(update);
			}
			if (applied.Count > 0)
			{
				InstanceTimeStamp = DateTime.UtcNow;
				CommitChanges();
			}
			if (changes.PullLatestUpdates)
			{
				foreach (ConfigurationElementUpdate external in ChangesSince(changes.VersionTimestamp, applied))
				{
					response.ElementUpdates.Add(external);
				}
			}
			FillVersion(response);
			return response;
		}

		private static string PathOf(ConfigurationElementUpdate update)
		{
			return update.ElementPath ?? update.Element?.Path;
		}

		private void ApplyUpdate(ConfigurationElementUpdate update)
		{
			string path = PathOf(update);
			using (LDSConfigElement existing = FindElement(path))
			{
				if (update.IsDelete())
				{
					if (existing != null) existing.MarkForDeletion();
					return;
				}
				if (update.Element == null)
				{
					throw new InvalidOperationException("The update of " + path + " carries no element.");
				}
				if (existing != null)
				{
					existing.Update(update.Element);
					return;
				}
			}
			string parentPath = ConfigurationPath.GetParentPath(path);
			LDSConfigElement parent = parentPath.Length == 0 ? this : FindElement(parentPath);
			if (parent == null)
			{
				throw new InvalidOperationException("The parent of " + path + " does not exist.");
			}
			try
			{
				using (LDSConfigElement child = parent.CreateChild(update.Element, Repository))
				{
					child.Update(update.Element);
				}
			}
			finally
			{
				if (parent != this) parent.Dispose();
			}
		}

		/// <summary>
		/// The element at a configuration path ("Root\Items\Item1" is CN=Item1,CN=Items,CN=Root
		/// below the instance), or null when there is none.
		/// </summary>
		private LDSConfigElement FindElement(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var dn = new StringBuilder();
			foreach (string name in Enumerable.Reverse(path.Split('\\')))
			{
				dn.Append("CN=").Append(LDSProductElement.EscapeRdnValue(name)).Append(',');
			}
			dn.Append(InstanceDN);
			DirectoryEntry elementDE;
			if (!TryCreateDirectoryEntry(string.Format("{0}/{1}", ldapConnectionString, dn), out elementDE))
			{
				return null;
			}
			return new LDSConfigElement(elementDE, InstanceDN, path);
		}

		/// <summary>
		/// The elements deleted at least minTimeAsDeleted ago. The caller disposes the collection.
		/// </summary>
		public LDSElementsCollection GetDeletedElements(TimeSpan minTimeAsDeleted)
		{
			var deleted = new LDSElementsCollection();
			long before = (DateTime.UtcNow - minTimeAsDeleted).Ticks;
			string filter = string.Format("(&(objectClass={0})({1}=TRUE))", LDSSchemaNames.ElementClassName, LDSSchemaNames.IsDeletedAttribute);
			using (DirectorySearcher ds = new DirectorySearcher(GetDirectoryEntry(), filter, GetElementRequiredAttributes(), SearchScope.Subtree))
			{
				ds.PageSize = 1000;
				using (SearchResultCollection results = ds.FindAll())
				{
					foreach (SearchResult result in results)
					{
						long deletedAt = GetLongValue(GetSearchResultProperty(result, LDSSchemaNames.InstanceTimestampAttribute));
						if (deletedAt <= before)
						{
							deleted.Add(new LDSConfigElement(result.GetDirectoryEntry(), InstanceDN));
						}
					}
				}
			}
			return deleted;
		}

		/// <summary>
		/// Removes from the directory the elements deleted at least minTimeAsDeleted ago, with
		/// whatever stands below them.
		/// </summary>
		public void ClearDeletedSince(TimeSpan minTimeAsDeleted)
		{
			using (LDSElementsCollection deleted = GetDeletedElements(minTimeAsDeleted))
			{
				foreach (LDSConfigElement element in deleted)
				{
					try
					{
						element.GetDirectoryEntry().DeleteTree();
					}
					catch (DirectoryServicesCOMException ex)
					{
						// A parent removed earlier in this loop already took this element along.
						if (ex.ExtendedError != 0x208D) throw;
					}
				}
			}
		}

		/// <summary>
		/// Publishes the configuration of a publish request into this instance in place of what it
		/// held, reporting progress as it goes; the instance is ready once it is done. Runs on a
		/// pool thread, so failures are logged and leave the instance not ready.
		/// </summary>
		internal void RunInitializeCallback(LDSUpdateContext state)
		{
			try
			{
				Publish(state, false);
				InstanceTimeStamp = DateTime.UtcNow;
				SetLongValue(LDSSchemaNames.SyncMinVersionAttribute, InstanceTimeStamp.Ticks);
				FinishPublish(state);
			}
			catch (Exception ex)
			{
				ConfigurationLDSServiceProvider.log.Error(string.Format("Failed to publish configuration instance {0}", Name), ex);
			}
		}

		/// <summary>
		/// Imports a configuration as it stands, keeping its elements' timestamps and its version
		/// time.
		/// </summary>
		public void Import(ConfigurationBaseObject config, LDSProductElement product, string checkSum)
		{
			var state = new LDSUpdateContext { Config = config, oProduct = product, AsyncProgress = CreateNewAsyncInfo(), Checksum = checkSum };
			StatPublishAnnotation();
			Publish(state, true);
			InstanceTimeStamp = config.VersionTimestamp;
			FinishPublish(state);
		}

		private void Publish(LDSUpdateContext state, bool import)
		{
			state.Instance = this;
			state.CalculateTotalSteps();
			foreach (LDSConfigElement child in GetChildren())
			{
				using (child)
				{
					child.GetDirectoryEntry().DeleteTree();
				}
			}
			if (state.Config.RootElement != null)
			{
				Queue(this, state.Config.RootElement, state);
			}
			if (import) state.ApplyImports();
			else state.ApplyUpdates();
		}

		private void Queue(LDSConfigElement parent, ConfigurationElement element, LDSUpdateContext state)
		{
			LDSConfigElement ldsElement = parent.CreateChild(element, Repository);
			state.AddUpdate(ldsElement, element);
			if (element.Children == null) return;
			foreach (ConfigurationElement child in element.Children.Values)
			{
				Queue(ldsElement, child, state);
			}
		}

		private void FinishPublish(LDSUpdateContext state)
		{
			StructuralVersion = state.Config.StructureVersion;
			Checksum = state.Checksum;
			PublishProgress = 100;
			state.AsyncProgress.Progress = 100;
			IsReady = true;
			CommitChanges();
		}
	}
}
