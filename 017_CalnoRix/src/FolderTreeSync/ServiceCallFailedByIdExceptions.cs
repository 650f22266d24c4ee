/*
 * Declares three internal exceptions, each passing a Guid to the OnlineServiceCallFailedException
 * base. They differ only by type, so handlers can tell them apart.
 */
using System;
using CalnoRix.ZalriVio.Communication.Outbound.Exceptions;

namespace FolderTreeSync
{
    internal class ServiceCallFailedByIdException : OnlineServiceCallFailedException
    {
        public ServiceCallFailedByIdException(Guid id) : base(id)
        {
        }
    }

    internal class ServiceCallFailedByIdRetryException : OnlineServiceCallFailedException
    {
        public ServiceCallFailedByIdRetryException(Guid id) : base(id)
        {
        }
    }

    internal class ServiceCallFailedByIdAgentException : OnlineServiceCallFailedException
    {
        public ServiceCallFailedByIdAgentException(Guid id) : base(id)
        {
        }
    }
}
