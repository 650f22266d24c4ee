/*
 * Manages a user's mobile devices and notification settings. Add, remove and rename requests go
 * out with a callback, and the matching On* methods take the resulting UserDeviceInfo.
 * SetNotificationsInfo sets the three state properties in one call. OnFireUserDevicesChanged
 * reports changes to the device list.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;
    using System.Collections.Generic;

    using global::ZalriVio.WCFConnector.Engines;

    using UserManagement.DataContracts;
    
    public interface INotificationProvider
    {
        #region Methods

        void AddMobileDevice(AddMobileDeviceRequest request, OperationResponseCallBack callback);
        /// <summary>
        /// Follow-up to AddMobileDevice, carrying the added device's info.
        /// </summary>
        void OnMobileDeviceAddedSuccessfully(UserDeviceInfo userDeviceInfo);
        void RemoveMobileDevice(RemoveMobileDeviceRequest request, OperationResponseCallBack callback);
        /// <summary>
        /// Follow-up to RemoveMobileDevice.
        /// </summary>
        void OnRemoveMobileDevice(UserDeviceInfo userDeviceInfo);        
        void RenameMobileDeviceFriendlyName(RenameMobileDeviceFriendlyNameRequest request,
            OperationResponseCallBack callback);
        /// <summary>
        /// Follow-up to RenameMobileDeviceFriendlyName.
        /// </summary>
        void OnRenameMobileDeviceFriendlyName(UserDeviceInfo userDeviceInfo);        
        /// <summary>
        /// Unlike the other requests, this takes no callback and returns the OperationRequest it
        /// issued.
        /// </summary>
        OperationRequest GetUserDevices(GetUserDevicesRequest request);
        /// <summary>
        /// Replaces the device list; compare UserDevices.
        /// </summary>
        void SetUserDevicesList(List<UserDeviceInfo> list);
        void SendTestPushNotification(SendTestPushNotificationRequest request, OperationResponseCallBack callback);
        void UpdateEmailNotificationStatus(UpdateEmailNotificationsStatusRequest request, OperationResponseCallBack callback);

        /// <summary>
        /// Parameters match the AccountActivated, IsUserDisableEmailNotifications and UserDevices
        /// properties.
        /// </summary>
        void SetNotificationsInfo(bool AccountActivated, bool IsUserDisableEmailNotifications,
            List<UserDeviceInfo> UserDevices);

        bool HasActivatedDevice();

        #endregion

        #region Properties

        bool AccountActivated { get; set; }
        bool IsUserDisableEmailNotifications { get; set; }
        List<UserDeviceInfo> UserDevices { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Occurs every time the UserDevices list changes
        /// </summary>
        event EventHandler OnFireUserDevicesChanged;

        /// <summary>
        /// These two are read-only properties, although they sit in the Events region.
        /// </summary>
        bool IsPushNotificationsManagerEnabled { get; }
    
        bool IsEmailNotificationsManagerEnabled { get; }

        #endregion
    }
}
