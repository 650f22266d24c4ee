/*
 * Searches Active Directory for user or group accounts under a chosen domain and OU, and fills the
 * base class's data table and result lists. Init restores the stored domain and OU, falling back
 * to the first cached domain. StartSearch marks any earlier request as disposed, checks the
 * domain, clears the table and runs BeginSearch on a task. BeginSearch resolves the search root
 * through SearchLocation and posts the directory enumeration to the synchronization context. If
 * the domain or OU cannot be resolved, it rolls the selection back to SearchLocation's stored
 * values. A static event tells listeners when selection buttons can be enabled again.
 */
using FolderTreeSync;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.ObjectPicker;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Threading.Tasks;

namespace paClient.Core.Identities
{
    public class AccountBrowserAD:AccountBrowser
    {
        /// <summary>
        /// Signature of the static event raised in BeginSearch once domain and OU resolution ends,
        /// whether it succeeded or threw.
        /// </summary>
        public delegate void EnableSelection();

        #region Fields
        /// <summary>
        /// Latest request; StartSearch marks it disposed so an enumeration still running for it
        /// stops at its next result.
        /// </summary>
        private SearchRequest _request;
        private AccountADSearchLocation _searchLocation;
        private string _selectedDomain;
        private string _selectedOU;
        #region Components
        private ObjectPickerComponent _objectPickerComponent = new ObjectPickerComponent();
        #endregion
        

        #region Constants
        public const string ColumnNameUPNKey = "upn";
        public const string ColumnNameUPNHeader = "UPN";

        public const string ColumnNameOUPath = "OUPath";
        public const string ColumnNameOUPathHeader = "OU";
       
        #endregion

        /// <summary>
        /// Static, so subscribers hear from every instance, not just one browser.
        /// </summary>
        private static EnableSelection _enableButtonSelection;

        #region static methods
        public static event EnableSelection EnableSelectionEvent
        {
            //Remove before adding so a handler is never subscribed twice.
            add
            {
                _enableButtonSelection -= value;
                _enableButtonSelection += value;
            }
            remove
            {
                _enableButtonSelection -= value;
            }
        }    
        #endregion

        #endregion
        #region Properties

        public AccountADSearchLocation SearchLocation
        {
            get { return _searchLocation; }
            private set { _searchLocation = value; }
        }

        public string SelectedDomain
        {
            get { return _selectedDomain; }
            private set { _selectedDomain = value; }
        }

        public string SelectedOU
        {
            get { return _selectedOU; }
            set { _selectedOU = value; }
        }
        #endregion
        #region ctors
        public AccountBrowserAD() 
        :base(new Provider(
            LocalADProvider, 
            new ProviderField[]
            {
                new ProviderField(AccountSearchResult.ColumnNameKeyID),
                new ProviderField(AccountSearchResult.ColumnNameUserName, AccountSearchResult.ColumnNameUserNameHeader),
                new ProviderField(AccountSearchResult.ColumnNameObjectType),
                new ProviderField(AccountSearchResult.ColumnNameDisplayName, AccountSearchResult.ColumnNameDisplayNameHeader),
                new ProviderField(AccountBrowserAD.ColumnNameOUPath, AccountBrowserAD.ColumnNameOUPathHeader),
                new ProviderField(AccountBrowser.ColumnNameDomain)
            },
            AccountBrowser.ColumnNameDomain
            ))
        {
        }
 
        #endregion

     

        #region Public methods
        public override void Init(params object[] parameters)   
        {
            SearchLocation = new AccountADSearchLocation();
            string ou, domain;
            // Load hands back the stored domain and OU through out parameters.
            SearchLocation.Load(out domain, out ou);
            try
            {
                // If no domain was stored, the first cached domain's DNS name is used; a missing
                // directory connection is swallowed, leaving SelectedDomain unset so StartSearch
                // reports the domain error.
                SelectedDomain = !string.IsNullOrEmpty(domain) ? domain : dsCache.Domains.GetFirstDomain().sDNSName;
            }
            catch (ADConnectionMissingException)
            {
            }
            SelectedOU = ou;

        }

        public void UpdateSelectedDomainAndOU(string selectedDomain, string selectedOu)
        {
            SelectedDomain = selectedDomain;
            this.SelectedOU = selectedOu;
        }

        public override Task StartSearch(bool isGroups, string searchFilter)
        {
            if (_request != null)
            {
                // The old request's enumeration loop checks IsDisposed and breaks, so it stops
                // adding rows to the shared table.
                _request.IsDisposed = true;
            }
            if (string.IsNullOrEmpty(SelectedDomain)|| !SearchLocation.IsDomainInitialized)
            {
                // Returning a completed task lets callers await the same way whether or not a
                // search started.
                _onSearchError?.Invoke("Domain is not available", getDomainErrorMessage());
                return Task.CompletedTask;
            }
            var request= new SearchRequest
            {
                Domain = SelectedDomain,
                OU = SelectedOU
            };

            _dataTable.Clear();
            request.IsGroups = isGroups;
            _request = request;

            _onStartSearch?.Invoke(Provider);

            // The lambda captures this request, so the task works on it even if a later
            // StartSearch replaces _request.
            return Task.Run(()=> BeginSearch(request, searchFilter));
        }

