/*
 * Event data for a change to a shared script-based action version. It carries the version, the
 * repository and the update type. Add, metadata, script and status checks use a bitwise test, so
 * one update type can report more than one kind. Unload needs an exact match, and revoke holds
 * only for a status update on a revoked version.
 */
using System;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;

namespace CalnoRix.ZalriVio.Store
{
    public class SharedVersionUpdateEvenArgs : EventArgs
    {
        public SBAVersionUpdateType UpdateType { get; private set; }
        public RepositoryBase Repository { get; private set; }
        public SBAVersion SBAVersion { get; private set; }

        public SharedVersionUpdateEvenArgs(SBAVersion version, RepositoryBase repository, SBAVersionUpdateType type)
        {
            SBAVersion = version;
            Repository = repository;
            UpdateType = type;
        }

        public bool IsAddUpdate { get { return IsUpdateType(SBAVersionUpdateType.Add); } }
        public bool IsMetaDataUpdate { get { return IsUpdateType(SBAVersionUpdateType.MetaData); } } 
        public bool IsScriptUpdate { get { return IsUpdateType(SBAVersionUpdateType.Script); } }
        public bool IsStatusUpdate { get { return IsUpdateType(SBAVersionUpdateType.Status); } }
        /// <summary>
        /// Unlike the other checks, this uses equality, so it is true only when UpdateType is
        /// exactly Unload.
        /// </summary>
        public bool IsUnloadUpdate { get { return UpdateType == SBAVersionUpdateType.Unload; } }
        public bool IsRevokeUpdate
        {
            // Uses the version's own IsRevoked, so a status update on a version that is not
            // revoked returns false.
            get { return IsStatusUpdate && SBAVersion.IsRevoked; }
        }

        private bool IsUpdateType(SBAVersionUpdateType type)
        {
            // True when UpdateType shares any bit with type. If UpdateType combines MetaData and
            // Script, then both IsMetaDataUpdate and IsScriptUpdate are true.
            return (UpdateType & type) != 0;
        }
    }
} 
