using CalnoRix.ZalriVio.Client.Streaming;

namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// This observable object passes on events about notable changes affecting to the 
    /// values after groupig by a given property.
    /// </summary>
    public class PropertyValueGroupsObservable : 
        DBObservable<object, 
            DBEvents.GroupEventArgs,
            DBEvents.GroupEventArgs,
            DBEvents.GroupContentChangedEventArgs>
    {
        /// <summary>
        /// Builds an observable for one table grouped by one property; the trailing 10 is passed to
        /// the base constructor as is.
        /// </summary>
        internal PropertyValueGroupsObservable(Records.DB.ResourceDescriptor resource, Records.DB.RecordsDB recordsDatabase, IObservableLoggerFactory loggerFactory,
            Throttling.IPartitionedTaskFactory<System.Guid> taskFactory)
            : base(resource, recordsDatabase, loggerFactory, taskFactory, 10)
        {
            // The resource name is taken as the table name and its key as the grouped property, so
            // the key must identify a column of that table.
            TableName = resource.ResourceName;
            // Convert.ToString turns a null key into an empty string, so PropertyName is never
            // null.
            PropertyName = System.Convert.ToString(resource.Key);
            // Creations and removals are observed by default; content changes stay off until set
            // before activation.
            ObserveGroupCreations = true;
            ObserveGroupRemovals = true;
        }

        /// <summary>
        /// Gets the name of the Table (DataSource) related to
        /// these events.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Gets name of Table (DataSource) property related to
        /// these events.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Boolean variable that determines whether new ValueGroup-creations 
        /// (see <see cref="DBEvents.GroupEventArgs"/>) 
        /// will be observed.
        /// Please note that, as is the case with all the other types of observables, this variable 
        /// must be set in order to enable observations. In order to avoid missing 
        /// creations, those operations should be conducted before the observable is activated.
        /// </summary>
        public bool ObserveGroupCreations { get; set; }

        /// <summary>
        /// Boolean variable that determines whether ValueGroup-removals 
        /// (see <see cref="DBEvents.GroupEventArgs"/>) 
        /// will be observed.
        /// Please note that, as is the case with all the other types of observables, this variable 
        /// must be set in order to enable observations. In order to avoid missing 
        /// removals, those operations should be conducted before the observable is activated.
        /// </summary>
        public bool ObserveGroupRemovals { get; set; }

        /// <summary>
        /// Boolean that determines whether changes to the 
        /// "content" of the PropertyValueGroups will be observed.
        /// 
        /// PropertyValue-Group is comprised of/mapped to all the DataRows of the 
        /// DataTable that have the given value for the given DataColumn.
        /// 
        /// By "content" we mean: average & sums of the environmental & 
        /// user-experience properties for all the machines that have 
        /// the given PropertyValue.
        /// 
        /// For instance: the "Waiting for CPU Average" of all machines in a 
        /// cluster might be the "content" of changes, if we decide to group 
        /// our machines by that value.
        /// 
        /// Please note that this property must be enabled in advance (before 
        /// the observable itself is activated), otherwise, it will have no 
        /// effect and changes to the PropertyValueGroup's content will not 
        /// be monitored.
        /// 
        /// Please see also <see cref="DBEvents.GroupContentChangedEventArgs"/>.
        /// </summary>
        public bool ObserveGroupContentModifications { get; set; }
    }
}
