/*
 * Wraps an OLE DB connection behind the IDataBase members so callers can run stored procedures,
 * text commands and data-set queries and manage one transaction at a time. Each command method
 * builds an OleDbCommand on the shared connection, attaches any open transaction, opens the
 * connection, runs the command (mostly through SecureSQLAccess) and then calls CloseConnection.
 * CloseConnection leaves the connection open while oTrans is set, so calls made between
 * BeginTransaction and CommitTransaction or RollBackTransaction share one open connection.
 * Failures are rethrown as a plain Exception whose message carries the original message and stack
 * trace text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using libSecureStream;

namespace CalnoRix.DataBase
{
    /// <summary>
    /// Holds one connection and at most one transaction per instance; every public method reads or
    /// changes that shared state, so one instance should not be shared by calls that run at the
    /// same time.
    /// </summary>
    public class AccessDBAccess : IDataBase, IDisposable
    {
        #region Constructors - Destructor

        /// <summary>
        /// Gets the connection from SecureSQLAccess.CreateOleDbConnection without opening it; the
        /// first command or BeginTransaction opens it on demand.
        /// </summary>
        public AccessDBAccess(string sConnectionString)
        {
            try
            {
                oOLEDbConn = SecureSQLAccess.CreateOleDbConnection(sConnectionString);
            }
            catch (OleDbException OleDBEx)
            {
                throw new Exception("An unexpected error occurred while trying to create AccessDBAccess object." + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while trying to create AccessDBAccess object." + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Leaves oOLEDbConn null; Dispose checks for that, but the command methods use the
        /// connection directly.
        /// </summary>
        internal AccessDBAccess() { }

        #endregion

        #region Declerations - Members - Properties

        #region Members

        /// <summary>
        /// Single connection reused by every command this instance runs.
        /// </summary>
        private OleDbConnection oOLEDbConn;
        /// <summary>
        /// Scratch slot written by Pick_DBFieldType and read straight after by CreateParam; it
        /// carries no meaning between calls.
        /// </summary>
        private OleDbType m_ADBType;
        /// <summary>
        /// Non-null only between BeginTransaction and the end of CommitTransaction or
        /// RollBackTransaction; CloseConnection and every command method check it.
        /// </summary>
        private OleDbTransaction oTrans;

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes the connection first and then any transaction still held; neither field is
        /// cleared, so the instance cannot be used again afterwards.
        /// </summary>
        public void Dispose()
        {
            if (oOLEDbConn != null)
                oOLEDbConn.Dispose();
            if (oTrans != null)
                oTrans.Dispose();
        }

        #region CreateParam

        /// <summary>
        /// The size is passed to the OleDbParameter constructor, which suits variable-length types
        /// such as VarChar or Char.
        /// </summary>
        public DbParameter CreateParam(String sParamName, eDBFieldType eDBFieldType, int iSize, ParameterDirection oParamDir, Object oValue)
        {
            // Pick the correct database type based on the enum passed
            Pick_DBFieldType(eDBFieldType);
            return new OleDbParameter(sParamName, m_ADBType, iSize) { Direction = oParamDir, Value = oValue };
        }

        /// <summary>
        /// Same as the sized overload but leaves the size to OLE DB, for fixed-size types such as
        /// Int or Boolean.
        /// </summary>
        public DbParameter CreateParam(String sParamName, eDBFieldType eDBFieldType, ParameterDirection oParamDir, Object oValue)
        {
            // Pick the correct database type based on the enum passed
            Pick_DBFieldType(eDBFieldType);
            return new OleDbParameter(sParamName, m_ADBType) { Direction = oParamDir, Value = oValue };
        }

        #endregion

        #region ExecSPNonQuery

        /// <summary>
        /// Returns the count from SecureSQLAccess.ExecuteNonQuery; a null parameter list runs the
        /// procedure with no parameters.
        /// </summary>
        public int ExecSPNonQuery(String sSPName, List<DbParameter> ListParams)
        {

            try
            {
                var iRetVal = 0;
                using (var oADBCmd = new OleDbCommand(sSPName, oOLEDbConn))
                {
                    oADBCmd.CommandType = CommandType.StoredProcedure;
                    if (ListParams != null)
                        oADBCmd.Parameters.AddRange(ListParams.ToArray());

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    // Opening right before execution and closing right after keeps the connection
                    // closed between calls unless a transaction is open, in which case
                    // CloseConnection does nothing.
                    OpenConnection();                   
                    iRetVal = SecureSQLAccess.ExecuteNonQuery(oADBCmd);
                    CloseConnection();
                }

                return iRetVal;
            }
            catch (OleDbException OleDBEx)
            {
                // Closes (or, inside a transaction, keeps) the connection before rethrowing, so a
                // failed call does not leave it open outside a transaction.
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sSPName));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sSPName));
            }
        }
        /// <summary>
        /// Runs the procedure and then returns the value of the parameter named like RetParam, read
        /// from the command after execution so output values are filled in.
        /// </summary>
        public object ExecSPNonQuery(String sSPName, List<DbParameter> ListParams, DbParameter RetParam)
        {
            object oRetVal = null;

            try
            {
                using (var oADBCmd = new OleDbCommand(sSPName, oOLEDbConn))
                {
                    oADBCmd.CommandType = CommandType.StoredProcedure;
                    if (ListParams != null)
                        oADBCmd.Parameters.AddRange(ListParams.ToArray());

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    OpenConnection();
                    int ret = SecureSQLAccess.ExecuteNonQuery(oADBCmd);
                    // Looks up by name, so RetParam must be one of ListParams or an equally named
                    // parameter; if none matches, the indexer throws and the generic catch wraps
                    // it.
                    oRetVal = oADBCmd.Parameters[RetParam.ParameterName].Value;
                    CloseConnection();
                }

                return oRetVal;

            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sSPName));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sSPName));
            }
        }
        
        #endregion

        #region ExecSPScalar

        /// <summary>
        /// Returns whatever SecureSQLAccess.ExecuteScalar gives for the procedure, normally the
        /// first column of the first row.
        /// </summary>
        public Object ExecSPScalar(String sSPName, List<DbParameter> ListParams)
        {
            try
            {
                using (var oADBCmd = new OleDbCommand(sSPName, oOLEDbConn))
                {
                    oADBCmd.CommandType = CommandType.StoredProcedure;
                    if (ListParams != null)
                        oADBCmd.Parameters.AddRange(ListParams.ToArray());

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    OpenConnection();
                    object oRetVal = SecureSQLAccess.ExecuteScalar(oADBCmd);
                    CloseConnection();

                    return oRetVal;
                }
            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sSPName));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sSPName));
            }
        }
        #endregion

        #region ExecSPDataReader

        /// <summary>
        /// Calls OleDbCommand.ExecuteReader directly rather than through SecureSQLAccess, then
        /// calls CloseConnection before returning the reader to the caller.
        /// </summary>
        public DbDataReader ExecSPDataReader(String sSPName, List<DbParameter> ListParams)
        {
            try
            {
                using (var oADBCmd = new OleDbCommand(sSPName, oOLEDbConn))
                {
                    oADBCmd.CommandType = CommandType.StoredProcedure;
                    if (ListParams != null)
                        oADBCmd.Parameters.AddRange(ListParams.ToArray());

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    OpenConnection();
                    OleDbDataReader oRetVal = oADBCmd.ExecuteReader();
                    CloseConnection();

                    return oRetVal;
                }
            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sSPName));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sSPName));
            }
        }

        #endregion

        #region GetDataSet

        /// <summary>
        /// Unlike the ExecSP methods, the command type comes from the caller, so sCommand may be
        /// SQL text or a stored procedure name.
        /// </summary>
        public DataSet GetDataSet(String sCommand, List<DbParameter> ListParams, CommandType eCommandType)
        {
            DataSet ds = new DataSet();
            try
            {
                using (var oADBCmd = new OleDbCommand(sCommand, oOLEDbConn))
                {
                    oADBCmd.CommandType = eCommandType;
                    if (ListParams != null)
                        oADBCmd.Parameters.AddRange(ListParams.ToArray());

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    OpenConnection();
                    using (var DataAdapter = new OleDbDataAdapter(oADBCmd))
	                {
                        // The data set is filled by SecureSQLAccess.Fill using the adapter built
                        // over the command; the connection is closed (outside a transaction) while
                        // the adapter is still in scope.
                        SecureSQLAccess.Fill(DataAdapter, ds);
                        CloseConnection();
                    }
                    return ds;
                }
            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sCommand));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sCommand));
            }
        }

        #endregion

        #region BeginTransaction

        /// <summary>
        /// Opens the connection and starts a transaction on it; until CommitTransaction or
        /// RollBackTransaction clears oTrans, every command method attaches it and CloseConnection
        /// keeps the connection open.
        /// </summary>
        public void BeginTransaction()
        {

            try
            {
                OpenConnection();
                // If oTrans is already set, this assignment replaces it.
                oTrans = oOLEDbConn.BeginTransaction();
            }
            catch (OleDbException oleEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to begin the transaction." + Environment.NewLine + oleEx.Message + Environment.NewLine + oleEx.StackTrace, Array.Empty<object>()));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to begin the transaction." + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, Array.Empty<object>()));
            }
        }

        #endregion

        #region CommitTransaction

        /// <summary>
        /// Needs a transaction from BeginTransaction; after it ends, the connection is not closed
        /// here but by the next method that calls CloseConnection while oTrans is null.
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                oTrans.Commit();
            }
            catch (OleDbException OleDBEx)
            {
                // A failed commit triggers a rollback before the error is rethrown; if the
                // rollback also fails, its own exception is what the caller sees.
                RollBackTransaction();
                throw new Exception("An unexpected error occurred while trying to commit the transaction" + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                RollBackTransaction();
                throw new Exception("An unexpected error occurred while trying to commit the transaction" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                // Runs whether commit succeeded or not, so oTrans is always null on return and
                // later calls run outside any transaction.
                if (oTrans != null)
                    oTrans.Dispose();
                oTrans = null;
            }
        }
        #endregion

        #region ExecTextCommand + ExecArrayCommand

        /// <summary>
        /// Splits a script into batches on GO lines and runs them in order on one connection.
        /// </summary>
        public void ExecTextCommand(String sCommandText)
        {
            try
            {
                // The pattern matches GO only at the start of a line, in any case, and removes
                // just those two letters; for example "CREATE TABLE A (x INT)\nGO\nINSERT INTO A
                // VALUES (1)\nGO" yields "CREATE TABLE A (x INT)\n", "\nINSERT INTO A VALUES
                // (1)\n" and "", and the empty piece is skipped later.
                var arrCommand = Regex.Split(sCommandText, @"^GO", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                ExecArrayCommand(arrCommand);
            }
            catch (OleDbException OleDBEx)
            {
                throw new Exception(string.Format("An unexpected error occurred while trying to Execute the text command {0}" + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sCommandText));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("An unexpected error occurred while trying to Execute the text command {0}" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sCommandText));
            }
        }

        #endregion

        #region GetRetValFromSP

        /// <summary>
        /// Runs the procedure for its side effects and returns the value of one parameter read
        /// after execution, typically an output or return-value parameter.
        /// </summary>
        public Object GetRetValFromSP(String sSPName, List<DbParameter> lParams, DbParameter oParamToReturn)
        {
            try
            {
                using (var oADBCmd = new OleDbCommand(sSPName, oOLEDbConn))
                {
                    oADBCmd.CommandType = CommandType.StoredProcedure;
                    // A null list is refused because the value to return has to come from one of
                    // the command's parameters; the thrown exception is caught and wrapped by the
                    // generic catch below.
                    if (lParams != null)
                        oADBCmd.Parameters.AddRange(lParams.ToArray());
                    else throw new Exception("GetRetValFromSP function must has at least 1 output parameter");

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    OpenConnection();
                    SecureSQLAccess.ExecuteNonQuery(oADBCmd);
                    // The lookup key is the string form of oParamToReturn, so that must equal the
                    // name of a parameter in lParams.
                    object retVal = oADBCmd.Parameters[oParamToReturn.ToString()].Value;
                    CloseConnection();
                    return retVal;
                }
            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace, sSPName));
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, sSPName));
            }
        }

        #endregion

        #region IsExists

        /// <summary>
        /// Runs the query text from CommonConsts.dbIsDataBaseExist with the name both formatted
        /// into the text and bound as a parameter, and treats any count above zero as present.
        /// </summary>
        public bool IsExists(String sDBName)
        {
            try
            {
                using (var oADBCmd = new OleDbCommand(string.Format(CommonConsts.dbIsDataBaseExist, sDBName), oOLEDbConn))
                {
                    // OLE DB binds parameters by position, so the "?" name is not matched to
                    // anything; the value fills the first placeholder in the text.
                    oADBCmd.Parameters.AddWithValue("?", sDBName);
                    OpenConnection();
                    // A null result converts to 0 and so gives false.
                    var oRet = Convert.ToInt32(SecureSQLAccess.ExecuteScalar(oADBCmd));
                    CloseConnection();

                    return oRet > 0;
                }
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception("An unexpected error occurred while trying to check if DataBase " + sDBName + " is exist", ex);
            }
        }
        #endregion

        #region TestConnection

        /// <summary>
        /// Reports only whether Open succeeds; any exception becomes false, and the connection is
        /// not closed here.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                oOLEDbConn.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region ExecArrayCommand

        /// <summary>
        /// Reuses a single command object for every entry, changing only CommandText, so all
        /// entries share the connection and any open transaction.
        /// </summary>
        public void ExecArrayCommand(string[] arrCommand)
        {
            try
            {
                using (var oADBCmd = new OleDbCommand())
                {
                    oADBCmd.Connection = oOLEDbConn;
                    oADBCmd.CommandType = CommandType.Text;

                    // Opened once for the whole array; if an entry fails, the ones after it are
                    // not run, and entries already run stay applied unless a transaction is open
                    // and later rolled back.
                    OpenConnection();

                    // if not null - transaction is open, so we need to set the transaction object on the command
                    if (oTrans != null)
                        oADBCmd.Transaction = oTrans;

                    foreach (string sCommand in arrCommand)
                    {
                        // Skips empty or whitespace-only pieces, such as the one left after a
                        // trailing GO.
                        if (sCommand.Trim() == "")
                            continue;
                        oADBCmd.CommandText = sCommand;
                        // The affected-row count is not used; each entry only has to run without
                        // error.
                        int iRetVal = SecureSQLAccess.ExecuteNonQuery(oADBCmd);
                    }

                    CloseConnection();
                }
            }
            catch (OleDbException OleDBEx)
            {
                CloseConnection();
                throw new Exception("An unexpected error occurred while trying to execute the array command" + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception("An unexpected error occurred while trying to execute the array command" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        #endregion

        #region RollBackTransaction

        /// <summary>
        /// Needs an open transaction; like CommitTransaction it clears oTrans in every case, and
        /// the connection is left open for the next CloseConnection call.
        /// </summary>
        public void RollBackTransaction()
        {
            try
            {
                oTrans.Rollback();
            }
            catch (OleDbException OleDBEx)
            {
                // CloseConnection runs while oTrans is still set, so it does not close the
                // connection; oTrans is cleared only in the finally block.
                CloseConnection();
                throw new Exception("An unexpected error occurred while trying to RollBack the transaction." + Environment.NewLine + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                CloseConnection();
                throw new Exception("An unexpected error occurred while trying to RollBack the transaction." + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            finally
            {
                if (oTrans != null)
                    oTrans.Dispose();
                oTrans = null;
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens only when the state is not Open, so nested calls inside a transaction reuse the
        /// same open connection.
        /// </summary>
        private void OpenConnection()
        {
            try
            {
                // Open the Connection if its closed
                if (oOLEDbConn.State != ConnectionState.Open)
                    oOLEDbConn.Open();
            }
            catch (OleDbException OleDBEx)
            {
                throw new Exception("An unexpected error occurred while trying to open the connection, " + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while trying to open the connection, " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing while a transaction is held, because closing the connection would end the
        /// transaction before commit or rollback.
        /// </summary>
        private void CloseConnection()
        {
            try
            {
                // If we are not under any kind of transaction
                if (oTrans == null)
                    if (oOLEDbConn.State != ConnectionState.Closed)
                        oOLEDbConn.Close();
            }
            catch (OleDbException OleDBEx)
            {
                throw new Exception("An unexpected error occurred while trying to close the connection, " + OleDBEx.Message + Environment.NewLine + OleDBEx.StackTrace);
            }
            catch (Exception ex)
            {
                throw new Exception("An unexpected error occurred while trying to close the connection, " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }
        /// <summary>
        /// Maps the eDBFieldType value onto the OleDbType stored in m_ADBType, which CreateParam
        /// reads right after this call.
        /// </summary>
        private void Pick_DBFieldType(eDBFieldType eDBFieldType)
        {
            switch (eDBFieldType)
            {
                case eDBFieldType.Boolean: m_ADBType = OleDbType.Boolean; break;
                case eDBFieldType.Char: m_ADBType = OleDbType.Char; break;
                // DateTime maps to DBDate.
                case eDBFieldType.DateTime: m_ADBType = OleDbType.DBDate; break;
                case eDBFieldType.Decimal: m_ADBType = OleDbType.Decimal; break;
                case eDBFieldType.Int: m_ADBType = OleDbType.Integer; break;
                case eDBFieldType.SmallInt: m_ADBType = OleDbType.SmallInt; break;
                case eDBFieldType.TinyInt: m_ADBType = OleDbType.TinyInt; break;
                case eDBFieldType.VarChar: m_ADBType = OleDbType.VarChar; break;
                case eDBFieldType.Variant: m_ADBType = OleDbType.Variant; break;
                case eDBFieldType.BigInt: m_ADBType = OleDbType.BigInt; break;
                // Any value not listed above, including future enum members, falls back to
                // VarChar.
                default: m_ADBType = OleDbType.VarChar; break;
            }
        }
        #endregion
    }
}
