/*
 * Exposes the packet manager's current package descriptor through a WCF service contract.
 * GetCurrentPackage forwards to the IPacketManager given at construction and returns its result
 * unchanged.
 */
using System.ServiceModel;
using CalnoRix.DataSchema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Utilities;
using CalnoRix.ConfigurationModels;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.Common.Utilities.Environment;
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.CommandsRequests;
using CalnoRix.ZalriVio.Instructions.DriverCommandsRequestsManager;
using CalnoRix.ZalriVio.UploaderManagement;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Core;
using CalnoRix.Core.Services;
using System;
using CalnoRix.WebServices;
using log4net;
using CalnoRix.ZalriVio.Instructions.Management;
using CalnoRix.Configuration.Storage;
using CalnoRix.ZalriVio.ServiceBus.BusAccountStorage;
using CalnoRix.ZalriVio.ServiceBus.CloudServiceBusClient;
using CalnoRix.ZalriVio.Uploader.Common.Model;
using CalnoRix.ZalriVio.Uploader.Interfaces;
using CalnoRix.ZalriVio.Uploader.Instructions.Notifications.Progress;
using CalnoRix.ZalriVio.Uploader.PlatformManagement;
using CalnoRix.Core.Lib;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.IOProvider;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using CalnoRix.ZalriVio.ClusterUploader.Security;
using CalnoRix.ZalriVio.Uploader.Common.Requests;
using CalnoRix.ZalriVio.Uploader.Entities.Db;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.B2BProvider;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

/// <summary>
/// With InstanceContextMode.Single, one instance serves every call. ConcurrencyMode.Multiple lets
/// those calls run on it at the same time, without the synchronization context. Any state added to
/// this class is therefore shared across concurrent requests, and packageManager is called from all
/// of them.
/// </summary>
[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single,
	ConcurrencyMode = ConcurrencyMode.Multiple)]
public class UploaderDriverService : IUploaderDriver
{
	private IPacketManager packageManager;

	log4net.ILog logger = LogManager.GetLogger(($"UploaderDriverService"));

	/// <summary>
	/// The manager is stored without a null check, so a null manager only shows up as a
	/// NullReferenceException on the first GetCurrentPackage call.
	/// </summary>
	public UploaderDriverService(IPacketManager packageManager)
	{
		this.packageManager = packageManager;
	}

	public ZalriVioPackageDescriptor GetCurrentPackage()
	{
		return packageManager.GetCurrentPackageInfo();
	}
}
