/*
 * Wraps a SQL Server connection behind the IDataBase interface to run stored procedures, text
 * batches and data-set queries, build typed parameters and manage one transaction at a time. Every
 * execute method follows the same path: build a SqlCommand, attach parameters and any active
 * transaction, call openConnection, run the command through SecureSQLAccess or ADO.NET, then call
 * closeConnection. Two pieces of state steer that path: whether the instance owns its connection,
 * and whether a transaction is pending, which keeps an owned connection open between calls. Most
 * failures are rethrown as a plain Exception whose text is a fixed sentence plus the original
 * message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using libSecureStream;
namespace CalnoRix.DataBase
{
	/// <summary>
	/// Callers that need several calls to commit or fail together call BeginTransaction first and
	/// then CommitTransaction or RollBackTransaction; without that, an owned connection is opened
	/// and closed around each call.
	/// </summary>
	public class SqlDBAccess : IDataBase, IDisposable
	{
		/// <summary>
		/// Either created by this class and owned by it, or supplied by the caller and never
		/// opened, closed or disposed here.
		/// </summary>
		private SqlConnection m_oConnection;
		/// <summary>
		/// While non-null, every command is enlisted in this transaction and closeConnection leaves
		/// the connection open.
		/// </summary>
		private SqlTransaction m_oTransaction;
		/// <summary>
		/// Scratch value written by FromSqlType and read straight after by CreateParam.
		/// </summary>
		private SqlDbType m_eSqlDbType;
		/// <summary>
		/// True only for the constructor that takes an existing SqlConnection; it makes
		/// openConnection demand an already-open connection and stops closeConnection and Dispose
		/// from touching it.
		/// </summary>
		private bool m_fOverExistingConnection;
		/// <summary>
		/// Owns the connection built from the string by SecureSQLAccess; creation errors are
		/// rethrown with only their message, without the inner exception.
		/// </summary>
		public SqlDBAccess(string sConnectionString)
		{
			try
			{
				this.m_oConnection = SecureSQLAccess.CreateSqlConnection(sConnectionString);
			}
			catch (SqlException ex)
			{
				throw new Exception("An unexpected error occurred while trying to create SqlDBAccess object." + Environment.NewLine + ex.Message);
			}
			catch (Exception ex2)
			{
				throw new Exception("An unexpected error occurred while trying to create SqlDBAccess object." + Environment.NewLine + ex2.Message);
			}
		}

		/// <summary>
		/// The flag is set before the null check, so a null argument throws ArgumentException
		/// instead of producing an object.
		/// </summary>
		public SqlDBAccess(SqlConnection connection)
		{
			this.m_oConnection = connection;
			this.m_fOverExistingConnection = true;
			if (this.m_oConnection == null)
			{
				throw new ArgumentException("Connection was null");
			}
		}

		public SqlDBAccess()
		{
		}

		/// <summary>
		/// Maps the field type into m_eSqlDbType first, then builds a SqlParameter with an explicit
		/// size, such as 50 for a VarChar(50) column.
		/// </summary>
		public DbParameter CreateParam(string sParamName, eDBFieldType eDBFieldType, int iSize, ParameterDirection oParamDir, object oValue)
		{
			this.FromSqlType(eDBFieldType);
			return new SqlParameter(sParamName, this.m_eSqlDbType, iSize)
			{
				Direction = oParamDir,
				Value = oValue
			};
		}

		/// <summary>
		/// Same as the sized overload but leaves the size for ADO.NET to infer from the value.
		/// </summary>
		public DbParameter CreateParam(string sParamName, eDBFieldType eDBFieldType, ParameterDirection oParamDir, object oValue)
		{
			this.FromSqlType(eDBFieldType);
			return new SqlParameter(sParamName, this.m_eSqlDbType)
			{
				Direction = oParamDir,
				Value = oValue
			};
		}

		/// <summary>
		/// Returns the integer from SecureSQLAccess.ExecuteNonQuery; a null parameter list runs the
		/// procedure with no parameters.
		/// </summary>
		public int ExecSPNonQuery(string sSPName, List<DbParameter> ListSqlParams)
		{
			try
			{
				int result = 0;
				using (SqlCommand sqlCommand = new SqlCommand(sSPName, this.m_oConnection))
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					if (ListSqlParams != null)
					{
						sqlCommand.Parameters.AddRange(ListSqlParams.ToArray());
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					result = SecureSQLAccess.ExecuteNonQuery(sqlCommand);
					// Inside a transaction, or over a caller's connection, this close does
					// nothing, so the connection stays open.
					this.closeConnection();
				}
				return result;
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message, sSPName));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex2.Message, sSPName));
			}
		}

		/// <summary>
		/// After execution, reads back the value of the parameter whose name matches RetParam, so
		/// RetParam, or one with the same name, must be in the list, usually with an Output or
		/// ReturnValue direction.
		/// </summary>
		public object ExecSPNonQuery(string sSPName, List<DbParameter> ListSqlParams, DbParameter RetParam)
		{
			object result = null;
			try
			{
				using (SqlCommand sqlCommand = new SqlCommand(sSPName, this.m_oConnection))
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					if (ListSqlParams != null)
					{
						sqlCommand.Parameters.AddRange(ListSqlParams.ToArray());
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					SecureSQLAccess.ExecuteNonQuery(sqlCommand);
					// Looking up a name that is not in the collection throws; the outer catch
					// turns that into the generic stored-procedure error.
					result = sqlCommand.Parameters[RetParam.ParameterName].Value;
					this.closeConnection();
				}
				return result;
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message, sSPName));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex2.Message, sSPName));
			}
		}

		/// <summary>
		/// Returns whatever SecureSQLAccess.ExecuteScalar gives back for the procedure, typically
		/// the first column of the first row.
		/// </summary>
		public object ExecSPScalar(string sSPName, List<DbParameter> ListParams)
		{
			try
			{
				object result;
				using (SqlCommand sqlCommand = new SqlCommand(sSPName, this.m_oConnection))
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					if (ListParams != null)
					{
						sqlCommand.Parameters.AddRange(ListParams.ToArray());
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					result = SecureSQLAccess.ExecuteScalar(sqlCommand);
					this.closeConnection();
				}
				return result;
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message, sSPName));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex2.Message, sSPName));
			}
		}

		public DbDataReader ExecSPDataReader(string sSPName, List<DbParameter> ListParams)
		{
			try
			{
				DbDataReader result;
				using (SqlCommand sqlCommand = new SqlCommand(sSPName, this.m_oConnection))
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					if (ListParams != null)
					{
						sqlCommand.Parameters.AddRange(ListParams.ToArray());
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					result = sqlCommand.ExecuteReader();
					this.closeConnection();
				}
				return result;
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message, sSPName));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex2.Message, sSPName));
			}
		}

		/// <summary>
		/// The command type is chosen by the caller, so sCommand may be a procedure name or SQL
		/// text; the data set is filled through SecureSQLAccess.Fill.
		/// </summary>
		public DataSet GetDataSet(string sCommand, List<DbParameter> ListSqlParams, CommandType eCommandType)
		{
			DataSet result = new DataSet();
			try
			{
				using (SqlCommand sqlCommand = new SqlCommand(sCommand, this.m_oConnection))
				{
					sqlCommand.CommandType = eCommandType;
					if (ListSqlParams != null)
					{
						sqlCommand.Parameters.AddRange(ListSqlParams.ToArray());
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand))
					{
						int rowsFilled = SecureSQLAccess.Fill(sqlDataAdapter, result);
					}
				}
				return result;
			}
			catch (SqlException ex)
			{
				throw new Exception("An unexpected error occurred while trying to execute the stored procedure " + sCommand + "\n " + ex.ToString());
			}
			catch (Exception ex2)
			{
				throw new Exception("An unexpected error occurred while trying to execute the stored procedure " + sCommand + "\n " + ex2.ToString());
			}
			finally
			{
				this.closeConnection();
			}
		}

		/// <summary>
		/// Opens the connection and stores the transaction so that every later command enlists in
		/// it until commit or rollback.
		/// </summary>
		public void BeginTransaction()
		{
			try
			{
				this.openConnection();
				this.m_oTransaction = this.m_oConnection.BeginTransaction();
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to begin the transaction." + Environment.NewLine + ex.Message));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to begin the transaction." + Environment.NewLine + ex2.Message));
			}
		}

		/// <summary>
		/// Requires a prior BeginTransaction; with none, the null transaction fails and the catch
		/// tries a rollback, whose own error is the one that reaches the caller.
		/// </summary>
		public void CommitTransaction()
		{
			try
			{
				this.m_oTransaction.Commit();
			}
			catch (SqlException ex)
			{
				// RollBackTransaction disposes and clears the field itself, so the finally below
				// finds it null; if the rollback throws, its exception replaces the commit error.
				this.RollBackTransaction();
				throw new Exception("An unexpected error occurred while trying to commit the transaction" + Environment.NewLine + ex.Message);
			}
			catch (Exception ex2)
			{
				this.RollBackTransaction();
				throw new Exception("An unexpected error occurred while trying to commit the transaction" + Environment.NewLine + ex2.Message);
			}
			finally
			{
				// Clearing the field lets the next closeConnection call close an owned connection;
				// commit does not close it here.
				if (this.m_oTransaction != null)
				{
					this.m_oTransaction.Dispose();
				}
				this.m_oTransaction = null;
			}
		}

		/// <summary>
		/// Splits a script on lines that begin with GO, in any letter case, and runs each piece in
		/// order over one connection.
		/// </summary>
		public void ExecTextCommand(string sCommandText)
		{
			try
			{
				// With Multiline, the anchor matches at the start of every line: "CREATE TABLE T(a
				// int)\nGO\nINSERT T VALUES(1)" becomes two pieces, and any text after GO on its
				// line is carried into the next piece.
				string[] arrCommand = Regex.Split(sCommandText, "^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline);
				this.ExecArrayCommand(arrCommand);
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("An unexpected error occurred while trying to Execute the text command {0}" + Environment.NewLine + ex.Message, sCommandText));
			}
		}

		/// <summary>
		/// Runs the procedure and returns the SqlValue of the named parameter, so SQL null comes
		/// back as a SqlTypes null rather than DBNull.
		/// </summary>
		public object GetRetValFromSP(string sSPName, List<DbParameter> lParams, DbParameter oParamToReturn)
		{
			try
			{
				object result;
				using (SqlCommand sqlCommand = new SqlCommand(sSPName, this.m_oConnection))
				{
					sqlCommand.CommandType = CommandType.StoredProcedure;
					if (lParams != null)
					{
						// A lone parameter is forced to Output so it can carry the result; with
						// two or more, the caller must set the directions.
						if (lParams.Count == 1)
						{
							lParams[0].Direction = ParameterDirection.Output;
						}
						sqlCommand.Parameters.AddRange(lParams.ToArray());
					}
					else
					{
						throw new Exception("GetRetValFromSP function must has at least 1 output parameter");
					}
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					this.openConnection();
					int affectedRows = SecureSQLAccess.ExecuteNonQuery(sqlCommand);
					// SqlParameter.ToString returns the parameter name, so this finds the matching
					// parameter in the collection.
					result = sqlCommand.Parameters[oParamToReturn.ToString()].SqlValue;
					this.closeConnection();
				}
				return result;
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex.Message, sSPName));
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception(string.Format("An unexpected error occurred while trying to execute the stored procedure {0}," + Environment.NewLine + ex2.Message, sSPName));
			}
		}

		public bool IsExists(string sDBName)
		{
			try
			{
				SqlCommand sqlCommand = new SqlCommand(string.Format(Resources.dbIsDataBaseExist, sDBName), this.m_oConnection);
				sqlCommand.Parameters.AddWithValue("@DBName", sDBName);
				bool result;
				try
				{
					this.openConnection();
					// Convert.ToInt32 turns a null scalar into 0, which reports that the database
					// does not exist.
					result = (Convert.ToInt32(SecureSQLAccess.ExecuteScalar(sqlCommand)) > 0);
					this.closeConnection();
				}
				finally
				{
					if (sqlCommand != null)
					{
						sqlCommand.Dispose();
					}
				}
				return result;
			}
			catch (Exception innerException)
			{
				// This is the only method that keeps the original exception as the inner
				// exception.
				this.closeConnection();
				throw new Exception("An unexpected error occurred while trying to check if DataBase " + sDBName + " is exist", innerException);
			}
		}

		/// <summary>
		/// Opens the connection directly, bypassing openConnection, and reports any failure as
		/// false; on success the connection is left open.
		/// </summary>
		public bool TestConnection()
		{
			bool result;
			try
			{
				this.m_oConnection.Open();
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// One command object is reused, with its text replaced for each piece, so all pieces share
		/// the same connection and transaction.
		/// </summary>
		public void ExecArrayCommand(string[] arrCommand)
		{
			try
			{
				using (SqlCommand sqlCommand = new SqlCommand())
				{
					sqlCommand.Connection = this.m_oConnection;
					sqlCommand.CommandType = CommandType.Text;
					this.openConnection();
					if (this.m_oTransaction != null)
					{
						sqlCommand.Transaction = this.m_oTransaction;
					}
					string[] array = arrCommand;
					for (int i = 0; i < array.Length; i++)
					{
						string text = array[i];
						// Empty or whitespace-only pieces, such as the text after a final GO, are
						// skipped rather than sent to the server.
						if (!(text.Trim() == string.Empty))
						{
							sqlCommand.CommandText = text;
							int affectedRows = SecureSQLAccess.ExecuteNonQuery(sqlCommand);
						}
					}
					this.closeConnection();
				}
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception("An unexpected error occurred while trying to execute the array command" + Environment.NewLine + ex.Message);
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception("An unexpected error occurred while trying to execute the array command" + Environment.NewLine + ex2.Message);
			}
		}

		/// <summary>
		/// Cancels the pending transaction; whether or not that succeeds, the transaction is
		/// disposed and cleared so a new one can begin.
		/// </summary>
		public void RollBackTransaction()
		{
			try
			{
				this.m_oTransaction.Rollback();
			}
			catch (SqlException ex)
			{
				this.closeConnection();
				throw new Exception("An unexpected error occurred while trying to RollBack the transaction." + Environment.NewLine + ex.Message);
			}
			catch (Exception ex2)
			{
				this.closeConnection();
				throw new Exception("An unexpected error occurred while trying to RollBack the transaction." + Environment.NewLine + ex2.Message);
			}
			finally
			{
				if (this.m_oTransaction != null)
				{
					this.m_oTransaction.Dispose();
				}
				this.m_oTransaction = null;
			}
		}

		/// <summary>
		/// Opens an owned connection on demand; a caller-supplied connection must already be open,
		/// because this class never opens it.
		/// </summary>
		private void openConnection()
		{
			try
			{
				if (this.m_oConnection.State != ConnectionState.Open)
				{
					if (this.m_fOverExistingConnection)
					{
						throw new Exception("Given Connection is not opened");
					}
					this.m_oConnection.Open();
				}
			}
			catch (SqlException ex)
			{
				throw new Exception("An unexpected error occurred while trying to open the connection, " + ex.Message + Environment.NewLine);
			}
			catch (Exception ex2)
			{
				throw new Exception("An unexpected error occurred while trying to open the connection, " + ex2.Message + Environment.NewLine);
			}
		}

		/// <summary>
		/// Closes only when all three hold: the connection is owned, no transaction is pending, and
		/// it is not already closed.
		/// </summary>
		private void closeConnection()
		{
			try
			{
				if (!this.m_fOverExistingConnection && this.m_oTransaction == null && this.m_oConnection.State != ConnectionState.Closed)
				{
					this.m_oConnection.Close();
				}
			}
			catch (SqlException ex)
			{
				throw new Exception("An unexpected error occurred while trying to close the connection, " + ex.Message + Environment.NewLine);
			}
			catch (Exception ex2)
			{
				throw new Exception("An unexpected error occurred while trying to close the connection, " + ex2.Message + Environment.NewLine);
			}
		}

		/// <summary>
		/// Releases an owned connection and any transaction still pending; a caller-supplied
		/// connection is left for the caller to dispose.
		/// </summary>
		public void Dispose()
		{
			if (this.m_oConnection != null && !this.m_fOverExistingConnection)
			{
				this.m_oConnection.Dispose();
			}
			if (this.m_oTransaction != null)
			{
				this.m_oTransaction.Dispose();
			}
		}

		/// <summary>
		/// Translates the field-type enum into the matching SqlDbType, with Table mapped to
		/// Structured for table-valued parameters; any unlisted value falls back to VarChar.
		/// </summary>
		private void FromSqlType(eDBFieldType eSqlType)
		{
			switch (eSqlType)
			{
			case eDBFieldType.Boolean:
				this.m_eSqlDbType = SqlDbType.Bit;
				return;
			case eDBFieldType.Char:
				this.m_eSqlDbType = SqlDbType.Char;
				return;
			case eDBFieldType.DateTime:
				this.m_eSqlDbType = SqlDbType.DateTime;
				return;
			case eDBFieldType.Decimal:
				this.m_eSqlDbType = SqlDbType.Decimal;
				return;
			case eDBFieldType.Int:
				this.m_eSqlDbType = SqlDbType.Int;
				return;
			case eDBFieldType.SmallInt:
				this.m_eSqlDbType = SqlDbType.SmallInt;
				return;
			case eDBFieldType.TinyInt:
				this.m_eSqlDbType = SqlDbType.TinyInt;
				return;
			case eDBFieldType.VarChar:
				this.m_eSqlDbType = SqlDbType.VarChar;
				return;
			case eDBFieldType.Variant:
				this.m_eSqlDbType = SqlDbType.Variant;
				return;
			case eDBFieldType.BigInt:
				this.m_eSqlDbType = SqlDbType.BigInt;
				return;
			case eDBFieldType.UniqueIdentifier:
				this.m_eSqlDbType = SqlDbType.UniqueIdentifier;
				return;
			case eDBFieldType.Image:
				this.m_eSqlDbType = SqlDbType.Image;
				return;
			case eDBFieldType.XML:
				this.m_eSqlDbType = SqlDbType.Xml;
				return;
			case eDBFieldType.VarBinary:
				this.m_eSqlDbType = SqlDbType.VarBinary;
				return;
			case eDBFieldType.Table:
				this.m_eSqlDbType = SqlDbType.Structured;
				return;
			default:
				this.m_eSqlDbType = SqlDbType.VarChar;
				return;
			}
		}
	}
}
