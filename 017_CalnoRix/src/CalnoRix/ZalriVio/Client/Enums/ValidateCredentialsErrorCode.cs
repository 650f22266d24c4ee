/*
 * Codes for a failed credentials validation: General is -1 and the rest run from 1000 to 1008.
 */
using ZalriVio.Common.Validation;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;

namespace CalnoRix.ZalriVio.Client.Enums
{
    public enum ValidateCredentialsErrorCode
    {
        /// <summary>
        /// Zero is undefined here, so an uninitialised value is none of these codes.
        /// </summary>
        General = -1,
        KeyExpired = 1000,
        MonitorUnreachable = 1001,
        KeyNotFound = 1002,
        MonitorNotFound = 1003,
        DomainNotFound = 1004,
        SessionProviderNotValid = 1005,
        CreateJwtError = 1006,
        ShadowAccountError = 1007,
        DomainNotInSite = 1008
    }
}
