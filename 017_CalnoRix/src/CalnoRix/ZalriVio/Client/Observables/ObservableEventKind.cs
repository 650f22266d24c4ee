/*
 * Three observable event kinds; Add is the default value 0.
 */
namespace CalnoRix.ZalriVio.Client.Observables
{
	public enum ObservableEventKind
	{
		Add,
		Update,
		Remove
	}
}
