/*
 * Exposes the active login form, settable, and four events; three share LoginInteruptedEventArgs
 * while the user notice event uses NotifyMsgToUserEventArgs.
 */
using ZalriVio.WCFConnector.Engines;
using System;
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    public interface ILoginInterupted
    {
        System.Windows.Forms.Form ActiveLoginForm { get; set; }

        event EventHandler<LoginInteruptedEventArgs> LoginInterupted;
        event EventHandler<LoginInteruptedEventArgs> AfterLoginInterupted;
        event EventHandler<LoginInteruptedEventArgs> LoginExpired;
        event EventHandler<NotifyMsgToUserEventArgs> NotifyMsgToUserHandler;
    }
}
