using System;

namespace Dashboards.Shared
{
    public delegate void OperationCompletedEventHandler(object sender, OperationCompletedEventArgs e);

    /// <summary>
    /// Passed to the completed handler once every provider of an operation has answered.
    /// </summary>
    public class OperationCompletedEventArgs : EventArgs, IDashboardOperationRequest
    {
        public OperationCompletedEventArgs(OperationPersistentData persistentData)
        {
            PersistentData = persistentData;
        }

        public OperationPersistentData PersistentData { get; private set; }
    }
}
