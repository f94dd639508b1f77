/*
 * Runs SQL Server work for the data layer over one shared SqlConnection: plain statements, stored
 * procedures, readers and DataTable queries, plus SQL-DMO backup and restore, and it builds SQL
 * Server specific text such as casts, catalog lookups and the employee query. Every statement goes
 * through SetCommand, which creates a fresh SqlCommand on the connection and attaches the current
 * transaction if StartTran opened one. Most executors dispose the command in finally and clear the
 * field. ExecuteNonQuery and ExecuteScalar first copy caller DbParameter objects into SqlParameter
 * objects through GetSqlParameter. Type helpers translate between KMSDataTypeId numbers, SQL
 * Server type names and SqlDbType values. The command and the transaction live in fields, so an
 * instance holds one current statement and one transaction at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Brilator.KMS.Types;
using Brilator.KMS.Domain;
using Brilator.KMS.Utils;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.DBAccess {
    /// <summary>
    /// 数据库连接及操作类
    /// </summary>
    public class MssqlExecute : IExecuteSql {

        #region ＳＲＩＰＴ语句

        /// <summary>
        /// 数据库升级语句
        /// </summary>
        private const string STR_Update_sqlserversql = "update_sqlserver.sql";

        #endregion

        #region 员工信息底层视图语句

        /// <summary>
        /// 员工信息视图语句
        /// </summary>
        private const string STR_EMPLOYEE =
    @"SELECT     A.EMPLOYEEID, A.BRCHID, B.BRCHNAME, A.EMPLOYEECODE, A.EMPLOYEENAME, A.GENDER, A.BIRTHDAY, A.NATION, A.NATIVEPLACE, A.ZHENGZHI, 
                      A.MARITALSTATUS, A.HEALTH, A.TITLE, A.APOSITION, A.EDUCATION, A.SCHOOL, A.GRADUATION, A.WORKPHONE, A.ENROLLDATE, A.PRIVILEGE, A.PHOTO, A.IDCARD, 
                      A.ADDRHOME, A.CARDCODE, A.MOBILE, A.ISCHECK, A.ONRULE, A.OFFRULE, A.CANOVERTIME, A.HAVEFESTA, A.DEVTYPESTR, A.HDCPINFO, A.REGISTERTYPE, A.COMMENT, 
                      A.EMPLOYEELOGPWD, A.CHECKTYPE, A.OPENDOORTYPE, A.MODELNUM, A.HAVEPWD, KQZ_STAFF_DEFINITION.DEF_FIELD_ID, 
                      KQZ_STAFF_DEFINITION.DEF_FIELD_NAME, KQZ_STAFF_DEFINITION.DEF_FIELD_TYPE, KQZ_STAFF_ADDITION.ADD_FIELD_DETAILS, 
                      CAST(A.EMPLOYEECODE AS BIGINT) AS ORDEREMPLOYEECODE,A.BEGINATTDATE,A.ENDATTDATE,A.REALEMPLOYEECODE
                      FROM         KQZ_BRCH AS B RIGHT OUTER JOIN
                      KQZ_EMPLOYEE AS A LEFT OUTER JOIN
                      KQZ_STAFF_DEFINITION INNER JOIN
                      KQZ_STAFF_ADDITION ON KQZ_STAFF_DEFINITION.DEF_FIELD_ID = KQZ_STAFF_ADDITION.ADD_FIELD_ID ON 
                      A.EMPLOYEEID = KQZ_STAFF_ADDITION.ADD_STAFFID ON B.BRCHID = A.BRCHID";

        #endregion

        #region 成员变量

        /// <summary>
        /// Sqlserver对象
        /// </summary>
        private SqlCommand Mssqlcmd;

        /// <summary>
        /// Sqlserver所用的事务
        /// </summary>
        private SqlTransaction Mssqltran;

        /// <summary>
        /// 记录跟踪处理进度
        /// </summary>
        private OperationProgress2Message _handleProgress;

        /// <summary>
        /// 连接数据库基础字符串
        /// </summary>
        public string connectionString = "";

        /// <summary>
        /// 从内存中取得数据库连接
        /// </summary>
        public SqlConnection m_conn;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="con"></param>
        public MssqlExecute(IDbConnection con) {
            // The connection must be a SqlConnection: for any other IDbConnection the cast gives
            // null and reading ConnectionString throws. The connection string is copied here, and
            // SetConnection and getUserPwd work on this copy rather than on m_conn.
            m_conn = con as SqlConnection;
            connectionString = m_conn.ConnectionString;
        }

        #endregion

        #region IExecuteSql 成员

        #region 事务处理函数

        /// <summary>
        /// 开始数据库操作事务
        /// </summary>
        public void StartTran() {
            // The connection must already be open. Until CommitTran or RollbackTran clears
            // Mssqltran, SetCommand enlists every new command in this transaction. ReadUncommitted
            // lets its reads see rows that other transactions have not yet committed.
            Mssqltran = m_conn.BeginTransaction(IsolationLevel.ReadUncommitted);
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void CommitTran() {
            // Valid only after StartTran, because Mssqltran is null otherwise. Clearing the field
            // afterwards makes later commands run outside any transaction again.
            Mssqltran.Commit();
            Mssqltran = null;
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void RollbackTran() {
            // Same precondition as CommitTran. The field is reset so that a following StartTran
            // can begin a fresh transaction.
            Mssqltran.Rollback();
            Mssqltran = null;
        }

        /// <summary>
        /// 数据库插入，修改动态方法处理
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <param name="param">数据库操作参数</param>
        public int ExecuteNonQuery(string query, params DbParameter[] param) {

            // Parameters are copied into new SqlParameter objects with mapped SQL types. A null
            // array gives null, and then no parameters are added.
            SqlParameter[] parameters = GetSqlParameter(param);

            try {
                SetCommand(query);
                Mssqlcmd.CommandType = CommandType.Text;
                if (parameters != null) {
                    for (int i = 0, LEN = parameters.Length; i < LEN; i++) {
                        Mssqlcmd.Parameters.Add(parameters[i]);
                    }
                }
                // The affected-row count is discarded; the method returns 0 whenever it does not
                // throw.
                Mssqlcmd.ExecuteNonQuery();
            } catch (Exception exp) {
                // Any failure is logged with the statement text and replaced by an
                // ApplicationException that carries only the resource message, so callers never
                // receive the original exception.
                DBCommon.writeLog(query, exp.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            } finally {
                // Disposing and clearing the shared field means a later call never reuses this
                // command; the transaction, if any, stays open.
                if (Mssqlcmd != null) {
                    Mssqlcmd.Dispose();
                    Mssqlcmd = null;
                }
            }
            return 0;
        }

        /// <summary>
        /// 执行存储过程，返回输出参数的值
        /// </summary>
        /// <param name="query">存储过程名</param>
        /// <param name="parameters">数据库操作参数</param>
        public object ExecuteScalar(string query, params DbParameter[] parameters) {

            // Here the query is a stored procedure name, not SQL text.
            SqlParameter[] sqlParameter = GetSqlParameter(parameters);

            try {
                SetCommand(query);
                Mssqlcmd.CommandType = CommandType.StoredProcedure;
                if (sqlParameter != null) {
                    for (int i = 0, LEN = sqlParameter.Length; i < LEN; i++) {
                        Mssqlcmd.Parameters.Add(sqlParameter[i]);
                    }
                }
                // The scalar result is ignored; the value returned comes from an output parameter
                // after execution.
                Mssqlcmd.ExecuteScalar();
                // Only the first parameter whose Direction is Output is returned. It is read from
                // the converted SqlParameter copy, so the caller's own DbParameter objects keep
                // their old Value. InputOutput and ReturnValue parameters are not matched, and
                // with no Output parameter the result is null.
                if (sqlParameter != null && sqlParameter.Length > 0) {
                    for (int i = 0, LEN = sqlParameter.Length; i < LEN; i++) {
                        if (sqlParameter[i].Direction == ParameterDirection.Output) {
                            return sqlParameter[i].Value;
                        }
                    }
                }
                return null;
            } catch (Exception exp) {
                DBCommon.writeLog(query, exp.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            } finally {
                if (Mssqlcmd != null) {
                    Mssqlcmd.Dispose();
                    Mssqlcmd = null;
                }
            }
        }

        /// <summary>
        /// 按照查询语句进行数据查询，返回DataReader对象
        /// </summary>
        /// <param name="query"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public long ExcuteQuery(string query, out IDataReader reader) {

            // The reader is returned open and the command is not disposed here. The caller must
            // close the reader, and until it does the connection is busy with it. Errors are
            // logged and rethrown in the same way as in ExecuteNonQuery.
            reader = null;
            try {
                SetCommand(query);
                reader = Mssqlcmd.ExecuteReader();
            } catch (Exception exp) {
                DBCommon.writeLog(query, exp.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            return 0;
        }

        /// <summary>
        /// 执行修改数据库的SQL语句（create,views等）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public long ExecuteUpdateDB(string query) {
            // Used for schema changes such as CREATE statements or views. A SqlException is logged
            // and reported as -1 instead of being thrown, which leaves the caller to decide
            // whether to continue. Exceptions of other types still propagate.
            try {
                SetCommand(query);
                if (query.ToLower().StartsWith("execute")) {
                    Mssqlcmd.CommandType = CommandType.Text;//EXECUTE 语句按文本执行
                } else {
                    Mssqlcmd.CommandType = CommandType.Text;
                }
                Mssqlcmd.ExecuteNonQuery();
            } catch (SqlException exp) {
                DBCommon.writeLog(query, exp.ToString());
                return -1;
            } finally {
                if (Mssqlcmd != null) {
                    Mssqlcmd.Dispose();
                    Mssqlcmd = null;
                }
            }
            return 0;
        }

        /// <summary>
        /// 执行修改数据库的SQL语句（select）
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public long GetExecuteDT(string query, DbParameter[] parameters, out DataTable dt) {
            // dt stays null unless the fill succeeds.
            dt = null;
            DataSet ds = new DataSet();

            try {
                SetCommand(query);
                // These parameters are added as given, without going through GetSqlParameter, so
                // they have to be SqlParameter objects already; the SqlCommand parameter
                // collection rejects other DbParameter types.
                if (parameters != null) {
                    for (int i = 0, LEN = parameters.Length; i < LEN; i++) {
                        Mssqlcmd.Parameters.Add(parameters[i]);
                    }
                }
                using (SqlDataAdapter adp = new SqlDataAdapter(Mssqlcmd)) {
                    adp.Fill(ds);
                }
                // Only the first result set is kept. A statement that returns several result sets
                // loses the rest.
                dt = ds.Tables[0];
            } catch (SqlException exp) {
                DBCommon.writeLog(query, exp.ToString());
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            } finally {
                if (Mssqlcmd != null) {
                    Mssqlcmd.Dispose();
                    Mssqlcmd = null;
                }
            }
            return 0;
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="BackupFileName"></param>
        /// <returns></returns>
        public long BackupDB(string BackupFileName, OperationProgress2Message HandleProgress) {

            // The backup runs through SQL-DMO on a separate server connection. It logs in with the
            // user and password parsed out of the stored connection string, so that string must
            // contain "User ID=" and "Password=".
            SQLDMO.SQLServer cnSqlServer = new SQLDMO.SQLServerClass();
            try {
                // 连接到数据库
                cnSqlServer.Connect(m_conn.DataSource,
                    getUserPwd("userID"),
                    getUserPwd("password"));
                // 开始备份
                SQLDMO.Backup bk = new SQLDMO.BackupClass();
                bk.Action = SQLDMO.SQLDMO_BACKUP_TYPE.SQLDMOBackup_Database;
                // Initialize set to true makes the backup overwrite any backup sets already in the
                // file instead of appending. Example: backing up twice to the same file leaves
                // only the second backup in it.
                bk.Initialize = true;
                bk.Files = BackupFileName;
                bk.Database = m_conn.Database;
                bk.SQLBackup(cnSqlServer);
            } catch (Exception exp) {
                // Failures are logged and reported as -1. The SQL-DMO connection is closed in
                // finally either way.
                DBCommon.writeLog("BackupDB " + BackupFileName, exp.ToString());
                return -1;
            } finally {
                cnSqlServer.DisConnect();
                _handleProgress = null;
            }
            return 0;
        }

        /// <summary>
        /// 恢复数据库
        /// </summary>
        /// <param name="BackupFileName">恢复文件名</param>
        public long RestoreDB(string BackupFileName, OperationProgress2Message HandleProgress) {

            // A missing backup file is the only failure thrown to the caller. Later errors are
            // logged and reported as -1.
            if (!File.Exists(BackupFileName)) {
                throw new FileNotFoundException(BackupFileName);
            }

            SQLDMO.SQLServer cnSqlServer = new SQLDMO.SQLServerClass();
            try {

                // 连接到数据库
                cnSqlServer.Connect(m_conn.DataSource,
                    getUserPwd("userID"),
                    getUserPwd("password"));

                // 从进程当中遍历自己的进程，强行断开相关的所有连接       
                SQLDMO.QueryResults proresult = cnSqlServer.EnumProcesses(-1);
                // SQL-DMO QueryResults number their columns and rows from 1, so -1 marks a column
                // that has not been found yet.
                int spidcol = -1;//进程编号所在列
                int dbcol = -1;// 数据库名所在列
                // 得到列数
                for (int i = 1; i <= proresult.Columns; i++) {
                    string s = proresult.get_ColumnName(i);
                    if (s.ToUpper().Trim() == "SPID") {
                        spidcol = i;
                    } else if (s.ToUpper().Trim() == "DBNAME") {
                        dbcol = i;
                    }
                    if (spidcol != -1 && dbcol != -1) {
                        break;
                    }
                }
                // 结束进程
                for (int i = 1; i <= proresult.Rows; i++) {
                    int nspid = proresult.GetColumnLong(i, spidcol);
                    string nstrname = proresult.GetColumnString(i, dbcol);
                    if (nstrname.ToUpper() == m_conn.Database.ToUpper()) {
                        cnSqlServer.KillProcess(nspid);
                    }
                }

                //开始恢复数据库
                SQLDMO.Restore rs = new SQLDMO.RestoreClass();
                rs.Action = SQLDMO.SQLDMO_RESTORE_TYPE.SQLDMORestore_Database;
                rs.Files = BackupFileName;
                rs.Database = m_conn.Database;
                // 强迫还原
                rs.ReplaceDatabase = true;
                rs.SQLRestore(cnSqlServer);
            } catch (Exception exp) {
                DBCommon.writeLog("RestoreDB " + BackupFileName, exp.ToString());
                return -1;
            } finally {
                cnSqlServer.DisConnect();
                _handleProgress = null;
            }
            return 0;
        }

        /// <summary>
        /// 得到数据库连接
        /// </summary>
        public string GetConnection() {
            // Returns the stored connection string text, not a connection object. SetConnection
            // may have rewritten this text.
            return connectionString;
        }

        /// <summary>
        /// 更改数据库连接
        /// </summary>
        /// <param name="Value"></param>
        public void SetConnection(string Value) {
            // ChangeDatabase switches the open connection, and the stored string is then edited by
            // a case-sensitive replace of "MASTER". Example: "...Initial Catalog=MASTER;..." with
            // Value "ABC" becomes "...Initial Catalog=ABC;...". A string that spells master in
            // lower case keeps its old text, even though the live connection still moves.
            m_conn.ChangeDatabase(Value);
            connectionString = connectionString.Replace("MASTER", Value);
        }

        /// <summary>
        /// 通过sql类型获取脚本
        /// </summary>
        /// <param name="dbName">sqlserver 传入的数据库名</param>
        /// <param name="sqlType">sql得到方式判断类型</param>
        /// <returns></returns>
        public string GetSqlScript(SQL_TYPE sqlType, string dbName) {
            // Any SQL_TYPE value without a case falls through and gives an empty string. dbName is
            // used only for FIND_DATABASE.
            string str = "";
            switch (sqlType) {
                case SQL_TYPE.Update_SqlServerSql:
                    // This case returns the script file name, not SQL text.
                    str = STR_Update_sqlserversql;
                    break;
                case SQL_TYPE.FIND_TABLES:
                    str = GetFindTableStr();
                    break;
                case SQL_TYPE.FIND_DATABASE:
                    str = GetFindDatabaseStr(dbName);
                    break;
                case SQL_TYPE.EMPLOYEE:
                    // The employee query right-joins branches, so every employee appears even
                    // without a matching branch. It left-joins custom field values paired with
                    // their definitions, so an employee with N custom values comes back as N rows,
                    // and one with none comes back as a single row with null field columns.
                    // ORDEREMPLOYEECODE casts EMPLOYEECODE to BIGINT for numeric ordering, so the
                    // query fails at run time if any code holds non-digits.
                    str = STR_EMPLOYEE;
                    break;
            }
            return str;
        }

        /// <summary>
        /// 根据列和时间类型获得CAST类型转换
        /// </summary>
        /// <param name="columnName">列名称</param>
        /// <param name="dateType">时间类型</param>
        /// <returns></returns>
        public string GetCastByColumnAndType(string columnName, DATE_TYPE dateType) {
            // Any DATE_TYPE value without a case gives an empty string.
            string retStr = "";
            switch (dateType) {
                case DATE_TYPE.BIGINT:  //long  	     
                    retStr = string.Format("CAST({0} AS BIGINT)", columnName);
                    break;
                case DATE_TYPE.DATE:    //datetime
                    // Style 111 formats the value as yyyy/mm/dd and drops the time, so casting it
                    // back gives midnight. Example: a value at 14:20 becomes 00:00 of the same
                    // day.
                    retStr = string.Format("CAST(CONVERT(VARCHAR,{0},111) as datetime)", columnName);
                    break;
                case DATE_TYPE.DATETIME:   //datetime
                    retStr = string.Format("CAST({0} AS DATETIME)", columnName);
                    break;
                case DATE_TYPE.CHAR:
                    // Text is cast to a fixed VARCHAR(50).
                    retStr = string.Format("CAST({0} AS VARCHAR(50))", columnName);
                    break;
            }
            return retStr;
        }

        /// <summary>
        /// 获取DbConnection类型的连接
        /// </summary>
        /// <returns></returns>
        public IDbConnection GetConn() {
            return m_conn;
        }

        #endregion

        #region 类中方法

        /// <summary>
        /// Connection的显示非封装方式，所以抽象为私有静态
        /// </summary>
        /// <param name="query">要执行的sql语句</param>
        private void SetCommand(string query) {
            // A new command replaces whatever Mssqlcmd held. Because the command and the
            // transaction are fields, calls on one instance must not overlap.
            Mssqlcmd = new SqlCommand(query, m_conn);
            if (Mssqltran != null)
                Mssqlcmd.Transaction = Mssqltran;
            // CommandTimeout is in seconds, so 8000 allows a little over two hours before the
            // statement is cancelled.
            Mssqlcmd.CommandTimeout = 8000;
        }

        /// <summary>
        /// 得到检查数据表的sql
        /// </summary>
        /// <returns></returns>
        private string GetFindTableStr() {
            // type 'u' restricts sysobjects to user tables, so a returned row means SYS_CONF
            // exists in the current database.
            string strSql = "SELECT name FROM sysobjects WHERE type = 'u' and name = 'SYS_CONF'";
            return strSql;
        }

        /// <summary>
        /// 得到检查数据库的sql
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        private string GetFindDatabaseStr(string dbName) {
            // Single quotes in the name are doubled so the name stays inside the string literal,
            // and a null name is treated as empty.
            string strSql = string.Format("SELECT NAME FROM MASTER.DBO.SYSDATABASES WHERE LOWER(NAME) = '{0}'", (dbName ?? "").Replace("'", "''"));
            return strSql;
        }

        /// <summary>
        /// 服务器初始化返回
        /// </summary>
        private void ServiceOutput(object sender, FirebirdSql.Data.Services.ServiceOutputEventArgs e) {
            // When a progress callback is set, this forwards each service output message to it
            // with both counts zero.
            if (_handleProgress != null)
                _handleProgress(0, 0, e.Message, "");
        }

        /// <summary>
        /// 获取数据库用户名密码
        /// </summary>
        /// <param name="value"></param>
        private string getUserPwd(string value) {
            // Reads the value by a plain text search of the stored connection string. The key must
            // appear with exactly this spelling and case, and the value runs to the next semicolon
            // or to the end of the string. Any argument other than "userID" reads the password.
            // Example: in "Data Source=s;User ID=u1;Password=p9", "User ID=" starts at 14 and the
            // next ';' is at 24, so Substring(22, 2) gives "u1". "Password=" has no ';' after it,
            // so end becomes the length and the value is "p9".
            int begin, end;
            string ret;
            if (value == "userID") {
                begin = connectionString.IndexOf("User ID=");
                end = connectionString.IndexOf(";", begin);
                if (end == -1) end = connectionString.Length;
                ret = connectionString.Substring(begin + 8, end - begin - 8);
            } else {
                begin = connectionString.IndexOf("Password=");
                end = connectionString.IndexOf(";", begin);
                if (end == -1) end = connectionString.Length;
                ret = connectionString.Substring(begin + 9, end - begin - 9);
            }
            return ret;
        }

        /// <summary>
        /// 将数据库操作参数类型转化为Sqlserver操作参数类型
        /// </summary>
        /// <param name="parameters">要转换的数据库操作参数类型</param>
        private SqlParameter[] GetSqlParameter(params DbParameter[] parameters) {
            // Null in gives null out, which both callers treat as no parameters. An empty array
            // gives an empty array.
            if (parameters == null) {
                return null;
            }
            SqlParameter[] sqlParameters = new SqlParameter[parameters.Length];
            for (int i = 0, LEN = parameters.Length; i < LEN; i++) {
                sqlParameters[i] = new SqlParameter();
                sqlParameters[i].ParameterName = parameters[i].ParameterName;
                sqlParameters[i].Value = parameters[i].Value;
                sqlParameters[i].Direction = parameters[i].Direction;
                // DbType入库需要进行一次转换
                if (parameters[i].DbType == DbType.Int64) {
                    sqlParameters[i].SqlDbType = SqlDbType.BigInt;
                } else if (parameters[i].DbType == DbType.Binary) {
                    sqlParameters[i].SqlDbType = SqlDbType.Binary;
                } else if (parameters[i].DbType == DbType.Int16) {
                    sqlParameters[i].SqlDbType = SqlDbType.SmallInt;
                } else if (parameters[i].DbType == DbType.String) {
                    sqlParameters[i].SqlDbType = SqlDbType.VarChar;
                } else if (parameters[i].DbType == DbType.DateTime) {
                    sqlParameters[i].SqlDbType = SqlDbType.DateTime;
                } else if (parameters[i].DbType == DbType.Decimal) {
                    sqlParameters[i].SqlDbType = SqlDbType.Decimal;
                } else if (parameters[i].DbType == DbType.Int32) {
                    sqlParameters[i].SqlDbType = SqlDbType.Int;
                } else if (parameters[i].DbType == DbType.Time) {
                    sqlParameters[i].SqlDbType = SqlDbType.Time;
                } else if (parameters[i].DbType == DbType.Date) {
                    sqlParameters[i].SqlDbType = SqlDbType.Date;
                } else if (parameters[i].DbType == DbType.Single) {
                    sqlParameters[i].SqlDbType = SqlDbType.Float;
                } else {
                    sqlParameters[i].DbType = parameters[i].DbType;
                }
            }
            return sqlParameters;
        }

        /// <summary>
        /// 通过字段类型序号获得相应Sqlserver数据类型
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public object GetDbDataTypeByNumber(int dataType) {
            //SMALLINT	7			
            //INTEGER	8			            	
            //FLOAT	    10			          		
            //CHAR	    14			               	
            //BIGINT	16			                  	
            //DATE	    12			
            //TIME	    13			
            //TIMESTAMP	35			
            //VARCHAR	37
            //BINARY    261
            switch (dataType) {
                // Each KMSDataTypeId value is turned into a code, and GetDbDataType maps that code
                // back to a SqlDbType. Example: Int16 goes to 52, which GetDbDataType returns as
                // SqlDbType.SmallInt. The result is boxed in an object.
                case (int)KMSDataTypeId.Int16: return GetDbDataType(52);
                case (int)KMSDataTypeId.Int32: return GetDbDataType(56);
                case (int)KMSDataTypeId.Double: return GetDbDataType(62);
                case (int)KMSDataTypeId.Char: return GetDbDataType(175);
                case (int)KMSDataTypeId.UInt64: return GetDbDataType(127);
                case (int)KMSDataTypeId.Date: return GetDbDataType(31);
                case (int)KMSDataTypeId.Time: return GetDbDataType(32);
                case (int)KMSDataTypeId.DateTime: return GetDbDataType(61);
                case (int)KMSDataTypeId.VarChar: return GetDbDataType(167);
                case (int)KMSDataTypeId.Binery: return GetDbDataType(173);
                // These listed values and every other unmatched value reach the default, which
                // returns (SqlDbType)(-1). That value is not one of the named members.
                case 9:
                case 11:
                case 15:
                case 36:
                default: return (SqlDbType)(-1);
            }
        }

        /// <summary>
        /// 根据数据类型序号获取数据类型枚举
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private object GetDbDataType(int dataType) {
            // Codes without a case, 174 included, give (SqlDbType)(-1).
            switch (dataType) {
                case 31: return SqlDbType.Date;
                case 32: return SqlDbType.Time;
                case 52: return SqlDbType.SmallInt;
                case 56: return SqlDbType.Int;
                case 62: return SqlDbType.Float;
                case 175: return SqlDbType.Char;
                case 127: return SqlDbType.BigInt;
                case 61: return SqlDbType.DateTime;
                case 167: return SqlDbType.VarChar;
                case 173: return SqlDbType.Binary;
                case 174:
                default: return (SqlDbType)(-1);
            }
        }

        /// <summary>
        /// 获得所有相关数据库设定对应的数据类型
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetAllDbDataType() {
            // A new dictionary is built on every call, keyed by upper-case SQL Server type name.
            // GetCastStr and GetIDByName use it to convert between type names and KMSDataTypeId
            // values.
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("SMALLINT", (int)KMSDataTypeId.Int16);
            dict.Add("INT", (int)KMSDataTypeId.Int32);
            dict.Add("FLOAT", (int)KMSDataTypeId.Double);
            dict.Add("CHAR", (int)KMSDataTypeId.Char);
            dict.Add("BIGINT", (int)KMSDataTypeId.UInt64);
            dict.Add("DATE", (int)KMSDataTypeId.Date);
            dict.Add("TIME", (int)KMSDataTypeId.Time);
            dict.Add("DATETIME", (int)KMSDataTypeId.DateTime);
            dict.Add("VARCHAR", (int)KMSDataTypeId.VarChar);
            dict.Add("BINARY", (int)KMSDataTypeId.Binery);
            return dict;
        }

        /// <summary>
        /// 获取转换SQL
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="dbType">数据库类型</param>
        /// <returns></returns>
        public string GetCastStr(string columnName, int dbType, int len) {

            Dictionary<string, int> dict = GetAllDbDataType();

            string typeName = string.Empty;
            string retVal = string.Empty;
            // This is a reverse lookup: the first key whose value equals dbType becomes the SQL
            // type name. typeName stays empty if no entry matches.
            foreach (KeyValuePair<string, int> kv in dict) {
                if (kv.Value == dbType) {
                    typeName = kv.Key;
                    break;
                }
            }

            // Dates and times are turned into text rather than cast. Style 111 gives yyyy/mm/dd,
            // and style 108 gives hh:mi:ss, of which SUBSTRING keeps the first five characters,
            // hh:mi. Otherwise a len of 0 gives a plain cast, and a positive len adds a length.
            // Example: VarChar with len 20 on column NAME gives "Cast(NAME as VARCHAR(20))", and
            // Int32 with len 0 gives "Cast(NAME as INT)".
            if (dbType == (int)KMSDataTypeId.Date) {
                retVal = string.Format("Convert(VARCHAR,{0},111)", columnName);
            } else if (dbType == (int)KMSDataTypeId.Time) {
                retVal = string.Format("SUBSTRING(Convert(VARCHAR,{0},108),1,5)", columnName);
            } else if (len == 0) {
                retVal = string.Format("Cast({0} as {1})", columnName, typeName);
            } else {
                retVal = string.Format("Cast({0} as {1}({2}))", columnName, typeName, len);
            }
            return retVal;
        }

        /// <summary>
        /// 根据继承接口名获取编号
        /// </summary>
        /// <param name="strType">继承接口名</param>
        /// <returns></returns>
        public int GetIDByName(string strType) {

            // Matching is case-insensitive and accepts both .NET type names and SQL type names.
            // "string" maps to Char, and "timestamp" maps to DateTime.
            switch (strType.ToLower()) {
                case "int32":
                    return (int)KMSDataTypeId.Int32; //int
                case "int16":
                    return (int)KMSDataTypeId.Int16; //small int
                case "int64":
                case "uint64":
                    return (int)KMSDataTypeId.UInt64; //int64
                case "string":
                    return (int)KMSDataTypeId.Char; //char
                case "integer":
                    return (int)KMSDataTypeId.Int32; //int
                case "smallint":
                    return (int)KMSDataTypeId.Int16; //small int
                case "bigint":
                    return (int)KMSDataTypeId.UInt64; //int64
                case "timestamp":
                    return (int)KMSDataTypeId.DateTime; //datetime
                case "double":
                    return (int)KMSDataTypeId.Double; //float
                case "float":
                    return (int)KMSDataTypeId.Double;
                case "date":
                    return (int)KMSDataTypeId.Date; //date
                case "time":
                    return (int)KMSDataTypeId.Time; //time
                case "char":
                    return (int)KMSDataTypeId.Char;
                case "varchar":
                    return (int)KMSDataTypeId.VarChar;
                case "int":
                    return (int)KMSDataTypeId.Int32;
                case "datetime":
                    return (int)KMSDataTypeId.DateTime;//datetime
                default:
                    // Names not in the switch, such as binary, are looked up upper-cased in
                    // GetAllDbDataType. An unknown name makes the dictionary indexer throw
                    // KeyNotFoundException.
                    Dictionary<string, int> dict = GetAllDbDataType();
                    return dict[strType.ToUpper()];
            }
        }
        #endregion
        #endregion
    }
}
