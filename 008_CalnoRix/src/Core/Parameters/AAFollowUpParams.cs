namespace CalnoRix.Core.Parameters
{
	/// <summary>
	/// This class is used to group the follow-up parameters.
	/// </summary>
	public class AAFollowUpParams
	{
		/// <summary>
		/// All four values are stored as given, with no checks, and null is allowed.
		/// </summary>
		public AAFollowUpParams(string subject, string body, string attachment, string attachmentName)
		{
            Subject = subject;
            Body = body;
            Attachment = attachment;
            AttachmentName = attachmentName;
		}

		public string Subject {get; set;}
		public string Body { get; set; }
        public string Attachment { get; set; }
        public string AttachmentName { get; set; }
    }//end AAFollowUpParams

}//end namespace Parameters
