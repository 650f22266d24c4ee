/*
 * Flags enum of delivery media for event recipients, so Email and PushNotification can be combined
 * into one value, with All holding both bits.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients
{
    [Flags]
    public enum EventRecipientsMedium : ushort
    {
        None = 0,
        Email = 1 << 0,
        PushNotification = 1 << 1,
        All = Email | PushNotification
    }
}
