/*
 * Holds the dialog state and nested helper types for configuring an extension, such as a
 * hypervisor connection. ConnectionTestState tracks connection-test alternatives: every added
 * setup goes into an ordered list, and also into a pending map keyed by ObjectGuid. A completed
 * command removes its entry from the map. A failed command or a connection error marks every
 * remaining entry failed, returns those entries and empties the map. HypervisorTypeItem and
 * EucEnvironmentTypeItem pair a display text with an ExtensionTypes value so they can sit in list
 * controls.
 */
using ZalriVio.Common.Enums;
using paConsole.UI.Hypervisors;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Controls.Credentials;
using System;
using System.Collections.Generic;
using A = paConsole.UI.Properties.Resources;

namespace paConsole.UI.XenDesktop
{
    public partial class ExtensionSettingsDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        protected const int Spacing_Column_Index = 3;
        protected bool _isEditMode;

        protected bool _isConnected;
        protected NullKeyChainItem _nullKeyChain;
        protected bool _ignoreIsDirtyChanges;

        protected DateTime _startTime;

        protected paConsole.UI.Wizards.eAddComputerSource _source;

        protected paConsoleEngine _engine;

        // The arrow images of the collapsible sections, set by the constructor.
        protected System.Drawing.Image _collapsedButton;
        protected System.Drawing.Image _expandedButton;

        /// <summary>
        /// The static initializer's GetCurrentMethod has ExtensionSettingsDialog as its
        /// DeclaringType, so the logger is named after this class and shared by all instances.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region init

        public ExtensionSettingsDialog()
        {
            _collapsedButton = paConsole.UI.Properties.Resources.Collapse_down;
            _expandedButton = paConsole.UI.Properties.Resources.Collapse_up;

            this.Icon = paConsole.UI.Properties.Resources.Zalrivio;
        }

        #endregion

        /// <summary>
        /// Maps _source to a one-letter code. Any value other than Tree, Ribbon or Grid yields an
        /// empty string rather than an exception.
        /// </summary>
        protected string GetSourceString()
        {
            switch (_source)
            {
                case paConsole.UI.Wizards.eAddComputerSource.Tree:
                    return "T";
                case paConsole.UI.Wizards.eAddComputerSource.Ribbon:
                    return "R";
                case paConsole.UI.Wizards.eAddComputerSource.Grid:
                    return "G";
                default:
                    return string.Empty;

            }
        }

        /// <summary>
        /// Each member is a separate bit, so actions combine. For example, CompleteConfiguration |
        /// CloseOnSuccess is 3, and None (0) means no follow-up.
        /// </summary>
        [Flags]
        protected enum CommandFollowupActions
        {
            None = 0,
            CompleteConfiguration = 1 << 0,
            CloseOnSuccess = 1 << 1,
        }

        #region ConnectionTestState

