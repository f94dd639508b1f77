/*
 * Holds one attendance rule together with the rows of its sub-tables, and answers whether a date
 * is a rest day or a holiday. IsWeekend and IsFesta both find the date through GetUnNormalDay,
 * which matches on the calendar date only. When no special-day entry decides the case, IsWeekend
 * falls back to the weekly rest days in the general parameters. The constructor starts every list
 * empty, but the lists have public setters, so the lookups still check for null.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 考勤规则（KQZ_ATTRULE 及其各子表）
    /// </summary>
    [Serializable]
    public class AttRuleInfo
    {
        /// <summary>
        /// 当前使用的规则ID
        /// </summary>
        public const long CURRENT_VALUE = 1;

        /// <summary>
        /// 中文缺省规则ID（界面语言为 zh 时恢复用）
        /// </summary>
        public const long CHS_DEFAULT_VALUE = 2;

        /// <summary>
        /// 英文缺省规则ID（界面语言为 en 时恢复用）。
        /// 取 0：界面语言既不是 en 也不是 zh 时，RuleDao 恢复用的规则ID也是 0，即按英文缺省规则恢复
        /// </summary>
        public const long ENG_DEFAULT_VALUE = 0;

        /// <summary>
        /// 最小日期，数据库中时间为空时使用
        /// </summary>
        public static readonly DateTime MINDAY = new DateTime(1900, 1, 1);

        /// <summary>
        /// 规则ID
        /// </summary>
        public long RuleID { get; set; }

        /// <summary>
        /// 规则名称
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 常规参数（每条规则一条）
        /// </summary>
        public List<BasicInfo> listBasicInfo { get; set; }

        /// <summary>
        /// 班次统计规则（每条规则一条）
        /// </summary>
        public List<ShiftRulesInfo> listShiftRuleInfo { get; set; }

        /// <summary>
        /// 不正常日（节假日、调班日）
        /// </summary>
        public List<UnNormalDayInfo> listUnnormaldayInfo { get; set; }

        /// <summary>
        /// 迟到级别
        /// </summary>
        public List<LateLevelInfo> listLateLevel { get; set; }

        /// <summary>
        /// 早退级别
        /// </summary>
        public List<LeaveEarlyLevelInfo> listLeaveEarlyLevel { get; set; }

        /// <summary>
        /// 外出带薪比例
        /// </summary>
        public List<OutShiftRatioInfo> listOutShiftRatio { get; set; }

        /// <summary>
        /// 请假带薪比例
        /// </summary>
        public List<VacationShiftRatioInfo> listVacationShiftRatio { get; set; }

        /// <summary>
        /// 加班带薪比例
        /// </summary>
        public List<OverTimeShiftRatioInfo> listOverTimeShiftRatio { get; set; }

        /// <summary>
        /// 统计项目
        /// </summary>
        public List<ReportItemInfo> listReportItem { get; set; }

        /// <summary>
        /// Each list starts empty so that callers can add loaded rows straight away without a null
        /// check.
        /// </summary>
        public AttRuleInfo()
        {
            listBasicInfo = new List<BasicInfo>();
            listShiftRuleInfo = new List<ShiftRulesInfo>();
            listUnnormaldayInfo = new List<UnNormalDayInfo>();
            listLateLevel = new List<LateLevelInfo>();
            listLeaveEarlyLevel = new List<LeaveEarlyLevelInfo>();
            listOutShiftRatio = new List<OutShiftRatioInfo>();
            listVacationShiftRatio = new List<VacationShiftRatioInfo>();
            listOverTimeShiftRatio = new List<OverTimeShiftRatioInfo>();
            listReportItem = new List<ReportItemInfo>();
        }

        /// <summary>
        /// 是否休息日：先看不正常日（调班上班的日期不是休息日，调休的日期是休息日），
        /// 否则看常规参数中设定的每周休息日
        /// </summary>
        /// <param name="day">日期</param>
        /// <returns>是休息日返回 true</returns>
        public bool IsWeekend(DateTime day)
        {
            // A special-day entry takes priority over the weekly rest days; for example, a Sunday
            // marked WORKDAY returns false even when Sunday is in listWeekend.
            UnNormalDayInfo unNormalDay = GetUnNormalDay(day);
            if (unNormalDay != null)
            {
                if (unNormalDay.DayType == DAY_TYPE.WORKDAY)
                {
                    return false;
                }
                // Any other day type, such as FESTA, is not decided here and falls through to the
                // weekly check, so a holiday on a normal weekday yields false.
                if (unNormalDay.DayType == DAY_TYPE.WEEKEND)
                {
                    return true;
                }
            }

            // With no general parameters, no weekly rest day is known and the day counts as a
            // working day.
            if (listBasicInfo == null)
            {
                return false;
            }
            // If more than one BasicInfo row is present, a match in any of them makes the day a
            // rest day.
            foreach (BasicInfo basicInfo in listBasicInfo)
            {
                // A row whose Weekend or listWeekend is null is skipped rather than treated as an
                // error.
                if (basicInfo != null && basicInfo.Weekend != null && basicInfo.Weekend.listWeekend != null
                    && basicInfo.Weekend.listWeekend.Contains(day.DayOfWeek))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否节假日：该日期在不正常日中，且类型为节假日
        /// </summary>
        /// <param name="day">日期</param>
        /// <returns>是节假日返回 true</returns>
        public bool IsFesta(DateTime day)
        {
            UnNormalDayInfo unNormalDay = GetUnNormalDay(day);
            // Only the FESTA type counts; a date with no special-day entry is never a holiday.
            return unNormalDay != null && unNormalDay.DayType == DAY_TYPE.FESTA;
        }

        /// <summary>
        /// 取该日期的不正常日设置，没有则返回 null
        /// </summary>
        private UnNormalDayInfo GetUnNormalDay(DateTime day)
        {
            if (listUnnormaldayInfo == null)
            {
                return null;
            }
            // The first matching entry wins, so if the same date appears twice, only the earlier
            // entry's DayType is used.
            foreach (UnNormalDayInfo unNormalDay in listUnnormaldayInfo)
            {
                // Comparing .Date on both sides ignores the time of day, so a time such as 18:30
                // still matches an entry stored at midnight.
                if (unNormalDay != null && unNormalDay.UnNormalDate.Date == day.Date)
                {
                    return unNormalDay;
                }
            }
            return null;
        }
    }
}
