/*
 * Shows modal WinForms prompts for instructions, translating the instruction library's PromptLevel
 * and UserOptions values to WinForms icons and buttons, and DialogResult values back to
 * UserOptions. Prompt uses a remembering message box tied to a registry location when a
 * cached-reply descriptor is supplied, and a plain DotNetBar MessageBoxEx otherwise. Both boxes
 * are parented on Form.ActiveForm. PromptForCreds shows a credentials picker and returns the
 * chosen key-chain item.
 */
using System.Windows.Forms;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using DialogResult = System.Windows.Forms.DialogResult;

namespace paConsole.UI.ActionsUIComponents
{
    public class ActionsUIPromptProvider : IActionsUIPromptProvider
    {
        public UserOptions Prompt(
            string message,
            string caption,
            PromptLevel level,
            UserOptions options,
            CachedPromptReply cachedReply = null)
        {
            // A cached-reply descriptor sends the prompt through MessageBoxWithState, which takes
            // a registry subkey and value along with a default button and an optional result
            // filter; without a descriptor none of these apply.
            if (cachedReply != null)
            {
                MessageBoxProperties messageBoxProperties = new MessageBoxProperties
                {
                    Caption = caption,
                    Message = message,
                    MessageBoxButtons = this.ToButtons(options),
                    MessageBoxDefaultButton = MessageBoxDefaultButton.Button1,
                    MessageBoxIcons = this.ToIcon(level),
                    RegistrySubKey = "Software\\CalnoRix\\ZalriVio\\Instructions\\RemoteAssistance",
                    RegistryValue = "raInitialProgram"
                };
                // These assignments overwrite the subkey and value set in the initializer, so the
                // registry location given to MessageBoxWithState always comes from cachedReply.
                messageBoxProperties.RegistrySubKey = cachedReply.Path;
                messageBoxProperties.RegistryValue = cachedReply.Name;
                // Only a single flag converts to a matching button result; a combined value such
                // as OK|Cancel maps to DialogResult.None in ToDialogResult.
                if (cachedReply.SaveCacheOnlyFor != UserOptions.None)
                    messageBoxProperties.RememberOnlyOnThisResult = this.ToDialogResult(cachedReply.SaveCacheOnlyFor);
                bool userSelectedRememberDontAskAgainCheckbox;
                bool dialogResultAddedToRegistry;
                // Form.ActiveForm is null when none of the application's forms is active, and then
                // no owner window is passed.
                DialogResult dialogResult = MessageBoxWithState.Show(
                    messageBoxProperties,
                    out userSelectedRememberDontAskAgainCheckbox,
                    out dialogResultAddedToRegistry, (IWin32Window)Form.ActiveForm);
                return this.ToUserOptions(dialogResult);
            }

            DialogResult result = DevComponents.DotNetBar.MessageBoxEx.Show((IWin32Window)Form.ActiveForm, message,
                caption, this.ToButtons(options), this.ToIcon(level));
            return this.ToUserOptions(result);
        }

        /// <summary>
        /// Any level outside these four, including values outside the enum, falls back to no icon.
        /// </summary>
        private MessageBoxIcon ToIcon(PromptLevel level)
        {
            switch (level)
            {
                case PromptLevel.Info:
                    return MessageBoxIcon.Asterisk;
                case PromptLevel.Question:
                    return MessageBoxIcon.Question;
                case PromptLevel.Warning:
                    return MessageBoxIcon.Exclamation;
                case PromptLevel.Error:
                    return MessageBoxIcon.Hand;
                default:
                    return MessageBoxIcon.None;
            }
        }

        /// <summary>
        /// The flags are matched as exact combinations. For example, OK|Cancel gives OKCancel and
        /// Cancel|Yes|No gives YesNoCancel, but Yes alone or OK|Yes|No falls through to a plain OK
        /// button.
        /// </summary>
        private MessageBoxButtons ToButtons(UserOptions options)
        {
            switch (options)
            {
                case UserOptions.OK:
                    return MessageBoxButtons.OK;
                case UserOptions.OK | UserOptions.Cancel:
                    return MessageBoxButtons.OKCancel;
                case UserOptions.Yes | UserOptions.No:
                    return MessageBoxButtons.YesNo;
                case UserOptions.Cancel | UserOptions.Yes | UserOptions.No:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    return MessageBoxButtons.OK;
            }
        }

        /// <summary>
        /// Only a single flag converts; any combination or None returns DialogResult.None.
        /// </summary>
        private DialogResult ToDialogResult(UserOptions options)
        {
            switch (options)
            {
                case UserOptions.OK:
                    return DialogResult.OK;
                case UserOptions.Cancel:
                    return DialogResult.Cancel;
                case UserOptions.Yes:
                    return DialogResult.Yes;
                case UserOptions.No:
                    return DialogResult.No;
                default:
                    return DialogResult.None;
            }
        }

        /// <summary>
        /// Results with no UserOptions value, such as Abort, Retry or Ignore, become None.
        /// </summary>
        private UserOptions ToUserOptions(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return UserOptions.OK;
                case DialogResult.Cancel:
                    return UserOptions.Cancel;
                case DialogResult.Yes:
                    return UserOptions.Yes;
                case DialogResult.No:
                    return UserOptions.No;
                default:
                    return UserOptions.None;
            }
        }

        /// <summary>
        /// Only a Cancel result gives null; any other result returns the dialog's SelectedItem. The
        /// using block disposes the dialog after its result has been read.
        /// </summary>
        public KeyChainItem PromptForCreds(
            string caption,
            string message,
            string hint = null,
            bool cloudCreds = false)
        {
            using (ChooseCredentialsDialog credentialsDialog =
                new ChooseCredentialsDialog(caption, message, hint, cloudCreds, false))
            {
                return credentialsDialog.ShowDialog() == DialogResult.Cancel ? null : credentialsDialog.SelectedItem;
            }
        }
    }
}
