using System;
using System.Collections.Concurrent;

/// <summary>
/// Defines the context in which a field should be visible in the UI.
/// </summary>
public enum UIContext
{
    ColumnSelection,
    ScriptBasedActions,
    FilterEditor
}

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    /// <summary>
    /// Provides a thread-safe, static registry to determine the visibility of specific
    /// technical fields based on the UI context and the data source's capabilities.
    ///
    /// This service controls:
    ///
    /// - Filter Editor Availability: Which properties can be used in advanced query filters.
    /// - Script Action "Consumes" Selection: Which properties the user can specify as inputs for a script action.
    /// - Column Selection: Which properties can be selected in the 'Data Column Selection' dialog.
    ///
    /// This service does NOT control whether data exists or is fetched from the server. Its sole
    /// purpose is to manage user visibility across different UI components to prevent users from
    /// being offered options that are not supported in their current environment.
    /// Examples:
    /// - `FieldAvailability.Current.IsAvailable("Computers", "HzTotalConnections", UIContext.ColumnSelection)`
    /// - `FieldAvailability.Current.IsAvailable("Computers", "HzTotalConnections", UIContext.FilterEditor)`
    /// - `FieldAvailability.Current.IsAvailable("Computers", "HzTotalConnections", UIContext.ScriptBasedActions)`
    /// </summary>
    public sealed class FieldAvailability
    {
        // A thread-safe singleton instance of the class.
        private static readonly Lazy<FieldAvailability> _provider = new Lazy<FieldAvailability>(() => new FieldAvailability());

        // The primary data store.
        // Outer Key: Datasource name (e.g. "Computers").
        // Middle Key: Property name (e.g. "OS").
        // Inner Key: The UI Context.
        // Value: A boolean indicating if the property is available in that context.
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<UIContext, bool>>> _registry;

        /// <summary>
        /// Private constructor to enforce the singleton pattern.
        /// It performs the initial population of the data store.
        /// </summary>
        private FieldAvailability()
        {
            // Table names, and field names below, ignore case, so "computers" and "Computers"
            // share one entry.
            _registry = new ConcurrentDictionary<string, ConcurrentDictionary<string, ConcurrentDictionary<UIContext, bool>>>(StringComparer.OrdinalIgnoreCase);
            PopulateProperties();
        }

        /// <summary>
        /// Gets the single, globally shared instance of the FieldAvailability.
        /// </summary>
        public static FieldAvailability Current => _provider.Value;


        /// <summary>
        /// Registers an available property and its visibility context.
        /// </summary>
        /// <param name="tableName">The name of the data source (e.g., "Computers").</param>
        /// <param name="fieldName">The name of the property (e.g., "OS").</param>
        /// <param name="context">The UI context to register visibility for.</param>
        /// <param name="isAvailable">Whether the property is available in this context.</param>
        public bool Set(string tableName, string fieldName, UIContext context, bool isAvailable)
        {
            // Empty names are rejected instead of being stored under an empty key.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(fieldName))
            {
                return false;
            }

            // GetOrAdd creates the missing levels; the indexer then overwrites any earlier value
            // for the context, so the last Set wins.
            _registry
                .GetOrAdd(tableName, _ => new ConcurrentDictionary<string, ConcurrentDictionary<UIContext, bool>>(StringComparer.OrdinalIgnoreCase))
                .GetOrAdd(fieldName, _ => new ConcurrentDictionary<UIContext, bool>())[context] = isAvailable;

            return true;
        }

        /// <summary>
        /// Checks if a property should be offered to the user in a given UI context.
        /// </summary>
        /// <param name="tableName">The name of the data source.</param>
        /// <param name="fieldName">The name of the property.</param>
        /// <param name="context">The UI context.</param>
        /// <returns>True if the property is available for selection in that context.</returns>
        public bool IsAvailable(string tableName, string fieldName, UIContext context)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(fieldName))
            {
                return false;
            }

            // A field, table or context that was never registered counts as unavailable; only an
            // explicit true makes it available.
            return _registry.TryGetValue(tableName, out var properties) &&
                   properties.TryGetValue(fieldName, out var states) &&
                   states.TryGetValue(context, out var isAvailable) && isAvailable;
        }

        #region Population

        /// <summary>
        /// Populates the registry with known availability data. This logic is called
        /// only once from the constructor to ensure the data is static.
        /// </summary>
        private void PopulateProperties()
        {

            // The return value is ignored because these literal names are never empty.
            bool ok;
            // For computers, HzTotalConnections is only available if the
            // 'Data Column Selection' dialog is opened from over computers.
            ok = Set("Computers", "HzTotalConnections", UIContext.ColumnSelection, true);

            // For folders too.
            ok = Set("Folders", "HzTotalConnections", UIContext.ColumnSelection, true);
        }
        #endregion


    }
}
