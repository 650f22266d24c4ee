/*
 * Maps instruction IDs to delegates that build the matching input control for that instruction.
 * The constructor fills the table once, and each Create call runs the chosen delegate, so every
 * request gets a new control instance. Create(Instruction) sends any SBA instruction to one shared
 * fixed key and every other instruction to its own ID. Unknown IDs give null rather than an
 * exception. Callers can list the registered keys to learn which instructions have an input
 * control.
 */
using System;
using System.Collections.Generic;
using paConsole.UI.ActionsUIComponents.Process;
using paConsole.UI.ActionsUIComponents.RegistrySettings;
using paConsole.UI.ActionsUIComponents.SBA;
using CalnoRix.ZalriVio.Instructions;

namespace paConsole.UI.ActionsUIComponents
{
    public class ActionsUIComponentFactory : IActionsUIComponentFactory
    {
        private Dictionary<string, ActionUIController> _controllers = new Dictionary<string, ActionUIController>();

        /// <summary>
        /// Keys use the dictionary's default comparer, which is ordinal and case-sensitive, so an
        /// ID must match the spelling used here exactly. Each value is a delegate rather than a
        /// control, so one registration can serve any number of Create calls.
        /// </summary>
        private Dictionary<string, Func<IActionUIComponent>> _factories =
            new Dictionary<string, Func<IActionUIComponent>>();

        /// <summary>
        /// Every instance registers the same set of delegates, so instances can be used
        /// interchangeably.
        /// </summary>
        public ActionsUIComponentFactory() => this.RegisterHandlerControls();

