/*
 * Employee ID lookups and gathering of calculation input. It can return every employee, or those
 * using given periods or shifts, and builds a CalculateNeedInfo for a department, name/code filter
 * and date range.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// CalculatedDao 的数据访问接口
    /// </summary>
    public interface ICalculatedDao
    {
        long Cal_GetAllEmployeeIDList(out List<long> employeeIDList);
        /// <summary>
        /// This overload differs from the one above only by its out type, returning the IDs as one
        /// string instead of a list.
        /// </summary>
        long Cal_GetAllEmployeeIDList(out string employeeIDList);
        long Cal_GetEmployeeIDListByPrdID(List<long> prdIDList, out string employeeIDList);
        long Cal_GetEmployeeIDListByShift(List<long> shiftIDList, SHIFT_TYPE shiftType, out string employeeIDList);
        long Cal_GetCalculateNeedInfo(long brchID, string employeeNameOrCode, DateTime beginDate, DateTime endDate, out CalculateNeedInfo calculateNeedInfo, int? onlineAdminID);
    }
}
