namespace Brilator.KMS.Domain
{
    // 考勤规则用到的枚举。数据库中都存为 SMALLINT（取值即下面的编号），
    // 读出时用 Enum.Parse 解析列的数字，或由 short 强制转换。

    /// <summary>
    /// 日结计算模式
    /// </summary>
    public enum DAYPATTERN : short
    {
        /// <summary>按班次计算缺勤天数</summary>
        BY_SHIFT = 0,
        /// <summary>按小时计算缺勤天数（每天小时数见 BasicInfo.DayHour）</summary>
        BY_HOUR = 1
    }

    /// <summary>
    /// 上班漏打卡处理方式
    /// </summary>
    public enum MISSSIGNIN : short
    {
        /// <summary>视为正常</summary>
        NORMAL = 0,
        /// <summary>按迟到处理</summary>
        LATE = 1,
        /// <summary>按旷工处理</summary>
        ABSENT = 2
    }

    /// <summary>
    /// 下班漏打卡处理方式
    /// </summary>
    public enum MISSSIGNOUT : short
    {
        /// <summary>视为正常</summary>
        NORMAL = 0,
        /// <summary>按早退处理</summary>
        LEAVE_EARLY = 1,
        /// <summary>按旷工处理</summary>
        ABSENT = 2
    }

    /// <summary>
    /// 汇总班次的计算方式
    /// </summary>
    public enum SUM_SHIFT_CALC_TYPE : short
    {
        /// <summary>按实际出勤时间（分钟）计算</summary>
        BY_MINUTE = 0,
        /// <summary>按带薪比率（整天/半天）计算</summary>
        BY_PERCENT = 1
    }

    /// <summary>
    /// 汇总班次中加班时间的统计方式
    /// </summary>
    public enum SUMSHIFTOVERTIME : short
    {
        /// <summary>不统计加班</summary>
        NONE = 0,
        /// <summary>按超出的时间（分钟）统计加班</summary>
        BY_MINUTE = 1,
        /// <summary>按加班带薪比率统计加班</summary>
        BY_PERCENT = 2
    }

    /// <summary>
    /// 跨越零点的时段归属哪一天
    /// </summary>
    public enum SPANMIDNIGHT : short
    {
        /// <summary>按第一天计算（结束时间加一天，班次日期取开始时间的日期）</summary>
        ENDTIME_ADD = 0,
        /// <summary>按第二天计算（开始时间减一天，班次日期取结束时间的日期）</summary>
        BEGINTIME_SUB = 1
    }

    /// <summary>
    /// 不正常日（特殊日期）的类型
    /// </summary>
    public enum DAY_TYPE : short
    {
        /// <summary>工作日（调班上班，即使是周末也要上班）</summary>
        WORKDAY = 0,
        /// <summary>休息日（调休，即使是工作日也休息）</summary>
        WEEKEND = 1,
        /// <summary>节假日</summary>
        FESTA = 2
    }

    /// <summary>
    /// 迟到（早退）级别，迟到和早退共用
    /// </summary>
    public enum LATE_LEVEL : short
    {
        /// <summary>第一级</summary>
        LEVEL1 = 0,
        /// <summary>第二级</summary>
        LEVEL2 = 1,
        /// <summary>第三级</summary>
        LEVEL3 = 2
    }

    /// <summary>
    /// 按最小单位取整的方式
    /// </summary>
    public enum ROUNDTYPE : short
    {
        /// <summary>四舍五入</summary>
        ROUND = 0,
        /// <summary>向上取整</summary>
        UP = 1,
        /// <summary>向下取整</summary>
        DOWN = 2
    }

    /// <summary>
    /// 最小统计单位
    /// </summary>
    public enum MINPERIODUNIT : short
    {
        /// <summary>分钟</summary>
        MINUTE = 0,
        /// <summary>小时</summary>
        HOUR = 1,
        /// <summary>天</summary>
        DAY = 2
    }
}
