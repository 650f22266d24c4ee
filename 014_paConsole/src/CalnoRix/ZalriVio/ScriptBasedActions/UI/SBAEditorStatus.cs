/*
 * Holds the working state of one script-based action editor session: a descriptor (new with
 * defaults, or cloned from an existing one), the current entity type, the script type, the SDK
 * flag and the argument collection. Setting Entity raises a cancellable EntityChanging event. If
 * no handler cancels it, the record-property arguments bound to the old entity are removed.
 * Setting ScriptType to a different value raises ScriptTypeChanged. Error and warning display goes
 * through a shared pair of error providers and a highlighter, which SetErrorProviders must supply
 * before ShowError, ShowWarning, ResetError or ResetWarning are called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar.Validator;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Store.Domain;
using ScriptType = CalnoRix.ZalriVio.Store.Domain.ScriptType;
using ScriptTimeoutPolicy = CalnoRix.ZalriVio.Store.Domain.ScriptTimeoutPolicy;
using ScriptConcurrencyMode = CalnoRix.ZalriVio.Store.Domain.ScriptConcurrencyMode;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
    /// <summary>
    /// The container of the state that is edited and being kept during the editor session
    /// </summary>
    public class SBAEditorStatus
    {
        #region Fields
        // The main descriptor of the SBA that is being edited at the current moment
        private SBADescriptor _sbaDescriptor;

        /// <summary>
        /// Starts empty and is replaced by SetArguments, which may store null, so every reader
        /// below checks for null before iterating.
        /// </summary>
        private ArgumentInfoCollection _argumentsInfo = new ArgumentInfoCollection();

        private bool _isEditMode;

        /// <summary>
        /// Taken from AtomicEntityEx when the object is built; later changes through the Entity
        /// setter update only this field.
        /// </summary>
        private eEntityType _entity;
        private ScriptType _scriptType;
        private bool _useSdk = false;
        private EventHandler<SBAEntityChangingEventArgs> _entityChanging;
        private EventHandler _scriptTypeChanged;

        private ErrorProvider _errorProvider32;
        private Highlighter _highlighter;
        private ErrorProvider _warningProvider;
        #endregion

        #region .Ctor
        public SBAEditorStatus()
        {
            _sbaDescriptor = new SBADescriptor();
		    // A new action gets separate fresh GUID strings for RootSBAId and SBAId.
		    _sbaDescriptor.RootSBAId = Guid.NewGuid().ToString();
            _sbaDescriptor.SBAId = Guid.NewGuid().ToString();
            _sbaDescriptor.Version = "0.0.0";
            _sbaDescriptor.Category = null;

            _sbaDescriptor.ExecutionDescriptor = new SBAExecutionDescriptor();
            _sbaDescriptor.ExecutionDescriptor.AtomicEntityEx = 256L;
            _sbaDescriptor.ExecutionDescriptor.FillAllowedEntities(EntityTypes.Machine);
            _sbaDescriptor.ExecutionDescriptor.Timeout = 60;
            _sbaDescriptor.ExecutionDescriptor.eTimeoutPolicy = ScriptTimeoutPolicy.Kill;
            _sbaDescriptor.ExecutionDescriptor.eConcurrencyMode = ScriptConcurrencyMode.Multiple;
            _sbaDescriptor.ExecutionDescriptor.eScriptType = ScriptType.PS;
			_sbaDescriptor.DateCreated = DateTime.UtcNow;
            // The long AtomicEntityEx is cast through ulong to the enum, so the starting entity is
            // the default atomic entity set a few lines above.
            _entity = (eEntityType)((ulong)_sbaDescriptor.ExecutionDescriptor.AtomicEntityEx);
            // Copies the descriptor's SDK flag into the editor state; the UseSdk setter only
            // stores it and raises nothing.
            UseSdk = _sbaDescriptor.ExecutionDescriptor.UseSdk;
        }

        public SBAEditorStatus(SBADescriptor existing)
        {
            // Edits go to the result of existing.Clone() rather than to existing itself; a null
            // existing fails here.
            _sbaDescriptor = existing.Clone();
            // The check reads existing, not the clone, and gives the clone a new execution
            // descriptor so the lines below can dereference it.
            if (existing.ExecutionDescriptor == null) _sbaDescriptor.ExecutionDescriptor = new SBAExecutionDescriptor();
            // An AtomicEntityEx of zero falls back to the AtomicEntity value before the entity is
            // derived from it.
            if(_sbaDescriptor.ExecutionDescriptor.AtomicEntityEx == 0) _sbaDescriptor.ExecutionDescriptor.AtomicEntityEx = (long)_sbaDescriptor.ExecutionDescriptor.AtomicEntity;
            _entity = (eEntityType)((ulong)_sbaDescriptor.ExecutionDescriptor.AtomicEntityEx);
            UseSdk = _sbaDescriptor.ExecutionDescriptor.UseSdk;
            // Only this constructor turns on edit mode; the private setter is the only other way
            // to change it.
            _isEditMode = true;
        }
        #endregion
        #region Properties
        public SBADescriptor SBADescriptor
        {
            get { return _sbaDescriptor; }
            set { _sbaDescriptor = value; }
        }
        public bool IsEditMode
        {
            get { return _isEditMode; }
            private set { _isEditMode = value; }
        }

        public eEntityType Entity
        {
            get { return _entity; }
            set { SetEntity(value); }
        }

        public ScriptType ScriptType
        {
            get { return _scriptType; }
            set
            {
                // Assigning the current value returns early, so subscribers hear only real
                // changes.
                if (value == _scriptType) return;
                _scriptType = value;
                if(_scriptTypeChanged != null)
                    _scriptTypeChanged(this, EventArgs.Empty);
            }
        }
        public bool UseSdk
        {
            get { return _useSdk; }
            set { _useSdk = value; }
        }

        internal void SetArguments(ArgumentInfoCollection arguments)
        {
            _argumentsInfo = arguments;
        }
        /// <summary>
        /// Each accessor reads the delegate, builds the combined or reduced delegate, and stores it
        /// only if the field still holds what was read. Otherwise it loops and retries, so
        /// concurrent subscribe and unsubscribe calls do not overwrite each other.
        /// </summary>
        public event EventHandler<SBAEntityChangingEventArgs> EntityChanging
        {
            add
            {
                EventHandler<SBAEntityChangingEventArgs> handler;
                EventHandler<SBAEntityChangingEventArgs> newHanlder;
                do
                {
                    handler = this._entityChanging;
                    newHanlder = (EventHandler<SBAEntityChangingEventArgs>)Delegate.Combine(handler, value);
                } while (handler != System.Threading.Interlocked.CompareExchange(ref this._entityChanging, newHanlder, handler));
            }
            remove
            {
                EventHandler<SBAEntityChangingEventArgs> handler;
                EventHandler<SBAEntityChangingEventArgs> newHanlder;
                do
                {
                    handler = this._entityChanging;
                    newHanlder = (EventHandler<SBAEntityChangingEventArgs>)Delegate.Remove(handler, value);
                } while (handler != System.Threading.Interlocked.CompareExchange(ref this._entityChanging, newHanlder, handler));
            }
        }

        /// <summary>
        /// Does nothing when the entity is unchanged. Otherwise it first collects the arguments
        /// that would become stale, then lets subscribers veto, and only then commits the entity
        /// and removes those arguments.
        /// </summary>
        private void SetEntity(eEntityType entity)
        {
            if (_entity == entity) return;
            SBAEntityChangingEventArgs eventArgs = new SBAEntityChangingEventArgs();
            eventArgs.OldEntity = _entity;
            eventArgs.NewEntity = entity;
            List<ArgumentInfo> argumentsToRemove = new List<ArgumentInfo>();
            if (_argumentsInfo != null)
            {
                foreach (ArgumentInfo argInfo in _argumentsInfo)
                {
                    // Only RecordProperty arguments whose Entity equals the old entity are
                    // affected; other argument types stay whatever the entity is.
                    if (argInfo.ArgumentType == ScriptArgumentType.RecordProperty && argInfo.Entity == eventArgs.OldEntity)
                    {
                        eventArgs.HasArgumentsReferingOldEntity = true;
                        argumentsToRemove.Add(argInfo);
                    }
                }
            }
            // Handlers see HasArgumentsReferingOldEntity and can set Cancel, for example to ask
            // the user before the arguments are dropped.
            if (_entityChanging != null) _entityChanging(this, eventArgs);
            // A cancelled change leaves both the entity and the argument collection untouched.
            if (eventArgs.Cancel) return;
            _entity = entity;
            if (argumentsToRemove.Count > 0)
            {
                // The arguments are sorted with ArgumentInfo.CompareByIndex and then reversed, so
                // RemoveArgument is called in the reverse of that comparer's order.
                argumentsToRemove.Sort(ArgumentInfo.CompareByIndex);
                argumentsToRemove.Reverse();
                foreach (ArgumentInfo argInfo in argumentsToRemove)
                    _argumentsInfo.RemoveArgument(argInfo);
            }
        }

        /// <summary>
        /// Uses the same compare-exchange retry loop as EntityChanging, applied to the script-type
        /// handler.
        /// </summary>
        public event EventHandler ScriptTypeChanged
        {
            add
            {
                EventHandler handler;
                EventHandler newHanlder;
                do
                {
                    handler = this._scriptTypeChanged;
                    newHanlder = (EventHandler)Delegate.Combine(handler, value);
                } while (handler != System.Threading.Interlocked.CompareExchange(ref this._scriptTypeChanged, newHanlder, handler));
            }
            remove
            {
                EventHandler handler;
                EventHandler newHanlder;
                do
                {
                    handler = this._scriptTypeChanged;
                    newHanlder = (EventHandler)Delegate.Remove(handler, value);
                } while (handler != System.Threading.Interlocked.CompareExchange(ref this._scriptTypeChanged, newHanlder, handler));
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Returns the arguments of properties collector type
        /// </summary>
        /// <returns></returns>
        public List<ArgumentInfo> GetPropertyArguments()
        {
            // Returns a new list, empty when no collection is set. It keeps only RecordProperty
            // arguments that have a FieldDescriptor.
            List<ArgumentInfo> result = new List<ArgumentInfo>();
            if (_argumentsInfo != null)
                for (int i = 0; i < _argumentsInfo.Count; i++)
                    if (_argumentsInfo[i].ArgumentType == ScriptArgumentType.RecordProperty && _argumentsInfo[i].FieldDescriptor != null) result.Add(_argumentsInfo[i]);
            return result;
        }

        /// <summary>
        /// Returns true at the first SharedCredentials argument. It returns false when the
        /// collection is null or holds none.
        /// </summary>
        public bool HasSharedCredentialsArguments()
        {
            if (_argumentsInfo != null)
                for (int i = 0; i < _argumentsInfo.Count; i++)
                    if (_argumentsInfo[i].ArgumentType == ScriptArgumentType.SharedCredentials) 
                        return true;
            return false;
        }

        /// <summary>
        /// Sets the reference of the Error provider and the highlighter that is shared between the different sections of the SBA editor
        /// </summary>
        /// <param name="provider32"></param>
        /// <param name="highlighter"></param>
        internal void SetErrorProviders(ErrorProvider provider32, Highlighter highlighter, ErrorProvider warningProvider)
        {
            // All editor sections use these shared instances, so errors set from one section show
            // through the same providers.
            _errorProvider32 = provider32;
            _highlighter = highlighter;
            _warningProvider = warningProvider;
        }
        public void ResetError(Control control)
        {
            // A null message clears the highlight and removes the error icon for the control.
            ShowError(control, null);
        }
        public void ShowError(Control control, string error, bool highlight = true, ErrorIconAlignment errorIconAlignment = ErrorIconAlignment.MiddleLeft)
        {
            // A null or empty message sets no highlight colour, and any other message sets red.
            // When highlight is false the control's current highlight is left as it was.
            if (highlight) _highlighter.SetHighlightColor(control, string.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Red);
            _errorProvider32.SetIconAlignment(control, errorIconAlignment);
            // Error icons always get a padding of 2, whatever the alignment.
            _errorProvider32.SetIconPadding(control, 2);
            _errorProvider32.SetError(control, error);
        }
        /// <summary>
        /// Works like ShowError but uses the warning provider and an orange highlight.
        /// </summary>
        public void ShowWarning(Control control, string error, bool highlight = true, ErrorIconAlignment errorIconAlignment = ErrorIconAlignment.MiddleLeft)
        {
            if (highlight) _highlighter.SetHighlightColor(control, string.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Orange);
            _warningProvider.SetIconAlignment(control, errorIconAlignment);
            // Padding is set only for MiddleLeft. With other alignments the control keeps whatever
            // padding the warning provider already had for it.
            if(errorIconAlignment == ErrorIconAlignment.MiddleLeft) 
                _warningProvider.SetIconPadding(control, 3);
            _warningProvider.SetError(control, error);
        }
        public void ResetWarning(Control control)
        {
            // A null message clears the orange highlight and the warning icon.
            ShowWarning(control, null);
        }
        #endregion
    }
    /// <summary>
    /// Filled in by SetEntity before EntityChanging is raised. A handler sets the inherited Cancel
    /// property to stop the change.
    /// </summary>
    public class SBAEntityChangingEventArgs : CancelEventArgs
    {
        private bool _hasArgumentsReferingOldEntity;

        public SBAEntityChangingEventArgs() : base() { }
        public eEntityType OldEntity { get; set; }
        public eEntityType NewEntity { get; set; }
        /// <summary>
        /// True when at least one RecordProperty argument refers to OldEntity and would be removed
        /// if the change goes ahead.
        /// </summary>
        public bool HasArgumentsReferingOldEntity
        {
            get { return _hasArgumentsReferingOldEntity; }
            set { _hasArgumentsReferingOldEntity = value; }
        }
    }
}
