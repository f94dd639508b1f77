/*
 * Runs SQL against a MySQL connection for the shared IExecuteSql contract, and maps the program's
 * type ids and cast requests onto MySQL syntax. Every query method builds a fresh command in the
 * mysqlcmd field through SetCommand, which attaches any transaction opened by StartTran. All query
 * methods except ExcuteQuery dispose and clear that command when done. Failures are logged through
 * DBCommon.writeLog with the query text and then rethrown as ApplicationException, except in
 * ExecuteUpdateDB, which returns -1 for MySQL errors. The type helpers share GetAllDbDataType as
 * the table between upper-case type names and KMSDataTypeId values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using Brilator.KMS.Types;
using Brilator.KMS.Remoting;
using System.Data.Common;
using Brilator.KMS.Domain;
using Brilator.KMS.Utils;


namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// MySQL数据库的SQL执行类。
    /// </summary>
    public class MySqlExecute : IExecuteSql
    {
        /// <summary>
        /// GetSqlScript returns this for SQL_TYPE.Update_SqlServerSql; it is a file name, not SQL
        /// text.
        /// </summary>
        private const string STR_Update_sqlserversql = "update_mysql.sql";
        /// <summary>
        /// Returns a row only when a table named SYS_CONF exists in the connection's current
        /// database, as chosen by DATABASE().
        /// </summary>
        private const string STR_FILDTABLES = "SELECT * FROM information_schema.TABLES T WHERE T.TABLE_SCHEMA = DATABASE() AND T.TABLE_NAME = 'SYS_CONF'";
        /// <summary>
        /// Every employee row is kept by the outer joins; branch columns are null when no branch
        /// matches, and an employee gets one row per custom field value. CAST(EMPLOYEECODE AS
        /// SIGNED) adds a numeric copy of the code as ORDEREMPLOYEECODE.
        /// </summary>
        private const string STR_EMPLOYEE = @"SELECT     A.EMPLOYEEID, A.BRCHID, B.BRCHNAME, A.EMPLOYEECODE, A.EMPLOYEENAME, A.GENDER, A.BIRTHDAY, A.NATION, A.NATIVEPLACE, A.ZHENGZHI, 
                      A.MARITALSTATUS, A.HEALTH, A.TITLE, A.APOSITION, A.EDUCATION, A.SCHOOL, A.GRADUATION, A.WORKPHONE, A.ENROLLDATE, A.PRIVILEGE, A.PHOTO, A.IDCARD, 
                      A.ADDRHOME, A.CARDCODE, A.MOBILE, A.ISCHECK, A.ONRULE, A.OFFRULE, A.CANOVERTIME, A.HAVEFESTA, A.DEVTYPE, A.HDCPINFO, A.REGISTERTYPE, A.COMMENT, 
                      A.EMPLOYEELOGPWD, A.DevTypeSTR, A.CHECKTYPE, A.OPENDOORTYPE, A.MODELNUM, A.HAVEPWD, KQZ_STAFF_DEFINITION.DEF_FIELD_ID, 
                      KQZ_STAFF_DEFINITION.DEF_FIELD_NAME, KQZ_STAFF_DEFINITION.DEF_FIELD_TYPE, KQZ_STAFF_ADDITION.ADD_FIELD_DETAILS, 
                      CAST(A.EMPLOYEECODE AS SIGNED) AS ORDEREMPLOYEECODE,A.BEGINATTDATE,A.ENDATTDATE,A.REALEMPLOYEECODE FROM         KQZ_BRCH AS B RIGHT OUTER JOIN
                      KQZ_EMPLOYEE AS A LEFT OUTER JOIN
                      KQZ_STAFF_DEFINITION INNER JOIN
                      KQZ_STAFF_ADDITION ON KQZ_STAFF_DEFINITION.DEF_FIELD_ID = KQZ_STAFF_ADDITION.ADD_FIELD_ID ON 
                      A.EMPLOYEEID = KQZ_STAFF_ADDITION.ADD_STAFFID ON B.BRCHID = A.BRCHID";
        /// <summary>
        /// Set from the constructor's argument; every command in this class is created on it.
        /// </summary>
        public MySqlConnection m_conn;
        /// <summary>
        /// Holds the command of the call in progress; SetCommand replaces it, so one instance
        /// serves one call at a time.
        /// </summary>
        private MySqlCommand mysqlcmd = null;
        /// <summary>
        /// Non-null only between StartTran and CommitTran or RollbackTran; while it is set,
        /// SetCommand enlists each new command in it.
        /// </summary>
        private MySqlTransaction mysqlTran = null;
        /// <summary>
        /// Captured once in the constructor; SetConnection does not update it.
        /// </summary>
        public string connectionString = "";

        public MySqlExecute(IDbConnection con)
        {
            // The connection must be a MySqlConnection; with any other type the cast yields null
            // and reading ConnectionString throws.
            m_conn = con as MySqlConnection;
            connectionString = m_conn.ConnectionString;
        }

        public void StartTran()
        {
            // Opens the transaction at ReadUncommitted isolation and keeps it in mysqlTran for
            // SetCommand to attach.
            mysqlTran = m_conn.BeginTransaction(IsolationLevel.ReadUncommitted);
        }

        public void CommitTran()
        {
            // Requires an earlier StartTran, because mysqlTran is dereferenced; clearing it makes
            // later commands run outside any transaction.
            mysqlTran.Commit();
            mysqlTran = null;
        }

        public void RollbackTran()
        {
            // Same precondition as CommitTran; the field is cleared so SetCommand stops attaching
            // the finished transaction.
            mysqlTran.Rollback();
            mysqlTran = null;
        }

        /// <summary>
        /// 执行insert delete update 操作
        /// </summary>
        /// <param name="query"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string query, params DbParameter[] param)
        {
            // Turns every @ in the text into ? so placeholders match the names GetSqlParameter
            // produces; for example, "WHERE ID=@ID" becomes "WHERE ID=?ID", with a parameter named
            // ?ID.
            query = query.Replace("@", "?");
            MySqlParameter[] parameters = GetSqlParameter(param);
            try
            {
                SetCommand(query);

                // The test ignores letter case and leading spaces, but only the upper-case word is
                // replaced, so "EXECUTE P_X(?A)" runs as "CALL P_X(?A)". CommandText is reassigned
                // because SetCommand already copied the old text.
                if (query.ToUpper().Trim().StartsWith("EXECUTE"))
                {
                    query = query.Replace("EXECUTE", "CALL");
                    mysqlcmd.CommandText = query;//CALL 语句按文本执行
                    mysqlcmd.CommandType = CommandType.Text;
                }
                else
                {
                    mysqlcmd.CommandType = CommandType.Text;
                }
                string param11 = "";
                if (parameters != null)
                {
                    // The converted parameters are added, not the caller's, so their ?-names match
                    // the rewritten text; a null array adds none.
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        param11 += Convert.ToString(parameters[i].Value) + ",";
                        mysqlcmd.Parameters.Add(parameters[i]);
                    }
                }
                // The affected-row count is discarded; success is reported as 0 and failure only
                // as an exception.
                mysqlcmd.ExecuteNonQuery();

                return 0;

            }
            catch (Exception e)
            {
                // The original exception is logged with the query and replaced by an
                // ApplicationException that carries only the resource message.
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                // Runs on success and on failure, leaving mysqlcmd null for the next call.
                if (mysqlcmd != null)
                {
                    mysqlcmd.Dispose();
                    mysqlcmd = null;
                }
            }
        }

        public object ExecuteScalar(string query, params DbParameter[] parameters)
        {
            MySqlParameter[] mysqlPara = GetSqlParameter(parameters);
            try
            {
                SetCommand(query);
                // StoredProcedure makes the driver take the query text as a procedure name rather
                // than as SQL.
                mysqlcmd.CommandType = CommandType.StoredProcedure;
                if (mysqlPara != null)
                {
                    for (int i = 0; i < mysqlPara.Length; i++)
                    {
                        mysqlcmd.Parameters.Add(mysqlPara[i]);
                    }
                }
                // The scalar result itself is not used; the method's value comes from output
                // parameters instead.
                mysqlcmd.ExecuteScalar();
                if (mysqlPara != null && mysqlPara.Length > 0)
                {
                    // Returns the Value of the first parameter whose Direction is exactly Output;
                    // InputOutput and ReturnValue parameters are skipped, and with none the method
                    // returns null. The driver fills the converted copies, so the caller's
                    // DbParameter objects keep their old values.
                    for (int i = 0; i < mysqlPara.Length; i++)
                    {
                        if (mysqlPara[i].Direction == ParameterDirection.Output)
                        {
                            return mysqlPara[i].Value;
                        }
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                if (mysqlcmd != null)
                {
                    mysqlcmd.Dispose();
                    mysqlcmd = null;
                }
            }
        }


        /// <summary>
        /// 执行String SQL返回MYSQL DataReader
        /// </summary>
        /// <param name="query">查询字符串</param>
        /// <returns>0表示成功</returns>
        public long ExcuteQuery(string query, out IDataReader reader)
        {
            // Assigned first so the out parameter is set before anything can fail.
            reader = null;

            try
            {
                SetCommand(query);

                // The command stays in mysqlcmd and is not disposed here, because the returned
                // reader depends on it; the caller owns the reader and must close it.
                reader = mysqlcmd.ExecuteReader();
                return 0;
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
        }

        private void SetToUTF8(MySqlConnection sqlcon, MySqlCommand sqlcmd)
        {
            sqlcmd = new MySqlCommand("SET NAMES utf8", sqlcon);
            sqlcmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs plain statement text without parameters. It returns 0 on success and -1 after
        /// logging a MySqlException, while any other exception propagates after the finally block.
        /// </summary>
        public long ExecuteUpdateDB(string query)
        {
            try
            {
                SetCommand(query);
                // Same EXECUTE-to-CALL rewrite as ExecuteNonQuery, except that leading spaces are
                // not trimmed before the test.
                if (query.ToLower().StartsWith("execute"))
                {
                    query = query.Replace("EXECUTE", "CALL");
                    mysqlcmd.CommandText = query;//CALL 语句按文本执行
                    mysqlcmd.CommandType = CommandType.Text;
                }
                else
                {
                    mysqlcmd.CommandType = CommandType.Text;
                }
                mysqlcmd.ExecuteNonQuery();

            }
            catch (MySqlException e)
            {
                DBCommon.writeLog(query, e.ToString());
                return -1;
            }
            finally
            {
                if (mysqlcmd != null)
                {
                    mysqlcmd.Dispose();
                    mysqlcmd = null;
                }
            }
            return 0;
        }

        public long GetExecuteDT(string query, DbParameter[] parameters, out DataTable dt)
        {
            dt = new DataTable();
            try
            {
                SetCommand(query);
                // The caller's DbParameter objects are added as they are, without GetSqlParameter,
                // so no @ to ? rewriting is applied to the names or the query text.
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        mysqlcmd.Parameters.Add(parameters[i]);
                    }
                }

                // The adapter runs the command and loads every result row into dt; success always
                // returns 0.
                using (MySqlDataAdapter ad = new MySqlDataAdapter(mysqlcmd))
                {
                    ad.Fill(dt);
                }

            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                if (mysqlcmd != null)
                {
                    mysqlcmd.Dispose();
                    mysqlcmd = null;
                }
            }
            return 0;
        }

        /// <summary>
        /// 备份数据
        /// </summary>
        /// <param name="BackupFileName">备份的文件名称</param>
        /// <returns>0表示成功</returns>
        public long BackupDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {
            return 0;
        }

        /// <summary>
        /// 还存数据库
        /// </summary>
        /// <param name="BackupFileName">备份的文件名称</param>
        /// <returns>0表示成功</returns>
        public long RestoreDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {

            return 0;
        }


        public string GetConnection()
        {
            return connectionString;
        }

        public void SetConnection(string Value)
        {
            // Value is used as a database name for ChangeDatabase on the open connection;
            // connectionString still names the database it was built with.
            m_conn.ChangeDatabase(Value);
        }

        public string GetSqlScript(SQL_TYPE sqlType, string dbName)
        {
            string sql = "";
            // An unlisted SQL_TYPE returns an empty string, and dbName is used only for
            // FIND_DATABASE.
            switch (sqlType)
            {
                case SQL_TYPE.Update_SqlServerSql:
                    sql = STR_Update_sqlserversql;
                    break;
                case SQL_TYPE.FIND_TABLES:
                    sql = GetFindTableStr();
                    break;
                case SQL_TYPE.FIND_DATABASE:
                    sql = GetFindDatabaseStr(dbName);
                    break;
                case SQL_TYPE.EMPLOYEE:
                    sql = STR_EMPLOYEE;
                    break;
            }
            return sql;
        }

        /// <summary>
        /// 根据列名及类型获取SQL转化语句
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="dateType">类型</param>
        /// <returns>例如：Select CAST(sno AS datetime) from Employee</returns>
        public string GetCastByColumnAndType(string columnName, DATE_TYPE dateType)
        {
            string castStr = "";
            // The column name is inserted as given. BIGINT maps to MySQL's SIGNED, so ("SNO",
            // BIGINT) gives CAST(SNO AS SIGNED); other DATE_TYPE values give an empty string.
            switch (dateType)
            {
                case DATE_TYPE.BIGINT:
                    castStr = String.Format("CAST({0} AS SIGNED)", columnName);
                    break;
                case DATE_TYPE.CHAR:
                    castStr = String.Format("CAST({0} AS CHAR)", columnName);
                    break;
                case DATE_TYPE.DATE:
                    castStr = String.Format("CAST({0} AS DATE)", columnName);
                    break;
                case DATE_TYPE.DATETIME:
                    castStr = String.Format("CAST({0} AS DATETIME)", columnName);
                    break;
            }
            return castStr;
        }

        public IDbConnection GetConn()
        {
            return m_conn;
        }

        #region private 

        private void SetCommand(string query)
        {
            // Each call replaces mysqlcmd with a new command on m_conn; attaching mysqlTran is
            // what puts the statement inside the transaction opened by StartTran.
            mysqlcmd = new MySqlCommand(query, m_conn);
            if (mysqlTran != null)
            {
                mysqlcmd.Transaction = mysqlTran;
            }
            // CommandTimeout counts seconds, so 8000 allows each statement about two hours and
            // thirteen minutes.
            mysqlcmd.CommandTimeout = 8000;
        }

        private string GetFindTableStr()
        {
            return STR_FILDTABLES;
        }

       /// <summary>
       /// 查找数据库是否存在
       /// </summary>
       /// <param name="dbName">数据库名字</param>
       /// <returns></returns>
        private string GetFindDatabaseStr(string dbName)
        {
            // Backslashes are doubled before quotes, so the name stays a single quoted literal;
            // a'b becomes 'a''b'. A null name formats as an empty literal.
            string safeName = dbName == null ? null : dbName.Replace("\\", "\\\\").Replace("'", "''");
            string strSql = string.Format("SELECT * FROM information_schema.SCHEMATA S WHERE SCHEMA_NAME = '{0}'", safeName);
            return strSql;
        }

        private MySqlParameter[] GetSqlParameter(params DbParameter[] parameters)
        {
            // A null array gives null, and an empty array gives an empty one.
            if (parameters == null)
            {
                return null;
            }
            MySqlParameter[] mysqlPara = new MySqlParameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                mysqlPara[i] = new MySqlParameter();
                // Copies the name with @ replaced by ?, plus the value and direction, into a new
                // MySqlParameter.
                mysqlPara[i].ParameterName = parameters[i].ParameterName.Replace("@", "?");
                mysqlPara[i].Value = parameters[i].Value;
                mysqlPara[i].Direction = parameters[i].Direction;
                // Each listed DbType gets an explicit MySqlDbType, with Single becoming Float; any
                // other DbType is copied as DbType for the driver to map.
                if (parameters[i].DbType == DbType.Int64)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Int64;
                }
                else if (parameters[i].DbType == DbType.Binary)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Binary;
                }
                else if (parameters[i].DbType == DbType.Int16)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Int16;
                }
                else if (parameters[i].DbType == DbType.String)
                {
                    // FbDbType.Char 也用来传 bool 和枚举：这两种保留按值推断的类型（写入 1/0 和枚举的数值）
                    if (!(parameters[i].Value is bool || parameters[i].Value is Enum))
                    {
                        mysqlPara[i].MySqlDbType = MySqlDbType.String;
                    }
                }
                else if (parameters[i].DbType == DbType.DateTime)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.DateTime;
                }
                else if (parameters[i].DbType == DbType.Decimal)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Decimal;
                }
                else if (parameters[i].DbType == DbType.Int32)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Int32;
                }
                else if (parameters[i].DbType == DbType.Time)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Time;
                }
                else if (parameters[i].DbType == DbType.Date)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Date;
                }
                else if (parameters[i].DbType == DbType.Single)
                {
                    mysqlPara[i].MySqlDbType = MySqlDbType.Float;
                }
                else
                {
                    mysqlPara[i].DbType = parameters[i].DbType;
                }
            }
            return mysqlPara;
        }

        #region IExecute 成员
        public object GetDbDataTypeByNumber(int dataType)
        {
            // Maps a KMSDataTypeId in two steps: first to the numeric code that GetDbDataType
            // switches on, then to the type. For example, Int16 goes to 52 and then to
            // MySqlDbType.Int16.
            switch (dataType)
            {
                case (int)KMSDataTypeId.Int16:
                    return GetDbDataType(52);//SmallInt
                case (int)KMSDataTypeId.Int32:
                    return GetDbDataType(56);//Int
                case (int)KMSDataTypeId.Double:
                    return GetDbDataType(62);//Float
                case (int)KMSDataTypeId.Date:
                    return GetDbDataType(31);//Date
                case (int)KMSDataTypeId.Time:
                    return GetDbDataType(32);//Time
                case (int)KMSDataTypeId.Char:
                    return GetDbDataType(175);//Char
                case (int)KMSDataTypeId.UInt64:
                    return GetDbDataType(127);//BigInt
                case (int)KMSDataTypeId.DateTime:
                    return GetDbDataType(61);//DateTime
                case (int)KMSDataTypeId.VarChar:
                    return GetDbDataType(167);//VARCHAR
                case (int)KMSDataTypeId.Binery:
                    return GetDbDataType(173);//BINARY
                default:
                    // Unknown ids return (SqlDbType)(-1), boxed as object.
                    return (SqlDbType)(-1);
            }
        }

        /// <summary>
        /// 得到数据库类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private object GetDbDataType(int dataType)
        {
            // Only the ten codes used by GetDbDataTypeByNumber are handled; code 127 yields the
            // unsigned UInt64.
            switch (dataType)
            {
                case 31://Date
                    return MySqlDbType.Date;
                case 32://Time
                    return MySqlDbType.Time;
                case 52://SmallInt
                    return MySqlDbType.Int16;
                case 56://Int
                    return MySqlDbType.Int32;
                case 62://Float
                    return MySqlDbType.Float;
                case 127://BigInt
                    return MySqlDbType.UInt64;
                case 61://DateTime
                    return MySqlDbType.DateTime;
                case 175://Char
                    return MySqlDbType.String;
                case 167://VARCHAR
                    return MySqlDbType.VarChar;
                case 173://BINARY
                    return MySqlDbType.Binary;
                default:
                    return (SqlDbType)(-1);
            }
        }

        /// <summary>
        /// 得到所有DB类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetAllDbDataType()
        {
            // A new dictionary is built on every call; keys are upper-case MySQL type names, which
            // GetIDByName and GetCastStr look up in both directions.
            Dictionary<string, int> allDataType = new Dictionary<string, int>();
            allDataType.Add("SMALLINT", (int)KMSDataTypeId.Int16);
            allDataType.Add("INT", (int)KMSDataTypeId.Int32);
            // The Double id is reached from the name DECIMAL, so GetCastStr writes DECIMAL for it,
            // while GetDbDataTypeByNumber maps the same id to Float.
            allDataType.Add("DECIMAL", (int)KMSDataTypeId.Double);
            allDataType.Add("CHAR", (int)KMSDataTypeId.Char);
            allDataType.Add("BIGINT", (int)KMSDataTypeId.UInt64);
            allDataType.Add("DATE", (int)KMSDataTypeId.Date);
            allDataType.Add("TIME", (int)KMSDataTypeId.Time);
            allDataType.Add("DATETIME", (int)KMSDataTypeId.DateTime);
            allDataType.Add("VARCHAR", (int)KMSDataTypeId.VarChar);
            allDataType.Add("BINARY", (int)KMSDataTypeId.Binery);
            return allDataType;
        }

        /// <summary>
        /// 根据类型得到int
        /// </summary>
        /// <param name="strType"></param>
        /// <returns></returns>
        public int GetIDByName(string strType)
        {
            // Names match in any letter case, and aliases share ids: integer, int and int32 all
            // give Int32, while float and double both give Double.
            switch (strType.ToLower())
            {
                case "int32":
                    return (int)KMSDataTypeId.Int32;
                case "int16":
                    return (int)KMSDataTypeId.Int16;
                case "int64":
                case "uint64":
                    return (int)KMSDataTypeId.UInt64;
                case "string":
                    return (int)KMSDataTypeId.Char;
                case "integer":
                    return (int)KMSDataTypeId.Int32;
                case "smallint":
                    return (int)KMSDataTypeId.Int16;
                case "bigint":
                    return (int)KMSDataTypeId.UInt64;
                case "timestamp":
                    return (int)KMSDataTypeId.DateTime;
                case "double":
                    return (int)KMSDataTypeId.Double;
                case "float":
                    return (int)KMSDataTypeId.Double;
                case "date":
                    return (int)KMSDataTypeId.Date;
                case "time":
                    return (int)KMSDataTypeId.Time;
                case "char":
                    return (int)KMSDataTypeId.Char;
                case "varchar":
                    return (int)KMSDataTypeId.VarChar;
                case "int":
                    return (int)KMSDataTypeId.Int32;
                case "datetime":
                    return (int)KMSDataTypeId.DateTime;
                default:
                    // Names not in the switch are upper-cased and looked up in the table, so
                    // binary gives Binery and decimal gives Double; an unknown name throws
                    // KeyNotFoundException.
                    Dictionary<string, int> allDataType = GetAllDbDataType();
                    return allDataType[strType.ToUpper()];
            }
        }

        /// <summary>
        /// 根据数据库类型返回sql
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public string GetCastStr(string columnName, int dbType, int len)
        {
            Dictionary<string, int> allDataType = GetAllDbDataType();
            string typeName = string.Empty;
            string newName = string.Empty;
            // The table is searched backwards, taking the first name whose id equals dbType;
            // typeName stays empty when none matches.
            foreach (KeyValuePair<string, int> kvp in allDataType)
            {
                if (kvp.Value == dbType)
                {
                    typeName = kvp.Key;
                    break;
                }
            }
            // All integer ids are cast to SIGNED and both text ids to CHAR, and len is ignored for
            // these.
            if (dbType == (int)KMSDataTypeId.UInt64 || dbType == (int)KMSDataTypeId.Int32 || dbType == (int)KMSDataTypeId.Int16)
            {
                newName = string.Format("Cast({0} as signed)", columnName);
            }
            else if (dbType == (int)KMSDataTypeId.Char || dbType == (int)KMSDataTypeId.VarChar)
            {
                newName = string.Format("Cast({0} as char)", columnName);
            }
            else if (len == 0)
            {
                if (dbType == (int)KMSDataTypeId.Time)
                {
                    newName = string.Format("SUBSTRING(CAST({0} AS TIME),1,5)", columnName);
                }
                else
                {
                    newName = string.Format("Cast({0} as {1})", columnName, typeName);
                }
            }
            else
            {
                // A non-zero len is appended to the type, so dbType Double with len 10 gives
                // Cast(COL as DECIMAL(10)).
                newName = string.Format("Cast({0} as {1}({2}))", columnName, typeName, len);
            }
            return newName;
        }
        #endregion

        #endregion
    }
}
