/*
 * Declares EventArgs payloads for a compact-navigation flag, for enabling a user view, and for a
 * user view's visibility and enabled state, plus the e_AlertStatus values that ucAlertStatus uses
 * to choose its banner.
 */
using System;
namespace paConsole.UI {

    public class OnCompactNavigationStyleChanged : EventArgs {
        public OnCompactNavigationStyleChanged(bool isCompact) {
            this.IsNewCompactStyle = isCompact;
        }
        private bool m_bool;
        public bool IsNewCompactStyle { get { return m_bool; } set { m_bool = value; } }
    }
    public class EnableViewChangedEventArgs : EventArgs {

        public EnableViewChangedEventArgs(CalnoRix.ZalriVio.Client.Enums.eUserView view, bool enable) {
            this.UserView = view;
            this.Enable = enable;
        }
        public CalnoRix.ZalriVio.Client.Enums.eUserView UserView { get; private set; }
        private bool m_bool;
        public bool Enable { get { return m_bool; } private set { m_bool = value; } }
    }

    public class ViewVisibilityAndEnableEventArgs : EventArgs {
        private bool m_isVisible;
        private bool m_isEnabled;
        public ViewVisibilityAndEnableEventArgs() { }
        public CalnoRix.ZalriVio.Client.Enums.eUserView UserView { get; set; }

        public bool IsViewVisible { get { return m_isVisible; } set { m_isVisible = value; } }
        public bool IsViewEnabled { get { return m_isEnabled; } set { m_isEnabled = value; } }
    }


    /// <summary>
    /// Member names are part of stored data, because ucAlertStatus builds its per-user registry
    /// value names from ToString of these values. None is the one value whose banner stays hidden.
    /// </summary>
    public enum e_AlertStatus {
        LessThanPromotionConditionValue,
        AddComputersToUntilRegister,
        GetYourFreeTShirt,
        None
    }
}
