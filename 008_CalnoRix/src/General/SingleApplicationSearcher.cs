            using System;
            using System.Windows.Forms;
            using Microsoft.Win32;
            
            namespace CalnoRix.General
            {
            
                /// <summary>
                /// Pairs a search request with the registry key the search starts from. Nothing is
                /// checked here, and the parameterless constructor leaves both null, so consumers
                /// must handle a missing request or root key.
                /// </summary>
                public class InitSearcherObject
                {
                    /// <summary>
                    /// Gets or sets the request.
                    /// </summary>
                    /// <value>The request.</value>
                    RegistrySearchRequest _request;
                    public RegistrySearchRequest request
                    {
                        get
                        {
                            return _request;
                        }
                        set
                        {
                            _request = value;
                        }
                    }
                    public InitSearcherObject()
                    {
            
                    }
            
                    /// <summary>
                    /// The parameter shadows the field of the same name, so this assignment goes
                    /// through the request property rather than straight to the field.
                    /// </summary>
                    public InitSearcherObject(RegistrySearchRequest _request)
                    {
                        request = _request;
                    }
            
                    /// <summary>
                    /// The key is only stored here and is never opened, closed or disposed. Whoever
                    /// assigns it stays responsible for disposing it.
                    /// </summary>
                    Microsoft.Win32.RegistryKey _root;
                    /// <summary>
                    /// Gets or sets the root key.
                    /// </summary>
                    /// <value>The root key.</value>
                    public Microsoft.Win32.RegistryKey RootKey
                    {
                        get
                        {
                            return _root;
                        }
                        set
                        {
                            _root = value;
                        }
                    }
                }
            
            
                /// <summary>
                /// Marked serializable so a request can be copied by value with the standard .NET
                /// serializers. A new instance starts with every flag false, both numbers zero and
                /// both strings null, so callers set the term and flags they need explicitly.
                /// </summary>
                [Serializable]
                public class RegistrySearchRequest
                {
                    public RegistrySearchRequest()
                    {
            
                    }
            
                    /// <summary>
                    /// Gets or sets the term.
                    /// </summary>
                    /// <value>The term.</value>
                    public string Term { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is term reg ex.
                    /// </summary>
                    /// <value><c>true</c> if this instance is term reg ex; otherwise, <c>false</c>.</value>
                    public bool IsTermRegEx { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is case sensitive.
                    /// </summary>
                    /// <value>
                    /// 	<c>true</c> if this instance is case sensitive; otherwise, <c>false</c>.
                    /// </value>
                    public bool IsCaseSensitive { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is search keys.
                    /// </summary>
                    /// <value>
                    /// 	<c>true</c> if this instance is search keys; otherwise, <c>false</c>.
                    /// </value>
                    public bool IsSearchKeys { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is search values.
                    /// </summary>
                    /// <value>
                    /// 	<c>true</c> if this instance is search values; otherwise, <c>false</c>.
                    /// </value>
                    public bool IsSearchValues { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is search data.
                    /// </summary>
                    /// <value>
                    /// 	<c>true</c> if this instance is search data; otherwise, <c>false</c>.
                    /// </value>
                    public bool IsSearchData { get; set; }
            
                    /// <summary>
                    /// Gets or sets the H key.
                    /// </summary>
                    /// <value>The H key.</value>
                    public int HKey { get; set; }
            
                    /// <summary>
                    /// Gets or sets the search session id.
                    /// </summary>
                    /// <value>The search session id.</value>
                    public int SearchSessionId { get; set; }
            
                    /// <summary>
                    /// Gets or sets the path under H key.
                    /// </summary>
                    /// <value>The path under H key.</value>
                    public string PathUnderHKey { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether [aborted].
                    /// </summary>
                    /// <value><c>true</c> if [aborted]; otherwise, <c>false</c>.</value>
                    public bool Aborted { get; set; }
                }
            
                /// <summary>
                /// Serializable for the same reason as the request. A new instance has a null path
                /// and IsValue false until the searcher fills them in.
                /// </summary>
                [Serializable]
                public class RegistrySearchResult
                {
                    public RegistrySearchResult()
                    {
            
                    }
            
                    /// <summary>
                    /// Gets or sets the path.
                    /// </summary>
                    /// <value>The path.</value>
                    public string Path { get; set; }
            
                    /// <summary>
                    /// Gets or sets a value indicating whether this instance is value.
                    /// </summary>
                    /// <value><c>true</c> if this instance is value; otherwise, <c>false</c>.</value>
                    public bool IsValue { get; set; }
                }
            }
