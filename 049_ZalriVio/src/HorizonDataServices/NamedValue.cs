/*
 * Holds one settable name string behind a private backing field.
 */
namespace HorizonDataServices
{
    internal class NamedValue
    {
		private string _name;
		public string Name { get => _name; set => _name = value; }
	}
}
