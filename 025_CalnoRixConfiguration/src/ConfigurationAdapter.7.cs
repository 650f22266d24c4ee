/*
 * Keeps a configuration object of type T in step with a server and exposes it to registered
 * controllers. Static helpers build a ConfigurationMap element tree from a T instance, diff two
 * instances into an ApplicationPendingChangesInfo, and walk element parents to find a typed
 * instance. A linked-list queue of UnconfirmedRevision entries tracks cache revisions that were
 * not double-checked. UpdateUnconfirmedRevisions adds to this queue or clears it, and
 * VerifyUnconfirmedRevision reads its oldest entry. Nested types carry async results, commit job
 * state, and the set of element IDs collected by ModelPsuedoKeyResolver.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Configuration;
using System.Xml.Serialization;
using System.ServiceModel;
using System.IO;

using CalnoRix;
using CalnoRix.Reflection;
using CalnoRix.Configuration.WCFInterface;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.General;
using CalnoRix.Configuration.Security;
using log4net;
using libSecureStream;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T>
		where T : class
	{
		/// <summary>
		/// Writes target as XML into the cache folder and creates the folder first if it is
		/// missing. For example, cache folder "cache" and InstanceName "Main" give the file
		/// "cache\Main.Decrypted.xml". The serializer is built for ConfigurationBaseObject, so that
		/// is the type written to the file.
		/// </summary>
		private void SaveToFile(ConfigurationBaseObject target)
		{
			var directoryPath = this.GetCacheFolder();
			if (!Directory.Exists(directoryPath))
			{
				SecureStream.CreateDirectory(directoryPath);
			}

			var configFile = String.Format("{0}\\{1}.Decrypted.xml", directoryPath, target.InstanceName);

			XmlSerializer xmlSerializer1 =
				new XmlSerializer(typeof(ConfigurationBaseObject));

			// Serialization, flushing and closing all go through the writer from
			// SecureStream.GetStreamWriter. The using block disposes it even if Serialize throws.
			using (var sw = SecureStream.GetStreamWriter(configFile))
			{
				var writer = sw;
				xmlSerializer1.Serialize(writer, target);
				writer.Flush();
				writer.Close();
			}
		}

		private void SetupUpdateRequestsState(ElementsUpdateCollection requests, UpdateStatus state)
		{
			foreach (ConfigurationElementUpdate update in requests)
			{
				update.Status = state;
			}
		}

		private void Setup2(ElementsUpdateCollection requests)
		{
			foreach (ConfigurationElementUpdate update in requests)
			{
				update.UpdateSource = UpdateSource.ExternalUpdate;
				update.Status = UpdateStatus.ElementUpdate;
			}
		}

		/// <summary>
		/// First marks every update already in the response as Error. It then appends the pending
		/// local updates, each re-tagged as an external element update. changes.State must hold an
		/// ElementsUpdateCollection, because the result of the cast is enumerated without a null
		/// check.
		/// </summary>
		private void HandleResponse(ConfigurationCheckInResponse response, ApplicationPendingChangesInfo changes)
		{
			this.SetupUpdateRequestsState
				(response.ElementUpdates, UpdateStatus.Error);

			var list = changes.State as ElementsUpdateCollection;
			this.Setup2(list);

			foreach (var item in list)
			{
				response.ElementUpdates.Add(item);
			}
		}

		/// <summary>
		/// Logs both revisions and lets the base class apply the descriptor. After that it
		/// overwrites CallerId, DBName and MaxRevision from this instance's own fields, so those
		/// values always come from the adapter and not from the server.
		/// </summary>
		public override void UpdateVersionDescriptor(ConfigurationVersionDescriptor version)
		{
			Verbose(
				String.Format(
					"UpdateVersionDescriptor is executed. Current Revision: {0}; Server Revision: {1} Revision may be switched only if Current Revision > 0",
					this.Revision, version.Revision));
			base.UpdateVersionDescriptor(version);
			this.CallerId = c583195b657640330ba4a7bbaafe39ff8;
			this.DBName = c62a787f9e0e219061e1f5af4bcf150f3;
			// UserName is refreshed only when an instance descriptor exists. Otherwise it keeps
			// its previous value.
			if (this.InstanceDescriptor != null)
			{
				this.UserName = this.InstanceDescriptor.UserName;
			}
			this.MaxRevision = c5e7b60a06f7806145f8ce93f943ff83b;
		}

		private void Dispose(Boolean disposing)
		{
			// The flag is tested and set inside the lock, so only the first of several concurrent
			// or repeated Dispose calls gets past this point.
			lock (ca4b5a8dc94cf91f31f00db5f85d00525)
			{
				if (c9970d44fdb04ce285c39f71d1873db53)
				{
					return;
				}
				c9970d44fdb04ce285c39f71d1873db53 = true;
			}
			try
			{
				if (disposing)
				{
					GC.SuppressFinalize(this);
				}
			}
			catch (Exception) //I suppress all errors
			{ }
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		~ConfigurationAdapter()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Exceptions from the logger are swallowed here, so a verbose log call can never break the
		/// caller. Debug below has no such guard.
		/// </summary>
		public static void Verbose(string str)
		{
			try
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.Logger.Log(null, log4net.Core.Level.Verbose, str, null);
			}
			catch (Exception)
			{
				//Ignore any exception related to logging framework
			}
		}

		public static void Debug(string str)
		{
			cdd5e4fddc09f1d4348e2628cdcacd96f.Debug(str);
		}

		/// <summary>
		/// Adds the controller to the enumerable list and also indexes it by model name. If a
		/// second controller is registered under the same ModelName, it replaces the first in the
		/// index, while the list keeps both.
		/// </summary>
		public void RegisterConfigurationController(IGeneralConfigurationController controller)
		{
			cfcab4f830f2bae1282bf7e4ae9751509.Add(controller);
			cb6eb5c6b1ff9c3e3e8913aaaa7c8d699[controller.ModelDescriptor.ModelName] = controller;
		}

		public void UnregisterConfigurationController(IGeneralConfigurationController controller)
		{
			// The index entry is removed by model name alone. That entry may belong to a different
			// controller that was registered later under the same name.
			var result = cfcab4f830f2bae1282bf7e4ae9751509.Remove(controller);
			var result2 = cb6eb5c6b1ff9c3e3e8913aaaa7c8d699.Remove(controller.ModelDescriptor.ModelName);
		}

		public IEnumerable<IGeneralConfigurationController> ConfigurationControllers
		{
			get
			{
				return cfcab4f830f2bae1282bf7e4ae9751509;
			}
		}
		#region Public static functions

		/// <summary>
		/// Both arguments are required. The tree built for mostRecent is passed as the pseudo-key
		/// lookup when refrencePoint's tree is built. The changes are then filled from the
		/// reference tree's items, comparing value types with a full sync.
		/// </summary>
		public static ApplicationPendingChangesInfo GetElementUpdates(T mostRecent, T refrencePoint)
		{
			if(mostRecent == null || refrencePoint == null)
			{
				throw new ArgumentException("Configuration element can not be null");
			}

			ApplicationPendingChangesInfo changes = new ApplicationPendingChangesInfo();

			var r1 = GenerateState(mostRecent);
			var r2 = GenerateState(refrencePoint, r1.Map);

			changes.MostRecentMap = r1.Map;
			changes.LocalInstanceMap = r2.Map;
			changes.FillChanges(r2.Map.GetItems(), ApplicationPendingChangesInfo.CompareChangesMethod.ValueTypes, SyncType.Full);

			return changes;
		}

		/// <summary>
		/// Prefers the local instance map and falls back to MostRecentMap when it is null. Updates
		/// are visited in tree order, and each one is located in target's freshly built map.
		/// </summary>
		public static void ApplyChanges(T target, ApplicationPendingChangesInfo changes)
		{
			var map = changes.LocalInstanceMap;
			if (map == null)
			{
				map = changes.MostRecentMap;
			}

			var r1 = GenerateState(target, map);

			var updates = changes.UpdateRequests.SortByTreeOrder(true);
			UpdatesInstanceCreator updateFactoryInstance = new UpdatesInstanceCreator(0);

			foreach (var update in updates)
			{
				ConfigurationElementUpdateEventArgs args = FindInstanceAndCreateEventArgs(r1.Map, update, updateFactoryInstance, 0, null, changes);
			}
		}

		/// <summary>
		/// Returns the element's own instance if its runtime type matches exactly. Otherwise it
		/// climbs parents while the current element stays in configurationCatagory. For example, a
		/// leaf in category "A" whose parent holds an instance of the wanted type returns that
		/// parent's instance. The climb stops with null at a category change or at the root.
		/// </summary>
		public static object FindElementInstance(ConfigurationElementUpdateEventArgs update, string configurationCatagory, Type type)
		{
			var currentElement = update.ElementObjectInfo;
			if (currentElement.Instance == null ||
				currentElement.Instance.GetType() != type)
			{
				while (currentElement.Category == configurationCatagory &&
					   currentElement.ParentElement != null)
				{
					var parent = currentElement.ParentElement;
					if (parent.Instance != null)
					{
						if (parent.Instance.GetType() == type)
						{
							return parent.Instance;
						}
					}
					currentElement = parent;
				}
			}
			else
			{
				return currentElement.Instance;
			}
			return null;
		}

		#endregion

		#region Private Static Functions

		/// <summary>
		/// Builds a new map with the given ModelRevision, which defaults to 1. The tree is rooted
		/// at referencePoint and named after T. The result is that object's element info taken from
		/// the map.
		/// </summary>
		private static ConfigurationElementInfo GenerateState(T referencePoint, ConfigurationMap psuedoKeyMap = null, int modelRevision = 1)
		{
			ConfigurationMap map = new ConfigurationMap()
			{
				ModelRevision = modelRevision
			};
			var args = new CreateElementArguments(0)
			{
				IsSubTreeRoot = true,
				Name = typeof(T).Name,
				PsuedoKeyLookup = psuedoKeyMap
			};
			ConfigManager.CreateElementTree(typeof(T), referencePoint, map, args);
			return map.FindElementByObject(referencePoint);
		}
		#endregion

		private void ResetRevisionQueue()
		{
			c4fb9ace207f3a2536ae8aa3a1efbcab0.Clear();
		}

		/// <summary>
		/// Returns true only when the oldest queued revision has passed its confirmation time, is
		/// positive, and is at most descriptor.VersionNumber. For example, revision 5 queued two
		/// minutes ago against version 7 returns true and clears HasDoubleCheck on the descriptor.
		/// </summary>
		private bool VerifyUnconfirmedRevision(ConfigurationVersionDescriptor descriptor)
		{
			if (c4fb9ace207f3a2536ae8aa3a1efbcab0.Count == 0)
			{
				return false;
			}

			var current = c4fb9ace207f3a2536ae8aa3a1efbcab0.First;
			if (current != null &&
				current.Value != null)
			{
				if (current.Value.ConfirmationExpirationTime < DateTime.Now)
				{
					if (current.Value.Revision <= descriptor.VersionNumber)
					{
						if (current.Value.Revision > 0)
						{
							descriptor.VersionTimestamp = new DateTime(current.Value.Revision);
							descriptor.HasDoubleCheck = false;
							cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("Verifying late updates on SQN: {0}", descriptor.VersionNumber);
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// When resetQueue is set, the queue is emptied first. A descriptor that is not
		/// double-checked is then appended as a new unconfirmed entry. A double-checked descriptor
		/// clears any queued entries instead.
		/// </summary>
		private void UpdateUnconfirmedRevisions(ConfigurationVersionDescriptor oldDescriptor, ConfigurationVersionDescriptor newDescriptor, bool resetQueue)
		{
			if (resetQueue)
			{
				if (c4fb9ace207f3a2536ae8aa3a1efbcab0.First != null)
				{
					this.ResetRevisionQueue();
				}

				if (oldDescriptor != null)
				{
					cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("Cache SQN {0} was double checked.", oldDescriptor.VersionNumber);
				}
			}

			if (!newDescriptor.HasDoubleCheck)
			{
				UnconfirmedRevision revison = new UnconfirmedRevision();
				revison.Revision = newDescriptor.VersionNumber;
				revison.HasDoubleCheck = newDescriptor.HasDoubleCheck;

				LinkedListNode<UnconfirmedRevision> node = c4fb9ace207f3a2536ae8aa3a1efbcab0.AddLast(revison);
			}
			else if (c4fb9ace207f3a2536ae8aa3a1efbcab0.First != null)
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("Cache SQN {0} was double checked.", newDescriptor.VersionNumber);
				this.ResetRevisionQueue();
			}

			if (newDescriptor.VersionNumber != this.VersionNumber)
			{
				cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("Applying new cache SQN: {0} (old value - {2}). Confirmed: {1}", newDescriptor.VersionNumber, newDescriptor.HasDoubleCheck, this.VersionNumber);
			}
		}

		/// <summary>
		/// Fails if the configuration has not been loaded. The copy and the clone of its root
		/// element are made under SyncRoot, so they see a consistent state. Security preparation of
		/// the response happens outside the lock.
		/// </summary>
		public ConfigurationLatestVersionResponse GetFullCopy()
		{

			ConfigurationBaseObject clone = null;

			lock (this.SyncRoot)
			{
				if (!cac236ecca922ad3356d639f3ff924b09)
				{
					throw new InvalidOperationException("Configuration copy is not available. Configuration is not loaded.");
				}

				clone = new ConfigurationBaseObject(this);
				clone.RootElement = clone.RootElement.Clone();
			}

			ConfigurationLatestVersionResponse response = new ConfigurationLatestVersionResponse()
			{
				ConfigurationObject = clone
			};

			IDataRenderProvider dataRenderHandle = GetSecurityManager(clone.InstanceName);
			response.PrepareForSubmission(dataRenderHandle);

			return response;
		}

		private bool IsModelChangedAsync(ModelChanges change)
		{
			return FindModel(change.Version.ModelName) != null;
		}

		private IGeneralConfigurationController GetControllerAsync(ModelChanges change)
		{
			return FindModel(change.Version.ModelName);
		}
	}

	public partial class ConfigurationAdapter<T>
	{
		private class RenderChangesResult : RenderChangesResult<T>
		{
			public RenderChangesResult(object asyncState) : base(asyncState)
			{ }
		}

		private class CommitChangesAsyncResult : RenderChangesResult<CheckInReport>, ICommitChangesAsyncResult
		{
			public CommitChangesAsyncResult(object asyncState) : base(asyncState)
			{ }
		}

		/// <summary>
		/// An IAsyncResult whose wait handle is a ManualResetEvent that starts unsignaled. Result,
		/// success and exception are plain settable fields, so whoever completes the operation must
		/// set them before signaling the event.
		/// </summary>
		private class RenderChangesResult<T2> : IAsyncResult
		{
			private bool _isSuccess;
			private T2 _returnValue;
			private Exception _exception;
			private ManualResetEvent _manEvent;
			private object _asyncState;
			private bool _completedSynchronously;
			private bool _isCompleted;
			private int _transactionId;

			public RenderChangesResult(object asyncState)
			{
				this.AsyncState = asyncState;
				this.ManEvent = new ManualResetEvent(false);
			}

			public bool IsSuccess
			{
				get
				{
					return _isSuccess;
				}
				set
				{
					_isSuccess = value;
				}
			}

			public T2 ReturnValue
			{
				get
				{
					return _returnValue;
				}
				set
				{
					_returnValue = value;
				}
			}

			public Exception Exception
			{
				get
				{
					return _exception;
				}
				set
				{
					_exception = value;
				}
			}

			public ManualResetEvent ManEvent
			{
				get
				{
					return _manEvent;
				}
				private set
				{
					_manEvent = value;
				}
			}

			public object AsyncState
			{
				get
				{
					return _asyncState;
				}
				internal set
				{
					_asyncState = value;
				}
			}

			WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get
				{
					return this.ManEvent;
				}
			}

			public bool CompletedSynchronously
			{
				get
				{
					return _completedSynchronously;
				}
				internal set
				{
					_completedSynchronously = value;
				}
			}

			public bool IsCompleted
			{
				get
				{
					return _isCompleted;
				}
				internal set
				{
					_isCompleted = value;
				}
			}

			public int TransactionId
			{
				get
				{
					return _transactionId;
				}
				internal set
				{
					_transactionId = value;
				}
			}
		}

		private class AsyncJobDescriptor
		{
			public ApplicationPendingChangesInfo Changes;
			private AsyncOptions _options;
			public CommitChangesAsyncResult AsyncResult;
			public object State;
			private AsyncCallback _asyncCallback;
			public CommitingChangesEventArgs EventArgs;

			public AsyncJobDescriptor(AsyncOptions options, CommitChangesAsyncResult result, object state)
			{
				this.Options = options;
				this.AsyncResult = result;
				this.State = state;
			}

			public AsyncOptions Options
			{
				get
				{
					return _options;
				}
				private set
				{
					_options = value;
				}
			}

			public AsyncCallback AsyncCallback
			{
				get
				{
					return _asyncCallback;
				}
				set
				{
					_asyncCallback = value;
				}
			}

			/// <summary>
			/// A null callback is skipped. An exception thrown by the callback is written to the
			/// trace as an error and not rethrown, so the completing thread continues.
			/// </summary>
			public void CallCallback()
			{
				try
				{
					if (this.AsyncCallback != null)
					{
						this.AsyncCallback(this.AsyncResult);
					}
				}
				catch(Exception ex)
				{
					sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Empty, 0,
						"An error occurred notifying on async configuration operation completed." + Environment.NewLine +
						"{0}",
						sxEventLog.GetExceptionDescription(ex, true)
						);
				}
			}
		}

		#region SupportClasses
		/// <summary>
		/// Collects the distinct elements, keyed by element ID, whose instances were passed to
		/// LockContainer, and later turns them into one merged change set.
		/// </summary>
		private class ModelPsuedoKeyResolver
		{
			private readonly ConfigurationMap _map;
			private readonly Dictionary<string, string> _uniqueElements;
			private readonly object _syncLock;

			public ModelPsuedoKeyResolver(ConfigurationMap configMap)
			{
				_map = configMap;
				_uniqueElements = new Dictionary<string, string>();
				_syncLock = new object();
			}

			/// <summary>
			/// Instances not found in the map are ignored. An ID that is already recorded keeps its
			/// first path.
			/// </summary>
			public void LockContainer(object instance)
			{
				lock (_syncLock)
				{
					var item = _map.FindElementByObject(instance);
					if (item == null)
					{
						return;
					}

					var id = item.ElementID;
					if (_uniqueElements.ContainsKey(id))
					{
						return;
					}
					
					_uniqueElements[id] = item.Path;
				}
			}

			/// <summary>
			/// Under the lock, takes a snapshot of the recorded elements that still exist and are
			/// not disposed, then clears the set. Merging happens outside the lock. An element is
			/// skipped when its path is already found in changes.MostRecentMap, which is checked
			/// against what has been merged so far.
			/// </summary>
			public ApplicationPendingChangesInfo GetLockedElements()
			{
				ApplicationPendingChangesInfo changes = new ApplicationPendingChangesInfo();

				List<ConfigurationElementInfo> elements = new List<ConfigurationElementInfo>();

				lock (_syncLock)
				{
					foreach (var psuedo in _uniqueElements.Keys)
					{
						var element = _map.FindElementById(psuedo);
						if (element != null)
						{
							if(!element.IsDisposed)
								elements.Add(element);
						}
					}

					_uniqueElements.Clear();
				}
			
				foreach (var element in elements)
				{
					if (changes.MostRecentMap.FindElementByPath(element.Path) != null)
						continue;

					var partial = element.GetChanges(SyncType.Full);
					changes.Merge(partial);
				}

				return changes;
			}
		}

		protected class CachedObject
		{
			public ConfigurationBaseObject ConfigurationObject { get; set; }
			public SyncType SyncType { get; set; }
			public T Instance { get; set; }
			public int CacheVersion { get; set; }
		}

		protected partial class LoadConfigurationObjectResult
		{
			private ConfigurationBaseObject _config;
			private InstanceStatus _status;
			private bool _fromCache;

			public LoadConfigurationObjectResult()
			{
			}
		}

		/// <summary>
		/// Each entry gets a confirmation deadline one minute after it is created.
		/// VerifyUnconfirmedRevision only considers an entry once that deadline has passed.
		/// </summary>
		class UnconfirmedRevision
		{
			public long Revision;
			public bool HasDoubleCheck;
			public DateTime ConfirmationExpirationTime;

			public UnconfirmedRevision()
			{
				ConfirmationExpirationTime = DateTime.Now.AddMinutes(1);
			}
		}

		/// <summary>
		/// A value-type pair with private setters, so it can only be filled through Create. Inside
		/// this class it hides System.Tuple.
		/// </summary>
		struct Tuple<T1, T2>
		{
			public T1 Item1 { get; private set; }
			public T2 Item2 { get; private set; }

			public static Tuple<T1, T2> Create(T1 item1, T2 item2)
			{
				Tuple<T1, T2> obj = new Tuple<T1, T2>()
				{
					Item1 = item1,
					Item2 = item2
				};
				return obj;
			}
		}
		#endregion
	}
}
