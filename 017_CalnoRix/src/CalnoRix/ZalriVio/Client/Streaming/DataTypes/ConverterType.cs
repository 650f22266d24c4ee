/*
 * Names the value converters as uint codes from None at 0 to ProtobufJsonConverter at 9; every
 * member has an explicit number, so inserting a new one does not shift the others.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public enum ConverterType : uint
    {
        None = 0,
        Default = 1,
        MillisecondsEpochTime = 2,
        Encrypter = 3,
        ElapsedTime2MillisecondsEpochTime = 4,
        NumberFromString = 5,
        ElapsedTimeStartTime2MillisecondsEpochTime = 6,
        ObjectToStringConverter = 7,
        Json = 8,
        ProtobufJsonConverter = 9
    }

}
