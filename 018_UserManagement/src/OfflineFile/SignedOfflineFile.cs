/*
 * Wraps an XML-serialized offline file together with an RSA signature of its text, computed with
 * SHA-1. The constructor serializes any object, strips carriage returns, signs the UTF-8 bytes
 * with the supplied key, and stores the text inside a CDATA marker. GetFile and GetMonitorFile
 * strip that marker and verify the signature against the embedded public key. Only after
 * verification do they deserialize into OfflineRegistrationFile or MonitorOfflineFile. The static
 * loaders read the root element to decide whether a file on disk is this signed wrapper or a plain
 * file, which they hand to the target type's own Load.
 */
using zsmartx = CalnoRix;
using System;
using System.Text;
using System.Runtime.Serialization;
using CalnoRix.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;
using UserManagement.DataContracts;
using System.Xml;
using libSecureStream;
using System.ComponentModel;

namespace UserManagement.OfflineFile
{
    [DataContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SignedOfflineFile {

        private string _Content;
        private string _Signature;
        private EnvironmentHashInfo _EnvironmentId;
        /// <summary>
        /// Public half of the RSA key. GetVerifiedData checks signatures only against this value,
        /// so content must be signed with the matching private key.
        /// </summary>
        private const string _PublicKey= "<RSAKeyValue><Modulus>p6NNhcMtKLTcjjIRmD5PEE2Wns20JhJDqxsmah+1Np19pLgMzW8U5W9uWxSMOUlcfSLsMDubJU1mkK86lgmMRYOIIIJzmIZH/pEA4TIUU7pUNwQCh5Ium8AKD2gkcNBVEZMGYHbIG2GGuulW9S+OrlGGbkQYOOIbFljaiWbpNC0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";


        public SignedOfflineFile() {}

        public SignedOfflineFile(object file,RSACryptoServiceProvider rsa) {

            XmlSerializer x = new XmlSerializer(file.GetType());
            System.Text.StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            {
                x.Serialize(sw, file);
                var theFileContent = sb.ToString();
                //Hack unix/win
                theFileContent = theFileContent.Replace("\r", "");
                // The CDATA wrapper is added only to the stored text. The signature below covers
                // the unwrapped text, and GetVerifiedData removes the same wrapper before hashing,
                // so signer and verifier hash identical bytes.
                this.Content = string.Format("<![CDATA[{0}]]>", theFileContent);



                // The bytes signed here have carriage returns removed, so verification succeeds
                // only if the stored content also lacks them.
                var data = Encoding.UTF8.GetBytes(theFileContent);
                var sha = new SHA1CryptoServiceProvider();
                byte[] signedData = rsa.SignData(data, sha);
                this.Signature = AESStringEncryptor.BytesToHexString(signedData);
            }
        }

        [DataMember]
        public string Content {
            get { return _Content; }
            set { _Content = value; }
        }
        [DataMember]
        public string Signature {
            get { return _Signature; }
            set { _Signature = value; }
        }

        /// <summary>
        /// Not a DataMember, but as a public read/write property it is still written and read by
        /// the XmlSerializer in Save and Load.
        /// </summary>
        public EnvironmentHashInfo EnvironmentId {
            get { return _EnvironmentId; }
            set { _EnvironmentId = value; }
        }

        public OfflineRegistrationFile GetFile(){
            var data = GetVerifiedData();
            return DeserializeData(data);
        }
        public MonitorOfflineFile GetMonitorFile() {
            var data = GetVerifiedData();
            return DeserializeMonitorData(data);
        }

        /// <summary>
        /// Checks run in order: empty content raises FileFormat, a missing CDATA prefix or suffix
        /// raises FileFormat, and a signature mismatch raises TamperedFile. For Content
        /// "&lt;![CDATA[&lt;x/&gt;]]&gt;", the text hashed and returned is "&lt;x/&gt;".
        /// </summary>
        string GetVerifiedData() {
            if (string.IsNullOrEmpty(Content))
                throw new OfflineFileValidationException("File content is missing.", OfflineValidationErrorReason.FileFormat);

            var prefix = "<![CDATA[";
            if (!Content.StartsWith(prefix) || !Content.EndsWith("]]>"))
                throw new OfflineFileValidationException("The file was modified.", OfflineValidationErrorReason.FileFormat);

            var theData = Content.Substring(prefix.Length);
            // Drops the three-character "]]>" suffix left after the prefix was removed.
            theData = theData.Substring(0, theData.Length - 3);

            var data = Encoding.UTF8.GetBytes(theData);
            var sig = AESStringEncryptor.HexStringToBytes(Signature);

            using (var rsa = GetRsaProvider(_PublicKey))
            {
                var sha = new SHA1CryptoServiceProvider();
                if (!rsa.VerifyData(data, sha, sig)){
                    throw new OfflineFileValidationException("Offline file is invalid.", OfflineValidationErrorReason.TamperedFile);
                }
            }

            return theData;
        }
        /// <summary>
        /// A null result from deserialization is turned into a FileFormat validation error instead
        /// of being returned.
        /// </summary>
        static OfflineRegistrationFile DeserializeData(string data) {
            var xmlReader = new StringReader(data);
            var serializer = new XmlSerializer(typeof(OfflineRegistrationFile));
            var o = serializer.Deserialize(xmlReader) as OfflineRegistrationFile;
            if (o == null) {
                throw new OfflineFileValidationException(
                    "The file format is invalid. Expcted Xml file format.", OfflineValidationErrorReason.FileFormat);
            }
            return o;
        }
        /// <summary>
        /// Same handling as DeserializeData, but for MonitorOfflineFile.
        /// </summary>
        static MonitorOfflineFile DeserializeMonitorData(string data) {
            var xmlReader = new StringReader(data);
            var serializer = new XmlSerializer(typeof(MonitorOfflineFile));
            var o = serializer.Deserialize(xmlReader) as MonitorOfflineFile;
            if (o == null) {
                throw new OfflineFileValidationException(
                    "The file format is invalid. Expcted Xml file format.", OfflineValidationErrorReason.FileFormat);
            }
            return o;
        }
        /// <summary>
        /// Loads only the public key, so the returned provider can verify signatures but not create
        /// them. The caller owns and disposes it.
        /// </summary>
        RSACryptoServiceProvider GetRsaProvider(string publicKey) {
            var csp = new CspParameters() {
                ProviderType = 1     //PROV_RSA_FULL 
            };
            
            var rsa = new RSACryptoServiceProvider(csp);
            rsa.FromXmlString(publicKey);
            return rsa;
        }
        #region IO
        /// <summary>
        /// A signed file is verified before the location and password checks run. An unsigned file
        /// is passed with the same arguments to OfflineRegistrationFile.Load. On the signed path,
        /// getPasswordFunction is called only when validation is requested.
        /// </summary>
        public static OfflineRegistrationFile LoadOfflineRegistrationFile(string path, 
            EnvironmentHashInfo currentLocation, 
            Func<string> getPasswordFunction, bool bValidateLocationAndPassword){

            if (isSigned(path)) {
                var theFile = SignedOfflineFile.Load(path).GetFile();

                if (bValidateLocationAndPassword) {
                    theFile.VailidateLocation(currentLocation);
                    theFile.ValidatePassword(getPasswordFunction());
                }
                return theFile;
            }
            else {
                return OfflineRegistrationFile.Load(path, currentLocation, getPasswordFunction, bValidateLocationAndPassword);
            }
        }
        /// <summary>
        /// Same flow as LoadOfflineRegistrationFile, applied to monitor files.
        /// </summary>
        public static MonitorOfflineFile LoadMonitorOfflineFile(string path, EnvironmentHashInfo currentLocation, Func<string> getPasswordFunction, bool bValidateLocationAndPassword) {
            if (isSigned(path)) {
                var f = SignedOfflineFile.Load(path).GetMonitorFile();
                if (bValidateLocationAndPassword) {
                    f.VailidateLocation(currentLocation);
                    f.ValidatePassword(getPasswordFunction());
                }
                return f;
            }
            else {
                return MonitorOfflineFile.Load(path, currentLocation, getPasswordFunction, bValidateLocationAndPassword);
            }
        }

        
        /// <summary>
        /// Stops at the first element and compares its name with "SignedOfflineFile", the root name
        /// XmlSerializer writes for this type by default. A file with no elements yields false.
        /// </summary>
        static bool isSigned(string path) {
            var isSignedFile = false;

            using (var xmlReader = SecureStream.GetXmlTextReader(path))
            {
                while (xmlReader.Read()) {
                    if (xmlReader.NodeType == XmlNodeType.Element) {
                        if (xmlReader.Name == typeof(SignedOfflineFile).Name)
                            return true;
                        return false;
                    }
                }
            }
            return isSignedFile;
        }

        /// <summary>
        /// Any exception while writing is caught and discarded, so a failed save is not reported to
        /// the caller.
        /// </summary>
        public void Save(string path) {
            try
            {
                using (StreamWriter sr = SecureStream.GetStreamWriter(path))
                {
                    var serializer = new XmlSerializer(this.GetType());
                    serializer.Serialize(sr, this);
                    sr.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Reads only the signed wrapper. The signature is not checked until GetFile or
        /// GetMonitorFile is called.
        /// </summary>
        public static SignedOfflineFile Load(string path) {
            SignedOfflineFile theCountry = null;
            using (StreamReader sr = SecureStream.GetStreamReader(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SignedOfflineFile));
                theCountry = (SignedOfflineFile)serializer.Deserialize(sr);
                sr.Close();
            }
            return theCountry;
        }
        #endregion
    }
}
