/*
 * Holds one summary row of desktop usage figures as plain mutable state. A static factory fills
 * every non-nullable scalar in one call, while the nullable group id and the group reference are
 * left for the caller to set afterwards. Each property reads and writes its own backing field with
 * no checks, so values are kept exactly as given.
 */
using System;

namespace Cloud.Obrotro.Monitor.Model
{
    public class DesktopOSDesktopSummary
    {
        private long _id;
    
        private System.DateTimeOffset _summaryDate;
    
        /// <summary>
        /// Nullable, so a summary can exist with no group id; the factory never sets it, so it
        /// stays null until assigned.
        /// </summary>
        private System.Nullable<System.Guid> _desktopGroupId;
    
        private int _peakConcurrentInstanceCount;
    
        /// <summary>
        /// Stored as a plain double with no unit or range enforced here; negative or fractional
        /// values pass through unchanged.
        /// </summary>
        private double _totalUsageDuration;
    
        private int _totalLaunchesCount;
    
        private int _startingInstanceCount;
    
        /// <summary>
        /// Kept as a bare int; nothing in this class gives it a unit or limits its range.
        /// </summary>
        private int _granularity;
    
        private System.DateTimeOffset _createdDate;
    
        private System.DateTimeOffset _modifiedDate;
    
        private DesktopGroup _desktopGroup;

        /// <summary>
        /// Leaves every field at its default: counts and the duration at zero, dates at
        /// default(DateTimeOffset), and the group id and group reference null.
        /// </summary>
        public DesktopOSDesktopSummary()
        {
    	}
        /// <summary>
        /// Takes every non-nullable scalar as a parameter, so a caller cannot leave one out. The
        /// object initializer runs the property setters after the empty constructor, which has the
        /// same effect as assigning each property one by one. DesktopGroupId and DesktopGroup come
        /// back null.
        /// </summary>
        public static DesktopOSDesktopSummary CreateDesktopOSDesktopSummary(long ID, System.DateTimeOffset summaryDate, int peakConcurrentInstanceCount, double totalUsageDuration, int totalLaunchesCount, int startingInstanceCount, int granularity, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        { 
    		return new DesktopOSDesktopSummary()
            {
                Id = ID
                    ,SummaryDate = summaryDate
                    ,PeakConcurrentInstanceCount = peakConcurrentInstanceCount
                    ,TotalUsageDuration = totalUsageDuration
                    ,TotalLaunchesCount = totalLaunchesCount
                    ,StartingInstanceCount = startingInstanceCount
                    ,Granularity = granularity
                    ,CreatedDate = createdDate
                    ,ModifiedDate = modifiedDate
            };
        }
        public long Id 
        { 
            get { return this._id; }
            set { this._id = value; }
        }
    
        public System.DateTimeOffset SummaryDate 
        { 
            get { return this._summaryDate; }
            set { this._summaryDate = value; }
        }
    
        public System.Nullable<System.Guid> DesktopGroupId 
        { 
            get { return this._desktopGroupId; }
            set { this._desktopGroupId = value; }
        }
    
        public int PeakConcurrentInstanceCount 
        { 
            get { return this._peakConcurrentInstanceCount; }
            set { this._peakConcurrentInstanceCount = value; }
        }
    
        public double TotalUsageDuration 
        { 
            get { return this._totalUsageDuration; }
            set { this._totalUsageDuration = value; }
        }
    
        public int TotalLaunchesCount 
        { 
            get { return this._totalLaunchesCount; }
            set { this._totalLaunchesCount = value; }
        }
    
        public int StartingInstanceCount 
        { 
            get { return this._startingInstanceCount; }
            set { this._startingInstanceCount = value; }
        }
    
        public int Granularity 
        { 
            get { return this._granularity; }
            set { this._granularity = value; }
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
        /// Not linked to DesktopGroupId: setting one leaves the other unchanged, so the two can
        /// disagree unless the caller sets both.
        /// </summary>
        public DesktopGroup DesktopGroup
        {
            get { return this._desktopGroup; }
            set { this._desktopGroup = value; }
        }
    }
}
