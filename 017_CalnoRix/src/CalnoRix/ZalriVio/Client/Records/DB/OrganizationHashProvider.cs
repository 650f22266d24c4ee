/*
 * Maps strings to Guids that are fixed for a given organization. The current organization's Guid
 * bytes are put in front of the UTF-16 bytes of the lowercased value, and the MD5 digest of that
 * becomes the result. Session callbacks set the organization when a session is created and reset
 * it to Guid.Empty when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Records.DB
{

    public class OrganizationHashProvider : IOrganizationProvider, Interfaces.ICloudServicesConsumer
    {
        byte[] m_orgByteArrayID;
        Guid m_orgID;
        /// <summary>
        /// Static, so all instances share it, and it also serves as their lock object, which means
        /// hashing is serialized across every instance.
        /// </summary>
        static System.Security.Cryptography.MD5CryptoServiceProvider m_md5 = libSecureStream.SecureCryptographic.CreateMD5CryptoServiceProvider();

        /// <summary>
        /// Keyed by the value exactly as passed, before lowercasing, so strings that differ only in
        /// case get separate entries.
        /// </summary>
        Dictionary<string, Guid> m_cache = new Dictionary<string, Guid>();

        public OrganizationHashProvider()
        {
            UpdateOrg(Guid.Empty);
        }
        
        void UpdateOrg(Guid orgUUID)
        {
            m_orgID = orgUUID;
            m_orgByteArrayID = m_orgID.ToByteArray();
        }

        public Guid ComputeHash(string value)
        {
            Guid result;

            lock (m_md5)
            {
                if(m_cache.TryGetValue(value,out result))
                {
                    return result;
                }
                // The input is the 16-byte organization prefix plus 2 bytes per UTF-16 code unit,
                // so "ab" gives 20 bytes.
                var tempBytes = m_orgByteArrayID.Concat(Encoding.Unicode.GetBytes(value.ToLower())).ToArray();
                tempBytes = m_md5.ComputeHash(tempBytes);
                // An MD5 digest is always 16 bytes, which is the length the Guid(byte[])
                // constructor requires.
                result = new Guid(tempBytes);
                m_cache.Add(value, result);
            }

            return result;
        }
        public void UpdateAvailableServers(Client.Interfaces.Impl.ZalriVioSession session)
        {
        }

        public void OnSessionInitialized(Client.Interfaces.Impl.ZalriVioSession session)
        {
        }

        public void OnSessionCreated(Client.Interfaces.Impl.ZalriVioSession session)
        {
            var org = session.OrganizationContext.Organization;
            org.EnsureNotNull("Session organziation is missing for organization hash provider.");
            UpdateOrg(org.OrganizationId);
        }

        public void OnSessionEnded(Client.Interfaces.Impl.ZalriVioSession session)
        {
            UpdateOrg(Guid.Empty);
        }
    }
}
