using System;
using System.Collections;

namespace CalnoRix.Threading
{
    /// <summary>
    /// Holds a Collection of <see cref="Job"/> instances.
    /// </summary>
    public class JobCollection
    {
        /// <summary>
        /// Jobs are kept as Hashtable keys with null values, so each job appears at most once and
        /// enumeration order is not defined.
        /// </summary>
        private Hashtable _jobHashtable = new Hashtable();

        /// <summary>
        /// Initializes a new empty <see cref="JobCollection"/>.
        /// </summary>
        public JobCollection()
        {
        }

        internal void Add(Job job)
        {
            // Hashtable.Add throws ArgumentException when the job is already present and
            // ArgumentNullException when it is null.
            _jobHashtable.Add(job, null);
        }

        internal void Remove(Job job)
        {
            // Removing a job that is not present does nothing and does not throw.
            _jobHashtable.Remove(job);
        }

        /// <summary>
        /// Gets a new list containing all jobs in this <see cref="JobCollection"/>.
        /// </summary>
        public System.Collections.Generic.List<Job> GetJobs()
        {
            System.Collections.Generic.List<Job> ThreadPoolSizeArrayList = new System.Collections.Generic.List<Job>();


            foreach (Object Key in _jobHashtable.Keys)
            {
                ThreadPoolSizeArrayList.Add((Job)Key);
            }



            return ThreadPoolSizeArrayList;
        }

        /// <summary>
        /// Gets the number of jobs in this JobCollection.
        /// </summary>
        public int Count
        {
            get
            {
                return _jobHashtable.Count;
            }
        }

        public Job[] ToArray()
        {
            // Sized from the current count, so the table must not change between this line and the
            // copy.
            Job[] JobArray = new Job[_jobHashtable.Count];
            _jobHashtable.Keys.CopyTo(JobArray, 0);
            return JobArray;
        }
    }
}
