/*
 * Serves one site connection channel. SetupSource hooks an information source's deploy, settings,
 * snapshot, event, error and close callbacks to a new per-connection context. Snapshots become
 * record events that go, inside the caller's transaction, to HandleExtensionsEvents. On
 * disconnect, the code removes the collected delivery-group folders and blanks source names,
 * counters, the connection flag and collection metadata in one transaction. The deliveryGroupIds
 * set is shared state and is locked while it is drained.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
	public partial class XDSourceEventHandler :
		AgentsManagement.InformationSources.BackwardCompatibilitySupport,
		IExtensionSourceEventHandler
	{
		#region members
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private IRecordsDB recordsDb;
		private IRepositoryTree repositoryTree;

		/// <summary>
		/// Case-insensitive set of delivery group ids. They are removed as volatile folders on
		/// disconnect, and the set itself is the lock object.
		/// </summary>
		HashSet<string> deliveryGroupIds;
		
		private readonly IBaseWeightCalculator baseWeightCalculator;
		private readonly AgentsManagement.WeightCalculation.IMonitorWeightServiceManager monitorWeightServiceManager;
		private readonly IComputersComponent computersComponent;
		private readonly ISystemClock clock;
		private readonly IAppInstancesUpdatesReporter appInstancesReporter;
		private readonly IOrganizationSettingsComponent organizationSettingsComponent;

		private TimeSpan AppInstanceEndStabilityThreshold
		{
			get
			{
				// Falls back to 10 minutes when there are no organization settings or the value is
				// null.
				return organizationSettingsComponent.OrganizationSettings?.CitrixAppInstanceEndDateStabilityThreshold
					?? TimeSpan.FromMinutes(10);
			}
		}

		/// <summary>
		/// This is null whenever Channel is not a site connection. IsObviNexConnection is then
		/// false, not an exception.
		/// </summary>
		private paXDSiteConnection DefaultSite => Channel as paXDSiteConnection;

		/// <summary>
		/// Comparing with true maps both a non-site channel and a null flag to false.
		/// </summary>
		private bool IsObviNexConnection => DefaultSite?.IsObviNex == true;

		private IExtensionConnectionRecord channel;
		public IExtensionConnectionRecord Channel
		{
			get { return channel; }
			protected set { channel = value; }
		}

		/// <summary>
		/// Only the last five dependencies are null-checked. The connection passed in becomes
		/// Channel, so DefaultSite is non-null whenever a non-null site is passed.
		/// </summary>
		public XDSourceEventHandler(
			IRecordsDB recordsDB,
			IRepositoryTree repositoryTree,
			paXDSiteConnection xdSiteConnection,
			IBaseWeightCalculator weightCalculator,
			AgentsManagement.WeightCalculation.IMonitorWeightServiceManager monitorWeightServiceManager,
			IComputersComponent computersComponent,
			ISystemClock systemClock,
			IAppInstancesUpdatesReporter appInstancesUpdatesReporter,
			IOrganizationSettingsComponent organizationSettingsComponent)
		{
			recordsDb = recordsDB;
			this.repositoryTree = repositoryTree;
			Channel = xdSiteConnection;
			deliveryGroupIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			baseWeightCalculator = weightCalculator;
			this.monitorWeightServiceManager = monitorWeightServiceManager
				?? throw new ArgumentNullException(nameof(monitorWeightServiceManager));
			this.computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
			clock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
			appInstancesReporter = appInstancesUpdatesReporter ?? throw new ArgumentNullException(nameof(appInstancesUpdatesReporter));
			this.organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
		}
		#endregion

		#region methods
		/// <summary>
		/// Each call builds its own context, so per-connection state lives in that context and not
		/// in this handler. The source must be non-null, because its Connection is read before the
		/// callbacks are registered.
		/// </summary>
		public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
		{
			var context = new AgentConnectionContext();
			context.ChannelState = state;
			context.Owner = this;
			context.InformationSource = source;
			context.Connection = context.InformationSource.Connection;
			// Every callback is bound to this context instance. Errors go to the channel state
			// rather than to the context.
			context.InformationSource
				.OnDeploy(context.OnInstallingExtension)
				.OnSettingsChangedRequest(context.OnSettingsChanged)
				.OnSnapshot(context.ProcessSnapshotAsync)
				.OnEvents(context.OnEvents3)
				.OnError(context.ChannelState.HandleConnectionError)
				.OnClose(context.OnDisconnected);
		}

		public virtual void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
		{
			// channelInfo.Record must be a paXDSiteConnection, or the next line dereferences null.
			var siteRecord = channelInfo.Record as paXDSiteConnection;
			// ToList takes the supported containers once, before any updates are queued.
			var containers = siteRecord.Children.Values.OfType<paXDContainer>().Where(DelegateCache.Instance.IsSupportedFolderType).ToList();

			var volatileFolders = new List<string>();
			// Copying and clearing under the lock lets folder removal run outside it on a fixed
			// list, and leaves the set empty for the next connection.
			lock (deliveryGroupIds)
			{
				volatileFolders.AddRange(deliveryGroupIds); // because many events can come in and update the list, we need to lock as it is not thread safe
				deliveryGroupIds.Clear();
			}

			repositoryTree.RemoveVolatileFolders(volatileFolders, transaction, true);

			// update source name
			var record = new ZalriVioRecordData(Channel.EntityName, Channel.ID);
			record.AddOrUpdateProperty("SourceName", string.Empty);
			transaction.Update(record);

			foreach (var child in containers)
			{
				var childRecord = new ZalriVioRecordData(child.EntityName, child.ID);
				childRecord.AddOrUpdateProperty("SourceName", string.Empty);
				// Child containers get blank source names and reset counters, like the site.
				ResetCounters(childRecord);
				transaction.Update(childRecord);
			}

			// A fresh record object for the site, separate from the SourceName update above.
			record = new ZalriVioRecordData(siteRecord.EntityName, siteRecord.ID);
			ResetCounters(record);
			record.AddOrUpdateProperty("IsConnected", false);
			// Reset collection times on disconnect.
			record.AddOrUpdateProperty("CVADLastSuccessfulDataCollection", null);
			record.AddOrUpdateProperty("CVADLastFullDataCollection", null);
			record.AddOrUpdateProperty("CVADLastIncrementalDataCollection", null);
			record.AddOrUpdateProperty("CVADLastErrorDataCollection", null);
			record.AddOrUpdateProperty("CVADDataCollectionMachine", null);
			record.AddOrUpdateProperty("CVADErrorsPerEntityStats", null);
			record.AddOrUpdateProperty("HzDCMachine", null);
			record.AddOrUpdateProperty("HzDCConnectionServer", null);
			record.AddOrUpdateProperty("HzDCLastCycleErrors", null);
			record.AddOrUpdateProperty("HzDCLastCSFailover", null);
			transaction.Update(record);
		}

		/// <summary>
		/// By default a snapshot is synced only when the channel has channel info. Subclasses may
		/// override this.
		/// </summary>
		protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state) => state.ChannelInfo != null;

		/// <summary>
		/// When isInitialSnapshot is false, every record in the snapshot becomes an added event.
		/// When it is true, the snapshot is compared with the records stored for this source.
		/// </summary>
		private void BuildSnapshotEvents(ExtensionSourceChannelState state, ComputerSnapshot snapshot, DBTransaction transaction, bool isInitialSnapshot)
		{
			var collection = new RecordEventCollection();
			if (!isInitialSnapshot)
			{
				collection.Events.AddMany(snapshot.ExtentionData.SelectMany(DelegateCache.Instance.GetRecords, DelegateCache.Instance.CreateAddedEvent));
			}
			else
			{
				var diff = new RecordDiffContext();
				// Keys are record ids compared case-insensitively. Two ids that differ only by
				// case would make ToDictionary throw.
				diff.PreviousRecords = recordsDb.GetInformationSourceRecords(Channel.oGuid)
					.ToDictionary<paRecord, string>(DelegateCache.Instance.GetRecordId, StringComparer.InvariantCultureIgnoreCase);
				diff.CurrentRecords = snapshot.ExtentionData
					.SelectMany(DelegateCache.Instance.GetTableRecords, DelegateCache.Instance.PassThroughRecord)
					.ToDictionary<ZalriVioRecordData, string>(DelegateCache.Instance.GetRecordId, StringComparer.InvariantCultureIgnoreCase);

				// Each current record yields one change event, so a snapshot of 3 records gives 3
				// change events. Stored records that pass diff.IsNewRecord yield further events
				// through CreateRecordEvent.
				var changeEvents = diff.CurrentRecords.Select(diff.CreateChangeEvent);
				var removedEvents = diff.PreviousRecords.Where(diff.IsNewRecord).Select(DelegateCache.Instance.CreateRecordEvent);
				collection.Events.AddMany(changeEvents);
				collection.Events.AddMany(removedEvents);
			}

			// Both branches hand their events to the same handler inside the caller's transaction.
			HandleExtensionsEvents(state, collection, transaction, true);
		}
		#endregion
	}
}
