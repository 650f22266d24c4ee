/*
 * Common shape of a disposable WCF endpoint wrapper. It exposes address and id, readiness, the
 * time the last message was sent, and the underlying ICommunicationObject. It also has Faulted and
 * Disposed events, Register methods that take handlers of matching types, ForceFault, and
 * ValidateEndpointByState.
 */
using System;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    public interface IService : IDisposable
    {
        string Address { get; set; }
        bool IsReady { get; }
        string Id { get; set; }
        DateTime LastTimeMessageSent { get; }
        ICommunicationObject CommObject { get; }
        void RegisterToDisposeEvent(EventHandler handler);
        void RegisterToFaultedEvent(EventHandler<object> handler);
        event EventHandler<object> Faulted;
        event EventHandler Disposed;
        void ForceFault();
        void ValidateEndpointByState();
    }
}
