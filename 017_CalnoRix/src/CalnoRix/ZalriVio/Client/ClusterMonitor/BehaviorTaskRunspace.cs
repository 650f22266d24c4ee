/*
 * Builds background-worker runspaces for cluster behaviors and runs actions as thread-pool tasks;
 * CreateSharedRunspace is CreateRunspace with a fixed name and the default CPU set key.
 */
using System.Threading.Tasks;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class BehaviorTaskRunspace : ClusterComponent, IBehaviorTaskRunspace
    {
        /// <summary>
        /// Default Constructor for the class.
        /// </summary>
        /// <returns>A new BehaviorTaskRunspace instance.</returns>
        public BehaviorTaskRunspace()
        {
        }

        public virtual Runspace CreateRunspace(string name, string CPUSetKey = "ClusterBehaviors")
        {
            BackgroundWorkerRunspace runspace = RunspaceFactory.Create<BackgroundWorkerRunspace>(name);

            // A null or empty key leaves the runspace's own CPUSetKey untouched, while omitting
            // the argument applies "ClusterBehaviors".
            if (!string.IsNullOrEmpty(CPUSetKey))
            {
                runspace.CPUSetKey = CPUSetKey;
            }

            return runspace;
        }

        public Runspace CreateSharedRunspace()
        {
            return CreateRunspace("BehaviorsRunspace");
        }

        /// <summary>
        /// The base implementation queues the action on the thread pool through Task.Run.
        /// </summary>
        public virtual Task CreateTask(System.Action action)
        {
            return Task.Run(action);
        }
    }
}
