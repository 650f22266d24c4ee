/*
 * A plain holder for an outgoing message: recipient, subject, body, attachment and attachment
 * name, each a string property with its own backing field. The five-argument constructor sets all
 * of them in that order. The empty constructor leaves every property null.
 */
namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class SendingServiceObject
    {
        private string _to;
        public SendingServiceObject()
        {
        }

        public SendingServiceObject(string to, string subject, string msg, string attachment, string attachmentname)
        {
            To = to;
            Subject = subject;
            Message = msg;
            Attachment = attachment;
            AttachmentName = attachmentname;
        }

        public string To
        {
            get { return _to; }
            set { _to = value; }
        }
        private string _subject;

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }
        private string _msg;

        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        private string _attachment;

        public string Attachment
        {
            get { return _attachment; }
            set { _attachment = value; }
        }
        private string _attachmentName;

        public string AttachmentName
        {
            get { return _attachmentName; }
            set { _attachmentName = value; }
        }
    }
}
