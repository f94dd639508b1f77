/*
 * Reads and adds attendance employees and walks the branch tree through one DbExecute connection.
 * Every employee query goes through GetEmployees, which joins the branch name, orders by the
 * numeric value of the employee code and maps each row, turning NULL attendance dates into
 * DateTime.MinValue or DateTime.MaxValue; Employee_Add turns those two values back into NULL. The
 * branch-based lookups first call Brch_GetChildBrchID to collect a branch and its descendants,
 * limited to the branches an administrator is granted. They return an empty list without querying
 * employees when no branch is left. Every public method that returns a long returns 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Utils;
using FirebirdSql.Data.FirebirdClient;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 员工及部门的数据访问
    /// </summary>
    public class EmployeeDao : IEmployeeDao
    {
        /// <summary>
        /// The LEFT JOIN keeps employees whose BRCHID has no row in KQZ_BRCH; for them GetEmployees
        /// reads BRCHNAME as an empty string.
        /// </summary>
        private const string STR_SELECT = "SELECT E.*, B.BRCHNAME FROM KQZ_EMPLOYEE E LEFT JOIN KQZ_BRCH B ON E.BRCHID = B.BRCHID";

        private DbExecute dbExecute;

        public EmployeeDao(IExecuteSql iExecuteSql)
        {
            // The as cast gives null for any IExecuteSql that is not a DbExecute, and every method
            // would then fail on its first call on dbExecute.
            this.dbExecute = iExecuteSql as DbExecute;
        }

        /// <summary>
        /// 由员工ID列表取员工，列表为空时取所有员工；按工号排序
        /// </summary>
        public long Employee_GetByID(List<long> employeeIDList, out List<EmployeeInfo> listEmployee)
        {
            // When the condition built from the list is empty, GetEmployees adds no WHERE clause
            // and so returns every employee, ordered by numeric code and then ID.
            return GetEmployees(DBCommon.GetConditionByList(employeeIDList, "E.EMPLOYEEID"), out listEmployee);
        }

        /// <summary>
        /// 由员工ID列表取员工简要信息，列表为空时取所有员工；按工号排序
        /// </summary>
        public long EmployeeShort_GetByListID(List<long> employeeIDList, out List<EmployeeShortInfo> listEmployee)
        {
            List<EmployeeInfo> list;
            long ret = Employee_GetByID(employeeIDList, out list);
            // ConvertAll keeps the count and order of the full list, converting each EmployeeInfo
            // to EmployeeShortInfo implicitly.
            listEmployee = list.ConvertAll<EmployeeShortInfo>(e => e);
            return ret;
        }

        /// <summary>
        /// 取部门的员工
        /// </summary>
        /// <param name="brchID">部门ID</param>
        /// <param name="isIncludeChild">是否包含下级部门</param>
        /// <param name="isIncludeRecycle">是否包含回收站部门</param>
        /// <param name="isIncludeDeleted">是否包含已删除部门</param>
        /// <param name="listEmployee">员工</param>
        /// <param name="onlineUserAdminID">当前管理员，只取其有权限的部门；null 表示不限</param>
        public long Employee_GetByBrchID(long brchID, bool isIncludeChild, bool isIncludeRecycle, bool isIncludeDeleted, out List<EmployeeInfo> listEmployee, int? onlineUserAdminID)
        {
            List<long> brchIDList = new List<long>();
            if (isIncludeChild)
            {
                // Both branches collect the branch itself, so that the admin filter in
                // Brch_GetChildBrchID also applies to brchID.
                Brch_GetChildBrchID(brchID, ref brchIDList, true, onlineUserAdminID);
            }
            else
            {
                // The whole subtree is walked and then cut down to brchID alone. For branches 400
                // > 401 this keeps 400, or nothing if the administrator is not granted 400.
                Brch_GetChildBrchID(brchID, ref brchIDList, true, onlineUserAdminID);
                brchIDList.RemoveAll(id => id != brchID);
            }
            if (!isIncludeRecycle)
            {
                // Remove only takes the ID out if the walk found it, so these two lines change
                // nothing for an ordinary branch.
                brchIDList.Remove(BranchInfo.RECYCLE_ID);
            }
            if (!isIncludeDeleted)
            {
                brchIDList.Remove(BranchInfo.Delete_ID);
            }
            // Stops before a condition is built from an empty list, which for Employee_GetByID
            // would mean every employee.
            if (brchIDList.Count == 0)
            {
                listEmployee = new List<EmployeeInfo>();
                return 0;
            }
            return GetEmployees(DBCommon.GetConditionByList(brchIDList, "E.BRCHID"), out listEmployee);
        }

        /// <summary>
        /// 在部门（含下级部门）中按工号或姓名取员工
        /// </summary>
        public long Employee_GetByStr(string codeOrName, out List<EmployeeInfo> listEmployee, long brchID, int? onlineUserAdminID)
        {
            List<long> brchIDList = new List<long>();
            // The search covers brchID and all its descendants, within the administrator's granted
            // branches.
            Brch_GetChildBrchID(brchID, ref brchIDList, true, onlineUserAdminID);
            if (brchIDList.Count == 0)
            {
                listEmployee = new List<EmployeeInfo>();
                return 0;
            }
            // A null text becomes empty and single quotes are doubled because the value is written
            // into SQL literals: o'neil becomes 'o''neil'. With empty text, LIKE '%%' matches
            // every name, so all employees of the branches are returned.
            string str = (codeOrName ?? "").Trim().Replace("'", "''");
            // An employee matches by exact EMPLOYEECODE, by REALEMPLOYEECODE ignoring case, or by
            // a name containing the text ignoring case; "zh" finds both "ZH01" as real code and
            // "Zhang" by name.
            string where = string.Format("{0} AND (E.EMPLOYEECODE = '{1}' OR UPPER(E.REALEMPLOYEECODE) = UPPER('{1}') OR UPPER(E.EMPLOYEENAME) LIKE UPPER('%{1}%'))",
                DBCommon.GetConditionByList(brchIDList, "E.BRCHID"), str);
            return GetEmployees(where, out listEmployee);
        }

        /// <summary>
        /// 新增员工，EmployeeID 取新记录的ID
        /// </summary>
        public long Employee_Add(EmployeeInfo employee)
        {
            if (employee == null)
            {
                // Thrown before any SQL runs.
                throw new ApplicationException(ResPub.Obj_Null);
            }
            // EMPLOYEEID is not inserted; the database assigns it and the query below reads it
            // back.
            string strSql = "INSERT INTO KQZ_EMPLOYEE (BRCHID, EMPLOYEECODE, REALEMPLOYEECODE, EMPLOYEENAME, ISCHECK, CANOVERTIME, ONRULE, OFFRULE, BEGINATTDATE, ENDATTDATE)"
                + " VALUES (@BRCHID, @EMPLOYEECODE, @REALEMPLOYEECODE, @EMPLOYEENAME, @ISCHECK, @CANOVERTIME, @ONRULE, @OFFRULE, @BEGINATTDATE, @ENDATTDATE)";
            FbParameter[] param = new FbParameter[10];
            param[0] = new FbParameter("@BRCHID", FbDbType.BigInt) { Value = employee.BrchID };
            param[1] = new FbParameter("@EMPLOYEECODE", FbDbType.VarChar) { Value = employee.EmployeeCode };
            // A null real code falls back to EmployeeCode, and a null name is stored as an empty
            // string.
            param[2] = new FbParameter("@REALEMPLOYEECODE", FbDbType.VarChar) { Value = employee.RealEmployeeCode ?? employee.EmployeeCode };
            param[3] = new FbParameter("@EMPLOYEENAME", FbDbType.VarChar) { Value = employee.EmployeeName ?? "" };
            param[4] = new FbParameter("@ISCHECK", FbDbType.SmallInt) { Value = employee.IsCheck ? 1 : 0 };
            param[5] = new FbParameter("@CANOVERTIME", FbDbType.SmallInt) { Value = employee.CanOvertime ? 1 : 0 };
            // The sign-in rules are stored as SMALLINT through their short values.
            param[6] = new FbParameter("@ONRULE", FbDbType.SmallInt) { Value = (short)employee.OnRule };
            param[7] = new FbParameter("@OFFRULE", FbDbType.SmallInt) { Value = (short)employee.OffRule };
            // DateOrNull stores the MinValue and MaxValue open ends as NULL.
            param[8] = new FbParameter("@BEGINATTDATE", FbDbType.TimeStamp) { Value = DateOrNull(employee.BeginAttDate) };
            param[9] = new FbParameter("@ENDATTDATE", FbDbType.TimeStamp) { Value = DateOrNull(employee.EndAttDate) };
            dbExecute.ExecuteNonQuery(strSql, param);

            // On databases other than MySQL the new ID is taken as the highest EMPLOYEEID in the
            // table.
            IDataReader dr;
            //MySQL 取本连接插入的ID，别的客户端同时新增也不会取错
            dbExecute.ExcuteQuery(dbExecute.dbType == DB_TYPE.MYSQL ? "SELECT LAST_INSERT_ID() AS LASTID"
                : "SELECT MAX(EMPLOYEEID) AS LASTID FROM KQZ_EMPLOYEE", out dr);
            // If the query gives no row, EmployeeID keeps whatever value the caller set.
            if (dr.Read())
            {
                employee.EmployeeID = Convert.ToInt64(dr["LASTID"]);
            }
            dr.Close();
            return 0;
        }

        /// <summary>
        /// 取部门及其所有下级部门的ID，加到 brchIDList
        /// </summary>
        /// <param name="brchID">部门ID</param>
        /// <param name="brchIDList">部门ID列表</param>
        /// <param name="isIncludeSelf">是否包含该部门本身</param>
        /// <param name="onlineUserAdminID">当前管理员，只取其有权限的部门；null 表示不限</param>
        public long Brch_GetChildBrchID(long brchID, ref List<long> brchIDList, bool isIncludeSelf, int? onlineUserAdminID)
        {
            // Every branch row is loaded into a map from parent to children. A NULL PARENTID reads
            // as 0, so top-level branches sit under key 0 and brchID 0 collects all branches.
            Dictionary<long, List<long>> children = new Dictionary<long, List<long>>();
            IDataReader dr;
            dbExecute.ExcuteQuery("SELECT BRCHID, PARENTID FROM KQZ_BRCH", out dr);
            while (dr.Read())
            {
                long parentID = DaoHelper.GetLong(dr, "PARENTID", 0);
                if (!children.ContainsKey(parentID))
                {
                    children[parentID] = new List<long>();
                }
                children[parentID].Add(DaoHelper.GetLong(dr, "BRCHID", 0));
            }
            dr.Close();

            // A null allowed list means no restriction; with an administrator ID only the branches
            // listed for them in KQZ_ADMINBRCH pass.
            List<long> allowed = null;
            if (onlineUserAdminID.HasValue)
            {
                allowed = new List<long>();
                dbExecute.ExcuteQuery(string.Format("SELECT BRCHID FROM KQZ_ADMINBRCH WHERE HWADMINID = {0}", onlineUserAdminID.Value), out dr);
                while (dr.Read())
                {
                    allowed.Add(DaoHelper.GetLong(dr, "BRCHID", 0));
                }
                dr.Close();
            }

            // Breadth-first walk from brchID. The found check skips an ID seen before, so a loop
            // in parent links cannot repeat forever, and brchID is found even when no branch row
            // has that ID.
            List<long> found = new List<long>();
            Queue<long> queue = new Queue<long>();
            queue.Enqueue(brchID);
            while (queue.Count > 0)
            {
                long id = queue.Dequeue();
                if (found.Contains(id))
                {
                    continue;
                }
                found.Add(id);
                if (children.ContainsKey(id))
                {
                    children[id].ForEach(queue.Enqueue);
                }
            }
            // Taken out before the filter below, so it is never added to brchIDList.
            if (!isIncludeSelf)
            {
                found.Remove(brchID);
            }
            // The grant is checked for each branch on its own: with 400 > 401 and only 400
            // granted, 401 is dropped though its parent is allowed. IDs already in brchIDList are
            // kept and not added twice, so one list can gather the results of several calls.
            foreach (long id in found)
            {
                if ((allowed == null || allowed.Contains(id)) && !brchIDList.Contains(id))
                {
                    brchIDList.Add(id);
                }
            }
            return 0;
        }

        /// <summary>
        /// 由部门ID列表取部门信息
        /// </summary>
        public List<BranchInfo> GetBranchInfoList_ByBranchIDList(List<long> brchIDList)
        {
            List<BranchInfo> list = new List<BranchInfo>();
            // Null or empty input returns an empty list without querying.
            if (brchIDList == null || brchIDList.Count == 0)
            {
                return list;
            }
            IDataReader dr;
            // IDs with no branch row are simply missing, and the result is ordered by BRCHID, not
            // by the input order.
            dbExecute.ExcuteQuery("SELECT BRCHID, BRCHNAME FROM KQZ_BRCH WHERE " + DBCommon.GetConditionByList(brchIDList, "BRCHID") + " ORDER BY BRCHID", out dr);
            while (dr.Read())
            {
                list.Add(new BranchInfo { BrchID = DaoHelper.GetLong(dr, "BRCHID", 0), BrchName = DaoHelper.GetString(dr, "BRCHNAME", "") });
            }
            dr.Close();
            return list;
        }

        private long GetEmployees(string where, out List<EmployeeInfo> listEmployee)
        {
            listEmployee = new List<EmployeeInfo>();
            // Ordering by the code cast to BIGINT puts code "2" before "10", with EMPLOYEEID
            // breaking ties; an empty condition adds no WHERE.
            string strSql = STR_SELECT + (where.Length > 0 ? " WHERE " + where : "")
                + " ORDER BY " + dbExecute.GetCastByColumnAndType("E.EMPLOYEECODE", DATE_TYPE.BIGINT) + ", E.EMPLOYEEID";
            IDataReader dr;
            dbExecute.ExcuteQuery(strSql, out dr);
            // The finally closes the reader even if mapping a row throws.
            try
            {
                while (dr.Read())
                {
                    EmployeeInfo employee = new EmployeeInfo();
                    employee.EmployeeID = DaoHelper.GetLong(dr, "EMPLOYEEID", 0);
                    employee.BrchID = DaoHelper.GetLong(dr, "BRCHID", 0);
                    employee.BranchName = DaoHelper.GetString(dr, "BRCHNAME", "");
                    employee.EmployeeCode = DaoHelper.GetString(dr, "EMPLOYEECODE", "");
                    employee.RealEmployeeCode = DaoHelper.GetString(dr, "REALEMPLOYEECODE", "");
                    employee.EmployeeName = DaoHelper.GetString(dr, "EMPLOYEENAME", "");
                    // The defaults passed here are true for ISCHECK, false for CANOVERTIME and 0,
                    // WrapCheck, for both sign-in rules.
                    employee.IsCheck = DaoHelper.GetBoolean(dr, "ISCHECK", true);
                    employee.CanOvertime = DaoHelper.GetBoolean(dr, "CANOVERTIME", false);
                    employee.OnRule = (SIGNIN_RULE)DaoHelper.GetShort(dr, "ONRULE", 0);
                    employee.OffRule = (SIGNIN_RULE)DaoHelper.GetShort(dr, "OFFRULE", 0);
                    // A NULL begin date becomes MinValue and a NULL end date MaxValue, giving an
                    // open range that DateOrNull turns back into NULL on insert.
                    employee.BeginAttDate = dr["BEGINATTDATE"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dr["BEGINATTDATE"]);
                    employee.EndAttDate = dr["ENDATTDATE"] == DBNull.Value ? DateTime.MaxValue : Convert.ToDateTime(dr["ENDATTDATE"]);
                    listEmployee.Add(employee);
                }
            }
            finally
            {
                dr.Close();
            }
            return 0;
        }

        /// <summary>
        /// Either sentinel becomes NULL whichever date it is in, so an end date of MinValue is
        /// stored as NULL and reads back as MaxValue.
        /// </summary>
        private static object DateOrNull(DateTime value)
        {
            return (value == DateTime.MinValue || value == DateTime.MaxValue) ? (object)DBNull.Value : value;
        }
    }
}
