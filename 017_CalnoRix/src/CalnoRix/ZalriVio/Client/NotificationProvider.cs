using System;
using System.Collections.Generic;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.SessionProviders;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Holds the client's copy of the user's notification settings and registered mobile devices;
    /// server requests go through the login engine, and the On... methods apply their results to
    /// the local list.
    /// </summary>
    public class NotificationProvider : INotificationProvider
    {
        #region C'tor

        public NotificationProvider(LogInEngine engine,
                                    IZalriVioSessionProvider sessionProvider)
        {
            m_Engine = engine;
            m_SessionProvider = sessionProvider;
            // Starts with an empty list so the device loops work before any server data arrives;
            // SetNotificationsInfo or SetUserDevicesList later replace this list, and the setter
            // accepts null.
            this.UserDevices = new List<UserDeviceInfo>();
        }

        #endregion

        #region INotificationProvider Interface

        public bool AccountActivated
        {
            get { return m_AccountActivated; }
            set { m_AccountActivated = value; }
        }

        public bool IsUserDisableEmailNotifications
        {
            get { return m_IsUserDisableEmailNotifications; }
            set { m_IsUserDisableEmailNotifications = value; }
        }

        public List<UserDeviceInfo> UserDevices
        {
            get { return m_UserDevices; }
            set { m_UserDevices = value; }
        }

        /// <summary>
        /// Push and e-mail management are enabled only when the current session logged in with
        /// OnlineStatus.Online; this assumes CurrentSession is set.
        /// </summary>
        public bool IsPushNotificationsManagerEnabled => m_SessionProvider.CurrentSession.LoginMode == OnlineStatus.Online;

        public bool IsEmailNotificationsManagerEnabled => m_SessionProvider.CurrentSession.LoginMode == OnlineStatus.Online;

        /// <summary>
        /// Replaces the device list without raising OnFireUserDevicesChanged, unlike
        /// SetUserDevicesList.
        /// </summary>
        public void SetNotificationsInfo(bool accountActivated, bool isUserDisableEmailNotifications, List<UserDeviceInfo> userDevices)
        {
            this.AccountActivated = accountActivated;
            this.IsUserDisableEmailNotifications = isUserDisableEmailNotifications;
            this.UserDevices = userDevices;
        }

        public void AddMobileDevice(AddMobileDeviceRequest request, OperationResponseCallBack callback)
        {
            // Stamps the request with organization and user before it is queued, so this call has
            // to come before StartOperation.
            CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.SetOrganizationAndUser(request);
            StartOperation(OperationType.AddMobileDevice, request, callback);
        }

        /// <summary>
        /// Adds the device as given, with no check for an existing DeviceId, so repeating a success
        /// adds a duplicate entry.
        /// </summary>
        public void OnMobileDeviceAddedSuccessfully(UserDeviceInfo userDeviceInfo)
        {
            this.UserDevices.Add(userDeviceInfo);
            this._UserDevicesChanged();
        }

        public event EventHandler OnFireUserDevicesChanged;

        private void _UserDevicesChanged()
        {
            this.OnFireUserDevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveMobileDevice(RemoveMobileDeviceRequest request, OperationResponseCallBack callback)
        {
            CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.SetOrganizationAndUser(request);
            StartOperation(OperationType.RemoveMobileDevice, request, callback);
        }

        /// <summary>
        /// When several entries share the DeviceId, the last match is the one removed; with no
        /// match, nothing changes and no event is raised.
        /// </summary>
        public void OnRemoveMobileDevice(UserDeviceInfo userDeviceInfo)
        {
            UserDeviceInfo deviceInfo = null;
            foreach (UserDeviceInfo device in UserDevices)
            {
                if (device.DeviceId == userDeviceInfo.DeviceId)
                {
                    deviceInfo = device;
                }
            }

            if (deviceInfo != null)
            {
                this.UserDevices.Remove(deviceInfo);
                this._UserDevicesChanged();
            }
        }

        public void RenameMobileDeviceFriendlyName(RenameMobileDeviceFriendlyNameRequest request, OperationResponseCallBack callback)
        {
            CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.SetOrganizationAndUser(request);
            StartOperation(OperationType.RenameMobileDeviceFriendlyName, request, callback);
        }

        public void OnRenameMobileDeviceFriendlyName(UserDeviceInfo userDeviceInfo)
        {
            foreach (UserDeviceInfo device in this.UserDevices)
            {
                // Every entry with this DeviceId is renamed, and the change event fires once per
                // match, so duplicates raise it more than once.
                if (device.DeviceId == userDeviceInfo.DeviceId)
                {
                    device.FriendlyName = userDeviceInfo.FriendlyName;
                    this._UserDevicesChanged();
                }
            }
        }

        public void SetUserDevicesList(List<UserDeviceInfo> list)
        {
            this.UserDevices = list;
            this._UserDevicesChanged();
        }

        public void SendTestPushNotification(SendTestPushNotificationRequest request, OperationResponseCallBack callback)
        {
            CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.SetOrganizationAndUser(request);
            StartOperation(OperationType.SendTestPushNotification, request, callback);
        }

        /// <summary>
        /// Passes no callback, so the caller works with the returned OperationRequest instead.
        /// </summary>
        public OperationRequest GetUserDevices(GetUserDevicesRequest request)
        {
            CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.SetOrganizationAndUser(request);
            return StartOperation(OperationType.GetUserDevices, request, null);
        }

        /// <summary>
        /// This request is not stamped with organization and user, unlike the other device
        /// operations.
        /// </summary>
        public void UpdateEmailNotificationStatus(UpdateEmailNotificationsStatusRequest request, OperationResponseCallBack callback)
        {
            StartOperation(OperationType.UpdateEmailNotificationsStatus, request, callback);
        }

        /// <summary>
        /// True as soon as any device has Active status; an empty list gives false.
        /// </summary>
        public bool HasActivatedDevice()
        {
            foreach (UserDeviceInfo device in this.UserDevices)
            {
                if (device.eStatus == global::Notifications.Lib.eDeviceStatus.Activated)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Private methods

        public OperationRequest StartOperation(OperationType type, object request, OperationResponseCallBack callback)
        {
            return StartOperation(type, request, null, callback);
        }

        /// <summary>
        /// Builds the operation and hands it to the engine; the same object is returned so callers
        /// can follow it.
        /// </summary>
        private OperationRequest StartOperation(OperationType type, object request, object tag, OperationResponseCallBack callback)
        {
            OperationRequest operation = new OperationRequest()
            {
                Type = type,
                Request = request,
                CallBack = callback,
                Tag = tag
            };

            m_Engine.StartOperation(operation);

            return operation;
        }

        #endregion

        #region Instance Data

        private LogInEngine m_Engine;
        private IZalriVioSessionProvider m_SessionProvider;

        bool m_AccountActivated = false;
        bool m_IsUserDisableEmailNotifications = false;
        List<UserDeviceInfo> m_UserDevices;

        #endregion
    }
}
