/*
 * Tracks one asynchronous publish: it queues element pairs, applies them later and reports
 * progress as a percentage. Each element is counted twice, once when AddItem queues it and once
 * when UpdateAllNewItems applies it, which is why CountTotalElements doubles the subtree size. The
 * percentage is written to the LDS instance only when it moves by more than two points.
 */
using System;
using System.Collections.Generic;

using SD = System.Diagnostics;

using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Services.LDS;

using log4net;

namespace CalnoRix.Configuration.Services
{
    // Holds the publish request structure
    class AsyncPublishRequest
    {
        public ConfigurationBaseObject Config { get; set; }
        public Dictionary<LDSConfigElement, ConfigurationElement> Items = new Dictionary<LDSConfigElement, ConfigurationElement>();
        public LDSProductElement oProduct { get; set; }
        public int TotalElements = 0, CompletedElements = 0;
        public AsyncActionInfo AsyncProgress { get; set; }
        public LDSInstance Instance { get; set; }
        public int RequestId { get; set; }

        /// <summary>
        /// Pairs waiting to be applied; a stack, so UpdateAllNewItems applies them in reverse of
        /// the order they were added.
        /// </summary>
        private Stack<KeyValuePair<LDSConfigElement,ConfigurationElement>> newItems = new Stack<KeyValuePair<LDSConfigElement,ConfigurationElement>>();
        public void AddItem( LDSConfigElement ldsEL, ConfigurationElement el )
        {
            newItems.Push( new KeyValuePair<LDSConfigElement,ConfigurationElement>( ldsEL, el ) );

            CompletedElements++;
            if ( ProgressChanged() )
            {
                SaveProgress();
            }
        }

        private void SaveProgress()
        {
            if ( Instance == null )
                return;

            Instance.PublishProgress = AsyncProgress.Progress;
            Instance.CommitChanges();
        }

        public int iNewVersion { get; set; }

        /// <summary>
        /// Needs AsyncProgress set whenever TotalElements is non-zero. For example, 7 of 200 gives
        /// 3%, which differs from 0 by more than 2, so it is stored and the method returns true; a
        /// move from 3% to 5% is not.
        /// </summary>
        public bool ProgressChanged()
        {
            if ( TotalElements == 0 )
                return false;

            int newProgress = CompletedElements * 100 / TotalElements;

            if (  Math.Abs( newProgress - AsyncProgress.Progress ) > 2 )
            {
                AsyncProgress.Progress = newProgress;
                return true;
            }

            return false;
        }

        public void CountTotalElements()
        {
            TotalElements = 0;
            if ( Config.RootElement != null )
                TotalElements = Config.RootElement.CountSubTreeSize() * 2;
        }

        internal void UpdateAllNewItems()
        {
            while ( newItems.Count > 0 )
            {
                KeyValuePair<LDSConfigElement, ConfigurationElement> item = newItems.Pop();

                // The LDS element is disposed right after its update, so each pair is used only
                // once.
                using ( LDSConfigElement ldsConfigElement = item.Key )
                {
                    ConfigurationElement ewConfigElement = item.Value;
                    ldsConfigElement.Update( ewConfigElement );
                }

                CompletedElements++;
                if ( ProgressChanged() )
                {
                    SaveProgress();
                }
            }
        }
    }

}
