/*
 * Holds one set of upload credentials, decrypts their fields in place when applied, and hands them
 * out until they count as expired. ObtainCreds returns null when nothing is held or the expiry
 * check fails, and ResetCreds clears the cache.
 */
using CalnoRix.ZalriVio.Uploader;
using System;
using System.Text;
using CalnoRix.ZalriVio.SessionProviders;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

public class AmazonS3CredsProvider : UploadRoutine.IAmazonS3CredsProvider
{
    private UploaderCredentials _creds = null;

    public AmazonS3CredsProvider()
    {
    }

    private bool IsExpired
    {
        get
        {
            if (null != _creds)
            {
                var expires = _creds.Expiration;
                // The threshold lies five minutes after Expiration, so credentials expiring at
                // 12:00 UTC are still returned at 12:04 and treated as expired after 12:05.
                var threshold = expires.Add(TimeSpan.FromMinutes(5));
                return threshold < DateTime.UtcNow;
            }
            return true;
        }
    }

    public UploaderCredentials ObtainCreds()
    {
        if (IsExpired)
        {
            return null;
        }
        return _creds;
    }

    /// <summary>
    /// Applying null clears the cache, the same as ResetCreds.
    /// </summary>
    public void ApplyCreds(UploaderCredentials creds)
    {
        _creds = creds;
        if (null != _creds)
        {
            DecryptCreds(_creds);
        }
    }

    public void ResetCreds()
    {
        _creds = null;
    }

    /// <summary>
    /// Overwrites each field of the passed object, which arrives as Base64 ciphertext, with its
    /// decrypted UTF-8 text.
    /// </summary>
    private void DecryptCreds(UploaderCredentials creds)
    {
		var sessionProvider = ZalriVioSessionProvider.Provider;
        if (null == sessionProvider)
        {
            throw new InvalidOperationException("Could not decrypt credentials. Failed to obtain session provider.");
        }
        var sessionKeyProvider = sessionProvider.GetSessionEncryptor();
        if (null == sessionKeyProvider)
        {
            throw new InvalidOperationException("Could not decrypt credentials. Failed to obtain session key.");
        }

        var encoding = Encoding.UTF8;
        creds.AccessKeyId = encoding.GetString(sessionKeyProvider.Decrypt(Convert.FromBase64String(creds.AccessKeyId)));
        creds.SessionToken = encoding.GetString(sessionKeyProvider.Decrypt(Convert.FromBase64String(creds.SessionToken)));
        creds.SecretAccessKey = encoding.GetString(sessionKeyProvider.Decrypt(Convert.FromBase64String(creds.SecretAccessKey)));
    }
}
