/*
 * Time-period objects shared by shifts and adjustments. PeriodBase holds the common ID, name, time
 * window, display colour, type, status, source and reason. Three subclasses add fields: one for
 * regular shift periods, one for work-type adjustments (make-up shifts, overtime) and one for
 * rest-type adjustments (outings, time off, leave). Lists typed as PeriodBase, such as those in
 * ShiftInfo and the adjustment DAO, can hold any of these, so a consumer must check the runtime
 * type or PrdType before it casts to reach subclass fields.
 */
using System;
using System.Drawing;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 时段基类
    /// </summary>
    [Serializable]
    public class PeriodBase
    {
        public long PeriodID { get; set; }
        public string PeriodName { get; set; }
        public DateTime PeriodBegin { get; set; }
        public DateTime PeriodEnd { get; set; }
        /// <summary>
        /// default(Color) is Color.Empty, so a period whose colour was never set carries
        /// Color.Empty.
        /// </summary>
        public Color Color { get; set; }
        public PRD_TYPE PrdType { get; set; }
        /// <summary>
        /// Adjust_ModifyOverTimePrdStatus writes this status for a batch of periods. A new object
        /// starts at INIT (0).
        /// </summary>
        public OVERTIMESTATUS PrdStatus { get; set; }
        /// <summary>调整的来源</summary>
        public ADJUSTSOURCE IsCheck { get; set; }
        /// <summary>调整原因</summary>
        public string Reason { get; set; }
    }

    /// <summary>
    /// 常规班次的工作时段
    /// </summary>
    [Serializable]
    public class PeriodNormal : PeriodBase
    {
        public short BeginSpanBegin { get; set; }
        public short BeginSpanEnd { get; set; }
        public short EndSpanBegin { get; set; }
        public short EndSpanEnd { get; set; }
        /// <summary>时段工作时长（分钟）</summary>
        public short PeriodLen { get; set; }
        /// <summary>上班是否签到</summary>
        public bool PeriodBeginChk { get; set; }
        /// <summary>下班是否签退</summary>
        public bool PeriodEndChk { get; set; }
    }

    /// <summary>
    /// 工作类调整时段：补班、加班
    /// </summary>
    [Serializable]
    public class PeriodWork : PeriodBase
    {
        /// <summary>
        /// PeriodNormal belongs to a shift definition. Work and rest adjustments instead carry an
        /// employee and a shift date, which tie each one to a single person's day.
        /// </summary>
        public long EmployeeID { get; set; }
        public DateTime ShiftDate { get; set; }
        public short PeriodLen { get; set; }
        public short BeginSpanBegin { get; set; }
        public short BeginSpanEnd { get; set; }
        public short EndSpanBegin { get; set; }
        public short EndSpanEnd { get; set; }
        public bool PeriodBeginChk { get; set; }
        public bool PeriodEndChk { get; set; }
        public OVER_TYPE OverType { get; set; }
        public OVER_SETTYPE OverSetType { get; set; }
    }

    /// <summary>
    /// 休息类调整时段：外出、调休、请假
    /// </summary>
    [Serializable]
    public class PeriodRest : PeriodBase
    {
        public long EmployeeID { get; set; }
        public DateTime ShiftDate { get; set; }
        /// <summary>外出或请假的类别</summary>
        public short RestType { get; set; }
        /// <summary>是否按天调整</summary>
        public bool IsDayAdjust { get; set; }
        public short PeriodLen { get; set; }
        public DateTime NewBeginTime { get; set; }
        public DateTime NewEndTime { get; set; }
    }
}