        /// <summary>
        /// Entries are written with the indexer rather than Add, so writing a key again replaces
        /// its delegate instead of throwing. Several IDs point to the same control type, and some
        /// of those pass a constructor argument.
        /// </summary>
        private void RegisterHandlerControls()
        {
            // This key is a fixed name, not an instruction ID; only Create(Instruction) reaches
            // it, and it does so for every instruction with IsSBA set, whatever that instruction's
            // ID is.
            _factories["SBAUIComponentKey"] = () => new SBAInputControl();
            _factories["B6F55104-B436-11DF-BEB3-F3BBDFD72085"] = () => new ucBlockProcessExecution();
            _factories["0165a2bc-ccfc-4086-a251-f932dfad67df"] = () => new SendMessageDialog();
            _factories["CD690425-9572-4B20-B246-173DB1239913"] = () => new ucAffinitySelection();
            _factories["9F3FD77F-2BCC-4651-BAC8-A11B455C9122"] = () => new ucCPUThrottling();
            _factories["B810D420-BF0B-11DF-9131-F59CDFD72085"] = () => new ucEndProcess();
            _factories["143799e3-3775-4710-8284-b0a63dd52268"] = () => new ucImportRegistry();
            _factories["25B64EBA-B1BF-11DF-812E-12B6DFD72085"] = () => new ucImportRegistry();
            _factories["0DB36D76-CFF0-11DF-A05A-7F37E0D72085"] = () => new ucRefreshPolicy();
            _factories["0685c371-7afd-4d35-8745-9bbf49d11141"] = () => new ucRefreshPolicy(true);
            _factories["CD820B0E-C22A-11DF-8481-E10FDFD72085"] = () => new ucSendSuperMessage();
            _factories["94bdb464-eff4-413f-94e8-d9a45545beee"] = () => new ucSendWakeOnLANsignal();
            _factories["07EDE47B-E507-4B87-AD0C-00C25A2295AB"] = () => new ucSetProcessPriorityClass();
            _factories["fdef37b6-9433-42b3-bf6f-3765d376a30c"] = () => new ucStartProcess();
            _factories["9f638d60-3f9f-47b5-b8e2-940c19156793"] = () => new ucStartProcessAsWithCreds();
            _factories["B02A6062-B436-11DF-9356-EBBBDFD72085"] = () => new ucUnblockProcessExecution();
            _factories["B1C47AAE-B123-11DF-9F44-29E1DED72085"] = () => new ucCopyWithCreds();
            _factories["49C80CCA-C237-11DF-9D42-0120DFD72085"] = () => new ucCopyWithCreds();
            _factories["A56D3822-B123-11DF-A513-28E1DED72085"] = () => new ucDeleteFileWithCreds();
            _factories["A97C2BD8-C237-11DF-BDE0-5C20DFD72085"] = () => new ucDeleteFileWithCreds();
            _factories["1E556D04-B1BF-11DF-95B6-0EB6DFD72085"] = () => new ucExportRegistry();
            _factories["ABCDE1DA-B443-11DF-9AE0-E2CBDFD72085"] = () => new ucInstallMSI();
            _factories["ef412103-6a58-45c6-b842-f1e0ed27e1fd"] = () => new ucPauseService();
            _factories["44B63446-A821-469B-9D36-DE284101D7DF"] = () => new ucPShellGeneric();
            _factories["0756BD54-E611-4CF6-A546-7D5959466978"] = () => new ucPShellGeneric();
            _factories["0C711825-AE9E-4EE4-953F-2483333E7A89"] = () => new ucPShellGeneric();
            _factories["8ED53126-C548-11DF-B06C-85D7DED72085"] = () => new ucRegCreateSubKey(true);
            _factories["8ED53126-C548-11DF-B06C-85D7DED72085"] = () => new ucRegCreateSubKey(false);
            _factories["ED9311E6-CD78-11DF-B035-641FE0D72085"] = () => new ucRegCreateValue(false);
            _factories["C29485B8-C901-11DF-BBB2-FD2FDFD72085"] = () => new ucRegCreateValue(true);
            _factories["AD795BE2-CCBF-11DF-A836-DF28DFD72085"] = () => new ucRegDeleteSubKey(false);
            _factories["A77C9F7E-CCBF-11DF-8EDF-DE28DFD72085"] = () => new ucRegDeleteSubKey(true);
            _factories["CC1AAAFE-C901-11DF-A976-0130DFD72085"] = () => new ucRegDeleteValue(true);
            _factories["F4A4D91A-CD78-11DF-87D9-7A1FE0D72085"] = () => new ucRegDeleteValue();
            _factories["B85280F2-CCBF-11DF-B6BA-E528DFD72085"] = () => new ucRegRenameSubKey();
            _factories["CEF875DE-C8A8-11DF-BF8E-714DE0D72085"] = () => new ucRegRenameSubKey(true);
            _factories["46660cd1-1954-417e-9ef1-bffd48ae3b3a"] = () => new ucRestartService();
            _factories["F7741AE0-B40D-11DF-AC17-B985DFD72085"] = () => new ucStartStopService();
            _factories["FE0F69EA-B40D-11DF-88AC-E685DFD72085"] = () => new ucStartStopService();
        }

        /// <summary>
        /// Returns null when the ID is not registered or its delegate is null. For example,
        /// "fdef37b6-9433-42b3-bf6f-3765d376a30c" yields a new ucStartProcess, while the same text
        /// in upper case yields null. A null instructionId makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public IActionUIComponent Create(string instructionId) =>
            this._factories.TryGetValue(instructionId, out var factory) && factory != null ? factory() : null;

        /// <summary>
        /// The IsSBA check comes before the ID, so an SBA instruction never uses its own ID entry.
        /// A null inst throws when IsSBA is read.
        /// </summary>
        public IActionUIComponent Create(Instruction inst) => this.Create(inst.IsSBA ? "SBAUIComponentKey" : inst.ID);

        /// <summary>
        /// Keys is a live view of the dictionary, not a copy. It also contains the SBA key, which
        /// is not an instruction ID.
        /// </summary>
        public IEnumerable<string> GetInstructionsWithRegisteredInputControl() => this._factories.Keys;
    }
}
