/*
 * Registers two aggregation cycle counters with the stats controller and lets callers increment
 * them from any thread. Activate creates a builder for the "behaviors" module and has the subclass
 * add its keys through AppendKeyValues. It then builds the stat model and hands it to the
 * controller, and Deactivate removes it. The global and local subclasses differ only in the key
 * names they publish.
 */
using System.Linq.Expressions;
using System.Threading;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
  public abstract class BaseAggregationStatsInspector : IBaseAggregationStatsInspector
  {
    private StatModel<AggregationStats> m_stats = null!;
    private IStatsController m_statsController = null!;

    private bool IsActivated { get; set; }

    protected ModelBuilder<AggregationStats> ModelBuilder { get; private set; } = null!;

    public void Activate()
    {
      // Prevents a second model from being built and registered while one is active; after
      // Deactivate, a new call builds a fresh model.
      if (IsActivated)
      {
        return;
      }

      IsActivated = true;

      ModelBuilder = new ModelBuilder<AggregationStats>().Module("behaviors");

      // Runs after ModelBuilder is assigned, so overrides can chain their keys onto it before the
      // model is built.
      AppendKeyValues();

      var stats = ModelBuilder.BuildStatModel();
      m_stats = stats;

      m_statsController = ServiceDirector.TryGetService<IStatsController>()!;
      // If no controller is returned, the model is kept but never registered.
      m_statsController?.AddStat(stats);
    }

    public void Deactivate()
    {
      IsActivated = false;
      
      m_statsController?.RemoveStat(m_stats);
    }

    public void IncrementFolderAggregationCycles()
    {
      // Interlocked stops concurrent increments from losing counts. It needs a ref to a field,
      // which is why the counters are public fields rather than properties.
      Interlocked.Increment(ref m_stats.State.FolderAggregationCycles);
    }

    public void IncrementLicenseAggregationCycles()
    {
      Interlocked.Increment(ref m_stats.State.LicenseAggregationCycles);
    }

    protected abstract void AppendKeyValues();

    // ReSharper disable once MemberCanBePrivate.Global, UnusedAutoPropertyAccessor.Global
    protected class AggregationStats
    {
      public long FolderAggregationCycles;

      // ReSharper disable once UnusedMember.Local
      public long LicenseAggregationCycles;
    }
  }

  public class GlobalAggregationStatsInspector : BaseAggregationStatsInspector, IGlobalAggregationStatsInspector
  {
    protected override void AppendKeyValues()
    {
      ModelBuilder
        .AppendKeyValue("globalFolderAggregationCycles", m => m.FolderAggregationCycles)
        .AppendKeyValue("globalLicenseAggregationCycles", m => m.LicenseAggregationCycles);
    }
  }

  public class LocalAggregationStatsInspector : BaseAggregationStatsInspector, ILocalAggregationStatsInspector
  {
    protected override void AppendKeyValues()
    {
      ModelBuilder
        .AppendKeyValue("localFolderAggregationCycles", m => m.FolderAggregationCycles)
        .AppendKeyValue("localLicenseAggregationCycles", m => m.LicenseAggregationCycles);
    }
  }
}
