/*
 * Serializable rows for a rule's late-arrival and early-leave levels, each giving a minute range
 * from MinTime to MaxTime and the level it maps to. The two classes mirror each other field for
 * field. Early leave reuses the LATE_LEVEL enum, so a level value means the same in both.
 */
using System;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 迟到级别（KQZ_LATELEVEL）
    /// </summary>
    [Serializable]
    public class LateLevelInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>是否计算迟到</summary>
        public bool IsLate { get; set; }
        /// <summary>参考迟到时间</summary>
        public short LateTime { get; set; }
        /// <summary>项目名称</summary>
        public string LateItemShow { get; set; }
        /// <summary>最大时间（分钟）</summary>
        public int MaxTime { get; set; }
        /// <summary>最小时间（分钟）</summary>
        public int MinTime { get; set; }
        /// <summary>迟到级别</summary>
        public LATE_LEVEL LateLevel { get; set; }

        /// <summary>
        /// Every field keeps its default: IsLate is false, the times are zero and LateItemShow is
        /// null until the row is loaded.
        /// </summary>
        public LateLevelInfo()
        {
        }
    }

    /// <summary>
    /// 早退级别（KQZ_LEAVEEARLYLEVEL）
    /// </summary>
    [Serializable]
    public class LeaveEarlyLevelInfo
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>是否计算早退</summary>
        public bool IsLeaveEarly { get; set; }
        /// <summary>参考早退时间</summary>
        public short LeaveEarlyTime { get; set; }
        /// <summary>项目名称</summary>
        public string LeaveEarlyItemShow { get; set; }
        /// <summary>最大时间（分钟）</summary>
        public int MaxTime { get; set; }
        /// <summary>最小时间（分钟）</summary>
        public int MinTime { get; set; }
        /// <summary>早退级别（与迟到共用级别枚举）</summary>
        public LATE_LEVEL LvEarlyLevel { get; set; }

        /// <summary>
        /// Fields keep their defaults as well, so IsLeaveEarly stays false until it is set.
        /// </summary>
        public LeaveEarlyLevelInfo()
        {
        }
    }
}
