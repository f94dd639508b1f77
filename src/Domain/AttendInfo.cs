/*
 * Data carried through attendance calculation. CalculateCondition holds the input filter and
 * CalculateNeedInfo carries one AttendInfo per employee. Each AttendInfo combines shifts, punch
 * records, rules and results keyed by date. ShiftResult and PeriodResultBase are the roots of two
 * result hierarchies; ShiftResultSum and PeriodResultSum add no members, so only their type marks
 * the kind. AttendInfo is the only type here with a constructor. Its six dictionaries are created
 * there and have private setters, so callers fill them but cannot replace them. Every other list
 * starts null until it is assigned.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Types.Arrange;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 考勤计算条件
    /// </summary>
    [Serializable]
    public class CalculateCondition
    {
        /// <summary>
        /// Null until assigned, since this type has no constructor.
        /// </summary>
        public List<long> EmpList { get; set; }
        /// <summary>员工ID列表，逗号分隔</summary>
        public string StrCondition { get; set; }
        public long BrchID { get; set; }
        public string EmployeeCodeOrName { get; set; }
        /// <summary>
        /// The nullable type lets "no administrator" be told apart from ID 0.
        /// </summary>
        public int? OnlineAdminID { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>向前多取的天数</summary>
        public int BeforeDays { get; set; }
        /// <summary>向后多取的天数</summary>
        public int AfterDays { get; set; }
        /// <summary>读计算前（原始）的调整，否则读计算后的 _cal 表</summary>
        public bool IsCalculateBefore { get; set; }
    }

    /// <summary>
    /// 考勤计算所需信息
    /// </summary>
    [Serializable]
    public class CalculateNeedInfo
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<AttendInfo> CalculateInfo { get; set; }
    }

    /// <summary>
    /// 员工的考勤设定
    /// </summary>
    [Serializable]
    public class EmployeeRules
    {
        /// <summary>
        /// Carries the flags and the two sign-in rules (on and off) for one employee.
        /// </summary>
        public long EmployeeID { get; set; }
        public bool IsCheck { get; set; }
        public bool CanOvertime { get; set; }
        public SIGNIN_RULE OnRule { get; set; }
        public SIGNIN_RULE OffRule { get; set; }
    }

    /// <summary>
    /// 一个员工的考勤模型：排班、调整、打卡及已有结果
    /// </summary>
    [Serializable]
    public class AttendInfo
    {
        public AttendInfo()
        {
            // DateTime keys compare the full value, time of day included, so midnight and noon of
            // the same day are different keys. Keys meant per day need the same time part.
            DictShiftRet = new Dictionary<DateTime, ShiftResult>();
            DictAdd = new Dictionary<DateTime, List<PeriodResultWork>>();
            DictOverTime = new Dictionary<DateTime, List<PeriodResultWork>>();
            DictBreak = new Dictionary<DateTime, List<PeriodRest>>();
            DictVacation = new Dictionary<DateTime, List<PeriodRest>>();
            DictOut = new Dictionary<DateTime, List<PeriodRest>>();
        }

        public long BrchID { get; set; }
        public string BrchName { get; set; }
        public long EmployeeID { get; set; }
        public string EmployeeCode { get; set; }
        public string RealEmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public EmployeeRules Rules { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Kept separately from BeginDate and EndDate; nothing here relates the two pairs.
        /// </summary>
        public DateTime BeginAttDate { get; set; }
        public DateTime EndAttDate { get; set; }
        /// <summary>
        /// ListShift and ListRcd stay null until set, unlike the dictionaries.
        /// </summary>
        public List<ArrangeShift> ListShift { get; set; }
        public List<RcdRet> ListRcd { get; set; }
        /// <summary>按日期的班次结果</summary>
        public Dictionary<DateTime, ShiftResult> DictShiftRet { get; private set; }
        public Dictionary<DateTime, List<PeriodResultWork>> DictAdd { get; private set; }
        public Dictionary<DateTime, List<PeriodResultWork>> DictOverTime { get; private set; }
        public Dictionary<DateTime, List<PeriodRest>> DictBreak { get; private set; }
        public Dictionary<DateTime, List<PeriodRest>> DictVacation { get; private set; }
        public Dictionary<DateTime, List<PeriodRest>> DictOut { get; private set; }
    }

    /// <summary>
    /// 一天一个班次的考勤结果
    /// </summary>
    [Serializable]
    public class ShiftResult
    {
        public long EmployeeID { get; set; }
        public DateTime ShiftDate { get; set; }
        public ShiftInfoBase Shift { get; set; }
        /// <summary>是否应出勤</summary>
        public bool IsShouldAtt { get; set; }
        /// <summary>日期类型</summary>
        public short DayType { get; set; }
        /// <summary>
        /// Declared with the base type, so the list can hold work, sign-in or sum period results,
        /// and readers have to check each entry's type.
        /// </summary>
        public List<PeriodResultBase> WorkPeriods { get; set; }
    }

    /// <summary>
    /// 常规班次的结果
    /// </summary>
    [Serializable]
    public class ShiftResultNormal : ShiftResult
    {
        /// <summary>
        /// Only the normal result carries a shift order; the sign-in result has rest periods but no
        /// order.
        /// </summary>
        public short ShiftOrder { get; set; }
        public List<PeriodRest> RestPeriods { get; set; }
    }

    /// <summary>
    /// 签到班次的结果
    /// </summary>
    [Serializable]
    public class ShiftResultSignin : ShiftResult
    {
        /// <summary>
        /// Sign-in results carry rest periods like normal results do, but have no ShiftOrder.
        /// </summary>
        public List<PeriodRest> RestPeriods { get; set; }
    }

    /// <summary>
    /// 累计班次的结果
    /// </summary>
    [Serializable]
    public class ShiftResultSum : ShiftResult
    {
    }

    /// <summary>
    /// 时段结果基类
    /// </summary>
    [Serializable]
    public class PeriodResultBase
    {
        /// <summary>
        /// The period is held as PeriodBase, so any period kind can sit behind any result.
        /// </summary>
        public PeriodBase Period { get; set; }
        public RcdRet BeginRcd { get; set; }
        public RcdRet EndRcd { get; set; }
    }

    /// <summary>
    /// 工作时段的结果
    /// </summary>
    [Serializable]
    public class PeriodResultWork : PeriodResultBase
    {
        public DateTime NewBeginTime { get; set; }
        public DateTime NewEndTime { get; set; }
        public short BeginChkStatus { get; set; }
        public short EndChkStatus { get; set; }
        /// <summary>
        /// These lengths are shorts, so values are capped at 32767.
        /// </summary>
        public short NewPrdLen { get; set; }
        public short WorkTimeLen { get; set; }
        public short LackTimeLen { get; set; }
        public short LateTimeLen { get; set; }
        public short EarlyTimeLen { get; set; }
    }

    /// <summary>
    /// 签到时段的结果
    /// </summary>
    [Serializable]
    public class PeriodResultSignin : PeriodResultBase
    {
        /// <summary>
        /// Adds a single record on top of the inherited BeginRcd and EndRcd.
        /// </summary>
        public RcdRet Rcd { get; set; }
    }

    /// <summary>
    /// 累计时段的结果
    /// </summary>
    [Serializable]
    public class PeriodResultSum : PeriodResultBase
    {
    }
}
