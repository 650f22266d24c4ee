/*
 * Moves records between this program and a SQL Server database only through named stored
 * procedures, using one connection string per SFDBHelper instance. CreateLead, ConvertLead,
 * CreateTask, CreateEnvMemberConnection and the CreateOrUpdate methods each turn one request
 * object into typed input parameters and run a procedure whose scalar result is discarded. The Get
 * methods run a parameterless procedure and copy each row of its first result table into a
 * data-contract object, replacing DBNull with fixed defaults. The Write methods and
 * UpdateSFEnvIds/UpdateSFUsersIds send a whole list back as one XML string built by GetXml. Every
 * public method rethrows any failure as a new Exception that keeps the original as its
 * InnerException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.DataBase;
using LibDBManager;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using SFManager.Shared.DataContracts;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;
using System.IO;
using SFDataContracts;
using System.Diagnostics;

namespace SFManager.Shared.DBHelper
{
    /// <summary>
    /// Holds no state except the connection string, which is set once in the constructor and never
    /// changed. Each database call below gets a fresh sxDBAccess from DBAccessFactory and disposes
    /// it in a using block, so no connection object outlives a single method call.
    /// </summary>
    public class SFDBHelper
    {
        /// <summary>
        /// Connection string handed to DBAccessFactory.GetDBAccess on every call; it is read-only
        /// after construction.
        /// </summary>
        private string _sConnectionString;

        /// <summary>
        /// Stores the string without checking it, so a null or malformed connection string only
        /// fails later, when the first method asks the factory for an sxDBAccess and the wrapped
        /// exception comes out of that method.
        /// </summary>
        public SFDBHelper(string sConnectionString)
        {
            _sConnectionString = sConnectionString;
        }

        /// <summary>
        /// Sends one lead to SP_SF_CreateOrUpdateLead as eighteen named input parameters built from
        /// the request. Nothing is returned; a failure in building parameters, connecting or
        /// executing is wrapped with a CreateLead message.
        /// </summary>
        public void CreateLead(CreateLeadRequest request)
        {
            try
            {
                // The parameter list is filled inside the using block and handed to ExecSPScalar.
                // Each name given to CreateParam must match a parameter of the stored procedure,
                // and the eDBFieldType picks the SQL type used for that value.
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateOrUpdateLead";
                    // DRGuid goes as a GUID parameter and DRID as an Integer, so the request must
                    // supply values of those kinds. GetLeadsForSF reads the same two columns back
                    // as Guid and int.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DRGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.DRGuid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DRID", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.DRID));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Email", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Email));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ProductCode", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.ProductCode));
                    // DownloadTime passes through GetSqlDateTime first. A DateTime.MinValue,
                    // DateTime.MaxValue or null there reaches the procedure as SQL NULL, not as an
                    // out-of-range date.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DownloadTime", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.DownloadTime)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DownloadCount", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.DownloadCount));
                    // The five Utm_ values are passed as NVarChar, with Utm_campign spelled as the
                    // procedure and LeadInfo expect; renaming it here alone would break the
                    // binding to the procedure parameter.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Utm_term", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Utm_term));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Utm_campign", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Utm_campign));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Utm_source", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Utm_source));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Utm_content", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Utm_content));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Utm_medium", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Utm_medium));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SourceIPAddress", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SourceIPAddress));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFObjectId));
                    // CreateNew is always true for leads, whatever the request holds; the other
                    // CreateOrUpdate methods take CreateNew from their request instead.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreateNew", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, true));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "City", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.City));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Country", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Country));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CompanyName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.CompanyName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "InternetNetworkName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.InternetNetworkName));
                  
                    // The scalar the procedure returns is not used, so the call is only for its
                    // side effects in the database.
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                // The new Exception keeps the original as InnerException; callers see this message
                // first and must look inside for the database error.
                throw new Exception("Error during CreateLead in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Sends one account to SP_SF_CreateOrUpdateAccount. The flag CreateNew comes from the
        /// request, so the caller decides between a new row and an update of an existing one.
        /// </summary>
        public void CreateOrUpdateAccount(CreateAccountResquest request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateOrUpdateAccount";
                    // EnvGuid is the only GUID parameter here; the account is identified to the
                    // procedure by it together with DRID and SFObjectId.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.EnvGuid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "AccountName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.AccountName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DRID", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.DRID));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "OrgsList", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.OrgsList));
                    // WhenCreated, ExpirationDate and TrialExpirationDate all go through
                    // GetSqlDateTime, so an unset date held as DateTime.MinValue is stored as NULL
                    // rather than making SqlDateTime throw.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "WhenCreated", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.WhenCreated)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ExpirationDate", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.ExpirationDate)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "TrialExpirationDate", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.TrialExpirationDate)));
                    // IsLimitByCUUSers and EnforceSingleNTAccountPerUserEnv go as Boolean
                    // parameters, matching the bit-style columns GetAccountsForSF reads back with
                    // Convert.ToBoolean.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "IsLimitByCUUSers", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.IsLimitByCUUSers));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnforceSingleNTAccountPerUserEnv", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.EnforceSingleNTAccountPerUserEnv));
                    // The five usage counters are sent as Integer values as they stand;
                    // GetAccountsForSF later turns a NULL in these columns into -1, so a -1 read
                    // back may mean the column was empty.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LogonCount", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.LogonCount));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ApplicationUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.ApplicationUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "TotalUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.TotalUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ForegroundUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.ForegroundUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "IdleUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.IdleUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFObjectId));
                    // CreateNew is taken from the request, unlike CreateLead where it is fixed to
                    // true.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreateNew", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.CreateNew));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateOrUpdateAccount in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Sends one contact to SP_SF_CreateOrUpdateContact, with UserGuid and EnvGuid as GUID
        /// parameters and the rest as strings, dates, flags and counters.
        /// </summary>
        public void CreateOrUpdateContact(CreateContactRequest request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateOrUpdateContact";
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "UserGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.UserGuid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "sAMAccountName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.sAMAccountName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "FirstName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.FirstName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LastName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LastName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Email", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Email));
                    // WhenCreated and UnsubscribeDate both pass through GetSqlDateTime, so a
                    // contact that never unsubscribed can carry DateTime.MinValue or null and
                    // still be stored as NULL.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "WhenCreated", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.WhenCreated)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreationIP", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.CreationIP));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LastVersion", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LastVersion));
                    // IsOfflineFileGenerated is sent as Boolean; GetContactsForSF reads it back
                    // with a false default when the column is NULL.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "IsOfflineFileGenerated", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.IsOfflineFileGenerated));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "UnsubscribeDate", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.UnsubscribeDate)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LogonCount", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.LogonCount));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ApplicationUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.ApplicationUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "TotalUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.TotalUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ForegroundUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.ForegroundUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "IdleUsageTime", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.IdleUsageTime));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFObjectId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreateNew", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.CreateNew));
                    // EnvGuid links the contact to an environment; it comes last in the list but
                    // is sent by name like every other parameter.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.EnvGuid));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateOrUpdateContact in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Records a link between a user and an environment through
        /// SP_SF_CreateEnvMemberConnection. UserGuid and EnvGuid are GUIDs, and the three SF
        /// identifiers go as strings.
        /// </summary>
        public void CreateEnvMemberConnection(CreateEnvMemberConnectionRequest request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateEnvMemberConnection";
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "UserGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.UserGuid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.EnvGuid));
                    // SFEnvId, SFUserId and SFEnvUserId are the same three string columns that
                    // GetEnvMembersForSF reads back into EnvMemberInfo.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFEnvId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFEnvId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFUserId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFUserId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFEnvUserId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFEnvUserId));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateEnvMemberConnection in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Sends one license row to SP_SF_CreateOrUpdateLicense. The request uses the names
        /// Env_Guid and LicenseId, both sent as GUIDs.
        /// </summary>
        public void CreateOrUpdateEnvLicense(CreateLicenseRequest request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateOrUpdateLicense";
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Env_Guid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.Env_Guid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LicenseId", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.LicenseId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFEnvId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFEnvId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LicenseClass", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LicenseClass));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LicenseVersion", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LicenseVersion));
                    // Quantity and SessionsLimit are sent as Integer; GetLicensesForSF turns NULL
                    // in these columns into 0.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Quantity", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.Quantity));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SessionsLimit", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.SessionsLimit));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "WhenExpires", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, request.WhenExpires));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "City", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.City));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Country", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Country));
                    // The contact details (postal address, email, names, state, phone and zip) are
                    // passed as NVarChar strings without any checks here.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "HomePostalAddress", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.HomePostalAddress));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Email", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Email));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "FirstName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.FirstName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LastName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LastName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "State", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.State));
                    // SubscriptionFee and TotalAmmount are sent as Integer, so the request holds
                    // them as whole numbers; the spelling TotalAmmount must match the procedure
                    // parameter and the LicenseInfo property.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SubscriptionFee", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.SubscriptionFee));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "TelephoneNumber", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.TelephoneNumber));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "TotalAmmount", eDBFieldType.Integer, System.Data.ParameterDirection.Input, request.TotalAmmount));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Zip", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Zip));
                    // CreateNew and SFObjectId come from the request; both are read back by
                    // GetLicensesForSF with false and null as their NULL defaults.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreateNew", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.CreateNew));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "SFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.SFObjectId));


                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateOrUpdateEnvLicense in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Queues one task through SP_SF_CreateTask. EnvId and UserId go as GUIDs while AccountId
        /// and ContactId go as strings.
        /// </summary>
        public void CreateTask(TaskInfo request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateTask";
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvId", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.EnvId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "AccountId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.AccountId));
                    // CreationDate passes through GetSqlDateTime, so DateTime.MinValue,
                    // DateTime.MaxValue or null become SQL NULL.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "CreationDate", eDBFieldType.DateTime, System.Data.ParameterDirection.Input, GetSqlDateTime(request.CreationDate)));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Description", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Description));
                    // IsClosed is sent as Boolean; GetTasksForSF reads it back with false when the
                    // column is NULL.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "IsClosed", eDBFieldType.Boolean, System.Data.ParameterDirection.Input, request.IsClosed));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "Subject", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.Subject));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "UserId", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.UserId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ContactId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.ContactId));
                    // TaskInfo serves as the request here and also as the row type returned by
                    // GetTasksForSF and sent by WriteTasksResults.
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateTask in SFDBHelper.", ex);
            }
        }

        /// <summary>
        /// Queues a lead conversion through SP_SF_CreateConvertLeadRequest with the SF object ids
        /// of the account, contact and lead, the environment, the user and DRID.
        /// </summary>
        public void ConvertLead(ConvertLeadRequest request)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_CreateConvertLeadRequest";
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "AccountSFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.AccountSFObjectId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "ContactSFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.ContactSFObjectId));
                    // DRID is a string on ConvertLeadRequest and is sent as NVarChar here, unlike
                    // CreateLead and CreateOrUpdateAccount which send DRID as Integer.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "DRID", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.DRID));
                    // EnvGuid and UserGuid go as GUID parameters; GetConvertLeadsForSF reads them
                    // back with Guid.Empty when NULL.
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.EnvGuid));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "EnvName", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.EnvName));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "LeadSFObjectId", eDBFieldType.NVarChar, System.Data.ParameterDirection.Input, request.LeadSFObjectId));
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "UserGuid", eDBFieldType.GUID, System.Data.ParameterDirection.Input, request.UserGuid));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error during CreateTask in SFDBHelper.", ex);
            }
        }


        /// <summary>
        /// Reads the account rows pending for SF from SP_SF_GetAccountsForSF and returns them as
        /// AccountInfo objects in response.Accounts. The procedure takes no parameters, and only
        /// the first result table is read.
        /// </summary>
        public AccountsForSFResponse GetAccountsForSF()
        {
            try
            {
                // The response is created before the query so the empty case can return it as
                // built by its constructor.
                AccountsForSFResponse response = new AccountsForSFResponse();
                // Stays empty; GetDataSet still takes a parameter list even when the procedure
                // needs none.
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetAccountsForSF";
                    // The DataSet is filled by GetDataSet inside the using block, so it holds all
                    // rows before the access object is disposed. If it comes back with no table,
                    // Tables[0] throws and the catch wraps that.
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // With zero rows the method writes a trace line and returns at once, leaving
                    // response.Accounts with no items; callers get an empty list, not null.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetAccountsForSF return null");
                        return response;
                    }

                    AccountInfo item;
                    // Each row maps to one new AccountInfo. Every column name used below must
                    // exist in the result set, since DataRow's string indexer throws
                    // ArgumentException for an unknown column.
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new AccountInfo();
                        // Each field uses the same pattern: DBNull gives a fixed default, anything
                        // else goes through Convert. For example a NULL CreateNew becomes false
                        // and a stored 1 becomes true.
                        item.CreateNew = row["CreateNew"] == DBNull.Value ? false : Convert.ToBoolean(row["CreateNew"]);
                        item.AccountName = row["AccountName"] == DBNull.Value ? null : Convert.ToString(row["AccountName"]);
                        item.DRID = row["DRID"] == DBNull.Value ? 0 : Convert.ToInt32(row["DRID"]);
                        item.EnforceSingleNTAccountPerUserEnv = row["EnforceSingleNTAccountPerUserEnv"] == DBNull.Value ? false : Convert.ToBoolean(row["EnforceSingleNTAccountPerUserEnv"]);
                        // GUID columns are turned into a string and parsed with new Guid, which
                        // works whether the column holds a uniqueidentifier or its text form; text
                        // that is not a GUID throws FormatException.
                        item.EnvGuid = row["EnvGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["EnvGuid"]));
                        // NULL dates become DateTime.MinValue; sending such an object back through
                        // GetXml turns that into SqlDateTime.MinValue.Value.
                        item.ExpirationDate = row["ExpirationDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["ExpirationDate"]);
                        item.IsLimitByCUUSers = row["IsLimitByCUUSers"] == DBNull.Value ? false : Convert.ToBoolean(row["IsLimitByCUUSers"]);
                        item.OrgsList = row["OrgsList"] == DBNull.Value ? null : Convert.ToString(row["OrgsList"]);
                        item.TrialExpirationDate = row["TrialExpirationDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["TrialExpirationDate"]);
                        item.WhenCreated = row["WhenCreated"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["WhenCreated"]);
                        // NULL usage counters become -1 here, so a caller can tell an empty column
                        // from a real 0. GetUsageForSF uses 0 for the same kind of columns.
                        item.LogonCount = row["LogonCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["LogonCount"]);
                        item.ApplicationUsageTime = row["ApplicationUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["ApplicationUsageTime"]);
                        item.TotalUsageTime = row["TotalUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["TotalUsageTime"]);
                        item.ForegroundUsageTime = row["ForegroundUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["ForegroundUsageTime"]);
                        item.IdleUsageTime = row["IdleUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["IdleUsageTime"]);
                        item.SFObjectId = row["SFObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFObjectId"]);
                        // RowId, RecordTime, RetentionTime, FailureCount, LastStatus and
                        // LastMessage describe the queued row itself; FailureCount falls back to
                        // -1 when NULL.
                        item.RowId = row["RowId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["RowId"]));
                        item.RecordTime = row["RecordTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RecordTime"]);
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        // SnapshotDate and CheckInType come from the same row and fall back to
                        // DateTime.MinValue and null.
                        item.SnapshotDate = row["SnapshotDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["SnapshotDate"]);
                        item.CheckInType = row["CheckInType"] == DBNull.Value ? null : Convert.ToString(row["CheckInType"]);
                        // SFLeadToConvertObjectId is the field that WriteConvertLeadsFailed fills
                        // when it reports a failed conversion back through WriteResultAccounts.
                        item.SFLeadToConvertObjectId = row["SFLeadToConvertObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFLeadToConvertObjectId"]);
                        // Rows are added in the order the procedure returns them.
                        response.Accounts.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                // Any failure in the query or in converting a column aborts the whole read; no
                // partial list is returned.
                throw new Exception("Error during GetAccountsForSF in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reads pending contacts from SP_SF_GetContactsForSF into ContactInfo objects in
        /// response.Contacts, with the same empty-result and DBNull handling as GetAccountsForSF.
        /// </summary>
        public ContactsForSFResponse GetContactsForSF()
        {
            try
            {
                ContactsForSFResponse response = new ContactsForSFResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetContactsForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // Zero rows ends with a trace line and the response returned with no contacts.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetContactsForSF return null");
                        return response;
                    }

                    ContactInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new ContactInfo();
                        // CreateNew, IsOfflineFileGenerated and the string columns fall back to
                        // false and null when the database holds NULL.
                        item.CreateNew = row["CreateNew"] == DBNull.Value ? false : Convert.ToBoolean(row["CreateNew"]);
                        item.CreationIP = row["CreationIP"] == DBNull.Value ? null : Convert.ToString(row["CreationIP"]);
                        item.CreatedCountry = row["CreatedCountry"] == DBNull.Value ? null : Convert.ToString(row["CreatedCountry"]);
                        item.Email = row["Email"] == DBNull.Value ? null : Convert.ToString(row["Email"]);
                        item.FirstName = row["FirstName"] == DBNull.Value ? null : Convert.ToString(row["FirstName"]);
                        item.IsOfflineFileGenerated = row["IsOfflineFileGenerated"] == DBNull.Value ? false : Convert.ToBoolean(row["IsOfflineFileGenerated"]);
                        item.LastName = row["LastName"] == DBNull.Value ? null : Convert.ToString(row["LastName"]);
                        item.LastVersion = row["LastVersion"] == DBNull.Value ? null : Convert.ToString(row["LastVersion"]);
                        item.sAMAccountName = row["sAMAccountName"] == DBNull.Value ? null : Convert.ToString(row["sAMAccountName"]);
                        // A NULL UnsubscribeDate becomes DateTime.MinValue, the same value
                        // GetSqlDateTime maps back to NULL when the contact is saved again.
                        item.UnsubscribeDate = row["UnsubscribeDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["UnsubscribeDate"]);
                        item.UserGuid = row["UserGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["UserGuid"]));
                        item.WhenCreated = row["WhenCreated"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["WhenCreated"]);
                        // The five usage counters use -1 for NULL, as in GetAccountsForSF.
                        item.LogonCount = row["LogonCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["LogonCount"]);
                        item.ApplicationUsageTime = row["ApplicationUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["ApplicationUsageTime"]);
                        item.TotalUsageTime = row["TotalUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["TotalUsageTime"]);
                        item.ForegroundUsageTime = row["ForegroundUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["ForegroundUsageTime"]);
                        item.IdleUsageTime = row["IdleUsageTime"] == DBNull.Value ? -1 : Convert.ToInt32(row["IdleUsageTime"]);
                        item.SFObjectId = row["SFObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFObjectId"]);
                        item.RecordTime = row["RecordTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RecordTime"]);
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        // FailureCount also falls back to -1, unlike the license, task, usage and
                        // convert-lead readers, which use 0.
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        item.RowId = row["RowId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["RowId"]));
                        item.SnapshotDate = row["SnapshotDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["SnapshotDate"]);
                        item.CheckInType = row["CheckInType"] == DBNull.Value ? null : Convert.ToString(row["CheckInType"]);
                        // EnvGuid and SFLeadToConvertObjectId tie the contact to an environment
                        // and to a pending lead conversion.
                        item.EnvGuid = row["EnvGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["EnvGuid"]));
                        item.SFLeadToConvertObjectId = row["SFLeadToConvertObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFLeadToConvertObjectId"]);
                        // A NULL DRID becomes 0.
                        item.DRID = row["DRID"] == DBNull.Value ? 0 : Convert.ToInt32(row["DRID"]);
                        response.Contacts.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetContactsForSF in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reads environment-member links from SP_SF_GetEnvMembersForSF into EnvMemberInfo objects
        /// in response.EnvMembers; the mapped objects are the type WriteEnvMembersResults sends
        /// back.
        /// </summary>
        public GetEnvMembersResponse GetEnvMembersForSF()
        {
            try
            {
                GetEnvMembersResponse response = new GetEnvMembersResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetEnvMembersForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // No rows means an empty EnvMembers list and a trace line.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetEnvMembersForSF return null");
                        return response;
                    }

                    EnvMemberInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new EnvMemberInfo();
                        // UserGuid and EnvGuid become Guid.Empty when NULL, so a caller that needs
                        // both ids should test for Guid.Empty.
                        item.UserGuid = row["UserGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["UserGuid"]));
                        item.EnvGuid = row["EnvGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["EnvGuid"]));
                        // The three SF id strings stay null when the database has no value yet.
                        item.SFEnvId = row["SFEnvId"] == DBNull.Value ? null : Convert.ToString(row["SFEnvId"]);
                        item.SFUserId = row["SFUserId"] == DBNull.Value ? null : Convert.ToString(row["SFUserId"]);
                        item.SFEnvUserId = row["SFEnvUserId"] == DBNull.Value ? null : Convert.ToString(row["SFEnvUserId"]);
                        item.RecordTime = row["RecordTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RecordTime"]);
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        // FailureCount is -1 for NULL, matching the account and contact readers.
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);

                        response.EnvMembers.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetEnvMembersForSF in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reads usage snapshots from SP_SF_GetUsageForSF into UsageInfo objects in
        /// response.UsageList, which WriteUsageResults later takes back as usagesAfterUpdate.
        /// </summary>
        public GetUsageResponse GetUsageForSF()
        {
            try
            {
                GetUsageResponse response = new GetUsageResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetUsageForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // An empty result returns UsageList with no items after a trace line.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetUsageForSF return null");
                        return response;
                    }

                    UsageInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new UsageInfo();
                        // Three GUID columns here use the spelling User_guid, Env_guid and
                        // Org_guid, each parsed from its string form with Guid.Empty for NULL.
                        item.User_guid = row["User_guid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["User_guid"]));
                        item.Env_guid = row["Env_guid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["Env_guid"]));
                        item.Org_guid = row["Org_guid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["Org_guid"]));
                        // Every numeric column in this reader uses 0 for NULL, not -1; a NULL
                        // ApplicationUsageTime and a real 0 therefore read the same.
                        item.ApplicationUsageTime = row["ApplicationUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["ApplicationUsageTime"]);
                        item.CheckInType = row["CheckInType"] == DBNull.Value ? null : Convert.ToString(row["CheckInType"]);
                        item.CrossedLicenseRestrictionCount = row["CrossedLicenseRestrictionCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["CrossedLicenseRestrictionCount"]);
                        item.ForegroundUsageTime = row["ForegroundUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["ForegroundUsageTime"]);
                        item.IdleUsageTime = row["IdleUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["IdleUsageTime"]);
                        // The LastCount and MaxCount pairs are copied as they come, for GP
                        // servers, sessions, terminal servers and workstations; nothing here
                        // compares or limits them.
                        item.LastCountGPServers = row["LastCountGPServers"] == DBNull.Value ? 0 : Convert.ToInt32(row["LastCountGPServers"]);
                        item.LastCountSessions = row["LastCountSessions"] == DBNull.Value ? 0 : Convert.ToInt32(row["LastCountSessions"]);
                        item.LastCountTerminalServers = row["LastCountTerminalServers"] == DBNull.Value ? 0 : Convert.ToInt32(row["LastCountTerminalServers"]);
                        item.LastCountWokStations = row["LastCountWokStations"] == DBNull.Value ? 0 : Convert.ToInt32(row["LastCountWokStations"]);
                        item.LogonCount = row["LogonCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["LogonCount"]);
                        item.MaxCountGPServers = row["MaxCountGPServers"] == DBNull.Value ? 0 : Convert.ToInt32(row["MaxCountGPServers"]);
                        item.MaxCountSessions = row["MaxCountSessions"] == DBNull.Value ? 0 : Convert.ToInt32(row["MaxCountSessions"]);
                        item.MaxCountTerminalServers = row["MaxCountTerminalServers"] == DBNull.Value ? 0 : Convert.ToInt32(row["MaxCountTerminalServers"]);
                        item.MaxCountWokStations = row["MaxCountWokStations"] == DBNull.Value ? 0 : Convert.ToInt32(row["MaxCountWokStations"]);
                        item.SnapshotDate = row["SnapshotDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["SnapshotDate"]);
                        // TableVersion is kept as a string, null when the column is NULL.
                        item.TableVersion = row["TableVersion"] == DBNull.Value ? null : Convert.ToString(row["TableVersion"]);
                        item.TotalUsageTime = row["TotalUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["TotalUsageTime"]);
                        item.UsedActionsCount = row["UsedActionsCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["UsedActionsCount"]);
                        item.UsedControllersCount = row["UsedControllersCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["UsedControllersCount"]);
                        // RetentionTime, FailureCount, LastStatus and LastMessage hold the row's
                        // queue state, with FailureCount defaulting to 0 here.
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        // SFEnvUserId and sAMAccountName identify the user within the environment
                        // for the per-user counters that follow.
                        item.SFEnvUserId = row["SFEnvUserId"] == DBNull.Value ? null : Convert.ToString(row["SFEnvUserId"]);
                        item.sAMAccountName = row["sAMAccountName"] == DBNull.Value ? null : Convert.ToString(row["sAMAccountName"]);
                        // The four User*UsageTime columns are separate per-user totals next to the
                        // per-row usage times above, each 0 when NULL.
                        item.UserApplicationUsageTime = row["UserApplicationUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["UserApplicationUsageTime"]);
                        item.UserForegroundUsageTime = row["UserForegroundUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["UserForegroundUsageTime"]);
                        item.UserIdleUsageTime = row["UserIdleUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["UserIdleUsageTime"]);
                        item.UserTotalUsageTime = row["UserTotalUsageTime"] == DBNull.Value ? 0 : Convert.ToInt32(row["UserTotalUsageTime"]);
                        item.SFUserId = row["SFUserId"] == DBNull.Value ? null : Convert.ToString(row["SFUserId"]);
                        item.SFEnvId = row["SFEnvId"] == DBNull.Value ? null : Convert.ToString(row["SFEnvId"]);
                        // IsUserLicenced is false when NULL, and EnvLicenseType stays null.
                        item.IsUserLicenced = row["IsUserLicenced"] == DBNull.Value ? false : Convert.ToBoolean(row["IsUserLicenced"]);
                        item.EnvLicenseType = row["EnvLicenseType"] == DBNull.Value ? null : Convert.ToString(row["EnvLicenseType"]);
                        // ActiveFormCount is 0 when NULL, like the other counters.
                        item.ActiveFormCount = row["ActiveFormCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["ActiveFormCount"]);

                        response.UsageList.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetUsageForSF in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reads license rows from SP_SF_GetLicensesForSF into LicenseInfo objects in
        /// response.Licenses; failed ones can go back through WriteFailedLicenses.
        /// </summary>
        public GetLicensesResponse GetLicensesForSF()
        {
            try
            {
                GetLicensesResponse response = new GetLicensesResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetLicensesForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // Zero rows returns the response with no licenses after a trace line.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetLicensesForSF return null");
                        return response;
                    }

                    LicenseInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new LicenseInfo();
                        // Env_Guid and LicenseId are parsed as GUIDs, Guid.Empty when NULL.
                        item.Env_Guid = row["Env_Guid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["Env_Guid"]));
                        item.LicenseId = row["LicenseId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["LicenseId"]));
                        item.City = row["City"] == DBNull.Value ? null : Convert.ToString(row["City"]);
                        item.Country = row["Country"] == DBNull.Value ? null : Convert.ToString(row["Country"]);
                        item.CreateNew = row["CreateNew"] == DBNull.Value ? false : Convert.ToBoolean(row["CreateNew"]);
                        item.Email = row["Email"] == DBNull.Value ? null : Convert.ToString(row["Email"]);
                        item.FirstName = row["FirstName"] == DBNull.Value ? null : Convert.ToString(row["FirstName"]);
                        item.HomePostalAddress = row["HomePostalAddress"] == DBNull.Value ? null : Convert.ToString(row["HomePostalAddress"]);
                        item.LastName = row["LastName"] == DBNull.Value ? null : Convert.ToString(row["LastName"]);
                        item.LicenseClass = row["LicenseClass"] == DBNull.Value ? null : Convert.ToString(row["LicenseClass"]);
                        item.LicenseVersion = row["LicenseVersion"] == DBNull.Value ? null : Convert.ToString(row["LicenseVersion"]);
                        // Quantity, SessionsLimit, SubscriptionFee and TotalAmmount use 0 for
                        // NULL; a value too large for Int32 throws OverflowException in
                        // Convert.ToInt32.
                        item.Quantity = row["Quantity"] == DBNull.Value ? 0 : Convert.ToInt32(row["Quantity"]);
                        item.SessionsLimit = row["SessionsLimit"] == DBNull.Value ? 0 : Convert.ToInt32(row["SessionsLimit"]);
                        item.SFEnvId = row["SFEnvId"] == DBNull.Value ? null : Convert.ToString(row["SFEnvId"]);
                        item.State = row["State"] == DBNull.Value ? null : Convert.ToString(row["State"]);
                        item.SubscriptionFee = row["SubscriptionFee"] == DBNull.Value ? 0 : Convert.ToInt32(row["SubscriptionFee"]);
                        item.TelephoneNumber = row["TelephoneNumber"] == DBNull.Value ? null : Convert.ToString(row["TelephoneNumber"]);
                        item.TotalAmmount = row["TotalAmmount"] == DBNull.Value ? 0 : Convert.ToInt32(row["TotalAmmount"]);
                        // A NULL WhenExpires becomes DateTime.MinValue.
                        item.WhenExpires = row["WhenExpires"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["WhenExpires"]);
                        item.Zip = row["Zip"] == DBNull.Value ? null : Convert.ToString(row["Zip"]);
                        item.SFObjectId = row["SFObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFObjectId"]);
                        item.RecordTime = row["RecordTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RecordTime"]);
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        // FailureCount is 0 when NULL in this reader.
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        response.Licenses.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetUsageForSF in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reads tasks from SP_SF_GetTasksForSF into TaskInfo objects in response.tasks, the same
        /// type CreateTask accepts and WriteTasksResults sends back.
        /// </summary>
        public TasksForSFResponse GetTasksForSF()
        {
            try
            {
                TasksForSFResponse response = new TasksForSFResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetTasksForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // Zero rows returns the response with an empty tasks list.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetTasksForSF return null");
                        return response;
                    }

                    TaskInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new TaskInfo();
                        item.AccountId = row["AccountId"] == DBNull.Value ? null : Convert.ToString(row["AccountId"]);
                        // EnvId and UserId are GUIDs here, while AccountId and ContactId are
                        // strings, as in CreateTask.
                        item.EnvId = row["EnvId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["EnvId"]));
                        item.ContactId = row["ContactId"] == DBNull.Value ? null : Convert.ToString(row["ContactId"]);
                        item.UserId = row["UserId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["UserId"]));
                        item.CreationDate = row["CreationDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["CreationDate"]);
                        item.Description = row["Description"] == DBNull.Value ? null : Convert.ToString(row["Description"]);
                        // IsClosed is false when NULL.
                        item.IsClosed = row["IsClosed"] == DBNull.Value ? false : Convert.ToBoolean(row["IsClosed"]);
                        item.Subject = row["Subject"] == DBNull.Value ? null : Convert.ToString(row["Subject"]);
                        // Only queue fields that exist on TaskInfo are read: RetentionTime,
                        // FailureCount with 0 for NULL, LastStatus and LastMessage.
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        response.tasks.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetTasksForSF in SFDBHelper.", ex);
            }

        }

        
        /// <summary>
        /// Reads pending conversions from SP_SF_GetConvertLeadsForSF into ConvertLeadRequest
        /// objects in response.leadsToConvert. The same type is what ConvertLead queues and what
        /// WriteConvertLeadsResults sends back.
        /// </summary>
        public ConvertLeadsResponse GetConvertLeadsForSF()
        {
            try
            {
                ConvertLeadsResponse response = new ConvertLeadsResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetConvertLeadsForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // Zero rows returns the response with an empty leadsToConvert list.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetConvertLeadsForSF return null");
                        return response;
                    }

                    ConvertLeadRequest item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new ConvertLeadRequest();
                        item.AccountSFObjectId = row["AccountSFObjectId"] == DBNull.Value ? null : Convert.ToString(row["AccountSFObjectId"]);
                        item.ContactSFObjectId = row["ContactSFObjectId"] == DBNull.Value ? null : Convert.ToString(row["ContactSFObjectId"]);
                        // DRID is read as a string with null for NULL, matching the NVarChar
                        // parameter in ConvertLead.
                        item.DRID = row["DRID"] == DBNull.Value ? null : Convert.ToString(row["DRID"]);
                        item.EnvGuid = row["EnvGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["EnvGuid"]));
                        item.UserGuid = row["UserGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["UserGuid"]));
                        item.EnvName = row["EnvName"] == DBNull.Value ? null : Convert.ToString(row["EnvName"]);
                        item.LeadSFObjectId = row["LeadSFObjectId"] == DBNull.Value ? null : Convert.ToString(row["LeadSFObjectId"]);
                        // Queue state columns are read with DateTime.MinValue and 0 as NULL
                        // defaults.
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);
                        // RowId keeps the database row identity so a written-back result can refer
                        // to the same queued row.
                        item.RowId = row["RowId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["RowId"]));

                        response.leadsToConvert.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetConvertLeadsForSF in SFDBHelper.", ex);
            }

        }


        /// <summary>
        /// Reads per-environment statistics from SP_SF_GetCheckInStatistics into CheckInStatistics
        /// objects in response.Statistics; the same type is what WriteOpportunities sends.
        /// </summary>
        public CheckInStatisticsCollection GetActivityGradeForOpportunities()
        {
            try
            {
                CheckInStatisticsCollection response = new CheckInStatisticsCollection();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetCheckInStatistics";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // An empty result returns Statistics with no items.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetCheckInStatistics return null");
                        return response;
                    }

                    CheckInStatistics item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new CheckInStatistics();
                        item.Env_guid = row["Env_guid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["Env_guid"]));
                        // OpportunitySFId stays null when the database has no value.
                        item.OpportunitySFId = row["OpportunitySFId"] == DBNull.Value ? null : Convert.ToString(row["OpportunitySFId"]);
                        // MaxTotalLicenseConsumption and ActivityGrade are integers with 0 for
                        // NULL; nothing in this method computes them, both come straight from the
                        // procedure.
                        item.MaxTotalLicenseConsumption = row["MaxTotalLicenseConsumption"] == DBNull.Value ? 0 : Convert.ToInt32(row["MaxTotalLicenseConsumption"]);
                        item.ActivityGrade = row["ActivityGrade"] == DBNull.Value ? 0 : Convert.ToInt32(row["ActivityGrade"]);

                        response.Statistics.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetActivityGradeForOpportunities in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reports account processing back to the database. A non-empty list goes to
        /// SP_SF_WriteFailedAccounts as XML; an empty list instead runs SP_SF_AccountsSucceed with
        /// no parameters. A null list throws NullReferenceException at Count, which the catch
        /// wraps.
        /// </summary>
        public void WriteResultAccounts(List<AccountInfo> FailedRows)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                // The list's size alone picks the procedure; for example a list of 3 sends one XML
                // document with 3 AccountInfo elements, and a list of 0 sends nothing but the
                // success call.
                if (FailedRows.Count > 0)
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        string sSPName = "SP_SF_WriteFailedAccounts";
                        // GetXml also rewrites DateTime.MinValue and DateTime.MaxValue properties
                        // of these AccountInfo objects in place before serialising them.
                        string sXml = GetXml<AccountInfo>(FailedRows, "AccountInfo");
                        // The whole list travels as one NText parameter named XmlDoc, so the
                        // procedure must parse the ROOT document itself.
                        sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
                else
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        // On the success branch sqlParms is still empty, so SP_SF_AccountsSucceed
                        // is called without arguments.
                        string sSPName = "SP_SF_AccountsSucceed";
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message uses the name WriteFailedAccounts; the caught exception is kept as
                // InnerException.
                throw new Exception("Error during WriteFailedAccounts in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Serialises a list to an XML string of the form ROOT containing one element per item.
        /// sTypeName must be the element name XmlSerializer gives T, since it is used to find the
        /// ArrayOf wrapper. The method changes DateTime properties of the items it is given, so the
        /// caller's objects differ afterwards.
        /// </summary>
        private static string GetXml<T>(List<T> FailedRows, string sTypeName)
        {
            try
            {


                // First pass over the items: every public instance property holding exactly
                // DateTime.MinValue or DateTime.MaxValue is replaced with the SqlDateTime limit,
                // so the serialised dates stay in the range SQL Server datetime accepts.
                foreach (T item in FailedRows)
                {
                    Type type = typeof(T);

                    // Only public instance properties are visited; fields and static members are
                    // left as they are.
                    foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        // The value is fetched by name through type.GetProperty; a property
                        // returning null is skipped by the check below.
                        object val = type.GetProperty(property.Name).GetValue(item, null);
                        // A Nullable<DateTime> holding a value boxes as DateTime, so nullable date
                        // properties with a value are handled too, while empty ones are null and
                        // skipped.
                        if (val != null && val.GetType() == typeof(System.DateTime))
                        {
                            DateTime dt = Convert.ToDateTime(val);
                            // Only the two exact extremes are changed; any other date, even one
                            // below the SQL range, is serialised unchanged.
                            if (dt == DateTime.MinValue)
                            {
                                // Writes SqlDateTime.MinValue.Value back into the object through
                                // the property's setter, so the caller's object keeps this new
                                // value after the call.
                                property.SetValue(item, System.Data.SqlTypes.SqlDateTime.MinValue.Value, null);
                            }
                            else if (dt == DateTime.MaxValue)
                            {
                                // DateTime.MaxValue becomes the largest value SqlDateTime can
                                // hold, again written into the caller's object.
                                property.SetValue(item, System.Data.SqlTypes.SqlDateTime.MaxValue.Value, null);
                            }
                        }
                    }
                }


                string xmlizedString = null;
                XmlDocument xd = new XmlDocument();
                // The serializer is built for the list's own type, List<T>, so its default root
                // element is ArrayOf followed by T's XML name; for List<AccountInfo> that is
                // ArrayOfAccountInfo.
                XmlSerializer xs = new XmlSerializer(FailedRows.GetType());

                // save to MemoryStream & automatically clean up 
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    xs.Serialize(memoryStream, FailedRows);
                    // The stream is rewound to the start after writing, or XmlDocument.Load would
                    // read from the end and find no document.
                    memoryStream.Position = 0;
                    xd.Load(memoryStream);
                    // InnerXml gives the whole document as one string, possibly with the XML
                    // declaration in front, which the trimming below removes.
                    xmlizedString = xd.InnerXml;
                }
                // The trimming strips the serializer's wrapper. For T = AccountInfo, sXmlArray is
                // the text of the opening ArrayOfAccountInfo tag without its closing bracket and
                // sXmlArrayEnd is the closing tag.
                string sXmlArray = string.Format("<ArrayOf{0}", sTypeName);
                string sXmlArrayEnd = string.Format("</ArrayOf{0}>", sTypeName);
                int iArrayStart = xmlizedString.IndexOf(sXmlArray);
                // Drops everything before the opening ArrayOf tag, such as the XML declaration.
                xmlizedString = xmlizedString.Remove(0, iArrayStart);

                iArrayStart = xmlizedString.IndexOf('>');
                // Drops the rest of that opening tag up to its first closing bracket, together
                // with the namespace attributes it carries, leaving the first item element at the
                // front.
                xmlizedString = xmlizedString.Remove(0, iArrayStart + 1);

                iArrayStart = xmlizedString.IndexOf(sXmlArrayEnd);
                // Cuts from the closing ArrayOf tag to the end, so only the item elements remain,
                // for example two AccountInfo elements one after the other.
                xmlizedString = xmlizedString.Remove(iArrayStart);
                // Wraps the items in a ROOT element, giving one document such as ROOT with two
                // AccountInfo children as the XmlDoc value.
                xmlizedString = "<ROOT>" + xmlizedString + "</ROOT>";

                return xmlizedString;

            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetXml.", ex);
            }

        }

        /// <summary>
        /// Converts a nullable DateTime into a value for a DateTime parameter. Null,
        /// DateTime.MinValue and DateTime.MaxValue all give SqlDateTime.Null; any other value goes
        /// to the SqlDateTime constructor.
        /// </summary>
        private static SqlDateTime GetSqlDateTime(DateTime? dt)
        {
            // The comparison is lifted over the nullable, so a null dt gives false here and falls
            // through to the HasValue check below.
            if (dt == DateTime.MinValue)
            {
                return SqlDateTime.Null;
            }
            else if (dt == DateTime.MaxValue)
            {

                // DateTime.MaxValue is also sent as SQL NULL rather than being clamped, so a save
                // and a later read return DateTime.MinValue for that field.
                return SqlDateTime.Null;
            }
            if (dt.HasValue)
            {
                // The SqlDateTime constructor throws SqlTypeException for a value outside its
                // range; for example a DateTime one tick above DateTime.MinValue is not mapped to
                // NULL above and throws here, and the calling method wraps that exception.
                return new SqlDateTime(dt.Value);
            }
            else
            {
                // Reached only when dt is null.
                return SqlDateTime.Null;
            }

        }

        /// <summary>
        /// Reports contact processing back: a non-empty list goes to SP_SF_WriteFailedContacts as
        /// XML, and an empty list runs SP_SF_ContactsSucceed with no parameters, in the same way as
        /// WriteResultAccounts.
        /// </summary>
        public void WriteResultContacts(List<ContactInfo> FailedRows)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                // The count alone chooses the procedure, so an empty list means success for the
                // whole contact batch.
                if (FailedRows.Count > 0)
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        string sSPName = "SP_SF_WriteFailedContacts";
                        // GetXml rewrites DateTime extremes inside these ContactInfo objects
                        // before sending them.
                        string sXml = GetXml<ContactInfo>(FailedRows, "ContactInfo");
                        sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
                else
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        // Called with the still-empty parameter list.
                        string sSPName = "SP_SF_ContactsSucceed";
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteFailedContacts in SFDBHelper.", ex);
            }

        }


        /// <summary>
        /// Sends pairs of local GUIDs and SF ids to SP_SF_UpdateSFEnvIds through the shared
        /// UpdateSFIds helper and wraps any failure with its own message.
        /// </summary>
        public void UpdateSFEnvIds(List<ADGuidAndSFId> NewObjects)
        {
            try
            {
                UpdateSFIds(NewObjects, "SP_SF_UpdateSFEnvIds");
            }
            catch (Exception ex)
            {
                throw new Exception("Error during UpdateSFEnvIds in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Same as UpdateSFEnvIds but runs SP_SF_UpdateSFUsersIds, so one ADGuidAndSFId list type
        /// serves both environments and users.
        /// </summary>
        public void UpdateSFUsersIds(List<ADGuidAndSFId> NewObjects)
        {
            try
            {
                UpdateSFIds(NewObjects, "SP_SF_UpdateSFUsersIds");
            }
            catch (Exception ex)
            {
                throw new Exception("Error during UpdateSFUsersIds in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Sends a list of ADGuidAndSFId to the named procedure as one XmlDoc parameter. It has no
        /// try/catch of its own, so its exceptions reach the public callers, which wrap them.
        /// </summary>
        private void UpdateSFIds(List<ADGuidAndSFId> NewObjects, string sSPName )
        {
            List<DbParameter> sqlParms = new List<DbParameter>();

            using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
            {
             // The list is serialised with element name ADGuidAndSFId, which must match the XML
             // name of that type for GetXml to find the ArrayOf wrapper.
             string sXml = GetXml<ADGuidAndSFId>(NewObjects, "ADGuidAndSFId");
                sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                DBEngine.ExecSPScalar(sSPName, sqlParms);
            }
        }

        /// <summary>
        /// Writes environment-member results to SP_SF_WriteEnvMembersResults as XML. Unlike the
        /// account, contact and license writers, there is no empty-list branch; the list always
        /// goes to GetXml and then to this one procedure.
        /// </summary>
        public void WriteEnvMembersResults(List<EnvMemberInfo> envMembersResults)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();

                string sSPName = "SP_SF_WriteEnvMembersResults";
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    // The EnvMemberInfo objects are changed in place where they hold
                    // DateTime.MinValue or DateTime.MaxValue.
                    string sXml = GetXml<EnvMemberInfo>(envMembersResults, "EnvMemberInfo");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteEnvMembersResults.", ex);
            }

        }

        /// <summary>
        /// Writes usage results to SP_SF_WriteUsageResults as one XML string, with no separate path
        /// for an empty list.
        /// </summary>
        public void WriteUsageResults(List<UsageInfo> usagesAfterUpdate)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();

                string sSPName = "SP_SF_WriteUsageResults";
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    // UsageInfo objects from GetUsageForSF come back here, with their DateTime
                    // extremes rewritten by GetXml.
                    string sXml = GetXml<UsageInfo>(usagesAfterUpdate, "UsageInfo");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteUsageResults.", ex);
            }

        }

        /// <summary>
        /// Reads pending leads from SP_SF_GetLeadsForSF into LeadInfo objects in response.Leads;
        /// results go back through WriteLeadsResults.
        /// </summary>
        public LeadsForSFResponse GetLeadsForSF()
        {
            try
            {
                LeadsForSFResponse response = new LeadsForSFResponse();
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_GetLeadsForSF";
                    DataSet resultDS = DBEngine.GetDataSet(sSPName, sqlParms, System.Data.CommandType.StoredProcedure);
                    StringBuilder message = new StringBuilder();
                    // No rows ends with a trace line and an empty Leads list.
                    if (resultDS.Tables[0].Rows.Count == 0)
                    {
                        Trace.WriteLine("SP_SF_GetLeadsForSF return null");
                        return response;
                    }

                    LeadInfo item;
                    foreach (DataRow row in resultDS.Tables[0].Rows)
                    {
                        item = new LeadInfo();
                        item.CreateNew = row["CreateNew"] == DBNull.Value ? false : Convert.ToBoolean(row["CreateNew"]);
                        // DownloadCount and DRID are 0 when NULL, while FailureCount below uses
                        // -1.
                        item.DownloadCount = row["DownloadCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["DownloadCount"]);
                        // A NULL DownloadTime becomes DateTime.MinValue, which CreateLead's
                        // GetSqlDateTime would send back as NULL.
                        item.DownloadTime = row["DownloadTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["DownloadTime"]);
                        item.DRGuid = row["DRGuid"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["DRGuid"]));
                        item.DRID = row["DRID"] == DBNull.Value ? 0 : Convert.ToInt32(row["DRID"]);
                        item.Email = row["Email"] == DBNull.Value ? null : Convert.ToString(row["Email"]);
                        item.SFObjectId = row["SFObjectId"] == DBNull.Value ? null : Convert.ToString(row["SFObjectId"]);
                        item.ProductCode = row["ProductCode"] == DBNull.Value ? null : Convert.ToString(row["ProductCode"]);
                        item.SourceIPAddress = row["SourceIPAddress"] == DBNull.Value ? null : Convert.ToString(row["SourceIPAddress"]);
                        // The five Utm_ columns are copied as strings, null when NULL.
                        item.Utm_campign = row["Utm_campign"] == DBNull.Value ? null : Convert.ToString(row["Utm_campign"]);
                        item.Utm_content = row["Utm_content"] == DBNull.Value ? null : Convert.ToString(row["Utm_content"]);
                        item.Utm_medium = row["Utm_medium"] == DBNull.Value ? null : Convert.ToString(row["Utm_medium"]);
                        item.Utm_source = row["Utm_source"] == DBNull.Value ? null : Convert.ToString(row["Utm_source"]);
                        item.Utm_term = row["Utm_term"] == DBNull.Value ? null : Convert.ToString(row["Utm_term"]);

                        // RowId and the queue state fields identify the lead row and its last
                        // processing result.
                        item.RowId = row["RowId"] == DBNull.Value ? Guid.Empty : new Guid(Convert.ToString(row["RowId"]));
                        item.RecordTime = row["RecordTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RecordTime"]);
                        item.RetentionTime = row["RetentionTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["RetentionTime"]);
                        // FailureCount uses -1 for NULL in this reader.
                        item.FailureCount = row["FailureCount"] == DBNull.Value ? -1 : Convert.ToInt32(row["FailureCount"]);
                        item.LastStatus = row["LastStatus"] == DBNull.Value ? null : Convert.ToString(row["LastStatus"]);
                        item.LastMessage = row["LastMessage"] == DBNull.Value ? null : Convert.ToString(row["LastMessage"]);

                        // City, Country, CompanyName and InternetNetworkName match the extra
                        // parameters CreateLead sends.
                        item.City = row["City"] == DBNull.Value ? null : Convert.ToString(row["City"]);
                        item.Country = row["Country"] == DBNull.Value ? null : Convert.ToString(row["Country"]);
                        item.CompanyName = row["CompanyName"] == DBNull.Value ? null : Convert.ToString(row["CompanyName"]);
                        item.InternetNetworkName = row["InternetNetworkName"] == DBNull.Value ? null : Convert.ToString(row["InternetNetworkName"]);
                        // first_name, last_name and company_name are separate columns from
                        // CompanyName and are mapped to separate LeadInfo properties; all stay
                        // null when NULL.
                        item.first_name = row["first_name"] == DBNull.Value ? null : Convert.ToString(row["first_name"]);
                        item.last_name = row["last_name"] == DBNull.Value ? null : Convert.ToString(row["last_name"]);
                        item.company_name = row["company_name"] == DBNull.Value ? null : Convert.ToString(row["company_name"]);
                        response.Leads.Add(item);
                    }

                }
                return response;
            }
            catch (Exception ex)
            {
                throw new Exception("Error during GetLeadsForSF in SFDBHelper.", ex);
            }

        }



        /// <summary>
        /// Writes lead results to SP_SF_WriteLeadsResults as XML. There is no empty-list branch, so
        /// the list always goes through GetXml.
        /// </summary>
        public void WriteLeadsResults(List<LeadInfo> FailedRows)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();

                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_WriteLeadsResults";
                    // The LeadInfo objects are changed in place where their dates hold
                    // DateTime.MinValue or DateTime.MaxValue.
                    string sXml = GetXml<LeadInfo>(FailedRows, "LeadInfo");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteLeadsResults in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Turns failed lead-to-account conversions into AccountInfo rows and sends them through
        /// WriteResultAccounts. An empty input produces an empty list there, which makes
        /// WriteResultAccounts run SP_SF_AccountsSucceed.
        /// </summary>
        public void WriteConvertLeadsFailed(List<LeadConvertToAccount> converFailed)
        {
            try
            {
                List<AccountInfo> failedAccounts = new List<AccountInfo>();
                foreach (LeadConvertToAccount item in converFailed)
                {

                    // Each failure gives one AccountInfo holding only the lead id, account id,
                    // status text ConvertLead_Failed, the message and a FailureCount of 1; every
                    // other property keeps its default, and default DateTime values are rewritten
                    // to the SqlDateTime minimum by GetXml.
                    failedAccounts.Add
                        (
                        new AccountInfo()
                        {
                            SFLeadToConvertObjectId = item.SFLeadId,
                            SFObjectId = item.SFAccountId,
                            LastStatus = "ConvertLead_Failed",
                            LastMessage = item.LastMessage,
                            FailureCount = 1

                        }
                       );

                }

                // The call goes through the public method, so an error here is wrapped twice, once
                // by WriteResultAccounts and again below.
                WriteResultAccounts(failedAccounts);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteConvertLeadsFailed in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Reports license results: a non-empty list goes to SP_SF_WriteFailedLicenses as XML, and
        /// an empty list runs SP_SF_LicensesSucceed with no parameters.
        /// </summary>
        public void WriteFailedLicenses(List<LicenseInfo> FailedRows)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
                // As with accounts and contacts, the list size alone chooses between the failure
                // and success procedures.
                if (FailedRows.Count > 0)
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        string sSPName = "SP_SF_WriteFailedLicenses";
                        // GetXml rewrites DateTime extremes inside these LicenseInfo objects
                        // before serialising them.
                        string sXml = GetXml<LicenseInfo>(FailedRows, "LicenseInfo");
                        sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
                else
                {
                    using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                    {
                        string sSPName = "SP_SF_LicensesSucceed";
                        // Called with the still-empty parameter list.
                        DBEngine.ExecSPScalar(sSPName, sqlParms);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteFailedLicenses in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Turns failed lead-to-contact conversions into ContactInfo rows with status
        /// ConvertLead_Failed and FailureCount 1, then sends them through WriteResultContacts. An
        /// empty input therefore reaches SP_SF_ContactsSucceed.
        /// </summary>
        public void WriteConvertLeadsToContactFailed(List<LeadConvertToContact> converFailed)
        {
            try
            {
                List<ContactInfo> failedContacts = new List<ContactInfo>();
                foreach (LeadConvertToContact item in converFailed)
                {

                    // Only the lead id, contact id, status, message and failure count are set; the
                    // other properties keep their defaults.
                    failedContacts.Add
                        (
                        new ContactInfo()
                        {
                            SFLeadToConvertObjectId = item.SFLeadId,
                            SFObjectId = item.SFContactId,
                            LastStatus = "ConvertLead_Failed",
                            LastMessage = item.LastMessage,
                            FailureCount = 1

                        }
                       );

                }

                // Errors from WriteResultContacts arrive already wrapped and are wrapped again
                // below.
                WriteResultContacts(failedContacts);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteConvertLeadsToContactFailed in SFDBHelper.", ex);
            }

        }

        /// <summary>
        /// Writes task results to SP_SF_WriteTasksResults as one XML string, with no empty-list
        /// branch.
        /// </summary>
        public void WriteTasksResults(List<TaskInfo> results)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();

                string sSPName = "SP_SF_WriteTasksResults";
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    // The TaskInfo objects, such as those from GetTasksForSF, are changed in place
                    // where their dates hold DateTime.MinValue or DateTime.MaxValue.
                    string sXml = GetXml<TaskInfo>(results, "TaskInfo");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteTasksResults.", ex);
            }

        }

        /// <summary>
        /// Writes conversion results to SP_SF_WriteConvertLeadsResults as XML built from
        /// ConvertLeadRequest objects, with no empty-list branch.
        /// </summary>
        public void WriteConvertLeadsResults(List<ConvertLeadRequest> results)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();

                string sSPName = "SP_SF_WriteConvertLeadsResults";
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    // The element name ConvertLeadRequest must match the type's XML name so GetXml
                    // can find the ArrayOfConvertLeadRequest wrapper.
                    string sXml = GetXml<ConvertLeadRequest>(results, "ConvertLeadRequest");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteConvertLeadsResults.", ex);
            }

        }

        /// <summary>
        /// Writes CheckInStatistics rows, the type GetActivityGradeForOpportunities returns, to
        /// SP_SF_WriteOpportunities as one XML document.
        /// </summary>
        public void WriteOpportunities(List<CheckInStatistics> envOpp)
        {
            try
            {
                List<DbParameter> sqlParms = new List<DbParameter>();
              
                using (sxDBAccess DBEngine = global::LibDBManager.Remote.DBAccessFactory.GetDBAccess(_sConnectionString))
                {
                    string sSPName = "SP_SF_WriteOpportunities";
                    // Every item in the list is serialised, so the procedure receives every entry
                    // of envOpp inside one ROOT element.
                    string sXml = GetXml<CheckInStatistics>(envOpp, "CheckInStatistics");
                    sqlParms.Add(sxDBAccess.CreateParam(eDBType.SqlClient, "XmlDoc", eDBFieldType.NText, System.Data.ParameterDirection.Input, sXml));
                    DBEngine.ExecSPScalar(sSPName, sqlParms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during WriteOpportunities in SFDBHelper.", ex);
            }

        }
       
    }

}
