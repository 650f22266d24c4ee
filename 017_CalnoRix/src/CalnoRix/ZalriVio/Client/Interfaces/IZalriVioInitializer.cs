/*
 * Creates paConsoleEngine instances and disposes a given engine, and is itself IDisposable.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IZalriVioInitializer : IDisposable
    {
        paConsoleEngine CreateEngine();

        void Dispose(paConsoleEngine engine);
    }
}
