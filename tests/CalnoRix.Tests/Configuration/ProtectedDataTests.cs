using System;
using CalnoRix.Configuration;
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
        public void UniqueValuesDifferingOnlyInCaseGoToTheStoreAsOneUnderATurkishCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                var request = new ConfigurationCheckInRequest { ElementUpdates = new ElementsUpdateCollection() };
                foreach (var name in new[] { "Info", "info" })
                {
                    request.ElementUpdates.Add(new ConfigurationElementUpdate { Element = new ConfigurationElement { Name = "Name", IsAttribute = true, Data = name, Restrictions = new[] { "unique" } } });
                }

                request.PrepareForSubmission(new DefaultDataRenderer());

                Assert.Equal(request.ElementUpdates[0].Element.ComparableValue, request.ElementUpdates[1].Element.ComparableValue);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AValueOfATypeWithNoProtectedFormIsRefused()
        {
            var renderer = new DefaultDataRenderer();

            Assert.Throws<ConfigurationDataProtectionException>(() => renderer.PrepareForSubmission(new Uri("http://127.0.0.1/")));
        }
    }
}
