/*
 * Chooses, from the application's appSettings, whether database calls go straight to SQL Server or
 * are forwarded to a SOAP web service. GetDBAccess asks IsDBAccessThroughWS, which reads the
 * RemoteDBUrl and UseRemoteDB keys. When the flag is on, it points a DBManagerWSClient at the
 * configured URL and wraps it in sxRemoteDBAccess; otherwise it returns a plain sxDBAccess. Both
 * branches fix the database type to SQLServer and return the same base type, so callers need not
 * know which path was taken.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using CalnoRix.General;

namespace LibDBManager.Remote
{
    public class DBAccessFactory
    {
        #region Ctors


        public DBAccessFactory()
        {
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Return the RemoteDBUrl from appconfig file
        /// </summary>
        private static string GetRemoteDBUrl()
        {
            try
            {
                return Convert.ToString(ConfigurationManager.AppSettings["RemoteDBUrl"]);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during GetRemoteDBUrl. " + sxDebug.GetRecursiveException(e));
                // Used only when reading the configuration throws; a missing key does not land
                // here.
                return "http://203.0.113.10:55555/DBManager.WS/DBManagerService.asmx";
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a sxDBAccess object that can work the right way both on CalnoRixClient and CalnoRixServer.
        /// </summary>
        public static CalnoRix.DataBase.sxDBAccess GetDBAccess(string sConnectionString)
        {
            string url;
            if (IsDBAccessThroughWS(out url))
            {
                Trace.WriteLine(string.Format("*********************************************** Accessing DB through WB at '{0}' ***********************************************", url));
                // The client constructor sets its own default URL, so Url must be assigned after
                // construction to take effect.
                DBManagerWSClient client = new DBManagerWSClient();
                client.Url = url;
                // If UseRemoteDB is on but RemoteDBUrl is absent, url is null at this point and is
                // still assigned to the client.
                return new sxRemoteDBAccess(sConnectionString, CalnoRix.DataBase.eDBType.SQLServer, client);
            }
            else
            {
                Trace.WriteLine(string.Format("*********************************************** Accessing DB Directlly ******************************************"));
                return new CalnoRix.DataBase.sxDBAccess(sConnectionString, CalnoRix.DataBase.eDBType.SQLServer);
            }
        }

        /// <summary>
        /// Checks the appconfig file to see if the DB Manager is required to delegate
        /// DB access to a remote WebService.
        /// </summary>
        private static bool IsDBAccessThroughWS(out string url)
        {
            // Assigned before the try so the out parameter has a value even when reading the
            // configuration throws.
            url = string.Empty;
            try
            {
                url = Convert.ToString(ConfigurationManager.AppSettings["RemoteDBUrl"]);
                string strRetVal = Convert.ToString(ConfigurationManager.AppSettings["UseRemoteDB"]);
                // The comparison ignores case, so "True" or "TRUE" turn remote access on; a
                // missing key (null) or values such as "yes" or "1" give false.
                return string.Compare(strRetVal, "true", true) == 0;
            }
            catch (Exception)
            {
                // Any error reading the configuration falls back to direct database access.
                return false;
            }
        }
        #endregion
    }
}
