/*
 * Walks a registry subtree breadth-first from RootKey and lazily yields every key, value name or
 * value data that matches a plain or regex search term. Find keeps a queue of relative key paths.
 * Each dequeued path goes to SearchAKeyForData, which opens the key, collects its matches and
 * hands back its sorted subkey paths, which Find enqueues after yielding those matches. Matching
 * goes through search, and value data is first rendered as text by valueDataToString. The flags
 * and RootKey are read on every key visit, so they should be set, directly or through the
 * InitSearcherObject constructor, before enumeration starts.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace CalnoRix.General
{
    public class SxRegistrySearcher
    {
        private string _Term;
        /// <summary>
        /// Lower-case copy of _Term, kept in step by the Term setter so case-insensitive matching
        /// does not re-lower the term for every key and value.
        /// </summary>
        private string _TermLower;
        private bool _IsTermRegEx;
        private bool _IsCaseSensitive;
        private bool _IsSearchKeys;
        private bool _IsSearchValues;
        private bool _IsSearchData;
        private RegistryKey _RootKey;
        private bool _IsAborted;


        public SxRegistrySearcher()
        { }

        /// <summary>
        /// Assigns through the properties rather than the fields, so the Term setter also fills
        /// _TermLower.
        /// </summary>
        public SxRegistrySearcher(InitSearcherObject initObj)
        {
            Term = initObj.request.Term;
            IsTermRegEx = initObj.request.IsTermRegEx;
            IsCaseSensitive = initObj.request.IsCaseSensitive;
            IsSearchKeys = initObj.request.IsSearchKeys;
            IsSearchValues = initObj.request.IsSearchValues;
            IsSearchData = initObj.request.IsSearchData;
            RootKey = initObj.RootKey;
        }


        public string Term
        {
            get
            { return _Term; }
            set
            {
              _Term = value;
              // Null or empty terms are stored unchanged, since ToLowerInvariant cannot be called
              // on null.
              if (String.IsNullOrEmpty(value))
                _TermLower = value;
              else
                _TermLower = value.ToLowerInvariant();
            }
        }

        public bool IsTermRegEx
        {
            get { return _IsTermRegEx; }
            set { _IsTermRegEx = value; }
        }

        public bool IsCaseSensitive
        {
            get { return _IsCaseSensitive; }
            set { _IsCaseSensitive = value; }
        }

        public bool IsSearchKeys
        {
            get { return _IsSearchKeys; }
            set { _IsSearchKeys = value; }
        }

        public bool IsSearchValues
        {
            get { return _IsSearchValues; }
            set { _IsSearchValues = value; }
        }

        public bool IsSearchData
        {
            get { return _IsSearchData; }
            set { _IsSearchData = value; }
        }

        public RegistryKey RootKey
        {
            get { return _RootKey; }
            set { _RootKey = value; }
        }



        /// <summary>
        /// Nothing runs until enumeration begins, and each MoveNext may scan a whole key. With a
        /// root whose subkeys are B and A, the root's matches come first, then A's, then B's, then
        /// A's children, then B's children.
        /// </summary>
        public IEnumerable<RegistrySearchResult> Find()
        {
            var list = new Queue<KeyPack>();
            // A KeyPack with no path stands for RootKey itself.
            list.Enqueue(new KeyPack());

            while (list.Count > 0)
            {
                var newList = new List<KeyPack>();
                var l = SearchAKeyForData(list.Dequeue(), newList);

                if (l == null)
                    yield break;

                foreach (var te in l)
                    yield return te;

                // Children are queued only after the current key's results have been yielded,
                // which keeps the walk level by level.
                foreach (var kp in newList)
                    list.Enqueue(kp);
            }

            yield break;
        }

        /// <summary>
        /// Returns this key's matches and adds its child paths to newList. If the key cannot be
        /// opened, the list comes back empty and no children are added, so that whole subtree is
        /// silently skipped.
        /// </summary>
        private List<RegistrySearchResult> SearchAKeyForData(KeyPack pack, List<KeyPack> newList)
        {
            var rel = new List<RegistrySearchResult>();

            RegistryKey key = null;
            try
            {
                // Paths are relative to RootKey. OpenSubKey returns null for a missing key, and
                // that also leads to the skip below.
                key = String.IsNullOrEmpty(pack.Path) ? RootKey : RootKey.OpenSubKey(pack.Path);
            }
            catch (System.Security.SecurityException)
            { }
            catch (System.Exception)
            { }

            if (key != null)
            {
                try
                {
                    if (IsSearchKeys)
                    {
                        // key.Name is the full path including the hive, and search reduces it to
                        // its last segment.
                        if (search(key.Name, _LookInTypeEnum.Keys))
                        {
                            rel.Add(
                                new RegistrySearchResult()
                                {
                                    Path = String.IsNullOrEmpty(pack.Path) ? key.Name : pack.Path
                                }
                            );
                        }
                    }

                    if (IsSearchValues || IsSearchData)
                    {
                        foreach (string valueName in key.GetValueNames())
                        {
                            // A value whose name and data both match still produces only one
                            // result.
                            bool added = false;
                            if (IsSearchValues)
                            {
                                if (search(valueName, _LookInTypeEnum.Values))
                                {
                                    added = true;
                                }
                            }

                            if (IsSearchData)
                            {
                                // The data is rendered with both flags set, so integers become
                                // zero-padded hex and binary data is decoded as ASCII.
                                // DoNotExpandEnvironmentNames keeps %VAR% references as stored.
                                if (search(valueDataToString(key.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), true, true), _LookInTypeEnum.Data))
                                {
                                    added = true;
                                }
                            }

                            if (added)
                            {
                                // For value Bar in key Software\Foo the result path is
                                // "Software\Foo\Bar", and a value directly under RootKey is
                                // reported by its name alone.
                                rel.Add(
                                    new RegistrySearchResult()
                                    {
                                        Path = (String.IsNullOrEmpty(pack.Path) ? "" : pack.Path + "\\") + valueName,
                                        IsValue = true
                                    }
                                );

                            }
                        }
                    }


                    var tempList = new List<string>();

                    foreach (string skn in key.GetSubKeyNames())
                    {
                        try
                        {
                            tempList.Add(skn);
                        }
                        catch { }
                    }

                    // Sorting with the default comparer gives a fixed alphabetical order among
                    // siblings, and that order carries into the result order.
                    tempList.Sort();

                    foreach (string skn in tempList)
                    {
                        newList.Add(
                            new KeyPack()
                            {
                                Path = (String.IsNullOrEmpty(pack.Path) ? "" : pack.Path + "\\") + skn
                            }
                        );
                    }
                }
                finally
                {
                    // RootKey belongs to the caller and stays open, while every subkey opened here
                    // is disposed.
                    if (key != RootKey)
                        key.Dispose();
                }
            }

            return rel;
        }


        /// <summary>
        /// Any exception, such as an invalid regex pattern, is swallowed and counts as no match. An
        /// empty input never matches.
        /// </summary>
        private bool search(String input, _LookInTypeEnum type)
        {
            try
            {
                if (String.IsNullOrEmpty(input))
                    return false;

                if (IsTermRegEx)
                {
                    if (type == _LookInTypeEnum.Keys)
                    {
                        // Keys are matched on their last segment only, so
                        // "HKEY_CURRENT_USER\Software\Foo\" becomes "Foo".
                        string[] parts = input.TrimEnd(new char[] { '\\' }).Split('\\');
                        input = parts[parts.Length - 1];
                    }
                    // Term is used as the pattern with default options, so IsCaseSensitive has no
                    // effect here and the pattern alone controls case.
                    return System.Text.RegularExpressions.Regex.Match(input, Term).Success;
                }
                else
                {
                    // Case-sensitive matching of value names and data uses an ordinal substring
                    // test on the whole input. Keys take the branch below so they can be cut to
                    // their last segment first.
                    if (IsCaseSensitive && type != _LookInTypeEnum.Keys)
                    {
                        return input.Contains(Term);
                    }
                    else
                    {
                        if (type == _LookInTypeEnum.Keys)
                        {
                            string[] tmp = input.TrimEnd(new char[] { '\\' }).Split('\\');
                            if (tmp == null)
                                return false;
                            int tmpLen = (tmp.Length);
                            string keyName = tmp[tmpLen - 1];
                            if (String.IsNullOrEmpty(keyName))
                                return false;

                            if (IsCaseSensitive)
                            {
                                return keyName.Contains(Term);
                            }
                            else
                            {
                                // Both sides are lowered with the invariant culture, so "SOFTWARE"
                                // matches the term "soft".
                                return keyName.ToLowerInvariant().Contains(_TermLower);
                            }
                        }
                        else
                        {
                            return input.ToLowerInvariant().Contains(_TermLower);
                        }
                    }
                }
            }
            catch (System.Exception)
            { }

            return false;
        }

        /// <summary>
        /// Converts a registry value to searchable text by switching on its runtime type name, and
        /// null becomes an empty string. The two flags pick hex versus decimal for integers and
        /// ASCII text versus a byte dump for binary data.
        /// </summary>
        private String valueDataToString(object valueData, bool isHex, bool isStrNoZero)
        {
            if (valueData == null)
                return String.Empty;

            var type = valueData.GetType().Name;
            switch (type)
            {
                case "Byte[]":
                    if (isStrNoZero)
                        return new System.Text.ASCIIEncoding().GetString((byte[])valueData);
                    else
                        return BitConverter.ToString((byte[])valueData).Replace('-', ' ');

                case "Int32":
                    if(isHex)
                        return "0x" + string.Format("{0:x8}", (int)valueData);
                    else
                        return ((int)valueData).ToString();

                case "Int64":
                    if (isHex)
                        return "0x" + string.Format("{0:x16}", (long)valueData);
                    else
                        return ((long)valueData).ToString();

                // Joins the parts of a multi-string with single spaces, so {"a","b"} gives "a b".
                // The result is empty when there are no parts or the first part is empty.
                case "String[]":
                    string rel = "";
                    string[] sdata = valueData as string[];
                    if (sdata == null || sdata.Length == 0 || sdata[0] == "")
                        return "";
                    foreach (string s in sdata)
                    {
                        rel += s + " ";
                    }
                    // Drops the trailing space left by the loop.
                    return rel.Remove(rel.Length - 1);

                default:
                    return valueData.ToString();
            }
        }

        public void Abort()
        {
            _IsAborted = true;
        }


        /// <summary>
        /// Tells search which rule applies. Keys are compared on their last path segment, while
        /// values and data are compared whole.
        /// </summary>
        enum _LookInTypeEnum
        {
            Keys, Values, Data
        }

        

        /// <summary>
        /// Holds one queued key path relative to RootKey, where a null or empty path means RootKey
        /// itself.
        /// </summary>
        class KeyPack
        {
            public String Path;
        }
    }
}
