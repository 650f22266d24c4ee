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

        /// <summary>
        /// The provider's result; when the provider answered with the exception it met, reading
        /// the result throws that exception.
        /// </summary>
        public object ReturnValue
        {
            get
            {
                if (_returnValue is Exception exception)
                {
                    throw exception;
                }

                return _returnValue;
            }
            set { _returnValue = value; }
        }

        private object _returnValue;

        public OperationPersistentData PersistentData { get; private set; }
    }
}
