/*
 * Checks a TokenResponse: whether its refresh token has expired, and its expiration span when one
 * can be obtained.
 */
using ZalriVio.Horizon.API.ResponseObjects;
using System;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface ITokenValidator
    {
        bool IsRefreshTokenExpired(TokenResponse oldToken);

        bool TryGetExpiration(TokenResponse token, out TimeSpan timeSpan);
    }
}
