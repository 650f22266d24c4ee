/*
 * Runs a moderated chat among remote sessions whose chat actions share one instruction id. The
 * handler creates a single ChatSession on the first OnActionCreated. That session stores each
 * action by ActionId and again per user name and session identity, and gives every user a color.
 * The first stored action opens the moderator's chat form on the UI thread. A participant's
 * message is shown on the form and re-posted to every other action, and the moderator's own
 * messages go to all actions. Account-list changes are broadcast whenever a user joins or leaves,
 * and closing the form posts "close" to the participants and empties the session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using CalnoRix.ZalriVio.Instructions;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using System.DirectoryServices;
using CalnoRix.General;
using CalnoRix.Servers;

namespace paConsole.UI.Chat
{
    class ChatInteractionHandler : IChatActionInteractionHandler, IActionInteractionHandler
    {
        /// <summary>
        /// Stays null until the first OnActionCreated, so earlier messages, lookups and completions
        /// are ignored.
        /// </summary>
        private ChatSession _gse;
        private readonly string _InstructionId;

        public ChatInteractionHandler(string instructionId)
        {
            _InstructionId = instructionId;
        }

        public void OnMessageReceived(paAction oMessage)
        {
            if (_gse != null)
            {
                _gse.IncomingMessage(oMessage);
            }
        }

        public string InstructionId
        {
            get { return this._InstructionId; }
        }

        public void Abort(paAction oAction)
        {
        }

        public void OnActionStarted(paAction action)
        {
            
        }

        /// <summary>
        /// False before any action exists. Otherwise it looks up the record's user name, then its
        /// identity.
        /// </summary>
        public bool ContainsRecord(paSessionRecord item)
        {
            if (_gse == null)
            {
                return false;
            }
            return _gse.Contains(item);
        }

        /// <summary>
        /// Drops the finished action from the session. Before any session exists, nothing happens.
        /// </summary>
        public void OnActionDone(paAction oAction)
        {
            if (_gse != null)
            {
                _gse.RemoveAction(oAction);
            }
        }

        public void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (_gse == null)
            {
                _gse = new ChatSession();
                // Counting starts at 1 because the moderator's own entry is given color 0 when the
                // form opens.
                _gse.CurrentColor = 1;
            }
            paSessionRecord record = e.Record as paSessionRecord;
            int color;
            // A user already in the session keeps their color. Otherwise the next color is taken
            // and the counter advances.
            _gse.GetNextColor(record.oData.sUserName, out color);
            // Set before AddAction because AddAction reads the color back from this property.
            e.Action.SetProperty("color", color);
            _gse.AddAction(e.Action, record.Identity);
            // Set after AddAction so the list already includes this user.
            e.Action.SetProperty("accountsList", _gse.GetAccountsList());
        }

        class ChatSession
        {
            private frmChat _chatForm;
            private int _currentColor;
            private int _color;
            /// <summary>
            /// All live actions keyed by ActionId. These are the targets of relayed messages and
            /// account updates.
            /// </summary>
            private Dictionary<string, paAction> _hashActions = new Dictionary<string, paAction>();
            /// <summary>
            /// Each user name maps to that user's actions keyed by session identity, so one user
            /// can have several sessions.
            /// </summary>
            private Dictionary<string, Dictionary<string, paAction>> _hashAccountsSessionsActions = new Dictionary<string, Dictionary<string, paAction>>();
            /// <summary>
            /// One color per user name. This is also the source of the account list.
            /// </summary>
            private Dictionary<string, int> _dictAccountsColors = new Dictionary<string, int>();
            
            public ChatSession()
            {

            }

            public int CurrentColor
            {
                get { return _currentColor; }
                set
                {
                    _currentColor = value;
                }
            }

            public int Count
            {
                get { return _hashActions.Count; }
            }

            public string GetAccountsList()
            {
                // Example: userA with color 1, userB with 2 and owner "op (Moderator)" with 0 give
                // "userA:1;userB:2;op (Moderator):0", with the trailing semicolon trimmed.
                StringBuilder sb = new StringBuilder();
                lock (_hashAccountsSessionsActions)
                {
                    foreach (string key in _dictAccountsColors.Keys)
                    {
                        sb.Append(key + ":" + _dictAccountsColors[key].ToString() + ";");
                    }
                }
                // Reads the chat form's owner, so _chatForm must exist when this runs.
                sb.Append(_chatForm.ChatOwner.Name + ":" + _chatForm.ChatOwner.Color.ToString() + ";");
                
                return sb.ToString().TrimEnd(new char[] { ';' });
            }

            public bool Contains(paSessionRecord item)
            {
                Dictionary<string, paAction> dictAccSessionsActions = null;
                if (!_hashAccountsSessionsActions.TryGetValue(item.oData.sUserName, out dictAccSessionsActions))
                {
                    return false;
                }
                return dictAccSessionsActions.ContainsKey(item.Identity);
            }

            public bool AddAction(paAction action, string sessionIditfier)
            {
                // A repeated ActionId is rejected before anything else is stored.
                if (_hashActions.ContainsKey(action.ActionId))
                {
                    return false;
                }
                _hashActions.Add(action.ActionId, action);

                string sUserName = action.GetProperty("username") as string;
                int color = Convert.ToInt32(action.GetProperty("color"));
                _color = color;
                if (!_dictAccountsColors.ContainsKey(sUserName))
                {
                    _dictAccountsColors.Add(sUserName, color);
                }
                else
                {
                    // A returning user keeps the first stored color, and the action's property is
                    // overwritten to match.
                    color = _dictAccountsColors[sUserName];
                    action.SetProperty("color", color);
                    _color = color;
                }



                Dictionary<string, paAction> dictAccSessionsActions = null;
                lock (_hashAccountsSessionsActions)
                {
                    if (!_hashAccountsSessionsActions.TryGetValue(sUserName, out dictAccSessionsActions))
                    {
                        dictAccSessionsActions = new Dictionary<string, paAction>();
                        _hashAccountsSessionsActions.Add(sUserName, dictAccSessionsActions);
                    }
                }

                // A second action for the same user and session identity returns false here, after
                // it was already stored in _hashActions.
                if (_hashAccountsSessionsActions[sUserName].ContainsKey(sessionIditfier))
                {
                    return false;
                }
                dictAccSessionsActions.Add(sessionIditfier, action);

                // Before the form exists the user is not added here. The form picks up users
                // through RefreshAccountList when it opens.
                if (_chatForm != null)
                {
                    string username = sUserName;
                    _chatForm.AddUser(new ChatUser(username, _color));
                    UpdateAccountsList(action);
                }

                // OpenChatForm action.
                if (Count == 1)
                {
                    // Count is 1 right after the first action is stored, including the first one
                    // after a form close cleared the actions. That is when the form opens, and
                    // later joins reuse it.
                    OpenChatForm();
                }
             
                return true;
            }

            private void UpdateAccountsList(paAction action)
            {
                try
                {
                    // Every action except the one that triggered the change gets type "accounts"
                    // and the new list. Any failure is traced, not thrown.
                    InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
                    foreach (paAction act in _hashActions.Values)
                    {
                        if (act.ActionId != action.ActionId)
                        {
                            act.SetProperty("type", "accounts");
                            act.SetProperty("accountsList", GetAccountsList());
                            instructionFactory.PostActionMessage(act);
                        }
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during chat accounts chnged." + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            public void RemoveAction(paAction action)
            {
                string sUserName = action.GetProperty("username") as string;
                int color = Convert.ToInt32(action.GetProperty("color"));
                _hashActions.Remove(action.ActionId);

                // The user's color entry is removed here even when the user still has other
                // sessions.
                if (_dictAccountsColors.ContainsKey(sUserName))
                {
                    _dictAccountsColors.Remove(sUserName);
                }

                Dictionary<string, paAction> dictAccSessionsActions = null;
                if (_hashAccountsSessionsActions.TryGetValue(sUserName, out dictAccSessionsActions))
                {
                    string sessionIdentifier = action.GetProperty("sessionIdentifier") as string;
                    dictAccSessionsActions.Remove(sessionIdentifier);
                    // When the user's last session goes, the user is dropped from the form and the
                    // others receive the updated account list.
                    if (dictAccSessionsActions.Count == 0)
                    {
                        lock (_hashAccountsSessionsActions)
                        {
                            _hashAccountsSessionsActions.Remove(sUserName);
                        }

                        if (_chatForm != null)
                        {   
                            _chatForm.RemoveUser(sUserName);
                        }

                        UpdateAccountsList(action);
                    }
                }
            }

            public void IncomingMessage(paAction incomingAction)
            {
                try
                {
                    if (_chatForm == null)
                    {
                        return;
                    }

                    string sendFrom = incomingAction.GetProperty("chatFrom") as string;
                    int color = Convert.ToInt32(incomingAction.GetProperty("color"));
                    string message = incomingAction.GetProperty("chatMessage") as string;

                    // Keep-alive actions, with the type compared case-insensitively, end here
                    // without being shown or relayed.
                    if (String.Compare(incomingAction.GetProperty("type") as string, "IsKeepAlive", true) == 0)
                    {
                        return;
                    }

                    _chatForm.WriteMessage(new ChatUser(sendFrom, color), message);

                    InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
                    foreach (paAction act in _hashActions.Values)
                    {
                        // The sender's own action is skipped so a participant does not receive
                        // their own message back.
                        if (act.ActionId != incomingAction.ActionId)
                        {
                            act.SetProperty("type", "WriteMessage");
                            act.SetProperty("chatFrom", sendFrom);
                            act.SetProperty("chatMessage", message);
                            act.SetProperty("color", incomingAction.GetProperty("color"));
                            instructionFactory.PostActionMessage(act);  
                        }
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during show chat message." + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            private void OpenChatForm()
            {
                // When called off the UI thread, BeginInvoke queues this method on the UI thread
                // and returns at once, so the form is created asynchronously.
                if (ApplicationRunner.Current.InvokeRequired)
                {
                    ApplicationRunner.Current.BeginInvoke(new dlgGeneral(OpenChatForm));
                    return;
                }
                // The form is built once per session, and later calls only show it again.
                if (_chatForm == null)
                {
                    _chatForm = new frmChat();
                    // The moderator's display name combines the USERNAME environment variable with
                    // " (Moderator)" and always uses color 0.
                    _chatForm.ChatOwner.Name = string.Format("{0} (Moderator)", Environment.GetEnvironmentVariable("USERNAME"));
                    _chatForm.ChatOwner.Color = 0;
                    _chatForm.SetModerator();
                    _chatForm.AddUser(_chatForm.ChatOwner);
                    _chatForm.InstantMessageSent += new EventHandler<InstantMessageSentEventArgs>(OnInstantMessageSent);
                    _chatForm.FormClosed += new FormClosedEventHandler(_chatForm_FormClosed);

                    _chatForm.Text += " (Moderator)";
                    _chatForm.RefreshAccountList(GetAccountsList());
                }
                ApplicationRunner.Current.ShowForm(_chatForm);
            }

            void _chatForm_FormClosed(object sender, FormClosedEventArgs e)
            {
                try
                {
                    // Clearing _chatForm makes later IncomingMessage calls return early and lets
                    // the next first action open a new form.
                    string chatOwnerName = "";
                    if (_chatForm != null)
                    {
                        chatOwnerName = _chatForm.ChatOwner.Name;
                        _chatForm = null;
                    }
                    InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
                    lock (_hashAccountsSessionsActions)
                    {
                        foreach (string accountName in _hashAccountsSessionsActions.Keys)
                        {
                            // Skips an account whose name equals the moderator's display name.
                            // Every other account's actions receive type "close".
                            if (accountName == chatOwnerName)
                            {
                                continue;
                            }
                            foreach (paAction act in _hashAccountsSessionsActions[accountName].Values)
                            {
                                act.SetProperty("type", "close");
                                instructionFactory.PostActionMessage(act);
                            }
                        }
                        // Both action maps are emptied but _dictAccountsColors is kept, so a user
                        // who rejoins gets their earlier color back.
                        _hashActions.Clear();
                        _hashAccountsSessionsActions.Clear();
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during chat form closed." + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            void OnInstantMessageSent(object sender, InstantMessageSentEventArgs e)
            {
                try
                {
                    InstructionFactory instructionFactory = InstructionFactory.CreateFactory();
                    // Built the same way as the owner's name in OpenChatForm, so participants see
                    // a consistent sender name.
                    string chatName = string.Format("{0} (Moderator)", Environment.GetEnvironmentVariable("USERNAME"));
                    // Unlike relayed participant messages, the moderator's message goes to every
                    // action with no exclusion.
                    foreach (paAction act in _hashActions.Values)
                    {
                        act.SetProperty("type", "WriteMessage");
                        act.SetProperty("color", _chatForm.ChatOwner.Color);
                        act.SetProperty("chatFrom", chatName);
                        act.SetProperty("chatMessage", e.Message);
                        instructionFactory.PostActionMessage(act);
                    }
                }
                catch (Exception ex)
                {
                    sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during send chat message." + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                }
            }

            internal void GetNextColor(string sUserName, out int color)
            {
                // Known users get their stored color, and the counter does not move.
                if (_dictAccountsColors.ContainsKey(sUserName))
                {
                    color = _dictAccountsColors[sUserName];
                    return;
                }
                color = CurrentColor;
                // The counter wraps at the color table size. With 4 colors, new users get 1, 2, 3,
                // 0, 1 and so on.
                CurrentColor = (CurrentColor + 1) % UserColorsTable.GetColorsCount();
            }
        }
    }
}
