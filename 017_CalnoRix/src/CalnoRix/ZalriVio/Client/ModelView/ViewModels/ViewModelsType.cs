/*
 * Two view model kinds; DataTable is the default value 0.
 */
namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
	public enum ViewModelsType
	{
		DataTable,
		BindingList
	}
}
