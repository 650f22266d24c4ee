using System.Windows.Forms;
using CalnoRix.Controls.Credentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.Security;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    [Collection("Windows Forms")]
    public class CloudCredsTests
    {
        [Fact]
        public void StoredSecretIsShownMaskedAndKeptUnlessTheUserTypesANewOne()
        {
            var stored = new sxCredentials { UserName = "app-id", UserDomain = "." };
            stored.SetPassword("s3cret");
            var item = new KeyChainItem { Creds = stored, IsCloud = true, CloudCredentialType = KeyChainCloudCredentialType.ServicePrincipal };
            using (var control = new ucCloudCreds())
            {
                control.InitializeCredentials(item);
                var secretBox = (TextBox)control.Controls.Find("SecretKeyTextBox", true)[0];

                Assert.NotEqual("s3cret", secretBox.Text);
                Assert.True(control.TryGetCreds(out IsxCredential kept));
                Assert.Equal("s3cret", kept.GetPlainPassword());

                secretBox.Text = "n3w";
                Assert.True(control.TryGetCreds(out IsxCredential typed));
                Assert.Equal("n3w", typed.GetPlainPassword());
            }
        }
    }
}
