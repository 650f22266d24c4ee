namespace CalnoRix.ZalriVio.Client.InformationSources.Factories
{
    using System.Collections.Generic;
    using RecordEventType = PRINENOR.Package.RecordEventType;

    /// <summary>
    /// Base of the maps from a data source's activity type names to the integer codes used in
    /// queries, for one kind of record event; each data source supplies its own mapping.
    /// </summary>
    internal abstract class ActivityTypeForQuery
    {
        protected ActivityTypeForQuery(RecordEventType recordEventType)
        {
            RecordEventType = recordEventType;
        }

        /// <summary>
        /// The kind of record event the mapping is built for.
        /// </summary>
        protected RecordEventType RecordEventType { get; }

        /// <summary>
        /// The activity type names and their codes.
        /// </summary>
        protected abstract Dictionary<string, int> InitializeMapping();
    }
}
