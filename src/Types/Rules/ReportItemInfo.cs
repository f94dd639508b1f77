/*
 * Serializable row pairing a rule's statistic item name with its display name; it holds no logic
 * and no checks.
 */
using System;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 统计项目（KQZ_REPORTITEM）
    /// </summary>
    [Serializable]
    public class ReportItemInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>项目名称</summary>
        public string ItemName { get; set; }
        /// <summary>项目显示名称</summary>
        public string ItemShow { get; set; }

        /// <summary>
        /// ItemName and ItemShow stay null until they are set.
        /// </summary>
        public ReportItemInfo()
        {
        }
    }
}
