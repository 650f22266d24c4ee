/*
 * Holds the configured branch-name entries, each mapping a branch name to an address string and an
 * index, together with a default value and a settings version. SynchronizeConfiguration makes the
 * stored collection mirror a given branch list in place and reports whether anything changed. An
 * instance from the constructor or from Empty has version -1, while Default sets the version to 0;
 * none of them seeds any branches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.SessionBranchName;
using CalnoRix.ZalriVio.Client.Auditing;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.SessionBranchName
{
    public class SessionBranchNameConfig
    {
        public SessionBranchNameConfig()
        {
            BranchNames = new KeyedConfigurationCollection<SessionBranchNameConfigItem>();
            SettingsVersion = -1;
        }
        [ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<SessionBranchNameConfigItem> BranchNames { get; set; }

        [ConfigAttribute()]
        public string DefaultValue { get; set; }

        [ConfigAttribute()]
        public long SettingsVersion { get; set; }

        public static SessionBranchNameConfig Empty
        {
            get
            {
                return new SessionBranchNameConfig();
            }
        }
        public static SessionBranchNameConfig Default
        {
            get
            {
                SessionBranchNameConfig sessionBranchNameData = new SessionBranchNameConfig
                {
                    SettingsVersion = 0
                };
                return sessionBranchNameData;
            }
        }

        /// <summary>
        /// Returns true if the default value differs (case-sensitive), any branch's addresses
        /// differ (ignoring case), any index differs, any branch is new, or any stored branch is
        /// absent from the input. Example: stored {A,B} and input {B,C} with B unchanged: C is
        /// added, A is removed, and the result is true.
        /// </summary>
        public bool SynchronizeConfiguration(IEnumerable<BranchNameItem> branches, string defaultValue)
        {
            var result = false;

            if (string.Compare(defaultValue, DefaultValue) != 0)
            {
                DefaultValue = defaultValue;
                result = true;
            }
            var theConfigBranchDataHashtable = new Dictionary<string, BranchNameItem>();
            foreach (var branch in branches)
            {
                // With duplicate names in the input, the later item overwrites the earlier one
                // here and also updates the stored entry, so the last values win.
                theConfigBranchDataHashtable[branch.Name] = branch;
                //Update the existing items
                SessionBranchNameConfigItem sessionBranchNameConfig;
                if (BranchNames.TryGetValue(branch.Name, out sessionBranchNameConfig))
                {
                    switch (string.Compare(branch.Adresses, sessionBranchNameConfig.IPAdresses, true))
                    {
                        case 0:
                            break;
                        default:
                            sessionBranchNameConfig.IPAdresses = branch.Adresses;
                            result = true;
                            break;

                    }
                    if (branch.Index != sessionBranchNameConfig.Index)
                    {
                        sessionBranchNameConfig.Index = branch.Index;
                        result = true;
                    }

                }
                //Add new items
                else
                {
                    // A new entry uses the branch name both as its key and as its BranchName,
                    // which GetKey returns, so later key lookups stay consistent.
                    BranchNames[branch.Name] = new SessionBranchNameConfigItem() { BranchName = branch.Name, IPAdresses = branch.Adresses, Index = branch.Index };
                    result = true;
                }
            }
            //Remove items
            var itemtoRemove = new List<SessionBranchNameConfigItem>();
            foreach (var branchNameConfigItem in BranchNames.Values)
            {
                if (!theConfigBranchDataHashtable.ContainsKey(branchNameConfigItem.BranchName))
                {
                    itemtoRemove.Add(branchNameConfigItem);
                    result = true;
                }
            }
            foreach (var configItemToRemove in itemtoRemove)
            {
                var branchNameRemoved= BranchNames.Remove(configItemToRemove.BranchName);
            }
            return result;

        }
    }
    /// <summary>
    /// The branch name is the collection key, so BranchNames holds at most one entry per name.
    /// </summary>
    public class SessionBranchNameConfigItem : IKeyedItem
    {
        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        public string BranchName { get; set; }
        [ConfigAttribute()]
        public string IPAdresses { get; set; }
        [ConfigAttribute()]
        public int Index { get; set; }

        #region IKeyedItem Members

        public string GetKey()
        {
            return BranchName;
        }

        #endregion
    }
}
