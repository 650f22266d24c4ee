namespace A
{
    /// <summary>
    /// The kind of change a record event carries, in the order the record comparers rank them.
    /// </summary>
    internal enum RecordEventType
    {
        retNoEvent,
        retNew,
        retChange,
        retDelete
    }
}
