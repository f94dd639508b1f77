/*
 * Serializable record of a rule's shift statistics. It covers the period limits for single and
 * summed shifts, the units of the punch windows, and the paid percentages for a full day and two
 * half-day cases, kept separately for normal time and overtime. It also holds the summary and
 * overtime counting modes and which day a span across midnight belongs to. Percentages are short
 * and periods are int, with no conversion or range check in this class.
 */
using System;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 班次统计规则（KQZ_SHIFTRULE）：统计时段、带薪比率、跨零点
    /// </summary>
    [Serializable]
    public class ShiftRulesInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>最大统计时段</summary>
        public int MaxPeriod { get; set; }
        /// <summary>最小统计时段</summary>
        public int MinPeriod { get; set; }
        /// <summary>上班打卡时间段的单位</summary>
        public int SigninTimeSpan { get; set; }
        /// <summary>下班打卡时间段的单位</summary>
        public int SignoutTimeSpan { get; set; }
        /// <summary>是否自动匹配班次时间段</summary>
        public bool SettingShiftPeriod { get; set; }
        /// <summary>根据不同部门是否设置不同的班次时间段</summary>
        public bool ArrBrch { get; set; }
        /// <summary>班次的最大统计时段</summary>
        public int MaxSumPeriod { get; set; }
        /// <summary>班次的最小统计时段</summary>
        public int MinSumPeriod { get; set; }
        /// <summary>中午或半天规定的时间</summary>
        public int MinSpan { get; set; }
        /// <summary>一天带薪比率</summary>
        public short NPercent { get; set; }
        /// <summary>半天带薪比率1</summary>
        public short WPercent { get; set; }
        /// <summary>半天带薪比率2</summary>
        public short FPercent { get; set; }
        /// <summary>一天加班带薪比率</summary>
        public short NPercentOvertime { get; set; }
        /// <summary>半天加班带薪比率1</summary>
        public short WPercentOvertime { get; set; }
        /// <summary>半天加班带薪比率2</summary>
        public short FPercentOvertime { get; set; }
        /// <summary>汇总班次计算方式</summary>
        public SUM_SHIFT_CALC_TYPE SumShiftCalcType { get; set; }
        /// <summary>班次中的加班时间统计方式</summary>
        public SUMSHIFTOVERTIME SumShiftOvertime { get; set; }
        /// <summary>月结按分钟计算时每天加班按班次带薪比率</summary>
        public short PercentOvertimeMonthly { get; set; }
        /// <summary>跨越零点的时段归属哪一天</summary>
        public SPANMIDNIGHT SpanZero { get; set; }

        /// <summary>
        /// Every field starts at zero, so SpanZero and the calculation modes hold whichever member
        /// of their enum has the value 0 until the row is loaded.
        /// </summary>
        public ShiftRulesInfo()
        {
        }
    }
}
