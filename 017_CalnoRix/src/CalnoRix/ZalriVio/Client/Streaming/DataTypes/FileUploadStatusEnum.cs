/*
 * Lists the states of an upload file; only Created is numbered, and the rest follow in order from
 * 1.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum FileUploadStatusEnum
    {
        Created = 0,
        Serialized,
        Uploading,
        Uploaded,
        Invalid,
        Error,
        FileNotFound
    }
}
