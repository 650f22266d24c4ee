/*
 * Quartz job factory that creates each fired job by resolving the job detail's JobType from the
 * Unity container, so a job's dependencies come from that container; ReturnJob does nothing.
 */
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using Unity;

namespace FolderTreeSync
{
    internal sealed class CustomJobFactory : IJobFactory
    {
        private readonly IUnityContainer _unityContainer;
        public CustomJobFactory(IUnityContainer unityContainer)
        {
            _unityContainer = unityContainer;
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            IJobDetail jobDetail = bundle.JobDetail;
            return (IJob)_unityContainer.Resolve(jobDetail.JobType);
        }

        public void ReturnJob(IJob job)
        {
            //Empty
        }
    }
}
