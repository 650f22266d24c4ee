/*
 * A service that reports the views known to the view manager, running as a single instance that
 * serves concurrent calls off the UI synchronization context. GetViews takes the views from the
 * view manager and marks as in front those the view consumer currently holds. It also fills in
 * record text from the records database.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace FolderTreeSync
{
    /// <summary>
    /// A single instance with Multiple concurrency means GetViews can run on several threads at
    /// once against the same fields.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ViewManagerService : IViewManagerService
    {
        private IViewManager _viewManager;
        private IViewConsumer _viewConsumer;
        private IRecordsDB _recordsDB;
        private IServiceProvider _serviceProvider;

        public ViewManagerService(IViewManager viewManager, IRecordsDB recordsDB, IServiceProvider provider)
        {
            _viewManager = viewManager;
            _recordsDB = recordsDB;
            _serviceProvider = provider;
        }

        private IViewConsumer ViewConsumer
        {
            get
            {
                // Resolved lazily from the provider and cached; a null result is not cached, so
                // the lookup is retried on the next access.
                if (_viewConsumer == null)
                {
                    _viewConsumer = _serviceProvider.GetService(typeof(IViewConsumer)) as IViewConsumer;
                }
                return _viewConsumer;
            }
        }

        public Collection<ViewModelInfo> GetViews()
        {
            Collection<ViewModelInfo> rs = new Collection<ViewModelInfo>();
            ViewModel[] models = _viewManager.GetViews();
            // Holds the keys of the consumer's current views for quick IsInFront checks; with no
            // consumer it stays empty, so every IsInFront is false.
            HashSet<Guid> front = new HashSet<Guid>();
            if (ViewConsumer != null)
            {
                foreach (ViewModel model in ViewConsumer.GetCurrent())
                {
                    front.Add(model.Key);
                }
            }
            foreach (var model in models)
            {
                ViewDescriptor descriptor = model.Context.Descriptor;
                if (descriptor == null)
                {
                    // Views without a descriptor are left out: 3 models with one lacking a
                    // descriptor give 2 entries.
                    continue;
                }
                ViewModelInfo info = new ViewModelInfo()
                {
                    Id = model.Key,
                    IsIdnetity = descriptor.IsIdnetity,
                    IsRelation = descriptor.IsRelation,
                    IsInFront = front.Contains(model.Key),
                    RecordId = descriptor.RecordId,
                    RelationName = descriptor.RelationName,
                    TableName = descriptor.TableName,
                    ResourceName = descriptor.ResourceName,
                    IsAssoication = descriptor.IsAssoication,
                    State = model.State,
                };
                rs.Add(info);
                // The record lookup runs only when the entity name is set; the GUID is passed in
                // its default string form, and a missing record leaves RecordString unset.
                if (!string.IsNullOrEmpty(descriptor.RecordId.EntityName))
                {
                    var record = _recordsDB.GetRecord(descriptor.RecordId.EntityName, descriptor.RecordId.RecordGuid.ToString());
                    if (record != null)
                    {
                        info.RecordString = record.Identity;
                    }
                }
            }
            return rs;
        }
    }
}
