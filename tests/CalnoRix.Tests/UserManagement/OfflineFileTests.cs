using System;
using System.Security.Cryptography;
using License.WS.Shared.DataContracts;
using UserManagement.DataContracts;
using UserManagement.OfflineFile;
using Xunit;

namespace CalnoRix.Tests.UserManagement
{
    public class OfflineFileTests
    {
        private static OfflineRegistrationFile File(DateTime expiration)
        {
            return new OfflineRegistrationFile
            {
                UserId = "u", UserName = "user", Email = "u@example.invalid", PasswordHash = "h",
                OrganizationId = "o", OrganizationName = "org", ExpirationDate = expiration,
                EnvironmentId = new EnvironmentHashInfo { ForestHash = "F" }, OfflineVersion = "1",
                LicenseInfo = new LicenseInfo(), ValidationString = new string('0', 256)
            };
        }

        [Fact]
        public void AFileSignedByAnotherKeyIsRefusedAsTampered()
        {
            using (var otherKey = new RSACryptoServiceProvider(1024))
            {
                var signed = new SignedOfflineFile(File(DateTime.Now.AddDays(30)), otherKey);

                var ex = Assert.Throws<OfflineFileValidationException>(() => signed.GetFile());
                Assert.Equal(OfflineValidationErrorReason.TamperedFile, ex.ErrorReason);
            }
        }

        [Fact]
        public void AFileWhoseSignatureDoesNotVerifyIsRefused()
        {
            var ex = Assert.Throws<OfflineFileValidationException>(() => File(DateTime.Now.AddDays(30)).ValidateFile());
            Assert.Equal(OfflineValidationErrorReason.TamperedFile, ex.ErrorReason);
        }

        [Fact]
        public void AFilePastItsExpirationDateIsExpired()
        {
            Assert.True(File(DateTime.Now.AddDays(-1)).IsExpired());
        }
    }
}
