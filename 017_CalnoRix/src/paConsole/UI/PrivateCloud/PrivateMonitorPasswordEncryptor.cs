/*
 * Encrypts and decrypts passwords with Windows DPAPI (ProtectedData), using the UTF-8 bytes of the
 * supplied key as extra entropy and Base64 for the stored text. The plain-string pair uses machine
 * scope, so any account on the same machine can unprotect with the same key. The SecureString pair
 * uses current-user scope, which binds it to the calling Windows account. Every method logs
 * failures and returns null instead of throwing.
 */
using System;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using log4net;
using CalnoRix.Common;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;


namespace paConsole.UI.PrivateCloud
{
	public class PrivateMonitorPasswordEncryptor : IPasswordUserEncryptor
    {
		private static readonly ILog _logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// A null data or key string makes GetBytes throw, which ends here as a logged null result.
		/// </summary>
		public string EncryptString(string sData, string sEncryptionKey)
		{
			try
			{
				byte[] policyData = System.Security.Cryptography.ProtectedData.Protect(Encoding.UTF8.GetBytes(sData), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.LocalMachine);
				return Convert.ToBase64String(policyData);
			}
			catch (Exception ex)
			{
				_logger.Error("Error during encrypt password in PrivateMonitorPasswordEncryptor.", ex);
				return null;
			}
		}
		/// <summary>
		/// Decryption fails and returns null when the text is not valid Base64 or the key differs
		/// from the one used to encrypt.
		/// </summary>
		public string DecryptString(string sDataHex, string sEncryptionKey)
		{
			try
			{

				byte[] deviceIp = System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(sDataHex), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.LocalMachine);
				// Convert the decrypted data back to a string
				string dataStr = Encoding.UTF8.GetString(deviceIp);
				return dataStr;
			}
			catch (Exception ex)
			{
				_logger.Error("Error during decrypt password in PrivateMonitorPasswordEncryptor.", ex);
				return null;
			}
		}
		/// <summary>
		/// Same as the two-argument overload, but also reports the outcome through sError: empty on
		/// success, a fixed message otherwise.
		/// </summary>
		public string DecryptString(string sDataHex, string sEncryptionKey, out string sError)
		{
			try
			{
				sError = string.Empty;
				byte[] deviceIp = System.Security.Cryptography.ProtectedData.Unprotect(Convert.FromBase64String(sDataHex), Encoding.UTF8.GetBytes(sEncryptionKey), DataProtectionScope.LocalMachine);
				// Convert the decrypted data back to a string
				string dataStr = Encoding.UTF8.GetString(deviceIp);
				return dataStr;
			}
			catch (Exception ex)
			{
				_logger.Error("Error during decrypt password in PrivateMonitorPasswordEncryptor.", ex);
				sError = "Error during decrypt password";
				return null;
			}
		}

		/// <summary>
		/// The bytes come from SecureStringUtils rather than from UTF-8 encoding of a plain string;
		/// decrypt the result with DecryptSecureString.
		/// </summary>
		public string EncryptSecureString(SecureString sData, string sEncryptionKey)
		{
			try
			{
				byte[] policyData = System.Security.Cryptography.ProtectedData.Protect(
					SecureStringUtils.GetByteArrFromSecureString(sData),
					Encoding.UTF8.GetBytes(sEncryptionKey),
					DataProtectionScope.CurrentUser);
				return Convert.ToBase64String(policyData);
			}
			catch (Exception ex)
			{
				_logger.Error("Error during encrypt password in PrivateConsolePasswordEncryptor.", ex);
				return null;
			}
		}

		public SecureString DecryptSecureString(string sDataHex, string sEncryptionKey)
		{
			try
			{
				byte[] data = System.Security.Cryptography.ProtectedData.Unprotect(
					Convert.FromBase64String(sDataHex),
					Encoding.UTF8.GetBytes(sEncryptionKey),
					DataProtectionScope.CurrentUser);
				return SecureStringUtils.GetSecureStringFromByteArr(data);
			}
			catch (Exception ex)
			{
				_logger.Error("Error during decrypt password in PrivateConsolePasswordEncryptor.", ex);
				return null;
			}
		}

	}
}
