/*
 * Creates Quartz jobs by asking the Unity container supplied at construction for each fired
 * trigger's job type.
 */
using Quartz;
using Quartz.Spi;
using Unity;
using Unity.Resolution;

namespace A
{
    sealed partial class PZW
    {
        private readonly IUnityContainer J;

        public PZW(IUnityContainer container)
        {
            J = container;
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            IJobDetail jobDetail = bundle.JobDetail;
            // The job detail's type is resolved as is, and the result is cast to IJob.
            return (IJob)J.Resolve(jobDetail.JobType);
        }

        public void ReturnJob(IJob job)
        {
        }
    }
}
