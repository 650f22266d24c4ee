namespace CalnoRix.ZalriVio.Communication.Outbound.Grpc
{
    /// <summary>
    /// Protobuf string fields take no null, so a null string travels as an empty one and comes
    /// back as null.
    /// </summary>
    public static class StringExtensions
    {
        public static string ToGrpcString(this string value)
        {
            return value ?? string.Empty;
        }

        public static string FromGrpcString(this string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
