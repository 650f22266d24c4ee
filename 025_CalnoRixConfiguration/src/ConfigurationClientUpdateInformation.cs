/*
 * ConfigurationElementUpdate describes one change to a configuration element as it is sent and
 * returned: where it applies (partition, node, path), what it carries (the element and request
 * type) and how it ended (status and error). Error text lives in an ElementUpdateErrorDescription
 * that is created on first write. PopulateMapInfo adds mapping details that are not data members,
 * which are used to tell an attribute update from a whole-element update. Protected-data
 * preparation and parsing are passed to the contained element only when one is set.
 */
using System;
using CalnoRix.Configuration.Security;
using System.Text;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;

namespace CalnoRix.Configuration
{
    [DataContract]
    public class ConfigurationElementUpdate : IProtectedDataHolder
    {
        [DataMember]
        public Int32 PartitionId { get; set; }

        [DataMember]
        public string NodeId { get; set; }

        [DataMember]
        public ConfigurationElement Element { get; set; }

        [DataMember]
        public UpdateRequestType UpdateType { get; set; }

        [DataMember]
        public string ElementPath { get; set; }

        [DataMember]
        public UpdateStatus Status { get; set; }

        [DataMember]
        public ElementUpdateErrorDescription ErrorDescriptor { get; set; }

        [DataMember]
        public int RequestElementHash { get; set; }

        [DataMember]
        public Guid RequestElementGuid { get; set; }

        [DataMember]
        public UpdateSource UpdateSource { get; set; }

        /// <summary>
        /// True only when UpdateSource is Response.
        /// </summary>
        public bool IsResposneUpdate
        {
            get
            {
                return UpdateSource == UpdateSource.Response;
            }
        }
        /// <summary>
        /// Returns an empty string rather than null when no error descriptor exists.
        /// </summary>
        public String GetErrorMessage()
        {
            if (ErrorDescriptor == null)
                return string.Empty;
            else
                return ErrorDescriptor.ErrorDescription;
        }
        /// <summary>
        /// Creates the descriptor on first use and reuses it afterwards, so the restriction flags
        /// already set on it are kept.
        /// </summary>
        public void SetErrorMessage(String err)
        {
            if (ErrorDescriptor == null)
                ErrorDescriptor = new ElementUpdateErrorDescription();

            ErrorDescriptor.ErrorDescription = err;
        }
        public Boolean IsDelete()
        {
            return UpdateType == UpdateRequestType.Remove;
        }

        /// <summary>
        /// These members carry no DataMember attribute, so they stay out of the data contract and
        /// are filled locally by PopulateMapInfo.
        /// </summary>
        [XmlIgnore]
        public ConfigurationElementInfo UncommitedDataInfo { get; set; }

        [XmlIgnore]
        public bool IsAttributeUpdate { get; internal set; }

        [XmlIgnore]
        public Object ElementObject { get; internal set; }

        [XmlIgnore]
        public string AttributePropertyName { get; internal set; }

        public void PrepareForSubmission(IDataRenderProvider renderer)
        {
            if (Element != null)
                Element.PrepareForSubmission(renderer);
        }

        public void ParseProtectedData(IDataRenderProvider renderer)
        {
            if (Element != null)
                Element.ParseProtectedData(renderer);
        }

        public override string ToString()
        {
            System.Text.StringBuilder strb = new System.Text.StringBuilder();
            // With no Element, the path is printed twice: a Remove of "a/b" gives "Remove: [a/b]
            // (a/b)".
            strb.Append(string.Format("{0}: [{1}] ", UpdateType, ElementPath))
                .Append(string.Format("({0})", Element == null ? ElementPath : Convert.ToString(Element.Data)));

            return strb.ToString();
        }

        internal void PopulateMapInfo(ConfigurationElementInfo info)
        {
            // A null info leaves any earlier mapping values unchanged.
            if (info == null)
                return;

            UncommitedDataInfo = info;

            // The assignment inside the condition stores the attribute flag and branches on it in
            // one step.
            if (IsAttributeUpdate = info.IsAttribute)
            {
                // For an attribute, the target is the owning instance, and the property name is
                // taken from the mapped element's name.
                ElementObject = info.InstanceOwner;
                AttributePropertyName = info.Element.Name;
            }
            else
            {
                ElementObject = info.Instance;
            }


        }

        public ConfigurationElementInfo TryGetElementMapItem()
        {
            return UncommitedDataInfo;
        }
    }


    [DataContract]
    public class ElementUpdateErrorDescription
    {
        [DataMember]
        public String ErrorDescription { get; set; }
        [DataMember]
        public bool IsRestrictionViolation { get; set; }
        [DataMember]
        public bool IsRestrictionFollowUpError { get; set; }
    }
}
