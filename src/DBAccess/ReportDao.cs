/*
 * Reads attendance data for reports by building SQL text and running it through a shared
 * DbExecute. GetAbnormal resolves the employees in scope through the employee DAO and queries
 * their adjustment records and raw card punches over the date range. It then filters the punch
 * results against the current attendance rule's weekend and holiday calendar and appends the
 * remaining rows to the adjustment rows in one table. GetReportData reads precomputed rows from a
 * report view for an employee-ID list that the caller supplies already formatted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Remoting;
using Brilator.KMS.Domain;
using Brilator.KMS.Types.Rules;
using Brilator.KMS.Utils;

namespace Brilator.KMS.DAO.DBAccess
{
    public class ReportDao : IReportDao
    {
        #region "字段定义"
        /// <summary>
        /// Runs every query here and produces the database-specific date casts. The same
        /// IExecuteSql instance also backs the employee and rule DAOs.
        /// </summary>
        private DbExecute dbExecute;
        private IEmployeeDao empDao;
        IRuleDao ruleDao;
        #endregion

        #region "构造函数"
        /// <summary>
        /// Both helper DAOs are built over the same executor, so all queries for one report share
        /// it.
        /// </summary>
        public ReportDao(IExecuteSql iExecuteSql)
        {
            dbExecute = iExecuteSql as DbExecute;
            empDao = new EmployeeDao(iExecuteSql);
            ruleDao = new RuleDao(iExecuteSql);
        }
        #endregion

        #region 获取异常数据
        /// <summary>
        /// 获取异常数据
        /// </summary>
        /// <param name="calculateCondition">日报计算条件</param>
        /// <param name="retDt">异常数据集</param>
        public void GetAbnormal(CalculateCondition calculateCondition, out DataTable retDt)
        {
            string sqlAdj = "";
            string sqlCard = "";
            retDt = new DataTable();
            DataTable dt = new DataTable();
            List<EmployeeInfo> lstEmployeeInfo = null;
            List<long> employeeIDsTmp = new List<long>();
            // A non-empty code-or-name string narrows the search within the branch. Otherwise
            // employees are listed by branch. Both lookups also pass the online admin ID.
            if (calculateCondition.EmployeeCodeOrName != null && calculateCondition.EmployeeCodeOrName != "")
            {
                empDao.Employee_GetByStr(calculateCondition.EmployeeCodeOrName, out lstEmployeeInfo,
                    calculateCondition.BrchID, calculateCondition.OnlineAdminID);
            }
            else
            {
                empDao.Employee_GetByBrchID(calculateCondition.BrchID, true, false, false, out lstEmployeeInfo, calculateCondition.OnlineAdminID);
            }
            foreach (EmployeeInfo employeeInfo in lstEmployeeInfo)
            {
                employeeIDsTmp.Add(employeeInfo.EmployeeID);
            }

            // With no employees in scope the caller gets null rather than an empty table, so
            // callers must check for null before reading rows.
            if (employeeIDsTmp.Count < 1)
            {
                retDt = null;
                return;
            }

            string whereDateBegin = DBCommon.GetDateTimeStr(calculateCondition.BeginDate, TIME_TYPE.BEGIN);
            //补签信息
            string whereDateEnd = DBCommon.GetDateTimeStr(calculateCondition.EndDate.AddDays(1).AddSeconds(-1), TIME_TYPE.MINUTE);
            string shiftdate1 = dbExecute.GetCastByColumnAndType("T1.SHIFTDATE", DATE_TYPE.DATE);
            // Built once and shared by both queries, so they cover the same employees through the
            // alias T1.
            string condition1 = DBCommon.GetConditionByList(employeeIDsTmp, " T1.EMPLOYEEID ");
            // Adjustment rows are marked valid with ISVALID 1. A PRDTYPE of 4 with OVERSETTYPE 1
            // is reported as 8, the same type the punch query emits.
            sqlAdj = string.Format(
                    @"SELECT T1.BRCHNAME,T1.EMPLOYEECODE,T2.REALEMPLOYEECODE,T1.EMPLOYEENAME,T1.NEWBEGINTIME,T1.NEWENDTIME,1 ISVALID,T1.EMPLOYEEID SYSTEM_EMPLOYEEID,
                                            CASE WHEN T1.PRDTYPE = 4 AND T1.OVERSETTYPE = 1 THEN 8 ELSE T1.PRDTYPE END AS PRDTYPE,T1.PRDSTATUS AS SYSTEM_PRDSTATUS,
                                            {3} AS SHIFTDATE,NULL SYSTEM_BEGINID,NULL SYSTEM_ENDID,T1.REASON
                                            FROM KQZ_VIEW_ALL_ADJUST T1 INNER JOIN KQZ_EMPLOYEE T2 ON T1.EMPLOYEEID=T2.EMPLOYEEID WHERE {0} AND T1.NEWBEGINTIME >= '{1}' AND T1.NEWENDTIME <= '{2}'"
                     , condition1, whereDateBegin, whereDateEnd, shiftdate1
                    );
           

            //无签退签到信息
            string czden = dbExecute.GetCastByColumnAndType("T1.CARDTIME", DATE_TYPE.DATE);
            // {3} is the adjustment view's shift date cast to a date, and {4} is the punch time
            // cast to a date. Comparing them skips any employee-day that already has an
            // adjustment.
            string begin = dbExecute.GetCastByColumnAndType("SHIFTDATE", DATE_TYPE.DATE);
           
            // Punches are grouped per employee and calendar day, and only days with at least two
            // punches qualify. The earliest and latest punch become the begin and end times, and
            // their card IDs are looked up again by exact time.
            sqlCard = string.Format(
                @"SELECT T8.BRCHNAME,T8.EMPLOYEECODE,T8.REALEMPLOYEECODE,T8.EMPLOYEENAME,T8.NEWBEGINTIME,T8.NEWENDTIME,T8.ISVALID,T8.SYSTEM_EMPLOYEEID,T8.PRDTYPE,T8.SYSTEM_PRDSTATUS,T8.SHIFTDATE, 
                                                (SELECT MAX(CARDID) FROM KQZ_CARD T9 WHERE T8.SYSTEM_EMPLOYEEID = T9.EMPLOYEEID AND T9.CARDTIME = NEWBEGINTIME) SYSTEM_BEGINID,
                                                (SELECT MAX(CARDID) FROM KQZ_CARD T10 WHERE T8.SYSTEM_EMPLOYEEID = T10.EMPLOYEEID AND T10.CARDTIME = NEWENDTIME) SYSTEM_ENDID,'' REASON
                                                FROM ( SELECT T5.BRCHNAME,T4.EMPLOYEECODE,T4.REALEMPLOYEECODE,T4.EMPLOYEENAME,MIN(T1.CARDTIME) NEWBEGINTIME,MAX(T1.CARDTIME) NEWENDTIME,
                                                       0 ISVALID,T1.EMPLOYEEID SYSTEM_EMPLOYEEID,8 PRDTYPE,1 SYSTEM_PRDSTATUS,{4} AS SHIFTDATE
                                                       FROM KQZ_CARD T1 INNER JOIN KQZ_EMPLOYEE T4 ON T1.EMPLOYEEID = T4.EMPLOYEEID INNER JOIN KQZ_BRCH T5 ON T5.BRCHID = T4.BRCHID
                                                       WHERE {0} AND T1.CARDTIME >= '{1}' AND T1.CARDTIME <= '{2}' AND 
                                                        NOT EXISTS(select * from kqz_view_all_adjust where employeeid = t1.employeeid and {3} = {4})
                                                       GROUP BY T5.BRCHNAME,T4.EMPLOYEECODE,T4.REALEMPLOYEECODE,T4.EMPLOYEENAME,T1.EMPLOYEEID,{4} HAVING COUNT(T1.EMPLOYEEID) > 1
                                                      ) T8"
                 , condition1, whereDateBegin, whereDateEnd, begin, czden
                );

            // retDt takes its column set from the adjustment query. The punch query returns the
            // same column names, which the copy loop below relies on.
            dbExecute.GetExecuteDT(sqlAdj, null, out retDt);
            dbExecute.GetExecuteDT(sqlCard, null, out dt);

            AttRuleInfo attinfo;
            // The currently active attendance rule supplies the weekend and holiday calendar used
            // to judge each punch day.
            ruleDao.AttRule_GetByID(AttRuleInfo.CURRENT_VALUE, out attinfo);
            List<DataRow> rowlst = new List<DataRow>();
            // The punch query sets PRDTYPE 8 and ISVALID 0 on every row, so a row is dropped
            // exactly when its first punch falls on a day that is neither weekend nor holiday.
            // Rows are gathered first and removed afterwards, because removing inside this indexed
            // loop would skip the row after each removal.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToInt32(dt.Rows[i]["PRDTYPE"]) == 8 && Convert.ToInt16(dt.Rows[i]["ISVALID"]) == 0 && !attinfo.IsWeekend(Convert.ToDateTime(dt.Rows[i]["NEWBEGINTIME"])) && !attinfo.IsFesta(Convert.ToDateTime(dt.Rows[i]["NEWBEGINTIME"])))
                {
                    rowlst.Add(dt.Rows[i]);
                }
            }
            foreach (DataRow row in rowlst)
            {
                dt.Rows.Remove(row);
            }
            
            // A DataRow belongs to one table, so each remaining punch row is copied field by field
            // into a new row of retDt instead of being added directly.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drSour = dt.Rows[i];
                DataRow drTarget = retDt.NewRow();
                drTarget["BRCHNAME"] = drSour["BRCHNAME"];
                drTarget["EMPLOYEECODE"] = drSour["EMPLOYEECODE"];
                try
                {
                    drTarget["REALEMPLOYEECODE"] = drSour["REALEMPLOYEECODE"];
                }
                catch { }
                drTarget["EMPLOYEENAME"] = drSour["EMPLOYEENAME"];
                drTarget["NEWBEGINTIME"] = drSour["NEWBEGINTIME"];
                drTarget["NEWENDTIME"] = drSour["NEWENDTIME"];
                drTarget["ISVALID"] = drSour["ISVALID"];
                drTarget["SYSTEM_EMPLOYEEID"] = drSour["SYSTEM_EMPLOYEEID"];
                drTarget["PRDTYPE"] = drSour["PRDTYPE"];
                drTarget["SYSTEM_PRDSTATUS"] = drSour["SYSTEM_PRDSTATUS"];
                drTarget["SHIFTDATE"] = drSour["SHIFTDATE"];
                drTarget["SYSTEM_BEGINID"] = drSour["SYSTEM_BEGINID"];
                drTarget["SYSTEM_ENDID"] = drSour["SYSTEM_ENDID"];
                drTarget["REASON"] = drSour["REASON"];
                retDt.Rows.Add(drTarget);
            }           
        }
        #endregion

        #region 获取计算报表数据
        /// <summary>
        /// 获取计算报表数据
        /// </summary>
        /// <param name="calculateCondition">日报计算条件</param>
        /// <param name="dataTable">运算结果集</param>
        public void GetReportData(CalculateCondition calculateCondition, out DataTable dataTable)
        {
            // StrCondition is inserted as-is into the IN list, so it must already be a
            // comma-separated list of employee IDs.
            string condition1 = calculateCondition.StrCondition;
            
            string whereDateBegin = DBCommon.GetDateTimeStr(calculateCondition.BeginDate, TIME_TYPE.BEGIN);
          
            // Both bounds are formatted the same way and compared inclusively against DAYDATE,
            // unlike GetAbnormal, which extends its end bound to the last second of the day.
            string whereDateEnd = DBCommon.GetDateTimeStr(calculateCondition.EndDate, TIME_TYPE.BEGIN);
            string sql = string.Format(@"SELECT * FROM KQZ_VIEW_REPORT WHERE EMPLOYEEID IN ({0}) 
                                            AND DAYDATE >= '{1}' AND DAYDATE <= '{2}'"
                    , condition1, whereDateBegin, whereDateEnd
            );
            dbExecute.GetExecuteDT(sql, null, out dataTable);
        }
        #endregion
    }

}
