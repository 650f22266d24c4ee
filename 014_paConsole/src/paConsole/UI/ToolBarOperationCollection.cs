using System;
using System.Collections.Generic;

namespace paConsole.UI
{
    /// <summary>
    /// The operations of one toolbar group, by type. A view invokes an operation here and the
    /// handlers subscribed to OperationInvoked carry it out.
    /// </summary>
    public class ToolBarOperationCollection<T> where T : struct
    {
        private readonly Dictionary<T, ToolBarOperationData<T>> _operations = new Dictionary<T, ToolBarOperationData<T>>();

        public event EventHandler<ToolBarOperationEventArgs<T>> OperationInvoked;
        public event EventHandler<ToolBarOperationEventArgs<T>> AllowedChanged;
        public event EventHandler<ToolBarOperationEventArgs<T>> StateChanged;

        public ToolBarOperationData<T> this[T operationType]
        {
            get
            {
                ToolBarOperationData<T> info;
                if (!_operations.TryGetValue(operationType, out info))
                {
                    info = new ToolBarOperationData<T>(this, operationType);
                    _operations.Add(operationType, info);
                }
                return info;
            }
        }

        public void InvokeOperation(T operationType)
        {
            OperationInvoked?.Invoke(this, new ToolBarOperationEventArgs<T>(this[operationType]));
        }

        /// <summary>
        /// Sets the operation's Tag, then invokes it.
        /// </summary>
        public void InvokeOperation(T operationType, object tag)
        {
            this[operationType].Tag = tag;
            InvokeOperation(operationType);
        }

        internal void OnAllowedChanged(ToolBarOperationData<T> info)
        {
            AllowedChanged?.Invoke(this, new ToolBarOperationEventArgs<T>(info));
        }

        internal void OnStateChanged(ToolBarOperationData<T> info)
        {
            StateChanged?.Invoke(this, new ToolBarOperationEventArgs<T>(info));
        }
    }
}
