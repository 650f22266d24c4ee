/*
 * Runs a given action as a task started with Task.Factory.StartNew, without returning the task.
 */
using Auditing.Interfaces;
using System;
using System.Threading.Tasks;

namespace Auditing
{
    public class TaskFactory : ITaskFactory
    {
        public TaskFactory() { }

        public void StartTask(Action action)
        {
            var task = Task.Factory.StartNew(action);
        }
    }
}
