/*
 * Two small classes each store the Windows Forms control given to their constructor, and do
 * nothing more.
 */
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    public class NotificationManager
    {
        private Control _parent;
        public NotificationManager(Control parent)
        {
            _parent = parent;
        }




    }


    public class LoginNotificationMessage
    {
        /// <summary>
        /// Public and writable, unlike NotificationManager's private field.
        /// </summary>
        public System.Windows.Forms.Control parent;

        public LoginNotificationMessage(System.Windows.Forms.Control parent)
        {
            this.parent = parent;
        }
    }
}
