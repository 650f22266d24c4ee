using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ConnectionFailureCategories in the schema.
    /// </summary>
    public class ConnectionFailureCategory
    {
        /// <summary>
        /// Create a new ConnectionFailureCategory object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="connectionFailureEnumValue">Initial value of the ConnectionFailureEnumValue property.</param>
        /// <param name="category">Initial value of the Category property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static ConnectionFailureCategory CreateConnectionFailureCategory(long ID, int connectionFailureEnumValue, int category, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Maps one raw failure value to a category; both are stored as ints without names.
            ConnectionFailureCategory connectionFailureCategory = new ConnectionFailureCategory();
            connectionFailureCategory.Id = ID;
            // ConnectionFailureEnumValue is the raw value looked up, and Category the group it
            // falls into.
            connectionFailureCategory.ConnectionFailureEnumValue = connectionFailureEnumValue;
            connectionFailureCategory.Category = category;
            connectionFailureCategory.CreatedDate = createdDate;
            connectionFailureCategory.ModifiedDate = modifiedDate;
            return connectionFailureCategory;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property ConnectionFailureEnumValue in the schema.
        /// </summary>
        public int ConnectionFailureEnumValue { get; set; }
        /// <summary>
        /// There are no comments for Property Category in the schema.
        /// </summary>
        public int Category { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
    }
}