        private void BeginSearch(object token, string searchFilter)
        {
            var request = token as SearchRequest;
            if (request == null)
            {
                return;
            }
            // Only one search runs at a time; a call arriving while another is active returns
            // without searching and leaves its request's Success unset.
            lock (_searchLock)
            {
                if (_isSearching)
                {
                    return;
                }

                _isSearching = true;
            }

            var domain = (dsDomain)null;
            DirectoryEntry searchRoot = null;
            try
            {
                // Checked again because the selection may have changed between StartSearch and
                // this task starting.
                if (string.IsNullOrEmpty(SelectedDomain)||!SearchLocation.IsDomainInitialized)
                {
                    throw new Exception(getDomainErrorMessage());
                }
                try
                {
                    domain = dsCache.Domains.GetDomain(request.Domain);
                    SearchLocation.UpdateDomain(domain);
                    
                    SearchLocation.UpdateOU(request.OU);
                    searchRoot = SearchLocation.GetSearchRoot();
                }
                catch
                {
                    // Flags that resolving the domain or OU failed, which the outer catch uses to
                    // roll back the selection.
                    request.IsDomainError = true;
                    throw;
                }
                finally
                {
                    // Raised in finally, so listeners are notified on failure as well as success.
                    _enableButtonSelection?.Invoke();
                }
                
                string filter = request.GetSearchFilter(searchFilter);
                string[] propertiesToLoad = request.GetPropertiesToLoad();



               
                _dataTable.Clear();
                // Users and groups keep separate lists; the matching one is cleared and exposed as
                // Results before it is filled.
                var runningList = request.IsGroups ? _groupResults : _userResults;
                runningList.Clear();
                Results = runningList;
                using (DirectorySearcher searcher = new DirectorySearcher(searchRoot, filter, propertiesToLoad, SearchScope.Subtree))
                {
                    _syncContext.Post(o =>
                    {
                        // A non-zero page size makes the searcher request paged results.
                        searcher.PageSize = 1000;

                        try
                        {
                            using (var results2 = searcher.FindAll())
                            {
                                foreach (SearchResult result in results2)
                                {
                                    // Set by a newer StartSearch; the loop stops, but rows already
                                    // gathered are still appended below.
                                    if (request.IsDisposed)
                                    {
                                        break;
                                    }

                                    try
                                    {
                                        // An entry that cannot be converted is skipped and the
                                        // loop carries on with the rest.
                                        AccountSearchResult accountSearchResult = new DirectoryAccount(result, domain);
                                        request.Result.Add(accountSearchResult);
                                        accountSearchResult.AddToDataSource(_dataTable);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        catch
                        {
                            
                        }
                        
                        runningList.AddRange(request.Result);
                    }, null);

                }
                request.Success = true;
                SearchLocation.Save(SelectedDomain, SelectedOU);

            }
            catch (Exception exc)
            {
                request.Success = false;
                request.Exception = exc;


                if (request.IsDomainError)
                {
                    // Example: a search for domain B fails while SearchLocation still holds domain
                    // A, so the selection reverts to A. If SearchLocation already holds B, the
                    // failing domain, the selection is cleared to empty instead.
                    SelectedDomain = SearchLocation.DomainName;
                    SelectedOU = SearchLocation.OUDN;
                    if (string.Compare(SelectedDomain, request.Domain, true) == 0)
                    {
                        SelectedDomain = string.Empty;
                        SelectedOU = string.Empty;
                    }
                }
                _onSearchError?.Invoke("Domain search error", exc.Message);
            }
            finally
            {
                _isSearching = false;
                // The end notification goes through the same synchronization context as the
                // enumeration callback.
                _syncContext.Post(o => InvokedEndSearch(), null);
            }
        }

        private string getDomainErrorMessage()
        {
            // Names the domain as SearchLocation holds it, not SelectedDomain.
            return string.Format("The domain '{0}' is not reachable. Check your network connection and try again.", SearchLocation.GivenDomainName);
        }

		public override string GetFilterString(string filter)
		{
			// Returns a fragment that the caller appends to an existing filter expression: OR a
			// LIKE match on the user-name column. Single quotes are doubled, so it's becomes
			// it''s; a null filter gives '%%', which matches any non-null name.
			return $" OR [{AccountSearchResult.ColumnNameUserName}] LIKE '%{filter?.Replace("'", "''")}%'";
		}
		#endregion
    }
}
