/*
 * Trigger origin choices, plus image index values that run by position from RecordStress 0 to
 * Scheduled 9.
 */
namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public enum TriggerSource
    {
        Local, Community, CommunityCustomized
    }

    public enum eTriggerImageIndex
    {
        RecordStress,
        EventEntryRecieved,
        ProcessStarted,
        ProcessExited,
        UserLoggedOn,
        UserLoggedOff,
        SessionStateChanged,
        ComputerDown,
        Advanced,
        Scheduled
    }
}
