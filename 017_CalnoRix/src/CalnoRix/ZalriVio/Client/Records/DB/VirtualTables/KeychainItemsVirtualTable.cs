/*
 * Lists key chain items as rows of a virtual table named "KeyChainItems". Discover walks the
 * shared chain and then the primary chain, and wraps each item with the chain it came from.
 * DefineFields maps each column to a value read from either half of that pair.
 */
using System.Collections;
using System.Collections.Generic;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class KeychainItemsVirtualTable : VirtualTableBase
    {

        public KeychainItemsVirtualTable()
        {
        }


        /// <summary>
        /// This is a lazy iterator, so neither chain is read until enumeration reaches it.
        /// Shared-chain rows always come before primary-chain rows, and items are not deduplicated
        /// across the two chains.
        /// </summary>
        public override IEnumerable Discover()
        {
            var chain = KeyChainFactory.SharedChain;
            foreach (var item in chain.GetItems())
            {
                yield return new KeychainRow
                {
                    Chain = chain,
                    Item = item
                };
            }

            // Reusing the variable does not change rows already yielded, because each row stored
            // its own chain reference when it was built.
            chain = KeyChainFactory.PrimaryChain;
           
            foreach (var item in chain.GetItems())
            {
                yield return new KeychainRow
                {
                    Chain = chain,
                    Item = item
                };
            }
          
        }

        public override string Name
        {
            get
            {
                return "KeyChainItems";
            }
        }

        /// <summary>
        /// ChainSource, ChainId and ChainShared come from the row's chain, and every other column
        /// comes from the item.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<KeychainRow, string>(builder, "Id", e => e.Item.Key);
            Define<KeychainRow, string>(builder, "ChainSource", e => e.Chain.KeyChainSource.ToString());
            Define<KeychainRow, string>(builder, "ChainId", e => e.Chain.Key);
            Define<KeychainRow, bool>(builder, "ChainShared", e => e.Chain.isShared);
            Define<KeychainRow, string>(builder, "Domain", e => e.Item.UserDomain);
            Define<KeychainRow, string>(builder, "User", e => e.Item.UserName);
            Define<KeychainRow, bool>(builder, "IsShared", e => e.Item.IsShared);
            Define<KeychainRow, bool>(builder, "IsCloud", e => e.Item.IsCloud);
            Define<KeychainRow, bool>(builder, "IsSSH", e => e.Item.IsSSH);
            Define<KeychainRow, string>(builder, "FriendlyName", e => e.Item.FriendlyName);
            Define<KeychainRow, bool>(builder, "HasPassword", e => e.Item.HasPassword);
            Define<KeychainRow, string>(builder, "SiteId", e => e.Item.SiteId);
            Define<KeychainRow, string>(builder, "SiteName", e => e.Item.SiteName);
            Define<KeychainRow, long>(builder, "Timestamp", e => e.Item.TimeStamp);
            // The column name differs from the item property it reads,
            // IsAssociatedWithDeletedSite.
            Define<KeychainRow, bool>(builder, "MarkedForDeletion", e => e.Item.IsAssociatedWithDeletedSite);


        }

        /// <summary>
        /// This pairs an item with its source chain, so chain-level columns can be filled for each
        /// row.
        /// </summary>
        private class KeychainRow
        {
            public KeyChain Chain { get; set; }

            public KeyChainItem Item { get; set; }
        }
     
    }
}
