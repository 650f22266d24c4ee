using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Settings of one administrative action, exchanged as a data contract; members marked
    /// XmlIgnore stay out of XML serialization.
    /// </summary>
    [DataContract]
    public class InstructionData
    {
        string _ID;
        long _AllowedEntities;
        ulong[] _AllowedEntityTypes;
        long _AtomicEntity;        
        eActionExecutionContext _ExecutionContext;
        bool _EncrypteData;       
        string _Title;        
        string _Description;
        int _DefaultTimeoutInSec;        
        bool _Browsable;        
        string _Category;        
        string _ActionCategory;
        string _SecurityCategory;
        string _SecurityDescription;
        SecurityActionType _SecurityActionType;
        string _SecurityPlicyTitle;
        bool _IsPemission;
        bool _IsAuditable;
        bool _IsEvaluatable;
        bool _IsPersistentConnection;
        bool _IsSBA;
        string _RegDisplayName;
        bool _RunAllRecordsInOneAction;        
        int _MaxSelectedRows;        
        object _Tag;        
        bool _IsShouldAudit;
        string _AuditingActionName;        
        Version _MinSupportedClientAgentVersion;        
        Dictionary<string, Func<object, object, string>> _AuditingDetails;
        /// <summary>
        /// Starts at int.MaxValue so an action that never sets an idle limit is treated as having
        /// none.
        /// </summary>
        int _MaxIdleTime = int.MaxValue;
        bool _IsSharedCredentials;

        /// <summary>
        /// The flags set here default to true, so an action is browsable, permission-checked,
        /// auditable, evaluatable and keeps its connection unless told otherwise; every other field
        /// keeps its type default.
        /// </summary>
        public InstructionData()
        {            
            Browsable = true;
            IsPemission = true;
            IsAuditable = true;
            IsEvaluatable = true;
            IsPersistentConnection = true;
            MaxIdleTime = int.MaxValue;            
        }

        /// <summary>
        /// Copies the source field by field. ActionCategory, SecurityDescription,
        /// SecurityActionType, SecurityPlicyTitle, IsPemission, AuditingActionName,
        /// MinSupportedClientAgentVersion and AuditingDetails are not copied, so the copy keeps
        /// their type defaults, and IsPemission ends up false. AllowedEntityTypes and Tag are
        /// shared with the source, not cloned.
        /// </summary>
        public InstructionData(InstructionData source)
        {
            ID = source.ID;
            RegDisplayName = source.RegDisplayName;
            AllowedEntities = source.AllowedEntities;
            AllowedEntityTypes = source.AllowedEntityTypes;
            AtomicEntity = source.AtomicEntity;            
            ExecutionContext = source.ExecutionContext;
            EncrypteData = source.EncrypteData;
            Title = source.Title;
            Description = source.Description;
            DefaultTimeoutInSec = source.DefaultTimeoutInSec;
            Browsable = source.Browsable;
            Category = source.Category;            
            SecurityCategory = source.SecurityCategory;
            IsAuditable = source.IsAuditable;
            IsEvaluatable = source.IsEvaluatable;
            IsPersistentConnection = source.IsPersistentConnection;
            IsSBA = source.IsSBA;
            RunAllRecordsInOneAction = source.RunAllRecordsInOneAction;
            MaxSelectedRows = source.MaxSelectedRows;
            IsShouldAudit = source.IsShouldAudit;
            Tag = source.Tag;
            MaxIdleTime = source.MaxIdleTime;
            IsSharedCredentials = source.IsSharedCredentials;
        }

        [DataMember]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Kept in step with AllowedEntityTypes by FillAllowedEntities, which folds the single-bit
        /// type values into this mask.
        /// </summary>
        [Obsolete("Use AllowedEntityTypes property instead")]
        [DataMember]
        public long AllowedEntities
        {
            get { return _AllowedEntities; }
            set { _AllowedEntities = value; }
        }

        [DataMember]
        public ulong[] AllowedEntityTypes
        {
            get { return _AllowedEntityTypes; }
            set { _AllowedEntityTypes = value; }
        }

        [DataMember]
        public long AtomicEntity
        {
            get { return _AtomicEntity; }
            set { _AtomicEntity = value; }
        }

        [DataMember]
        public eActionExecutionContext ExecutionContext
        {
            get { return _ExecutionContext; }
            set { _ExecutionContext = value; }
        }

        [DataMember]
        public bool EncrypteData
        {
            get { return _EncrypteData; }
            set { _EncrypteData = value; }
        }

        [DataMember]
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [DataMember]
        public int DefaultTimeoutInSec
        {
            get { return _DefaultTimeoutInSec; }
            set { _DefaultTimeoutInSec = value; }
        }

        [DataMember]
        public bool Browsable
        {
            get { return _Browsable; }
            set { _Browsable = value; }
        }

        [DataMember]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        [DataMember]
        public string ActionCategory
        {
            get { return _ActionCategory; }
            set { _ActionCategory = value; }
        }

        [DataMember]
        public string SecurityCategory
        {
            get { return _SecurityCategory; }
            set { _SecurityCategory = value; }
        }

        [DataMember]
        public string SecurityDescription
        {
            get { return _SecurityDescription; }
            set { _SecurityDescription = value; }
        }

        [DataMember]
        public SecurityActionType SecurityActionType
        {
            get { return _SecurityActionType; }
            set { _SecurityActionType = value; }
        }

        [DataMember]
        public string SecurityPlicyTitle
        {
            get { return _SecurityPlicyTitle; }
            set { _SecurityPlicyTitle = value; }
        }

        [DataMember]
        public bool IsPemission
        {
            get { return _IsPemission; }
            set { _IsPemission = value; }
        }

        [DataMember]
        public bool IsAuditable
        {
            get { return _IsAuditable; }
            set { _IsAuditable = value; }
        }

        [DataMember]
        public bool IsEvaluatable
        {
            get { return _IsEvaluatable; }
            set { _IsEvaluatable = value; }
        }

        [DataMember]
        public bool IsPersistentConnection
        {
            get { return _IsPersistentConnection; }
            set { _IsPersistentConnection = value; }
        }

        [DataMember]
        public bool IsSBA
        {
            get { return _IsSBA; }
            set { _IsSBA = value; }
        }

        [DataMember]
        public string RegDisplayName
        {
            get { return _RegDisplayName; }
            set { _RegDisplayName = value; }
        }

        [DataMember]
        public bool RunAllRecordsInOneAction
        {
            get { return _RunAllRecordsInOneAction; }
            set { _RunAllRecordsInOneAction = value; }
        }

        [DataMember]
        public int MaxSelectedRows
        {
            get { return _MaxSelectedRows; }
            set { _MaxSelectedRows = value; }
        }

        [XmlIgnore]
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        [XmlIgnore]
        public string AuditingActionName
        {
            get { return _AuditingActionName; }
            set { _AuditingActionName = value; }
        }

        [XmlIgnore]
        public bool IsShouldAudit
        {
            get { return _IsShouldAudit; }
            set { _IsShouldAudit = value; }
        }
        [XmlIgnore]
        public Version MinSupportedClientAgentVersion
        {
            get { return _MinSupportedClientAgentVersion; }
            set { _MinSupportedClientAgentVersion = value; }
        }
        [XmlIgnore]
        public Dictionary<string, Func<object, object, string>> AuditingDetails
        {
            get { return _AuditingDetails; }
            set { _AuditingDetails = value; }
        }

        [DataMember]
        public int MaxIdleTime
        {
            get { return _MaxIdleTime; }
            set { _MaxIdleTime = value; }
        }

        [DataMember]
        public bool IsSharedCredentials
        {
            get { return _IsSharedCredentials; }
            set { _IsSharedCredentials = value; }
        }

        /// <summary>
        /// Write-only, so an initializer can set both entity fields in one step through
        /// FillAllowedEntities.
        /// </summary>
        [XmlIgnore]
        public IReadOnlyCollection<ulong> InitAllowedEntityTypes
        {
            set { FillAllowedEntities(value); }
        }

        /// <summary>
        /// Throws on a null collection. An empty one gives a mask of 0 and an empty array.
        /// </summary>
        public void FillAllowedEntities(IReadOnlyCollection<ulong> entityTypes)
        {
            // Only values with a single bit set, or zero, pass the test e & (e - 1) == 0 and are
            // ORed into the mask; for example {1, 4, 6} gives 5, since 6 has two bits. A value at
            // 2^63 or above turns negative when cast to long and sets the sign bit.
            AllowedEntities = entityTypes.Where(e => (e & (e - 1)) == 0).Aggregate(0L, (i, j) => i | (long)j);
            // Every value is kept here, including those the mask skipped, so this array is the
            // full list.
            AllowedEntityTypes = entityTypes.ToArray();
        }
    }


    /// <summary>
    /// Names the class that implements an action and where its assembly is found.
    /// </summary>
    [DataContract]
    public class ComponentInfo
    {
        string _ClassName;
        string _AssemblyPath;
        string _AssemblyContent;

        public ComponentInfo()
        {
        }

        public ComponentInfo(string sClassName)
        {
            ClassName = sClassName;
        }

        [DataMember]
        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }

        [DataMember]
        public string AssemblyPath
        {
            get { return _AssemblyPath; }
            set { _AssemblyPath = value; }
        }

        [DataMember]
        public string AssemblyContent
        {
            get { return _AssemblyContent; }
            set { _AssemblyContent = value; }
        }
        /// <summary>
        /// The full path of the component's assembly: a path relative to the PlugIns folder beside
        /// the program, or null for a class of the program's own assemblies.
        /// </summary>
        private string GetFullAssemblyPath()
        {
            if (String.IsNullOrEmpty(AssemblyPath))
                return null;
            if (System.IO.Path.IsPathRooted(AssemblyPath))
                return AssemblyPath;
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns", AssemblyPath);
        }

        /// <summary>
        /// Writes the assembly a remote console sent (base64 in AssemblyContent) into the PlugIns
        /// folder, unless it is there already.
        /// </summary>
        public void Install()
        {
            string sPath = GetFullAssemblyPath();
            if (sPath == null || String.IsNullOrEmpty(AssemblyContent) || System.IO.File.Exists(sPath))
                return;

            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(sPath));
            System.IO.File.WriteAllBytes(sPath, Convert.FromBase64String(AssemblyContent));
        }

        /// <summary>
        /// Creates the component: the named class from its plug-in assembly, or from the program's
        /// loaded assemblies when it has none.
        /// </summary>
        public object CreateInstance()
        {
            string sPath = GetFullAssemblyPath();
            Type oType = sPath != null
                ? System.Reflection.Assembly.LoadFrom(sPath).GetType(ClassName, true)
                : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ClassName, false)).FirstOrDefault(t => t != null);
            if (oType == null)
                throw new TypeLoadException("The component class '" + ClassName + "' was not found.");
            return Activator.CreateInstance(oType);
        }
    }
}
