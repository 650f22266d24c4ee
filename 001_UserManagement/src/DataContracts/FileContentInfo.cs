/*
 * Data contract pairing a file name with its raw byte content, so both travel as one serialized
 * object.
 */
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class FileContentInfo
    {
        public FileContentInfo() { }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] FileContentBytes { get; set; }
    }
}
