namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 班次类型（排班中常规班次存为 -1 或 0）
    /// </summary>
    public enum SHIFT_TYPE : short
    {
        SHIFT_NONE = -1,
        NORMAL = 0,
        SIGNIN = 1,
        SUM = 2
    }

    /// <summary>
    /// 时段类型（调整视图中的 PRDTYPE）
    /// </summary>
    public enum PRD_TYPE
    {
        NORMAL = 0,
        SIGNIN = 1,
        SUM = 2,
        ADDSHIFT = 3,
        OVERTIME = 4,
        OUT = 5,
        BREAK = 6,
        VACATION = 7
    }

    /// <summary>
    /// 常规班次的循环单位
    /// </summary>
    public enum PERIOD_UNIT : short
    {
        DAY = 0,
        WEEK = 1,
        MONTH = 2
    }

    /// <summary>
    /// 时段（加班）状态：0 待确认，1 已确认
    /// </summary>
    public enum OVERTIMESTATUS : short
    {
        INIT = 0,
        FINISH = 1
    }

    /// <summary>
    /// 签到班次的签到方式
    /// </summary>
    public enum SIGNIN_PATTERN : short
    {
    }

    /// <summary>
    /// 累计班次的统计方式
    /// </summary>
    public enum LOGPATTERN : short
    {
    }

    /// <summary>
    /// 调整的来源：手工、机器（自动），OTHER 表示不区分
    /// </summary>
    public enum ADJUSTSOURCE : short
    {
        MANUAL = 0,
        MACHINE = 1,
        OTHER = 2
    }

    /// <summary>
    /// 加班类型（规则中的加班项）
    /// </summary>
    public enum OVER_TYPE
    {
    }

    /// <summary>
    /// 加班设定方式：0 手工设定，1 自动加班，2 自动加班待确认
    /// </summary>
    public enum OVER_SETTYPE
    {
    }

    /// <summary>
    /// 上下班签到规则
    /// </summary>
    public enum SIGNIN_RULE : short
    {
        /// <summary>按班次时段设定</summary>
        WrapCheck = 0,
        /// <summary>需要签到</summary>
        Check = 1,
        /// <summary>不需要签到</summary>
        NoCheck = 2
    }
}
