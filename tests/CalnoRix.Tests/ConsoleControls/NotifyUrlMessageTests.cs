using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using paConsole.UI.Dialogs;
using UserManagement.DataContracts;
using WelteTia;
using Xunit;

namespace CalnoRix.Tests.ConsoleControls
{
    [Collection("Windows Forms")]
    public class NotifyUrlMessageTests
    {
        [Fact]
        public void UrlMessageOpensWithItsCaptionAndSizeAndAMessageShownOnceIsRemembered()
        {
            var message = new TorraBexMessage
            {
                sMessageId = Guid.NewGuid().ToString(),
                eShowUntil = ShowUntil.MessageDisplayOnce,
                oMessageBody = new ZalriVioMessageBody { sCaption = "Maintenance tonight", sBody = "about:blank", iMessageWidth = 500, iMessageHeight = 300 },
            };
            string caption = null;
            Size size = Size.Empty;
            EventHandler closeWhenShown = (s, e) =>
            {
                var form = Application.OpenForms.OfType<frmNotifyUrlMsgToUser>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    caption = form.Text;
                    size = form.Size;
                    form.Close();
                }
            };
            Application.Idle += closeWhenShown;
            try
            {
                Assert.Equal(DialogResult.Yes, frmNotifyUrlMsgToUser.Show(message));
            }
            finally
            {
                Application.Idle -= closeWhenShown;
            }

            Assert.Equal("Maintenance tonight", caption);
            Assert.Equal(new Size(500, 300), size);
            using (var key = Registry.CurrentUser.OpenSubKey(MessagesConsts.NOTIFICATION_TO_USER, true))
            {
                Assert.Equal((int)DialogResult.Yes, key.GetValue(message.sMessageId));
                key.DeleteValue(message.sMessageId);
            }
        }
    }
}
