/*
 * Lets the user edit agent and console settings. Init binds the control to the manager's engine
 * and fills each input from the engine's agent config, from the engine itself and from its DB
 * adapter. After that, every ValueChanged handler writes the new value straight back. Server-side
 * intervals only change the in-memory agent config, and the Post button sends them. Client-side
 * values take effect in the engine or DB adapter at once.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio;

namespace paConsole.UI.Settings
{
    public partial class ucAgentConfigSettings : UserControl
    {
        #region Fields

        private paConsoleEngine _oEngine;
        private ZalriVioUIManager manager;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Read through the engine on every access, so it fails before Init has assigned _oEngine.
        /// </summary>
        private cuAgentConfig oAgentConfig
        {
            get { return this._oEngine.oAgentConfig; }
        }

        #endregion Properties

        #region Methods

        public ucAgentConfigSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the user can edit anything, because every handler depends on the
        /// references set here.
        /// </summary>
        public void Init(ZalriVioUIManager manager)
        {
            // The manager and engine are stored before any Value is assigned, because the
            // ValueChanged handlers use them whenever they fire.
            this.manager = manager;
            paConsoleEngine engine = manager.Engine;
            this._oEngine = engine;
            this.numProc.Value = this.oAgentConfig.iProcessEnumerationInterval;
            this.numSession.Value = this.oAgentConfig.iSessionEnumerationInterval;
            this.numPerfCollect.Value = this.oAgentConfig.iPerfDataCollectiontInterval;
            this.numDelta.Value = this.oAgentConfig.iDeltaInfoTransmitionInterval;
            this.numPerfSend.Value = this.oAgentConfig.iPerfInfoTransmitionInterval;
            this.numProfile.Value = this.oAgentConfig.iProfileSizeCalculationInMIn;
            this.numAutoConnect.Value = engine.iAutoConnectInterval;
            this.numAggregationInterval.Value = engine.iTablesUpdateInterval;
            // The counters control gets the same agent config object, so its edits go out with the
            // same Post.
            this.ucCountersCriticalValues1.Init(engine.oAgentConfig);
            this.numBucketSize.Value = this.manager.Engine.DBAdapter.BucketSize;
            this.numBucketTimout.Value = this.manager.Engine.DBAdapter.BucketTimeout;
        }

        #region Events Handlers

        /// <summary>
        /// Each server-side handler only edits the local config and stamps LastModified. Nothing
        /// reaches the agent until btnPost_Click.
        /// </summary>
        private void numProc_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iProcessEnumerationInterval = this.numProc.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        private void numSession_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iSessionEnumerationInterval = this.numSession.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        private void numPerfCollect_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iPerfDataCollectiontInterval = this.numPerfCollect.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        private void numDelta_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iDeltaInfoTransmitionInterval = this.numDelta.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        private void numPerfSend_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iPerfInfoTransmitionInterval = this.numPerfSend.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        /// <summary>
        /// The Tag describes this interval in minutes, while the other server intervals are in
        /// seconds.
        /// </summary>
        private void numProfile_ValueChanged(object sender, EventArgs e)
        {
            this.oAgentConfig.iProfileSizeCalculationInMIn = this.numProfile.Value;
            this.oAgentConfig.LastModified = DateTime.Now;
        }

        /// <summary>
        /// Sends all the server-side edits gathered so far in a single call.
        /// </summary>
        private void btnPost_Click(object sender, EventArgs e)
        {
            _oEngine.PostAgentConfigs();
        }

        /// <summary>
        /// Client-side handlers write directly into the engine or its DB adapter, need no Post, and
        /// leave LastModified untouched.
        /// </summary>
        private void numAggregationInterval_ValueChanged(object sender, EventArgs e)
        {
            this._oEngine.iTablesUpdateInterval = this.numAggregationInterval.Value;
        }

        private void numAutoConnect_ValueChanged(object sender, EventArgs e)
        {
            this._oEngine.iAutoConnectInterval = this.numAutoConnect.Value;
        }
        private void numBucketSize_ValueChanged(object sender, EventArgs e)
        {
            this.manager.Engine.DBAdapter.BucketSize = this.numBucketSize.Value;
        }

        private void numBucketTimout_ValueChanged(object sender, EventArgs e)
        {
            this.manager.Engine.DBAdapter.BucketTimeout = this.numBucketTimout.Value;
        }

        /// <summary>
        /// Init does not load this box from the manager, so it starts checked, as set in the
        /// designer.
        /// </summary>
        private void ckbGridBinded_CheckedChanged(object sender, EventArgs e)
        {
            this.manager.GridBinded = this.ckbGridBinded.Checked;
        }

        #endregion Events Handlers
        #endregion Methods
    }
}
