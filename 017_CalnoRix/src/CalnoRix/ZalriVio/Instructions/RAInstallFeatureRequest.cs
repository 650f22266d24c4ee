/*
 * Pairs an originating action with the action that reports an install-feature result. Each pair is
 * identified by a random GUID key fixed at construction. Callers set OriginalRequestAction,
 * subscribe to InstallFeatureFinish, and later hand the result to SetResponse.
 */
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RAInstallFeatureRequest
    {
        private string _key;
        private paAction _origignalRequestAction;
        private paAction _installFeatureAction;

        public event EventHandler InstallFeatureFinish;
   
        public RAInstallFeatureRequest()
        {
            // A new GUID is made for each instance, and the private setter keeps the key unchanged
            // after construction.
            Key = Guid.NewGuid().ToString();
        }

        public string Key
        {
            get
            {
                return _key;
            }
            private set
            {
                _key = value;
            }
        }

        public paAction OriginalRequestAction
        {
            get
            {
                return _origignalRequestAction;
            }
            set
            {
                _origignalRequestAction = value;
            }
        }

        public paAction InstallFeatureAction
        {
            get
            {
                return _installFeatureAction;
            }
            set
            {
                _installFeatureAction = value;
            }
        }

        /// <summary>
        /// The response is stored first, so handlers raised by InstallFeatureFinish can read it
        /// from InstallFeatureAction. With no subscribers the response is only stored.
        /// </summary>
        public void SetResponse(paAction installResponse)
        {
            InstallFeatureAction = installResponse;
            if (InstallFeatureFinish != null)
            {
                InstallFeatureFinish(this, EventArgs.Empty);
            }
        }
    }
}
