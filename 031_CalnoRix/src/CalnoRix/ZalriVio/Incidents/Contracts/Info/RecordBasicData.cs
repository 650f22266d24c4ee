/*
 * Serializable contract that locates a record by its table name plus computer and folder GUIDs;
 * all three are plain get/set data members that stay null or Guid.Empty until set.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
	public class RecordBasicData
	{
		public RecordBasicData()
		{}

		#region Member Variables
		string m_TableName;
		Guid m_ComputerId;
		Guid m_FolderId;
		#endregion Member Variables

		#region Properties
		[DataMember]
		public string TableName
		{
			get { return m_TableName; }
			set { m_TableName=value; }
		}
		[DataMember]
		public Guid ComputerId
		{
			get { return m_ComputerId; }
			set { m_ComputerId=value; }
		}
		[DataMember]
		public Guid FolderId
		{
			get { return m_FolderId; }
			set { m_FolderId=value; }
		}
		#endregion Properties
	}
}//end namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
