/*
 * Carries update-check results as data contracts: the response wraps a NewVersionInfo and a
 * minimum version string, and NewVersionInfo converts itself to and from XML with
 * DataContractSerializer. ToXml and FromXml report any failure by returning null instead of
 * throwing, so callers must check for null.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	[DataContract]
    public class CheckForNewVersionResponse : BaseResponse
    {
        [DataMember]
        public NewVersionInfo oNewVersionInfo { get; set; }

        [DataMember]
        public string MinApplicationVersion { get; set; }
    }

	[DataContract]
	public class NewVersionInfo
	{
		[DataMember]
		public string NewVersion { get; set; }

		[DataMember]
		public string ReleaseNotes { get; set; }

		[DataMember]
		public DateTime ReleaseDate { get; set; }

		[DataMember]
		public string BinPath { get; set; }

		[DataMember]
		public string ZippedBinPath { get; set; }

		public string ToXml()
		{
			try
			{
				DataContractSerializer ser = new DataContractSerializer(typeof(NewVersionInfo));
				StringBuilder sb = new StringBuilder();
				XmlTextWriter wr = new XmlTextWriter(new StringWriter(sb));
				ser.WriteObject(wr, this);
				return sb.ToString();
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static NewVersionInfo FromXml(string xml)
		{
			// Null or empty input yields null without creating a serializer.
			if (string.IsNullOrEmpty(xml))
				return null;
			try
			{
				DataContractSerializer ser = new DataContractSerializer(typeof(NewVersionInfo));
                XmlTextReader rd = new XmlTextReader(new StringReader(xml));
				// Any DTD in the input makes reading throw, which the catch turns into null; with
				// no resolver, no external resources are fetched.
				rd.DtdProcessing = DtdProcessing.Prohibit;
				rd.XmlResolver = null;
				return (NewVersionInfo)ser.ReadObject(rd);
			}
			catch (Exception ex)
			{
				return null;
			}
		}
	}
}
