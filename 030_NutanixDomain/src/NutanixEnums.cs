/*
 * Groups two enums: the kinds of entity a record can represent, and status codes that carry
 * readable descriptions.
 */
using System.ComponentModel;

namespace NutanixDomain
{
    public class NutanixEnums
    {
        /// <summary>
        /// Members take the implicit values 0 to 5 in declaration order, so inserting or reordering
        /// members changes their stored numbers. VMachine is the default, 0.
        /// </summary>
        public enum EntityType
        {
            VMachine,
            VDisk,
            Host,
            Folder,
            Datastore,
            Snapshots
        };

        /// <summary>
        /// The values match HTTP status codes except GeneralError, whose 600 lies outside that
        /// range. default(StatusCode) is 0, which matches no member.
        /// </summary>
        public enum StatusCode : int
        {
            [Description("General Error")]
            GeneralError = 600,

            [Description("Ok")]
            OK = 200,

            [Description("Bad request")]
            BadRequest = 400,

            [Description("Unauthorized")]
            Unauthorized = 401,

            [Description("Forbidden")]
            Forbidden = 403,

            [Description("Not Found")]
            NotFound = 404,

            [Description("Internal Server Error")]
            InternalServerError = 500,

            [Description("Service Unavailable")]
            ServiceUnavailable = 503,

            [Description("Created")]
            Created = 201
        }
    }
}
