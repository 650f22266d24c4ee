/*
 * Fans change data out to cache-change listeners, which are registered with AddListener and kept
 * in registration order. Add forwards a single change request, or a change collection, to each
 * listener. NotifyListeners, which DispatchChanges calls, treats view-manager listeners
 * differently: their work is started on a dedicated runspace instead of being appended directly.
 * All other listeners get the collection on the caller's thread.
 */
using CalnoRix.ZalriVio.Client;
using System.Collections.Generic;
using log4net;
using System;
using CalnoRix.Perf.Reporting;
using CalnoRix.Threading;

namespace CalnoRix.ZalriVio.Components
{
	using Threading;

	using Client.ModelView.ViewModels;

	using CalnoRix.Threading.Declarations;

	using CalnoRix.ZalriVio.Client.Components;

	//-------------------------------------------------------------------------
	//	Adapter class to link DBRequest objects to Table objects.
	//-------------------------------------------------------------------------
	public class DBRequestsAdapter : IDisposable
	{

		internal static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Components.TableAdapter");

		paDataSet m_oDS;		//	Keep the DataSet object (our table

		#region private fields
		/// <summary>
		/// Created once for the type through the counters factory and shared by every adapter
		/// instance.
		/// </summary>
		internal static readonly IZalriVioDataModelPerformance Performance = CreatePerformanceCounters();



		//List of Listeners
		readonly List<ICacheChangesListener> m_RecordChangesListenerList;

		readonly Runspace viewUpdateRunspace;
		#endregion



		//---------------------------------------------------------------------
		//	Constructor
		//---------------------------------------------------------------------
		public DBRequestsAdapter(paDataSet oDS)
		{
			m_oDS = oDS;

			// Each adapter gets its own runspace under this name, and NotifyListeners starts
			// view-manager work on it.
			viewUpdateRunspace = RunspaceFactory.Create<ApplicationRunspace>("ViewManager.FastUpdates");
			m_RecordChangesListenerList = new List<ICacheChangesListener>();
		}

		public void AddListener(ICacheChangesListener listener)
		{
			m_RecordChangesListenerList.Add(listener);
		}

		IEnumerable<ICacheChangesListener> GetRecordChangesListeners()
		{
			return m_RecordChangesListenerList;
		}

		static IZalriVioDataModelPerformance CreatePerformanceCounters()
		{
			return PerformanceCountersFactory.CreateInstanceProxy<IZalriVioDataModelPerformance>();
		}

		//---------------------------------------------------------------------
		public void Clear()
		{

		}

		//---------------------------------------------------------------------
		//	This callback is called by DBRequest objects when they have data
		// to update.
		//---------------------------------------------------------------------
		public void Add(RecordChangeRequest oChangeRequest)
		{
			
			// Listeners are called in the order they were added, and with none registered the call
			// does nothing.
			foreach (var changeRequestListener in GetRecordChangesListeners())
			{
				changeRequestListener.AppendEvent(oChangeRequest);
			}
		}

		public void Add(CacheChanges changes)
		{
			// Unlike DispatchChanges, this hands the collection directly to every listener, view
			// managers included.
			foreach (var changeRequestListener in GetRecordChangesListeners())
			{
				changeRequestListener.AppendEventCollection(changes);
			}
		}

		public void Dispose()
		{
		}

		internal void NotifyListeners(CacheChanges cacheChanges)
		{
			
			foreach (var changeRequestListener in GetRecordChangesListeners())
			{
				// View managers are not appended to here; their work is started with Begin on the
				// view-update runspace, with the listener and the changes as arguments.
				if (changeRequestListener is IViewManager)
				{
					viewUpdateRunspace.Create<IViewManager, CacheChanges>((viewManager, c) =>
					{
						foreach (var viewModel in viewManager.GetViews())
						{
				            var viewModelRequests = new BufferRequests();

							var collection = viewModelRequests.Dequeue();
						}
					})
					.Begin(changeRequestListener as IViewManager, cacheChanges);
				}
				else
				{
					changeRequestListener.AppendEventCollection(cacheChanges);
				}
			}
		}

		/// <summary>
		/// Internal entry point for change collections, routed through NotifyListeners so that view
		/// managers get separate handling.
		/// </summary>
		internal void DispatchChanges(CacheChanges cacheChanges)
		{
			NotifyListeners(cacheChanges);
		}
	}
}
