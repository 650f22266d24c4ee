namespace CalnoRix.WebServices
{
    /// <summary>
    /// A SOAP client that keeps the size of the last message it sent.
    /// </summary>
    public interface ITrackSoapMessageSize
    {
        void RecordLastOutgoingMessageSize(int size);

        int LastOutgoingMessageSize { get; }
    }
}
