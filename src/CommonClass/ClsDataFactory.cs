/*
 * Maps a DatabaseType value to matching ADO.NET provider objects: SQL Server, Oracle, DB2, Excel
 * through OLE DB, and Access through ODBC. A connection, command, adapter and parameter used
 * together must share one DatabaseType, because the adapter casts the command to that provider's
 * class. Any value not handled falls back to the SQL Server classes.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using System.Data.SqlClient;
using IBM.Data.DB2;
using System.Data.OleDb;
using System.Data.Odbc;
using Oracle.ManagedDataAccess.Client;




namespace CommonClass
{
    internal class ClsDataFactory
    {
        /// <summary>
        /// Private, so the class is used only through its static factory methods.
        /// </summary>
        private ClsDataFactory()
        {

        }

        ///<summary>
        /// Implemetation for creating IDbConnection for various databases.
        ///</summary>
        /// <returns>Returns IDbConnection.</returns>
        public static IDbConnection CreateConnection(string ConnectionString, DatabaseType dbtype)
        {
            IDbConnection ReturnIDbConn;
            switch (dbtype)
            {
                case DatabaseType.Excel:
                    // The builder parses the string, so an Encrypt key is removed wherever it
                    // appears and in any letter case; the rebuilt string holds the same other keys
                    // but may differ in spacing or quoting.
                    DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                    builder.ConnectionString = ConnectionString;
                    if (builder.ContainsKey("Encrypt"))
                    {
                        builder.Remove("Encrypt");
                    }
                    ConnectionString = builder.ConnectionString;
                    ReturnIDbConn = new OleDbConnection(ConnectionString);
                    break;

                case DatabaseType.Access:
                    OdbcConnection conn = new OdbcConnection();
                    conn.ConnectionString = ConnectionString;
                    ReturnIDbConn = new OdbcConnection(ConnectionString);
                    break;

                case DatabaseType.SQLServer:
                    ReturnIDbConn = new SqlConnection(ConnectionString);
                    break;
                case DatabaseType.Oracle:
                    ReturnIDbConn = new OracleConnection(ConnectionString);
                    break;
                case DatabaseType.DB2:
                    ReturnIDbConn = new DB2Connection(ConnectionString);
                    break;
                default:
                    ReturnIDbConn = new SqlConnection(ConnectionString);
                    break;
            }

            return ReturnIDbConn;
        }
        ///<summary>
        /// Implemetation for creating IDbCommand for various databases.
        ///</summary>
        /// <returns>Returns IDbCommand.</returns>
        public static IDbCommand CreateCommand(DatabaseType dbtype)
        {
            // Returns a bare command; the caller must set its text, connection and parameters
            // before use.
            IDbCommand ReturnIDbCommand;
            switch (dbtype)
            {
                case DatabaseType.Excel:
                    ReturnIDbCommand = new OleDbCommand();
                    break;
                case DatabaseType.Access:
                    ReturnIDbCommand = new OdbcCommand();
                    break;
                case DatabaseType.SQLServer:
                    ReturnIDbCommand = new SqlCommand();
                    break;
                case DatabaseType.Oracle:
                    ReturnIDbCommand = new OracleCommand();
                    break;
                case DatabaseType.DB2:
                    ReturnIDbCommand = new DB2Command();
                    break;
                default:
                    ReturnIDbCommand = new SqlCommand();
                    break;
            }
            return ReturnIDbCommand;
        }

        ///<summary>
        /// Implemetation for creating IDbDataAdapter for various databases.
        ///</summary>
        /// <returns>Returns IDbDataAdapter.</returns>
        public static DbDataAdapter CreateAdapter(IDbCommand cmdObj, DatabaseType dbtype)
        {
            // cmdObj must be that provider's command class, such as one from CreateCommand with
            // the same dbtype; otherwise the cast throws InvalidCastException.
            DbDataAdapter ReturnDataAdapter;
            switch (dbtype)
            {
                case DatabaseType.Excel:
                    ReturnDataAdapter = new OleDbDataAdapter((OleDbCommand)cmdObj);
                    break;
                case DatabaseType.Access:
                    ReturnDataAdapter = new OdbcDataAdapter((OdbcCommand)cmdObj);
                    break;
                case DatabaseType.SQLServer:
                    ReturnDataAdapter = new SqlDataAdapter((SqlCommand)cmdObj);
                    break;
                case DatabaseType.Oracle:
                    ReturnDataAdapter = new OracleDataAdapter((OracleCommand)cmdObj);
                    break;
                case DatabaseType.DB2:
                    ReturnDataAdapter = new DB2DataAdapter((DB2Command)cmdObj);
                    break;
                default:
                    ReturnDataAdapter = new SqlDataAdapter((SqlCommand)cmdObj);
                    break;
            }

            return ReturnDataAdapter;
        }


        /// <summary>
        /// Values are always passed as strings, so the provider infers a string parameter type.
        /// paramName follows each provider's own convention: @ names for SQL Server, : names for
        /// Oracle, while OLE DB and ODBC bind by position.
        /// </summary>
        public static IDbDataParameter CreateParam(DatabaseType dbtype, string paramName, string paramVal)
        {
            DbParameter ReturnParam;
            switch (dbtype)
            {
                case DatabaseType.Excel:
                    ReturnParam = new OleDbParameter(paramName, paramVal);
                    break;
                case DatabaseType.Access:
                    ReturnParam = new OdbcParameter(paramName, paramVal);
                    break;
                case DatabaseType.SQLServer:
                    ReturnParam = new SqlParameter(paramName, paramVal);
                    break;
                case DatabaseType.Oracle:
                    ReturnParam = new OracleParameter(paramName, paramVal);
                    break;
                case DatabaseType.DB2:
                    ReturnParam = new DB2Parameter(paramName, paramVal);
                    break;
                default:
                    ReturnParam = new SqlParameter(paramName, paramVal);
                    break;
            }

            return ReturnParam;
        }
    }
}
