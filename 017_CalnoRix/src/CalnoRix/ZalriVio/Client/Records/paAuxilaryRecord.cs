using System;
using CalnoRix.ZalriVio.Client.Records.DB;


namespace CalnoRix.ZalriVio.Client.Records
{
	/// <summary>
	/// Represents auxilary record (and maily for stress tables)
	/// </summary>
	public abstract class paAuxilaryRecord : paRecord
	{
		#region Members

		/// <summary>
		/// The record this auxiliary record is attached to; it is null until BaseInstance is set.
		/// </summary>
		paRecord baseInstance;

		#endregion Members

		#region ctor

		/// <summary>
		/// Initialize instance of paAuxilaryRecord
		/// </summary>
		/// <param name="entityName">The entity name</param>
		/// <param name="recordGuid">The record id</param>
		public paAuxilaryRecord(string entityName, Guid recordGuid)
			: base(entityName)
		{
			// The base constructor gets only the entity name, so the id is assigned here.
			this.recordGuid = recordGuid;
		}

		public paAuxilaryRecord(RecordCreationParams p)
			: base(p)
		{
		}

		#endregion ctor

		#region Properties

		/// <summary>
		/// Gets or sets the base instance of paAuxilaryRecord
		/// </summary>
		public paRecord BaseInstance
		{
			get
			{
				return (baseInstance);
			}

			set
			{
				baseInstance = value;
			}
		}

		#endregion Properties
	}
}
