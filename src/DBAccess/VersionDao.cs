/*
 * Handles database setup and versioning. It checks whether the version table exists, reads the
 * highest CONFID in SYS_CONF as the database version, and runs arrays of SQL statements one by
 * one. It can also create a new database and fill it from a script chosen by engine type. A static
 * busy flag is shared by all instances: Update_LockStatus sets it, and Get_LockStatus throws while
 * it is 1. CreateDataBase switches the executor's connection to the new database, so later calls
 * through the same executor reach that database.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Brilator.KMS.Common;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 数据库管理
    /// </summary>
    public class VersionDao : IversionDao
    {

        private DbExecute dbExecute;
        /// <summary>
        /// Static, so every VersionDao instance sees the same busy state; reads and writes go
        /// through lockobjct.
        /// </summary>
        private static int iLock = 0;
        private static object lockobjct = new object();

        public VersionDao(Remoting.IExecuteSql iExecuteSql)
        {
            this.dbExecute = iExecuteSql as DbExecute;

        }

        /// <summary>
        /// Admins_S 从后台管理入口进入时判断版本表SYS_CONF是否存在
        /// </summary>
        /// <param name="hasVersion">版本表，true存在 false不存在</param>
        /// <returns>大于等于０成功，否则失败</returns>
        public long Admin_hasVersionTable(out bool hasVersion)
        {
            string strSql = "";
            IDataReader dr=null;
            hasVersion = false;
            strSql = dbExecute.GetSqlScript(SQL_TYPE.FIND_TABLES, "");
            if (dbExecute.ExcuteQuery(strSql,out  dr) == -1)
            {
                //连接有问题
                return -1;
            }
            else
            {
                // Any row from the FIND_TABLES query sets hasVersion to true. An empty result
                // leaves it false, and the method still returns 0.
                while (dr.Read())
                {
                    hasVersion = true;
                }
                if(dr!=null&&!dr.IsClosed)
                    dr.Close();
                return 0;
            }
        }
        /// <summary>
        /// 执行SQL脚本文件，某句失败时仍执行其余各句
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns>0成功，-1有语句失败</returns>
        public long ExcuteSqlScript(string[] strSql)
        {
            // ret starts at 0 and can only change to -1. For example, with three statements where
            // the second fails or throws, the third still runs and the result is -1.
            long i, count, ret = 0;
            count = strSql.Length;
            for (i = 0; i < count; i++)
            {
                try
                {
                    if (dbExecute.ExecuteUpdateDB(strSql[i]) == -1)
                    {
                        ret = -1;
                    }
                }
                catch
                {
                    ret = -1;
                }
               
            }
            return ret;
        }

        public long GetDbVersion(out long dbVersion)
        {
            dbVersion = -1;
            IDataReader dr = null;
            //查找当前数据库版本号
            string strSql = "SELECT MAX(CONFID) AS ID FROM SYS_CONF";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                return -1;
            // MAX over an empty SYS_CONF gives NULL, so dbVersion stays -1 while the method still
            // returns 0.
            if (dr.Read() && dr["id"] != DBNull.Value)
            {
                dbVersion = Convert.ToInt64(dr["id"]);
            }
            if (dr != null && !dr.IsClosed)
                dr.Close();
            dr = null;
            return 0;
        }

        /// <summary>
        /// Returns 1 for any status. Any value other than 1 clears the busy state checked by
        /// Get_LockStatus.
        /// </summary>
        public long Update_LockStatus(int status)
        {
            lock (lockobjct)
            {
                iLock = status;
            }
            return 1;
        }

        public void Get_LockStatus()
        {
            lock (lockobjct)
            {
                // Only the exact value 1 counts as busy.
                if (iLock == 1)
                {
                    throw new ApplicationException(ResPub.VersionDao_Busy);
                }
            }
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        public long CreateDataBase(string dbName, string mdfPath)
        {
            string checkDbName = "";//用于检查库是否存在的sql脚本
            string fileName = "";
            string crsql = "";
            string[] sqlText;
            IDataReader dr = null;
            // A null name becomes empty. The closing delimiter is doubled so the name stays one
            // quoted identifier, for example a]b becomes [a]]b].
            string safeName = dbName ?? "";
            #region 创建数据库的SQL脚本，根据数据库类型
            // For any other database type, fileName and crsql stay empty strings.
            switch (dbExecute.dbType)
            {
                case DB_TYPE.MSSQL:
                    fileName = "sqlserver2000.sql";
                    crsql = string.Format("CREATE DATABASE [{0}]", safeName.Replace("]", "]]"));
                    break;
                case DB_TYPE.MYSQL:
                    fileName = "mysql.sql";
                    crsql = string.Format("CREATE DATABASE `{0}` DEFAULT CHARACTER SET UTF8", safeName.Replace("`", "``"));
                    break;
            }
            #endregion
            checkDbName = dbExecute.GetSqlScript(SQL_TYPE.FIND_DATABASE,dbName);
            if (dbExecute.ExcuteQuery(checkDbName, out dr) == -1)
            {
                return -1;
            }
            // A returned row means the database already exists, so creation stops before anything
            // is executed.
            if (dr.Read())
            {
                dr.Close();
				throw new ApplicationException(ResPub.VersionDao_DBExists);
            }
            if (dr != null && !dr.IsClosed)
                dr.Close();
            try
            {
                // The script file is read before CREATE DATABASE runs, so a missing or unreadable
                // file aborts without leaving an empty database behind.
                CommonDao.GetSqlScript(-1, fileName, out sqlText);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message.ToString());
            }
            try
            {
                dbExecute.ExecuteNonQuery(crsql,null);
            }
            catch
            {
                throw new ApplicationException(ResPub.VersionDao_DBCreateError);
            }
            // The connection must target the new database before the script runs, otherwise its
            // tables would be built in the previous database.
            dbExecute.SetConnection(dbName);//重新设置当前连接串
            
            if (sqlText.Length > 0)
            {
                try
                {
                    // The throw here is caught by the catch below and thrown again with the same
                    // message, so a failed statement and an exception both surface the same way.
                    if (ExcuteSqlScript(sqlText) == -1)
                    {
                        throw new ApplicationException(ResPub.VersionDao_DBScriptError);
                    }
                }
                catch
                {
                    throw new ApplicationException(ResPub.VersionDao_DBScriptError);
                }
            }
            return 1;

        }

    }
}
