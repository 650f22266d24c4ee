/*
 * Carries what kind of change happened to a key chain list and, when given, the affected item, for
 * passing to event handlers; both values are set only by the constructors, so each instance stays
 * unchanged after it is built.
 */
using System;


namespace CalnoRix.Core.CalnoRix.Crypto.KeyChain
{
    public class KeyChainListChangedEventArgs : EventArgs
    {
        #region Variables
        private  KeyChainListChangeType ChangTypex;
        private  KeyChainItem Itemx;
        #endregion

        #region Public Properties

        public KeyChainListChangedEventArgs(KeyChainItem item, KeyChainListChangeType changeType)
        {
            this.Item = item;
            this.ChangeType = changeType;
        }
        /// <summary>
        /// Item is left null here, so handlers must check it before use.
        /// </summary>
        public KeyChainListChangedEventArgs(KeyChainListChangeType changeType)
        {
            this.ChangeType = changeType;
        }

        /// <summary>
        /// Type of change made to the list.
        /// </summary>
        public KeyChainListChangeType ChangeType
        {
            get { return ChangTypex; }
            private set { ChangTypex = value; }
        }

        /// <summary>
        /// Item that was changed in the list.
        /// </summary>
        public KeyChainItem Item
        {
            get { return Itemx; }
            private set { Itemx = value; }
        }



        #endregion

    }
}
