/*
 * Models the three kinds of shift. ShiftInfoBase holds the fields common to all of them plus a
 * shallow Clone. ShiftInfo (a regular cycling shift), ShiftInfoSignin and ShiftInfoSum add their
 * own settings and period lists. ShiftType records which kind an object is, and DAO lookups such
 * as Shift_GetByID and Shift_RemoveByID take it together with the ID.
 */
using System;
using System.Collections.Generic;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 班次基类
    /// </summary>
    [Serializable]
    public class ShiftInfoBase : ICloneable
    {
        public long ShiftID { get; set; }
        public string ShiftName { get; set; }
        public string ShortName { get; set; }
        public SHIFT_TYPE ShiftType { get; set; }
        /// <summary>班次开始日期</summary>
        public DateTime BeginDate { get; set; }
        public int FestaID { get; set; }
        public int WeekendID { get; set; }
        public string Comment { get; set; }
        public SPANMIDNIGHT Span_midnight { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of the runtime type. A cloned ShiftInfo therefore
        /// shares the same ListPrdList and PeriodBase objects as its source, so a clone should get
        /// new lists before its periods are edited.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// 常规班次
    /// </summary>
    [Serializable]
    public class ShiftInfo : ShiftInfoBase
    {
        /// <summary>循环周期</summary>
        public short Period { get; set; }
        /// <summary>
        /// Together with Period, this sets the cycle in DAY, WEEK or MONTH units. A new object
        /// defaults to DAY (0).
        /// </summary>
        public PERIOD_UNIT PeriodUnit { get; set; }
        public bool IsAutoOvertime { get; set; }
        public bool IsFromOffduty { get; set; }
        public int DelayTime { get; set; }
        public bool IsLeak2Absent { get; set; }
        public int Absent2HalfDay { get; set; }
        public int Absent2Day { get; set; }
        public bool CheckAutoOvertime { get; set; }
        /// <summary>循环中每天的时段</summary>
        public List<List<PeriodBase>> ListPrdList { get; set; }
    }

    /// <summary>
    /// 签到班次
    /// </summary>
    [Serializable]
    public class ShiftInfoSignin : ShiftInfoBase
    {
        public short WorkTime { get; set; }
        public SIGNIN_PATTERN Pattern { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public short Interval { get; set; }
        public short Span { get; set; }
        public List<PeriodBase> ListPrd { get; set; }
    }

    /// <summary>
    /// 累计班次
    /// </summary>
    [Serializable]
    public class ShiftInfoSum : ShiftInfoBase
    {
        public LOGPATTERN LogPattern { get; set; }
        public short OnWorkTime { get; set; }
        public short MaxWorkTime { get; set; }
        /// <summary>是否不计加班</summary>
        public bool IgnoreOvertime { get; set; }
        /// <summary>分解时段</summary>
        public List<PeriodBase> ListDecPrd { get; set; }
    }
}
