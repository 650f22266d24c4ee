/*
 * Contract with Activate and Deactivate calls and separate increments for folder and license
 * aggregation cycles.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    public interface IBaseAggregationStatsInspector
    {
        void Activate();

        void Deactivate();

        void IncrementFolderAggregationCycles();

        void IncrementLicenseAggregationCycles();
    }
}
