using System;
using System.Linq;
using System.Reflection;
using Google.Protobuf.Reflection;
using ZalriVio.Communication.Grpc.v1;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // Every gRPC message class of the agent services points at its entry in its file descriptor.
    public class AgentChannelDataTests
    {
        [Fact]
        public void EachAgentServiceMessagePointsAtItsOwnDescriptor()
        {
            Type[] types;
            // Other parts' types that Mono can't load (Windows-only framework types) don't matter here.
            try { types = typeof(CallbackResult).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var files = types
                .Where(t => t.Namespace != null && t.Namespace.StartsWith("ZalriVio.Communication.Grpc") && t.Name.EndsWith("Reflection"))
                .Select(t => (FileDescriptor)t.GetProperty("Descriptor").GetValue(null))
                .ToList();

            Assert.Equal(15, files.Count);
            foreach (var message in files.SelectMany(f => f.MessageTypes))
                Assert.Same(message, message.ClrType.GetProperty("Descriptor").GetValue(null));
            Assert.Equal("SubmitCallbackResult", AgentCallbackService.Descriptor.Methods[1].Name);
        }
    }
}
