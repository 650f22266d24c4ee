using System;
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The Action Event Handler is a mediator between the instruction UI java script and it's backend.
    /// </summary>
    public abstract class ActionEventHandler
    {
        #region // Data Members

        private String _instructionId;
        private Form _reportForm;
        #endregion

        #region // Forms related functionalities

        /// <summary>
        /// Gets or sets the instruction id.
        /// </summary>
        /// <value>
        /// The instruction id.
        /// </value>
        public String InstructionId
        {
            get { return _instructionId; }
            internal set { _instructionId = value; }
        }

        /// <summary>
        /// The manager that the starting engine registered, which finds the interaction handlers.
        /// </summary>
        protected IActionInteractionActivityManager InteractionManager
        {
            get { return ServiceDirector.GetService<IActionInteractionActivityManager>(); }
        }

        /// <summary>
        /// The handler that shows this instruction's actions to the user where they were started.
        /// </summary>
        public virtual IActionInteractionHandler ActionInteractionHandler
        {
            get { return InteractionManager.GetActionInteractionHandler(InstructionId); }
        }

        /// <summary>
        /// This event is raised when a new action step is added to the instruction builder.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.ActionCreatedEventArgs"/> instance containing the event data.</param>
        public virtual void OnActionCreated(ActionCreatedEventArgs e)
        {
            
        }

        /// <summary>
        /// This event is raised Once the action is invoked as a callback in the console.
        /// </summary>
        /// <param name="oMessage">The o message.</param>
        public virtual void OnMessageReceived(paAction oMessage)
        {
            
        }

        /// <summary>
        /// This event is raised When an atomic row is selected, this will make the instruction builder validate all the records given against atomic rules.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.AtomicRecordValidationEventArgs"/> instance containing the event data.</param>
        public virtual void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            
        }

        public virtual void OnBeforeActionPropertiesPrompt(BeforeActionPropertiesEventArgs e)
        {
            
        }

        /// <summary>
        /// This function is raised when the action is clicked in the console and the report form opened
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {

        }

        /// <summary>
        /// Once the report result is invoked, call this function to create a UI form that will present the results
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ShowReportForm<T>() where T:Form,IActionReportForm,new()
        {
            // Stays null if the UI-thread delegate has not run within the wait below.
            T oRet = default(T);
            //check if we already have a form 
            if (_reportForm!=null)
            {
                if (_reportForm is T)
                    return (T) _reportForm;
            }
            
            // Form creation, event wiring and display all run inside this delegate so the form is
            // created on the main application thread that owns it.
            MethodInvoker method = new MethodInvoker(() =>
            {
                //Create A Form 
                oRet = new T();
                // Closing and closed handlers are attached before the form is shown so that even
                // an immediate close is tracked.
                oRet.FormClosing += ReportForm_FormClosing;
                oRet.FormClosed += ReportForm_FormClosed;
                _reportForm = oRet;
                ApplicationRunner.Current.ShowForm(_reportForm);
            });
            //show the form in the main application thread        
            if (ApplicationRunner.Current.InvokeRequired)
            {
                IAsyncResult waitResult = ApplicationRunner.Current.BeginInvoke(method);
                // Waits at most five minutes for the UI thread; if it times out the method carries
                // on with oRet still null and the hash lookup below throws.
                waitResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(5), false);
            }
            else
            {
                method();
            }
            var oArgs = new ActionReportEventArgs();

            // The form's hash code identifies it in the report-open, close and hide notifications,
            // so all three must use the same object's GetHashCode.
            oArgs.FormHash = oRet.GetHashCode();
            oArgs.InstructionId = InstructionId;
            
            InstructionFactory.CreateFactory().NotifyReportFormOpened(oArgs);
            return oRet;
        }

        void ReportForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ignores forms that were replaced after opening, so clearing the field and the close
            // notification only happen for the current form.
            if (sender != _reportForm)
                return;
            _reportForm = null;
            
            var oArgs = new ActionReportEventArgs();
            oArgs.FormHash = sender.GetHashCode();
            oArgs.InstructionId = InstructionId;
            
            InstructionFactory.CreateFactory().NotifyReportFormClosed(oArgs);
        }

        void ReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sender != _reportForm)
                return;
            // Only user-initiated closes can be turned into a hide; closes caused by shutdown or
            // code pass through and close the form.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            //if the form is busy try to Supress 
            if (((IActionReportForm) _reportForm).IsFormBusy)
            {
                // A busy form is cancelled and hidden instead of closed, so _reportForm stays set
                // and a later ShowReportForm of the same type returns this hidden form.
                e.Cancel = true;
                _reportForm.Hide();
                var oArgs = new ActionReportEventArgs();
                oArgs.FormHash = sender.GetHashCode();
                oArgs.InstructionId = InstructionId;

                InstructionFactory.CreateFactory().NotifyReportFormHided(oArgs);
            }
        }

        /// <summary>
        /// Retrieves the action report form object
        /// </summary>
        /// <returns>
        /// If no action occurred and there is no form yet, it will return null
        /// </returns>
        public Form GetReportForm()
        {
            return _reportForm;
        }
        
        /// <summary>
        /// Runs the specif method in the main thread
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="args">The arguments.</param>
        protected void RunOnMainThread(Delegate method,params object[] args)
        {
            // Marshals to the main thread and waits up to five minutes; after a timeout this
            // returns while the method may still be pending or running.
            if (ApplicationRunner.Current.InvokeRequired)
            {
                IAsyncResult waitResult = ApplicationRunner.Current.BeginInvoke(method,args);
                waitResult.AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(5), false);
            }
            else
            {
                // Already on the main thread, so the delegate runs synchronously with the given
                // arguments.
                method.DynamicInvoke(args);
            }
        }

        #endregion
       
        /// <summary>
        /// This event is the Action logic handler itself.
        /// This Function will automatically called when the action is clicked or when the action is part of sequence.
        /// </summary>
        /// <param name="oAction">The current action.</param>
        public virtual void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// Called when the monitor starts the action; true when the start is to be sent on as a
        /// message to the action's caller. None is sent by default.
        /// </summary>
        public virtual bool OnActionStarted(paAction oAction)
        {
            return false;
        }

        /// <summary>
        /// The title shown for the instruction's actions; the instruction's own title by default.
        /// </summary>
        public virtual string GetActionTitle(string instructionId)
        {
            Instruction instruction;
            return InstructionFactory.CreateFactory().TryGetInstruction(instructionId, out instruction) ? instruction.Title : null;
        }

        #region // UI Methods

        /// <summary>
        /// Gets the UI component.
        /// </summary>
        /// <returns></returns>
        public virtual IActionUIComponent GetUIComponent()
        {
            return null;
        }

        /// <summary>
        /// Determines if the current action has a Action UI component.
        /// </summary>
        public virtual bool HasUIComponent
        {
            get { return false; }
        }
      
        #endregion

        /// <summary>
        /// Creates the default action property bag
        /// </summary>
        /// <returns></returns>
        public virtual ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var oRet = new ActionPropertyBag();
            string zalriVioUserId = string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);
            ActionProperty propZalriVioUserId = new ActionProperty("zalriVioUserId", ActionPropertyType.Internal, false, "The zalrivio user id.");
            propZalriVioUserId.SetValue(zalriVioUserId);
            oRet.AddOrEdit(propZalriVioUserId);
            return oRet;
        }
        
    
        #region // Actions API

        /// <summary>
        /// Declares the parameters the action takes and gives through the actions API; none by
        /// default.
        /// </summary>
        public virtual ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder();
        }

        public ActionSignature GetSignature(string instructionId)
        {
            ISignatureBuilder builder = CreateSignatureBuilder();
            return builder == null ? null : builder.Signature;
        }

        /// <summary>
        /// Writes the input parameters the caller gave into the action's properties of the same
        /// names.
        /// </summary>
        public virtual void WriteInputParam(UserInputEventArgs e)
        {
            CopyParams(e, e.Signature == null ? null : e.Signature.InParam);
        }

        /// <summary>
        /// Writes the parameters of a message to the running action into its properties.
        /// </summary>
        public virtual void WriteMessageIn(UserInputEventArgs e)
        {
            CopyParams(e, e.Signature == null ? null : e.Signature.MessageInParam);
        }

        private static void CopyParams(UserInputEventArgs e, System.Collections.Generic.List<ActionParameter> parameters)
        {
            if (parameters == null || e.Parameters == null)
            {
                return;
            }

            foreach (ActionParameter parameter in parameters)
            {
                if (e.Parameters.ContainsKey(parameter.Name))
                {
                    e.CopyParam(parameter.Name, parameter.DefaultValue);
                }
            }
        }

        /// <summary>
        /// The outputs of the finished action; none by default.
        /// </summary>
        public virtual IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            return null;
        }

        public virtual object WriteMessageOut(UserOutputEventArgs e)
        {
            return null;
        }

        /// <summary>
        /// Whether the action can run on the given record; any record by default.
        /// </summary>
        public virtual bool ValidateSingleAtomicRecord(object record)
        {
            return true;
        }

        /// <summary>
        /// Called when the running action is aborted.
        /// </summary>
        public virtual void Abort(paAction oAction)
        {
        }

        #endregion
    }
}
