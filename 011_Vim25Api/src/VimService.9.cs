namespace Vim25Api {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event LoginByTokenCompletedEventHandler LoginByTokenCompleted;
        
        /// <remarks/>
        public event LoginCompletedEventHandler LoginCompleted;
        
        /// <remarks/>
        public event LoginBySSPICompletedEventHandler LoginBySSPICompleted;
        
        /// <remarks/>
        public event LogoutCompletedEventHandler LogoutCompleted;
        
        /// <remarks/>
        public event AcquireLocalTicketCompletedEventHandler AcquireLocalTicketCompleted;
        
        /// <remarks/>
        public event AcquireGenericServiceTicketCompletedEventHandler AcquireGenericServiceTicketCompleted;
        
        /// <remarks/>
        public event TerminateSessionCompletedEventHandler TerminateSessionCompleted;
        
        /// <remarks/>
        public event SetLocaleCompletedEventHandler SetLocaleCompleted;
        
        /// <remarks/>
        public event LoginExtensionBySubjectNameCompletedEventHandler LoginExtensionBySubjectNameCompleted;
        
        /// <remarks/>
        public event LoginExtensionByCertificateCompletedEventHandler LoginExtensionByCertificateCompleted;
        
        /// <remarks/>
        public event ImpersonateUserCompletedEventHandler ImpersonateUserCompleted;
        
        /// <remarks/>
        public event SessionIsActiveCompletedEventHandler SessionIsActiveCompleted;
        
        /// <remarks/>
        public event AcquireCloneTicketCompletedEventHandler AcquireCloneTicketCompleted;
        
        /// <remarks/>
        public event CloneSessionCompletedEventHandler CloneSessionCompleted;
        
        /// <remarks/>
        public event ExecuteSimpleCommandCompletedEventHandler ExecuteSimpleCommandCompleted;
        
        /// <remarks/>
        public event ConfigureDatastoreIORM_TaskCompletedEventHandler ConfigureDatastoreIORM_TaskCompleted;
        
        /// <remarks/>
        public event QueryIORMConfigOptionCompletedEventHandler QueryIORMConfigOptionCompleted;
        
        /// <remarks/>
        public event QueryDatastorePerformanceSummaryCompletedEventHandler QueryDatastorePerformanceSummaryCompleted;
        
        /// <remarks/>
        public event ApplyStorageDrsRecommendationToPod_TaskCompletedEventHandler ApplyStorageDrsRecommendationToPod_TaskCompleted;
        
        /// <remarks/>
        public event ApplyStorageDrsRecommendation_TaskCompletedEventHandler ApplyStorageDrsRecommendation_TaskCompleted;
        
        /// <remarks/>
        public event CancelStorageDrsRecommendationCompletedEventHandler CancelStorageDrsRecommendationCompleted;
        
        /// <remarks/>
        public event RefreshStorageDrsRecommendationCompletedEventHandler RefreshStorageDrsRecommendationCompleted;
        
        /// <remarks/>
        public event ConfigureStorageDrsForPod_TaskCompletedEventHandler ConfigureStorageDrsForPod_TaskCompleted;
        
        /// <remarks/>
        public event RecommendDatastoresCompletedEventHandler RecommendDatastoresCompleted;
        
        /// <remarks/>
        public event CancelTaskCompletedEventHandler CancelTaskCompleted;
        
        /// <remarks/>
        public event UpdateProgressCompletedEventHandler UpdateProgressCompleted;
        
        /// <remarks/>
        public event SetTaskStateCompletedEventHandler SetTaskStateCompleted;
    }
}
