using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // The agent side's pairing of the callback requests it sends with the replies that come back
    // later under the same request id.
    public class CallbackResultsProviderTests
    {
        private const string Ns = "SystemAgent.Zalrivio.Agents.Managment.CollectorCommunication.Grpc.Shared.";
        private static readonly Assembly Lib = typeof(CallbackResult).Assembly;
        private readonly object _provider = Activator.CreateInstance(Lib.GetType(Ns + "CallbackResultsProvider", true), new object[] { null });

        private object Call(string method, Type[] generic, params object[] args)
        {
            var m = Array.Find(_provider.GetType().GetMethods(), x => x.Name == method && x.IsGenericMethod == (generic != null) && x.GetParameters().Length == args.Length);
            try { return (generic != null ? m.MakeGenericMethod(generic) : m).Invoke(_provider, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        private Task<string> Send(string requestId, Guid owner) =>
            (Task<string>)Call("RegisterRequest", new[] { typeof(string) },
                Activator.CreateInstance(Lib.GetType(Ns + "CallbackRequestHandlerInfo", true), requestId, owner, "c1", CallbackType.GetAgentInfo),
                (Func<Task>)(() => Task.CompletedTask), false, CancellationToken.None);

        [Fact]
        public void AReplyCompletesTheRequestSentUnderItsId()
        {
            var reply = Send("r1", Guid.NewGuid());
            Call("RequestCompletedSuccessfully", new[] { typeof(string) }, "r1", "agent info");

            Assert.Equal("agent info", reply.Result);
            Assert.Throws<InvalidOperationException>(() => Call("RequestCompletedSuccessfully", null, "r1"));
        }

        [Fact]
        public void AnOwnersRequestsAreCancelledTogether()
        {
            var owner = Guid.NewGuid();
            var mine = Send("r1", owner);
            var other = Send("r2", Guid.NewGuid());

            Call("CancelAllCallbacksOfOwner", null, owner);

            Assert.Throws<TaskCanceledException>(() => mine.GetAwaiter().GetResult());
            Assert.False(other.IsCompleted);
            Call("RequestCompletedWithException", null, "r2", "agent refused");
            Assert.Equal("agent refused", Assert.Throws<InvalidOperationException>(() => other.GetAwaiter().GetResult()).Message);
        }
    }
}
