/*
 * Gives callers one entry point for moving SF sync data in and out of SQL. Every public operation
 * builds a fresh SFDBHelper from SQLConnectionString, makes one matching call on it, and routes
 * any exception to the Windows event log. The Create, Update, Convert and Write methods return
 * nothing and swallow failures after logging, so a caller cannot tell from the call whether the
 * write happened. The Get methods log and then rethrow the error wrapped in a new Exception, so
 * callers must handle failures there. No helper or connection is kept between calls; the only
 * shared state is the connection string fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using SFManager.Shared.DBHelper;
using SFManager.Shared.DataContracts;
using CalnoRix.General;
using SFDataContracts;

namespace SFManager.Shared
{
    public class SalesForceManager
    {
        public const string CONST_ConvertLead_Failed = "ConvertLead_Failed"; 

        /// <summary>
        /// Source name for every event log write, and both source and log name in
        /// CreateLogIfNotExist. The two uses must stay the same string for entries to land in the
        /// log that method creates.
        /// </summary>
        private const string CONST_EventLogName = "ZalriVio_UserManagment";   
        private string _SQLConnectionString;

        /// <summary>
        /// A null value is allowed and makes the SQLConnectionString getter read the app setting of
        /// that name on each access. An empty string is kept as given and does not trigger that
        /// fallback.
        /// </summary>
        public SalesForceManager(string sSQLConnectionString)
        {
            _SQLConnectionString = sSQLConnectionString;
        }

        public string SQLConnectionString
        {
            get
            {
                try
                {
                    // Checked on every read. Each public method reads the property once, when it
                    // builds its helper.
                    if (_SQLConnectionString == null)
                    {
                        return Convert.ToString(ConfigurationManager.AppSettings["SQLConnectionString"]);
                    }
                    return _SQLConnectionString;

                }
                catch (Exception exp)
                {
                    // The original exception stays as InnerException. In the void methods this
                    // exception is caught and logged just like a database error, because the
                    // property is read inside their try blocks.
                    throw new Exception("Error during get SQLConnectionString", exp);
                }
            }
        }

        /// <summary>
        /// Write-style methods like this one share a shape: a new helper per call and one helper
        /// call. On failure they write a log entry with an event id from SFEvent, after which
        /// control returns normally to the caller.
        /// </summary>
        public void CreateLead(CreateLeadRequest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.CreateLead(request);
            }
            catch (Exception exp)
            {
                // Only logging happens here, not a rethrow, so a failed insert looks the same to
                // the caller as a successful one.
                WriteEventLogEntry(exp, SFEvent.CreateLead);
            }
        }

        public void CreateOrUpdateAccount(CreateAccountResquest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.CreateOrUpdateAccount(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.CreateOrUpdateAccount);
            }
        }

        public void CreateOrUpdateContact(CreateContactRequest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.CreateOrUpdateContact(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.CreateOrUpdateContact);
            }
        }

        public void CreateEnvMemberConnection(CreateEnvMemberConnectionRequest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.CreateEnvMemberConnection(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.CreateEnvMemberConnection);
            }
        }

        public void CreateOrUpdateEnvLicense(CreateLicenseRequest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.CreateOrUpdateEnvLicense(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.CreateOrUpdateEnvLicense);
            }
        }

        /// <summary>
        /// Unlike the request types of the other create methods, a task is passed as the same
        /// TaskInfo type that GetTasksForSF returns inside TasksForSFResponse.
        /// </summary>
        public void CreateTask(TaskInfo request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);
                oSFDBHelper.CreateTask(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.CreateTask);
            }
        }

        public void ConvertLead(ConvertLeadRequest request)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.ConvertLead(request);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.ConvertLead);
            }
        }

        /// <summary>
        /// Read methods follow a second shape. The failure is logged first, then rethrown wrapped
        /// with a message naming the data set, so both the event log and the caller see it.
        /// </summary>
        public LeadsForSFResponse GetLeadsForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetLeadsForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetLeadsForSF);
                // The caller gets no partial result: the return only happens if the helper call
                // succeeds, and otherwise the original error travels as InnerException.
                throw new Exception("Error during get leads for Sales Force.", exp);
            }
        }

        public AccountsForSFResponse GetAccountsForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetAccountsForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetAccountsForSF);
                throw new Exception("Error during get accounts for Sales Force.", exp);
            }
        }

        public ContactsForSFResponse GetContactsForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetContactsForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetContactsForSF);
                throw new Exception("Error during get contacts for Sales Force.", exp);
            }
        }

        public GetEnvMembersResponse GetEnvMembersForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetEnvMembersForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetEnvMembersForSF);
                throw new Exception("Error during get environment user connections for Sales Force.", exp);
            }
        }

        /// <summary>
        /// Returns the GetUsageResponse defined in this project; its UsageList rows are the same
        /// UsageInfo type that WriteUsageResults accepts.
        /// </summary>
        public GetUsageResponse GetUsageForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetUsageForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetUsageForSF);
                throw new Exception("Error during get usage for Sales Force.", exp);
            }
        }

        public GetLicensesResponse GetLicensesForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetLicensesForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetLicensesForSF);
                throw new Exception("Error during get licenses for Sales Force.", exp);
            }
        }

        public TasksForSFResponse GetTasksForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetTasksForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetTasksForSF);
                throw new Exception("Error during get tasks for Sales Force.", exp);
            }
        }

        public ConvertLeadsResponse GetConvertLeadsForSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetConvertLeadsForSF();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetConvertLeadsForSF);
                throw new Exception("Error during get leads to convert for Sales Force.", exp);
            }
        }
        /// <summary>
        /// The public name ends in SF but the helper method it calls,
        /// GetActivityGradeForOpportunities, does not. The result is a CheckInStatisticsCollection,
        /// and WriteOpportunities takes a list of CheckInStatistics.
        /// </summary>
        public CheckInStatisticsCollection GetActivityGradeForOpportunitiesSF()
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                return oSFDBHelper.GetActivityGradeForOpportunities();
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.GetActivityGradeForOpportunitiesSF);
                throw new Exception("Error during get activity grades for relevant opprtunities for Sales Force.", exp);
            }
        }

        /// <summary>
        /// Takes Guid and SF id pairs. The list, empty or null included, is passed on to the helper
        /// unchanged, and any exception that results is only logged.
        /// </summary>
        public void UpdateSFEnvIds(List<ADGuidAndSFId> NewObjects)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.UpdateSFEnvIds(NewObjects);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.UpdateSFEnvIds);
            }
        }

        public void UpdateSFUsersIds(List<ADGuidAndSFId> NewObjects)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.UpdateSFUsersIds(NewObjects);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.UpdateSFUsersIds);
            }
        }

        /// <summary>
        /// Result writers from here down pass each list whole to the helper in one call. Any
        /// exception is therefore logged once under this method's event id, whichever row it came
        /// from.
        /// </summary>
        public void WriteResultAccounts(List<AccountInfo> FailedRows)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteResultAccounts(FailedRows);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteFailedAccounts);
            }
        }

        public void WriteResultContacts(List<ContactInfo> FailedRows)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteResultContacts(FailedRows);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteFailedContacts);
            }
        }

        /// <summary>
        /// The fetch and the write of environment member data each go through their own fresh
        /// helper, so nothing carries over between them except what the database holds.
        /// </summary>
        public void WriteEnvMembersResults(List<EnvMemberInfo> envMembersResults)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);
                oSFDBHelper.WriteEnvMembersResults(envMembersResults);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteEnvMembersResults);
            }
        }

        public void WriteUsageResults(List<UsageInfo> usagesAfterUpdate)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteUsageResults(usagesAfterUpdate);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteUsageResults);
            }
        }

        public void WriteLeadsResults(List<LeadInfo> leads)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteLeadsResults(leads);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteLeadsResults);
            }
        }

        public void WriteConvertLeadsFailed(List<LeadConvertToAccount> converFailed)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteConvertLeadsFailed(converFailed);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteConvertLeadsFailed);
            }
        }
        public void WriteConvertLeadsToContactFailed(List<LeadConvertToContact> converFailed)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteConvertLeadsToContactFailed(converFailed);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteConvertLeadsFailed);
            }
        }

        public void WriteFailedLicenses(List<LicenseInfo> FailedRows)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteFailedLicenses(FailedRows);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteFailedLicenses);
            }
        }

        public void WriteTasksResults(List<TaskInfo> results)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteTasksResults(results);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.UpdateSFUsersIds);
            }
        }
        public void WriteConvertLeadsResults(List<ConvertLeadRequest> leadsToConvert)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteConvertLeadsResults(leadsToConvert);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteConvertLeadsResults);
            }
        }
        public void WriteOpportunities(List<CheckInStatistics> envOpp)
        {
            try
            {
                SFDBHelper oSFDBHelper = new SFDBHelper(SQLConnectionString);

                oSFDBHelper.WriteOpportunities(envOpp);
            }
            catch (Exception exp)
            {
                WriteEventLogEntry(exp, SFEvent.WriteOpportunities);
            }
        }

        /// <summary>
        /// Overload that takes ready-made text and an entry type. The exception overload below
        /// always writes type Error with the text from sxDebug.GetRecursiveException.
        /// </summary>
        private void WriteEventLogEntry(string msg, EventLogEntryType eType, SFEvent eSFEvent)
        {
            try
            {
                // The SFEvent value becomes the numeric event id, so each operation's entries can
                // be filtered in the log by that id.
                EventLog.WriteEntry(CONST_EventLogName, msg, eType, (int)eSFEvent);
            }
            catch (Exception exp)
            {
                // A failed log write must not throw, because these methods run inside catch blocks
                // and an exception here would escape the calling method. It goes to Trace instead.
                Trace.WriteLine("Error during WriteErrorEventLogEntry. " + sxDebug.GetRecursiveException(exp));
            }
        }

        private void WriteEventLogEntry(Exception exp, SFEvent eSFEvent)
        {
            try
            {
                // Entries written here are always of type Error, with the text returned by
                // sxDebug.GetRecursiveException for the caught exception.
                EventLog.WriteEntry(CONST_EventLogName, sxDebug.GetRecursiveException(exp), EventLogEntryType.Error, (int)eSFEvent);
            }
            catch (Exception expc)
            {
                Trace.WriteLine("Error during WriteErrorEventLogEntry. " + sxDebug.GetRecursiveException(expc));
            }
        }

        /// <summary>
        /// Registers CONST_EventLogName as an event source in a log of the same name when no such
        /// log exists. Creating a source needs administrative rights, and any failure, including
        /// that one, only goes to Trace.
        /// </summary>
        private void CreateLogIfNotExist()
        {
            try
            {
                // EventLog.Exists checks for a log, not a source, so a source already registered
                // under another log is not detected here.
                if (!EventLog.Exists(CONST_EventLogName))
                {
                    Trace.WriteLine("Log ZalriVio_UserManagment is not exist. creating log....");
                    EventLog.CreateEventSource(CONST_EventLogName, CONST_EventLogName);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine("Error during create log in SFManager" + sxDebug.GetRecursiveException(exp));
            }
        }
    }
}
