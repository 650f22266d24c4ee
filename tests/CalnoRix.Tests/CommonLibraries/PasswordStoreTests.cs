using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using Xunit;

namespace CalnoRix.Tests.CommonLibraries
{
    // Stored passwords: each encryption type reads back what it wrote, and a wrong key reads
    // nothing.
    public class PasswordStoreTests
    {
        [Fact]
        public void EachTypeReadsBackItsOwnCipherText()
        {
            string error = null;
            foreach (var type in new[] { EncryptionType.PaCommon, EncryptionType.SecurityUtils })
            {
                string cipher = PasswordStore.GetPasswordEncrypted("s3cret", type, "org-1");
                Assert.NotEqual("s3cret", cipher);
                Assert.Equal("s3cret", PasswordStore.DecryptPassword(cipher, type, "org-1", ref error));
            }

            var secure = PasswordStore.DecryptSecureStringPassword(
                PasswordStore.GetPasswordEncrypted(PasswordStore.StringToSecureString("pw"), EncryptionType.SecurityUtils, "org-1"),
                EncryptionType.SecurityUtils, "org-1", ref error);
            Assert.Equal("pw", PasswordStore.SecureStringToString(secure));
            Assert.Null(error);
        }

        [Fact]
        public void AnotherOrganizationsKeyReadsNothing()
        {
            string error = null;
            string cipher = PasswordStore.GetPasswordEncrypted("s3cret", EncryptionType.SecurityUtils, "org-1");

            Assert.NotEqual("s3cret", PasswordStore.DecryptPassword(cipher, EncryptionType.SecurityUtils, "org-2", ref error));
        }
    }
}
