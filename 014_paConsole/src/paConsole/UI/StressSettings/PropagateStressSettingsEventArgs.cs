/*
 * Carries a BatchStressRemoval together with the selected tree nodes that the base propagation
 * arguments hold, so a handler receives both in one object.
 */
using System;
using paConsole.UI.TreeViews;
using CalnoRix.ZalriVio.CoreComponents;

namespace paConsole.UI.StressSettings
{
    public class PropagateStressSettingsEventArgs : PropagateSettingsEventArgs
    {
        private readonly BatchStressRemoval _batchStressRemoval;

        #region Constructors

        public PropagateStressSettingsEventArgs(CalnoRix.Controls.TreeViewSelectedNodes nodes, BatchStressRemoval batchStressRemoval)
            : base(nodes)
        {
            // A null batch is rejected here, so the property never returns null for a constructed
            // instance.
            if (batchStressRemoval == null)
                throw new ArgumentNullException("batchStressRemoval");

            _batchStressRemoval = batchStressRemoval;
        }

        #endregion

        #region Properties


        public BatchStressRemoval BatchStressRemoval
        {
            get { return _batchStressRemoval; }
        }

        #endregion
    }
}
