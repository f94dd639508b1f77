/*
 * Wraps one Firebird connection to run SQL text, stored procedures and query reads, and to back up
 * and restore the database through the Firebird service API. Every query method builds a fresh
 * command through SetCommand, which attaches the transaction opened by StartTran until CommitTran
 * or RollbackTran clears it. Most query methods dispose the shared command in finally, but
 * ExcuteQuery leaves it in place for its reader. Backup and restore forward the service's verbose
 * text to a progress callback that is held only for the length of the call. It also supplies
 * Firebird-specific SQL text, CAST expressions and mappings between KMS type ids and Firebird type
 * names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;
using Brilator.KMS.Types;
using Brilator.KMS.Utils;
using Brilator.KMS.Remoting;
using System.IO;
using Brilator.KMS.Domain;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// Firebird side of IExecuteSql, holding a single connection, at most one open transaction and
    /// one current command, so one instance should run one statement at a time.
    /// </summary>
    public class FirebirdExecute:IExecuteSql
    {
        #region 常量声明
        /// <summary>
        /// SQLServer版升级脚本
        /// </summary>
        private const string STR_Update_sqlserversql = "update.sql";

        /// <summary>
        /// 获取所有表
        /// </summary>
        private const string STR_FILDTABLES = "SELECT RDB$RELATION_NAME from RDB$RELATIONS WHERE RDB$SYSTEM_FLAG = 0 AND RDB$VIEW_BLR IS NULL AND RDB$RELATION_NAME = 'SYS_CONF'";

        /// <summary>
        /// 查询员工
        /// </summary>
        private const string STR_EMPLOYEE = "SELECT     A.EMPLOYEEID, A.BRCHID, B.BRCHNAME, A.EMPLOYEECODE, A.EMPLOYEENAME, A.GENDER, A.BIRTHDAY, A.NATION, A.NATIVEPLACE, A.ZHENGZHI, \r\n"
            + "                      A.MARITALSTATUS, A.HEALTH, A.TITLE, A.APOSITION, A.EDUCATION, A.SCHOOL, A.GRADUATION, A.WORKPHONE, A.ENROLLDATE, A.PRIVILEGE, A.PHOTO, A.IDCARD, \r\n"
            + "                      A.ADDRHOME, A.CARDCODE, A.MOBILE, A.ISCHECK, A.ONRULE, A.OFFRULE, A.CANOVERTIME, A.HAVEFESTA, A.DEVTYPE, A.HDCPINFO, A.REGISTERTYPE, A.COMMENT, \r\n"
            + "                      A.EMPLOYEELOGPWD, A.DevTypeSTR, A.CHECKTYPE, A.OPENDOORTYPE, A.MODELNUM, A.HAVEPWD, KQZ_STAFF_DEFINITION.DEF_FIELD_ID, \r\n"
            + "                      KQZ_STAFF_DEFINITION.DEF_FIELD_NAME, KQZ_STAFF_DEFINITION.DEF_FIELD_TYPE, KQZ_STAFF_ADDITION.ADD_FIELD_DETAILS, \r\n"
            + "                      CAST(A.EMPLOYEECODE AS BIGINT) AS ORDEREMPLOYEECODE,A.BEGINATTDATE,A.ENDATTDATE,A.REALEMPLOYEECODE FROM         KQZ_BRCH AS B RIGHT OUTER JOIN\r\n"
            + "                      KQZ_EMPLOYEE AS A LEFT OUTER JOIN\r\n"
            + "                      KQZ_STAFF_DEFINITION INNER JOIN\r\n"
            + "                      KQZ_STAFF_ADDITION ON KQZ_STAFF_DEFINITION.DEF_FIELD_ID = KQZ_STAFF_ADDITION.ADD_FIELD_ID ON \r\n"
            + "                      A.EMPLOYEEID = KQZ_STAFF_ADDITION.ADD_STAFFID ON B.BRCHID = A.BRCHID";
        #endregion
        
        /// <summary>
        /// Comes from the constructor's cast, so if the connection passed in is not an FbConnection
        /// it is null and the constructor throws NullReferenceException when it reads
        /// ConnectionString.
        /// </summary>
        public FirebirdSql.Data.FirebirdClient.FbConnection m_conn;
        /// <summary>
        /// Current command shared by all query methods; SetCommand overwrites it and most methods
        /// dispose and null it in finally.
        /// </summary>
        private FirebirdSql.Data.FirebirdClient.FbCommand Fbcmd;
        /// <summary>
        /// 数据库传输对象
        /// </summary>
        private FirebirdSql.Data.FirebirdClient.FbTransaction Fbtran;

        /// <summary>
        /// Progress callback, set only while BackupDB or RestoreDB runs and read by ServiceOutput.
        /// </summary>
        private OperationProgress2Message _handleProgress = null;

        /// <summary>
        /// Copied from the connection at construction; BackupDB and GetConnection use this string,
        /// not m_conn, so SetConnection changes what gets backed up.
        /// </summary>
        public string connectionString = "";
        public FirebirdExecute(IDbConnection con)
	    {
            m_conn = con as FirebirdSql.Data.FirebirdClient.FbConnection;
            connectionString = m_conn.ConnectionString;

	    }

        /// <summary>
        /// Opens a ReadUncommitted transaction that SetCommand attaches to every later command
        /// until CommitTran or RollbackTran runs; calling either of those without StartTran throws
        /// NullReferenceException on Fbtran.
        /// </summary>
        public void StartTran()
        {
            Fbtran = m_conn.BeginTransaction(IsolationLevel.ReadUncommitted);
        }

        #region CommitTran
        // 功能说明：提交事务
        // 参数：无
        // 说明：提交事务
        public void CommitTran()
        {
            Fbtran.Commit();
            // Clearing the field stops SetCommand from attaching a finished transaction to later
            // commands.
            Fbtran = null;
        }
        #endregion

        #region RollbackTran
        // 功能说明：回滚事务
        // 参数：无
        // 说明：回滚事务
        public void RollbackTran()
        {
            Fbtran.Rollback();
            // Cleared for the same reason as in CommitTran, so later commands run outside any
            // transaction.
            Fbtran = null;
        }
        #endregion

        #region ExecuteNonQuery
        // 功能说明：执行SQL语句，insert，delete，update等
        // 参数：sql语句，参数
        public int ExecuteNonQuery(string query, params DbParameter[] parameters)
        {
            try
            {
                SetCommand(query);
                // Case and leading spaces are ignored, so "  execute procedure X" is sent as a
                // stored procedure call and anything else as plain text.
                if (query.ToUpper().Trim().StartsWith("EXECUTE"))
                {
                     Fbcmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    Fbcmd.CommandType = CommandType.Text;
                }

                // The params array is empty rather than null for a call with no parameters; null
                // arrives only when a caller passes null explicitly.
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                        Fbcmd.Parameters.Add(parameters[i]);

                }
                Fbcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query,e.ToString());
                // The real error and the query go only to the log; callers always get the same
                // generic resource message.
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                if (Fbcmd != null)
                {
                    Fbcmd.Dispose();
                    Fbcmd = null;
                }
            }
            // Returns 0 whatever the affected row count, so success is known only by the absence
            // of an exception.
            return 0;
        }
        #endregion

        #region ExecuteScalar
        // 功能说明：读取单个值，常用于流程存储返回值
        // 参数：sql语句，参数
        // 返回值：返回值
        public object ExecuteScalar(string query, params DbParameter[] parameters)
        {
            try
            {
                SetCommand(query);
                // The command type is always StoredProcedure here, whatever the query text says.
                Fbcmd.CommandType = CommandType.StoredProcedure;
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // Only Input parameters are added, so Output, InputOutput and ReturnValue
                        // parameters are never bound or filled; the result is the first column of
                        // the first row.
                        if (parameters[i].Direction == ParameterDirection.Input)
                        {
                            Fbcmd.Parameters.Add(parameters[i]);
                        }
                    }
                }
                object obj = Fbcmd.ExecuteScalar();
                return obj;
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                if (Fbcmd != null)
                {
                    Fbcmd.Dispose();
                    Fbcmd = null;
                }
            }
        }
        #endregion

        #region ExcuteQuery
        // 功能说明：执行SQL语句，select语句用
        // 参数：sql语句
        // 返回值： 结果集
        public long ExcuteQuery(string query, out IDataReader reader)
        {
            // Set before try so the out parameter is assigned even when SetCommand throws.
            reader = null;
            try
            {
                SetCommand(query);
                // There is no finally here, because the reader needs its command and connection
                // alive; the caller must close the reader, and the next SetCommand replaces Fbcmd.
                reader=Fbcmd.ExecuteReader();
                return 0;
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
        }
        #endregion

        #region ExecuteUpdateDB
        /// <summary>
        /// Unlike ExecuteNonQuery, failure returns -1 after logging instead of throwing, and no
        /// parameters are accepted.
        /// </summary>
        public long ExecuteUpdateDB(string query)
        {
            try
            {
                SetCommand(query);
                // Lowercased but not trimmed, so leading spaces before "execute" send the text as
                // CommandType.Text.
                if (query.ToLower().StartsWith("execute"))
                {
                    Fbcmd.CommandType = CommandType.StoredProcedure;
                }
                else
                {
                    Fbcmd.CommandType = CommandType.Text;
                }
                Fbcmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                return -1;
            }
            finally
            {
                if (Fbcmd != null)
                {
                    Fbcmd.Dispose();
                    Fbcmd = null;
                }
            }
            return 0;
        }
        #endregion

        #region 获取DataTable类型的数据集

        /// <summary>
        /// dt is created before try so the out value is never null, though failures still throw
        /// after logging.
        /// </summary>
        public long GetExecuteDT(string query, DbParameter[] parameters, out DataTable dt)
        {
            dt = new DataTable();
            try
            {
                SetCommand(query);

                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                        Fbcmd.Parameters.Add(parameters[i]);
                }
                // The adapter runs Fbcmd with its parameters and transaction and fills dt with
                // every row returned.
                using (FirebirdSql.Data.FirebirdClient.FbDataAdapter adapter = new FirebirdSql.Data.FirebirdClient.FbDataAdapter(Fbcmd))
                {
                    adapter.Fill(dt);
                }
                
                return 0;
            }
            catch (Exception e)
            {
                DBCommon.writeLog(query, e.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            finally
            {
                if (Fbcmd != null)
                {
                    Fbcmd.Dispose();
                    Fbcmd = null;
                }
            }
        }

        #endregion 获取DataTable类型的数据集
        /// <summary>
        /// Backs up the database named by the connectionString field, not m_conn, so a value set
        /// through SetConnection changes the source.
        /// </summary>
        public long BackupDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {
            FbBackup firebirdBackup = new FbBackup();
            firebirdBackup.ConnectionString = connectionString;

            firebirdBackup.BackupFiles.Add(new FbBackupFile(BackupFileName, 2048));
            firebirdBackup.Verbose = true;
            // IgnoreLimbo makes the backup skip transactions left in limbo instead of failing on
            // them.
            firebirdBackup.Options = FirebirdSql.Data.Services.FbBackupFlags.IgnoreLimbo;
            // The handler is added to a new FbBackup each call, so output reaches only the
            // callback stored for this run.
            firebirdBackup.ServiceOutput += new EventHandler<ServiceOutputEventArgs>(this.ServiceOutput);
            _handleProgress = HandleProgress;
            try
            {
                firebirdBackup.Execute();
            }
            catch
            {
                // The original exception is dropped; callers see only the resource message.
                throw new ApplicationException(ResPub.DaoDriver_BackupDB_Fail);
            }
            finally
            {
                // Cleared in finally so output raised after the call, or by a later service, is
                // not sent to a stale callback.
                _handleProgress = null;
            }
            return 0;
        }

        /// <summary>
        /// Restores into a separate file rather than over the live database; with a server folder
        /// of D:\Data the target is D:\Data\RestoreDB\HWATT.GDB.
        /// </summary>
        public long RestoreDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {
            // The file is checked first so a missing backup fails with FileNotFoundException
            // before any folder or file is touched.
            if (!File.Exists(BackupFileName))/*1.检查存在与否*/
            {
                throw new FileNotFoundException(BackupFileName);
            }

            string dir = ServerConfigOperate.GetDB_ServerName();/*2.建临时文件夹*/
            string strHwattTempDir = Path.Combine(dir, "RestoreDB");
            string strHwattFileName = "HWATT.GDB";
            if (!Directory.Exists(strHwattTempDir))
            {
                Directory.CreateDirectory(strHwattTempDir);
            }
            // Any previous restore target is deleted so each restore starts from an empty file.
            if (File.Exists(Path.Combine(strHwattTempDir, strHwattFileName)))
            {
                File.Delete(Path.Combine(strHwattTempDir, strHwattFileName));
            }
            // From here on the variable holds the full target file path, not the folder.
            strHwattTempDir = Path.Combine(strHwattTempDir, strHwattFileName);

            // Credentials come from the server configuration, while DataSource is taken from the
            // current connection so the restore runs on the same server.
            FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder connb = 
                new FirebirdSql.Data.FirebirdClient.FbConnectionStringBuilder();
            connb.UserID = ServerConfigOperate.GetDB_Username();
            connb.Password = ServerConfigOperate.GetDB_Password();
            connb.Database = strHwattTempDir;
            connb.DataSource = m_conn.DataSource;

            // 启动的任务对象。
            FbRestore firebirdRestore = new FbRestore();
            firebirdRestore.ConnectionString = connb.ToString();

            firebirdRestore.BackupFiles.Add(new FbBackupFile(BackupFileName, 2048));
            firebirdRestore.Verbose = true;
            // Page size in bytes for the newly created database.
            firebirdRestore.PageSize =4096;
            // Create builds a new database file, and Replace lets the restore overwrite one that
            // already exists.
            firebirdRestore.Options = FirebirdSql.Data.Services.FbRestoreFlags.Create | FirebirdSql.Data.Services.FbRestoreFlags.Replace;
            firebirdRestore.ServiceOutput += new EventHandler<ServiceOutputEventArgs>(ServiceOutput);

            _handleProgress = HandleProgress;
            try
            {
                firebirdRestore.Execute();
            }
            catch (Exception ex)
            {
                // Unlike BackupDB, the whole exception text, stack trace included, is carried in
                // the message.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                _handleProgress = null;
            }
            return 0;
        }

        public string GetConnection()
        {
            return connectionString;
        }

        /// <summary>
        /// Only the stored string changes; m_conn stays attached to its original database.
        /// </summary>
        public void SetConnection(string Value)
        {
            connectionString = Value;
        }

        /// <summary>
        /// Returns Firebird SQL for the requested kind, or an empty string for any type not listed;
        /// Update_SqlServerSql yields a script file name, not SQL.
        /// </summary>
        public string GetSqlScript(SQL_TYPE sqlType, string dbName)
        {
            string sqlScript = "";
            switch (sqlType)
            {
                case SQL_TYPE.Update_SqlServerSql:
                    sqlScript = STR_Update_sqlserversql;
                    break;
                case SQL_TYPE.FIND_TABLES:
                    sqlScript = STR_FILDTABLES;
                    break;
                case SQL_TYPE.FIND_DATABASE:
                    // A null name becomes empty and single quotes are doubled, so A'B is written
                    // as 'A''B'; CONTAINING does a case-insensitive substring match.
                    sqlScript = string.Format("SELECT MON$DATABASE_NAME FROM MON$DATABASE WHERE MON$DATABASE_NAME CONTAINING '{0}'", (dbName ?? "").Replace("'", "''"));
                    break;
                case SQL_TYPE.EMPLOYEE://查询员工资料
                    sqlScript = STR_EMPLOYEE;
                    break;
            }
            return sqlScript;
        }

        /// <summary>
        /// For example ("X", DATE) gives "CAST(X AS DATE)"; any DATE_TYPE not listed returns an
        /// empty string.
        /// </summary>
        public string GetCastByColumnAndType(string columnName, DATE_TYPE dateType)
        {
            string castStr = "";
            switch (dateType)
            {
                case DATE_TYPE.BIGINT:
                    castStr = string.Format("CAST({0} AS BIGINT)", columnName);
                    break;
                case DATE_TYPE.CHAR:
                    castStr = string.Format("CAST({0} AS VARCHAR(50))", columnName);
                    break;
                //SQlserver: convert(datetime,字段名)   FireForex :  CAST(字段名 as DATE)
                case DATE_TYPE.DATE:
                    castStr = string.Format("CAST({0} AS DATE)", columnName);
                    break;
                case DATE_TYPE.DATETIME:
                    castStr = string.Format("CAST({0} AS TIMESTAMP)", columnName);             
                    break;
            }
            return castStr;
        }

        public IDbConnection GetConn()
        {
            return m_conn;
        }

        /// <summary>
        /// Every query method starts here, so each statement gets a new command that joins the open
        /// transaction, if any.
        /// </summary>
        private void SetCommand(string query)
        {
            Fbcmd = new FirebirdSql.Data.FirebirdClient.FbCommand(query, m_conn);
            if (Fbtran != null)
                Fbcmd.Transaction = Fbtran;
            // ADO.NET command timeouts are in seconds.
            Fbcmd.CommandTimeout = 8000;
        }

        /// <summary>
        /// Passes each service output line to the callback, with 0 for both numeric arguments and
        /// an empty last argument; it does nothing when no callback is set.
        /// </summary>
        private void ServiceOutput(object sender, FirebirdSql.Data.Services.ServiceOutputEventArgs e)
        {
            if (_handleProgress != null)
            {
                _handleProgress.Invoke(0, 0, e.Message, "");
            }
        }

        /// <summary>
        /// Each branch takes the text between its key and the next ';', where 9 and 8 are the
        /// lengths of "Password=" and "User ID="; for "User ID=abc;" the start is 0, ';' is at 11,
        /// and Substring(8, 3) gives "abc".
        /// </summary>
        private string getUserPwd(string value)
        {
            int nIndexUser = 0, nIndexPwd = 0;
            string strResult;
            if (value == "userID")
            {
                nIndexUser = connectionString.IndexOf("Password=");
                nIndexPwd = connectionString.IndexOf(";", nIndexUser);
                strResult = connectionString.Substring(nIndexUser + 9, nIndexPwd - nIndexUser - 9);
            }
            else
            {

                nIndexUser = connectionString.IndexOf("User ID=");
                nIndexPwd = connectionString.IndexOf(";", nIndexUser);
                strResult = connectionString.Substring(nIndexUser + 8, nIndexPwd - nIndexUser - 8);
            }
            return strResult;
        }

        /// <summary>
        /// 根据实体类型查找数据库类型
        /// </summary>
        /// <param name="dataType">实体类型的编号</param>
        /// <returns></returns>
        public object GetDbDataTypeByNumber(int dataType)
        {
            // The value comes back boxed as object; KMS UInt64 maps to BigInt and Double to Float.
            switch (dataType)
            {
                case (int)KMSDataTypeId.Int16:
                    return FbDbType.SmallInt;
                case (int)KMSDataTypeId.Int32:
                    return FbDbType.Integer;
                case (int)KMSDataTypeId.UInt64:
                    return FbDbType.BigInt;
                case (int)KMSDataTypeId.DateTime:
                    return FbDbType.TimeStamp;
                case (int)KMSDataTypeId.Double:
                    return FbDbType.Float;
                case (int)KMSDataTypeId.Date:
                    return FbDbType.Date;
                case (int)KMSDataTypeId.Time:
                    return FbDbType.Time;
                case (int)KMSDataTypeId.Char:
                    return FbDbType.Char;
                case (int)KMSDataTypeId.VarChar:
                    return FbDbType.VarChar;
                case (int)KMSDataTypeId.Binery:
                    return FbDbType.Binary;
                case (int)KMSDataTypeId.BLOB:
                default:
                    // BLOB and every unlisted id return (FbDbType)(-1) rather than throwing, so
                    // callers must check for that value.
                    return (FbDbType)(-1);
            }
        }
        /// <summary>
        /// 查询数据库类型及数据库类型对应的编号
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetAllDbDataType()
        {
            // Maps Firebird type names to KMS type ids in a new dictionary on each call; FLOAT
            // carries the Double id, while DOUBLE carries its own literal value.
            return new Dictionary<string, int>
            {
                {"SMALLINT", (int)KMSDataTypeId.Int16}, {"INTEGER", (int)KMSDataTypeId.Int32},  {"FLOAT", (int)KMSDataTypeId.Double}, 
                {"DATE", (int)KMSDataTypeId.Date}, {"TIME", (int)KMSDataTypeId.Time}, {"CHAR", (int)KMSDataTypeId.Char}, 
                {"BIGINT", (int)KMSDataTypeId.UInt64}, {"DOUBLE", 27},
                {"TIMESTAMP", (int)KMSDataTypeId.DateTime}, {"VARCHAR", (int)KMSDataTypeId.VarChar}, {"BINARY", (int)KMSDataTypeId.Binery}
            };
        }

        /// <summary>
        /// 根据数据类型生成字段的转换语句
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public string GetCastStr(string columnName, int dbType,int len)
        {
            string dataType = string.Empty;
            string castStr = string.Empty;
            // Reverse lookup: the first name whose id equals dbType is used; if none matches,
            // dataType stays empty and the result reads "Cast(col as )".
            Dictionary<string, int> dict = GetAllDbDataType();
            foreach (KeyValuePair<string, int> kvp in dict)
            {
                if (kvp.Value == dbType)
                {
                    dataType = kvp.Key;
                    break;
                }
            }
            // A zero length means no size suffix; TIME and DATE are also turned into text of fixed
            // width.
            if (len == 0)
            {
                if (dbType == (int)KMSDataTypeId.Time)
                {
                    // Casts to TIME, converts to text and keeps the first five characters, so a
                    // value printed as "08:30:00.0000" becomes "08:30".
                    castStr = String.Format("SUBSTRING(CAST(CAST({0} AS {1}) AS VARCHAR(15)) FROM 1 FOR 5)", columnName, dataType);
                }
                else if (dbType == (int)KMSDataTypeId.Date)
                {
                    // VARCHAR(10) is exactly wide enough for the YYYY-MM-DD form of a DATE.
                    castStr = String.Format("CAST(CAST({0} AS {1}) AS VARCHAR(10)) ", columnName, dataType);
                }
                else
                {
                    castStr = string.Format("Cast({0} as {1})", columnName, dataType);
                }
            }
            else
            {
                // Any nonzero length is added as a size, so ("NAME", the VarChar id, 20) gives
                // "Cast(NAME as VARCHAR(20))".
                castStr = String.Format("Cast({0} as {1}({2}))", columnName, dataType, len);
            }
            return castStr;
        }

        /// <summary>
        /// 根据数据类型名称查找类型的id
        /// </summary>
        /// <param name="strType">数据类型名称</param>
        /// <returns></returns>
        public int GetIDByName(string strType)
        {
            // Matching ignores case; a null strType throws NullReferenceException, and .NET names
            // such as "string" and "int64" map to the same ids as their SQL counterparts.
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
                    Dictionary<string, int> dict = GetAllDbDataType();
                    // Names not in the switch fall back to the type dictionary in upper case, so
                    // "binary" finds BINARY; a name found in neither throws KeyNotFoundException.
                    return dict[strType.ToUpper()];
            }
        }

    }
}
