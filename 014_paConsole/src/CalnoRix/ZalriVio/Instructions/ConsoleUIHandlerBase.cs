/*
 * Base for console action handlers that keeps at most one current report form per handler.
 * ShowReportForm reuses that form when it has the requested type. Otherwise it creates and shows a
 * new one on the UI thread and reports the opening through the instruction factory. The form's
 * closing and closed events feed back into the handler: a user close of a busy form becomes a
 * hide, and a real close clears the form and reports it. RunOnMainThread gives subclasses the same
 * UI-thread marshalling.
 */
using System;
using System.Windows.Forms;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract class ConsoleUIHandlerBase : IActionInteractionHandler, IConsoleUIActionHandler
    {
        private readonly string _instructionId;
        /// <summary>
        /// Holds the current report form; it is set only inside the creation delegate and cleared
        /// only when that same form raises FormClosed.
        /// </summary>
        private Form _form;

        public abstract void OnActionDone(paAction oAction);
        public abstract void OnActionCreated(ActionCreatedEventArgs e);


        public ConsoleUIHandlerBase(string instructionId)
        {
            _instructionId = instructionId;
        }

        public string InstructionId
        {
            get { return _instructionId; }
        }

        public virtual void Abort(paAction oAction)
        {
        }

        public void OnActionStarted(paAction action)
        {
        }


        #region AbstractControl
        //only one report form is supported, so the current one is returned
        public Form GetReportForm()
        {
            return _form;
        }

        public TAbstractControl ShowReportForm<TAbstractControl>()
            where TAbstractControl : Form, IActionReportForm, new()
        {
            TAbstractControl control = null;

            // The form is returned as is, without being shown again and without an open
            // notification, so a form hidden while busy comes back in its hidden state. If the
            // current form is of another type, a new form replaces the reference, and events from
            // the old form are then ignored.
            if (_form != null && _form is TAbstractControl)
            {
                return (TAbstractControl)_form;
            }

            // The form is created, wired up and shown inside this delegate so that all of it runs
            // on the UI thread.
            MethodInvoker safeCreate = delegate
            {
                control = new TAbstractControl();
                control.FormClosing += new FormClosingEventHandler(FormClosing);
                control.FormClosed += new FormClosedEventHandler(FormClosed);
                _form = control;
                ApplicationRunner.Current.ShowForm(_form);
            };

            if (ApplicationRunner.Current.InvokeRequired)
            {
                // The caller's thread blocks for up to five minutes while the UI thread builds the
                // form, and the result of the wait is not checked.
                ApplicationRunner.Current.BeginInvoke(safeCreate).AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(5), false);
            }
            else safeCreate();
            
            ActionReportEventArgs reportEvent = new ActionReportEventArgs();
            reportEvent.FormHash = control.GetHashCode();
            reportEvent.InstructionId = InstructionId;
            
            //notify that report form showed, show even not successflly.
            InstructionFactory.CreateFactory().NotifyReportFormOpened(reportEvent);
            
            return control;
        }

        void FormClosed(object sender, FormClosedEventArgs e)
        {
            // Events from a form that is no longer the current one are ignored, so they cannot
            // clear or report the newer form.
            if (sender != _form)
                return;
            
            _form = null;
            //notify that report form closed
            ActionReportEventArgs reportEvent = new ActionReportEventArgs();
            reportEvent.FormHash = sender.GetHashCode();
            reportEvent.InstructionId = InstructionId;
            InstructionFactory.CreateFactory().NotifyReportFormClosed(reportEvent);
        }


        void FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender != _form)
                return;
           
            // Only a close started by the user is intercepted; closes during application shutdown
            // or from code go ahead.
            if (e.CloseReason != CloseReason.UserClosing)
                return;

            // A busy form is hidden instead of closed and stays as the current form, which is why
            // no closed notification follows.
            if (((IActionReportForm)_form).IsFormBusy)
            {
                e.Cancel = true;
                _form.Hide();
                ((IActionReportForm)_form).IsHidden = true;
                
                //notify that report form was hidden
                ActionReportEventArgs reportEvent = new ActionReportEventArgs();
                reportEvent.FormHash = sender.GetHashCode();
                reportEvent.InstructionId = InstructionId;

                InstructionFactory.CreateFactory().NotifyReportFormHided(reportEvent);
                
            }
        }
        /// <summary>
        /// Runs the delegate on the UI thread and waits up to five minutes when called from another
        /// thread; otherwise it invokes the delegate directly through DynamicInvoke.
        /// </summary>
        protected void RunOnMainThread(Delegate method, params object[] args)
        {
            if (ApplicationRunner.Current.InvokeRequired)
            {
                ApplicationRunner.Current.BeginInvoke(method, args).AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(5), false);
            }
            else
            {
                method.DynamicInvoke(args);
            }
        }
        #endregion
        public virtual void OnMessageReceived(paAction oMessage)
        {

        }
    }
}
