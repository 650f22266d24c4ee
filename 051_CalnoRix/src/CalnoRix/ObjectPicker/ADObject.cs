using System.Security.Principal;

namespace CalnoRix.ObjectPicker
{
    /// <summary>
    /// One object chosen in the object picker: its name as the dialog returns it, and its
    /// objectSid.
    /// </summary>
    public class ADObject
    {
        public string Name { get; set; }

        public byte[] ObjectSid { get; set; }

        /// <summary>
        /// Null when the dialog returned no objectSid.
        /// </summary>
        public SecurityIdentifier GetSid()
        {
            return ObjectSid == null ? null : new SecurityIdentifier(ObjectSid, 0);
        }

        /// <summary>
        /// The DOMAIN\name account of the object's SID; the plain name when it has no SID.
        /// </summary>
        public string GetLoginName()
        {
            SecurityIdentifier sid = GetSid();
            if (sid == null)
                return Name;
            return ((NTAccount)sid.Translate(typeof(NTAccount))).Value;
        }
    }
}
