/*
 * Stores, lists and clears system log entries in the kzq_Log table through a DbExecute executor.
 * Log_Add inserts one entry with its text fields cut to length limits, then reads the new LogID
 * back into the passed object. Log_Query reads entries between two times, optionally of one type,
 * in LogID order. Log_Clear deletes every row. Each method returns 0 on success and -1 when the
 * executor returns -1; the first two throw ApplicationException on a null argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilator.KMS.DAO;
using Brilator.KMS.Remoting;
using Brilator.KMS.Domain;
using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Utils;
using System.Data;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 日志的数据库访问类
    /// </summary>
    public class SysLogDao : ISysLogDao
    {
        DbExecute dbExecute;
        public SysLogDao(IExecuteSql iExecuteSql)
        {
            dbExecute = iExecuteSql as DbExecute;
        }

        /// <summary>
        /// 增加日志
        /// </summary>
        /// <param name="logObj">日志对象</param>
        /// <returns>0-成功；-1-异常</returns>
        public long Log_Add(SysLogItem logObj)
        {
            long result = -1;
            // A null entry throws instead of returning -1.
            if (logObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sqlStr = "";
            IDataReader dataReader = null;

            sqlStr = "INSERT INTO kzq_Log (LogTime, LogType, LogDetail, Reserved1, Reserved2)";
            sqlStr += "VALUES (@LogTime, @LogType, @LogDetail, @Reserved1, @Reserved2)";

            FbParameter[] param = new FbParameter[5];
            param[0] = new FbParameter("@LogTime", FbDbType.TimeStamp);
            param[0].Value = logObj.LogTime;
            param[1] = new FbParameter("@LogType", FbDbType.Integer);
            param[1].Value = logObj.LogType;
            //日志内容最大长度512
            string strTmp;
            // LogDetail is cut to 511 and both reserved fields to 100 by
            // DBCommon.GetStringOfDBLimit; each trimmed value overwrites strTmp before it is
            // assigned to its parameter.
            DBCommon.GetStringOfDBLimit(logObj.LogDetail, 511, out strTmp);
            param[2] = new FbParameter("@LogDetail", FbDbType.VarChar);
            param[2].Value = strTmp;
            DBCommon.GetStringOfDBLimit(logObj.Reserved1, 100, out strTmp);
            param[3] = new FbParameter("@Reserved1", FbDbType.VarChar);
            param[3].Value = strTmp;
            DBCommon.GetStringOfDBLimit(logObj.Reserved2, 100, out strTmp);
            param[4] = new FbParameter("@Reserved2", FbDbType.VarChar);
            param[4].Value = strTmp;

            if (dbExecute.ExecuteNonQuery(sqlStr, param) == -1)
            {
                return -1;
            }
            //MySQL 取本连接插入的ID，别的客户端同时记日志也不会取错
            sqlStr = dbExecute.dbType == DB_TYPE.MYSQL ? "SELECT LAST_INSERT_ID() As LastID" : "SELECT MAX(LOGID) As LastID from kzq_log";
            if (dbExecute.ExcuteQuery(sqlStr, out dataReader) == -1)
            {
                return -1;
            }
            // If the ID query returns no row, the method throws rather than returning -1.
            if (dataReader != null && dataReader.Read())
            {
                logObj.LogID = Convert.ToInt64(dataReader["LastID"]);
            }
            else
            {
                throw new ApplicationException(ResPub.LogDao_Add_error);
            }
            if (dataReader != null)
            {
                dataReader.Close();
            }

            result = 0;
            return result;
        }

        /// <summary>
        /// 查询系统日志
        /// </summary>
        /// <param name="logFilter">过滤条件</param>
        /// <param name="listLog">日志列表</param>
        /// <returns>0代表成功；-1代表查询失败</returns>
        public long Log_Query(SysLogFilter logFilter, out List<SysLogItem> listLog)
        {
            listLog = null;
            if (logFilter == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sqlStr = "";
            IDataReader dataReader = null;
            listLog = new List<SysLogItem>();

            // LOGTYPE_ALL drops the type filter; otherwise the enum's integer value is compared
            // with LogType.
            if (logFilter.LogType == SysLogType.LOGTYPE_ALL)
            {
                // Both time bounds are inclusive and are formatted by DBCommon.GetDateTimeStr with
                // minute precision.
                sqlStr = string.Format("SELECT * FROM kzq_Log WHERE LogTime>='{0}' AND LogTime<='{1}' ORDER BY LogID ASC",
                    DBCommon.GetDateTimeStr(logFilter.BeginTime, TIME_TYPE.MINUTE), DBCommon.GetDateTimeStr(logFilter.EndTime, TIME_TYPE.MINUTE));
            }
            else
            {
                sqlStr = string.Format("SELECT * FROM kzq_Log WHERE LogTime>='{0}' AND LogTime<='{1}' AND LogType={2} ORDER BY LogID ASC",
                    DBCommon.GetDateTimeStr(logFilter.BeginTime, TIME_TYPE.MINUTE), DBCommon.GetDateTimeStr(logFilter.EndTime, TIME_TYPE.MINUTE), ((int)logFilter.LogType));
            }

            if (dbExecute.ExcuteQuery(sqlStr, out dataReader) == -1)
            {
                return -1;
            }
            try
            {
                while (dataReader.Read())
                {
                    SysLogItem log = new SysLogItem();

                    log.LogID = Convert.ToInt64(dataReader["LogID"]);
                    // The value is unboxed as short, so the column must come back as a 16-bit
                    // integer for this cast to succeed; it is then converted to SysLogType.
                    short temp1 = (short)dataReader["LogType"];
                    log.LogType = (SysLogType)temp1;
                    log.LogTime = (DateTime)dataReader["LogTime"];
                    log.LogDetail = (string)dataReader["LogDetail"];
                    // Null reserved columns are skipped and leave the item's default value.
                    if (!(dataReader["Reserved1"] is DBNull))
                    {
                        log.Reserved1 = (string)dataReader["Reserved1"];
                    }
                    if (!(dataReader["Reserved2"] is DBNull))
                    {
                        log.Reserved2 = (string)dataReader["Reserved2"];
                    }

                    if (listLog == null)
                    {
                        listLog = new List<SysLogItem>();
                    }
                    listLog.Add(log);
                }
            }
            finally
            {
                // The reader is closed in finally so a failed cast during reading still releases
                // it.
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return 0;
        }

        /// <summary>
        /// 清除数据内的所有日志
        /// </summary>
        /// <returns>-1失败，0成功</returns>
        public long Log_Clear()
        {
            string sqlStr = "";
            sqlStr = "DELETE FROM kzq_Log";
            // A null parameter array is passed because the statement has no parameters; every row
            // is removed regardless of type or time.
            if (dbExecute.ExecuteNonQuery(sqlStr, null) == -1)
            {
                return -1;
            }
            return 0;
        }

    }
}
