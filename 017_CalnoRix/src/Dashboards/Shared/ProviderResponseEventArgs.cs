using System;

namespace Dashboards.Shared
{
    public delegate void ProviderResponseEventHandler(object sender, ProviderResponseEventArgs e);

    /// <summary>
    /// One provider's answer to an operation: its result, or the exception it met.
    /// </summary>
    public class ProviderResponseEventArgs : EventArgs
    {
        public ProviderResponseEventArgs(object returnValue, OperationPersistentData persistentData)
        {
            ReturnValue = returnValue;
            PersistentData = persistentData;
        }

        public object ReturnValue { get; set; }

        public OperationPersistentData PersistentData { get; private set; }
    }
}
