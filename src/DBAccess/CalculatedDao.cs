/*
 * Gathers the inputs for attendance recalculation from the database through a DbExecute executor.
 * It can return every employee ID, ordered by branch, as a list or as a comma-joined string. It
 * can also return the employees arranged on given periods or on a given shift type.
 * Cal_GetCalculateNeedInfo turns a branch and an optional name or code into employee IDs. It then
 * runs the removeAllResult procedure for the same filters, loads attendance rows and attaches each
 * employee's uncalculated punch records. The employee, attendance and record DAOs created in the
 * constructor all run on the same executor object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilator.KMS.DAO;
using Brilator.KMS.Remoting;
using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Utils;
using System.Data;
using Brilator.KMS.Domain;
using Brilator.KMS.Types.Arrange;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 重新统计的数据库访问类
    /// </summary>
    public class CalculatedDao : ICalculatedDao
    {
        /// <summary>
        /// Executor for every query in this class, taken from the constructor argument.
        /// </summary>
        DbExecute dbExecute;
        IEmployeeDao empDao;
        IAttDao attDao;
        IRcdDao rcdDao;
        public CalculatedDao(IExecuteSql iExecuteSql)
        {
            dbExecute = iExecuteSql as DbExecute;
            // The three helper DAOs get the same IExecuteSql instance, so their queries go through
            // the same executor as this class.
            empDao = new EmployeeDao(iExecuteSql);
            attDao = new AttDao(iExecuteSql);
            rcdDao = new RcdDao(iExecuteSql);
        }

        /// <summary>
        /// 得到系统所有的员工的ID数据集
        /// </summary>
        /// <param name="employeeIDList">out参数，员工ID数据集</param>
        /// <returns>0-成功；-1-异常</returns>
        public long Cal_GetAllEmployeeIDList(out List<long> employeeIDList)
        {
            long result = -1;
            employeeIDList = new List<long>();
            IDataReader data = null;
            long id = 0;


            // Rows come back ordered by BrchID, so employees of one branch sit next to each other
            // in the list; order inside a branch is left to the database.
            if (dbExecute.ExcuteQuery(" select EmployeeID from kqz_employee order by BrchID ", out data) == -1)
            {
                return -1;
            }
            // An empty employee table gives an empty list and still returns 0.
            while (data.Read())
            {
                id = Convert.ToInt64(data["EmployeeID"]);
                employeeIDList.Add(id);
            }
            if (data != null && !data.IsClosed)
            {
                data.Close();
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// 得到系统所有的员工的ID数据集
        /// </summary>
        /// <param name="employeeIDList">out参数，员工ID数据集</param>
        /// <returns>0-成功；-1-异常</returns>
        public long Cal_GetAllEmployeeIDList(out string employeeIDList)
        {
            long result = -1;
            employeeIDList = "";
            IDataReader data = null;
            long id = 0;

            if (dbExecute.ExcuteQuery(" select EmployeeID from kqz_employee order by BrchID ", out data) == -1)
            {
                return -1;
            }
            while (data.Read())
            {
                id = Convert.ToInt64(data["EmployeeID"]);
                // The first ID starts the string and each later one is prefixed with a comma: IDs
                // 5, 9 and 12 give "5,9,12", and no rows leave "".
                if (string.IsNullOrEmpty(employeeIDList))
                {
                    employeeIDList = id.ToString();
                }
                else
                {
                    employeeIDList = employeeIDList + "," + id.ToString();
                }
            }
            if (data != null && !data.IsClosed)
            {
                data.Close();
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// 得到系统所有的员工在指定计算期段中ID数据集
        /// </summary>
        /// <param name="prdIDList">计算期段ID数据集（为null时表示不区分计算期段)</param>
        /// <param name="employeeIDList">out参数，员工ID数据集</param>
        /// <returns>0-成功；-1-异常</returns>
        public long Cal_GetEmployeeIDListByPrdID(List<long> prdIDList, out string employeeIDList)
        {
            long result = -1;
            employeeIDList = "";
            IDataReader data = null;
            long id = 0;
            string sqlStr = "";
            string prdIDListStr = "";

            employeeIDList = "";

            sqlStr = "";
            // With null, every period in kqz_Period counts; both branches keep only arrangements
            // with Is4Brch=0 and ShiftType<=0, the same filter as the NORMAL case of
            // Cal_GetEmployeeIDListByShift.
            if (prdIDList == null)
            {
                sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                sqlStr += " where (ShiftID in (select distinct ShiftID from R_Shift_Prd where PeriodID in (select distinct PeriodID from kqz_Period)) and Is4Brch=0 and ShiftType<=0) ";
            }
            else
            {
                prdIDListStr = "";
                // Period IDs are joined in list order, e.g. [3,7] gives "3,7", and that text is
                // placed directly inside the IN clause.
                for (int i = 0; i < prdIDList.Count; i++)
                {
                    if (string.IsNullOrEmpty(prdIDListStr))
                    {
                        prdIDListStr = prdIDList[i].ToString();
                    }
                    else
                    {
                        prdIDListStr = prdIDListStr + "," + prdIDList[i].ToString();
                    }
                }

                sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                sqlStr += " where (ShiftID in (select distinct ShiftID from R_Shift_Prd where PeriodID in (" + prdIDListStr + ")) and Is4Brch=0 and ShiftType<=0) ";
            }

            if (dbExecute.ExcuteQuery(sqlStr, out data) == -1)
            {
                return -1;
            }
            // Because the query uses distinct, each employee appears once in the output string.
            while (data.Read())
            {
                id = Convert.ToInt64(data["EmployeeID"]);
                if (string.IsNullOrEmpty(employeeIDList))
                {
                    employeeIDList = id.ToString();
                }
                else
                {
                    employeeIDList = employeeIDList + "," + id.ToString();
                }
            }
            if (data != null && !data.IsClosed)
            {
                data.Close();
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// 得到系统所有的员工在指定班次中ID数据集
        /// </summary>
        /// <param name="shiftIDList">班次ID数据集（为null时表示不区分班次)</param>
        /// <param name="shiftType">班次类型</param>
        /// <param name="employeeIDList">out参数，员工ID数据集</param>
        /// <returns>0-成功；-1-异常;-2-无效类型</returns>
        public long Cal_GetEmployeeIDListByShift(List<long> shiftIDList, SHIFT_TYPE shiftType, out string employeeIDList)
        {
            long result = -1;
            employeeIDList = "";
            IDataReader data = null;
            long id = 0;
            string sqlStr = "";
            string shiftIDListStr = "";

            shiftIDListStr = "";
            // A null or empty list leaves shiftIDListStr empty, and below that selects the query
            // over all shifts of the requested type instead of an explicit IN list.
            if (shiftIDList != null)
            {
                for (int i = 0; i < shiftIDList.Count; i++)
                {
                    if (string.IsNullOrEmpty(shiftIDListStr))
                    {
                        shiftIDListStr = shiftIDList[i].ToString();
                    }
                    else
                    {
                        shiftIDListStr = shiftIDListStr + "," + shiftIDList[i].ToString();
                    }
                }
            }

            employeeIDList = "";

            sqlStr = "";
            // Each shift type picks its own source of shift IDs and its own ShiftType value:
            // SHIFT_NONE and NORMAL use R_Shift_Prd with ShiftType<=0, SIGNIN uses
            // kqz_Period_signin with ShiftType=1, and SUM uses ShiftSumID from kqz_Sum_DecPeriod
            // with ShiftType=2.
            switch (shiftType)
            {
                case SHIFT_TYPE.SHIFT_NONE:
                case SHIFT_TYPE.NORMAL:
                    if (string.IsNullOrEmpty(shiftIDListStr))
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (select distinct ShiftID from R_Shift_Prd) and Is4Brch=0 and ShiftType<=0 ";
                    }
                    else
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (" + shiftIDListStr + ") and Is4Brch=0 and ShiftType<=0 ";
                    }
                    break;

                case SHIFT_TYPE.SIGNIN:
                    if (string.IsNullOrEmpty(shiftIDListStr))
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (select distinct ShiftID from kqz_Period_signin) and Is4Brch=0 and ShiftType=1 ";
                    }
                    else
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (" + shiftIDListStr + ") and Is4Brch=0 and ShiftType=1 ";
                    }
                    break;

                case SHIFT_TYPE.SUM:
                    if (string.IsNullOrEmpty(shiftIDListStr))
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (select distinct ShiftSumID from kqz_Sum_DecPeriod) and Is4Brch=0 and ShiftType=2 ";
                    }
                    else
                    {
                        sqlStr += " select distinct EmployeeID from kqz_Arrange ";
                        sqlStr += " where ShiftID in (" + shiftIDListStr + ") and Is4Brch=0 and ShiftType=2 ";
                    }
                    break;

                // Any other type leaves sqlStr empty.
                default:
                    break;
            }

            // No query was built, so the method returns -2 without touching the database and
            // employeeIDList stays "".
            if (string.IsNullOrEmpty(sqlStr))
            {
                result = -2;
                return result;
            }

            if (dbExecute.ExcuteQuery(sqlStr, out data) == -1)
            {
                return -1;
            }
            while (data.Read())
            {
                id = Convert.ToInt64(data["EmployeeID"]);
                if (string.IsNullOrEmpty(employeeIDList))
                {
                    employeeIDList = id.ToString();
                }
                else
                {
                    employeeIDList = employeeIDList + "," + id.ToString();
                }
            }
            if (data != null && !data.IsClosed)
            {
                data.Close();
            }
            result = 0;
            return result;
        }

        /// <summary>
        /// 获取指定部门，员工，时间段内的考勤信息
        /// </summary>
        /// <param name="brchID">部门ID</param>
        /// <param name="employeeNameOrCode">员工姓名或编号</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="calculateNeedInfo">out参数，考勤计算所需信息</param>
        /// <param name="onlineAdminID">当前管理员ID</param>
        /// <returns>1-成功；0-无员工；-1-异常</returns>
        public long Cal_GetCalculateNeedInfo(long brchID, string employeeNameOrCode, DateTime beginDate, DateTime endDate, out CalculateNeedInfo calculateNeedInfo, int? onlineAdminID)
        {
            string brchStr = "";
            IDataReader data = null;
            List<long> brchList = new List<long>();
            calculateNeedInfo = new CalculateNeedInfo();

            // Collects the branch IDs to search from the employee DAO, passing the administrator
            // ID through; they are joined below, e.g. [4,8] gives "4,8" for the IN clause.
            empDao.Brch_GetChildBrchID(brchID, ref brchList, true, onlineAdminID);

            for (int i = 0; i < brchList.Count; i++)
            {
                if (string.IsNullOrEmpty(brchStr))
                {
                    brchStr = brchList[i].ToString();
                }
                else
                {
                    brchStr = brchStr + "," + brchList[i].ToString();
                }
            }
            //根据部门ID获取人员ID
            string empSql = string.Format(@"SELECT EMPLOYEEID FROM KQZ_EMPLOYEE T WHERE T.BRCHID IN ({0})", brchStr);
            // A non-empty name or code narrows the match to an exact code or a name substring.
            // Both comparisons are case-insensitive through UPPER, and single quotes are doubled
            // so they stay inside the SQL literal. Only this branch adds ORDER BY.
            if (employeeNameOrCode != null && employeeNameOrCode != "")
            {
                empSql += string.Format(@" and (CAST(upper(T.EMPLOYEECODE) AS CHAR(16)) = UPPER('{0}') 
                                                       OR CAST(upper(T.EMPLOYEENAME) AS CHAR(250)) like UPPER('%{0}%')) 
                                                       ORDER BY T.EMPLOYEEID", employeeNameOrCode.Replace("'", "''"));
            }
            if (dbExecute.ExcuteQuery(empSql, out data) == -1)
            {
                return -1;
            }
            List<long> empList = new List<long>();
            while (data.Read())
            {
                empList.Add(Convert.ToInt64(data["EMPLOYEEID"]));
            }
            if (data != null && !data.IsClosed)
            {
                data.Close();
            }
            // With no matching employee the method returns 0 before removeAllResult runs.
            if (empList.Count < 1)
            {
                return 0;
            }
            // removeAllResult receives the same branch, name filter and dates. It runs only once
            // at least one employee matched, and always before the attendance data is loaded.
            removeAllResult(brchID, employeeNameOrCode, beginDate, endDate);
            List<AttendInfo> attendList = null;
            //组合满足条件的考勤计算对象
            CalculateCondition condition = new CalculateCondition();
            condition.EmpList = empList;
            condition.BeginDate = beginDate;
            condition.EndDate = endDate;
            // BeforeDays and AfterDays widen the request by one day on each side; how they are
            // applied is up to the attendance and record DAOs.
            condition.BeforeDays = 1;
            condition.AfterDays = 1;
            // StrCondition carries the same IDs as a comma string: [2,5] gives "2,5".
            condition.StrCondition = string.Join(",", empList);
            attDao.Att_GetByID(condition, out attendList);

            Dictionary<long, List<RcdRet>> rcdDic;
            // Only records flagged NOT_CAL are fetched, grouped by employee ID.
            rcdDao.Rcd_GetByEmpIdAndTime(condition, RCD_ISVALIDATE.NOT_CAL, out rcdDic);
            if (rcdDic != null && rcdDic.Count > 0)
            {
                // Each attendance row receives its employee's record list. When an employee has
                // several rows, they all reference the same list object, and employees without
                // records keep their existing ListRcd.
                foreach (AttendInfo attendInfo in attendList)
                {
                    long empid = attendInfo.EmployeeID;
                    if (rcdDic.ContainsKey(empid))
                    {
                        attendInfo.ListRcd = rcdDic[empid];
                    }
                }
            }

            // 1 is returned whenever employees matched, whatever the attendance query yielded.
            calculateNeedInfo.CalculateInfo = attendList;
            return 1;
        }

        private void removeAllResult(long brchID, string empNameOrCode, DateTime beginDate, DateTime endDate)
        {
            // The parameter names must match the input names of the PRO_KQZ_DELETE_CALCUTE
            // procedure. The procedure's return value is not checked by this method or its caller.
            FbParameter[] condition = new FbParameter[4];
            condition[0] = new FbParameter("@IBRCHID", brchID);
            condition[1] = new FbParameter("@IEMPNAME", empNameOrCode);
            condition[2] = new FbParameter("@IBEGINDATE", beginDate);
            condition[3] = new FbParameter("@IENDDATE", endDate);

            dbExecute.ExecuteScalar("PRO_KQZ_DELETE_CALCUTE", condition);
        }
    }
}
