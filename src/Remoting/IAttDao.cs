/*
 * Calculated attendance: reading AttendInfo by employee or by department under a
 * CalculateCondition, writing ShiftResult lists back, and checking whether an employee's date has
 * been calculated.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// AttDao 的数据访问接口
    /// </summary>
    public interface IAttDao
    {
        long Att_GetByID(CalculateCondition calculatedCondition, out List<AttendInfo> attInfoList);
        long Att_GetByBrchID(CalculateCondition calculatedCondition, out List<AttendInfo> listAtt);
        long Att_UpdateShiftResult(List<ShiftResult> shiftResultList);
        /// <summary>
        /// The answer comes back as a long in ifCalculate, separate from the method's return value.
        /// </summary>
        long Att_IfCalculate(long employeeid, DateTime calculateDate, out long ifCalculate);
    }
}
