/*
 * Request contract describing a message: recipient and CC address lists, an integer type code, a
 * subject, a body and a parameter string. Each property passes straight through to its field with
 * no checks, so the lists and strings are null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateExpertActionAddedRequest
    {
        private List<string> _Emails;
        private List<string> _CC;
        private string _paramaters;
        private int _type;
        private string _subject;
        private string _message;

        [DataMember]
        public List<string> Emails
        {
            get { return _Emails; }
            set { _Emails = value; }
        }

        [DataMember]
        public List<string> CC
        {
            get { return _CC; }
            set { _CC = value; }
        }

        /// <summary>
        /// Paramaters is also the serialized member name, so its spelling must stay as it is to
        /// keep matching the other side.
        /// </summary>
        [DataMember]
        public string Paramaters
        {
            get { return _paramaters; }
            set { _paramaters = value; }
        }

        [DataMember]
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [DataMember]
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        [DataMember]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
