/*
 * Keeps a login response between runs in a WebLoginToken file in the persistent folder. Save
 * serializes the response to JSON, encrypts it for the current user, Base64-encodes it and writes
 * the file; TryGet reads, decodes and deserializes in reverse. Both methods catch and log every
 * exception, so a failure shows up only as a false result or as no file written.
 */
using System;
using System.IO;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio;

namespace paConsole.UI.LoginWizards
{
    public class JwtLoginResponseProvider : ILoginResponseProvider
    {
        private readonly ILog _logger = LogManager.GetLogger("paConsole.UI.LoginWizards.JwtTokenProvider");
        private readonly IEncryptProvider _encryptProvider = new EncryptProvider();

        public bool TryGet(out ApplicationLoginResponse response)
        {
            // Set before the try so the out value is null on every false return, including the
            // catch path.
            response = null;
            try
            {
                var path = Utils.PersistentFolder + "\\WebLoginToken";

                // A missing file is the ordinary no-saved-login case, so it returns false without
                // logging an error.
                if (!File.Exists(path))
                {
                    return false;
                }

                var encrypted = File.ReadAllText(path);
                var decryptedToken = _encryptProvider.DecryptToken(encrypted);
                response = JsonConvert.DeserializeObject<ApplicationLoginResponse>(decryptedToken);
                return true;
            }
            catch (Exception e)
            {
                _logger.Error("An error occurred during reading ApplicationLoginResponse token from file.", e);
                return false;
            }
        }

        public void Save(ApplicationLoginResponse jwt)
        {
            try
            {
                if (jwt == null)
                {
                    _logger.Error("ZalriVio WebLogin: the Jwt token that was received is null");
                    return;
                }
                var data = JsonConvert.SerializeObject(jwt);
                // Base64 turns the encrypted bytes into text for WriteAllText; DecryptToken
                // decodes it again when TryGet reads the file.
                var encryptedToken = Convert.ToBase64String(_encryptProvider.EncryptToken(data));
               File.WriteAllText(Utils.PersistentFolder + "\\WebLoginToken", encryptedToken);
            }
            catch (Exception e)
            {
                _logger.Error("ZalriVio WebLogin: an error occurred while saving the JWT token.", e);
            }
        }
    }
}
