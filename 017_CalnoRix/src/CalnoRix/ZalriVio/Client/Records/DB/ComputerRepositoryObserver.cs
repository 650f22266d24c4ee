using paCommon.Core;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

using System;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// an observer that has an HasComputer property for easy consumption of the connection state of the DB
    /// </summary>
    public class ComputerRepositoryObserver : DBObserver, IComputerRepositoryObserver
    {
        private IRecordsDB _database;
        private int _numOfComputers;
        private object _lock = new object();

        public ComputerRepositoryObserver(IRecordsDB recordsDB)
        {
            _database = recordsDB;
        }

        /// <summary>
        /// Resets the count on every Subscribe. The existing records are presumably reported again
        /// as adds when the observables activate.
        /// </summary>
        protected override void StartObserving()
        {
            _numOfComputers = 0;

            //We observe add and remove computers in the computers table
            DBRecordObservable computersRecordObservable = _database.CreateRecordObservable(new ResourceDescriptor("Computers", RecordsDBQueryType.Records));
            computersRecordObservable.OnAdd(CreatedComputersAdded);
            computersRecordObservable.OnRemove(CreatedComputersRemoved);
            //And activate
            computersRecordObservable.Activate();

            //We observe add and remove folders in the folders table
            DBRecordObservable foldersRecordObservable = _database.CreateRecordObservable(new ResourceDescriptor("Folders", RecordsDBQueryType.Records));
            foldersRecordObservable.OnAdd(FolderAdded);
            foldersRecordObservable.OnRemove(FolderRemoved);
            //And activate
            foldersRecordObservable.Activate();

            //Add to componetns container, so when we release, we will release all
            components.Add(computersRecordObservable);
            components.Add(foldersRecordObservable);
        }

        /// <summary>
        /// Folder records change the count only when their entity type is one of the machine-like
        /// kinds listed. Any other folder, or a null record, is ignored.
        /// </summary>
        private void OnComputerAddedRemoved(paRecord record, int count)
        {
            if (record != null)
            {
                if (record.EntityType == eEntityType.Machine ||
                    record.EntityType == eEntityType.Hosts ||
                    record.EntityType == eEntityType.Hypervisor ||
                    record.EntityType == eEntityType.CloudConnection)
                {
                    OnComputerAddedRemoved(count);
                }
            }
        }

        /// <summary>
        /// The old and new HasComputers values are taken under the lock, so concurrent add and
        /// remove calls can't both see the same transition. For example, going from 0 to 1 raises
        /// the event, while going from 1 to 2 does not.
        /// </summary>
        private void OnComputerAddedRemoved(int count)
        {
            bool dispatchEvents;

            lock (_lock)
            {
                dispatchEvents = HasComputers;
                _numOfComputers += count;

                if (dispatchEvents != HasComputers)
                {
                    dispatchEvents = true;
                }
                else
                {
                    dispatchEvents = false;
                }
            }

            // Dispatching the events outside of the lock( )
            if (dispatchEvents)
                HasComputerChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Read without the lock, so a caller may briefly see a value that is changing. A count
        /// driven below zero by extra removes still reads as false.
        /// </summary>
        public bool HasComputers => _numOfComputers > 0;

        public event EventHandler HasComputerChanged;

        private void CreatedComputersAdded(AddRecordEventArgs e)
        {
            OnComputerAddedRemoved(1);
        }

        private void CreatedComputersRemoved(RemoveRecordEventArgs e)
        {
            OnComputerAddedRemoved(-1);
        }

        private void FolderAdded(AddRecordEventArgs e)
        {
            OnComputerAddedRemoved(e.Record, 1);
        }

        private void FolderRemoved(RemoveRecordEventArgs e)
        {
            OnComputerAddedRemoved(e.Record, -1);
        }
    }

    /// <summary>
    /// Base class for DB Observers
    /// </summary>
    public abstract class DBObserver : IDBObserver
    {
        protected DisposableContainer components = new DisposableContainer();
        protected abstract void StartObserving();

        protected DBObserver()
        {
        }

        /// <summary>
        /// Each call runs StartObserving again and adds more observables to the same container. It
        /// returns that container, so disposing the result stops everything.
        /// </summary>
        public IDisposable Subscribe()
        {
            StartObserving();
            return components;
        }

        public void Dispose()
        {
            OnDisposing();
            components.Dispose();
        }

        /// <summary>
        /// Allows inheritors to execute code when the observer is disposed
        /// </summary>
        protected virtual void OnDisposing()
        {
        }
    }
}
