/*
 * Holds one delivery group as a plain bag of public read-write properties, so a deserializer or a
 * caller can fill or adjust any field directly. IsMultiSession is the only logic. It reads
 * SessionSupport, which may hold either a word or a number. The counters after the marked section
 * start at zero and stay there until something assigns them.
 */
using System;
using CommonLibrary.CommonClass;

namespace XenDesktopMonitor.Internal.RestApi.Model
{
    public class DeliveryGroup
    {
        public string Id { get; set; }
        public int Uid { get; set; }
        public string Uuid { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public bool InMaintenanceMode { get; set; }
        public string DeliveryKind { get; set; }
        public string DesktopKind { get; set; }
        public int DesktopsFaulted { get; set; }
        public string MinimumFunctionalLevel { get; set; }
        public int TotalApplications { get; set; }
        public int TotalDesktops { get; set; }
        public int DesktopsAvailable { get; set; }
        public int DesktopsUnregistered { get; set; }
        public int SessionCount { get; set; }
        public int DesktopsDisconnected { get; set; }
        public string SessionSupport { get; set; }
        public bool IsRemotePC { get; set; }
        public bool HasBeenPromoted { get; set; }
        public string HasBeenPromotedFrom { get; set; }
        public bool CloudLibraryManaged { get; set; }
        public string AppDNAState { get; set; }
        public string CustomerId { get; set; }
        public string SiteId { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool RequireUserHomeZone { get; set; }
        public bool IsBroken { get; set; }
        public string[] Delivering { get; set; }

        public bool IsMultiSession()
        {
            // A null SessionSupport becomes an empty string, so it yields false. Lowercasing makes
            // the match case-insensitive, so "MultiSession" and "MULTISESSION" both match.
            var sessionSupport = (SessionSupport ?? string.Empty).ToLower();
            // Accepts the text form or the numeric form "1". Any other value, such as
            // "SingleSession", "0" or "", returns false.
            if (sessionSupport == "multisession" || sessionSupport == "1")
            {
                return true;
            }
            return false;
        }

        //custom set time data
        public int FailedSessions { get; set; }
        /// <summary>
        /// Like the other counters in this section, this is an int that defaults to 0. Nothing in
        /// this class computes it from the fields above.
        /// </summary>
        public int PublishedDesktopsInUse { get; set; }
        public int ApplicationInstanceCount { get; set; }
        public int AvaialableMachineCount { get; set; }
        public int DistinctCountApplicationInUse { get; set; }
        public int ComputerCount { get; set; }
        public int DistinctCountPublishedApplications { get; set; }
        public int UserSessions { get; set; }
        

        //other
        public int PreparingDesktops { get; set; }
        /// <summary>
        /// Also 0 until set. This class does not derive it from DesktopsUnregistered or any other
        /// count.
        /// </summary>
        public int NeverRegisteredDesktops { get; set; }
    }
}
