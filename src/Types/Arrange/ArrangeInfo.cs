/*
 * Serializable data carriers for shift arrangements, with no behaviour of their own. ArrangeInfo
 * records one employee's arrangement by IDs. ArrangeShift holds the same timing fields with the
 * shift and employee objects attached. ArrangeBrch and ArrangeBrchShift describe the shifts a
 * department may use, either one row per shift or as a list with the index of its default.
 * AddedAdjustReturningInfo reports the outcome of a batch add of adjustments, and only its
 * constructor sets its values.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Arrange
{
    /// <summary>
    /// 员工的一条排班
    /// </summary>
    [Serializable]
    public class ArrangeInfo
    {
        public long EmployeeID { get; set; }
        public long ShiftID { get; set; }
        public SHIFT_TYPE ShiftType { get; set; }
        /// <summary>从班次循环的第几天开始</summary>
        public short BeginPeriod { get; set; }
        public DateTime BeginPeriodDate { get; set; }
        public DateTime ShiftBeginTime { get; set; }
        public DateTime ShiftEndTime { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// 排班及其班次、员工
    /// </summary>
    [Serializable]
    public class ArrangeShift
    {
        public long ID { get; set; }
        public short BeginPeriod { get; set; }
        public DateTime BeginPeriodDate { get; set; }
        public DateTime ShiftBeginTime { get; set; }
        public DateTime ShiftEndTime { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Holds the shift object itself, where ArrangeInfo keeps only ShiftID and ShiftType.
        /// </summary>
        public ShiftInfoBase Shift { get; set; }
        public EmployeeShortInfo employeeShortInfo { get; set; }
    }

    /// <summary>
    /// 部门可用的一个班次
    /// </summary>
    [Serializable]
    public class ArrangeBrch
    {
        public long BrchID { get; set; }
        public long ShiftID { get; set; }
        public SHIFT_TYPE ShiftType { get; set; }
        /// <summary>是否部门的默认班次</summary>
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// 部门可用的班次列表
    /// </summary>
    [Serializable]
    public class ArrangeBrchShift
    {
        public long BrchID { get; set; }
        /// <summary>
        /// IdxDefault points into this list, so any code that reorders or filters ListShift must
        /// also update IdxDefault.
        /// </summary>
        public List<ShiftInfoBase> ListShift { get; set; }
        /// <summary>默认班次在列表中的位置</summary>
        public int IdxDefault { get; set; }
    }

    /// <summary>
    /// 批量添加调整的结果
    /// </summary>
    [Serializable]
    public class AddedAdjustReturningInfo
    {
        /// <summary>
        /// Counts are stored exactly as given; nothing here checks that SucceededCount plus
        /// FailedCount equals TotalCount.
        /// </summary>
        public AddedAdjustReturningInfo(int totalCount, int succeededCount, int failedCount, string errorInfo)
        {
            TotalCount = totalCount;
            SucceededCount = succeededCount;
            FailedCount = failedCount;
            ErrorInfo = errorInfo;
        }

        /// <summary>
        /// Private setters fix the result once it is constructed.
        /// </summary>
        public int TotalCount { get; private set; }
        public int SucceededCount { get; private set; }
        public int FailedCount { get; private set; }
        /// <summary>失败的调整及原因</summary>
        public string ErrorInfo { get; private set; }
    }
}
