/*
 * Defines the progress callback and the interface through which all SQL runs against one database
 * engine. The interface covers transactions, commands, readers, tables, backup and restore,
 * connection strings and engine-specific casts and scripts.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 进度通知：总数、当前位置、进度文字、说明
    /// </summary>
    public delegate void OperationProgress2Message(uint total, uint current, string message, string detail);

    /// <summary>
    /// SQL执行接口，每种数据库一个实现，DbExecute按连接类型选择
    /// </summary>
    public interface IExecuteSql
    {
        /// <summary>
        /// Start a transaction with StartTran, then end it with exactly one of CommitTran or
        /// RollbackTran.
        /// </summary>
        void StartTran();
        void CommitTran();
        void RollbackTran();
        int ExecuteNonQuery(string query, params DbParameter[] parameters);
        object ExecuteScalar(string query, params DbParameter[] parameters);
        /// <summary>
        /// IDataReader is IDisposable, and an open reader holds its connection, so the caller must
        /// close or dispose the returned reader.
        /// </summary>
        long ExcuteQuery(string query, out IDataReader reader);
        long ExecuteUpdateDB(string query);
        long GetExecuteDT(string query, DbParameter[] parameters, out DataTable dt);
        /// <summary>
        /// Progress is reported through the callback; for example, total 10 and current 3 means
        /// three of ten steps are done.
        /// </summary>
        long BackupDB(string BackupFileName, OperationProgress2Message HandleProgress);
        long RestoreDB(string BackupFileName, OperationProgress2Message HandleProgress);
        string GetConnection();
        void SetConnection(string Value);
        /// <summary>
        /// Engine-specific SQL comes from these helpers, so callers do not build dialect text
        /// themselves.
        /// </summary>
        string GetSqlScript(SQL_TYPE sqlType, string dbName);
        string GetCastByColumnAndType(string columnName, DATE_TYPE dateType);
        IDbConnection GetConn();
        object GetDbDataTypeByNumber(int dataType);
        Dictionary<string, int> GetAllDbDataType();
        string GetCastStr(string columnName, int dbType, int len);
        int GetIDByName(string strType);
    }
}
