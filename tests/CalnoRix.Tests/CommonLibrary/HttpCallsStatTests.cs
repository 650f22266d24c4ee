using System;
using System.Linq;
using CommonLibrary.RestApi;
using Xunit;

namespace CalnoRix.Tests.CommonLibrary
{
    // The collectors' REST call statistics: errors are handed over once, and a clone keeps its own.
    public class HttpCallsStatTests
    {
        [Fact]
        public void PopErrorsHandsOverEachErrorOnce()
        {
            var stat = new HttpCallsStat();
            stat.AddError(DateTimeOffset.UtcNow, "https://127.0.0.1/a", 429, "throttled");
            stat.AddError(DateTimeOffset.UtcNow, "https://127.0.0.1/b", 500, "failed");

            var first = stat.PopErrors();

            Assert.Equal(new[] { 429, 500 }, first.Select(e => e.ErrorCode));
            Assert.Empty(stat.PopErrors());
        }

        [Fact]
        public void CloneKeepsItsOwnErrorsAndCounters()
        {
            var stat = new HttpCallsStat();
            stat.IncrementTotalRequestCount();
            stat.IncrementThrottlingErrorsCount();
            stat.AddTotalTimeInMilliseconds(40);
            stat.AddError(DateTimeOffset.UtcNow, "u", 503, "busy");

            var clone = stat.Clone();
            stat.Reset();
            stat.AddError(DateTimeOffset.UtcNow, "v", 404, "gone");

            Assert.Equal(1, clone.TotalRequestCount);
            Assert.Equal(1, clone.ThrottlingErrorsCount);
            Assert.Equal(40, clone.TotalTimeInMilliseconds);
            Assert.Equal(503, clone.PopErrors().Single().ErrorCode);
            Assert.Equal(0, stat.TotalRequestCount);
        }
    }
}
