using System;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // The program's service registry over its Castle container.
    public class ServiceDirectorTests
    {
        interface IClock { DateTime Now { get; } }
        class Clock : IClock { public DateTime Now { get { return DateTime.MinValue; } } }
        class Closing : IDisposable { public bool Disposed; public void Dispose() { Disposed = true; } }

        [Fact]
        public void RegisteredServicesAreFoundAndClearDisposesWhatWasKeptForClosing()
        {
            ServiceDirector.Create(new CastleServiceDirector());
            var closing = new Closing();
            try
            {
                Assert.Null(ServiceDirector.TryGetService<IClock>());
                ServiceDirector.SetService<IClock>(() => new Clock());
                ServiceDirector.RegisterInClosing(closing);

                Assert.Same(ServiceDirector.GetService<IClock>(), ServiceDirector.GetService<IClock>());
                Assert.Throws<ArgumentException>(() => ServiceDirector.GetService<IServiceProvider>());
            }
            finally
            {
                ServiceDirector.Clear();
            }

            Assert.True(closing.Disposed);
            Assert.Null(ServiceDirector.TryGetService<IClock>());
        }
    }
}
