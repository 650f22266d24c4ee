using System;

namespace Cloud.Obrotro.Monitor.Model
{
    /// <summary>
    /// Maps a connection failure value to a category, both held as plain ints with no validation.
    /// </summary>
    public class ConnectionFailureCategory
    {
        #region Factory Method

        /// <summary>
        /// Create a new ConnectionFailureCategory object.
        /// </summary>
        public static ConnectionFailureCategory CreateConnectionFailureCategory(long ID, int connectionFailureEnumValue, int category, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            // Every non-nullable property is set by this factory; no check is made for duplicate
            // ConnectionFailureEnumValue entries or for CreatedDate being later than ModifiedDate.
            ConnectionFailureCategory connectionFailureCategory = new ConnectionFailureCategory();
            connectionFailureCategory.Id = ID;
            connectionFailureCategory.ConnectionFailureEnumValue = connectionFailureEnumValue;
            connectionFailureCategory.Category = category;
            connectionFailureCategory.CreatedDate = createdDate;
            connectionFailureCategory.ModifiedDate = modifiedDate;
            return connectionFailureCategory;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public long Id
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int ConnectionFailureEnumValue
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public int Category
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTimeOffset CreatedDate
        {
            get;
            set;
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public System.DateTimeOffset ModifiedDate
        {
            get;
            set;
        }

        #endregion

    }
}
