using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

namespace CalnoRix.Core.Security
{
    /// <summary>
    /// Event argument raised when the web browser determines there is a
    /// problem with the certificate attached to either a web site or an
    /// SMTP server.
    /// </summary>
    public class CertificateErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the browser's verdict on a certificate plus the caller's answer, which goes back
        /// through Handled and Approved.
        /// </summary>
        private SslPolicyErrors _errors;
        private string _subject;
        private string _issuer;
        private bool _handled;
        private bool _approved;
        private string _serial;
        private bool _nonInteractive;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cert">Certificate object</param>
        /// <param name="errors">Any errors raised by the browser</param>
        public CertificateErrorEventArgs(X509Certificate cert, SslPolicyErrors errors)
        {
            SslPolicyErrors = errors;

            // With no certificate, Subject, Issuer and SerialNumber stay null, so Equals would
            // throw on such an instance.
            if (cert == null) return;
            
            Subject = cert.Subject;
            Issuer = cert.Issuer;

            var cert2 = cert as X509Certificate2;

            if (cert2 == null)
            {
                // A plain X509Certificate has no SerialNumber property here, so an empty string is
                // stored; any two such certificates then compare equal.
                SerialNumber = string.Empty;
                return;
            }

            // The serial number alone is the identity used by Equals; subject and issuer are not
            // compared.
            SerialNumber = cert2.SerialNumber;

        }
        /// <summary>
        /// The errors raised by the certificate
        /// </summary>

        public SslPolicyErrors SslPolicyErrors
        {
            get { return _errors; }
            private set { _errors = value; }
        }
        /// <summary>
        /// The certificate's subject.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            private set { _subject = value; }
        }
        /// <summary>
        /// The certificate issuer.
        /// </summary>
        public string Issuer
        {
            get { return _issuer; }
            private set { _issuer = value; }
        }

        /// <summary>
        /// Did the calling app handle this event?
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        /// <summary>
        /// Did the user approve the certificate? If so, we can override
        /// any errors.
        /// </summary>
        public bool Approved
        {
            get { return _approved; }
            set { _approved = value; }
        }

        /// <summary>
        /// Certificates Serial Number.
        /// </summary>
        /// <remarks>
        /// This field is used in equality comparisons so that the user isn't
        /// asked to approve the same certificate more than once. 
        /// </remarks>
        public string SerialNumber
        {
            get { return _serial; }
            set { _serial = value; }
        }

        /// <summary>
        /// Indicates whether to ask the end user
        /// </summary>
        /// <remarks>
        /// on non-interactive sessions, client apps should not try to ask the user
        /// </remarks> 
        public bool NonInteractive
        {
            get { return _nonInteractive; }
            set { _nonInteractive = value; }
        }

        /// <summary>
        /// Compares two objects for equality.
        /// </summary>
        /// <param name="other">The object to compare against.</param>
        public bool Equals(CertificateErrorEventArgs other)
        {
            // Matching is by serial number only, so two certificates from different issuers with
            // the same serial count as the same approval.
            if (other == null) return false;

            // Throws when this instance's SerialNumber is null, which happens when it was built
            // with a null certificate.
            return SerialNumber.Equals(other.SerialNumber);
        }
    }

}
