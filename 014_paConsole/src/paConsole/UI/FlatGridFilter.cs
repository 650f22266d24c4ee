using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalnoRix.ZalriVio.Schema;


namespace paConsole.UI
{
    /// <summary>
    /// Helper class to perform filtering on pa control DataGrids
    /// </summary>
    /// <remarks>In addition to the supplied filter expression a search field may be specified which is a Syncfusion filter expresssion that operates only for a supplied table and column</remarks>
    public class FlatGridFilter
    {
        private bool _nameOnly = false;

        /// <summary>
        /// Filter expression that searches, i.e. performs an or operation, on the predefined set of columns that can be searched
        /// </summary>
        /// <remarks>Note that when the the filter parent type is gridGroupingControl the  RecordFilterDescriptor must be stored here so that AutoFilter functionality can be accessed.</remarks>
        protected RecordFilterDescriptor searchTerm = new RecordFilterDescriptor();

        /// <summary>
        /// Used in the ZalriVio search bar, this filter is directly manipulated by the user to search their environment data
        /// </summary>
        protected RecordFilterDescriptor filterTerm = new RecordFilterDescriptor();

        /// <summary>
        /// Columns the search expression is built on, set by <see cref="SetMode"/>
        /// </summary>
        List<string> allColumnsExceptName;

        /// <summary>
        /// Default searchable columns of the bound table
        /// </summary>
        List<string> namedAndCommonColumnList;

        /// <summary>
        /// Filter can operate either on predefined column set for searches ( <see cref="NameOnly"/> is true) or
        /// it performs a search over the entire record set. By default only the name column is searched. This property
        /// sets the filter to do a full search which can be <b>very</b> slow.
        /// </summary>
        public bool NameOnly
        {
            get { return _nameOnly; }
            protected set { _nameOnly = value; }
        }

        // will help to us to fix problem with using plus-sign in watermark, CU-124252(investigate)
        private bool _isUniqeSearchTermState = false;
        public bool isUniqeSearchTermState
        {
            get { return _isUniqeSearchTermState; }
            set { _isUniqeSearchTermState = value; }
        }

        /// <summary>
        /// This clears only the caption, column and state flags. searchTerm.Expression is left as
        /// it is, so calling Search with an empty value is what removes the filter.
        /// </summary>
        public void resetFilter()
        {
            Caption = string.Empty;
            SearchedColumn = null;
            isUniqeSearchTermState = false;
            IsSearching = false;
        }

        /// <summary>
        /// Define what grid this filter is bound to.
        /// </summary>
        /// <param name="tableName">gth table short name</param>
        /// <param name="tableDescriptor">the bound object grid</param>
        public void BindToGrid(string tableName, GridTableDescriptor tableDescriptor)
        {
            TableDescriptor = tableDescriptor;
            Name = tableDescriptor.Name;
            TableName = tableName;
            Watermark = $"Search {(string.Equals(Name, "Computers") ? "Machines" : Name)}";

            //set the grid's filter logic to 'and' i.e. every search field should return true can be shown
            TableDescriptor.RecordFilters.LogicalOperator = FilterLogicalOperator.And;

            // make sure the grid's record filer collectoin includes the filter terms
            TableDescriptor.RecordFilters.Add(searchTerm);
            // Both descriptors are added on every call, so binding the same filter twice puts them
            // in the collection twice. Because the operator is And, a record is shown only if it
            // passes both the search term and the user filter.
            TableDescriptor.RecordFilters.Add(filterTerm);

            // make columns sortable based on defined columns
            if (ZalriVioSchemaFactory.DefaultSearchColumns.TryGetValue(TableName, out namedAndCommonColumnList))
            {
                // Processes searches only its default column set. Every other table searches all
                // of its searchable columns, which can be slow.
                bool bNameOnly = TableName == "Processes";
                SetMode(bNameOnly);
                foreach (string col in namedAndCommonColumnList)
                    if (TableDescriptor.Columns.Contains(col))
                        TableDescriptor.Columns[col].AllowSort = true;
            }
        }

