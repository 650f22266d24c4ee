/*
 * Exposes a read-only Expanded flag and an ExpandedChanged event that carries
 * ExpandedChangeEventArgs.
 */
using DevComponents.DotNetBar;

namespace paConsole.UI.Wizards.Interfaces
{
	public interface IExpanded
	{
		event System.EventHandler<ExpandedChangeEventArgs> ExpandedChanged;
		bool Expanded { get; }
	}
}
