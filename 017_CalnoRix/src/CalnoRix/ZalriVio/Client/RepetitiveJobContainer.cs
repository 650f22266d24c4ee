/*
 * A list of jobs that is itself a job: Start, Stop and Dispose forward to each member in list
 * order. A nested container therefore fans out through its own members, and an empty one does
 * nothing.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class RepetitiveJobContainer : List<IRepetitiveJob>, IRepetitiveJob
    {
        public RepetitiveJobContainer()
        {
        }

        public void Start()
        {
            foreach (var job in this)
            {
                job.Start();
            }
        }

        public void Stop()
        {
            foreach (var job in this)
            {
                job.Stop();
            }
        }

        public void Dispose()
        {
            foreach (var job in this)
            {
                job.Dispose();
            }
        }
    }
}
