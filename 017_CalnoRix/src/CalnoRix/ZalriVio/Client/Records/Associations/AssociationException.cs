/*
 * Defines the exception thrown for association failures. Besides the message, it carries a numeric
 * error code, an optional free-form string and an optional blocking transaction, and callers
 * compare ErrorCode against the listed constants.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class AssociationException : Exception 
    {
        public const int ERROR_Request = 1;
        public const int ERROR_Member_Critical_Section = 2;
        public const int ERROR_NotFound = 3;
        public const int ERROR_InvalidState = 4;
        public const int ERROR_NodeNotFound = 5;
        public const int ERROR_NotFound_CreateMatch = 6;
        public const int ERROR_GeneralCommitFailure = 7;

        /// <summary>
        /// When no code is passed, ErrorCode is -1, which is outside the listed constants.
        /// </summary>
        public AssociationException(string message, int code = -1, string data = null )
            : base(message)
        {
            ErrorCode = code;

            CustomData = data;
        }

        public int ErrorCode { get; set; }

        public string CustomData { get; set; }

        public TransactionInfo BlockingTransaction { get; set; }
    }
}
