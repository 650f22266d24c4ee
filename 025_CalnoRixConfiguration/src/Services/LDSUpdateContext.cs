/*
 * Tracks the progress of writing configuration elements into an LDS instance. AddUpdate queues
 * element pairs and counts one step each. ApplyUpdates or ApplyImports then drains the queue and
 * counts one more step per element, which is why CalculateTotalSteps doubles the tree size.
 * Progress becomes a percentage and is written to Instance only when it moves by more than two
 * points. CalculateTotalSteps needs Config set and should run before elements are queued.
 * AsyncProgress must be set before any step once TotalSteps is non-zero.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Services.LDS;
using CalnoRix.Configuration.Communicaton.Models;

using CalnoRix.Configuration.Services;
using CalnoRix.Configuration;

namespace CalnoRix.Configuration.Services
{
    class LDSUpdateContext
    {
        ConfigurationBaseObject config;
        public ConfigurationBaseObject Config
        {
            get
            {
                return config;
            }
            set
            {
                config = value;
            }
        }

        LDSProductElement product;
        public LDSProductElement oProduct
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }

        }

        AsyncActionInfo asyncProgress;
        public AsyncActionInfo AsyncProgress
        {
            get
            {
                return asyncProgress;
            }
            set
            {
                asyncProgress = value;
            }
        }

        LDSInstance instance;
        public LDSInstance Instance
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        int requestId;
        public int RequestId
        {
            get
            {
                return requestId;
            }
            set
            {
                requestId = value;
            }
        }

        string checksum;
        public string Checksum
        {
            get
            {
                return checksum;
            }
            set
            {
                checksum = value;
            }
        }

        public Dictionary<LDSConfigElement, ConfigurationElement> ElementMap =
            new Dictionary<LDSConfigElement, ConfigurationElement>();

        /// <summary>
        /// A stack, so queued elements are applied in the reverse of the order they were added.
        /// </summary>
        Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>> pendingElements =
            new Stack<KeyValuePair<LDSConfigElement, ConfigurationElement>>();

        public void AddUpdate(LDSConfigElement ldsElement, ConfigurationElement element)
        {
            pendingElements.Push(
                new KeyValuePair<LDSConfigElement, ConfigurationElement>(
                ldsElement,
                element));

            // Queuing counts as the first of the two steps each element contributes.
            CompletedSteps++;

            if (RefreshProgress())
            {
                CommitProgress();
            }
        }

        /// <summary>
        /// Copies the current percentage to the instance and commits it. With no instance, the
        /// progress stays only in AsyncProgress.
        /// </summary>
        void CommitProgress()
        {
            if (Instance == null)
                return;

            Instance.PublishProgress =
                AsyncProgress.Progress;

            Instance.CommitChanges();
        
        }

        int newVersion;
        public int iNewVersion
        {
            get
            {
                return newVersion;
            }
            set
            {
                newVersion = value;
            }
        }

        public int TotalSteps;
        public int CompletedSteps;

        /// <summary>
        /// Returns true only when the new percentage differs from the stored one by more than 2.
        /// With TotalSteps 200 and stored progress 10, 25 completed steps give 12 and nothing
        /// changes. 27 steps give 13, which is stored, and the method returns true. A total of zero
        /// never reports progress, which also avoids dividing by zero.
        /// </summary>
        public bool RefreshProgress()
        {
            if (TotalSteps == 0)
            {
                return false;
            }
            int percent =
                (CompletedSteps * 100) / TotalSteps;

            if (Math.Abs(percent - AsyncProgress.Progress) > 2)
            {
                AsyncProgress.Progress = percent;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A CountSubTreeSize of 50 gives 100 steps: one for queuing and one for applying each
        /// element. Without a root element the total is 0 and progress is never reported.
        /// </summary>
        public void CalculateTotalSteps ()
        {
            TotalSteps = 0;
            if (Config.RootElement != null)
            {
                TotalSteps = Config.RootElement.CountSubTreeSize() * 2;
            }
        }

        internal void ApplyUpdates()
        {
            while (pendingElements.Count > 0)
            {
                KeyValuePair<LDSConfigElement, ConfigurationElement> pair =
                       pendingElements.Pop();

                // The using disposes each element after its update, even when the update throws.
                using (LDSConfigElement ldsElement = pair.Key)
                {
                    ConfigurationElement element = pair.Value;
                    try
                    {
                        ldsElement.Update(element);
                    }
                    catch (Exception ex)
                    {
                        ConfigurationLDSServiceProvider.log.Error(
                            string.Format("Error updating element {0}", element.Path),
                            ex);
                    }
                }

                CompletedSteps++;

                if (RefreshProgress())
                {
                    CommitProgress();
                }
            }
        }

        internal void ApplyImports()
        {
            while (pendingElements.Count > 0)
            {
                KeyValuePair<LDSConfigElement, ConfigurationElement> pair =
                    pendingElements.Pop();

                LDSConfigElement ldsElement = pair.Key;
                try
                {
                    ConfigurationElement element = pair.Value;
                    try
                    {
                        ldsElement.Import(element);
                    }
                    catch (Exception ex)
                    {
                        ConfigurationLDSServiceProvider.log.Error(
                            string.Format("Error updating element {0}", element.Path),
                            ex);
                    }
                }
                finally
                {
                    // Disposed in finally so that an import which throws still releases the
                    // element.
                    if (ldsElement != null)
                    {
                        ldsElement.Dispose();
                    }
                }

                CompletedSteps++;

                if (RefreshProgress())
                {
                    CommitProgress();
                }
            }
        }
    }


}
