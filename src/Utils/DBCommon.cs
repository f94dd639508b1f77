/*
 * Static helpers used when building SQL text and handling database errors. They write an error
 * log, cut strings to a column's length, format dates, and build ID IN conditions and an employee
 * subquery. Every helper except writeLog returns text for callers to splice into SQL; none of them
 * opens a connection. The only shared state is the lock that serialises log appends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Utils
{
    /// <summary>
    /// 数据访问公用方法
    /// </summary>
    public static class DBCommon
    {
        /// <summary>
        /// IN 列表每段最多的个数（Firebird 限制 1500）
        /// </summary>
        private const int MAX_IN_COUNT = 1000;

        /// <summary>
        /// Guards the log file so that appends from concurrent threads do not interleave.
        /// </summary>
        private static readonly object logLock = new object();

        /// <summary>
        /// 记录数据库错误日志，写在程序目录的 KMS.DAO.log
        /// </summary>
        /// <param name="sql">出错的SQL或位置</param>
        /// <param name="msg">错误信息</param>
        public static void writeLog(string sql, string msg)
        {
            // Each entry is the timestamp and SQL, then the message, then two line breaks, which
            // leaves a blank line between entries.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}{3}{2}{2}", DateTime.Now, sql, Environment.NewLine, msg);
            lock (logLock)
            {
                // The file is created on the first append if it does not exist; an I/O failure
                // here throws to the caller.
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KMS.DAO.log"), line, Encoding.UTF8);
            }
        }

        /// <summary>
        /// 截取字符串到数据库字段的长度
        /// </summary>
        public static void GetStringOfDBLimit(string src, int maxLen, out string dst)
        {
            // Null passes through as null; for example, "abcdef" with maxLen 4 gives "abcd". A
            // negative maxLen makes Substring throw.
            dst = (src != null && src.Length > maxLen) ? src.Substring(0, maxLen) : src;
        }

        /// <summary>
        /// 得到SQL中使用的时间字符串，三种数据库都能识别
        /// </summary>
        /// <param name="dt">时间</param>
        /// <param name="timeType">BEGIN、PRINT只取日期，DAY、MINUTE取到秒</param>
        public static string GetDateTimeStr(DateTime dt, TIME_TYPE timeType)
        {
            // Every TIME_TYPE other than BEGIN and PRINT gets seconds, not only DAY and MINUTE;
            // InvariantCulture keeps the digits and separators fixed whatever the thread culture
            // is.
            switch (timeType)
            {
                case TIME_TYPE.BEGIN:
                case TIME_TYPE.PRINT:
                    return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                default:
                    return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 由ID列表得到条件，如 (T.EMPLOYEEID IN (1,2) OR T.EMPLOYEEID IN (3))；列表为空时返回空串
        /// </summary>
        public static string GetConditionByList(List<long> idList, string columnName)
        {
            if (idList == null || idList.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder("(");
            // IDs are split into chunks of MAX_IN_COUNT joined by OR; for example, 2500 IDs give
            // three IN lists of 1000, 1000 and 500.
            for (int i = 0; i < idList.Count; i += MAX_IN_COUNT)
            {
                if (i > 0)
                {
                    sb.Append(" OR ");
                }
                // Math.Min keeps the last chunk from running past the end of the list; duplicate
                // IDs are kept as they are.
                List<string> part = idList.GetRange(i, Math.Min(MAX_IN_COUNT, idList.Count - i)).ConvertAll(id => id.ToString());
                sb.AppendFormat("{0} IN ({1})", columnName, string.Join(",", part.ToArray()));
            }
            // The closing parenthesis wraps the whole OR chain so that it combines with other AND
            // conditions as one term.
            return sb.Append(")").ToString();
        }

        /// <summary>
        /// 得到部门中按工号或姓名查到的员工ID子查询，用于 EMPLOYEEID IN (...)
        /// </summary>
        /// <param name="brchID">部门ID（含下级部门），小于等于0表示所有部门</param>
        /// <param name="employeeStr">工号或姓名，空表示部门所有员工</param>
        public static string GetConditionByBrchEmp(long brchID, string employeeStr)
        {
            // WHERE 1=1 lets each optional filter start with AND, whichever filters are present.
            string sql = "SELECT E.EMPLOYEEID FROM KQZ_EMPLOYEE E WHERE 1=1";
            // A brchID of zero or less adds no department filter; otherwise the recursive query
            // collects the department and every descendant through PARENTID.
            if (brchID > 0)
            {
                sql += string.Format(" AND E.BRCHID IN (WITH RECURSIVE BR (BRCHID) AS (SELECT BRCHID FROM KQZ_BRCH WHERE BRCHID={0}"
                    + " UNION SELECT B.BRCHID FROM KQZ_BRCH B INNER JOIN BR ON B.PARENTID = BR.BRCHID) SELECT BRCHID FROM BR)", brchID);
            }
            if (!string.IsNullOrEmpty(employeeStr))
            {
                // The text is trimmed and upper-cased to match the UPPER() comparisons, and single
                // quotes are doubled so that it fits inside the SQL string literals.
                string str = employeeStr.Trim().Replace("'", "''").ToUpper();
                sql += string.Format(" AND (UPPER(E.EMPLOYEECODE)='{0}' OR UPPER(E.EMPLOYEENAME) LIKE '%{0}%')", str);
            }
            return sql;
        }
    }
}
