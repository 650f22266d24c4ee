using System;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Security;
using Xunit;

namespace CalnoRix.Tests.Configuration
{
    // Element values travel to the store in the renderer's typed form and are read back from it.
    public class ProtectedDataTests
    {
        public static TheoryData<object> Values => new TheoryData<object>
        {
            42, (short)-7, 9000000000L, 2.5d, true, 'x', (byte)200, "monitor-01",
            new DateTime(2024, 5, 6, 7, 8, 9), TimeSpan.FromMinutes(90)
        };

        [Theory]
        [MemberData(nameof(Values))]
        public void AValueReadBackFromItsProtectedFormHasItsTypeAndValue(object value)
        {
            var renderer = new DefaultDataRenderer();

            object readBack = renderer.ParseProtectedData(renderer.PrepareForSubmission(value));

            Assert.Equal(value, readBack);
            Assert.IsType(value.GetType(), readBack);
        }

        [Fact]
        public void AValueOfATypeWithNoProtectedFormIsRefused()
        {
            var renderer = new DefaultDataRenderer();

            Assert.Throws<ConfigurationDataProtectionException>(() => renderer.PrepareForSubmission(new Uri("http://127.0.0.1/")));
        }
    }
}
