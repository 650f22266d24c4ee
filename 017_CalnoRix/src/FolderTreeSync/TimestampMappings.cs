/*
 * Carries DateTime values over gRPC as a tick count plus a scale marker and a kind, and reads them
 * back. Only the tick scale that ToProtoTimestamp writes is accepted on return.
 */
using FolderTreeSync;
using System;
using Grpc.Core;

namespace FolderTreeSync
{
    internal static class TimestampMappings
    {
        public static PRINENOR.Package.DateTime ToProtoTimestamp(this DateTime dateTime)
        {
            return new PRINENOR.Package.DateTime
            {
                Value = dateTime.Ticks,
                Scale = PRINENOR.Package.DateTime.Types.TimeSpanScale.Ticks,
                Kind = dateTime.Kind.ToProtoDateTimeKind()
            };
        }

        /// <summary>
        /// A plain numeric cast, correct only where both enums number Unspecified, Utc and Local
        /// alike.
        /// </summary>
        private static PRINENOR.Package.DateTime.Types.DateTimeKind ToProtoDateTimeKind(this DateTimeKind kind)
        {
            return (PRINENOR.Package.DateTime.Types.DateTimeKind)kind;
        }

        public static DateTime FromProtoTimestamp(this PRINENOR.Package.DateTime dateTime)
        {
            // Other scales would need unit conversion, which is not done here, so they are
            // rejected rather than misread as ticks.
            if (dateTime.Scale != PRINENOR.Package.DateTime.Types.TimeSpanScale.Ticks)
                throw new NotSupportedException($"Conversion of DateTime with scale '{dateTime.Scale}' is not supported");
            return new DateTime(dateTime.Value, dateTime.Kind.FromProtoDateTimeKind());
        }

        private static DateTimeKind FromProtoDateTimeKind(this PRINENOR.Package.DateTime.Types.DateTimeKind kind)
        {
            return (DateTimeKind)kind;
        }
    }
}
