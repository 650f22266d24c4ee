using System;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// One configuration instance as the store and the cache hold it: the version descriptor and
	/// the element tree under RootElement.
	/// </summary>
	[DataContract]
	public class ConfigurationBaseObject : ConfigurationVersionDescriptor, IProtectedDataHolder
	{
		/// <summary>
		/// The instance name of the configuration that all of a product's clients share.
		/// </summary>
		public const string CommonConfigurationInstanceName = "CommonConfiguration";

		public ConfigurationBaseObject()
		{
		}

		public ConfigurationBaseObject(ConfigurationBaseObject other) : base(other)
		{
			if (other != null)
			{
				RootElement = other.RootElement;
				ValidationString = other.ValidationString;
				LastSecuredConnection = other.LastSecuredConnection;
			}
		}

		/// <summary>
		/// While set, loading does not apply the rules an organisation customised.
		/// </summary>
		public static bool IgnoreCostumableRules { get; set; }

		[DataMember]
		public ConfigurationElement RootElement { get; set; }

		/// <summary>
		/// The hash a cache file was written with; a file whose content does not match is not
		/// loaded.
		/// </summary>
		[DataMember]
		public string ValidationString { get; set; }

		/// <summary>
		/// When the client last reached the store over a secured connection.
		/// </summary>
		[DataMember]
		public DateTime LastSecuredConnection { get; set; }

		/// <summary>
		/// Whether this copy stands joined to the store's version.
		/// </summary>
		public bool IsJoined => Status == ConfigurationVersionStatus.Joined;

		/// <summary>
		/// Every product keeps its shared configuration under the same instance name.
		/// </summary>
		public static bool IsCommonConfiguration(string productKey, string instanceName)
		{
			return string.Equals(instanceName, CommonConfigurationInstanceName, StringComparison.OrdinalIgnoreCase);
		}

		public void PrepareForSubmission(IDataRenderProvider renderer)
		{
			if (RootElement != null)
			{
				RootElement.PrepareForSubmission(renderer);
			}
		}

		public void ParseProtectedData(IDataRenderProvider renderer)
		{
			if (RootElement != null)
			{
				RootElement.ParseProtectedData(renderer);
			}
		}

		/// <summary>
		/// Brings an object that no instance is bound to up to a version of the store: its element
		/// tree takes the updates, and the object takes the version they lead to.
		/// </summary>
		public void SyncUpdatesForUnbindedObject(ConfigurationUpdate updates)
		{
			SyncUpdatesForUnbindedObject(updates.ElementUpdates);
			UpdateVersionDescriptor(updates);
		}

		/// <summary>
		/// Applies updates to the element tree alone, parents first: an added element is placed
		/// under its parent (in place of one of the same name), an updated one takes over the new
		/// values (or, when the tree lacks it, is placed as an added one) and a removed one leaves
		/// its parent. An update whose place is not in the tree is skipped.
		/// </summary>
		public void SyncUpdatesForUnbindedObject(ElementsUpdateCollection updates)
		{
			if (RootElement == null || updates == null)
			{
				return;
			}
			foreach (ConfigurationElementUpdate update in updates.SortByTreeOrder())
			{
				ConfigurationElement element = FindElement(update.ElementPath);
				int split = (update.ElementPath ?? string.Empty).LastIndexOf('\\');
				ConfigurationElement parent = split < 0 ? null : FindElement(update.ElementPath.Substring(0, split));
				switch (update.UpdateType)
				{
					case UpdateRequestType.Add:
						if (parent != null && update.Element != null)
						{
							if (parent.Children == null)
							{
								parent.Children = new ConfigurationElementCollection<ConfigurationElement>();
							}
							if (element != null)
							{
								parent.RemoveChild(element);
							}
							parent.Children.Add(update.Element);
						}
						break;
					case UpdateRequestType.Update:
						if (element != null && update.Element != null)
						{
							element.SyncFromStorage(update.Element);
							break;
						}
						goto case UpdateRequestType.Add;
					case UpdateRequestType.Remove:
						if (parent != null && element != null)
						{
							parent.RemoveChild(element);
						}
						break;
				}
			}
		}

		/// <summary>
		/// The element at a path of names that starts with the root's name ("Root\Child"), or null.
		/// </summary>
		private ConfigurationElement FindElement(string path)
		{
			string[] names = (path ?? string.Empty).Split('\\');
			if (!string.Equals(names[0], RootElement.Name, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			ConfigurationElement element = RootElement;
			for (int i = 1; i < names.Length && element != null; i++)
			{
				element = element.Children?[names[i]];
			}
			return element;
		}
	}
}
