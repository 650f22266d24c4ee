using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ModelView
{
	/// <summary>
	/// Created a Resource Descriptor for a ViewDescriptor
	/// </summary>
	public interface IQueryBuilder
	{
		/// <summary>
		/// Builds the resource descriptor that backs the given view from the records DB.
		/// </summary>
		ResourceDescriptor CreateResourceDescriptor(IRecordsDB recordsDB, ViewDescriptor descriptor);
	}
}
