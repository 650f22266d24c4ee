/*
 * Event data for CuCatalogServiceChanged, carrying the exception and the descriptor that raised
 * it.
 */
using CalnoRix.Configuration.Exceptions;
using System;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public class CuCatalogServiceUnavaileableEventArgs : EventArgs
    {
        ServiceUnavailableException m_exp;
        CuCatalogServiceDescriptor m_instance;
        bool m_tryAgain;
        DateTime m_invocationTime;
        int m_envelopSize;
        DateTime m_failureTime;
        string m_failedMethod;
        /// <summary>
        /// ExceptionDetails and Descriptor can only be set here. The other properties are public
        /// read-write and are not set by this constructor, so they hold their default values, such
        /// as false, DateTime.MinValue, 0 and null, unless a raiser or handler assigns them.
        /// </summary>
        public CuCatalogServiceUnavaileableEventArgs(ServiceUnavailableException exp, CuCatalogServiceDescriptor instance)
        {
           
            this.ExceptionDetails = exp;
            this.Descriptor = instance;
        }

        public ServiceUnavailableException ExceptionDetails
        {
            get { return m_exp; }
            private set { m_exp = value; }
        }

        public CuCatalogServiceDescriptor Descriptor
        {
            get { return m_instance; }
            private set { m_instance = value; }
        }

        public bool TryAgain
        {
            get { return m_tryAgain; }
            set { m_tryAgain = value; }
        }

        public DateTime InvocationTime
        {
            get { return m_invocationTime; }
            set { m_invocationTime = value; }
        }

        public int EnvelopSize
        {
            get { return m_envelopSize; }
            set { m_envelopSize = value; }
        }

        public DateTime FailureTime
        {
            get { return m_failureTime; }
            set { m_failureTime = value; }
        }

        public string FailedMethod
        {
            get { return m_failedMethod; }
            set { m_failedMethod = value; }
        }

    }
}
