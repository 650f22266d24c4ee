/*
 * Serializable event data wrapping an OperationInvokedInfo; the parameterless constructor leaves
 * Info null.
 */
using System;

namespace Dashboards.Shared.Interfaces
{
    [Serializable]
    public class OperationInvokedEventArgs : EventArgs
    {
        public OperationInvokedInfo Info { get; set; }

        public OperationInvokedEventArgs()
        { }

        public OperationInvokedEventArgs(OperationInvokedInfo info)
        { this.Info = info; }
    }
}
