using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Association;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Storage;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;
namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Creates and destroys view models and resolves records, relations and drill-up targets across
    /// views.
    /// </summary>
    public interface IViewManager
    {
        /// <summary>
        /// Views returned here should be released through DestroyView.
        /// </summary>
        ViewModel CreateView(ViewDescriptor descriptor);
        void DestroyView(ViewModel view);
        ViewModel[] GetViews();

        /// <summary>
        /// Gets an existing <see cref="paRecord"/> instance from the global record database
        /// </summary>
        /// <param name="objectId">The object id of the needed record</param>
        /// <returns>An existing <see cref="paRecord"/> instance or NULL if the object could not be found.</returns>
        paRecord GetRecord(int objectId);
        String GetResourceNameFromTable(string table);
        bool IsAssociationView(string table);

        IViewScope Scope { get; }

        IServiceProvider ServiceProvider { get; }
        ISchemaProvider SchemaProvider { get; }

        paRecord GetMachineOrVMFromVDisk(paVDiskRecord vdiskRecord);

        paRecord GetSessionsViewFromProcess(paProcessRecord processRecord);
        Dictionary<string, List<string>> GetRelations();

        DrillUpProperties DrillUpProperties { get; set; }
        paRecord GetDrillUpViewsForRecord(paRecord record);
    }
}
