namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DB_TYPE
    {
        FIREBIRD,
        MSSQL,
        MYSQL
    }

    /// <summary>
    /// GetSqlScript 取的脚本
    /// </summary>
    public enum SQL_TYPE
    {
        /// <summary>升级脚本文件名</summary>
        Update_SqlServerSql,
        /// <summary>查询版本表SYS_CONF是否存在</summary>
        FIND_TABLES,
        /// <summary>查询数据库是否存在</summary>
        FIND_DATABASE,
        /// <summary>员工资料</summary>
        EMPLOYEE
    }

    /// <summary>
    /// GetCastByColumnAndType 转换的目标类型
    /// </summary>
    public enum DATE_TYPE
    {
        BIGINT,
        CHAR,
        DATE,
        DATETIME
    }

    /// <summary>
    /// DBCommon.GetDateTimeStr 的时间格式
    /// </summary>
    public enum TIME_TYPE
    {
        /// <summary>日期（当天开始）</summary>
        BEGIN,
        /// <summary>日期时间</summary>
        DAY,
        /// <summary>日期时间</summary>
        MINUTE,
        /// <summary>日期</summary>
        PRINT
    }
}
