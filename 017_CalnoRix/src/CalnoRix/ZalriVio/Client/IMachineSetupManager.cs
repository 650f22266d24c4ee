/*
 * Receives machine setup progress and completion notices. OnJobDone takes the finished
 * paMachineSetupItem, and NotifyItemProgress takes property-change event args for an item still in
 * progress.
 */
using CalnoRix.ZalriVio.BusinessLogic;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Export.Data;
using CalnoRix.ZalriVio.Flow;
using CalnoRix.ZalriVio.Installer;
using CalnoRix.ZalriVio.Installer.Data;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.LBManagement;
using CalnoRix.ZalriVio.PluginBase;
using CalnoRix.ZalriVio.ScriptedDiagnostics;
using CalnoRix.ZalriVio.WCF.DataContracts;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.vSphere;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.MachineSetup;
using CalnoRix.ZalriVio.Provision;
using CalnoRix.ZalriVio.ScriptBasedActions;
using CalnoRix.ZalriVio.ScriptBasedActions.Domain;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.UMPrivateCloud.Lib;
using File = System.IO.File;

namespace CalnoRix.ZalriVio.Client
{
    public interface IMachineSetupManager
    {
        #region Methods

        /// <summary>
        /// Receives the setup item itself once its job has finished.
        /// </summary>
        void OnJobDone(paMachineSetupItem item);

        /// <summary>
        /// Receives property-change event args rather than an item, so progress is reported per
        /// changed property.
        /// </summary>
        void NotifyItemProgress(SetupItemPropertyChangedEventArgs e);
        #endregion
    }
}