        /// <summary>
        /// Performs a search using the passed search term in a filter applied over the table's
        /// default set of searchable columns.
        /// </summary>
        /// <param name="value">The value to search for</param>
        public virtual void Search(string value, bool isExpressionReady = false)
        {
            // The previous expression is kept so that if assigning the new one, or a handler of
            // SearchingExpressionChanged, throws, the grid goes back to the last working filter
            // before the exception is rethrown.
            string oldExpresssion = searchTerm.Expression;
            try
            {
                // Null or empty text clears the search expression and shows the caption-only
                // header.
                if (string.IsNullOrEmpty(value))
                {
                    searchTerm.Expression = string.Empty;
                    Caption = null;
                    IsSearching = false;
                    IsCaptionOnlyHeader = true;
                }
                else
                {
                    // When isExpressionReady is true the value is used as given, with no escaping
                    // and no column expansion.
                    searchTerm.Expression = isExpressionReady ? value : BuildSearchExpression(value);
                    Caption = value;
                    IsSearching = true;
                    IsCaptionOnlyHeader = false;
                }
                // The event is raised after Caption and IsSearching are set, so handlers see the
                // new state.
                onSearchingExpressionChanged();
                Watermark = $"Search {(string.Equals(Name, "Computers") ? "Machines" : Name)}";
            }
            catch (Exception)
            {
                searchTerm.Expression = oldExpresssion;
                throw;
            }
        }

        /// <summary>
        /// Supplies the Syncfusion search correct syntax to search all defined columns for the value supplied
        /// </summary>
        /// <param name="value">The term to search for</param>
        /// <returns>Syncfusion search expression</returns>
        protected string BuildSearchExpression(string value)
        {
            value = UpdateSearchStringByFormat(value); //update the search string If needed
            string expression = string.Empty;
            List<string> operations = new List<string>();

            List<string> searchList = allColumnsExceptName;

            // With no columns to search, this returns an empty expression.
            if (allColumnsExceptName != null && allColumnsExceptName.Count > 0)
            {

                foreach (string col in searchList)
                {
                    operations.Add(string.Format(GetSearchPhrase(), col, value));
                }
                // For example, columns Name and Version with value abc give "[Name] match 'abc' or
                // [Version] match 'abc'".
                expression = string.Join(" or ", operations.ToArray());
            }
            return expression;
        }

        protected virtual string GetSearchPhrase()
        {
            //Syncfusion filter search terms only support [] characters when they are used to represent the name of a column. In order to support 
            //the match operation they must be fully delimited by [] making 
            //it impossible to specify a specific column inline via [column name] match 'value' which woudl be preferrable for user specified filters.
            return "[{0}] match '{1}'";
        }

        /// <summary>
        /// Backslashes must be doubled before the parentheses are escaped, or the backslashes added
        /// for the parentheses would be doubled too. For example, a(b) becomes a\(b\). A null value
        /// throws here, and Search only passes non-empty text.
        /// </summary>
        protected virtual string UpdateSearchStringByFormat(string valueToSearch)
        {
            //if you want to get more functionality for a filter term, create the function and implement it on a child class. Example: FlatGridFilter_Processes
            //return the string if none of the special cases were exists.
            int index = 0;

            if (valueToSearch.Contains('\\'))
            {
                valueToSearch = valueToSearch.Replace("\\", "\\\\");
            }

            if (valueToSearch.Contains(')'))
            {
                valueToSearch = valueToSearch.Replace(")", "\\)");
            }

            if (valueToSearch.Contains('('))
            {
                valueToSearch = valueToSearch.Replace("(", "\\(");
            }

            //no need to loop the search string if it does not contain an apostrophe.
            if (!valueToSearch.Contains("'"))
            {
                return valueToSearch;
            }

            // for each search string that contains an apostrophe, we need to loop the characters.
            while (index < valueToSearch.Length)
            {
                int found = valueToSearch.IndexOf('\'', index);
                if (found != -1)
                {
                    //duplicate the '
                    valueToSearch = valueToSearch.Insert(found, "'");
                    //increase the index by 2 to start searching after the interpolated '
                    index = found + 2;
                }
                else
                {
                    return valueToSearch;
                }
            }
            return valueToSearch;
        }


