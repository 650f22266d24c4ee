/*
 * Keeps two in-memory stores of error records, both guarded by one lock. General errors are keyed
 * by a generated Guid, and a description index rejects duplicate descriptions. Sync errors are
 * grouped by a credential key, with at most one record per error status. Each add builds an
 * ErrorInfo stamped with UTC time, stores it and then calls the virtual OnError hook; the general
 * path can also pass the description to an event-log callback. Removal works by ID, by status, or
 * by key and status, and GetErrorsByType merges matches from both stores into one list.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    public class ErrorsBuffer : IErrorBuffer
    {

        /// <summary>
        /// Le point synchronisation
        /// </summary>
        protected object syncRoot = new Object();

        /// <summary>
        /// La table contenant les erreurs
        /// </summary>
        protected SynchronizedDictionary<Guid, ErrorInfo> Errors;

        /// <summary>
        /// Sync errors per credential key, where each inner table holds one ErrorInfo for each
        /// eErrorStatus.
        /// </summary>
        protected SynchronizedDictionary<string, SynchronizedDictionary<eErrorStatus,ErrorInfo>> SyncConfigErrors;

        /// <summary>
        /// Table d'index
        /// </summary>
        protected SynchronizedDictionary<string, string> ErrorsIndex;

        /// <summary>
        /// Constructeur
        /// </summary>
        public ErrorsBuffer()
        {
            Errors = new SynchronizedDictionary<Guid, ErrorInfo>();
            ErrorsIndex = new SynchronizedDictionary<string, string>();
            SyncConfigErrors = new SynchronizedDictionary<string, SynchronizedDictionary<eErrorStatus, ErrorInfo>>();
        }

        /// <summary>
        /// Ajout d'une erreur à la table
        /// </summary>
        public ErrorInfo AddError(eErrorStatus errType, string sTitle, string sDescription, ErrorLevel errLevel, int eventId = 1101, System.Diagnostics.EventLogEntryType elType = System.Diagnostics.EventLogEntryType.Error, Action<string, EventLogEntryType, int> reportToEventLog = null)
        {
            // Holding syncRoot makes the duplicate check and both inserts a single step, so two
            // threads adding the same description cannot both pass the check.
            lock (syncRoot)
            {
                // An indexed description means an equal error is already stored, so the caller
                // gets null and nothing is recorded, logged or signalled.
                if (ErrorsIndex.ContainsKey(sDescription))
                    return null;

                ErrorInfo err = new ErrorInfo()
                {
                    ID = Guid.NewGuid(),
                    ErrType = errType,
                    ErrorTime = DateTime.UtcNow,
                    Title = sTitle,
                    Description = sDescription,
                    ErrorLevel = errLevel
                    
                };
                Errors[err.ID] = err;
                // The index maps each description to itself and is used only as a set; the removal
                // methods delete it together with the entry so the description can be added again.
                ErrorsIndex[err.Description] = err.Description;
                // OnError runs inside the lock, so an override must not wait on another thread
                // that takes syncRoot.
                OnError(err);

                // With no callback the error is only buffered and nothing is written to the event
                // log.
                if (reportToEventLog != null)
                {
                    reportToEventLog(err.Description, elType, eventId);
                }
                   
                return err;
            }

        }

        /// <summary>
        /// Empty here; both add methods call it after the error has been built, so a subclass can
        /// react to new errors.
        /// </summary>
        protected virtual void OnError(ErrorInfo err)
        {

        }

        public void AddSyncError(string credsKey, eErrorStatus errType, ErrorLevel errorLevel, string title, string description)
        {
            lock(syncRoot)
            {
                ErrorInfo err = new ErrorInfo()
                {
                    ID = Guid.NewGuid(),
                    ErrType = errType,
                    ErrorTime = DateTime.UtcNow,
                    Title = title,
                    Description = description,
                    ErrorLevel = errorLevel
                };

                // The inner table is created on the first error for a key.
                if (!SyncConfigErrors.ContainsKey(credsKey))
                    SyncConfigErrors[credsKey] = new SynchronizedDictionary<eErrorStatus, ErrorInfo>();

                // Only the first error for each key and status pair is kept, and a later one is
                // dropped, yet OnError below still receives it.
                if(!SyncConfigErrors[credsKey].ContainsKey(errType))
                    SyncConfigErrors[credsKey].Add(errType, err);

                OnError(err);
            }
        }

        public void RemoveSyncError(string credsKey, eErrorStatus errType)
        {
            lock(syncRoot)
            {
                SynchronizedDictionary<eErrorStatus, ErrorInfo> errDict = null;
                if (SyncConfigErrors.TryGetValue(credsKey, out errDict))
                {
                    if (errDict.ContainsKey(errType))
                        errDict.Remove(errType);

                    // Dropping the key once its last status is gone keeps SyncConfigErrors free of
                    // empty tables.
                    if (errDict.Count == 0)
                        SyncConfigErrors.Remove(credsKey);
                }
            }
        }

        public void RemoveSyncErrorByType(eErrorStatus errType)
        {
            lock(syncRoot)
            {
                // Keys are collected first because removing entries while the tables are being
                // enumerated would break the foreach.
                List<string> errDictToRemove = new List<string>();
                foreach(var errDict in SyncConfigErrors)
                {
                    foreach(var err in errDict.Value)
                    {
                        if (err.Value.ErrType == errType)
                            errDictToRemove.Add(errDict.Key);
                    }
                }

                foreach(string errDict in errDictToRemove)
                {
                    SyncConfigErrors[errDict].Remove(errType);
                }
            }
        }

        /// <summary>
        /// Ajout d'une erreur à la table
        /// </summary>
        public ErrorInfo AddError(eErrorStatus errType, string sTitle, string sDescription)
        {
            // Uses level Error, event id 1101 and the Error entry type, with no callback, so this
            // overload never reaches the event log.
            return AddError(errType, sTitle, sDescription, ErrorLevel.Error, 1101);
        }

        /// <summary>
        /// Suppression par ID
        /// </summary>
        public void RemoveByID(Guid gID)
        {
            lock (syncRoot)
            {
                ErrorInfo err = null;
                // The description is read from the stored record, so the index entry removed is
                // the one that was added for it.
                if (Errors.TryGetValue(gID, out err))
                {
                    Errors.Remove(gID);
                    ErrorsIndex.Remove(err.Description);
                }

            }
        }

        /// <summary>
        /// Suppression par type
        /// </summary>
        public void RemoveByType(eErrorStatus errType)
        {
            lock (syncRoot)
            {
                // Matches are gathered before any removal so that Errors is not changed during its
                // own enumeration.
                List<ErrorInfo> loToBeRemoved = new List<ErrorInfo>();
                foreach (KeyValuePair<Guid, ErrorInfo> kvp in Errors)
                {
                    if (kvp.Value.ErrType == errType)
                    {
                        loToBeRemoved.Add(kvp.Value);

                    }

                }
                foreach (ErrorInfo err in loToBeRemoved)
                {
                    Errors.Remove(err.ID);
                    ErrorsIndex.Remove(err.Description);
                }
            }

        }

        /// <summary>
        /// Retourne une liste d'erreurs selon le type
        /// </summary>
        public List<ErrorInfo> GetErrorsByType(eErrorStatus errType)
        {
            lock (syncRoot)
            {
                List<ErrorInfo> loResult = new List<ErrorInfo>();
                foreach (KeyValuePair<Guid, ErrorInfo> kvp in Errors)
                {
                    if (kvp.Value.ErrType == errType)
                    {
                        loResult.Add(kvp.Value);

                    }
                }

                // Each key adds at most one sync error for the status; for example, two general
                // matches plus keys A and B holding the status give four items.
                foreach(var errorDict in SyncConfigErrors)
                {
                    if(errorDict.Value.ContainsKey(errType))
                    {
                        loResult.Add(errorDict.Value[errType]);
                    }
                }

                return loResult;
            }
        }
    }



}
