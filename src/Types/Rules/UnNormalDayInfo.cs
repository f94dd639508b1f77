/*
 * Serializable row marking one date of a rule as a special day; AttRuleInfo matches UnNormalDate
 * by calendar date and reads DayType to decide rest days and holidays.
 */
using System;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 不正常日（KQZ_UNNORMALDATE）：节假日、调班日
    /// </summary>
    [Serializable]
    public class UnNormalDayInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>日期</summary>
        public DateTime UnNormalDate { get; set; }
        /// <summary>日期类型</summary>
        public DAY_TYPE DayType { get; set; }

        public UnNormalDayInfo()
        {
        }
    }
}