        /// <summary>
        /// Sets the filter operation mode allowing either a 'Name Only' or a full search through all columns. The default is name only which searches only the Name field
        /// on the FlatGrid Control.
        /// </summary>
        /// <param name="nameOnly">True to search only on 'Name' columns. False to search all columns</param>
        public virtual void SetMode(bool nameOnly)
        {
            // The lookup result stays null when the table has no default columns.
            if (namedAndCommonColumnList == null) //in case bind to grid was not called first
                ZalriVioSchemaFactory.DefaultSearchColumns.TryGetValue(TableName, out namedAndCommonColumnList);

            //limits the columns to be filtered on when completing a search to name only
            if (nameOnly)
                allColumnsExceptName = namedAndCommonColumnList;
            else
                allColumnsExceptName = GetAllColumns();
            NameOnly = nameOnly;
        }

        /// <summary>
        /// Table this filter is bound to.
        /// </summary>
        public GridTableDescriptor TableDescriptor { get; private set; }

        // short name of the table this filter is bound to.
        public string TableName { get; private set; }

        // name of the table this filter is bound to.
        public string Name { get; protected set; }

        // search caption
        public string Caption { get; set; }

        // search watermark
        public string Watermark { get; protected set; }

        public bool IsSearching { get; set; }

        public bool IsCaptionOnlyHeader { get; protected set; }

        /// <summary>
        /// The column being searched, or null if all columns are being searched.
        /// </summary>
        public string SearchedColumn
        {
            // The searched column is kept in the search descriptor's Name.
            get { return searchTerm.Name; }
            set { searchTerm.Name = value; }
        }

        /// <summary>
        /// The filter to apply to the table, which is an expression referencing any set of columns.
        /// </summary>
        public string Filter
        {
            get { return filterTerm.Expression; }
            set
            {
                // if the new filter is the same as the old filter, just leave now.
                if (String.Compare(value, filterTerm.Expression, true) == 0)
                    return;
                filterTerm.Expression = value;
            }
        }

        /// <summary>
        /// Searchable columns of the bound table.
        /// </summary>
        /// <returns>List of column names <see cref="ZalriVioFieldDescriptor"/></returns>
        private List<string> GetAllColumns()
        {
            List<string> columns = new List<string>();
            // These tables search a fixed column set instead of the schema fields.
            switch (TableName)
            {
                case "ProcessGroups":
                    columns.Add("Name");
                    columns.Add("Version");
                    break;
                case "Accounts":
                    columns.Add("Account");
                    break;
                case "Events":
                    columns.Add("Message");
                    break;
                case "Connections":
                    columns.Add("ComputerName");
                    columns.Add("FullPath");
                    break;
                default:
                    columns = GetAllColumns(ZalriVioSchemaFactory.Schema.GetFields(TableName));
                    break;
            }
            return columns;
        }

        /// <summary>
        /// Converts a flat representation of a C++ message/schema pb_field_t array into a collection of 
        /// serchable column names
        /// </summary>
        /// <param name="fields">An array of message fields.</param>
        /// <returns>List of column names <see cref="ZalriVioFieldDescriptor"/></returns>
        private List<string> GetAllColumns(List<ZalriVioFieldDescriptor> fields)
        {
            List<string> columns = new List<string>();
            // Default columns come first. Only visible string or enum fields that are neither
            // internal nor counters are added, each name once. AddRange throws if
            // namedAndCommonColumnList is null.
            columns.AddRange(namedAndCommonColumnList);
            foreach (ZalriVioFieldDescriptor field in fields)
            {
                if (TableDescriptor.VisibleColumns.Contains(field.Name) &&
                    !field.InternalProperty &&
                    !field.IsCounter &&
                    !columns.Contains(field.Name))
                {
                    if (field.ColumnType == typeof(string) ||
                        field.ColumnType.IsEnum)
                        columns.Add(field.Name);
                }
            }
            return columns;
        }

        public event EventHandler SearchingExpressionChanged;

        private void onSearchingExpressionChanged()
        {
            SearchingExpressionChanged?.Invoke(this, EventArgs.Empty);
        }

    }
}
