using System;
using System.IO;
using System.Xml.Serialization;
using libSecureStream;
using UserManagement.DataContracts;

namespace UserManagement.OfflineFile
{
    /// <summary>
    /// The offline registration file a monitor service logs in with. It is signed and validated as
    /// the user's file is, and saved under its own root element.
    /// </summary>
    [Serializable]
    public class MonitorOfflineFile : OfflineRegistrationFile
    {
        /// <summary>
        /// Loads and validates the file; with bValidateLocationAndPassword it must also come from
        /// the registered environment and match the password. Throws OfflineFileValidationException.
        /// </summary>
        public static new MonitorOfflineFile Load(string path, EnvironmentHashInfo currentLocation, Func<string> getPasswordFunction, bool bValidateLocationAndPassword)
        {
            MonitorOfflineFile file;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new OfflineFileValidationException(string.Format("The file '{0}' does not exist.", path), OfflineValidationErrorReason.IOError);
            }
            try
            {
                using (StreamReader sr = SecureStream.GetStreamReader(path))
                {
                    file = (MonitorOfflineFile)new XmlSerializer(typeof(MonitorOfflineFile)).Deserialize(sr);
                }
            }
            catch (IOException io)
            {
                throw new OfflineFileValidationException("Failed to read file from disk.", io, OfflineValidationErrorReason.IOError);
            }
            catch (Exception ex)
            {
                throw new OfflineFileValidationException("Invalid file format.", ex, OfflineValidationErrorReason.FileFormat);
            }

            file.ValidateFile();
            if (bValidateLocationAndPassword)
            {
                file.VailidateLocation(currentLocation);
                file.ValidatePassword(getPasswordFunction());
            }
            return file;
        }
    }
}
