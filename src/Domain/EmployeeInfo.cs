/*
 * Serializable data objects for employees, departments and administrators, which the DAO
 * interfaces take and return. EmployeeInfo derives from EmployeeShortInfo, so it can go anywhere
 * the short form is expected, and adds the attendance settings. The [Serializable] attribute lets
 * each instance be binary-serialized.
 */
using System;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 员工简要信息
    /// </summary>
    [Serializable]
    public class EmployeeShortInfo
    {
        public long EmployeeID { get; set; }
        public long BrchID { get; set; }
        public string BranchName { get; set; }
        /// <summary>工号（数字）</summary>
        public string EmployeeCode { get; set; }
        /// <summary>显示的工号</summary>
        public string RealEmployeeCode { get; set; }
        public string EmployeeName { get; set; }
    }

    /// <summary>
    /// 员工信息（含考勤设定）
    /// </summary>
    [Serializable]
    public class EmployeeInfo : EmployeeShortInfo
    {
        /// <summary>是否考勤</summary>
        public bool IsCheck { get; set; }
        /// <summary>是否计加班</summary>
        public bool CanOvertime { get; set; }
        /// <summary>
        /// OnRule and OffRule each hold one SIGNIN_RULE. A new object starts at WrapCheck (0),
        /// which follows the shift period's setting; Check and NoCheck set the rule directly.
        /// </summary>
        public SIGNIN_RULE OnRule { get; set; }
        public SIGNIN_RULE OffRule { get; set; }
        /// <summary>开始考勤日期</summary>
        public DateTime BeginAttDate { get; set; }
        /// <summary>结束考勤日期</summary>
        public DateTime EndAttDate { get; set; }
    }

    /// <summary>
    /// 部门信息
    /// </summary>
    [Serializable]
    public class BranchInfo
    {
        /// <summary>未分类部门</summary>
        public const long UNCLASSED_ID = 1;
        /// <summary>回收站（离职人员）</summary>
        public const long RECYCLE_ID = 2;
        /// <summary>已删除人员</summary>
        public const long Delete_ID = 3;

        /// <summary>
        /// A BrchID of 1, 2 or 3 matches one of the reserved constants above (unclassed, recycle
        /// bin, deleted staff), so code that walks every department must decide how to treat those
        /// three.
        /// </summary>
        public long BrchID { get; set; }
        public string BrchName { get; set; }
    }

    /// <summary>
    /// 系统管理员
    /// </summary>
    [Serializable]
    public class AdminInfo
    {
        /// <summary>
        /// This is a long, while the DAO lookups that filter by the online administrator take an
        /// int?.
        /// </summary>
        public long AdminID { get; set; }
    }
}
