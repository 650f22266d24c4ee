using System;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
    [DataContract]
    public class paAction : INotifyPropertyChanged
    {
    #region "Public Properties"

        [DataMember]
        public string ActionId { get; set; }
        [DataMember]
        public string InstructionId { get; set; }

        [DataMember]
        public string sPath { get; set; }
        [DataMember]
        public string sOperationDescription { get; set; }
        [DataMember]
        public eActionState eExecutionStatus { get; set; }
        [DataMember]
        public eActionResult eResult { get; set; }
        [DataMember]
        public string sMessage { get; set; }
        [DataMember]
        public string sEncodedProperties { get; set; }
        [DataMember]
        public string sTargetObject { get; set; }
        [DataMember]
        public TimeSpan Timeout { get; set; }
        [DataMember]
        public string sNextAction { get; set; }
        [DataMember]
        public int ChannelId { get; set; }
        [DataMember]
        public string sTargetAgent { get; set; }
        [DataMember]
        public bool bEncryptionRequired { get; set; }
        [DataMember]
        public bool bEncrypted { get; set; }
        [DataMember]
        public int iProgress { get; set; }
        [DataMember]
        public string UserIdentity { get; set; }
        [DataMember]
        public int RecordId { get; set; }
        [DataMember]
        public bool ShowExceptionDetails { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string ExceptionDescription { get; set; }

        [DataMember]
        public ActionPropertyBag PropertyBag { get; set; }
        /// <summary>
        /// Where the request came from ("Automated Actions" for runs started by a trigger), who
        /// asked for it, and what its audit entry is made from.
        /// </summary>
        [DataMember]
        public string Origin { get; set; }
        [DataMember]
        public bool IsFromApiOrPowerShell { get; set; }
        [DataMember]
        public CalnoRix.ZalriVio.Instructions.UserScope RequestingUser { get; set; }
        [DataMember]
        public CalnoRix.ZalriVio.Client.Contracts.AuditLog.AuditingInformation AuditingInfo { get; set; }
        [DataMember]
        public System.Collections.Generic.Dictionary<string, string> AuditingPropertyBag { get; set; }
        /// <summary>
        /// Not a DataMember, so it is not serialized and not carried over by Clone.
        /// </summary>
        public int iExecutionOrder { get; set; }
        public string SourceComputer { get; set; }
        /// <summary>
        /// Set when the action went over the automated actions audit limit, so that the one-time
        /// overflow warning is audited for it. Not a DataMember.
        /// </summary>
        public bool AuditWarningMessage { get; set; }
        [DataMember]
        public ushort ActionFlags { get; set; }
        [DataMember]
        public string ChannelUUID { get; set; }
        #endregion

        /// <summary>
        /// Takes status, result, message and PropertyBag from the other copy. Progress never moves
        /// backwards, and Done forces it to 100.
        /// </summary>
        public virtual void UpdateStatus(paAction other)
        {
            this.eExecutionStatus = other.eExecutionStatus;
            this.eResult = other.eResult;
            this.sLastMessage = other.sMessage;
            this.sMessage = other.sMessage;
            // Empty messages are skipped. A repeated identical message is logged again.
            AddToMessageLog(this.sMessage);
            this.PropertyBag = other.PropertyBag;
            this.iProgress = Math.Max(other.iProgress, this.iProgress);
            this.ExceptionDescription = other.ExceptionDescription;
            // This runs after Math.Max, so Done wins even if both copies report less than 100.
            if (this.eExecutionStatus == eActionState.Done) this.iProgress = 100;

            // Exceptions thrown by StatusUpdated handlers reach the caller of UpdateStatus, unlike
            // PropertyChanged handlers.
            FireStatusUpdated();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected bool CheckPropertyChanged<T>(string propertyName, ref T oldValue, ref T newValue)
        {
            if (oldValue == null && newValue == null) return false;

            // The null check on oldValue comes first so Equals is never called on null.
            if ((oldValue == null && newValue != null) || !oldValue.Equals(newValue))
            {
                oldValue = newValue;
                FirePropertyChanged(propertyName);
                return true;
            }
            return false;
        }
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                try
                {
                    // A failing subscriber is ignored so it cannot break the code raising the
                    // change.
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
                catch { }
            }
        }

        #endregion

        #region "Properties Handling"
        public object GetProperty(string sPropertyName)
        {
            if (PropertyBag == null || string.IsNullOrEmpty(sPropertyName)) return null;
            ActionProperty oRetVal;

            // The name is lowercased before lookup, so it matches only keys stored in lowercase.
            if (PropertyBag.TryGetValue(sPropertyName.ToLower(), out oRetVal)) return oRetVal.GetValue();
            else return null;
        }
        /// <summary>
        /// The property's value as T: default(T) when it is missing, else the value itself or its
        /// conversion (so a stored "4" reads as 4).
        /// </summary>
        public T GetProperty<T>(string sPropertyName)
        {
            object oValue = GetProperty(sPropertyName);
            if (oValue == null) return default(T);
            if (oValue is T) return (T)oValue;
            return (T)Convert.ChangeType(oValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
        public void SetProperty(string sPropertyName, object oValue)
        {
            if (PropertyBag == null || string.IsNullOrEmpty(sPropertyName)) return;
            ActionProperty oProp;
            // Only updates an existing entry. Unknown names are silently ignored.
            if (PropertyBag.TryGetValue(sPropertyName.ToLower(), out oProp)) oProp.SetValue(oValue);
        }
        /// <summary>
        /// Like SetProperty, but a name not yet in the bag is added as a new property holding the
        /// value, under the lower-cased key the bag uses.
        /// </summary>
        public void AddOrSetProperty(string sPropertyName, object oValue)
        {
            if (PropertyBag == null || string.IsNullOrEmpty(sPropertyName)) return;
            ActionProperty oProp;
            if (!PropertyBag.TryGetValue(sPropertyName.ToLower(), out oProp))
            {
                oProp = new ActionProperty(sPropertyName);
                PropertyBag.AddOrEdit(oProp);
            }
            oProp.SetValue(oValue);
        }
        #endregion

        #region "Parent Access"
        public ActionCollection Parent { get; set; }



        #endregion

        #region "Messages Log"
        private StringBuilder _messagesLog = new StringBuilder();
        internal string sLastMessage;

        public string sMessageLog
        {
            get
            {
                if (_messagesLog != null)
                    return _messagesLog.ToString();
                else
                    return "";
            }
        }
        protected void AddToMessageLog(string msg)
        {
            if (!String.IsNullOrEmpty(msg) && _messagesLog != null)
            {
                _messagesLog.AppendLine(msg);
            }
        }
        #endregion

        #region "Status Updated"


        public event EventHandler StatusUpdated;
        protected void FireStatusUpdated()
        {
            if (this.StatusUpdated != null)
            {
                StatusUpdated(this, EventArgs.Empty);
            }
        }
        #endregion

        #region "Clone"
        /// <summary>
        /// Uses the runtime type, so every subclass needs a public parameterless constructor.
        /// </summary>
        protected virtual paAction CreateCloneInstance()
        {
            return (paAction)Activator.CreateInstance(this.GetType());
        }

        /// <summary>
        /// Copies every public read/write property marked [DataMember], including those declared on
        /// subclasses, then resets the run-time state below. Properties without [DataMember]
        /// (iExecutionOrder, SourceComputer, Parent) and the message log are not copied. The clone
        /// gets defaults for them.
        /// </summary>
        public virtual paAction Clone()
        {
            paAction oClone = this.CloneSimple();

            // Set default run-time properties
            oClone.ActionId = Guid.NewGuid().ToString();
            // A fresh clone is its own root path until SetPath places it under a parent.
            oClone.sPath = oClone.ActionId;
            oClone.Title = this.Title;
            oClone.Description = this.Description;
            oClone.eResult = eActionResult.None;
            oClone.eExecutionStatus = eActionState.Waiting;
            oClone.iProgress = 0;
            oClone.bEncrypted = false;
            oClone.sMessage = string.Empty;
            oClone.ExceptionDescription = String.Empty;
            
            return oClone;
        }

        /// <summary>
        /// A plain copy: the same [DataMember] properties and a deep copy of the property bag, with
        /// the id, status and result kept (Clone resets them).
        /// </summary>
        public paAction CloneSimple()
        {
            paAction oClone = this.CreateCloneInstance();
            foreach (PropertyInfo oPI in this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (oPI.CanRead && oPI.CanWrite && oPI.GetCustomAttributes(typeof(DataMemberAttribute), true).Length != 0)
                {
                    oPI.SetValue(oClone, oPI.GetValue(this, null), null);
                }
            }
            oClone.PropertyBag = this.PropertyBag.Clone();
            return oClone;
        }
        #endregion

        #region "Path manipulation"

        internal virtual void SetPath(string parentPath)
        {
            // Paths are comma-separated ids. For example, parent "A,B" gives "A,B," followed by
            // this ActionId.
            this.sPath = parentPath + "," + this.ActionId;
        }

        #endregion

        #region Abort Action Execution

        /// <summary>
        /// Marks the action Done with Error but leaves progress unchanged and raises no
        /// StatusUpdated event.
        /// </summary>
        public void AbortExecution(string message)
        {
            this.sMessage = message;
            this.eResult = eActionResult.Error;
            this.eExecutionStatus = eActionState.Done;
        }

        #endregion

        public virtual bool IsSingleOperation()
        {
            return true;
        }

        /// <summary>
        /// Action handling when the whole instrustion was duccefuly completed
        /// </summary>
        public bool ActionDoneHandled;


        #region Constructors

        public paAction()
        {
        }

        #endregion
    }
}
