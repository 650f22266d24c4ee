/*
 * Declares a disposable runner whose Connect returns a Services object and whose Disconnect closes
 * that connection.
 */
namespace HorizonViewAccessor
{
    using System;

    using HorizonAPI;

    public interface IHorizonApiRunner : IDisposable
    {
        Services    Connect();
        void        Disconnect();
    }
}
