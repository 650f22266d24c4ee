/*
 * Template model for alerts and reports. TemplateObject holds type, format, name, subject and
 * body, with integer mirrors of both enums for config storage. UserTemplate adds a string ID that
 * serves as its collection key. Attributes mark which properties are saved to config, exported
 * with triggers or sent over WCF.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    /// <summary>
    /// This class is the parent template for alerts / reports, use it internally
    /// </summary>
    [DataContract]
	public class TemplateObject
	{
		#region MemberVariables
		private TemplateType m_TemplateType;
		private TemplateFormatType m_TemplateFormatType;
		private string m_TemplateName;
		private string m_TemplateSubject;
		private string m_TemplateBody;
		/// <summary>
		/// Starts true, and the copy constructor does not assign it, so any copied template,
		/// including one made by UserTemplate's copying constructor, reports IsDefault true.
		/// </summary>
		private bool m_IsDefault = true;
		private string m_MinSupportedVersion;
		#endregion

		#region Constructor
		public TemplateObject() {}

		public TemplateObject(TemplateObject template)
		{
			TemplateType = template.TemplateType;
			FormatType = template.FormatType;
			Name = template.Name;
			Subject = template.Subject;
			Body = template.Body;
			MinSupportedVersion = template.MinSupportedVersion;
		}
		#endregion

		#region Methods
		public bool IsEqual(TemplateObject obj)
		{
			if (obj == null)
				return false;

			// Matches only when Name, Subject and Body all compare equal with culture-sensitive
			// String.CompareTo. A null Subject or Body on this object yields false even if the
			// other object's value is also null, and a null Name throws.
			if (Name.CompareTo(obj.Name) == 0)
				if (Subject != null ? Subject.CompareTo(obj.Subject) == 0: false)
					if (Body != null ? Body.CompareTo(obj.Body) == 0 : false)
						return true;

			return false;
		}
		#endregion

		#region Properties
		[DataMember]
		[IncludeIntoTriggersExportAttribute]
		public TemplateType TemplateType
		{
			get { return m_TemplateType; }
			set { m_TemplateType = value; }
		}

		[DataMember]
		public TemplateFormatType FormatType
		{
			get { return m_TemplateFormatType; }
			set { m_TemplateFormatType = value; }
		}

		[ConfigAttribute]
		[DataMember]
		[IncludeIntoTriggersExportAttribute]
		public string Name
		{
			get { return m_TemplateName; }
			set { m_TemplateName = value; }
		}

		[ConfigAttribute]
		[DataMember]
		[IncludeIntoTriggersExportAttribute]
		public string Subject
		{
			get { return m_TemplateSubject; }
			set { m_TemplateSubject = value; }
		}

		[ConfigAttribute]
		[DataMember]
		[IncludeIntoTriggersExportAttribute]
		public string Body
		{
			get { return m_TemplateBody; }
			set { m_TemplateBody = value; }
		}

		public bool IsDefault
		{
			get { return m_IsDefault; }
			set { m_IsDefault = value; }
		}

		public string MinSupportedVersion
		{
			get { return m_MinSupportedVersion; }
			set { m_MinSupportedVersion = value; }
		}

		#region support saving on config
		[ConfigAttribute]
		public int TemplateTypeInt
		{
			// Casting an int to the enum does not validate it, so an unknown stored number becomes
			// an undefined TemplateType value instead of raising an error.
			get { return (int)TemplateType; }
			set { TemplateType = (TemplateType)value; }
		}

		[ConfigAttribute]
		public int FormatTypeInt
		{
			get { return (int)FormatType; }
			set { FormatType = (TemplateFormatType)value; }
		}
		#endregion
		#endregion Properties
	}

    /// <summary>
    /// Use this class for templates created by end users
    /// </summary>
    public class UserTemplate : TemplateObject, IKeyedItem
	{
		#region Constructor
		public UserTemplate() 
		{
			// A parameterless UserTemplate counts as user-made, so it clears IsDefault and gets a
			// fresh GUID string as its ID.
			IsDefault = false;
			ID = Guid.NewGuid().ToString();
		}

		public UserTemplate(string id ,TemplateObject template ) : base(template) { ID = id; }	
		#endregion

		#region Properties
		[ConfigAttribute(IsCollectionKey = true , NotNull = true)]
		[IncludeIntoTriggersExportAttribute]
		public string ID { get; set; }
		#endregion

		#region IKeyedItem implemented methods
		/// <summary>
		/// Returns ID, the same value its ConfigAttribute marks as the collection key.
		/// </summary>
		public string GetKey() { return ID; }
		#endregion
	}
}
