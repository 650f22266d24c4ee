/*
 * Defines a signed offline registration record and two request records, each stored as XML through
 * SecureStream readers and writers. The registration record is turned into a comma-separated
 * string by CreateBlob. Sign signs the UTF-16 bytes of that string with RSA and SHA1, and
 * ValidateFile checks them against an embedded public key. Load deserializes a file, checks its
 * signature, and can then check the machine environment and a password against the stored hash.
 * Each of these failures is reported as an OfflineFileValidationException that carries a reason
 * code. The two request types store their password through an AES string helper, and their Load
 * returns null on any error.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using UserManagement.DataContracts;
using log4net;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.ComponentModel;
using License.WS.Shared.DataContracts;
using libSecureStream;
 

namespace UserManagement.OfflineFile
{
    /// <summary>
    /// Only UserId, UserName, Email, PasswordHash, OrganizationId, OrganizationName,
    /// ExpirationDate, EnvironmentId.ForestHash, SessionsLimit, OfflineVersion and
    /// LicenseInfo.LicenseId go into the signed blob. FirstName, LastName, the EULA fields,
    /// ScreenshotRestriction and MobileNumber are not in it, so changing them does not affect
    /// ValidateFile.
    /// </summary>
    [Serializable]
    [DataContract]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class OfflineRegistrationFile
    {
        /// <summary>
        /// Public RSA key in .NET XML form, holding only a modulus and an exponent, which
        /// RSAFromXml loads for verification. As a private field it is not written by
        /// XmlSerializer, so it never appears in saved files.
        /// </summary>
        private string keySpec = "<RSAKeyValue><Modulus>p6NNhcMtKLTcjjIRmD5PEE2Wns20JhJDqxsmah+1Np19pLgMzW8U5W9uWxSMOUlcfSLsMDubJU1mkK86lgmMRYOIIIJzmIZH/pEA4TIUU7pUNwQCh5Ium8AKD2gkcNBVEZMGYHbIG2GGuulW9S+OrlGGbkQYOOIbFljaiWbpNC0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        #region Properties

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to deserialize this type in Load.
        /// </summary>
        public OfflineRegistrationFile()
        {
            
        }

        public string UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public string OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        /// <summary>
        /// In the blob this becomes ToUniversalTime().Ticks. For a value whose Kind is not Utc,
        /// that result depends on the time zone of the machine running CreateBlob.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public EnvironmentHashInfo EnvironmentId { get; set; }
        public string EULAVersion { get; set; }

        public string EULAContentRTF { get; set; }

        public int ScreenshotRestriction { get; set; }


        /// <summary>
        /// Hex text of the RSA signature, written by Sign and read back by ValidateFile.
        /// </summary>
        public string ValidationString { get; set; }
        public int SessionsLimit { get; set; }
        public string OfflineVersion { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
        public string MobileNumber { get; set; }
        #endregion
              

        /// <summary>
        /// Builds the exact string that is signed and verified: eleven values joined by commas in a
        /// fixed order. Changing the order, the separator or how any value is formatted makes every
        /// previously signed file fail ValidateFile.
        /// </summary>
        public virtual string CreateBlob()
        {
            // Only EnvironmentId is checked here, because it is dereferenced for ForestHash in the
            // format call.
            if (this.EnvironmentId == null)
            {
                throw new Exception("Regsitration data is not complete.");
            }

            // for server sync -> no require serverlocalizotype && target location id
            return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", this.UserId, this.UserName, this.Email, this.PasswordHash, this.OrganizationId, this.OrganizationName, this.ExpirationDate.ToUniversalTime().Ticks, this.EnvironmentId.ForestHash, this.SessionsLimit, this.OfflineVersion, this.LicenseInfo.LicenseId);
        }

        /// <summary>
        /// Same blob, but the expiration is shifted by timeDifferences before the UTC conversion.
        /// For example, a one-hour difference raises the ticks value by 36,000,000,000.
        /// ValidateFile rebuilds the blob with the parameterless overload.
        /// </summary>
        public virtual string CreateBlob(TimeSpan timeDifferences)
        {
            if (this.EnvironmentId == null)
            {
                throw new Exception("Regsitration data is not complete.");
            }                        

            // for server sync -> no require serverlocalizotype && target location id
            return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", this.UserId, this.UserName, this.Email, this.PasswordHash, this.OrganizationId, this.OrganizationName, this.ExpirationDate.Add(timeDifferences).ToUniversalTime().Ticks, this.EnvironmentId.ForestHash, this.SessionsLimit, this.OfflineVersion, this.LicenseInfo.LicenseId);
        }

        /// <summary>
        /// check if the file data is valid and signature is corrects
        /// </summary>
        /// <returns>true if file is valid, otherwise false</returns>
        public bool ValidateFile()
        {
            // Failures are thrown, not returned. Validation exceptions pass through unchanged, and
            // any other exception, such as a bad hex string or a key import error, is wrapped with
            // reason Unknown.
            try
            {
                #region Signature validation

                if (EnvironmentId == null)
                {
                    throw new OfflineFileValidationException("Offline file is missing with environment reference", OfflineValidationErrorReason.Environment);
                }

                if (string.IsNullOrEmpty(ValidationString))
                {
                    throw new OfflineFileValidationException("There seems to be a problem with the selected file. Signature section is missing.", OfflineValidationErrorReason.TamperedFile);	
                }
                // Turns the hex text back into raw signature bytes. It must use the same hex
                // convention as the BytesToHexString call in Sign.
                byte[] signValue = CalnoRix.Security.AESStringEncryptor.HexStringToBytes(ValidationString);
                // prepare the data blob to verify signature
                byte[] data = System.Text.Encoding.Unicode.GetBytes(CreateBlob());

                // Loads the embedded public key; the using block disposes the provider after this
                // single check.
                using (RSACryptoServiceProvider lrsaKey = RSAFromXml(keySpec))
                {
                    // verify signature

                    if (!lrsaKey.VerifyData(data, new SHA1CryptoServiceProvider(), signValue))
                    {
                        // VerifyData returns false when the blob rebuilt from the current field
                        // values differs from the one that was signed, or when the signature came
                        // from another key.
                        throw new OfflineFileValidationException("Offline file is invalid.", OfflineValidationErrorReason.TamperedFile);
                    }
                    
                }
                #endregion

                return true;
            }
            catch (OfflineFileValidationException)
            {
                // Rethrowing here keeps the specific reasons above from being replaced with
                // Unknown by the general handler below.
                throw;
            }
            catch (Exception ex)
            {
                throw new OfflineFileValidationException("There was an unexpected error verifying the offile file signature.", ex, OfflineValidationErrorReason.Unknown);
            }
        }


        /// <summary>
        /// Signs the same UTF-16 CreateBlob bytes that ValidateFile verifies, using SHA1 and the
        /// caller's key, which must include the private part. The result replaces ValidationString,
        /// so call this only after every signed field has its final value.
        /// </summary>
        public void Sign(RSACryptoServiceProvider rsa)
        {
            // prepare the data blob to sign
            string data = CreateBlob();
            byte[] databytes = System.Text.Encoding.Unicode.GetBytes(data);

            byte[] signature = rsa.SignData(databytes, new SHA1CryptoServiceProvider());

            //generate extra validation
            this.ValidationString = CalnoRix.Security.AESStringEncryptor.BytesToHexString(signature);
        }

        public void Sign(RSACryptoServiceProvider rsa, TimeSpan timeDifferences)
        {
            // prepare the data blob to sign
            string data = CreateBlob();
            byte[] databytes = System.Text.Encoding.Unicode.GetBytes(data);

            byte[] signature = rsa.SignData(databytes, new SHA1CryptoServiceProvider());

            //generate extra validation
            this.ValidationString = CalnoRix.Security.AESStringEncryptor.BytesToHexString(signature);
        }

        /// <summary>
        /// Creates a RSACryptoServiceProvider from the given xml
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        protected RSACryptoServiceProvider  RSAFromXml(string xml)
        {
            // The caller owns the returned provider and must dispose it, as ValidateFile does with
            // a using block.
            CspParameters lcspParams = new CspParameters();
            // Provider type 1 is the CryptoAPI PROV_RSA_FULL provider type.
            lcspParams.ProviderType = 1;
            RSACryptoServiceProvider lrsaKey = new RSACryptoServiceProvider(lcspParams);
            lrsaKey.FromXmlString(xml);
            return lrsaKey;
        }


        /// <summary>
        /// Load the offline file from the given path
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>instance of OfflineRegistrationFile; throws OfflineFileValidationException if the file could not be loaded or validated</returns>
        public static OfflineRegistrationFile Load(string path, EnvironmentHashInfo currentLocation, Func<string> getPasswordFunction, bool bValidateLocationAndPassword)
        {
            OfflineRegistrationFile retOffileFile = null;
           
            // An IOException while reading is reported with reason IOError; every other exception
            // from this block is reported as FileFormat.
            try
            {
                //read the base file for verification

                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    throw new OfflineFileValidationException(string.Format("The file '{0}' does not exist.", path), OfflineValidationErrorReason.IOError);
                }
                // Reads through SecureStream.GetStreamReader, matching the
                // SecureStream.GetStreamWriter that Save uses.
                using (StreamReader sr = SecureStream.GetStreamReader(path))
                {
                    XmlSerializer deSerializer = new XmlSerializer(typeof(OfflineRegistrationFile));
                    retOffileFile = (OfflineRegistrationFile)deSerializer.Deserialize(sr);
                    sr.Close();
                }
            }
            catch (IOException io)
            {
                throw new OfflineFileValidationException("Failed to read file from disk.",io,OfflineValidationErrorReason.IOError);
            }
            catch (Exception ex)
            {
                throw new OfflineFileValidationException("Invalid file format.", ex, OfflineValidationErrorReason.FileFormat);
            }

            // The signature is checked first, and ValidateFile throws on failure, so the location
            // and password checks only ever run on data that verified.
            if (!retOffileFile.ValidateFile())
            {
                return null;
            }
            
            // The location is checked before the password, so getPasswordFunction is called only
            // once the environment matches. When bValidateLocationAndPassword is false,
            // currentLocation and getPasswordFunction are never used.
            if (bValidateLocationAndPassword)
            {
                // check if it is being run from the registered location
                retOffileFile.VailidateLocation(currentLocation);
                // if so check if the password is right
                retOffileFile.ValidatePassword(getPasswordFunction());  
            }

            return retOffileFile;
        }

        /// <summary>
        /// Hashes the UTF-16 bytes of the input with MD5, turns the hash into hex, and compares it
        /// with PasswordHash by exact, case-sensitive string equality. A null or empty input is
        /// compared as string.Empty, which passes only when PasswordHash is itself empty.
        /// </summary>
        public void ValidatePassword(string userPassword)
        {                                    
            string hashPasswordInput = string.Empty;
            if(!string.IsNullOrEmpty(userPassword)){

                try
                {
                    using (MD5CryptoServiceProvider md5Hasher = SecureCryptographic.CreateMD5CryptoServiceProvider())
                    {
                        byte[] hashedDataBytes = md5Hasher.ComputeHash(System.Text.Encoding.Unicode.GetBytes(userPassword ));
                        hashPasswordInput = CalnoRix.Security.AESStringEncryptor.BytesToHexString(hashedDataBytes);
                    }
                }
                catch (Exception ex)
                {
                    // Any error while hashing is reported as InvalidPassword, the same reason used
                    // for a wrong password.
                    throw new OfflineFileValidationException("Error occurred while validating user password.", ex, OfflineValidationErrorReason.InvalidPassword);
                }
            }

            if (hashPasswordInput != PasswordHash)
            {
                throw new OfflineFileValidationException("Incorrect password.", OfflineValidationErrorReason.InvalidPassword);
            }
        }

        /// <summary>
        /// Leaves the matching rule to EnvironmentHashInfo.Match and throws with reason Environment
        /// when it does not match.
        /// </summary>
        public void VailidateLocation(EnvironmentHashInfo currentLocation)
        {
            if (EnvironmentId.Match(currentLocation))
            {
                return;
            }

            throw new OfflineFileValidationException("The selected offline file cannot be used from your current location.", OfflineValidationErrorReason.Environment);
        }

        /// <summary>
        /// Save the offline registration file
        /// </summary>
        /// <param name="path">Path to the file</param>
        public void Save(string path)
        {
            // Writes every public property as XML through SecureStream; keySpec is private and is
            // not included.
            try
            {
                using (StreamWriter sw = SecureStream.GetStreamWriter(path))
                {
                    XmlSerializer serializer = new XmlSerializer(this.GetType());
                    serializer.Serialize(sw, this);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Save failures are wrapped in a plain Exception that names the path, not in an
                // OfflineFileValidationException.
                throw new Exception(string.Format("Failed to save Offline registration file to {0}", path), ex);
            }
        } 


        /// <summary>
        /// Returns the user account
        /// </summary>
        /// <returns></returns>
        public UserAccount GetUserAccount()
        {
            // new Guid throws if UserId is null or not in a GUID format, so call this only on a
            // loaded, complete file.
            return new UserAccount()
            {
                UserId = new Guid(this.UserId),
                UserName = this.UserName,
                FirstName = this.FirstName,
                LastName = this.LastName,
                Email = this.Email
            };
        }

        /// <summary>
        /// Returns the organization info
        /// </summary>
        /// <returns></returns>
        public OrganizationInfo GetOrganizationInfo()
        {
            // Same GUID parsing rule as GetUserAccount, applied to OrganizationId.
            return new OrganizationInfo()
            {
                OrganizationId = new Guid(this.OrganizationId),
                OrganizationName = this.OrganizationName
            };
        }

        /// <summary>
        /// Returns true if expired
        /// </summary>
        /// <returns></returns>
        public bool IsExpired()
        {

            DateTime expireTime = this.ExpirationDate;
            // Compares against the local DateTime.Now. The file stays valid only while the
            // remaining time is strictly positive; for example, an expiration 12 hours from now
            // gives 0.5 days and is not expired, while an expiration exactly now or earlier is.
            return (expireTime.Subtract(DateTime.Now).TotalDays > 0) ? false : true;
        }
    }

    /// <summary>
    /// Exception thrown when a offline registration file could not be validated
    /// </summary>
    [Serializable]
    public class OfflineFileValidationException : Exception
    {
        public OfflineFileValidationException() { }
        /// <summary>
        /// Each validation failure carries an OfflineValidationErrorReason in ErrorReason, so
        /// callers can react to the cause without parsing the message.
        /// </summary>
        public OfflineFileValidationException(string message, OfflineValidationErrorReason reason) : base(message)
        {
            ErrorReason = reason;
        }
        public OfflineFileValidationException(string message, Exception inner, OfflineValidationErrorReason reason) : base(message, inner) 
        {
            ErrorReason = reason;
        }
        /// <summary>
        /// Constructor used by runtime serialization of the exception.
        /// </summary>
        protected OfflineFileValidationException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }

        public OfflineValidationErrorReason ErrorReason { get; private set; }
    }


    /// <summary>
    /// Registration request saved to disk. Password holds the text produced by SetPassword, and
    /// GetPassword reverses it.
    /// </summary>
    [Serializable]
    public class OfflineRegistrationFileRequest  
    {
        #region Properties

        public OfflineRegistrationFileRequest()
        {
        }

        public Guid? OrganizationId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string OrganizationName { get; set; }
        public EnvironmentHashInfo EnvironmentId { get; set; }
        public int OrganizationSize { get; set; }
        public string ApplicationVersion { get; set; }
        public bool IsNewAccount { get; set; }
        public bool IsNewOrganization{ get; set; }
        public bool JoinExistingOrganization { get; set; }

        public string ActivationCode { get; set;  }

        public string MobileNumber { get; set; }

        public string TraficSourceId { get; set; }
        #endregion


        /// <summary>
        /// Any exception from decryption returns string.Empty, so callers cannot tell a failed
        /// decryption from an empty password.
        /// </summary>
        public string GetPassword()
        {
            try
            {
                return new CalnoRix.Security.AESStringEncryptor().Decrypt(this.Password);
            }
            catch (Exception)
            {
                return string.Empty;
            } 
        }
        /// <summary>
        /// Errors during encryption are swallowed, which leaves Password at its previous value.
        /// </summary>
        public void SetPassword(string passwd)
        {
            try
            {
                CalnoRix.Security.AESStringEncryptor aes = new CalnoRix.Security.AESStringEncryptor();
                Password = aes.Encrypt(passwd);
            }
            catch (Exception)
            { 
            }
        }


        /// <summary>
        /// Save the offline registration request
        /// </summary>
        /// <param name="path">Path to the file</param>
        public void Save(string path)
        {
            // Any serialization or I/O failure is wrapped in a plain Exception that names the
            // path.
            try
            {
                using (StreamWriter sw = SecureStream.GetStreamWriter(path))
                {
                    XmlSerializer serializer = new XmlSerializer(this.GetType());
                    serializer.Serialize(sw, this);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to save Offline registration request to {0}", path), ex);
            }
        }

        /// <summary>
        /// Load the offline registration request from the given path
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>null if there was error while loading. Otherwise, instance of OfflineRegistrationFileRequest </returns>
        public static OfflineRegistrationFileRequest Load(string path)
        {
            // A missing file and any read or parse error both give null, unlike
            // OfflineRegistrationFile.Load, which throws.
            if (!File.Exists(path))
            {
                return null;
            }

            OfflineRegistrationFileRequest retOffileFile = null;
            try
            {
                using (StreamReader sr = SecureStream.GetStreamReader(path))
                {
                    XmlSerializer deSerializer = new XmlSerializer(typeof(OfflineRegistrationFileRequest));
                    retOffileFile = (OfflineRegistrationFileRequest)deSerializer.Deserialize(sr);
                    sr.Close();
                }
                return retOffileFile;
            }
            catch (Exception)
            {

                return null;
            }
        }
    }

    /// <summary>
    /// Service-user request for a computer. It has the same password handling and the same Save and
    /// Load behavior as OfflineRegistrationFileRequest.
    /// </summary>
    [Serializable]
    public class OfflineServiceUserFileRequest
    {
        #region Properties

        public OfflineServiceUserFileRequest()
        {
        }

        public Guid? OrganizationId { get; set; }
        public string  ComputerName { get; set; }
        public string OrganizationName { get; set; }
        public EnvironmentHashInfo EnvironmentId { get; set; }
        public string ApplicationVersion { get; set; }
        /// <summary>
        /// Holds a Guid rather than a string, so XmlSerializer parses it directly during Load, and
        /// a malformed value makes Load return null.
        /// </summary>
        public Guid RequestingUserId { get; set; }

        public string ActivationCode { get; set; }
        public string Password { get; set; }
        #endregion

        /// <summary>
        /// Any exception from decryption returns string.Empty instead of propagating.
        /// </summary>
        public string GetPassword()
        {
            try
            {
                return new CalnoRix.Security.AESStringEncryptor().Decrypt(this.Password);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Errors during encryption are swallowed, which leaves Password unchanged.
        /// </summary>
        public void SetPassword(string passwd)
        {
            try
            {
                CalnoRix.Security.AESStringEncryptor aes = new CalnoRix.Security.AESStringEncryptor();
                Password = aes.Encrypt(passwd);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Save the offline service user request
        /// </summary>
        /// <param name="path">Path to the file</param>
        public void Save(string path)
        {
            // Any serialization or I/O failure is wrapped in a plain Exception that names the
            // path.
            try
            {
                using (StreamWriter sw = SecureStream.GetStreamWriter(path))
                {
                    XmlSerializer serializer = new XmlSerializer(this.GetType());
                    serializer.Serialize(sw, this);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to save Offline registration request to {0}", path), ex);
            }
        }

        /// <summary>
        /// Load the offline service user request from the given path
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>null if there was error while loading. Otherwise, instance of OfflineServiceUserFileRequest </returns>
        public static OfflineServiceUserFileRequest Load(string path)
        {
            // Returns null both when the file is missing and when reading or deserializing it
            // fails.
            if (!File.Exists(path))
            {
                return null;
            }

            OfflineServiceUserFileRequest retOffileFile = null;
            try
            {
                using (StreamReader sr = SecureStream.GetStreamReader(path))
                {
                    XmlSerializer deSerializer = new XmlSerializer(typeof(OfflineServiceUserFileRequest));
                    retOffileFile = (OfflineServiceUserFileRequest)deSerializer.Deserialize(sr);
                    sr.Close();
                }
                return retOffileFile;
            }
            catch (Exception)
            { 
                return null;
            }
        }
    }
}
