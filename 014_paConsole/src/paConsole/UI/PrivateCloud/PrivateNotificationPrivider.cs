/*
 * Implements the notification provider for private-cloud mode, where email notifications are
 * enabled and push notifications and mobile devices are not. Notification state is kept in memory:
 * SetNotificationsInfo stores the email opt-out flag and device list, while AccountActivated reads
 * true whatever is passed. Changing the email alert policy builds a complete user-details update
 * from the engine's current account and session and gives it to the logon controller, which runs
 * it and answers through the caller's callback. Each mobile-device and push operation throws
 * NotImplementedException instead of doing work.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using ZalriVio.WCFConnector.Engines;
using UserManagement.DataContracts;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.UMPrivateCloud.Lib.Data;

namespace paConsole.UI.PrivateCloud
{
    public class PrivateNotificationPrivider : INotificationProvider
    {
        /// <summary>
        /// Supplies the current account and session whose details fill the user-details update.
        /// </summary>
        private paConsoleEngine engine;
        /// <summary>
        /// Runs the user-details update that UpdateEmailNotificationStatus starts.
        /// </summary>
        private IPrivateLogonSessionController logonController;

        public PrivateNotificationPrivider(paConsoleEngine engine, IPrivateLogonSessionController logonController)
        {
            this.engine = engine;
            this.logonController = logonController;
        }

        /// <summary>
        /// The getter returns true and the setter discards the value, so the accountActivated
        /// argument of SetNotificationsInfo has no effect.
        /// </summary>
        public bool AccountActivated
        {
            get
            {
                return true;
            }
            set
            {
                //do nothing
            }
        }
        private bool isUserDisableEmailNotifications;
        public bool IsUserDisableEmailNotifications
        {
            get { return isUserDisableEmailNotifications; }
            set { isUserDisableEmailNotifications = value; }
        }

        private List<UserDeviceInfo> userDevices;
        public List<UserDeviceInfo> UserDevices
        {
            get
            {
                return userDevices;
            }
            set
            {
                userDevices = value;
            }
        }

        /// <summary>
        /// Backing delegate for OnFireUserDevicesChanged; the event accessors add and remove
        /// handlers on it.
        /// </summary>
        private EventHandler fireOnUserDevicesChanged;
        public event EventHandler OnFireUserDevicesChanged
        {
            add { fireOnUserDevicesChanged += value; }
            remove { fireOnUserDevicesChanged -= value; }
        }

        /// <summary>
        /// Fixed capability flags: push notifications are reported off and email notifications on.
        /// </summary>
        public bool IsPushNotificationsManagerEnabled
        {
            get { return false; }
        }
        public bool IsEmailNotificationsManagerEnabled
        {
            get { return true; }
        }
        /// <summary>
        /// The private update carries the whole user record, so email, names and mobile number are
        /// copied unchanged from engine.CurrentAccount. Only EmailAlertsPolicy comes from the
        /// request, and the user id comes from the session's account context. CurrentAccount and
        /// CurrentSession must be set, or building the request throws before any operation starts.
        /// </summary>
        public void UpdateEmailNotificationStatus(UpdateEmailNotificationsStatusRequest request, OperationResponseCallBack callback)
        {
            PrivateUpdateUserDetailsRequest privateRequest = new PrivateUpdateUserDetailsRequest()
            {
                Email = engine.CurrentAccount.Email,
                FirstName = engine.CurrentAccount.FirstName,
                LastName = engine.CurrentAccount.LastName,
                MobileNumber = engine.CurrentAccount.MobileNumber,
                UserId = engine.CurrentSession.AccountContext.Account.UserId,
                EmailAlertsPolicy = request.NewEmailAlertsPolicy
            };
            // The caller's callback is passed through, so the update result reaches the caller by
            // way of the logon controller.
            logonController.StartOperation(PrivateOperationType.UpdateUserDetails, privateRequest, callback);
        }

        /// <summary>
        /// A null device list is replaced by an empty one, so UserDevices is not null after this
        /// call.
        /// </summary>
        public void SetNotificationsInfo(bool accountActivated, bool isUserDisableEmailNotifications, List<UserDeviceInfo> userDevices)
        {
            if (userDevices == null)
                userDevices = new List<UserDeviceInfo>();
            this.AccountActivated = accountActivated;
            this.IsUserDisableEmailNotifications = isUserDisableEmailNotifications;
            this.UserDevices = userDevices;
        }

        /// <summary>
        /// Like the other device and push methods below, this throws at once, so callers must not
        /// reach it in private-cloud mode.
        /// </summary>
        public void AddMobileDevice(AddMobileDeviceRequest request, OperationResponseCallBack callback)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void OnMobileDeviceAddedSuccessfully(UserManagement.DataContracts.UserDeviceInfo userDeviceInfo)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void RemoveMobileDevice(UserManagement.DataContracts.RemoveMobileDeviceRequest request, OperationResponseCallBack callback)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void OnRemoveMobileDevice(UserManagement.DataContracts.UserDeviceInfo userDeviceInfo)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void RenameMobileDeviceFriendlyName(UserManagement.DataContracts.RenameMobileDeviceFriendlyNameRequest request, OperationResponseCallBack callback)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void OnRenameMobileDeviceFriendlyName(UserManagement.DataContracts.UserDeviceInfo userDeviceInfo)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public OperationRequest GetUserDevices(UserManagement.DataContracts.GetUserDevicesRequest request)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        public void SetUserDevicesList(List<UserManagement.DataContracts.UserDeviceInfo> list)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");

        }

        public void SendTestPushNotification(SendTestPushNotificationRequest request, OperationResponseCallBack callback)
        {
            throw new NotImplementedException("This functionality is not supported for private cloud.");
        }

        /// <summary>
        /// Always false, since this provider keeps no devices.
        /// </summary>
        public bool HasActivatedDevice()
        {
            return false;
        }
    }
}
