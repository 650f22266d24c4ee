using System;
using CalnoRix.ZalriVio.Client.Streaming.Converters;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Xunit;

namespace CalnoRix.Tests.DataFlow
{
    // A streamed field that holds a base64 protobuf message is written as the message's JSON; a
    // payload that does not decode gives no value instead of an error.
    public class ProtobufJsonConverterTests
    {
        [Fact]
        public void ABase64MessageBecomesItsJsonAndAnUndecodablePayloadNothing()
        {
            var converter = new ProtobufJsonConverter();
            var payload = Convert.ToBase64String(new StringValue { Value = "vm-17" }.ToByteArray());

            Assert.True(converter.TryConvert(payload, typeof(StringValue), out var json));
            Assert.Equal("{\"Value\":\"vm-17\"}", json);
            Assert.False(converter.TryConvert("not base64!", typeof(StringValue), out var none));
            Assert.Null(none);
        }
    }
}
