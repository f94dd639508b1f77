/*
 * Database version, lock status, script execution and database creation.
 */
using System;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// VersionDao 的数据访问接口
    /// </summary>
    public interface IversionDao
    {
        long Admin_hasVersionTable(out bool hasVersion);
        long ExcuteSqlScript(string[] strSql);
        long GetDbVersion(out long dbVersion);
        /// <summary>
        /// Update_LockStatus takes an int status, while Get_LockStatus returns nothing and has no
        /// out parameter.
        /// </summary>
        long Update_LockStatus(int status);
        void Get_LockStatus();
        long CreateDataBase(string dbName, string mdfPath);
    }
}
