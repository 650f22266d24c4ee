/*
 * Creates loggers that record per-item queue rate, execution rate and timing figures in
 * performance counters. Each figure goes both to a counter instance named by the caller and to a
 * shared "_Total" instance. The constructor checks the counter category once, and no loggers are
 * made when it is missing or setup throws. OnItemExecuting stores a ThreadTimes start value that
 * OnItemExecuted later reads for the same item.
 */
namespace CalnoRix.ZalriVio.Client.Observables
{
  using CalnoRix.Perf.Reporting;
  using CalnoRix.Threading;
  using System.Diagnostics;
  using System;

  public class ObservableLoggerFactory : IObservableLoggerFactory
  {
    public ObservableLoggerFactory()
    {
      try
      {
        _CategoryExist = PerformanceCounterCategory.Exists(CategoryName);
        _TotalStatistics = PerformanceCountersFactory.CreateInstanceProxy<IObservablePerformanceLog>(InstanceNameOptions.ProcessNameAddPid, "_Total");
      }
      catch(Exception)
      {
        // Any failure turns logging off, including one while creating the shared "_Total" proxy
        // after the category check passed.
        _CategoryExist = false;
      }
    }

    private class PerformanceLogger : IObservableLogger
    {
      public PerformanceLogger(string name, IObservablePerformanceLog performance, IObservablePerformanceLog summary)
      {
        this.Name = name;

        _Performance = performance;
        _Summary = summary;

        _Stopwatch = Stopwatch.StartNew();
      }

      Stopwatch _Stopwatch;
      IObservablePerformanceLog _Performance;
      IObservablePerformanceLog _Summary;

      string _Name;

      public string Name
      {
        get { return _Name; }
        private set { _Name = value; }
      }

      public void OnItemExecuted(ref ThreadTimes intialElapsed)
      {
        var elaspsed = ThreadTimes.Current - intialElapsed;

        // A TimeSpan tick is 100 ns, so dividing by 10 gives microseconds: 2.5 ms of CPU time is
        // 25000 ticks and is added as 2500.
        var executionTimeIncrement = elaspsed.TotalCPUTime.Ticks / 10;
        var timeElapsedDiff = elaspsed.TimeElapsed;

        // Waiting time is wall time not spent on the CPU: 4 ms elapsed with 2.5 ms of CPU time
        // adds 1500.
        var timeWaitingIncrement = timeElapsedDiff.Subtract(elaspsed.TotalCPUTime).Ticks / 10;
        var timeElapsedIncrement = timeElapsedDiff.Ticks / 10;

        _Performance.ExecutionTime.IncrementBy(executionTimeIncrement);
        _Performance.Time.IncrementBy(timeElapsedIncrement);
        _Performance.WaitingTime.IncrementBy(timeWaitingIncrement);

        _Summary.ExecutionTime.IncrementBy(executionTimeIncrement);
        _Summary.Time.IncrementBy(timeElapsedIncrement);
        _Summary.WaitingTime.IncrementBy(timeWaitingIncrement);
      }

      public void OnItemExecuting(ref ThreadTimes intialElapsed)
      {
        _Performance.ExecutionRate.Increment();
        _Summary.ExecutionRate.Increment();

        // Stores the start point that OnItemExecuted subtracts from ThreadTimes.Current.
        intialElapsed = ThreadTimes.Current;
      }

      public void OnItemQueued()
      {
        _Performance.QueueRate.Increment();
        _Summary.QueueRate.Increment();
      }
    }

    bool _CategoryExist;
    IObservablePerformanceLog _TotalStatistics;

    public const string CategoryName = "ZalriVio Observables";

    public IObservableLogger CreateLogger(Func<string> getName)
    {
      // Callers get null instead of a logger when counters are unavailable, and getName is then
      // never called.
      if(_CategoryExist == false)
      {
        return null;
      }

      var name = getName();

      var performanceSummary = PerformanceCountersFactory.CreateInstanceProxy<IObservablePerformanceLog>(InstanceNameOptions.ProcessNameAddPid, name);
      return new PerformanceLogger(name, performanceSummary, _TotalStatistics);
    }
  }
}
