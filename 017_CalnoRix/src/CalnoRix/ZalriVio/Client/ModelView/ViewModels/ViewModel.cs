/*
 * Keeps a view's record collection in step with a data model by buffering model events and
 * applying them in batches. The constructor registers reset, add, remove and update handlers on
 * the context's model. Each handler checks idxMembers and enqueues into bufferProcessor under
 * _syncRoot. UpdateCache swaps that buffer for an empty one and replays it through AddToModel,
 * RemoveFromModel and UpdateModel, raising CommitingChanges before and ChangesCommited after.
 * _syncRoot guards the member index and buffer, while _eventsSyncRoot serializes event raising,
 * data-source reads and Destroy.
 */
namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Diagnostics;
	using System.Threading.Tasks;
	using CalnoRix.General;
	using CalnoRix.Collections;
	using Observables;
	using CalnoRix.ZalriVio.Schema;
	using Client.Records;
	using CalnoRix.Perf.Reporting;
	using Schema.Properties;
	using Interactive;
	using Components;
		
	public abstract class ViewModel : IDisposable
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ModelView.ViewModel");

		private Guid _key;
		private ViewContext _context;
		/// <summary>
		/// Set by this class to "Created", "Active", "Faulted" or "Destroyed".
		/// </summary>
		private string _state;
		/// <summary>
		/// True only when the descriptor's table is "Events"; it turns on per-record verbose
		/// logging during flushes.
		/// </summary>
		private bool _verbose;

		private bool _disposed;
		/// <summary>
		/// Guards idxMembers and the bufferProcessor reference, which UpdateCache replaces. Callers
		/// outside the class can hold it through EnterCriticalSection.
		/// </summary>
		private object _syncRoot;
		/// <summary>
		/// Serializes CommitingChanges, ChangesCommited and BindingCompleted raising, GetDataSource
		/// and Destroy, so a data-source read never interleaves with a notification.
		/// </summary>
		private object _eventsSyncRoot = new object();

		private ModelEventsBuffer buffer;
		/// <summary>
		/// Only read or replaced under _syncRoot, because UpdateCache swaps in a new instance while
		/// model events keep arriving.
		/// </summary>
		private OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate> bufferProcessor;

		/// <summary>
		/// Holds only records for which AddToModel returned non-null. Update and remove events for
		/// guids missing here are ignored at flush time.
		/// </summary>
		private Dictionary<Guid, RecordMemberInfo> idxMembers;

		protected abstract object GetDataSourceInternal();
		protected abstract void UpdateModel(RecordMemberInfo info, ViewRecord record);
		/// <summary>
		/// A null result means the record is not tracked, so it is never indexed.
		/// </summary>
		protected abstract RecordMemberInfo AddToModel(ViewRecord record);

		public abstract object GetRecordValue(object dataBound, string propertyName);
		public abstract paRecord GetRecord(object dataBound);
		public abstract void OnSelectionChanged(object dataBound);
		public abstract void RemoveFromSelection();
		public abstract void ClearSelection();

		private bool _isEmpty;

		public Guid Key
		{
			get => _key;
			private set => _key = value;
		}

		public ViewContext Context 
		{
			get => _context;
			set => _context = value;
		}

		public string State
		{
			get => _state;
			private set => _state = value;
		}

		protected ViewDescriptor _descriptor => Context.Descriptor;

		/// <summary>
		/// Drops updates for non-members at once, then merges the dirty properties into the
		/// member's property cache before deciding whether to enqueue the update.
		/// </summary>
		private void HandleUpdate(ViewRecordUpdate update)
		{
			var record = update.Record;
			RecordMemberInfo info;

			lock(this._syncRoot) 
			{ 
				if (this.idxMembers.TryGetValue(record.recordGuid, out info) == false)
				{
					return;
				}
			}
				
			// Runs even when the update is not enqueued, so a later flush of an already pending
			// record still sees these property values.
			info.PropertyCache.EnqueuePropertyUpdates(update.DirtyProperties, record.Properties);

			// Optimization
			// If the record is already pending for update or has no dirty properties,
			// it is only forwarded to the MVC when it carries filter information
			if (info.PropertyCache.IsPendingUpdate || info.PropertyCache.IsDirty == false)
			{
				if (record.HasFilterInformation == false )
				{
					return;
				}

				info.PropertyCache.IsPendingUpdate = true; 
			}

			lock (this._syncRoot) 
			{ 
				this.bufferProcessor.EnqueueUpdate(update); 
			}
		}
			
		private void HandleRemove(ViewRecord record)
		{
			lock (this._syncRoot) { this.bufferProcessor.EnqueueRemove(record); }
		}

		/// <summary>
		/// Reconciles a full snapshot of records against the current members: absent members are
		/// removed, new records added and existing ones updated.
		/// </summary>
		private void HandleReset(IEnumerable<ViewRecord> records)
		{
			lock(_syncRoot)
			{ 
				// This is the only path that calls CompleteBinding. Because it runs with _syncRoot
				// held, BindingCompleted handlers run inside both locks.
				if (this.idxMembers.Count == 0)
				{
					// Optimization
					// If the MVP doesn't have any members, 
					// we can avoid serching for the records and just add them all
							
					records.ForEach((r) => { this.bufferProcessor.EnqueueAdd(r); });

					this.CompleteBinding();
				}
				else 
				{
					// ToDictionary throws ArgumentException if two incoming records share a guid,
					// which aborts the reset before anything is enqueued.
					var idxCommingRecords = records.ToDictionary(r => r.recordGuid);
				
					// Search for members missing from the comming records so they are enqueued for removal
					var cFolders = 
					this.idxMembers.Keys
						.Where(k => !idxCommingRecords.ContainsKey(k))  // Get me all keys not coming in comming records
						.Select( k => new ViewRecord() { recordGuid = k } ); // Project into "fake" records containing only a guid

					// Create a dummy records on a lazy fashion to be removed from the underlying model
					cFolders.ForEach((r) => { this.bufferProcessor.EnqueueRemove(r); });

					// Traverse the collection of comming records and try to merge with
					// the current model collection
					foreach (var record in records)
					{
						RecordMemberInfo info;

						// Search for the record in the model to see if it already exists
						if (this.idxMembers.TryGetValue(record.recordGuid, out info) == false)
						{
							// Is a new member, going to be added to the model in a Lazy fashion
							this.bufferProcessor.EnqueueAdd(record);
						}
						else
						{
							// Treats every property of an existing member as dirty, because a
							// reset carries no change list.
							var update = new ViewRecordUpdate
							{
								Record          = record        ,
								DirtyProperties = record.Properties.Keys
							};

							info.PropertyCache.EnqueuePropertyUpdates(update.DirtyProperties, record.Properties);
							info.PropertyCache.IsPendingUpdate = true;

							// Is a member, update information on model in a lazy fashion 
							this.bufferProcessor.EnqueueUpdate(update);
						}
					}
				} // else

			} // lock
		} // Handle Reset

		private void HandleAdd(ViewRecord record)
		{
			lock(this._syncRoot) 
			{ 
				this.bufferProcessor.EnqueueAdd(record); 
			}
		}

		protected virtual void OnBindingCompleted()
		{
		}

		/// <summary>
		/// Must be paired with ExitCriticalSection on the same thread. Monitor is reentrant, so
		/// nesting is allowed, but Exit throws SynchronizationLockException if the thread does not
		/// hold the lock.
		/// </summary>
		public void EnterCriticalSection()
		{
			Monitor.Enter(this._syncRoot);
		}

		public void ExitCriticalSection()
		{
			Monitor.Exit(this._syncRoot);
		}

		public object GetDataSource()
		{
			lock( this._eventsSyncRoot ) { return this.GetDataSourceInternal(); }
		}

        /// <summary>
        /// Flushes buffered events into the derived model. Handlers can keep enqueuing into the
        /// fresh buffer while this batch runs, because the lock is released after the swap.
        /// </summary>
        public void UpdateCache()
        {
			OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate> cache;

			lock (_syncRoot)
			{
				cache = this.bufferProcessor;
				this.bufferProcessor = new OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate>();
			}
			
			// Captured before running, so the count reported in the finally block is the batch
			// size even if a callback throws. Example: three adds and one remove give count 4.
			var count = cache.Count;

			if (_verbose) { logger.VerboseFormat("Flushing model cache. {0} events",count); }

			var sw = System.Diagnostics.Stopwatch.StartNew();
			var args = new ViewModelUpdateEventArgs(this, cache);

            this.RaiseCommitingChanges(args);

			try
			{
				// Shared by all three callbacks. Each one overwrites it through TryGetValue before
				// using it.
				RecordMemberInfo info = null;

				cache.Run( (ViewRecord record) =>
					   {
							var exists = false;

							lock (_syncRoot) { exists = this.idxMembers.TryGetValue(record.recordGuid, out info); }
						
							if (exists == false)
							{
								// Records that fail this test are never indexed, so later updates
								// and removes for them are skipped.
								if (record.ShouldBeDisplayedInTheConsole)
								{
									var newInfo = this.AddToModel(record);
									if (newInfo != null)
									{
										lock (_syncRoot)
										{
											this.idxMembers[record.recordGuid] = newInfo;
										}
								    
									}
								}
							}

							if (_verbose)
							{
								logger.VerboseFormat("Added record {0} to the model - Is Member: {1}",record.recordGuid,exists);
							}
							
						   
                       },
                       (ViewRecord record) =>
                       {
							var exists = false;

							lock (_syncRoot) { exists = this.idxMembers.TryGetValue(record.recordGuid, out info); }
						
							// The index entry is removed first, so a concurrent HandleUpdate for
							// this guid finds no member and returns.
							if (exists)
							{
								info = this.RemoveFromCacheInternal(record.recordGuid);
									 this.RemoveFromModel(info);

							}

                       },
                       (ViewRecordUpdate update) =>
                       {
							var record = update.Record;
							var exists = false;

							lock (_syncRoot) { exists = this.idxMembers.TryGetValue(record.recordGuid, out info); }
						
							if (exists)
							{
								this.UpdateModel(info, record);
							}
                       }
                     );
			}
			catch (Exception err)
			{
				logger.Error( "An error occurred while flushing the view model buffer.", err);
			}
			finally
			{
				// Performance figures and ChangesCommited are produced even when a callback threw,
				// so subscribers always see a commit after each CommitingChanges.
				sw.Stop();
				this.ReportPerformance(sw.ElapsedMilliseconds, count);
                this.RaiseChangesCommited(args);
            }
        }

		protected virtual void OnCommitingChanges(ViewModelUpdateEventArgs e)
		{
		}

		protected virtual void OnChangesCommited(ViewModelUpdateEventArgs e)
		{
		}

		/// <summary>
		/// Returns the removed member info, or null when the guid was not a member.
		/// </summary>
		protected RecordMemberInfo RemoveFromCacheInternal(Guid recordGuid)
		{
			RecordMemberInfo value = null;

			lock (this._syncRoot)
			{
				if (this.idxMembers.TryGetValue(recordGuid, out value))
				{
                    var notUsed = this.idxMembers.Remove(recordGuid);
				}
			}

			return value;
		}

		protected virtual void RemoveFromModel(RecordMemberInfo info)
		{
		}

		/// <summary>
		/// The lock makes this safe to call while UpdateCache is running on another thread.
		/// </summary>
		protected bool IsMember(paRecord record)
		{
			lock (this._syncRoot)
			{
				return this.idxMembers.ContainsKey(record.recordGuid);
			}
		}

		protected bool TryGetMemberInfo(Guid recordId, out RecordMemberInfo info)
		{
			lock(this._syncRoot)
			{
				return this.idxMembers.TryGetValue(recordId, out info);
            }
		}

		/// <summary>
		/// Reads straight from the context's database, passing the guid in its string form, and
		/// does not consult the member index.
		/// </summary>
		public paRecord GetRecord(RecordIdentity recordIdentity)
		{
			return this.Context.DB.GetRecord( recordIdentity.EntityName, recordIdentity.RecordGuid.ToString() );
		}

		public virtual void AcceptChanges()
		{
		}

		/// <summary>
		/// Applies removals right away on the caller's thread instead of through the buffer.
		/// Records that are not members are skipped.
		/// </summary>
		public void RemoveRecords(List<paRecord> recordsToRemove)
		{
			foreach (var record in recordsToRemove)
			{
				var target = this.RemoveFromCacheInternal(record.recordGuid);
				if (target != null)
				{
					this.RemoveFromModel(target);
				}
				
			}
		}

		public paRecord GetRecord(int objectId)
		{
			return this.Context.DB.GetRecordByObjectId(objectId);
		}

		/// <summary>
		/// Maps the descriptor's table name to an entity type and passes its string form as both
		/// the second and third arguments.
		/// </summary>
		public InteractiveOperationCollection GetAvailableOperations()
		{
			var entityType = ZalriVioSchema.TableNameToEntityType(this.Context.Descriptor.TableName);

			return InteractiveOperationFactory.GetAvailableOperation(EntityTypeSet.For(entityType),
				                                                     entityType.ToString(),
				                                                     entityType.ToString());
		}

		/// <summary>
		/// Detaches the BindingCompleted and CommitingChanges handlers and marks the view
		/// "Destroyed" under the events lock. The view manager is called after the lock is
		/// released. Failures are logged, not thrown.
		/// </summary>
		public void Destroy()
		{
		    try
			{
				lock (this._eventsSyncRoot)
				{
					// Remove all subscriptors
					
					if (this.BindingCompleted != null)
				    {
					    var invocationList = this.BindingCompleted.GetInvocationList() ;
					    if (invocationList != null)
					    {
						    foreach (var handler in invocationList)
						    {
								this.BindingCompleted -= (EventHandler)handler;
						    }
					    }
					    this.BindingCompleted = null;
				    }
					
					if (this.CommitingChanges != null)
				    {
						var invocationList = this.CommitingChanges.GetInvocationList();
						if (invocationList != null)
						{
							foreach (var handler in invocationList)
							{
								this.CommitingChanges -= (EventHandler<ViewModelUpdateEventArgs>)handler;
							}
						}
					    this.CommitingChanges = null;
				    }
				

				    this.State = "Destroyed";
				}
			    
			    // Ask the view manager to remove it from the container
			
			    this.Context?.ViewManager?.DestroyView(this);
			}
			catch (Exception exc)
			{
				logger.Error("Failed to destroy view",exc);
			}
		}


		/// <summary>
		/// Always bumps the general rate counters, then records duration and batch size for six
		/// known tables only. Example: a Folders flush of 4 events in 12 ms sets
		/// LastFolderUpdateTime to 12 and FolderUpdates to 4. Other tables, such as Events, update
		/// only the general counters.
		/// </summary>
		private void ReportPerformance(long dt,int updates)
		{
			var pm = this._performanceMonitor;

			pm.DataSetUpdateRate.Increment();
			pm.TotalUpdatesPerSec.IncrementBy(updates);

			switch ( Context.Descriptor.TableName )
			{
				case "Folders" :
				{
					pm.LastFolderUpdateTime.Value = dt;
					pm.FolderUpdates.Value = updates;
					return;
				}

				case "Processes" :
				{
					pm.LastProcessUpdateTime.Value = dt;
					pm.ProcessUpdates.Value = updates;
					return;
				}

				case "ProcessGroups" :
				{
					pm.LastApplicationUpdateTime.Value = dt;
					pm.ApplicationUpdates.Value = updates;
					return;
				}
				
				case "Accounts" :
				{
					pm.LastAccountUpdateTime.Value = dt;
					pm.AccountUpdates.Value = updates;
					return;
				}

				case "Sessions" :
				{
					pm.LastSessionUpdateTime.Value = dt;
					pm.SessionUpdates.Value = updates;
					return;
				}

				case "Computers" :
				{
					pm.LastComputerUpdateTime.Value = dt;
					pm.ComputerUpdates.Value = updates;
					return;
				}
			}
		}


		/// <summary>
		/// Static, but it runs once per instance through the _performanceMonitor field initializer.
		/// </summary>
		private static IZalriVioDataModelPerformance CreateMonitor()
		{
			return PerformanceCountersFactory.CreateInstanceProxy<IZalriVioDataModelPerformance>();
		}

		public bool IsDataSourceEmpty
        {
            get => _isEmpty;
            private set => _isEmpty = value;
        }
    
        public event EventHandler<ViewModelUpdateEventArgs> CommitingChanges;
        public event EventHandler<ViewModelUpdateEventArgs> ChangesCommited;
		public event EventHandler BindingCompleted;


		/// <summary>
		/// Runs the virtual hook before external subscribers. Exceptions from either are logged,
		/// not thrown, so UpdateCache still proceeds.
		/// </summary>
		internal void RaiseCommitingChanges( ViewModelUpdateEventArgs args )
		{
			try
			{
                lock(this._eventsSyncRoot)
                {
                	this.OnCommitingChanges( args );
					this.CommitingChanges?.Invoke(this, args);
                }
			}
			catch(Exception err)
			{
				logger.Error("An error occurred while notifying on model updates.", err);
			}
			
		}

		internal void RaiseChangesCommited( ViewModelUpdateEventArgs args )
		{
			try
			{
				lock(this._eventsSyncRoot) 
				{
				    // Cleared after every flush, including one with zero events, so it becomes
				    // false after the first UpdateCache call.
				    this.IsDataSourceEmpty = false;
					this.OnChangesCommited(args);				
					this.ChangesCommited?.Invoke(this, args);
				}
			}
			catch (Exception err)
			{
				logger.Error("An error occurred while notifying on model updates.",err);
			}
		}

		public bool IsBindingComplete
		{
			get => _bindComplete;
			private set => _bindComplete = value;
		}

        /// <summary>
        /// Sets the flag and calls the virtual hook before subscribers run, so handlers observe
        /// IsBindingComplete as true.
        /// </summary>
        private void CompleteBinding()
		{
			this.IsBindingComplete = true;
            this.OnBindingCompleted();

			lock (this._eventsSyncRoot)
			{
				this.BindingCompleted?.Invoke(this, EventArgs.Empty);
			}
		}

		protected bool IsDiposed => _disposed;

		/// <summary>
		/// Only the disposing path does work. The _disposed check under the lock makes repeat calls
		/// no-ops after a successful dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
                try
				{
                    lock (this._syncRoot)
                    {
						if (this._disposed) return;

						this.Context.Model.Dispose();
						this.OnDispose();
						this._disposed = true;
					}
				}
				catch (Exception err)
				{
					logger.Error("Unexpected error occurred during dispose view model buffer.", err);

					// Resetting the flag lets a later Dispose call retry disposing the model.
					lock (this._syncRoot)
					{
						this._disposed = false;
					}
                }
			}
 
		}

		public void Dispose()
		{
            Dispose(true);
            GC.SuppressFinalize(this);
		}

		protected virtual void OnDispose()
		{
		}

		public string TableName
		{
			get => this.Context.Descriptor.TableName;
		}

		/// <summary>
		/// Returns before activation finishes. State changes to "Active" or "Faulted" later, on a
		/// thread-pool thread.
		/// </summary>
		public void Bind()
		{
			Task.Run( () =>
			          {
				          Context.Model.Activate();

				          if (this.Context.Model.IsActivated)
					          this.State = "Active";
				          else
					          this.State = "Faulted";
			          });
		}

		/// <summary>
		/// The lock, buffer and member index are created before the handlers are registered, so any
		/// handler call finds them ready.
		/// </summary>
		protected ViewModel(ViewContext context)
		{
			_key = Guid.NewGuid();
			this.Context = context;
			this._syncRoot = new object();

			this.buffer = new ModelEventsBuffer();
            this.bufferProcessor = new OrderedEventBuffer<ViewRecord, ViewRecord, ViewRecordUpdate>();
            this.State = "Created";

			this.idxMembers = new Dictionary<Guid, RecordMemberInfo>();
			this.IsDataSourceEmpty = true;

            var model = context.Model;

			_verbose = context.Descriptor.TableName == "Events";

			// Registered last. From here on, model events can reach the handlers above on the
			// model's threads.
			model.OnReset(HandleReset)
				  .OnAdd(HandleAdd)
				  .OnRemove(HandleRemove)
				  .OnUpdate(HandleUpdate);
		}

		private IZalriVioDataModelPerformance _performanceMonitor = CreateMonitor();
		private bool _bindComplete;
	}
}
