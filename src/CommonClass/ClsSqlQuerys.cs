/*
 * Runs SQL text, stored procedures and bulk copies against databases whose encrypted connection
 * strings are stored as Row elements in XML_Providers.xml. Overloads without a ProviderId use the
 * active row named by the DBConnProviderID setting and take the database type from the
 * DatabaseType or DbType setting. Overloads with one look that row up directly, mostly reject it
 * when IsActive is false, and parse its ProviderType. Most methods open and close a connection as
 * a probe, then build a command through ClsDataFactory and fill a DataSet or reopen around a
 * scalar or non-query call; every call uses its own connection.
 */
using IBM.Data.DB2;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Net.Security;
using System.Xml.Linq;
using WelmeTro;

namespace CommonClass
{
    public class ClsSqlQuerys
    {
        /// <summary>
        /// Serilog logger tagged with this class, shared by all calls; it records connection-string
        /// failures, the ProviderId query path of FunPubStaReturnDataSet and each sheet name the
        /// sheet readers inspect.
        /// </summary>
        private readonly Serilog.ILogger logger = Serilog.Log.ForContext<ClsSqlQuerys>();

        /// <summary>
        /// Reads the DatabaseType app setting and parses it as a DatabaseType member name.
        /// Enum.Parse is case-sensitive here, throws ArgumentNullException when the setting is
        /// missing and ArgumentException when the text is not a member. Most overloads without a
        /// ProviderId use this setting.
        /// </summary>
        private DatabaseType FunPriStaGetDatabaseType()
        {
            return (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DatabaseType"]);
        }

        /// <summary>
        /// Same parse as above but from the DbType setting. Only the two-argument GetTable,
        /// GetRowCount, DeleteTable and InsertMasterDB read it, so the two settings may differ and
        /// each method follows only its own.
        /// </summary>
        private DatabaseType FunPriStaGetDbType()
        {
            return (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DbType"]);
        }

        /// <summary>
        /// Finds the connection string for the default provider: the Row whose ProviderId equals
        /// DBConnProviderID and whose IsActive is "true". It returns an empty string when the XML
        /// file does not exist. Any failure is logged and rethrown as a new Exception. This
        /// includes no matching row, where Provider is null and reading its element throws
        /// NullReferenceException.
        /// </summary>
        public string GetConnString()
        {
            try
            {
                // The path is plain string concatenation, so RepositoryPath and XmlDataBasePath
                // must already end with a directory separator for the file name to land in the
                // right folder.
                string FilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Providers.xml";

                string ConnectionPoolID = ConfigurationManager.AppSettings["DBConnProviderID"];
                string Connstr = "";

                // A missing file is not an error here; callers receive "" and fail later when they
                // try to open a connection with it.
                if (File.Exists(FilePath))
                {

                    XDocument xml = XDocument.Load(FilePath);

                    // Both tests are ordinal string comparisons, so IsActive must be exactly
                    // "true" in lower case. A Row lacking either attribute makes the lambda throw
                    // NullReferenceException. When several rows match, FirstOrDefault takes the
                    // first in document order.
                    XElement Provider = xml.Descendants("Row").Where(e => e.Attribute("ProviderId").Value == ConnectionPoolID && e.Attribute("IsActive").Value == "true").FirstOrDefault();

                    // The stored connection string is encrypted and is decrypted with the fixed
                    // key passed here. FunPriStaGetProviderDetails must use the same key so both
                    // lookups read the same file format.
                    Connstr = EncryptDecrypt.Decrypt(Provider.Element("ConnectionString").Value, "YOUR_CONNECTION_STRING_KEY");
                }
                return Connstr;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Connection Fail: Exception in Connection String ");
                // The new exception carries the original message and stack trace as text only; the
                // original exception is not attached as InnerException.
                throw new Exception("Connection Failed (" + ex.Message + ex.StackTrace + ")");
            }
        }

        /// <summary>
        /// Every overload that has no ProviderId gets its connection string through this wrapper.
        /// </summary>
        private string FunPriStaGetConnectionString()
        {
            return GetConnString();
        }

        /// <summary>
        /// Looks up one provider Row by id and returns three strings. Index 0 is the decrypted
        /// connection string, 1 the ProviderType text and 2 the IsActive text. It does not filter
        /// on IsActive. Callers that require an active provider test index 2 themselves with
        /// bool.Parse. An unknown id leaves Provider null, and the resulting NullReferenceException
        /// comes back rewrapped as a plain Exception.
        /// </summary>
        private string[] FunPriStaGetProviderDetails(int ProviderId)
        {
            try
            {
                var rootPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Providers.xml";
                XDocument xml_Providers = XDocument.Load(rootPath);
                // The int is compared through ToString, so an attribute written as "07" does not
                // match id 7.
                XElement Provider = xml_Providers.Descendants("Row").Where(xml2 => xml2.Attribute("ProviderId").Value == ProviderId.ToString()).FirstOrDefault();
                string[] arrStrConnSetup = new string[3];
                arrStrConnSetup[0] = EncryptDecrypt.Decrypt(Provider.Element("ConnectionString").Value, "YOUR_CONNECTION_STRING_KEY");
                arrStrConnSetup[1] = Provider.Attribute("ProviderType").Value;
                arrStrConnSetup[2] = Provider.Attribute("IsActive").Value;
                return arrStrConnSetup;
            }
            catch (Exception ex)
            {
                // Message and stack trace are joined into one string; the caller sees only a
                // generic Exception.
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs each query of the array against the default provider and stores its result in a
        /// table named by its index. For two queries the DataSet holds Tables["0"] and Tables["1"].
        /// An empty array still performs the probe and returns an empty DataSet.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string[] ParamStrQuery)
        {
            DataSet _DataSetObj = new DataSet();

            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                // Probe open and close: an unreachable server or bad connection string surfaces
                // here as "Connection Failed (...)" before any command is built.
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            // One command object is reused for every query; only CommandText changes between
            // iterations.
            _Command.Connection = _Conn;
            for (int Count = 0; Count < ParamStrQuery.Count(); Count++)
            {
                _Command.CommandText = ParamStrQuery[Count];
                DbDataAdapter _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
                // DbDataAdapter.Fill opens a closed connection itself and closes it again
                // afterwards, so no explicit Open is needed in this loop.
                _ObjAdapter.Fill(_DataSetObj, Count.ToString());
            }
            return _DataSetObj;
        }
        /// <summary>
        /// Calls an Oracle stored procedure for the provider with this id, passing the reporting
        /// date text and reading rows from its REF CURSOR output. ProviderType and IsActive are not
        /// consulted. Convert.ToInt32 turns a null id into 0 and throws FormatException for
        /// non-numeric text.
        /// </summary>
        public DataTable GetTable(string SpName, string ProviderId, String ReportingDate)
        {
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(Convert.ToInt32(ProviderId));
            string StrConnectionString = _ConnectionDetails[0];
            OracleCommand cmd = new OracleCommand();
            var dataTable = new DataTable();
            OracleConnection conn = new OracleConnection(StrConnectionString);
            try
            {
                conn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;
                // OracleCommand binds by position unless BindByName is set, so the procedure's
                // first parameter receives RptDate and its second must be the output cursor; the
                // names here do not steer the binding.
                cmd.Parameters.Add("RptDate", ReportingDate);
                cmd.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                // The adapter reads the cursor returned in TableData, so the DataTable gets
                // whatever columns the procedure selects.
                da.Fill(dataTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing in finally returns the connection to the pool whether Fill succeeded or
                // threw.
                conn.Close();
            }

            return dataTable;
        }
        /// <summary>
        /// Default-provider version of GetTable, branching on the DbType setting. Oracle and every
        /// unlisted type call the procedure with RptDate plus a REF CURSOR output. DB2 passes only
        /// RptDate and fills from the result set the procedure itself returns.
        /// </summary>
        public DataTable GetTable(string SpName, String ReportingDate)
        {
            string StrConnectionString = FunPriStaGetConnectionString();
            DataTable _ReturnDataTableObj = new DataTable();
            // Uses DbType, not DatabaseType, so this method can target a different engine than the
            // FunPubSta overloads if the two settings disagree.
            DatabaseType _CurrentDataBaseType = FunPriStaGetDbType();
            switch (_CurrentDataBaseType)
            {
                case DatabaseType.Oracle:
                    OracleCommand cmd = new OracleCommand();
                    OracleConnection conn = new OracleConnection(StrConnectionString);
                    try
                    {
                        conn.Open();
                        cmd.CommandText = SpName;
                        cmd.Connection = conn;

                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("RptDate", ReportingDate);
                        cmd.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter da = new OracleDataAdapter(cmd);
                        da.Fill(_ReturnDataTableObj);
                    }
                    catch (Exception ex)
                    {
                        throw ex;   
                    }
                    finally
                    {
                        conn.Close();
                    }
                    break;
                case DatabaseType.DB2:
                    DB2Command db2Cmd = new DB2Command();
                    DB2Connection db2Conn = new DB2Connection(StrConnectionString);
                    try
                    {
                        db2Conn.Open();
                        db2Cmd.CommandText = SpName;
                        db2Cmd.Connection = db2Conn;

                        db2Cmd.CommandType = CommandType.StoredProcedure;
                        // The DB2 input is a VarChar of length 30, so ReportingDate text longer
                        // than 30 characters does not fit this parameter.
                        DB2Parameter par1 = new DB2Parameter("RptDate", DB2Type.VarChar, 30);
                        par1.Direction = ParameterDirection.Input;
                        par1.Value = ReportingDate;
                        db2Cmd.Parameters.Add(par1);

                        DB2DataAdapter da1 = new DB2DataAdapter(db2Cmd);

                        // No output cursor parameter is declared for DB2; the adapter reads the
                        // procedure's returned result set directly.
                        da1.Fill(_ReturnDataTableObj);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        db2Conn.Close();
                    }
                    break;
                // Any type other than Oracle and DB2, SQLServer included, takes this Oracle path
                // with an OracleConnection.
                default:
                    OracleCommand cmdD = new OracleCommand();
                    OracleConnection connD = new OracleConnection(StrConnectionString);
                    try
                    {
                        connD.Open();
                        cmdD.CommandText = SpName;
                        cmdD.Connection = connD;

                        cmdD.CommandType = CommandType.StoredProcedure;
                        cmdD.Parameters.Add("RptDate", ReportingDate);
                        cmdD.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter da = new OracleDataAdapter(cmdD);
                        da.Fill(_ReturnDataTableObj);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        connD.Close();
                    }
                    break;
            }
            return _ReturnDataTableObj;
        }
        /// <summary>
        /// Returns the row count of one table as text, for example "42", using the engine named by
        /// DbType. The probe open and close comes first, then the connection is reopened just for
        /// ExecuteScalar and closed in finally.
        /// </summary>
        public string GetRowCount(string tablename)
        {
            string _ReturnRowCount = string.Empty;
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDbType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.Connection = _Conn;
            // The table name is appended verbatim, so a schema-qualified name such as SCHEMA.TABLE
            // works and the name must be valid in the target dialect.
            _Command.CommandText = "select count(*) from " + tablename;
            try
            {
                _Conn.Open();
                _ReturnRowCount = _Command.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _Conn.Close();
            }

            return _ReturnRowCount;
        }
        /// <summary>
        /// Calls the stored procedure SpName with one input parameter DATATABLEName holding the
        /// DataTable string and discards the affected-row count. What the procedure deletes is
        /// decided entirely on the server.
        /// </summary>
        public void DeleteTable(string SpName, string DataTable)
        {
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDbType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.Connection = _Conn;
            
            // The parameter comes from ClsDataFactory, so its concrete type matches the engine
            // selected by DbType.
            IDbDataParameter _ObjSqlParameter = ClsDataFactory.CreateParam(_CurrentDataBaseType, "DATATABLEName", DataTable);
            try
            {
                _Conn.Open();
                // CommandType must be StoredProcedure so the provider treats CommandText as a
                // procedure name rather than SQL text.
                _Command.CommandType = CommandType.StoredProcedure;
                _Command.CommandText = SpName;
                _Command.Parameters.Add(_ObjSqlParameter);
                _Command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _Conn.Close();
            }

        }

        /// <summary>
        /// Tests an arbitrary connection string for the given type name by opening and closing it.
        /// It never returns false: a bad type name, a bad string or an unreachable server all end
        /// in an Exception carrying message and stack trace.
        /// </summary>
        public bool FunPubBoolCheckConnection(string ParamConnectionString, string ParamDatabasetype)
        {
            try
            {
                string _Connection = ParamConnectionString;
                DatabaseType _Databasetype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ParamDatabasetype);
                IDbConnection _Conn = ClsDataFactory.CreateConnection(_Connection, _Databasetype);
                _Conn.Open();
                _Conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// ProviderId version of the query-array overload: the provider must be active, its
        /// ProviderType selects the engine, and results again land in tables named "0", "1" and so
        /// on.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string[] ParamStrQuery)
        {
            DataSet DataSetObj = new DataSet();
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for anything else. This check is looser than the exact "true" match GetConnString
            // requires.
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            // ProviderType must be spelled exactly like a DatabaseType member, because Enum.Parse
            // here is case-sensitive.
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.Connection = _Conn;
            for (int Count = 0; Count < ParamStrQuery.Count(); Count++)
            {
                _Command.CommandText = ParamStrQuery[Count];
                DbDataAdapter _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
                _ObjAdapter.Fill(DataSetObj, Count.ToString());
            }
            return DataSetObj;
        }

        /// <summary>
        /// Runs a single query on the default provider. With no table name given, Fill names the
        /// result table "Table" and adds further tables if the query yields several result sets.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string ParamStrQuery)
        {
            DataSet _DataSetObj = new DataSet();

            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ParamStrQuery;
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapter.Fill(_DataSetObj);
            return _DataSetObj;
        }

        /// <summary>
        /// ProviderId version for one query with logging. Unlike the other overloads it opens the
        /// connection explicitly before Fill, closes it on both paths, and rethrows with throw so
        /// the original exception and stack trace reach the caller.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string ParamStrQuery)
        {
            logger.Debug("FunPubStaReturnDataSet(): ProviderId={id} Query={query}", ProviderId, ParamStrQuery);

            DataSet DataSetObj = new DataSet();

            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            string StrConnectionString = _ConnectionDetails[0];
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;

            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            try
            {
                IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
                _Command.CommandText = ParamStrQuery;
                _Command.Connection = _Conn;
                DbDataAdapter _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);

                // Fill leaves an already open connection open, which is why the explicit Close
                // follows it.
                _Conn.Open();
                _ObjAdapter.Fill(DataSetObj);
                _Conn.Close();
            }
            catch (Exception ex)
            {
                // The log entry records both the provider id and the full query text, so queries
                // containing sensitive literals appear in the error log.
                logger.Error(ex, "FunPubStaReturnDataSet(): Error while fetching data through query.ProviderId={id} Query={query}", ProviderId, ParamStrQuery);
                _Conn.Close();
                throw;
            }

            logger.Debug("FunPubStaReturnDataSet(): returning from function.");
            return DataSetObj;
        }
        /// <summary>
        /// Returns the first column of the first row of the query on the default provider.
        /// ExecuteScalar gives null when the query returns no rows and DBNull.Value when that cell
        /// is NULL. The initial 0 is never returned once ExecuteScalar completes.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(string ParamStrQuery)
        {
            object obj = 0;
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ParamStrQuery;
            _Command.Connection = _Conn;
      
            // The probe left the connection closed, so it is reopened here for the real command.
            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            try
            {
                obj = _Command.ExecuteScalar();
            }
            finally
            {
                // Closing only when Open avoids a second Close on a connection that failed or was
                // already closed.
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
            }

            return obj;
        }

        /// <summary>
        /// ProviderId version of the scalar call: rejects inactive providers, takes the engine from
        /// ProviderType, then follows the same probe, reopen, execute and close sequence.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(int ProviderId, string ParamStrQuery)
        {
            object obj = 0;
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ParamStrQuery;
            _Command.Connection = _Conn;

            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            try
            {
                obj = _Command.ExecuteScalar();
            }
            finally
            {
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
            }

            return obj;
        }

        /// <summary>
        /// Executes one statement on the default provider and returns the affected-row count
        /// reported by the provider. For statements that change no rows, such as DDL, ADO.NET
        /// providers commonly report -1.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(string ParamStrQuery)
        {
            int _NoOfRowsAffected = 0;
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ParamStrQuery;
            _Command.Connection = _Conn;

            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            try
            {
                _NoOfRowsAffected = _Command.ExecuteNonQuery();
            }
            finally
            {
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
            }

            return _NoOfRowsAffected;
        }

        /// <summary>
        /// ProviderId version of the single non-query: same inactive check and ProviderType parsing
        /// as the other provider overloads, then one ExecuteNonQuery.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(int ProviderId, string ParamStrQuery)
        {
            int _NoOfRowsAffected = 0;
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ParamStrQuery;
            _Command.Connection = _Conn;

            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            try
            {
                _NoOfRowsAffected = _Command.ExecuteNonQuery();
            }
            finally
            {
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
            }

            return _NoOfRowsAffected;
        }

        /// <summary>
        /// Runs all statements inside one transaction on the default provider and returns their
        /// affected-row counts in array order. There is no probe; the connection is opened once and
        /// kept open because a transaction needs an open connection. If the second of three
        /// statements fails, the first is rolled back and no list is returned.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(string[] ParamStrQuery)
        {

            List<int> LstNoOfRowsAffected = new List<int>();
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;

            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                if (_Conn.State == ConnectionState.Closed && _Conn != null)
                    _Conn.Open();
                
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            // BeginTransaction throws if the connection is not open, which is why the connection
            // is opened above instead of probed and closed.
            IDbTransaction _Transaction = _Conn.BeginTransaction();
            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.Connection = _Conn;
            // The command must be enlisted in the transaction; SqlClient, for example, refuses to
            // execute a command whose connection has a pending local transaction it was not given.
            _Command.Transaction = _Transaction;
            try
            {
                for (int Count = 0; Count < ParamStrQuery.Count(); Count++)
                {
                    _Command.CommandText = ParamStrQuery[Count];
                    LstNoOfRowsAffected.Add(_Command.ExecuteNonQuery());
                }
                // Commit is reached only after every statement succeeded, so the returned list
                // always has one count per input statement.
                _Transaction.Commit();
            }
            catch (Exception ex)
            {
                // If Rollback itself throws, that exception's text is thrown and the original
                // error's text is lost.
                try
                {
                    _Transaction.Rollback();
                }
                catch (Exception ex1)
                {
                    throw new Exception(ex1.Message + ex1.StackTrace);
                }
                _Conn.Close();
                throw new Exception(ex.Message + ex.StackTrace);
            }
            if (_Conn.State == ConnectionState.Open)
                _Conn.Close();

            return LstNoOfRowsAffected;
        }

        /// <summary>
        /// ProviderId version of the transactional batch: the provider must be active and
        /// ProviderType picks the engine; otherwise identical in ordering, commit and rollback
        /// behaviour.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(int ProviderId, string[] ParamStrQuery)
        {

            List<int> LstNoOfRowsAffected = new List<int>();
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;

            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                if (_Conn.State == ConnectionState.Closed && _Conn != null)
                    _Conn.Open();

            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbTransaction _Transaction = _Conn.BeginTransaction();
            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.Connection = _Conn;
            _Command.Transaction = _Transaction;
            try
            {
                for (int Count = 0; Count < ParamStrQuery.Count(); Count++)
                {
                    _Command.CommandText = ParamStrQuery[Count];
                    LstNoOfRowsAffected.Add(_Command.ExecuteNonQuery());
                }
                _Transaction.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    _Transaction.Rollback();
                }
                catch (Exception ex1)
                {
                    throw new Exception(ex1.Message + ex1.StackTrace);
                }
                _Conn.Close();
                throw new Exception(ex.Message + ex.StackTrace);
            }
            if (_Conn.State == ConnectionState.Open)
                _Conn.Close();

            return LstNoOfRowsAffected;
        }
        /// <summary>
        /// Lists table names on the default provider as DataRows from the first result table.
        /// Oracle reads tabs, the current user's own tables. SQL Server reads
        /// INFORMATION_SCHEMA.TABLES, which includes views as well as base tables.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName()
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            if (_CurrentDataBaseType == DatabaseType.Oracle)
            {
                _Command.CommandText = "select table_name from tabs";
            }
            else if (_CurrentDataBaseType == DatabaseType.SQLServer)
            {
                _Command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            }
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapterLoc.Fill(_ObjDataSetLoc);
            // AsEnumerable comes from System.Data.DataSetExtensions; rows are read in the order
            // the server returned them, with no sorting applied.
            return _ObjDataSetLoc.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// ProviderId version of the table-name listing, using the provider's ProviderType to
        /// choose between the Oracle and SQL Server catalog queries.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName(int ProviderId)
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            if (_CurrentDataBaseType == DatabaseType.Oracle)
            {
                _Command.CommandText = "select table_name from tabs";
            }
            else if (_CurrentDataBaseType == DatabaseType.SQLServer)
            {
                _Command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            }
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapterLoc.Fill(_ObjDataSetLoc);
            return _ObjDataSetLoc.Tables[0].AsEnumerable();
        }


        /// <summary>
        /// Lists the column names of one table on the default provider, matching the table name
        /// case-insensitively by upper-casing both sides. Oracle's all_tab_columns covers every
        /// schema the user can see, so a table name present in two schemas returns the columns of
        /// both.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(string ParamTableName)
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            // Single quotes are doubled before the name goes into a string literal, so O'Brien
            // becomes O''Brien. A null name becomes "" and matches no table, giving zero rows.
            string _EscapedTableName = (ParamTableName ?? string.Empty).Replace("'", "''");
            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            if (_CurrentDataBaseType == DatabaseType.Oracle)
            {
                _Command.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper('" + _EscapedTableName + "')";
            }
            else if (_CurrentDataBaseType == DatabaseType.SQLServer)
            {
                _Command.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper('" + _EscapedTableName + "')";
            }
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapterLoc.Fill(_ObjDataSetLoc);
            return _ObjDataSetLoc.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// ProviderId version of the column listing with the same quoting and case-insensitive
        /// match; the engine comes from ProviderType.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(int ProviderId, string ParamTableName)
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            string _EscapedTableName = (ParamTableName ?? string.Empty).Replace("'", "''");
            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            if (_CurrentDataBaseType == DatabaseType.Oracle)
            {
                _Command.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper('" + _EscapedTableName + "')";
            }
            else if (_CurrentDataBaseType == DatabaseType.SQLServer)
            {
                _Command.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper('" + _EscapedTableName + "')";
            }
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapterLoc.Fill(_ObjDataSetLoc);
            return _ObjDataSetLoc.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Returns table and column name pairs for the default provider. Oracle joins
        /// all_tab_columns to tabs on table name. SQL Server joins sys.tables to
        /// information_schema.columns, so views are excluded. The SQL Server first column is headed
        /// name rather than table_name, so callers reading by column name see different headers per
        /// engine.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails()
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            switch (_CurrentDataBaseType)
            {
                case DatabaseType.Oracle:
                    _Command.CommandText = "select tabs.table_name, all_tab_columns.column_name from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    break;
                case DatabaseType.SQLServer:
                    _Command.CommandText = "select t.name, c.Column_Name from sys.tables t INNER JOIN information_schema.columns c ON c.Table_Name = t.Name";
                    break;
            }
            _Command.Connection = _Conn;
            DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            _ObjAdapterLoc.Fill(_ObjDataSetLoc);
            return _ObjDataSetLoc.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// ProviderId version of the table and column listing with a branch per engine. Oracle, SQL
        /// Server and DB2 query their catalogs. Access and Excel return sheet or table names from
        /// the driver's schema with no column names. Any other type yields an empty sequence. Each
        /// database branch uses its own probe and discards the probe's error detail.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails(int ProviderId)
        {
            DataSet _ObjDataSetLoc = new DataSet();
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(_ConnectionDetails[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string StrConnectionString = _ConnectionDetails[0];
            DatabaseType _CurrentDataBaseType = (DatabaseType)Enum.Parse(typeof(DatabaseType), _ConnectionDetails[1]);
            switch (_CurrentDataBaseType)
            {
                case DatabaseType.Oracle:
                    IDbConnection _Conn;
                    try
                    {
                        _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                        _Conn.Open();
                        _Conn.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }

                    IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
                    _Command.CommandText = "select tabs.table_name, all_tab_columns.column_name from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    _Command.Connection = _Conn;
                    DbDataAdapter _ObjAdapterLoc = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
                    _ObjAdapterLoc.Fill(_ObjDataSetLoc);
                    return _ObjDataSetLoc.Tables[0].AsEnumerable();
                case DatabaseType.SQLServer:
                    IDbConnection _Conn1;
                    try
                    {
                        _Conn1 = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                        _Conn1.Open();
                        _Conn1.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }

                    IDbCommand _Command1 = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
                    // Unlike the default-provider overload, this reads information_schema.columns
                    // alone, so view columns are included and the headers are TABLE_NAME and
                    // COLUMN_NAME.
                    _Command1.CommandText = "SELECT TABLE_NAME,COLUMN_NAME FROM information_schema.columns";
                    _Command1.Connection = _Conn1;
                    DbDataAdapter _ObjAdapterLoc1 = ClsDataFactory.CreateAdapter(_Command1, _CurrentDataBaseType);
                    _ObjAdapterLoc1.Fill(_ObjDataSetLoc);
                    return _ObjDataSetLoc.Tables[0].AsEnumerable();
                case DatabaseType.Access:
                    // Access goes through the ODBC schema reader, so the same "$" name filter
                    // applies to its table names.
                    return ConvertStrArrToDT(GetExcelSheetNamesOdbc(StrConnectionString)).AsEnumerable();
                case DatabaseType.Excel:
                    // Excel goes through the OLE DB schema reader; each kept sheet name becomes a
                    // row whose column_name has no value.
                    return ConvertStrArrToDT(GetExcelSheetNames(StrConnectionString)).AsEnumerable();
                case DatabaseType.DB2:
                    IDbConnection _Conn2;
                    try
                    {
                        _Conn2 = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                        _Conn2.Open();
                        _Conn2.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }

                    IDbCommand _Command2 = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
                    // The aliases give DB2 rows the same table_name and column_name headers as the
                    // Oracle branch, limited to the session's current schema.
                    _Command2.CommandText = "select tabname as table_name, colname as column_name from syscat.columns where tabschema = current_schema";
                    _Command2.Connection = _Conn2;
                    DbDataAdapter _ObjAdapterLoc2 = ClsDataFactory.CreateAdapter(_Command2, _CurrentDataBaseType);
                    _ObjAdapterLoc2.Fill(_ObjDataSetLoc);
                    return _ObjDataSetLoc.Tables[0].AsEnumerable();
                default:
                    return new DataTable().AsEnumerable();
            }
        }

        /// <summary>
        /// Wraps a list of names in a two-column table shaped like the catalog query results, so
        /// Access and Excel callers can read table_name and column_name the same way. Each string
        /// becomes one row and column_name is left without a value.
        /// </summary>
        private DataTable ConvertStrArrToDT(string[] Str)
        {
            DataTable _RetObj = new DataTable();
            DataColumn column = new DataColumn("table_name", typeof(string));
            DataColumn column1 = new DataColumn("column_name", typeof(string));
            _RetObj.Columns.Add(column);
            _RetObj.Columns.Add(column1);


            foreach (string st in Str)
            {
                DataRow row = _RetObj.NewRow();
                row["table_name"] = st;
                row["column_name"] = null;
                _RetObj.Rows.Add(row);
            }
            return _RetObj;
        }

        /// <summary>
        /// Reads table names through ODBC schema information and keeps those that look like
        /// worksheets. A name is kept when it contains "$", does not contain "$'_" and does not end
        /// with "$'FilterDatabase". For example "Sheet1$" is kept and "Data" is dropped. Returns
        /// null if the driver gives no schema table.
        /// </summary>
        public string[] GetExcelSheetNamesOdbc(string connString)
        {
            OdbcConnection conn = null;
            DataTable dtSheet = null;
            try
            {
                conn = new OdbcConnection(connString);
                conn.Open();
                dtSheet = conn.GetSchema("Tables");

                if (dtSheet == null)
                {
                    return null;
                }

                var excelSheets = new List<string>();
                foreach (DataRow row in dtSheet.Rows)
                {
                    string tname = row["TABLE_NAME"].ToString();

                    logger.Debug("GetExcelSheetNames(): processing sheet, name = {name}", tname);

                    // The three tests drop names without "$" and the hidden filter-range entries
                    // some drivers list beside the real sheets.
                    if (tname.Contains("$") && !tname.Contains("$'_") && !tname.EndsWith("$'FilterDatabase"))
                    {
                        excelSheets.Add(tname);
                    }
                }

                return excelSheets.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                // The connection and schema table are disposed on every path, including the early
                // null return and the rethrow.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                if (dtSheet != null)
                {
                    dtSheet.Dispose();
                }
            }
        }

        /// <summary>
        /// OLE DB version of the sheet-name reader with the same keep rule. Kept names fill a
        /// fixed-size array from the front, and empty slots are removed afterwards. With 5 schema
        /// rows of which 3 qualify, the array is [a,b,c,null,null] and the result is [a,b,c].
        /// </summary>
        public string[] GetExcelSheetNames(string connString)
        {
            OleDbConnection conn = null;
            DataTable dtSheet = null;
            try
            {
                conn = new OleDbConnection(connString);
                conn.Open();
                // GetOleDbSchemaTable with Tables and no restrictions returns every table the
                // provider exposes; for workbooks that includes sheets and named ranges, hence the
                // filter below.
                dtSheet = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dtSheet == null)
                {
                    return null;
                }

                String[] excelSheets = new String[dtSheet.Rows.Count];
                int i = 0;
                foreach (DataRow row in dtSheet.Rows)
                {
                    logger.Debug("GetExcelSheetNames(): processing sheet, name = {name}", row["TABLE_NAME"].ToString());

                    if (row["TABLE_NAME"].ToString().Contains("$") && !row["TABLE_NAME"].ToString().Contains("$'_") && !row["TABLE_NAME"].ToString().EndsWith("$'FilterDatabase"))
                    {
                        excelSheets[i] = row["TABLE_NAME"].ToString();
                        i++;
                    }
                }

                // Compacting through a list removes the unused trailing slots, so the returned
                // array length equals the number of kept names.
                List<string> fList = new List<string>();
                foreach (string st in excelSheets)
                {
                    if (!String.IsNullOrEmpty(st))
                        fList.Add(st);
                }
                excelSheets = fList.ToArray();

                return excelSheets;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                if (dtSheet != null)
                {
                    dtSheet.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns one more than the current maximum of ColumnName in TableName on the default
        /// provider; a maximum of 41 gives 42. Table and column names are inserted verbatim into
        /// the SQL. Convert.ToInt32 throws when the maximum is not numeric or exceeds the Int32
        /// range.
        /// </summary>
        public int FunPubGetNextId(string TableName, string ColumnName)
        {
            int NextID = 0;
            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = "select max(" + ColumnName + ") AS Id FROM " + TableName;
            _Command.Connection = _Conn;
            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            // max() of an empty table is NULL, so the first id is 1.
            object _MaxId = _Command.ExecuteScalar();
            // A NULL maximum is mapped to 0 before the final increment; any other value must
            // convert to an Int32.
            NextID = _MaxId == DBNull.Value ? 0 : Convert.ToInt32(_MaxId);
            if (_Conn.State == ConnectionState.Open)
                _Conn.Close();
            return NextID + 1;
        }
        /// <summary>
        /// Runs a check query first. If it returns any row, nothing else runs and the result is
        /// {-1: null}. Otherwise every query in the list runs in order and the result is {1:
        /// counts}, one count per query. The dictionary always has exactly one key. The statements
        /// run without a transaction, so a failure midway leaves earlier ones applied.
        /// </summary>
        public Dictionary<int, List<int>> FunPubConditionalExecuteNonQuery(string ObjStrLocCondQuery, List<string> ObjLstStrLocQuery)
        {
            Dictionary<int, List<int>> ObjDicIntLocLogNoOfAff = new Dictionary<int, List<int>>();

            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            _Command.CommandText = ObjStrLocCondQuery;
            _Command.Connection = _Conn;
            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                _Conn.Open();
            DataSet _ObjDataSetLoc = new DataSet();

            DbDataAdapter _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
            // The check query must produce a result set, because the branch below reads Tables[0];
            // a statement returning no rowset leaves Tables empty.
            _ObjAdapter.Fill(_ObjDataSetLoc);

            if (_ObjDataSetLoc.Tables[0].Rows.Count > 0)
            {
                // A -1 key with a null value means the condition found rows and the listed queries
                // were skipped.
                ObjDicIntLocLogNoOfAff.Add(-1, null);
                _Conn.Close();
                return ObjDicIntLocLogNoOfAff;
            }
            else
            {
                List<int> _ObjLstIntLocNoOfAffRec = new List<int>();
                foreach (string _CurrStrQuery in ObjLstStrLocQuery)
                {
                    _Command.CommandText = _CurrStrQuery;
                    if (_Conn.State == ConnectionState.Closed && _Conn != null)
                        _Conn.Open();
                    // The connection stays open across the loop; the state check only reopens it
                    // if something closed it in between.
                    _ObjLstIntLocNoOfAffRec.Add(_Command.ExecuteNonQuery());
                }
                ObjDicIntLocLogNoOfAff.Add(1, _ObjLstIntLocNoOfAffRec);
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
                return ObjDicIntLocLogNoOfAff;
            }
        }

        /// <summary>
        /// Processes a list of conditional items, each with an optional check query and a list of
        /// statements. An item whose check returns rows gets status -1 and null counts. With the
        /// flag true, every other item runs at once and gets status 1. With the flag false, items
        /// get status 0 and run later only if none got -1, making execution all or nothing by
        /// condition.
        /// </summary>
        public List<ClsConditionalReturn> FunPubConditionalExecuteNonQuery(List<ClsConditionalQuery> ObjDicStrStrLocQueries, bool ObjBoolInsertSatisfiedQueries)
        {
            List<ClsConditionalReturn> ObjLstClsLocCond = new List<ClsConditionalReturn>();

            string StrConnectionString = FunPriStaGetConnectionString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDatabaseType();
            IDbConnection _Conn;
            try
            {
                _Conn = ClsDataFactory.CreateConnection(StrConnectionString, _CurrentDataBaseType);
                _Conn.Open();
                _Conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed (" + ex.Message + ")");
            }

            IDbCommand _Command = ClsDataFactory.CreateCommand(_CurrentDataBaseType);
            DataSet _ObjDataSetLoc;
            DbDataAdapter _ObjAdapter;
            foreach (ClsConditionalQuery _CurrLocQuery in ObjDicStrStrLocQueries)
            {

                _Command.Connection = _Conn;
                // A null check query counts as passed, so the item goes straight to execution or
                // deferral.
                if (_CurrLocQuery.PropPubStrCondQuery != null)
                {
                    _Command.CommandText = _CurrLocQuery.PropPubStrCondQuery;
                    if (_Conn.State == ConnectionState.Closed && _Conn != null)
                        _Conn.Open();
                    // A fresh DataSet per check keeps Tables[0] bound to this item's result rather
                    // than an earlier one.
                    _ObjDataSetLoc = new DataSet();
                    _ObjAdapter = ClsDataFactory.CreateAdapter(_Command, _CurrentDataBaseType);
                    _ObjAdapter.Fill(_ObjDataSetLoc);

                    if (_ObjDataSetLoc.Tables[0].Rows.Count > 0)
                    {
                        ObjLstClsLocCond.Add(new ClsConditionalReturn() { PropPubStrQueryId = _CurrLocQuery.PropPubStrQueryId, PropPubIntQueryStatus = -1, PropPubIntNoOfRowsAffected = null });
                        continue;
                    }
                }
                List<int> _ObjLstIntLocNoOfAffRec = new List<int>();
                if (ObjBoolInsertSatisfiedQueries)
                {
                    foreach (string _CurrStrQuery in _CurrLocQuery.PropPubStrExeQuery)
                    {
                        _Command.CommandText = _CurrStrQuery;
                        if (_Conn.State == ConnectionState.Closed && _Conn != null)
                            _Conn.Open();
                        _ObjLstIntLocNoOfAffRec.Add(_Command.ExecuteNonQuery());
                    }
                    ObjLstClsLocCond.Add(new ClsConditionalReturn() { PropPubStrQueryId = _CurrLocQuery.PropPubStrQueryId, PropPubIntQueryStatus = 1, PropPubIntNoOfRowsAffected = _ObjLstIntLocNoOfAffRec });
                }
                else
                {
                    // Status 0 with an empty count list marks an item whose condition passed but
                    // whose statements are deferred to the pass below.
                    ObjLstClsLocCond.Add(new ClsConditionalReturn() { PropPubStrQueryId = _CurrLocQuery.PropPubStrQueryId, PropPubIntQueryStatus = 0, PropPubIntNoOfRowsAffected = _ObjLstIntLocNoOfAffRec });
                }
            }
            // Example with three items where the second check returns a row: with the flag false
            // the result is [0, -1, 0] and nothing runs; with the flag true it is [1, -1, 1] and
            // items one and three have run.
            if (!ObjBoolInsertSatisfiedQueries)
            {
                List<ClsConditionalReturn> _ObjListClsCondReturnLoc = new List<ClsConditionalReturn>();
                // True only when no item got -1; an empty input list also satisfies it and returns
                // an empty list with nothing executed.
                if (ObjLstClsLocCond.Where(dr => dr.PropPubIntQueryStatus == 0).Count() == ObjLstClsLocCond.Count())
                {
                    // The second pass reruns no check queries; every item already passed, so all
                    // statements now execute in list order without a transaction.
                    foreach (ClsConditionalQuery _CurrLocQuery in ObjDicStrStrLocQueries)
                    {
                        List<int> _ObjLstIntLocNoOfAffRec = new List<int>();
                        foreach (string _CurrStrQuery in _CurrLocQuery.PropPubStrExeQuery)
                        {
                            _Command.CommandText = _CurrStrQuery;
                            if (_Conn.State == ConnectionState.Closed && _Conn != null)
                                _Conn.Open();
                            _ObjLstIntLocNoOfAffRec.Add(_Command.ExecuteNonQuery());
                        }
                        _ObjListClsCondReturnLoc.Add(new ClsConditionalReturn() { PropPubStrQueryId = _CurrLocQuery.PropPubStrQueryId, PropPubIntQueryStatus = 1, PropPubIntNoOfRowsAffected = _ObjLstIntLocNoOfAffRec });
                    }
                    if (_Conn.State == ConnectionState.Open)
                        _Conn.Close();
                    return _ObjListClsCondReturnLoc;
                }
                else
                {
                    if (_Conn.State == ConnectionState.Open)
                        _Conn.Close();
                    return ObjLstClsLocCond;
                }
            }
            else
            {
                if (_Conn.State == ConnectionState.Open)
                    _Conn.Close();
                return ObjLstClsLocCond;
            }
        }

        /// <summary>
        /// Bulk-loads a DataTable into DestinationTable on the engine named by DbType, with a
        /// 2400-second (40-minute) timeout. An empty table writes nothing, though the bulk-copy
        /// object is still created. Types other than DB2, Oracle and SQLServer fall through the
        /// switch and do nothing.
        /// </summary>
        public void InsertMasterDB(DataTable dtSourceTable, string DestinationTable)
        {
            string StrConnectionString = GetConnString();
            DatabaseType _CurrentDataBaseType = FunPriStaGetDbType();

            try
            {
                switch (_CurrentDataBaseType)
                {
                    case DatabaseType.DB2:

                        // DB2 uses default options, so no internal transaction wraps the copy.
                        using (DB2BulkCopy bulkCopy = new DB2BulkCopy(StrConnectionString, DB2BulkCopyOptions.Default))
                        {
                            bulkCopy.BulkCopyTimeout = 2400;
                            bulkCopy.DestinationTableName = DestinationTable;

                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }
                        break;
                    case DatabaseType.Oracle:


                        // UseInternalTransaction runs each batch in its own transaction; with no
                        // batch size set the whole table is one batch, so a failure rolls back all
                        // its rows.
                        using (OracleBulkCopy bulkCopy = new OracleBulkCopy(StrConnectionString, OracleBulkCopyOptions.UseInternalTransaction))
                        {
                            bulkCopy.BulkCopyTimeout = 2400;
                            bulkCopy.DestinationTableName = DestinationTable;

                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }

                        break;
                    case DatabaseType.SQLServer:

                        // No ColumnMappings are added, so SqlBulkCopy maps source to destination
                        // columns by ordinal position; the DataTable column order must match the
                        // table.
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(StrConnectionString, SqlBulkCopyOptions.UseInternalTransaction))
                        {
                            bulkCopy.BulkCopyTimeout = 2400;
                            // Sets the name of the destination table on the SQL Server.
                            bulkCopy.DestinationTableName = DestinationTable;

                            // If the datatable has any rows in it, the bulkCopy object
                            // writes them to the destination table on the SQL Server.

                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        /// <summary>
        /// Calls an Oracle procedure for the given provider with a DateTime as its first input and
        /// reads rows from its REF CURSOR output. IsActive and ProviderType are not checked, so the
        /// provider's connection string is always opened with OracleConnection.
        /// </summary>
        public DataTable GetDataForNXFIP(string SpName, DateTime ReportingDate, int ProviderId)
        {
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            string StrConnectionString = _ConnectionDetails[0];
            DataTable _ReturnDataTableObj = new DataTable();
            OracleCommand cmd = new OracleCommand();
            OracleConnection conn = new OracleConnection(StrConnectionString);
            try
            {
                conn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;
                // Passing a DateTime lets ODP.NET infer a date parameter type, so the procedure
                // receives a date rather than the text used by GetTable.
                cmd.Parameters.Add("P_DATE", ReportingDate);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(_ReturnDataTableObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
            return _ReturnDataTableObj;
        }

        /// <summary>
        /// Calls the procedure named by SP with DDLFormId as text and returns the string from its
        /// Varchar2 output parameter of size 100. It returns "" when the output is a database NULL.
        /// It always uses the default provider's connection string with an Oracle connection.
        /// </summary>
        public string getApplicableSPName(int DDLFormId, string SP)
        {
            OracleConnection conn = new OracleConnection(GetConnString());
            OracleCommand cmd = new OracleCommand();

            object returnVal = null;
            String spname = string.Empty;
            try
            {
                conn.Open();
                cmd.CommandText = SP;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("DDLFormId", DDLFormId.ToString());
                // Setting OracleDbType makes output.Value an OracleString, which is what the cast
                // below relies on.
                OracleParameter output = cmd.CreateParameter();
                output.ParameterName = "returnVal";
                output.Direction = ParameterDirection.Output;
                output.OracleDbType = OracleDbType.Varchar2;
                output.Size = 100;
                cmd.Parameters.Add(output);
                cmd.ExecuteNonQuery();
                returnVal = output.Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
            // The output is read only after the connection is closed; its value was already copied
            // into the parameter when ExecuteNonQuery returned.
            if (((Oracle.ManagedDataAccess.Types.OracleString)(returnVal)).IsNull)
                spname = string.Empty;
            else
                spname = ((Oracle.ManagedDataAccess.Types.OracleString)(returnVal)).Value.ToString();

            return spname;

        }

        /// <summary>
        /// Calls the Oracle procedure named by SpApplicable on the default provider with a DateTime
        /// first input and a REF CURSOR output, returning the cursor's rows as a DataTable.
        /// </summary>
        public DataTable ValidationErrors(string SpApplicable, DateTime dateTime)
        {
            DataTable _ReturnDataTableObj = new DataTable();
            OracleConnection conn = new OracleConnection(GetConnString());
            OracleCommand cmd = new OracleCommand();
            try
            {
                conn.Open();
                cmd.CommandText = SpApplicable;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("P_DATE", dateTime);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(_ReturnDataTableObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
            return _ReturnDataTableObj;
        }

        /// <summary>
        /// Calls an Oracle procedure for the given provider with ReportingDate as the single input,
        /// named P_STATE, followed by the REF CURSOR output. Binding is positional, so the
        /// procedure's first parameter receives the DateTime whatever it is named.
        /// </summary>
        public DataTable StateListMasterForFIP(string SpName, DateTime ReportingDate, int ProviderId)
        {
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            string StrConnectionString = _ConnectionDetails[0];
            DataTable _ReturnDataTableObj = new DataTable();
            OracleCommand cmd = new OracleCommand();
            OracleConnection conn = new OracleConnection(StrConnectionString);
            try
            {
                conn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("P_STATE", ReportingDate);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(_ReturnDataTableObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }

            return _ReturnDataTableObj;
        }

        /// <summary>
        /// Oracle call with two inputs, the date then the state name, followed by the cursor
        /// output. With positional binding the procedure's parameters must appear in that same
        /// order.
        /// </summary>
        public DataTable GetDataForNXFIP(string SpName, DateTime ReportingDate, string StateName, int ProviderId)
        {
            string[] _ConnectionDetails = FunPriStaGetProviderDetails(ProviderId);
            string StrConnectionString = _ConnectionDetails[0];
            DataTable _ReturnDataTableObj = new DataTable();
            OracleCommand cmd = new OracleCommand();
            OracleConnection conn = new OracleConnection(StrConnectionString);
            try
            {
                conn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = conn;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("P_DATE", ReportingDate);
                cmd.Parameters.Add("P_STATE", StateName);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                da.Fill(_ReturnDataTableObj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
            }
            return _ReturnDataTableObj;
        }
    }

}
