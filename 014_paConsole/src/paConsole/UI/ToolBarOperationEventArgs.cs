using System;

namespace paConsole.UI
{
    /// <summary>
    /// Carries the toolbar operation that was invoked or whose state or availability changed.
    /// </summary>
    public class ToolBarOperationEventArgs<T> : EventArgs where T : struct
    {
        public ToolBarOperationEventArgs(ToolBarOperationData<T> operationInfo)
        {
            OperationInfo = operationInfo;
        }

        public ToolBarOperationData<T> OperationInfo { get; private set; }

        public T ItemID
        {
            get { return OperationInfo.OperationType; }
        }
    }
}
