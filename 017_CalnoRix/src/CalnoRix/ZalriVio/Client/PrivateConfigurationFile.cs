using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using log4net;
using libSecureStream;

namespace CalnoRix.ZalriVio.Client
{
    public class PrivateConfigurationFile
    {
        // Loads an XmlDocument from the specified path.
        static private XmlDocument LoadDocument(string path)
        {
            XmlDocument doc = new XmlDocument();

            // Preserve white space so the signature stays valid
            doc.PreserveWhitespace = true;
            // No resolver, so external entities and DTDs referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;

            // Load the passed in path
            SecureStream.LoadXmlDocument(doc, path);
            return doc;
        }

        // Sign an XML file.
        // This document cannot be verified unless the verifying 
        // code has the key with which it was signed.
        static public void SignXml(string path)
        {
            // Get the signing key from the key container
            RSA Key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = "XML_DSIG_RSA_KEY" });

            // Load the XML document.
            XmlDocument xmlDoc = LoadDocument(path);
             
            // Check arguments.
            if (xmlDoc == null)
                throw new System.ArgumentException("path");
            // Create a SignedXml object.
            SignedXml signedXml = new SignedXml(xmlDoc);

            // Add the key to the SignedXml document.
            signedXml.SigningKey = Key;

            // Create a reference to be signed
            Reference reference = new Reference();
            // An empty URI references the whole document, so any change to the file breaks the
            // signature.
            reference.Uri = "";

            // Add an enveloped transformation to the reference.
            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            // Leaves the signature element out of the digest; without it, appending the signature
            // would alter what was signed.
            reference.AddTransform(env);

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Compute the signature.
            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            // Append the element to the XML document.
            XmlNode node = xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

            // Overwrites the source file in place; a second signing adds another Signature
            // element, which VerifyXml then rejects.
            xmlDoc.Save(path);
        }

        // Verify the signature of an XML file and return the result.
        static public bool VerifyXml(string path)

        {
            // Get the signing key from the key container
            RSA Key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = "XML_DSIG_RSA_KEY" });
            // Load the XML document.
            XmlDocument xmlDoc = LoadDocument(path);

            // Check arguments.
            if (xmlDoc == null)
                throw new System.ArgumentException("Path");

            // Create a new SignedXml object and pass it
            // the XML document class.
            SignedXml signedXml = new SignedXml(xmlDoc);

            // Find the "Signature" node and create a new
            // XmlNodeList object.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");

            // Throw an exception if no signature was found.
            if (nodeList.Count <= 0)
            {
                // A missing or duplicate signature throws rather than returning false, so callers
                // must handle both outcomes.
                throw new CryptographicException("Verification failed: No Signature was found in the document.");
            }

            // Only one signature is supported for
            // the entire XML document.  Throw an exception 
            // if more than one signature was found.
            if (nodeList.Count >= 2)
            {
                throw new CryptographicException("Verification failed: More that one signature was found for the document.");
            }

            // Load the first <signature> node.  
            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.
            return signedXml.CheckSignature(Key);
        }
    }
}
