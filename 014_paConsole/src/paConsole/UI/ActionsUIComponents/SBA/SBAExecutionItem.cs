/*
 * Tracks the execution of one script action against one record and presents it to a grid as an
 * image, times, exit code and the last lines of output. The constructor subscribes to the action's
 * StatusUpdated event, and each notification calls Invalidate(false). Under a lock, Invalidate
 * pulls executionStatus, exitCode, the start and end times, stdOut and stdErr from the action and
 * then raises ActionUpdate. PropertyChanged is raised only by RefreshDisplay, so bound views
 * refresh when that is called. Once Invalidate(true) has run, IsActionDone is true and both
 * Invalidate and Abort return immediately. Dispose detaches the handler.
 */
using System;
using System.ComponentModel;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Client.Records;
using ZalriVio.ConfigurationModels;

namespace paConsole.UI.ActionsUIComponents.SBA
{
    public class SBAExecutionItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Set only at the end of Invalidate or by the public setter; once true, Invalidate and
        /// Abort become no-ops.
        /// </summary>
        private bool isActionDone = false;
        private string _sRecord;
        private string _sGroup;
        private object _sStartTime;
        private object _sEndTime;
        private object _sDuration;
        private object _sExitCode;
        private string _sOutput;
        private string _sError;
        /// <summary>
        /// Full stdout and stderr text from the last Invalidate; Output and Error keep only their
        /// last line.
        /// </summary>
        private string _sQuaryStdOutText;
        private string _sQuaryStdErrText;
        private paAction _oAction;
        private ScriptExecutionStatus status;
        private ResultGroup _sResultGroup;
        /// <summary>
        /// Static, so every instance shares these three images.
        /// </summary>
        private static System.Drawing.Image _sSuccessImage = paConsole.UI.Properties.Resources.success_01;
        private static System.Drawing.Image _sErrorImage = paConsole.UI.Properties.Resources.error_01;
        private static System.Drawing.Image _sWaitingImage = paConsole.UI.Properties.Resources.waiting_01;

        /// <summary>
        /// status starts as Waiting, so Status shows the waiting image until the first Invalidate.
        /// The subscription keeps this item reachable from the action until Dispose removes it.
        /// </summary>
        public SBAExecutionItem(paAction action, paRecord record)
        {
            _oAction = action;
            _oAction.StatusUpdated += updateStatus;
            Record = record.Identity;
            Group = string.Empty;
            status = ScriptExecutionStatus.Waiting;
        }

        public string ActionId => this._oAction.ActionId;

        public string Record
        {
            get
            {
                return _sRecord;
            }
            set
            {
                _sRecord = value;
            }
        }

        public string Group
        {
            get
            {
                return _sGroup;
            }
            set
            {
                _sGroup = value;
            }
        }
        
        
        /// <summary>
        /// Computed on each read from the current status, so it changes only after Invalidate
        /// updates status.
        /// </summary>
        public System.Drawing.Image Status
        {
            get
            {
                return GetStatusImage();
            }
        }

        /// <summary>
        /// Null until the action reports a valid DateTime; the private setter means only Invalidate
        /// assigns it.
        /// </summary>
        public object StartTime  
        {   get
            {
                return _sStartTime;
            }
            private set
            {
                _sStartTime = value;
            }
        }

        public object EndTime
        {
            get
            {
                return _sEndTime;
            }
            private set
            {
                _sEndTime = value;
            }
        }
        /// <summary>
        /// Holds a string such as "02:03:04", built in updateExecutionTime.
        /// </summary>
        public object Duration
        {
            get
            {
                return _sDuration;
            }
            private set
            {
                _sDuration = value;
            }
        }
        public object ExitCode
        {
            get
            {
                return _sExitCode;
            }
            private set
            {
                _sExitCode = value;
            }
        }
        public string Output             
        {   get
            {
                return _sOutput;
            }
            set
            {
                _sOutput = value;
            }
        }
        public string Error             
        {   get
            {
                return _sError;
            }
            set
            {
                _sError = value;
            }
        }
        public ResultGroup ResultGroup
        {
            get
            {
                return _sResultGroup;
            }
            set
            {
                _sResultGroup = value;
            }
        }

