/*
 * Decides whether a session's organization upload mode permits a given activity type. It builds
 * the set of activity types for the mode and checks membership; Dual covers both Packets and
 * Streaming.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using UserManagement.DataContracts.Organization;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class SesssionActivityValidator
    {
        public bool ContainsActivity(ZalriVioSession session, ActivityTypes activity)
        {
            var uploadMode = session.OrganizationContext.OrgInfo.UploadMode;
            var uploadModes = getUploadModes(uploadMode);
            return uploadModes.Contains(activity);
        }

        /// <summary>
        /// Any mode without a case yields an empty set, so ContainsActivity returns false. Example:
        /// Dual with Packets gives true; Packets with Streaming gives false.
        /// </summary>
        private HashSet<ActivityTypes> getUploadModes(UploadModes uploadMode)
        {
            var modes = new HashSet<ActivityTypes>();

            switch (uploadMode)
            {
                case UploadModes.Packets:
                    modes.AddMany(new[] { ActivityTypes.Packets });
                    break;
                case UploadModes.Streaming:
                    modes.AddMany(new[] { ActivityTypes.Streaming });
                    break;
                case UploadModes.Dual:
                    modes.AddMany(new[] { ActivityTypes.Streaming, ActivityTypes.Packets });
                    break;
            }

            return modes;
        }
    }
}
