/*
 * Runs periodic monitor data collection through its own Quartz scheduler, which drives up to four
 * repeating jobs that all share one collector. Snapshots raised by that collector are passed on to
 * this class's subscribers. Start resets everything through Stop before it subscribes, starts the
 * collector and schedules the jobs. Refresh asks for a single collection outside the schedule.
 */
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Specialized;
using ObviNex.API;
using ObviNex.API.Clients;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.MonitorData;
using WelteRel.API.Models;

namespace Monitoring
{
    internal class MonitorDataScheduler : IDataCollector
    {
        private readonly IDataMonitor _dataAggregator;
        private readonly MonitorDataSchedulerConfig _config;
        private readonly ISchedulerFactory _schedulerFactory;
        private IScheduler _scheduler;
        
        public event EventHandler<DataCollectedEventArgs<MonitorSnapshot>> SampleCollected;

        public MonitorDataScheduler(IMonitorReporter client, MonitorDataCollector siteClient, IReportSource deliveryGroupClient, IHttpCallDecorator httpCallDecorator, MonitorDataSchedulerConfig config, int pageSize, DataCollectionFaultsState faultsState)
        {
            _config = config;
            
            // Prevent conflicts with other schedulers by enforcing a unique name
            var properties = new NameValueCollection { { StdSchedulerFactory.PropertySchedulerInstanceName, Guid.NewGuid().ToString("N") } };

            _schedulerFactory = new StdSchedulerFactory(properties);
            
            // The collector is built once here and reused across every Start and Stop cycle.
            _dataAggregator = new MonitorDataCollector2(client, siteClient, deliveryGroupClient, httpCallDecorator, pageSize, faultsState);
        }

        public void Start()
        {
            // Detaching first keeps the handler attached only once when Start is called again. On
            // the first call _scheduler is still null, so no shutdown happens.
            Stop();

            _dataAggregator.DataCollected += OnDataAggregatorDataCollected;

            _dataAggregator.Start();

            ScheduleJobs();
        }

        private void OnDataAggregatorDataCollected(object sender, DataCollectedEventArgs<MonitorSnapshot> e)
        {
            SampleCollected?.Invoke(this, e);
        }

        public void Stop()
        {
            _dataAggregator.DataCollected -= OnDataAggregatorDataCollected;
            
            // Blocks until the shutdown task finishes, and only then is the collector stopped.
            _scheduler?.Shutdown().Wait();
            
            _dataAggregator.Stop();
        }

        public void Refresh()
        {
            // Starts a ScheduleRequest collection and returns without awaiting it.
            var reloadTask = _dataAggregator.Collect<ScheduleRequest>();
        }

        private void ScheduleJobs()
        {
            // Blocks synchronously on the asynchronous factory call.
            _scheduler = _schedulerFactory.GetScheduler().GetAwaiter().GetResult();
            _scheduler.Start().Wait();

            ScheduleJob<ScheduleRequestJob>(_scheduler, _config.FullReloadIntervalInSec);
            ScheduleJob<ProcessRequestJob>(_scheduler, _config.PartialReloadIntervalInSec);
            ScheduleJob<MonitorRequestJob>(_scheduler, _config.IncrementalUpdateIntervalInSec);
            ScheduleJob<UpdateRequestJob>(_scheduler, _config.ValidateIntervalInSec);
        }

        private void ScheduleJob<T>(IScheduler scheduler, int interval)
            where T : IJob
        {
            // A zero or negative interval leaves that job unscheduled.
            if (interval <= 0) return;

            var jobName = typeof(T).Name;
            var jobDetail = JobBuilder.Create<T>()
                .WithIdentity(jobName, JobKeys.MonitorDataUpdate)
                .Build();
            // Every job receives the same collector instance under the TaskProcessor key.
            jobDetail.JobDataMap[JobKeys.TaskProcessor] = _dataAggregator;

            var trigger = TriggerBuilder.Create()
                .WithIdentity(jobName + JobKeys.BySchedule, JobKeys.MonitorDataUpdate)
                .WithSimpleSchedule(x => x
                    .WithIntervalInSeconds(interval)
                    .RepeatForever())
                .StartAt(DateTime.Now.AddSeconds(interval))
                .Build();

            scheduler.ScheduleJob(jobDetail, trigger).Wait();
        }
    }
}
