/*
 * Raises the adapter's events and reads and writes its local configuration cache. Most On/Fire
 * helpers check for subscribers before invoking, and some catch handler exceptions.
 * FireConfigurationLoadedFailed logs and then rethrows. Loading goes from GetCacheFilePath to the
 * private LoadConfigurationFile, which reads through Version4CachedConfiguration, copies adapter
 * state onto the result and drops it when the product key differs. GetCachedConfiguration and
 * LoadCache also drop results whose structure version is newer than the root attribute's. When
 * nothing usable is found, LoadCache lets CachedConfigurationNotFound handlers retry or supply an
 * object, which is saved under "Imported Settings" with its path recorded in the current user's
 * registry for LoadLastConfigurationFile.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Hosting;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml.Serialization;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using Microsoft.Win32;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Security;
using libSecureStream;
using libCalnoRixCommon.CalnoRix.Configuration.AbstractXml.Serializer;
using libCalnoRixCommon.CalnoRix.Threading;
using CalnoRix.General;
using CalnoRix.Net.Configuration;
using sxTraceLib;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>,
	                                       IPublicConfigurationPublisher<T>
		where T : class
	{
		/// <summary>
		/// Raised by ProcessRevisionChange with the previous and the new revision after the local
		/// revision has been updated.
		/// </summary>
		public event EventHandler<RevisionChangeEventArgs> ConfigurationChangeSilentReload;

		private void FireConfigurationLoadedFailed()
		{
			try
			{
				// Copying the delegate first means a handler removed after the null check cannot
				// cause a NullReferenceException on the invoke.
				var eh = ConfigurationLoadedFailed;
				if (eh != null)
					eh(this, new ConfigurationEventArgs<T>(_instance));
			}
			catch (Exception ex)
			{
				log.Error("event_name=FireConfigurationLoadedFailed", ex);
				// Unlike most helpers here, the handler's exception is logged and then passed on
				// to the caller.
				throw;
			}

		}

		private void OnConfigurationSatatusChange(T instance)
		{
			var eh = ConfigurationSatatusChange;
			if (eh != null)
				eh(this, new ConfigurationEventArgs<T>(instance));
		}

		private void OnConfigurationUpdated(ConfigurationUpdateEventsArgs args)
		{
			// An update set with no element changes is never announced.
			if (args.ElementUpdates.Count == 0)
				return;

			if (ConfigurationUpdated != null)
				ConfigurationUpdated(this, args);
		}



		private void OnUpdateStatusChange(ElementsUpdateCollection updates)
		{
			if (ElementsUpdated != null)
				ElementsUpdated(this, new ElementsUpdateEventArgs(updates));
		}

		private void OnConfigurationUpdateFailed(List<ConfigurationElementUpdateEventArgs> updates)
		{
			// Nothing is raised without subscribers or with an empty list; a handler exception is
			// logged and not passed on.
			if (ConfigurationFailureAutoRollBacks != null && updates.Count > 0)
			{
				var updateArgs = new ConfigurationUpdateEventsArgs();
				updateArgs.Fill(updates);
				try
				{
					ConfigurationFailureAutoRollBacks(this, updateArgs);
				}
				catch (Exception ex)
				{
					log.Error("An error occurred while rolling back failed configuration updates.", ex);
				}
			}
		}

		private void ShowApplyingChange(CommitingChangesEventArgs args)
		{
			Verbose(string.Format("Show Applyinig Change dialog; TransactionId: {0}", args.TransactionId));
			if (BeginCommitChangesStarted != null)
				BeginCommitChangesStarted(this, args);
		}

		private void CloseApplyingChange(CommitChangesEventArgs args)
		{
			Verbose(string.Format("Close Applyinig Change dialog; TransactionId: {0}", args.TrasactionId));
			if (EndCommitChangesCompleted != null)
				EndCommitChangesCompleted(this, args);
		}


		private void FireCommitRequestWaitForVersionCompeleted(WaitForVersionEventArgs args)
		{
			if (OnCompeleteWaitForClientVersion != null)
				OnCompeleteWaitForClientVersion(this, args);
		}

		private void FirePublishRequestWaitForVersionCompeleted(WaitForVersionEventArgs args)
		{
			if (OnCompletePublishWaitForClientVersion != null)
				OnCompletePublishWaitForClientVersion(this, args);
		}

		private void FireRequestWaitForVersionCompeleted(WaitForVersionEventArgs args)
		{
			if (OnCompleteRequestWaitForClientVersion != null)
				OnCompleteRequestWaitForClientVersion(this, args);
		}

		private void OnConfigurationDiscovered(SharedConfigurationDiscoveredEventArgs args)
		{
			if (SharedConfigurationDiscovered != null)
				SharedConfigurationDiscovered(this, args);
		}

		private void OnPublishConfigurationCompleted(PublishConfigurationEventArgs<T> args)
		{
			var eh = PublishConfigurationCompleted;
			if (eh == null)
				return;

			eh(this, args);
		}

		/// <summary>
		/// The published object is only deserialized into a T when someone is subscribed, so
		/// unsubscribed publishes skip that work.
		/// </summary>
		private void OnPublishConfigurationCompleted(ConfigurationBaseObject args)
		{
			if (ConfigurationPublished != null)
			{
				var publishedObject = CreateInstance(args);
				ConfigurationPublished(this, new PublishEventArgs<T>(publishedObject));
			}
		}

		private void OnPublishConfigurationFailed(PublishFailedEventArgs args)
		{
			if (PublishFailed != null)
				PublishFailed(this, args);
		}

		/// <summary>
		/// Builds the root element arguments from the object's VersionNumber and RootElementName,
		/// then deserializes at the object's Revision using the adapter's Map; the `as` cast yields
		/// null if the result is not a T.
		/// </summary>
		T CreateInstance(ConfigurationBaseObject args)
		{
			var elementArgs = new CreateElementArguments(args.VersionNumber) {Name = RootElementName};

			var result =
				new ModelSerializer(args.Revision) {map = Map}.CreateInstance(typeof (T), args.RootElement, elementArgs);

			return result as T;
		}

		private void OnUniqueConflict(UniqueConflictEventArgs args)
		{
			// A single entry is not a conflict, so only two or more entries raise UniqueConflict.
			if (args.Count < 2)
				return;

			if (UniqueConflict != null)
				UniqueConflict(this, args);
		}

		private void OnConnectionStatusChange()
		{
			// The sender passed is the ConnectionStatus value, not the adapter.
			if (ConnectionStatusChanged != null)
				ConnectionStatusChanged(ConnectionStatus, EventArgs.Empty);
		}

		private void OnServiceConnectionTest(ConfigurationUnavailableEventArgs args)
		{
			if (ConfigurationServiceUnavailable != null)
				ConfigurationServiceUnavailable(this, args);
		}

		private void OnServiceCallComplete(ServiceCallCompletedEventArgs args)
		{
			if (ServiceCallCompleted != null)
				ServiceCallCompleted(this, args);
		}

		/// <summary>
		/// Ignores an unchanged revision and a reported revision of 0. For example, a local
		/// revision of 5 with updates.Revision 7 calls UpdateLocalRevision(7) and raises the event
		/// with (5, 7).
		/// </summary>
		void ProcessRevisionChange(PendingUpdatesStatus updates, int revision)
		{
			if (updates.Revision == revision)
				return;

			if (updates.Revision == 0)
				return;

			Verbose(string.Format("Org Revision has been changed: {0}->{1}; {2}|{3}|{4}", revision, updates.Revision,
			                      updates.FollowUpMethod, updates.ModelsStatus, InstanceName));

			UpdateLocalRevision(updates.Revision);
			var eh = ConfigurationChangeSilentReload;
			if (eh != null) eh(this, new RevisionChangeEventArgs(revision, updates.Revision));
		}


		/// <summary>
		/// With a synchronization context the callback is Posted, so this returns before it runs;
		/// failures inside the callback are traced by DynamicInvoke, and anything thrown while
		/// posting is discarded.
		/// </summary>
		void FireEventAndWait(Delegate callback, params object[] args)
		{
			try
			{
				if (UseSynchronizationContext && SynchronizationContext != null)
				{
					SynchronizationContext.Post(state => DynamicInvoke(callback, args), null);
				}
				else
				{
					DynamicInvoke(callback, args);
				}
			}
			catch (Exception ex)
			{
			}

		}

		/// <summary>
		/// Send blocks until request.Run has finished on the context, so the returned request has
		/// already run on both paths; exceptions are logged, not rethrown.
		/// </summary>
		sxExecutionRequest FireEventWithRequest(Delegate callback, params object[] args)
		{
			var request = new sxExecutionRequest(callback, args);

			try
			{
				if (UseSynchronizationContext && SynchronizationContext != null)
					SynchronizationContext.Send(state => { request.Run(); }, null);
				else
				{
					var result = request.Run();
				}
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Error on FireEventAndWait", ex);
			}

			return request;
		}

		private void OnBeforeDiscoverSharedConfiguration()
		{
			if (BeforeDiscoverSharedConfiguration != null)
				BeforeDiscoverSharedConfiguration(this, EventArgs.Empty);
		}

		private void OnRecoveringFromOfflineModeCompleted(OfflineRestrictionEventArgs eventArgs)
		{
			if (OnRecoveringFromOffMode1 != null)
				OnRecoveringFromOffMode1(this, eventArgs);
		}

		private void OnRecoveringFromOfflineMode(RecoveringFromOfflineEventArgs args)
		{
			if (RecoveringFromOffline != null)
				RecoveringFromOffline(this, args);
		}

		private void OnRecoveringFromOfflineModeCompleted()
		{
			if (RecoveringFromOffline1 != null)
				RecoveringFromOffline1(this, EventArgs.Empty);
		}

		void DynamicInvoke(Delegate callback, object[] args)
		{
			try
			{
				// Delegate.DynamicInvoke wraps handler exceptions in TargetInvocationException;
				// the return value is discarded.
				var result = callback.DynamicInvoke(args);
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error,
				                   string.Format("Unexpected error occurred during invoke method '{0}'.\r\n{1}",
				                                 callback.Method.Name, sxEventLog.GetExceptionDescription(ex, true)));
			}
		}

		/// <summary>
		/// Returns null when the file cannot be loaded, the product key differs, or the stored
		/// structure version is newer. For example, a cached version 3 against a root attribute
		/// version 2 gives null. Unlike LoadCache, it raises no events and catches nothing.
		/// </summary>
		public ConfigurationBaseObject GetCachedConfiguration(string instanceName)
		{
			ConfigurationBaseObject result = null;
			ConfigurationCache cache = null;
			SyncType syncType = SyncType.None;
			string userDataPath = GetCacheFolder();
			var rootAttribute = GetRootAttribute();

			var cachFile = GetCacheFilePath(instanceName, userDataPath);

			result = LoadConfigurationFile(ref cache, ref syncType, cachFile, GetSecurityManager(instanceName));
			if (result != null)
			{
				if (result.StructureVersion > rootAttribute.StructureVersion)
					result = null;
			}

			return result;
		}


		/// <summary>
		/// Appended to the instance name in GetCacheFilePath; a null suffix formats as nothing.
		/// </summary>
		public string CacheFileSufix
		{
			get { return _cacheFileSufix; }
			set { _cacheFileSufix = value; }
		}


		public string GetCacheFilePath(string instanceName, string dirPath)
		{
			// With dirPath "C:\Cache", instance "Main" and suffix "_u", this yields
			// "C:\Cache\Main_u.xml".
			return string.Format(@"{0}\{1}{2}.xml", dirPath, instanceName, CacheFileSufix);
		}

		static IDataRenderProvider GetSecurityManager(string instanceName)
		{
			// A new renderer keyed on the instance name is made per call; the same one serves both
			// reading the file and ParseProtectedData.
			return new InstanceEncryptionDataRederer(instanceName);
		}



		/// <summary>
		/// Loads the instance's encrypted cache file. If the result is rejected or missing, the
		/// CachedConfigurationNotFound handlers get a chance to supply a replacement. Exceptions become
		/// a null ConfigurationObject instead of propagating. Instance is always left as
		/// default(T).
		/// </summary>
		CachedObject LoadCache(string instancename)
		{
			ConfigurationBaseObject obj = null;
			ConfigurationCache cache = null;
			CachedObject result = new CachedObject();
			SyncType syncType = SyncType.None;
			string userDataPath = GetCacheFolder();
			var rootAttribute = GetRootAttribute();

			T instane = default(T);
			var cachFile = GetCacheFilePath(instancename, userDataPath);
			try
			{
				var sw = new Stopwatch();
				sw.Start();


				obj = LoadConfigurationFile(ref cache, ref syncType, cachFile, GetSecurityManager(instancename));
				sw.Stop();


				if (obj != null)
				{
					if (obj.StructureVersion > rootAttribute.StructureVersion)
						obj = null;
				}

				// The cache version is recorded even when the loaded object was rejected.
				if (cache != null)
					result.CacheVersion = cache.CacheVersion;

				if (obj == null)
				{
					// With no usable cache, the last secured connection time is reset before
					// handlers run.
					LastSecuredConnection = DateTime.MinValue;
					var eh = CachedConfigurationNotFound;

					if (eh != null)
					{
						var args = new CreateInstanceEventArgs<T> {InstanceName = instancename};
						eh(this, args);

						// A retry repeats the whole load, including the handlers, so a handler
						// sets TryAgain only when a new attempt can succeed.
						if (args.TryAgain)
							return LoadCache(instancename);


						// A non-null supplied object replaces the missing one and takes this
						// instance name; SyncType is taken from the handler even when it supplied
						// no object.
						if (args.Handled)
						{
							if (args.ConfigurationObject != null)
							{
								obj = args.ConfigurationObject;
								obj.InstanceName = instancename;
							}

							syncType = args.SyncType;

							if (obj != null)
							{
								var dir = string.Format(@"{0}\Imported Settings\", userDataPath);
								// The "Imported Settings" folder is created under the cache folder
								// on first use.
								if (!Directory.Exists(dir))
								{

									DirectoryInfo di = libSecureStream.SecureStream.CreateDirectory(dir);

								}

								SaveCachedobjFromConfigObj(obj,
								                           string.Format(@"{0}\Imported Settings\{1}.xml", userDataPath,
								                                         instancename));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure yields a null ConfigurationObject; syncType keeps whatever value it
				// had reached.
				obj = null;
			}
			result.Instance = instane;
			result.ConfigurationObject = obj;
			result.SyncType = syncType;

			return result;
		}

		/// <summary>
		/// Deserializes with version -1 and no Map set; a null result is turned into an exception,
		/// so every failure ends as a null return.
		/// </summary>
		T ReadInstanceFromCached(ConfigurationBaseObject element)
		{
			T t = null;
			if (element != null)
			{
				try
				{
					var arg = new CreateElementArguments(-1) {Name = RootElementName};

					var ds = new ModelSerializer(element.Revision);

					var instance = ds.CreateInstance(typeof (T), element.RootElement, arg);
					if (instance == null)
						throw new Exception();
					t = (T) instance;
				}
				catch (Exception ex)
				{
					t = null;
				}
			}

			return t;
		}

		/// <summary>
		/// The loader may replace the cache passed by ref; the loaded object, or null, is then
		/// stored on the returned cache.
		/// </summary>
		public ConfigurationCache LoadConfigurationFile(string path, string instanceName)
		{
			var cache = new ConfigurationCache();
			var st = SyncType.None;
			var @base = LoadConfigurationFile(ref cache, ref st, path, GetSecurityManager(instanceName));
			cache.ConigurationObject = @base;
			return cache;
		}

		ConfigurationBaseObject LoadConfigurationFile(ref ConfigurationCache cache, ref SyncType type, string path,
		                                              IDataRenderProvider renderProvider)
		{
			ConfigurationBaseObject result = null;

			result = new Version4CachedConfiguration().LoadConfigurationFile(ref cache, ref type, path, renderProvider);

			
			if (result != null)
			{
				// The adapter's LastSecuredConnection is taken from the file before the product
				// key check, so it changes even when the result is rejected.
				LastSecuredConnection = result.LastSecuredConnection;
				// CallerId, DBName and MaxRevision on the loaded object are overwritten with this
				// adapter's values.
				result.CallerId = CallerId;
				result.DBName = DBName;
				result.MaxRevision = MaxRevision;
				result.ParseProtectedData(renderProvider);

				// Only a matching product key keeps the result and marks it SyncType.Full;
				// string.Compare treats two nulls as equal.
				if (string.Compare(ProductKey, result.ProductKey) == 0)
				{
					type = SyncType.Full;
				}
				else
					result = null;
			}

			// Logged on every call, whether or not anything was loaded.
			Debug(string.Format("Loading configuration cache from {0} completed", path));

			return result;
		}

		/// <summary>
		/// Writes the object only when the file is missing or cannot be read back, then records its
		/// path in the registry; any exception is swallowed.
		/// </summary>
		void SaveCachedobjFromConfigObj(ConfigurationBaseObject configObj, string sourcePath)
		{
			try
			{
				if (!File.Exists(sourcePath) || !LoadConfigurationFile(sourcePath))
					AddToCache(configObj, sourcePath);

				//Register the current cache path
				RegisterCacheFilePath(sourcePath);
			}
			catch (Exception ex)
			{
			}
		}

		void RegisterCacheFilePath(string path)
		{
			// CreateSubKey opens the key under HKEY_CURRENT_USER, creating it if needed.
			using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
			{
				rk.SetValue(ImportedSettingsValueName, path, RegistryValueKind.String);
			}
		}

		bool LoadConfigurationFile(string path)
		{
			ConfigurationBaseObject obj;
			return LoadConfigurationFile(path, out obj);
		}

		/// <summary>
		/// Deserializes a ConfigurationCache through a SecureStream reader; returns true only when
		/// it yields a non-null configuration object, and false on any exception.
		/// </summary>
		bool LoadConfigurationFile(string path, out ConfigurationBaseObject obj)
		{
			obj = null;

			try
			{
				ConfigurationCache cache = null;
				using (var sr = SecureStream.GetStreamReader(path))
				{
					var xn = new XmlSerializer(typeof (ConfigurationCache));
					cache = xn.Deserialize(sr) as ConfigurationCache;

					if (cache != null)
					{
						obj = cache.GetConigurationObject();

						if (obj != null)
							return true;
					}
				}
			}
			catch (Exception ex)
			{
			}


			return false;
		}

		/// <summary>
		/// Reads back the path stored by RegisterCacheFilePath; a missing key, an empty value or an
		/// unreadable file all return false.
		/// </summary>
		bool LoadLastConfigurationFile(out ConfigurationBaseObject obj)
		{
			obj = null;
			try
			{
				using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
				{
					if (rk != null)
					{
						var path =
							Convert.ToString(rk.GetValue(ImportedSettingsValueName, null,
							                             RegistryValueOptions.None));

						if (!string.IsNullOrEmpty(path))
						{
							if (LoadConfigurationFile(path, out obj))
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
			}

			return false;
		}

		/// <summary>
		/// Reads nothing from disk: it builds a default instance and converts it into a
		/// configuration object.
		/// </summary>
		CachedObject lastConfugurationCache()
		{
			var cache = new CachedObject();
			cache.Instance = CreateNewInstanceObject();
			cache.ConfigurationObject = ToCachedConfigurationObject(cache.Instance);
			return cache;
		}

		/// <summary>
		/// Builds the element tree through ConfigManager with a fresh map; Revision and MaxRevision
		/// are left unset, unlike the overload below.
		/// </summary>
		ConfigurationBaseObject ToCachedConfigurationObject(T instanceObject)
		{
			if (instanceObject == null)
				return null;

			var type = instanceObject.GetType();
			var rootAttribute = GetRootAttribute();
			var map = new ConfigurationMap();
			var elementArgs = new CreateElementArguments(0) {Name = rootAttribute.Name};
			var rootConfig = ConfigManager.CreateElementTree(type, instanceObject, map, elementArgs);
			return new ConfigurationBaseObject
			       	{
			       		InstanceName = InstanceDescriptor.Name,
			       		ProductKey = rootAttribute.ProductId,
			       		RootElement = rootConfig,
			       		StructureVersion = rootAttribute.StructureVersion,
			       		CallerId =  CallerId,
			       		DBName =  DBName
			       	};
		}

		ConfigurationBaseObject ToCachedConfigurationObject(T instanceObject, int rev)
		{
			if (instanceObject == null)
				return null;

			// The element tree is built by a serializer at the given revision, which is also
			// stored on the result.
			var serializer = new ModelSerializer(rev);
			var type = instanceObject.GetType();
			var rootAttribute = GetRootAttribute();
			var map = new ConfigurationMap();
			var elementArgs = new CreateElementArguments(0) {Name = rootAttribute.Name};
			var rootConfig = serializer.CreateElementTree(type, instanceObject, elementArgs);

			return new ConfigurationBaseObject
			       	{
                        InstanceName = InstanceDescriptor.Name,
                        Revision = rev,
			       		MaxRevision = MaxRevision,
						ProductKey = rootAttribute.ProductId,
			       		RootElement = rootConfig,
			       		StructureVersion = rootAttribute.StructureVersion,
			       		CallerId = CallerId,
			       		DBName = DBName
			       	};
		}

		T CreateNewInstanceObject()
		{
			
			// A handler's instance is used only when it sets Handled and supplies a non-null
			// instance.
			if (CreatingDefaultInstance != null)
			{
				var args = new CreateInstanceEventArgs<T>();
				CreatingDefaultInstance(this, args);
				if (args.Handled)
				{
					if (args.Instance != null)
						return args.Instance;
				}
			}
			// Activator.CreateInstance<T> requires a public parameterless constructor and throws
			// MissingMethodException otherwise.
			return Activator.CreateInstance<T>();
		}

		public void SaveCache()
		{
			lock (SyncRoot)
			{
				// The dirty check happens inside the lock, so concurrent callers cannot both see
				// dirty state and save twice.
				if (!_isDirty)
					return;

				ForceSaveCache();
			}
		}
	}
}
