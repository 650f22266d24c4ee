/*
 * Computer attribute updates are queued through a void method, while removal is asynchronous and
 * carries an OperationDescriptor; an event reports attribute updates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IComputerAttributesComponent
    {
        event EventHandler<ComputerAttributesUpdatedEventArgs> ComputerAttributesUpdated;
        void QueueUpdate(cuComputerAttributes computerAttributes);
        Task RemoveComputerAttributes(IEnumerable<cuComputerAttributes> computerAttributes, OperationDescriptor operationDescriptor);
    }
}
