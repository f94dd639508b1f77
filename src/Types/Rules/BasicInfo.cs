/*
 * Two serializable records for a rule's general parameters. BasicInfo carries the week and month
 * start, rest days, overtime, absence and missed-punch settings. WeekendInfo lists the weekdays
 * that count as rest days. AttRuleInfo.IsWeekend reads BasicInfo.Weekend.listWeekend when no
 * special-day entry applies. Apart from the constructors that create the nested objects, the
 * classes hold no logic.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 常规参数（KQZ_BASICINFO）：周/月起始日、休息日、加班、旷工、漏打卡处理
    /// </summary>
    [Serializable]
    public class BasicInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>每周第一天</summary>
        public DayOfWeek BeginOfWeek { get; set; }
        /// <summary>每月第一天</summary>
        public int BeginOfMonth { get; set; }
        /// <summary>每周的休息日</summary>
        public WeekendInfo Weekend { get; set; }
        /// <summary>是否加班生效</summary>
        public bool OvertimeVali { get; set; }
        /// <summary>是否立即计算加班</summary>
        public bool OvertimeRightNow { get; set; }
        /// <summary>加班时是否检查加班</summary>
        public bool OvertimeCheckUp { get; set; }
        /// <summary>上班前多少时间打卡为加班（分钟）</summary>
        public int TimeBeforeOvertime { get; set; }
        /// <summary>是否把漏打卡折算为旷工</summary>
        public bool IsLeak2Absent { get; set; }
        /// <summary>半天是多少分钟</summary>
        public int AbsentHalfDay { get; set; }
        /// <summary>一天是多少分钟</summary>
        public int AbsentAllDay { get; set; }
        /// <summary>日结计算模式</summary>
        public DAYPATTERN DayPattern { get; set; }
        /// <summary>日结按小时计算缺勤天数时每天的小时数</summary>
        public short DayHour { get; set; }
        /// <summary>漏打上班卡按迟到折算的倍数</summary>
        public short LateForMissSignIn { get; set; }
        /// <summary>漏打下班卡按早退折算的倍数</summary>
        public short LeaveEarlyForMissSignOut { get; set; }
        /// <summary>上班漏打卡处理方式</summary>
        public MISSSIGNIN MissSignInState { get; set; }
        /// <summary>下班漏打卡处理方式</summary>
        public MISSSIGNOUT MissSignOutState { get; set; }

        /// <summary>
        /// Creating Weekend here gives a new BasicInfo an empty rest-day list rather than a null
        /// one, so IsWeekend finds no rest days instead of skipping the row; the public setter can
        /// still replace it with null.
        /// </summary>
        public BasicInfo()
        {
            Weekend = new WeekendInfo();
        }
    }

    /// <summary>
    /// 每周休息日
    /// </summary>
    [Serializable]
    public class WeekendInfo
    {
        /// <summary>休息的星期几</summary>
        public List<DayOfWeek> listWeekend { get; set; }

        /// <summary>
        /// An empty list means no weekday is a rest day; duplicate entries do no harm to the
        /// Contains check in AttRuleInfo.IsWeekend.
        /// </summary>
        public WeekendInfo()
        {
            listWeekend = new List<DayOfWeek>();
        }
    }
}
