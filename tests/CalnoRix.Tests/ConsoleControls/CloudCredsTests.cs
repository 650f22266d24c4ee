using System.Reflection;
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

        [Fact]
        public void AMissingSecretIsFlaggedUntilOneIsTyped()
        {
            using (var control = new ucCloudCreds())
            {
                ((TextBox)control.Controls.Find("AccessKeyTextbox", true)[0]).Text = "app-id";
                var secretPanel = control.Controls.Find("splitContainer1", true)[0];
                var errors = (ErrorProvider)typeof(ucCloudCreds).GetField("errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);

                Assert.False(control.TryGetCreds(out IsxCredential none));
                Assert.Equal("Enter Secret Key", errors.GetError(secretPanel));

                ((TextBox)control.Controls.Find("SecretKeyTextBox", true)[0]).Text = "s3cret";
                Assert.True(control.TryGetCreds(out IsxCredential creds));
                Assert.Equal("", errors.GetError(secretPanel));
            }
        }
    }
}
