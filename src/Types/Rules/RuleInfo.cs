/*
 * Serializable wrapper pairing a rule ID with its deserialized content. AttRules declares no
 * members, so XmlSerializer ignores every stored element when it reads into it.
 */
using System;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 旧版规则（KQZ_RULE），规则内容以XML序列化后存放
    /// </summary>
    [Serializable]
    public class RuleInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>反序列化后的规则内容</summary>
        public AttRules AttRule { get; set; }

        /// <summary>
        /// AttRule stays null until assigned.
        /// </summary>
        public RuleInfo()
        {
        }
    }

    /// <summary>
    /// 旧版规则内容（由 KQZ_RULE.RULESTR 的XML反序列化得到）
    /// </summary>
    [Serializable]
    public class AttRules
    {
        public AttRules()
        {
        }
    }
}
