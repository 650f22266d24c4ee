namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A header, name and value, that the remote control adds to its web socket; the action's
    /// remoteControlHeaders parameter carries an array of them as JSON.
    /// </summary>
    public class RemoteControlHeader
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
