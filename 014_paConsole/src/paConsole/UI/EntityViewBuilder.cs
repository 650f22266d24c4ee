/*
 * Builds a view command for one entity type by looking up its table name, having the supplied
 * table builder create a table view, and adding that view to the command.
 */
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio;

namespace paConsole.UI
{
    public class EntityViewBuilder : IViewCommandBuilder
    {
		eEntityType entity;

		public EntityViewBuilder(eEntityType entity)
		{
			this.entity = entity;
		}

		public ViewCommand BuildCommand(ITableViewBuilder tableBuilder)
		{
			ViewCommand command = new ViewCommand(entity);

			ViewDescriptor descriptor = new ViewDescriptor();
			descriptor.TableName = CalnoRix.ZalriVio.Schema.ZalriVioSchema.EntityTypeToAssociatedTableName(entity);
			var tableView = tableBuilder.CreateFromDescriptor(descriptor);

			// Adds the descriptor returned by the table builder, paired with the filter expression
			// of the local descriptor.
			command.Add(tableView.Descriptor, descriptor.FilterExpression);

			return command;
		}

	}
}
