/*
 * Supports configuration handling with six helpers: an element dictionary keyed by element ID, a
 * path-keyed cache of child element infos, a publish context that tracks step-based progress, a
 * web-service client wrapper, a type classifier and a string hash. The publish context is driven
 * in order: ComputeTotalSteps sizes the run, Enqueue stacks each element, and then UpdatePending
 * or ImportPending drains the stack. Each of these steps adds to the same CompletedSteps counter
 * and reports progress through the shared AsyncProgress and Instance. The service client opens a
 * fresh proxy per call and copies the proxy's outgoing message size back after every call,
 * including failed ones.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Communication;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Services;
using CalnoRix.Configuration.Services.LDS;
using CalnoRix.Core.Services;
using CalnoRix.WebServices;

namespace CalnoRix.Configuration.Internal
{
	
	/// <summary>
	/// Holds element infos keyed by their ElementID, so one ID maps to at most one info.
	/// </summary>
	internal class ElementInfoDictionary : Dictionary<string, ConfigurationElementInfo>
	{
		
		public ElementInfoDictionary() : base()
		{
			
		}
		
		/// <summary>
		/// Uses the indexer rather than Add, so an info whose ID is already present replaces the
		/// old entry instead of throwing.
		/// </summary>
		internal void SetElement(ConfigurationElementInfo info)
		{
			this[info.ElementID] = info;
		}
		
		/// <summary>
		/// Removing an ID that is absent does nothing, because Dictionary.Remove just returns
		/// false.
		/// </summary>
		internal void RemoveElement(ConfigurationElementInfo info)
		{
			Remove(info.ElementID);
		}
		
	}
	
	/// <summary>
	/// Reuses element infos across calls so that asking twice for the same element path yields the
	/// same info object.
	/// </summary>
	internal class ElementInstanceCache
	{
		
		/// <summary>
		/// Accumulates every child map that produced a match, so later lookups by path hit here
		/// first.
		/// </summary>
		ConfigurationMap map;
		
		public ElementInstanceCache() : base()
		{
			this.map = new ConfigurationMap();
		}
		
		/// <summary>
		/// Returns null when creating the child does not yield an info at element.Path; nothing is
		/// cached in that case.
		/// </summary>
		public ConfigurationElementInfo GetOrCreateChild(ConfigurationElementInfo parent, System.Reflection.PropertyInfo property, ConfigurationElement element)
		{
			ConfigurationElementInfo result = this.map.FindElementByPath(element.Path);
			if (result != null)
			{
				{
					// A cached info may first have been created under another parent, so it is
					// reattached to the caller's parent before reuse.
					result.ParentElement = parent;
					return result;
				}
			}
			// Builds into a separate map, so a failed or non-matching creation leaves the shared
			// cache untouched.
			ConfigurationMap childMap = new ConfigurationMap();
			ConfigManager.CreateChildInstance(parent, property, element, childMap);
			result = childMap.FindElementByPath(element.Path);
			if (result != null)
			{
				this.map.Merge(childMap);
			}
			return result;
		}
		
	}
	
	/// <summary>
	/// Carries the state of one publish or import run, including progress counters shared by the
	/// enqueue and drain phases.
	/// </summary>
	internal class LDSPublishContext
	{
		
		ConfigurationBaseObject config;
		
		LDSProductElement product;
		
		AsyncActionInfo asyncProgress;
		
		LDSInstance instance;
		
		int requestId;
		
		string checksum;
		
		int newVersion;
		
		/// <summary>
		/// Each element counts twice, once when enqueued and once when drained. ComputeTotalSteps
		/// sets this to twice the subtree size so that a full run ends near 100.
		/// </summary>
		public int TotalSteps = 0;
		
		public int CompletedSteps = 0;
		
		public Dictionary<LDSConfigElement, ConfigurationElement> ElementMap = new Dictionary<LDSConfigElement, ConfigurationElement>();
		
		/// <summary>
		/// A stack, so pending elements are updated or imported in the reverse of the order they
		/// were enqueued.
		/// </summary>
		Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>> pendingElements = new Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>>();
		
		public LDSPublishContext() : base()
		{
			
		}
		
		public ConfigurationBaseObject Config
		{
			get
			{
				return config;
			}
			set
			{
				config = value;
			}
		}
		
		public LDSProductElement oProduct
		{
			get
			{
				return product;
			}
			set
			{
				product = value;
			}
		}
		
		public AsyncActionInfo AsyncProgress
		{
			get
			{
				return asyncProgress;
			}
			set
			{
				asyncProgress = value;
			}
		}
		
		public LDSInstance Instance
		{
			get
			{
				return instance;
			}
			set
			{
				instance = value;
			}
		}
		
		public int RequestId
		{
			get
			{
				return requestId;
			}
			set
			{
				requestId = value;
			}
		}
		
		public string Checksum
		{
			get
			{
				return checksum;
			}
			set
			{
				checksum = value;
			}
		}
		
		/// <summary>
		/// Counts the first of the element's two steps. AsyncProgress must be set first whenever
		/// TotalSteps is non-zero, because UpdatePending reads it.
		/// </summary>
		public void Enqueue(LDSConfigElement ldsElement, ConfigurationElement element)
		{
			this.pendingElements.Push(new KeyValuePair<LDSConfigElement, ConfigurationElement>(ldsElement, element));
			++this.CompletedSteps;
			if (UpdateProgress())
			{
				{
					ReportProgress();
				}
			}
		}
		
		/// <summary>
		/// Without an Instance, progress is kept only in AsyncProgress and nothing is committed.
		/// </summary>
		private void ReportProgress()
		{
			if (this.Instance == null)
			{
				return;
			}
			this.Instance.PublishProgress = this.AsyncProgress.Progress;
			this.Instance.CommitChanges();
		}
		
		public int iNewVersion
		{
			get
			{
				return newVersion;
			}
			set
			{
				newVersion = value;
			}
		}
		
		/// <summary>
		/// Returns true only when the percentage moved by more than 2 points, which limits how
		/// often ReportProgress commits. Example: TotalSteps 200, CompletedSteps 7 gives 700/200 =
		/// 3; against a stored 0 the gap is 3, so Progress becomes 3 and the method returns true.
		/// </summary>
		public bool UpdateProgress()
		{
			// Guards the division below; with no total computed, progress is never reported.
			if (this.TotalSteps == 0)
			{
				return false;
			}
			int progress = this.CompletedSteps * 100 / this.TotalSteps;
			if (Math.Abs(progress - this.AsyncProgress.Progress) > 2)
			{
				this.AsyncProgress.Progress = progress;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Must run after Config is set and before enqueuing, or the percentages are computed
		/// against a zero total and never reported.
		/// </summary>
		public void ComputeTotalSteps()
		{
			TotalSteps = 0;
			if (this.Config.RootElement != null)
			{
				this.TotalSteps = this.Config.RootElement.CountSubTreeSize() * 2;
			}
		}
		
		/// <summary>
		/// Drains the stack completely, calling Update on each element with its paired
		/// ConfigurationElement.
		/// </summary>
		internal void UpdatePending()
		{
			while (this.pendingElements.Count > 0)
			{
				KeyValuePair<LDSConfigElement, ConfigurationElement> pair = this.pendingElements.Pop();
				// The using disposes each element even when Update throws.
				using (LDSConfigElement elem = pair.Key)
				{
					ConfigurationElement parentElement = pair.Value;
					try
					{
						{
							elem.Update(parentElement);
						}
					}
					catch (Exception exc)
					{
						// A failed element is logged and skipped, so one bad element does not stop
						// the rest of the run.
						ConfigurationLDSServiceProvider.log.Error(string.Format("Error updating element {0}", parentElement.Path), exc);
					}
				}
				// Counts the element's second step whether or not Update succeeded.
				++this.CompletedSteps;
				if (UpdateProgress())
				{
					{
						ReportProgress();
					}
				}
			}
		}
		
		/// <summary>
		/// Same draining loop as UpdatePending, but calls Import instead of Update; failures are
		/// logged with the same message.
		/// </summary>
		internal void ImportPending()
		{
			while (this.pendingElements.Count > 0)
			{
				KeyValuePair<LDSConfigElement, ConfigurationElement> pair = this.pendingElements.Pop();
				using (LDSConfigElement elem = pair.Key)
				{
					ConfigurationElement parentElement = pair.Value;
					try
					{
						{
							elem.Import(parentElement);
						}
					}
					catch (Exception exc)
					{
						ConfigurationLDSServiceProvider.log.Error(string.Format("Error updating element {0}", parentElement.Path), exc);
					}
				}
				++this.CompletedSteps;
				if (UpdateProgress())
				{
					{
						ReportProgress();
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Wraps the configuration web service: each operation creates, uses and disposes its own
	/// proxy, so no connection state is kept between calls.
	/// </summary>
	internal class ConfigurationServiceClient : IConfigurationService, ISupportProxy, ITrackSoapMessageSize, ISuppressStatusFailures
	{
		
		string address;
		
		int defaultTimeout;
		
		int applySettingsTimeout;
		
		int checkStatusTimeout;
		
		int statusRetries;
		
		int lastOutgoingMessageSize = 0;
		
		/// <summary>
		/// Sets the default, apply, status and retry values. Callers may change them afterwards
		/// through the public setters.
		/// </summary>
		public ConfigurationServiceClient(string address) : base()
		{
			this.Address = address;
			this.DefaultTimeout = 100000;
			this.ApplySettingsTimeout = 150000;
			this.CheckStatusTimeout = 30000;
			this.StatusRetries = 3;
		}
		
		public string Address
		{
			get
			{
				return address;
			}
			private set
			{
				address = value;
			}
		}
		
		public int DefaultTimeout
		{
			get
			{
				return defaultTimeout;
			}
			set
			{
				defaultTimeout = value;
			}
		}
		
		public int ApplySettingsTimeout
		{
			get
			{
				return applySettingsTimeout;
			}
			set
			{
				applySettingsTimeout = value;
			}
		}
		
		public int CheckStatusTimeout
		{
			get
			{
				return checkStatusTimeout;
			}
			set
			{
				checkStatusTimeout = value;
			}
		}
		
		public int StatusRetries
		{
			get
			{
				return statusRetries;
			}
			set
			{
				statusRetries = value;
			}
		}
		
		/// <summary>
		/// Adds 30000 for every full 500 changes and caps the result at 300000. Example: 1200
		/// changes gives 2 blocks, so 150000 + 60000 = 210000; 5000 changes gives 150000 + 300000,
		/// which is capped to 300000.
		/// </summary>
		int GetApplyTimeout(int changeCount)
		{
			int timeout = this.ApplySettingsTimeout;
			int numBlocks = changeCount / 500;
			numBlocks *= 30000;
			timeout += numBlocks;
			if (timeout > 300000)
			{
				timeout = 300000;
			}
			return timeout;
		}
		
		/// <summary>
		/// The flag for default credentials is set first, and the controller's credentials are
		/// assigned after it when present, so they are the last ones set on the proxy.
		/// </summary>
		ConfigurationWSClient CreateProxy()
		{
			ConfigurationWSClient proxy = new ConfigurationWSClient();
			proxy.Url = this.Address;
			proxy.UseDefaultCredentials = true;
			proxy.Timeout = DefaultTimeout;
			if (WebServicesController.Controller.ServiceCredentials != null)
			{
				proxy.Credentials = WebServicesController.Controller.ServiceCredentials;
			}
			return proxy;
		}
		
		/// <summary>
		/// As in every operation here, the finally block records the proxy's outgoing size before
		/// disposal, even when the call throws.
		/// </summary>
		public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					{
						return proxy.Upgrade(request);
					}
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					{
						return proxy.GetLatestVersion(version);
					}
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					// Status checks replace the default timeout with the shorter
					// CheckStatusTimeout.
					proxy.Timeout = this.CheckStatusTimeout;
					return proxy.GetPendingUpdatesStatus(version);
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					{
						return proxy.GetPendingUpdates(version);
					}
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					// The apply timeout grows with changes.ChangeCount.
					proxy.Timeout = GetApplyTimeout(changes.ChangeCount);
					// Overrides the DefaultTimeout that CreateProxy set.
					return proxy.ApplyChanges(changes);
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest version)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					{
						return proxy.QueryAsyncProgress(version);
					}
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
		{
			using (ConfigurationWSClient proxy = CreateProxy())
			{
				try
				{
					{
						return proxy.UpgrateConfigurationVersion(request);
					}
				}
				finally
				{
					LastOutgoingMessageSize = proxy.LastOutgoingMessageSize;
				}
			}
		}
		
		void ISupportProxy.RefreshProxy(ProxySettings settings)
		{
			;
		}
		
		public int LastOutgoingMessageSize
		{
			get
			{
				return lastOutgoingMessageSize;
			}
			private set
			{
				lastOutgoingMessageSize = value;
			}
		}
		
		public void RecordLastOutgoingMessageSize(int size)
		{
			;
		}
		
	}
	
	internal static class ObjectTypeCodeHelper
	{
		
		/// <summary>
		/// A null value has no type to inspect, so it maps to None.
		/// </summary>
		public static CalnoRix.Configuration.Security.ObjectTypeCode GetTypeCode(object value)
		{
			if (value == null)
			{
				return CalnoRix.Configuration.Security.ObjectTypeCode.None;
			}
			return GetTypeCode(value.GetType());
		}
		
		/// <summary>
		/// Classifies a type by matching the string form of its GUID against a fixed table. A type
		/// absent from the table becomes Enum if it is an enum, otherwise Object.
		/// </summary>
		public static CalnoRix.Configuration.Security.ObjectTypeCode GetTypeCode(Type type)
		{
			switch (type.GUID.ToString())
			{
				case "206daf34-5ba5-3504-8a19-d57699561886": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Int16;
				}
				case "a310fadd-7c33-377c-9d6b-599b0317d7f2": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Int32;
				}
				case "23d4a35b-c997-3401-8372-736025b17744": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Single;
				}
				case "0f4f147f-4369-3388-8e4b-71e20c96f9ad": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Double;
				}
				case "296afbff-1b0b-3ff5-9d6c-4e7e599f8b57": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.String;
				}
				case "c3008e12-9b16-36ec-b731-73257f25be7a": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Boolean;
				}
				case "9b957340-adba-3234-91ea-46a5c9bff530": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Byte;
				}
				case "ca2bcdb4-3a7e-33e8-80ed-d32475adef33": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.SByte;
				}
				case "0f0928b7-11dd-31dd-a0d5-bb008ae887bf": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.UInt16;
				}
				case "4f854e40-af6d-3d30-860a-e9722c85e9a3": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.UInt32;
				}
				case "ad1cecf5-5fad-3ecf-ad89-2febd6521fa9": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Int64;
				}
				case "62ad7d6b-52cc-3ed4-a20d-1a32ef6bf1da": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.UInt64;
				}
				case "c48bfdf5-a271-384b-bf13-bd21d931c1bf": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.DateTime;
				}
				case "94942670-4acf-3572-92d1-0916cd777e00": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.TimeSpan;
				}
				case "6ee96102-3657-3d66-867a-26b63aaaaf78": 
				{
					return CalnoRix.Configuration.Security.ObjectTypeCode.Char16;
				}
				default: 
				{
					if (type.IsEnum)
					{
						{
							return CalnoRix.Configuration.Security.ObjectTypeCode.Enum;
						}
					}
					return CalnoRix.Configuration.Security.ObjectTypeCode.Object;
				}
			}
		}
		
		/// <summary>
		/// True for the eleven numeric and string codes listed. Boolean, DateTime, TimeSpan,
		/// Char16, Enum, Object and None, the last for null, all give false.
		/// </summary>
		public static bool IsSimpleType(object value)
		{
			CalnoRix.Configuration.Security.ObjectTypeCode code = GetTypeCode(value);
			switch (code)
			{
				case CalnoRix.Configuration.Security.ObjectTypeCode.Int16: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.Int32: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.Single: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.Double: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.String: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.SByte: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.Byte: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.UInt16: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.UInt32: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.Int64: 
				case CalnoRix.Configuration.Security.ObjectTypeCode.UInt64: 
				{
					return true;
				}
				default: 
				{
					return false;
				}
			}
		}
		
	}
	
	internal sealed class StringHasher
	{
		
		/// <summary>
		/// Computes an FNV-1a style 32-bit hash: starting from the offset value, each UTF-16 char
		/// is XORed in and the result multiplied by the prime.
		/// </summary>
		internal static uint ComputeHash(string value)
		{
			uint hash = default(uint);
			// A null string hashes to 0, while an empty string returns the starting value
			// unchanged.
			if (value != null)
			{
				hash = (uint)2166136261;
				for (int i = 0; i < value.Length; i++)
				{
					// The multiplication wraps modulo 2^32 in the default unchecked context, so
					// long strings never overflow with an exception.
					hash = ((uint)value[i] ^ hash) * (uint)16777619;
				}
			}
			return hash;
		}
		
	}
	
}
