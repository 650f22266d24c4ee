namespace Notifications.Lib
{
    public enum eDeviceStatus
    {
        /// <summary>
        /// None is zero, so it is the default device status.
        /// </summary>
        None = 0,
        Activated = 1,
        Disabled = 2
    }
}
