/*
 * A shared base and three subclasses for the paid-ratio rules on going out, leave and overtime.
 * The base holds every common column: rounding, minimum period and its unit, item name, display
 * name and ratio. Each subclass adds only a short type code. Because the base is abstract, a row
 * is always one of the three concrete types, yet code can handle all three through
 * ShiftRatioInfoBase.
 */
using System;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Types.Rules
{
    /// <summary>
    /// 带薪比例规则的公共部分（外出、请假、加班三张表同结构）
    /// </summary>
    [Serializable]
    public abstract class ShiftRatioInfoBase
    {
        /// <summary>规则ID</summary>
        public long RuleID { get; set; }
        /// <summary>是否累加后再取整</summary>
        public bool RoundAfterAddup { get; set; }
        /// <summary>是否按班次计算</summary>
        public bool ClassByShift { get; set; }
        /// <summary>是否按次数计算（列 COMPUTERBYTIMES）</summary>
        public bool ComputeByTimes { get; set; }
        /// <summary>取整方式</summary>
        public ROUNDTYPE RoundType { get; set; }
        /// <summary>最小统计单位的数量</summary>
        public float MinPeriod { get; set; }
        /// <summary>项目显示名称</summary>
        public string AbItemShow { get; set; }
        /// <summary>带薪比率</summary>
        public float AbItemRatio { get; set; }
        /// <summary>项目名称</summary>
        public string AbItemName { get; set; }
        /// <summary>最小统计单位</summary>
        public MINPERIODUNIT MinPeriodUnit { get; set; }
    }

    /// <summary>
    /// 外出带薪比例（KQZ_OUTSHIFTRATIO）
    /// </summary>
    [Serializable]
    public class OutShiftRatioInfo : ShiftRatioInfoBase
    {
        /// <summary>外出类型</summary>
        public short OutType { get; set; }

        /// <summary>
        /// All fields keep their defaults; MinPeriod and AbItemRatio are float, so they start at 0
        /// and can hold fractional values such as 0.5.
        /// </summary>
        public OutShiftRatioInfo()
        {
        }
    }

    /// <summary>
    /// 请假带薪比例（KQZ_VACATIONSHIFTRATIO）
    /// </summary>
    [Serializable]
    public class VacationShiftRatioInfo : ShiftRatioInfoBase
    {
        /// <summary>请假类型</summary>
        public short VacaType { get; set; }

        /// <summary>
        /// VacaType starts at 0 until it is loaded.
        /// </summary>
        public VacationShiftRatioInfo()
        {
        }
    }

    /// <summary>
    /// 加班带薪比例（KQZ_OVERTIMESHIFTRATIO）
    /// </summary>
    [Serializable]
    public class OverTimeShiftRatioInfo : ShiftRatioInfoBase
    {
        /// <summary>加班类型</summary>
        public short OverTimeType { get; set; }

        /// <summary>
        /// OverTimeType starts at 0 until it is loaded.
        /// </summary>
        public OverTimeShiftRatioInfo()
        {
        }
    }
}
