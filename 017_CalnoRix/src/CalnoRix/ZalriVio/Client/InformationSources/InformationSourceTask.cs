/*
 * Tracks the stages of opening an agent information stream as three tasks: connection, stream open
 * and stream close. Callers assign the connection and close tasks. The open task belongs to an
 * internal TaskCompletionSource and completes only through SetResult, SetFailed or SetCanceled.
 * These use the Try variants, so the first completion wins and later calls are ignored. A shared
 * Canceled instance provides an already-settled value.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public class InformationSourceTask
    {
        private Task<AgentConnection> m_EstablishConnectionTask;
        private Task<AgentInformationSource> m_InformationStreamCloseTask;
        /// <summary>
        /// Readonly, so InformationStreamOpenTask always returns the same Task instance for
        /// awaiting.
        /// </summary>
        private readonly TaskCompletionSource<AgentInformationSource> m_InformationStreamOpenTaskSource = new TaskCompletionSource<AgentInformationSource>();

        public InformationSourceTask()
        {

        }

        /// <summary>
        /// Gets preset task which is always in <see cref="TaskStatus.Canceled"/> state.
        /// </summary>
        public static readonly InformationSourceTask Canceled = CreateCanceledTask();

        public Task<AgentConnection> EstablishConnectionTask { get => m_EstablishConnectionTask; set => m_EstablishConnectionTask = value; }
        public Task<AgentInformationSource> InformationStreamOpenTask => m_InformationStreamOpenTaskSource.Task;
        public Task<AgentInformationSource> InformationStreamCloseTask { get => m_InformationStreamCloseTask; set => m_InformationStreamCloseTask = value; }

        /// <summary>
        /// Builds the preset: a connection task completed with a null result, and canceled close
        /// and open tasks.
        /// </summary>
        private static InformationSourceTask CreateCanceledTask()
        {
            InformationSourceTask task = new InformationSourceTask();
            TaskCompletionSource<AgentInformationSource> cts = new TaskCompletionSource<AgentInformationSource>();

            task.EstablishConnectionTask = Task.FromResult<AgentConnection>(null);
            task.InformationStreamCloseTask = cts.Task;
            cts.TrySetCanceled();
            task.SetCanceled();

            return task;
        }

        internal void SetFailed(System.Exception ex)
        {
            m_InformationStreamOpenTaskSource.TrySetException(ex);
        }

        internal void SetCanceled()
        {
            m_InformationStreamOpenTaskSource.TrySetCanceled();
        }

        internal void SetResult(AgentInformationSource accInfoSrc)
        {
            m_InformationStreamOpenTaskSource.TrySetResult (accInfoSrc);
        }
    }
}
