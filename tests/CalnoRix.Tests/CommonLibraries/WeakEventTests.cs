using System;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // WeakEvent finds a registered handler again by its method and target.
    public class WeakEventTests
    {
        int calls;
        void OnEvent(object sender, EventArgs e) { calls++; }

        [Fact]
        public void UnregisterRemovesTheHandlerThatRegisterAdded()
        {
            var weakEvent = new WeakEvent();
            weakEvent.Register(OnEvent);
            weakEvent.Invoke(this, EventArgs.Empty);
            weakEvent.Unregister(OnEvent);
            weakEvent.Invoke(this, EventArgs.Empty);

            Assert.Equal(1, calls);
        }
    }
}
