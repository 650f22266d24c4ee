/*
 * Wraps an account identities client to page through group or user searches for one provider,
 * keeping separate result lists for groups and users and mirroring one of them into a DataTable
 * whose columns come from the provider's fields. The constructor builds the table schema and the
 * list of keys to copy from each raw entry, and Init must supply the client before any search
 * runs. StartSearch resets the chosen list, the table and the paging token, then hands off to
 * ContinueSearch, which fetches one page, converts each entry to an AccountSearchResult and
 * rebuilds the table. Start and end notifications go through static events shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace paClient.Core.Identities
{
    public class AccountBrowser : IDisposable
    {
        protected readonly SynchronizationContext _syncContext;

        protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger("AccountIdentitiesClient");

        protected readonly object _searchLock = new object();
        protected static SearchStateChange _onStartSearch;
        protected static SearchStateChange _onEndSearch;
        protected static SearchError _onSearchError;

        private IAccountIdentitiesClient _client;

        private bool _isGroups = true;
        private string _nextPage;

        protected bool _isSearching;
        protected readonly List<AccountSearchResult> _userResults;
        protected readonly List<AccountSearchResult> _groupResults;
        protected readonly DataTable _dataTable;
        private readonly string[] _columnKeys;
        protected readonly string _domainColumnName;

        public static event SearchStateChange OnStartSearch
        {
            add
            {
                // Removing the handler before adding it keeps it registered at most once, so
                // subscribing twice does not make it fire twice; because the event is static, a
                // handler hears searches from every instance.
                _onStartSearch -= value;
                _onStartSearch += value;
            }
            remove => _onStartSearch -= value;
        }

        public static event SearchStateChange OnEndSearch
        {
            add
            {
                _onEndSearch -= value;
                _onEndSearch += value;
            }
            remove => _onEndSearch -= value;
        }

        public static event SearchError OnSearchError
        {
            add
            {
                _onSearchError -= value;
                _onSearchError += value;
            }
            remove => _onSearchError -= value;
        }

        private readonly string _provider;

        public static string LocalADProvider = "Local AD";

        public string Provider => _provider;

        public static string ColumnNameDomain = "Domain";

        public bool IsGroups
        {
            get => _isGroups;

            set
            {
                if (_isGroups == value)
                {
                    return;
                }

                _isGroups = value;
                // Switching mode only points Results at the other list and refills the table from
                // it; no new search is made.
                Results = _isGroups ? _groupResults : _userResults;
                OnResultsChanged(Results);
            }
        }

        private List<AccountSearchResult> _results;

        public List<AccountSearchResult> Results
        {
            get => _results;

            protected set => _results = value;
        }

        public AccountBrowser(Provider provider)
        {
            _syncContext = SynchronizationContext.Current ?? new SynchronizationContext();

            _userResults = new List<AccountSearchResult>();
            _groupResults = new List<AccountSearchResult>();

            // Group mode is the starting state, matching _isGroups starting as true.
            Results = _groupResults;

            _provider = provider.Name;
            _domainColumnName = provider.DomainColumnName;

            _dataTable = new DataTable
            {
                CaseSensitive = false,
                Columns =
                {
                    new DataColumn(AccountSearchResult.ColumnNameAccountItem, typeof(AccountSearchResult))
                    {
                        // This column holds the whole result object and is hidden from display,
                        // while the image column is the first visible one.
                        ColumnMapping = MappingType.Hidden
                    },
                    new DataColumn(AccountSearchResult.ColumnNameImage, typeof(System.Drawing.Image))
                    {
                        Caption = string.Empty
                    }
                }
            };

            // _columnKeys starts with the image column name, followed by each field key in
            // lowercase; these are the keys looked up in every raw result.
            var columnsNames = new List<string> { AccountSearchResult.ColumnNameImage };

            foreach (var providerField in provider.Fields)
            {
                // A field whose column cannot be added, for example because of a duplicate key, is
                // logged and skipped, and its key is then left out of _columnKeys too.
                try
                {
                    var column = new DataColumn(providerField.Header, typeof(string))
                    {
                        ColumnName = providerField.Key,
                        Caption = providerField.Header,
                        ColumnMapping = providerField.Visible ? MappingType.Element : MappingType.Hidden
                    };
                    _dataTable.Columns.Add(column);

                    columnsNames.Add(providerField.Key.ToLower());
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
            }

            _columnKeys = columnsNames.ToArray();
            _dataTable.AcceptChanges();
        }

        public virtual void Init(params object[] parameters)
        {
            if ((parameters != null) && (parameters.Length >= 1))
            {
                // Only the first argument is read; if it is not an IAccountIdentitiesClient,
                // _client becomes null.
                _client = parameters[0] as IAccountIdentitiesClient;
            }
        }

        public virtual async Task StartSearch(bool isGroups, string searchFilter)
        {
            // This only leaves early if a page is already in flight; the flag is not claimed here,
            // because ContinueSearch checks it again and sets it under the lock.
            lock (_searchLock)
            {
                if (_isSearching)
                {
                    return;
                }
            }

            // Only the list for the requested mode is cleared, so the other mode keeps its earlier
            // results.
            _dataTable.Clear();

            if (isGroups)
            {
                _groupResults.Clear();
            }
            else
            {
                _userResults.Clear();
            }
            // An empty page token asks the client for the first page.
            _nextPage = string.Empty;

            await ContinueSearch(isGroups, searchFilter);
        }

        public virtual async Task ContinueSearch(bool isGroups, string searchFilter)
        {
            lock (_searchLock)
            {
                if (_isSearching)
                {
                    return;
                }

                // Setting the flag in the same lock as the check lets one fetch per instance run
                // at a time, and other callers return without sending any notification.
                _isSearching = true;
            }

            _onStartSearch?.Invoke(this.Provider);

            try
            {
                // Each call asks for at most 1000 entries starting at _nextPage, so calling this
                // again appends the next page to the same list.
                var results = isGroups ? 
                    await _client.GetGroups(this.Provider, searchFilter, _nextPage, 1000) : 
                    await _client.GetUsers(this.Provider, searchFilter, _nextPage, 1000);

                lock (_searchLock)
                {
                    // The list is chosen from the isGroups argument, not the IsGroups property, so
                    // the table shows this list even when Results points at the other one.
                    var collection = isGroups ? _groupResults : _userResults;

                    _nextPage = results.NextPage;
                    foreach (var result in results.Result)
                    {
                        var dictionary      = new Dictionary<string, string>();
                        // Keys are matched ignoring case but stored under the lowercase key; for
                        // example, a raw "DisplayName" matches the field key "DisplayName" and is
                        // kept as "displayname". Keys that are not in _columnKeys are dropped.
                        var caseInsensitive = new Dictionary<string, string>(result, StringComparer.OrdinalIgnoreCase);
                        var mail            = string.Empty;
                        
                        foreach (var key in _columnKeys)
                        {
                            if (!caseInsensitive.TryGetValue(key, out var value))
                            {
                                continue;
                            }

                            dictionary[key] = value;
                            // The email value is only picked up when the lowercase key equals the
                            // email column name exactly, using an ordinal comparison.
                            if (key == AccountSearchResult.ColumnNameEmail)
                            {
                                mail = value;
                            }
                        }
                        
                        var item = new AccountSearchResult(this.Provider, mail, dictionary, _domainColumnName);
                        collection.Add(item);
                    }

                    // The whole table is rebuilt from the full list, not just from the page that
                    // was added.
                    OnResultsChanged(collection);
                }
            }
            finally
            {
                // The finally block sends the end event and clears the flag even when the client
                // call throws; the exception still reaches the caller, and OnSearchError is not
                // raised here.
                InvokedEndSearch();

                _isSearching = false;
            }
        }

        protected void OnResultsChanged(IEnumerable<AccountSearchResult> results)
        {
            // All rows are removed first, then each result adds its own row through
            // AddToDataSource.
            _dataTable.Clear();

            foreach (var accountSearchResult in results)
            {
                accountSearchResult.AddToDataSource(_dataTable);
            }
        }

        protected void InvokedEndSearch()
        {
            _onEndSearch?.Invoke(this.Provider);
        }

        public delegate void SearchStateChange(string provider);
        public delegate void SearchError(string error, string description);

        public DataTable GetDataTable() => _dataTable;

        public void Dispose() => _dataTable?.Dispose();

        /// <summary>
        /// Single quotes are doubled so the text stays inside the LIKE literal, and the leading "
        /// OR " extends an existing filter expression; for example, "o'neil" becomes " OR [email
        /// column] LIKE '%o''neil%'", and a null filter gives LIKE '%%'.
        /// </summary>
        public virtual string GetFilterString(string filter)
        {
            var escapedFilter = filter?.Replace("'", "''");
            return $" OR [{AccountSearchResult.ColumnNameEmail}] LIKE '%{escapedFilter}%'";
        }
    }
}
