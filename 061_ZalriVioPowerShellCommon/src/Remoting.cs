using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace ZalriVio.PowerShell.Common
{
	public class Consts
	{
		public const string JsonExtension = "json";
		public const string CsvExtension = "csv";
		//service Uris web services endpoints
		public static string CONFIGURATION_SERVICE_URI = @"net.pipe://localhost/ZalriVio/ConfigurationService";
		public static string QUERY_MONITOR_SERVICE_URI = @"net.pipe://localhost/ZalriVio/QueryMonitorService";
		public static string ACTIONS_MANAGE_SERVICE_URI = @"net.pipe://localhost/ZalriVio/ActionsManageService";
		public static string PARTITIONS_MANAGE_SERVICE_URI = @"net.pipe://localhost/ZalriVio/PartitionsManageService";
		public static string UM_SHADOWACCOUNTS_SERVICE_URI = @"net.pipe://localhost/ZalriVio/UmShadowAccountsService";
		public static string IDENTITIES_SERVICE_URI = @"net.pipe://localhost/ZalriVio/IdentitiesService";
		public static string SETUP_SERVICE_URI = @"net.pipe://localhost/ZalriVio/setup";
		public static string OBSERVABLE_TRIGGER_SERVICE_URI = @"net.pipe://localhost/ZalriVio/TriggerService";
	}

	/// <summary>
	/// ServiceHost(this, uri) takes a ready-made instance, and WCF accepts that only with
	/// InstanceContextMode.Single. ConcurrencyMode.Single then serializes calls, so the
	/// dictionaries below are never read by two calls at once.
	/// </summary>
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
	public class ZalriVioRemoting : IZalriVioRemoting
	{
		ServiceHost host;
		ServiceEndpoint mainEP;

		#region Interface
		/// <summary>
		/// Opens named pipe through which PowerShell object can access inside services
		/// </summary>
		public void Open()
		{
			// If opening fails, host and mainEP are both left null. OpenService then throws
			// InvalidOperationException instead of using a half-opened endpoint.
			try
			{
				Binding b = CreateZalriVioRemotingBinding();
				Uri uri = new Uri(GetUri(b, Process.GetCurrentProcess().Id));
				host = new ServiceHost(this, uri); //this binded to service IZalriVioRemoting
				mainEP = host.AddServiceEndpoint(typeof(IZalriVioRemoting), b, uri);
				host.Open();
			}
			catch (Exception)
			{
				// Cannot be reached from client side => Not necessary to log
				host = null;
				mainEP = null;
			}
		}

		/// <summary>
		/// Get URI from binding executable and PID
		/// </summary>
		/// <param name="b">Connectio binding INFO</param>
		/// <param name="pid">PID of the process</param>
		/// <returns></returns>
		public static string GetUri(Binding b, int pid)
		{
			// The host is always "localhost", because named pipes are machine-local.
			return string.Format("{0}://{1}/{2}/{3}", b.Scheme, "localhost", pid, b.Name);
		}

		/// <summary>
		/// Formats a fully-qualified DNS name for the local computer.
		/// </summary>
		/// <returns></returns>
		protected static string GetFQDN()
		{
			IPGlobalProperties props = IPGlobalProperties.GetIPGlobalProperties();
			return string.Format("{0}.{1}", props.HostName, props.DomainName);
		}


		/// <summary>
		/// Builds the base ZalriVio remoting binding.
		/// </summary>
		/// <returns></returns>
		public static NetNamedPipeBinding CreateZalriVioRemotingBinding()
		{
			NetNamedPipeBinding b = PowerShellUtils.PipeBinding;
			b.Security.Mode = NetNamedPipeSecurityMode.Transport;
			NetNamedPipeBinding result = b;
			// Ten minutes for every timeout, so long-running script calls are not cut off. The
			// same binding also drives every service opened through OpenService.
			b.ReceiveTimeout = b.SendTimeout = b.OpenTimeout = b.CloseTimeout = TimeSpan.FromMinutes(10);
			// The binding name becomes the last segment of the URI in GetUri, so changing it
			// changes the endpoint address.
			b.Name = "Main";
			return result;
		}

		/// <summary>
		/// Returns information on the services that have been registered with ZalriVio remoting.
		/// </summary>
		/// <returns></returns>
		public ZalriVioServiceContent GetServiceContent()
		{
			ZalriVioServiceContent content = new ZalriVioServiceContent();
			content.Services = new Collection<ZalriVioServiceDescriptor>();
			//For each external services in object registered. Uses currently singleton objects  
			foreach (ZalriVioExternalService sitem in services.Values)
				content.Services.Add(new ZalriVioServiceDescriptor(sitem));
			return content;
		}

		/// <summary>
		/// Only callers in the Administrators role may open an internal service. Any other caller
		/// gets a SecurityException before the body runs.
		/// </summary>
		[PrincipalPermission(SecurityAction.Demand, Role = @"Administrators")]
		public void OpenService(ZalriVioServiceDescriptor desc)
		{
			if (mainEP == null)
				throw new InvalidOperationException("Main endpoint wasn't opened.");
			ZalriVioExternalService service;
			// Services are found by the Guid handed out in GetServiceContent, not by name.
			if (!services.TryGetValue(desc.Id, out service))
				throw new ArgumentException("Service does not exist.");
			service.OpenService(mainEP);
		}
		#endregion

		Dictionary<Guid, ZalriVioExternalService> services = new Dictionary<Guid, ZalriVioExternalService>();
		Dictionary<string, ZalriVioExternalService> byName = new Dictionary<string, ZalriVioExternalService>();

		/// <summary>
		/// Register assigns a fresh Guid on every call. If the same type is registered twice,
		/// byName points to the newest entry, while services still holds both entries.
		/// </summary>
		public void Register(Type serviceType, object service)
		{
			ZalriVioExternalService item = new ZalriVioExternalService();
			item.Id = Guid.NewGuid();
			item.Name = serviceType.FullName;
			item.ServiceType = serviceType;
			item.Service = service;
			// The key is the type's FullName, which is what both GetService overloads look up.
			byName[item.Name] = item;
			services[item.Id] = item;
		}

		/// <summary>
		/// <para>Gets a service that has been registered with ZalriVio remoting by its type</para>
		/// </summary>
		/// <param name="serviceType">Type of service object to be retrieved from pipe object</param>
		public ZalriVioServiceDescriptor GetService(string serviceType)
		{
			if (string.IsNullOrEmpty(serviceType))
				return null;
			ZalriVioExternalService found;
			if (!byName.TryGetValue(serviceType, out found))
				return null;
			return new ZalriVioServiceDescriptor(found);
		}

		/// <summary>
		/// Gets a service that has been registered with ZalriVio remoting by its type
		/// </summary>
		/// <typeparam name="T">Type to get from pipe instance object</typeparam>
		public T GetService<T>()
		{
			string key = typeof(T).FullName;
			ZalriVioExternalService found;
			if (!byName.TryGetValue(key, out found))
				return default(T);
			// Returns default(T) rather than throwing when the stored object is not a T, for
			// example when it was registered under an interface it does not implement.
			if (!(found.Service is T))
				return default(T);
			return (T)found.Service;
		}
	}

	/// <summary>
	/// Describes the internals of a single external service
	/// </summary>
	[DataContract]
	public class ZalriVioServiceDescriptor
	{
		public ZalriVioServiceDescriptor()
		{
		}

		public ZalriVioServiceDescriptor(ZalriVioExternalService svc)
		{
			Id = svc.Id;
			Name = svc.Name;
		}

		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public string Name { get; set; }
	}

	/// <summary>
	/// Keeps the internals of a single external service
	/// </summary>
	[DataContract]
	public class ZalriVioExternalService
	{
		object syncRoot = new object();

		public ServiceHost Host;

		public Guid Id { get; set; }

		public string Name { get; set; }

		public Type ServiceType { get; set; }

		public object Service { get; set; }

		public bool IsOpened { get; set; }

		/// <summary>
		/// This call is idempotent. While the service is open, repeated calls return without
		/// building a second host.
		/// </summary>
		internal void OpenService(ServiceEndpoint main)
		{
			//When accessing shared resources, use the SyncRoot object for locking instead of locking the collection directly.
			lock (syncRoot)
			{
				if (IsOpened)
					return;

				// Host objects should not be reused.
				Host = new ServiceHost(Service);
				Host.AddServiceEndpoint(ServiceType, main.Binding, string.Format("{0}/{1}", main.Address, Id));
				Host.Open();
				// The handler is attached only after Open succeeds. If Open throws, IsOpened stays
				// false and a later call can retry.
				Host.Closed += Host_Closed;
				IsOpened = true;
			}
		}

		void Host_Closed(object sender, EventArgs e)
		{
			lock (syncRoot)
			{
				((ServiceHost)sender).Closed -= Host_Closed;
				// A host that closes after being replaced must not clear the newer host's state,
				// so state is reset only when the closing host is the current one.
				if ((object)Host == sender)
				{
					Host = null;
					IsOpened = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns information on external services hosted by ZalriVio.
	/// </summary>
	[DataContract]
	public class ZalriVioServiceContent
	{
		[DataMember]
		public Collection<ZalriVioServiceDescriptor> Services { get; set; }
	}

}