        /// <summary>
        /// Aborted and Timeout share the waiting image, Error and ExecutionError share the error
        /// image, and any other value yields null.
        /// </summary>
        public System.Drawing.Image GetStatusImage()
        {
            switch (this.status)
            {
                case ScriptExecutionStatus.Waiting:
                case ScriptExecutionStatus.Running:
                case ScriptExecutionStatus.Aborted:
                case ScriptExecutionStatus.Timeout:
                    return _sWaitingImage;

                case ScriptExecutionStatus.Success:
                    return _sSuccessImage;

                case ScriptExecutionStatus.Error:
                    return _sErrorImage;

                case ScriptExecutionStatus.ExecutionError:
                    return _sErrorImage;

                default:
                    return null;
            }
        }

        /// <summary>
        /// The first four states return their enum name via ToString; the others map to fixed text
        /// or null.
        /// </summary>
        public string GetStatusString()
        {
            switch (this.status)
            {
                case ScriptExecutionStatus.Waiting:
                case ScriptExecutionStatus.Running:
                case ScriptExecutionStatus.Aborted:
                case ScriptExecutionStatus.Timeout:
                    return (this.status).ToString();

                case ScriptExecutionStatus.Success:
                    return "Exit Sucessfully";

                case ScriptExecutionStatus.Error:
                    return "Exit with error";

                case ScriptExecutionStatus.ExecutionError:
                    return "Execution Failure";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Passes false, so a status notification alone never marks the item done.
        /// </summary>
        private void updateStatus(object sender, EventArgs e)
        {
            Invalidate(false);
        }

        /// <summary>
        /// If executionStatus is not a boxed int, the previous status is kept. When actionDone is
        /// true but the action still reports Running or Waiting, the status is forced to Timeout or
        /// Error according to IsTimeout. ActionUpdate fires before Error may be replaced by
        /// sMessage. IsActionDone is set last, so a final call with true still performs one full
        /// refresh.
        /// </summary>
        public void Invalidate(bool actionDone)
        {
            // Serialises status notifications with explicit calls. ActionUpdate handlers run while
            // this lock is held.
            lock (this)
            {
                object obj = null;
                if (this.IsActionDone == true)
                {
                    return;
                }
                obj = _oAction.GetProperty("executionStatus");
                if (obj is int)
                {
                    this.status = (ScriptExecutionStatus)Convert.ToInt32(obj);
                }

                if (actionDone == true && (this.status == ScriptExecutionStatus.Running || this.status == ScriptExecutionStatus.Waiting))
                {
                      if (_oAction.IsTimeout == true)
                        this.status = ScriptExecutionStatus.Timeout;
                      else
                        this.status = ScriptExecutionStatus.Error;
                }

                this.ExitCode = _oAction.GetProperty("exitCode");
                this.StartTime = getDateTimeProperty(_oAction.GetProperty("executionStartTime"));
                this.EndTime = getDateTimeProperty(_oAction.GetProperty("executionEndTime"));                
                this.updateExecutionTime();

                _sQuaryStdErrText = Convert.ToString(_oAction.GetProperty("stdErr"));
                this.Error = getLastLine(ref _sQuaryStdErrText);

                _sQuaryStdOutText = Convert.ToString(_oAction.GetProperty("stdOut"));
                this.Output = getLastLine(ref _sQuaryStdOutText);

                InvalidateDisplay();

                if (_oAction.eExecutionStatus == eActionState.Done && _oAction.eResult == eActionResult.Error)
                {
                    Error = _oAction.sMessage;
                }
                this.IsActionDone = actionDone;
            }
        }

        /// <summary>
        /// Example: "a\r\nb\r\n" splits into "a" and "b" once empty entries are dropped, and "b" is
        /// returned. Null or empty text returns null. The ref argument is not modified.
        /// </summary>
        private string getLastLine(ref string _sSourceText)
        {
            string[] Lines;
            if (string.IsNullOrEmpty(_sSourceText))
            {
                return null;
            }
            Lines = _sSourceText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (Lines.Length > 0)
                return (Lines[Lines.Length - 1]);
            else
                return (null);
        }

        /// <summary>
        /// If either time is missing, Duration keeps its previous value.
        /// </summary>
        private void updateExecutionTime()
        {
            if (StartTime == null || EndTime == null)
            {
                return;
            }
            
            TimeSpan span = ((DateTime)EndTime).Subtract((DateTime)StartTime);
            // Keeps only hours, minutes and seconds. For example, a span of 1 day 2:03:04.5
            // becomes "02:03:04", so days and fractions are not shown.
            TimeSpan span2 = new TimeSpan(span.Hours, span.Minutes, span.Seconds);
            Duration = span2.ToString();
        }

        /// <summary>
        /// Returns null for anything that is not a DateTime and for DateTime.MinValue. ToLocalTime
        /// treats an Unspecified kind as UTC and leaves a Local value unchanged.
        /// </summary>
        private object getDateTimeProperty(object value)
        {
            if (value == null)
            {
                return null;
            }
            if ((value is DateTime) == false)
            {
                return null;
            }

            DateTime dTime = Convert.ToDateTime(value);
            if (dTime == DateTime.MinValue)
            {
                return null;
            }
            return dTime.ToLocalTime();
        }

        /// <summary>
        /// Typed read of an action property that returns default(T) when the value is null or of
        /// another type.
        /// </summary>
        private T getProperty<T>(string propertyNmae)
        {
            object value = _oAction.GetProperty(propertyNmae);
            if (value == null)
            {
                return default(T);
            }
            if ((value is T) == false)
            {
                return default(T);
            }
            return (T)value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler ActionUpdate;


        private void InvalidateDisplay(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void InvalidateDisplay()
        {
            if (this.ActionUpdate != null)
            {
                this.ActionUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The names passed must match the property names exactly for data binding to refresh them;
        /// Record is not included.
        /// </summary>
        public void RefreshDisplay()
        {
            InvalidateDisplay("Group");
            InvalidateDisplay("Status");
            InvalidateDisplay("StartTime");
            InvalidateDisplay("EndTime");
            InvalidateDisplay("Duration");
            InvalidateDisplay("ExitCode");
            InvalidateDisplay("Output");
            InvalidateDisplay("Error");
        }

        /// <summary>
        /// True only for Waiting and Running; Aborted and Timeout count as finished.
        /// </summary>
        public bool IsInProgress()
        {
            switch (this.status)
            {
                case ScriptExecutionStatus.Waiting:
                case ScriptExecutionStatus.Running:
                    return true;
                    
                default:
                    return false;
            }
        }

        public void Dispose()
        {
            _oAction.StatusUpdated -= updateStatus;
        }

        /// <summary>
        /// Returns the full stdout captured at the last Invalidate, or an empty string instead of
        /// null.
        /// </summary>
        public string GetCompleteOutput()
        {
            if (string.IsNullOrEmpty(_sQuaryStdOutText))
            {
                return string.Empty;
            }
            return _sQuaryStdOutText;
        }
        public string GetCompleteError()
        {
            if (string.IsNullOrEmpty(_sQuaryStdErrText))
            {
                return string.Empty;
            }
            return _sQuaryStdErrText;
        }
        public bool IsActionDone
        {
            get
            {
                return isActionDone;
            }
            set
            {
                isActionDone = value;
            }
        }
        public paAction GetAction()
        {
            return _oAction;
        }

        /// <summary>
        /// Sets the actionControl property to 99 and posts the action through the instruction
        /// factory; does nothing once the item is done.
        /// </summary>
        public void Abort()
        {
            if (this.IsActionDone == true)
            {
                return;
            }
            _oAction.SetProperty("actionControl", 99);
            InstructionFactory.CreateFactory().PostActionMessage(_oAction);
        }
    }
}