        /// <summary>
        /// Alternatives keeps every setup in insertion order, while _dictionary holds only those
        /// whose test has not yet finished.
        /// </summary>
        protected class ConnectionTestState
        {
            public ExtensionSettingsDialog.CommandFollowupActions CommandFollowupActions;
            public List<HypervisorConnectionSetup> Alternatives;
            public bool Concurrent;
            public HypervisorCommand FirstSuccessCommand;
            public ExtensionConnectionInfo FirstResponse;
            private bool _userConnectionTest;
            public ConnectionTestState()
            {
                this.Alternatives = new List<HypervisorConnectionSetup>();
            }
            /// <summary>
            /// AddAlternative with a duplicate ObjectGuid adds a second list entry but overwrites
            /// the map entry, so only one pending test is counted for that guid.
            /// </summary>
            Dictionary<string, HypervisorConnectionSetup> _dictionary = new Dictionary<string, HypervisorConnectionSetup>();
            public void AddAlternative(HypervisorConnectionSetup item)
            {
                Alternatives.Add(item);
                _dictionary[item.ObjectGuid] = item;
            }
            /// <summary>
            /// Searches the list, not the pending map, so it still finds items whose tests have
            /// finished. The null check matters because Alternatives is a public field, and ?.
            /// skips null items.
            /// </summary>
            public bool IsItemInAlternatives(string guid)
            {
                if (Alternatives == null)
                {
                    return false;
                }
                foreach (HypervisorConnectionSetup item in Alternatives)
                {
                    if (item?.ObjectGuid == guid)
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Removing a guid that is absent from the map does nothing.
            /// </summary>
            public void OnCommandCompleted(HypervisorConnectionSetup item)
            {
                _dictionary.Remove(item.ObjectGuid);
            }
            /// <summary>
            /// When tests are not concurrent and a first response has been stored, this reports
            /// false even if entries remain in the map. Otherwise it is true while any entry is
            /// pending. The object cast forces a reference comparison with null.
            /// </summary>
            public bool HasRunningTests
            {
                get
                {
                    if (!Concurrent && (object)FirstResponse != null)
                    {
                        return false;
                    }
                    return _dictionary.Count > 0;
                }
            }

            /// <summary>
            /// Returns an item only for 1 &lt;= i &lt; Count. With three alternatives, i = 2
            /// returns the third one, while i = 0 or i = 3 returns null.
            /// </summary>
            public HypervisorConnectionSetup GetNextAlternative(int i)
            {
                if (i < Alternatives.Count && i > 0)
                { return Alternatives[i]; }

                return null;
            }

            /// <summary>
            /// Every still-pending setup gets the command's ErrorDescription. Clearing the map
            /// afterwards makes HasRunningTests false; the Alternatives list is left unchanged.
            /// </summary>
            internal List<HypervisorConnectionSetup> OnCommandFailed(HypervisorCommand tmpCommand)
            {
                List<HypervisorConnectionSetup> res = new List<HypervisorConnectionSetup>();
                foreach (HypervisorConnectionSetup item in _dictionary.Values)
                {
                    item.eTestState = eTestState.Failed;
                    item.ErrorDescription = tmpCommand.ErrorDescription;
                    res.Add(item);
                }
                _dictionary.Clear();

                return res;
            }

            /// <summary>
            /// Works like OnCommandFailed but uses the exception's Message as the error text.
            /// </summary>
            internal List<HypervisorConnectionSetup> OnConnectionError(Exception ex)
            {
                List<HypervisorConnectionSetup> res = new List<HypervisorConnectionSetup>();
                foreach (HypervisorConnectionSetup item in _dictionary.Values)
                {
                    item.eTestState = eTestState.Failed;
                    item.ErrorDescription = ex.Message;
                    res.Add(item);
                }
                _dictionary.Clear();

                return res;
            }
            public bool UserConnectionTest
            {
                get
                {
                    return _userConnectionTest;
                }
                set
                {
                    _userConnectionTest = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// ToString returns Text, so list controls display it. ImageIndex is the enum's numeric
        /// value, so an image list must be ordered to match the ExtensionTypes values.
        /// </summary>
        protected class HypervisorTypeItem
        {
            string _text;
            public HypervisorTypeItem(string text, ExtensionTypes type)
            {
                this.Text = text;
                this.HyperVType = type;
            }

            public string Text
            {
                get { return _text; }
                set { _text = value; }
            }
            public ExtensionTypes HyperVType { get; set; }
            public int ImageIndex
            {
                get
                {
                    return (int)HyperVType;
                }
            }
            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Same shape as HypervisorTypeItem, with the enum exposed as Type. ImageIndex is likewise
        /// the numeric ExtensionTypes value.
        /// </summary>
        protected class EucEnvironmentTypeItem
        {
            string _text;
            public EucEnvironmentTypeItem(string text, ExtensionTypes type)
            {
                this.Text = text;
                this.Type = type;
            }

            public string Text
            {
                get { return _text; }
                set { _text = value; }
            }
            public ExtensionTypes Type { get; set; }
            public int ImageIndex
            {
                get
                {
                    return (int)Type;
                }
            }
            public override string ToString()
            {
                return Text;
            }
        }
        /// <summary>
        /// These fields are set explicitly to false and 0. The fields below take the same default
        /// values implicitly.
        /// </summary>
        protected bool _expanded = false;
        protected int _initialSizeHeight = 0;
        protected int _initSizeHeight;
        protected int _gpInitSizeHeight;
        protected bool _isDisposed;        
    }
}
