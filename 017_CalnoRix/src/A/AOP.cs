/*
 * Builds a description of each open view for callers of the view manager service. It combines
 * three sources: the view manager's list of views, the keys of the views the view consumer reports
 * as current, and the record database. The record database is used to attach a readable identity
 * string to each view that points at a record. Views whose context has no descriptor are left out
 * of the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace A
{
    /// <summary>
    /// The view manager, record database and service provider come from the constructor; the view
    /// consumer is looked up later, on first use.
    /// </summary>
    internal class AOP : IViewManagerService
    {
        private IViewManager viewManager;
        private IViewConsumer viewConsumer;
        private IRecordsDB recordsDB;
        private IServiceProvider serviceProvider;

        public AOP(IViewManager viewManager, IRecordsDB recordsDB, IServiceProvider serviceProvider)
        {
            this.viewManager = viewManager;
            this.recordsDB = recordsDB;
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The consumer is resolved through the service provider on first access and then kept. A
        /// null result is not stored, so the lookup repeats on each access until a consumer is
        /// registered. Callers must handle null.
        /// </summary>
        private IViewConsumer ViewConsumer
        {
            get
            {
                if (viewConsumer == null)
                {
                    viewConsumer = serviceProvider.GetService(typeof(IViewConsumer)) as IViewConsumer;
                }
                return viewConsumer;
            }
        }

        /// <summary>
        /// Returns one entry per view that has a descriptor, in the order the view manager returns
        /// the views. An empty collection comes back when there are no views.
        /// </summary>
        public Collection<ViewModelInfo> GetViews()
        {
            Collection<ViewModelInfo> result = new Collection<ViewModelInfo>();
            ViewModel[] views = viewManager.GetViews();
            HashSet<Guid> frontViewKeys = new HashSet<Guid>();
            // With no view consumer the key set stays empty, so every entry gets IsInFront set to
            // false.
            if (ViewConsumer != null)
            {
                foreach (ViewModel current in ViewConsumer.GetCurrent())
                {
                    frontViewKeys.Add(current.Key);
                }
            }
            foreach (ViewModel view in views)
            {
                ViewDescriptor descriptor = view.Context.Descriptor;
                // A view without a descriptor has nothing to copy, so it gets no entry at all.
                if (descriptor == null)
                {
                    continue;
                }
                ViewModelInfo info = new ViewModelInfo()
                {
                    Id = view.Key,
                    IsIdnetity = descriptor.IsIdnetity,
                    IsRelation = descriptor.IsRelation,
                    IsInFront = frontViewKeys.Contains(view.Key),
                    RecordId = descriptor.RecordId,
                    RelationName = descriptor.RelationName,
                    TableName = descriptor.TableName,
                    ResourceName = descriptor.ResourceName,
                    IsAssoication = descriptor.IsAssoication,
                    State = view.State
                };
                result.Add(info);
                // RecordString is filled only when the descriptor names an entity and the database
                // finds that record; otherwise it keeps its default.
                if (!string.IsNullOrEmpty(descriptor.RecordId.EntityName))
                {
                    paRecord record = recordsDB.GetRecord(descriptor.RecordId.EntityName, descriptor.RecordId.RecordGuid.ToString());
                    if (record != null)
                    {
                        info.RecordString = record.Identity;
                    }
                }
            }
            return result;
        }
    }
}
