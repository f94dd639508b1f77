/*
 * Chooses one database-specific IExecuteSql implementation from the runtime type of the connection
 * it is given, and forwards every call to it unchanged. The constructor is the only place the
 * choice is made, so the backend stays fixed for the life of the object, and dbType records which
 * one was picked. Transactions, commands and connection state all live in the chosen executor, so
 * StartTran, the query methods and CommitTran or RollbackTran must go through the same DbExecute
 * instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Brilator.KMS.Types;
using Brilator.KMS.Remoting;
using FirebirdSql.Data.FirebirdClient;
using System.Data.Common;
using MySql.Data.MySqlClient;
using Brilator.KMS.Domain;


namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 根据连接类型选择对应数据库的SQL执行类。
    /// </summary>
    public class DbExecute : IExecuteSql
    {
        /// <summary>
        /// Null when the connection matches none of the three types checked below; every forwarding
        /// method then throws NullReferenceException.
        /// </summary>
        public IExecuteSql iexecuteSql = null;
        /// <summary>
        /// Keeps its default value when no branch in the constructor matches.
        /// </summary>
        public DB_TYPE dbType;

        public DbExecute(IDbConnection con)
        {
            // The checks test the concrete provider class, so any other ADO.NET connection type
            // falls through every branch.
            if (con is FirebirdSql.Data.FirebirdClient.FbConnection)
            {
                dbType = DB_TYPE.FIREBIRD;
                iexecuteSql = new FirebirdExecute(con);
            }
            else if (con is System.Data.SqlClient.SqlConnection)
            {
                dbType = DB_TYPE.MSSQL;
                iexecuteSql = new MssqlExecute(con);
            }
            else if (con is MySql.Data.MySqlClient.MySqlConnection)
            {
                dbType = DB_TYPE.MYSQL;
                iexecuteSql = new MySqlExecute(con);
            }
        }

        /// <summary>
        /// The transaction object is held inside the chosen executor, not in this class.
        /// </summary>
        public void StartTran()
        {
            iexecuteSql.StartTran();
        }

        public void CommitTran()
        {
            iexecuteSql.CommitTran();
        }

        public void RollbackTran()
        {
            iexecuteSql.RollbackTran();
        }

        /// <summary>
        /// 执行insert delete update 操作
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string query, params DbParameter[] parameters)
        {
            // Parameters pass through untouched; for MySQL the executor converts them and rewrites
            // @ names to ?.
            return iexecuteSql.ExecuteNonQuery(query, parameters);
        }

        public object ExecuteScalar(string query, params DbParameter[] parameters)
        {
            return iexecuteSql.ExecuteScalar(query, parameters);
        }

        /// <summary>
        /// 执行String SQL返回DataReader
        /// </summary>
        /// <param name="query">查询字符串</param>
        /// <returns>0表示成功</returns>
        public long ExcuteQuery(string query, out IDataReader reader)
        {
            // The backend's open reader is passed straight out through the out parameter.
            return iexecuteSql.ExcuteQuery(query, out reader);
        }

        public long ExecuteUpdateDB(string query)
        {
            // The return code comes from the backend; the MySQL executor gives 0 on success and -1
            // after a logged MySQL error.
            return iexecuteSql.ExecuteUpdateDB(query);
        }

        public long GetExecuteDT(string query, DbParameter[] parameters, out DataTable dt)
        {
            return iexecuteSql.GetExecuteDT(query, parameters, out dt);
        }

        /// <summary>
        /// 备份数据
        /// </summary>
        /// <param name="BackupFileName">备份的文件名称</param>
        /// <returns>0表示成功</returns>
        public long BackupDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {
            return iexecuteSql.BackupDB(BackupFileName, HandleProgress);
        }

        /// <summary>
        /// 还存数据库
        /// </summary>
        /// <param name="BackupFileName">备份的文件名称</param>
        /// <returns>0表示成功</returns>
        public long RestoreDB(string BackupFileName, OperationProgress2Message HandleProgress)
        {
            return iexecuteSql.RestoreDB(BackupFileName, HandleProgress);
        }


        public string GetConnection()
        {
            // For MySQL this is the connection string cached when the executor was built.
            return iexecuteSql.GetConnection();
        }

        public void SetConnection(string Value)
        {
            // For MySQL, Value is treated as a database name and passed to ChangeDatabase.
            iexecuteSql.SetConnection(Value);
        }

        public string GetSqlScript(SQL_TYPE sqlType, string dbName)
        {
            // Which SQL_TYPE values yield text depends on the backend; the MySQL executor returns
            // an empty string for unlisted ones.
            return iexecuteSql.GetSqlScript(sqlType, dbName);
        }

        /// <summary>
        /// 根据列名及类型获取SQL转化语句
        /// </summary>
        /// <param name="columnName">列名</param>
        /// <param name="dateType">类型</param>
        /// <returns>例如：Select CAST(sno AS datetime) from Employee</returns>
        public string GetCastByColumnAndType(string columnName, DATE_TYPE dateType)
        {
            return iexecuteSql.GetCastByColumnAndType(columnName, dateType);
        }


        #region IExecute 成员


        public IDbConnection GetConn()
        {
            return iexecuteSql.GetConn();
        }

        public object GetDbDataTypeByNumber(int dataType)
        {
            return iexecuteSql.GetDbDataTypeByNumber(dataType);
        }

        public Dictionary<string, int> GetAllDbDataType()
        {
            return iexecuteSql.GetAllDbDataType();
        }

        public string GetCastStr(string columnName, int dbType, int len)
        {
            return iexecuteSql.GetCastStr(columnName, dbType, len);
        }

        public int GetIDByName(string strType)
        {
            return iexecuteSql.GetIDByName(strType);
        }
        #endregion
    }
}
