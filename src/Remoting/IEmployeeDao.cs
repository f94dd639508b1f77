/*
 * Employee and department lookups by ID list, by department, or by code or name. It also adds
 * employees and walks child departments.
 */
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 员工及部门的数据访问接口
    /// </summary>
    public interface IEmployeeDao
    {
        long Employee_GetByID(List<long> employeeIDList, out List<EmployeeInfo> listEmployee);
        long EmployeeShort_GetByListID(List<long> employeeIDList, out List<EmployeeShortInfo> listEmployee);
        /// <summary>
        /// The recycle and deleted flags relate to the reserved departments BranchInfo.RECYCLE_ID
        /// (2) and Delete_ID (3).
        /// </summary>
        long Employee_GetByBrchID(long brchID, bool isIncludeChild, bool isIncludeRecycle, bool isIncludeDeleted, out List<EmployeeInfo> listEmployee, int? onlineUserAdminID);
        long Employee_GetByStr(string codeOrName, out List<EmployeeInfo> listEmployee, long brchID, int? onlineUserAdminID);
        long Employee_Add(EmployeeInfo employee);
        /// <summary>
        /// brchIDList is passed by ref, so the caller must hand in an assigned variable; the method
        /// may fill it or replace it.
        /// </summary>
        long Brch_GetChildBrchID(long brchID, ref List<long> brchIDList, bool isIncludeSelf, int? onlineUserAdminID);
        /// <summary>
        /// This method returns the list directly instead of a long status with an out parameter.
        /// </summary>
        List<BranchInfo> GetBranchInfoList_ByBranchIDList(List<long> brchIDList);
    }
}
