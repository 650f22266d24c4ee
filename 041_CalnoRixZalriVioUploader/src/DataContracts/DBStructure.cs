/*
 * Declares two plain enums that are not marked as data contracts: one lists the states of an input
 * file and the other the kinds of input table columns. Both are numbered from zero in the order
 * they are declared.
 */
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    public enum InputFileStatus
    {
        Waiting,
        Active,
        UploadCompleted
    }
}

namespace CalnoRix.ZalriVio.Uploader
{
    public enum InputTablesColumnsType
    {
        General,
        Id,
        Organization,
        Channel,
        EntityEventType,
        Time,
        RuntimeID,
        CRC,
        MaxTime
    }
}
