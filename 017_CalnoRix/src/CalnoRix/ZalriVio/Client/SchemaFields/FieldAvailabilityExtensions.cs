using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    /// <summary>
    /// Non-internal fields are always allowed and ignored ones never are; the registry is consulted
    /// only for internal fields.
    /// </summary>
    public static class FieldAvailabilityExtensions
    {
        /// <summary>
        /// Checks if a field should be allowed in the 'Data Column Selection' dialog.
        /// Core properties remain visible, but internal ones are conditionally shown.
        /// </summary>
        public static bool IsAllowedForColumnSelection(this ZalriVioFieldDescriptor field)
        {
            if (field == null || field.DBIgnore)
            {
                return false;
            }
            if (!field.InternalProperty)
            {
                return true;
            }

            return FieldAvailability.Current.IsAvailable(field.TableName, field.Name, UIContext.ColumnSelection);
        }

        /// <summary>
        /// Checks if a field should be allowed as an input ("Consumes" selection) for script actions.
        /// </summary>
        public static bool IsAllowedForScriptBasedActions(this ZalriVioFieldDescriptor field)
        {
            if (field == null || field.DBIgnore)
            {
                return false;
            }

            if (!field.InternalProperty)
            {
                return true;
            }

            return FieldAvailability.Current.IsAvailable(field.TableName, field.Name, UIContext.ScriptBasedActions);
        }

        /// <summary>
        /// Checks if a field should be allowed in the Advanced Filter Editor.
        /// </summary>
        public static bool IsAllowedForFilterEditor(this ZalriVioFieldDescriptor field)
        {
            if (field == null || field.DBIgnore)
            {
                return false;
            }

            // Fields flagged ShouldBeTriggered are allowed in the filter editor even when they are
            // internal.
            if (field.ShouldBeTriggered || !field.InternalProperty)
            {
                return true;
            }

            return FieldAvailability.Current.IsAvailable(field.TableName, field.Name, UIContext.FilterEditor);
        }

        /// <summary>
        /// Checks if a field should be available for a given context.
        /// </summary>
        public static bool IsAvailableFor(this ZalriVioFieldDescriptor field, UIContext context)
        {
            // An unknown context value falls through to false. A null field is also false, since
            // each check tests for null.
            switch (context)
            {
                case UIContext.ColumnSelection:
                    return field.IsAllowedForColumnSelection();

                case UIContext.ScriptBasedActions:
                    return field.IsAllowedForScriptBasedActions();

                case UIContext.FilterEditor:
                    return field.IsAllowedForFilterEditor();
            }

            return false;
        }

    }
}
