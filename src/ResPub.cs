/*
 * Fixed Chinese message texts for the data access layer, kept as const strings. C# copies const
 * values into each calling assembly at compile time, so changing a text needs those callers to be
 * rebuilt.
 */
namespace Brilator.KMS.DAO
{
    /// <summary>
    /// 数据访问层的提示信息
    /// </summary>
    public static class ResPub
    {
        public const string Obj_Null = "传入的对象为空";
        public const string AttDao_DB_Error = "数据库操作失败";
        public const string DaoDriver_GetDao_Fail = "创建数据访问对象失败";
        public const string DaoDriver_BackupDB_Fail = "数据库备份失败";
        public const string DaoManager_Init_error = "数据访问模块初始化失败";
        public const string Dev_AddError = "添加设备失败";
        public const string DevDao_Read_error = "读取设备信息失败";
        public const string LogDao_Add_error = "添加系统日志失败";
        public const string GetAllShiftInfo_error = "读取班次信息失败";
        public const string ShiftDao_Prd_Add_error = "添加时段失败";
        public const string ShiftDao_Prd_Read_error = "读取时段信息失败";
        /// <summary>
        /// This text has a {0} placeholder; string.Format(ResPub.RcdTip_FilterOldRcd, 250) fills it
        /// with the count 250.
        /// </summary>
        public const string RcdTip_FilterOldRcd = "正在过滤已存在的打卡记录，共{0}条";
        public const string VersionDao_Busy = "数据库正在升级，请稍后再试";
        public const string VersionDao_DBExists = "数据库已经存在";
        public const string VersionDao_DBCreateError = "创建数据库失败";
        public const string VersionDao_DBScriptError = "执行数据库脚本失败";
        /// <summary>
        /// The Arr_WebAttType and Att_Adjust constants for overtime and outings have identical
        /// texts but are separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public const string Arr_WebAttType_OverTime = "加班";
        public const string Arr_WebAttType_Out = "外出";
        public const string Arr_WebAttType_Vacation = "请假";
        public const string Att_Adjust_AddShift = "补班";
        public const string Att_Adjust_Break = "调休";
        public const string Att_Adjust_Out = "外出";
        public const string Att_Adjust_OverTime = "加班";
        public const string Att_Adjust_Vacation = "请假";
        public const string Att_Adjust_NotAllow_Att = "不允许调整";
        public const string Att_Adjust_SigninShift_only_do_out_or_vacation = "签到班次只能做外出或请假";
        public const string Att_Adjust_SumShift_no_att = "累计班次不能做调整";
        public const string Att_Adjust_SamePer_AttTime_HasCross = "同一人员的调整时间有交叉";
    }
}
