using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalnoRix.Controls.Credentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.General;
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

        [Fact]
        public void AnAddNewClosedWithoutSavingPutsBackTheChoiceThePickerOpenedWith()
        {
            EventHandler cancelDialog = (s, e) => Application.OpenForms.OfType<KeyChainItemSettingsDialogConsole>().FirstOrDefault(f => f.Visible)?.Close();
            using (var picker = new ucKeyChainCombo { AllowAddNew = true })
            {
                picker.Init(false);
                var combo = (ComboBox)picker.Controls.Find("comboItems", true)[0];
                Assert.True(picker.IsCurrentUserSelected);

                Application.Idle += cancelDialog;
                try
                {
                    combo.SelectedItem = picker.sAddNew;
                }
                finally
                {
                    Application.Idle -= cancelDialog;
                }

                Assert.True(picker.IsCurrentUserSelected);
            }
        }

        [Fact]
        public void ACredentialRemovedFromTheSharedChainLeavesTheSharedPicker()
        {
            FieldInfo current = typeof(ApplicationRunner).GetField("s_Current", BindingFlags.Static | BindingFlags.NonPublic);
            object runner = current.GetValue(null);
            new ApplicationRunner();
            KeyChain shared = KeyChainFactory.SharedChain;
            var kept = new KeyChainItem { Key = Guid.NewGuid().ToString(), FriendlyName = "ops-kept", Creds = new sxCredentials { UserName = "ops1", UserDomain = "CORP" } };
            var removed = new KeyChainItem { Key = Guid.NewGuid().ToString(), FriendlyName = "ops-removed", Creds = new sxCredentials { UserName = "ops2", UserDomain = "CORP" } };
            kept.Creds.SetPassword("a");
            removed.Creds.SetPassword("b");
            shared.AddItem(kept, true);
            shared.AddItem(removed, true);
            try
            {
                using (var picker = new ucSharedKeyChainCombo())
                {
                    picker.Init(false, filter: item => true);
                    var items = ((ComboBox)picker.Controls.Find("comboItems", true)[0]).Items;
                    Assert.Contains(removed, items.Cast<object>());

                    shared.RemoveItem(removed);

                    Assert.DoesNotContain(removed, items.Cast<object>());
                    Assert.Contains(kept, items.Cast<object>());
                }
            }
            finally
            {
                shared.RemoveItem(kept);
                shared.RemoveItem(removed);
                current.SetValue(null, runner);
            }
        }

        [Fact]
        public void ATickedSelectAllIsNotListedAmongTheChosenNames()
        {
            using (var combo = new CheckedComboBox { SelectAllEnabled = true, ItemsToDisplay = 5 })
            {
                combo.Items.Add("<Select All>", true);
                combo.Items.Add("us-east-1", true);
                combo.Items.Add("eu-west-1", true);
                combo.InvalidateText();

                Assert.Equal("us-east-1, eu-west-1", combo.InnerComboBox.Text);
            }
        }
    }
}
