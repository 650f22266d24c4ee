/*
 * Holds one timed measurement for a session: an id, the collection time, an int named IcaRttMS,
 * and created and modified timestamps. The static factory sets every scalar, including the session
 * id, and leaves only the Session reference for the caller. All properties pass straight through
 * to their fields.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class SessionMetrics
    {
        private long _id;
    
        private System.DateTimeOffset _collectedDate;
    
        private int _icaRttMS;
    
        /// <summary>
        /// Not nullable, unlike the machine ids in the process models, so every instance carries a
        /// session id value, and the factory requires one.
        /// </summary>
        private System.Guid _sessionId;
    
        private System.DateTimeOffset _createdDate;
    
        private System.DateTimeOffset _modifiedDate;
    
        private Session _session;

        public SessionMetrics()
        {
    	}
        public static SessionMetrics CreateSessionMetrics(long ID, System.DateTimeOffset collectedDate, int icaRttMS, System.Guid sessionId, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        { 
    		return new SessionMetrics()
            {
                Id = ID
                    ,CollectedDate = collectedDate
                    ,IcaRttMS = icaRttMS
                    ,SessionId = sessionId
                    ,CreatedDate = createdDate
                    ,ModifiedDate = modifiedDate
            };
        }
        public long Id 
        { 
            get { return this._id; }
            set { this._id = value; }
        }
    
        public System.DateTimeOffset CollectedDate 
        { 
            get { return this._collectedDate; }
            set { this._collectedDate = value; }
        }
    
        /// <summary>
        /// Stored as a bare int with no range check; only the name suggests a unit.
        /// </summary>
        public int IcaRttMS 
        { 
            get { return this._icaRttMS; }
            set { this._icaRttMS = value; }
        }
    
        public System.Guid SessionId 
        { 
            get { return this._sessionId; }
            set { this._sessionId = value; }
        }
    
        public System.DateTimeOffset CreatedDate 
        { 
            get { return this._createdDate; }
            set { this._createdDate = value; }
        }
    
        public System.DateTimeOffset ModifiedDate 
        { 
            get { return this._modifiedDate; }
            set { this._modifiedDate = value; }
        }
    
        /// <summary>
        /// Not derived from SessionId: assigning a Session does not change SessionId, or the
        /// reverse.
        /// </summary>
        public Session Session
        {
            get { return this._session; }
            set { this._session = value; }
        }
    }
}
