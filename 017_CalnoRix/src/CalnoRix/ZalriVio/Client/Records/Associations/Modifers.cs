/*
 * Runs named steps that each have a do and an undo delegate, and undoes them newest-first when
 * asked, keeping a log of what happened. CommitAction.Commit registers itself as Current on a
 * shared CommitState, runs its delegate, then End moves it into Completed. If the delegate throws,
 * End is skipped and the action stays Current, so CommitState.Rollback marks it Failed and undoes
 * it together with the completed actions. Each rollback exception is caught and kept.
 * GetActionLogByExecutionPhase turns the state into CommitActionInfo rows, while PrimaryField and
 * Relation only hold key maps and table-field links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class CommitAction
    {
        /// <summary>
        /// Create a new commit action
        /// </summary>
        /// <param name="name">name of the operation</param>
        public static CommitAction New(string name)
        {
            return new CommitAction() { Name = name };
        }

        public CommitAction()
        {

        }

        static readonly ILog log = LogManager.GetLogger("AssociationCommitAction");

        /// <summary>
        /// Name of the action
        /// </summary>
        public string Name { get; set; }

        private Action<CommitState> _commit;
        private Action<CommitState> _rollback;

        /// <summary>
        /// Set before the commit delegate runs, so an action whose commit threw still has its undo
        /// delegate called during rollback.
        /// </summary>
        private bool didCommit = false;

        /// <summary>
        /// Set Do action
        /// </summary>
        public CommitAction Do(Action<CommitState> action)
        {
            _commit = action;
            return this;
        }

        /// <summary>
        /// Set undo action
        /// </summary>
        public CommitAction Undo(Action<CommitState> rollback)
        {
            _rollback = rollback;
            return this;
        }

        /// <summary>
        /// Execute action.
        /// </summary>
        public void Commit(CommitState state)
        {
            // With no commit delegate the state is not touched and didCommit stays false, so a
            // later Rollback on this action does nothing.
            if (_commit == null)
            {
                return;
            }

            didCommit = true;
            state.Start(this);
            // If this throws, End is never reached and this action remains the state's Current,
            // which is how CommitState.Rollback identifies the failed step.
            _commit(state);
            state.End();
        }

        /// <summary>
        /// Get member info
        /// </summary>
        public CommitActionInfo GetInfo(string status)
        {
            return new CommitActionInfo()
            {
                Time = DateTime.Now,
                Name = Name,
                Status = status,
                Info = GetDebugInfo()
            };
        }

        /// <summary>
        /// Execute rollback action
        /// </summary>
        public void Rollback(CommitState state)
        {
            // Skips actions that never started committing or that have no undo delegate.
            if (!didCommit || _rollback == null)
            {
                return;
            }
            _rollback(state);
        }

        /// <summary>
        /// Text accumulates for the life of the action and is never cleared; GetInfo reads the
        /// whole buffer each time it is called.
        /// </summary>
        StringBuilder debug = new StringBuilder();

        /// <summary>
        /// Add debug information
        /// </summary>
        public void Debug(string text)
        {
            debug.AppendLine(text);

            Verbose(text);
        }
        public static void Verbose(string text)
        {
            // The static logger is shared by all actions, and messages are written only when the
            // Verbose level is enabled.
            if (log.Logger.IsEnabledFor(log4net.Core.Level.Verbose))
            {
                log.Logger.Log(null, log4net.Core.Level.Verbose, text, null);
            }
        }
        /// <summary>
        /// Get debug information
        /// </summary>
        public string GetDebugInfo()
        {
            return debug.ToString();
        }
    }

    public class CommitState
    {

        /// <summary>
        /// Shared StateBag
        /// </summary>
        public Dictionary<string, object> State { get; private set; } = new Dictionary<string, object>();

        /// <summary>
        /// A missing key returns defaultValue. A present key is cast to T, so a value of another
        /// type throws InvalidCastException, and a stored null with a value-type T throws
        /// NullReferenceException.
        /// </summary>
        public T Get<T>(string key, T defaultValue = default(T))
        {
            object result;

            if (!State.TryGetValue(key, out result))
            {
                return defaultValue;
            }

            return (T)result;
        }

        /// <summary>
        /// Overwrites any value already stored under the key.
        /// </summary>
        public void Set(string key, object value)
        {
            State[key] = value;
        }

        /// <summary>
        /// Completed Actions
        /// </summary>
        public List<CommitAction> Completed { get; private set; } = new List<CommitAction>();

        /// <summary>
        /// The current action
        /// </summary>
        public CommitAction Current { get; private set; } = null;

        /// <summary>
        /// Failed Action
        /// </summary>
        public CommitAction Failed { get; private set; } = null;

        /// <summary>
        /// Replaces Current without adding the previous one to Completed, so only End records an
        /// action as done.
        /// </summary>
        public void Start(CommitAction a)
        {
            Current = a;
        }

        /// <summary>
        /// END / Pop last action
        /// </summary>
        public void End()
        {
            if (Current != null)
            {
                Completed.Add(Current);
            }
            Current = null;
        }

        /// <summary>
        /// Rollback / Undo all commited actions.
        /// </summary>
        public void Rollback()
        {
            // Works on a copy so that Completed stays unchanged for the phase 1 log.
            List<CommitAction> todo = new List<CommitAction>(Completed);

            if (Current != null)
            {
                Failed = Current;
                // For example, with Completed A, B and Current C, the list becomes A, B, C and is
                // reversed to C, B, A, so the failed step is undone first.
                todo.Add(Current);
            }

            todo.Reverse();

            // Recreated on each call, and each item is added before its undo runs, so it lists
            // every attempted undo, including skipped or failed ones.
            undone = new List<CommitAction>();

            foreach (var item in todo)
            {
                undone.Add(item);

                try
                {
                    item.Rollback(this);
                }
                catch (Exception ex)
                {
                    // Catching here lets the remaining actions still be rolled back.
                    RecordRollbackFailure(item, ex);
                }
            }
        }

        List<CommitAction> undone;

        List<Tuple<CommitAction, Exception>> _rollbackExceptions;

        /// <summary>
        /// Get log items starting by execution order.
        /// </summary>
        /// <param name="phase">1 = Completed, 2 = Failed and rolled back</param>
        public IEnumerable<CommitActionInfo> GetActionLogByExecutionPhase(int phase)
        {
            // Phase 1 lists completed actions in execution order. Phase 2 yields nothing until
            // Rollback has run, and any other phase yields nothing.
            if (phase == 1)
            {

                foreach (var item in Completed)
                {
                    yield return CreateInfo(item, "completed");
                }

                yield break;
            }

            if (phase == 2)
            {
                if (Failed != null)
                {
                    yield return CreateInfo(Failed, "failed");
                }

                if (undone != null)
                {

                    foreach (var item in undone)
                    {
                        yield return CreateInfo(item, "rollback");
                    }
                }
            }
        }


        public static CommitActionInfo CreateInfo(CommitAction item, string state)
        {
            return item.GetInfo(state);
        }
        /// <summary>
        /// Appends the message to the action's debug text, so it appears in that action's later
        /// Info, and keeps the action and exception pair.
        /// </summary>
        internal void RecordRollbackFailure(CommitAction action, Exception ex)
        {
            action.Debug("Rollback failed with exception - " + ex.Message);

            var f = Tuple.Create(action, ex);
            if (_rollbackExceptions == null)
            {
                _rollbackExceptions = new List<Tuple<CommitAction, Exception>>();
            }
            _rollbackExceptions.Add(f);
        }
    }

    /// <summary>
    /// GetInfo fills Time, Name, Status and Info only. TransactionId and Members stay null unless
    /// set elsewhere.
    /// </summary>
    public class CommitActionInfo
    {
        public DateTime Time { get; set; }
        public string TransactionId { get; set; }
        public string Members { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string Info { get; set; }
    }


    public class PrimaryField
    {
        public PrimaryField()
        {
            // Keys compare case-insensitively, but a dictionary assigned through the setter keeps
            // whatever comparer it was built with.
            KeyMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        public Type ColumnType { get; set; }
        public Dictionary<string, string> KeyMap { get; set; }
    }

    public class Relation
    {
        /// <summary>
        /// Source Table Name
        /// </summary>
        public string SourceTable { get; set; }

        /// <summary>
        /// Field On Source table
        /// </summary>
        public string SourceField { get; set; }

        /// <summary>
        /// target table
        /// </summary>
        public string TargetTable { get; set; }

        /// <summary>
        /// field on target table
        /// </summary>
        public string TargetField { get; set; }

        /// <summary>
        /// Arguments are taken in the order source table, source field, target table, target field.
        /// </summary>
        public Relation(string source, string sourceField, string target, string targetField)
        {

            SourceField = sourceField;
            SourceTable = source;
            TargetTable = target;
            TargetField = targetField;
        }

    }


}
