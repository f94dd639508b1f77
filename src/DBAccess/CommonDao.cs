/*
 * Reads a SQL script file installed next to the assembly and splits it into statements at lines
 * that contain only GO. The static GetSqlScript does not use the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 公用数据访问：读取随程序发布的SQL脚本
    /// </summary>
    public class CommonDao : ICommonDao
    {
        private DbExecute dbExecute;

        public CommonDao(IExecuteSql iExecuteSql)
        {
            // The as cast gives null, instead of throwing, when the executor is some other
            // IExecuteSql implementation.
            this.dbExecute = iExecuteSql as DbExecute;
        }

        /// <summary>
        /// 读取程序目录下的SQL脚本，按单独一行的 GO 拆分成语句
        /// </summary>
        /// <param name="count">取前几条语句，-1 表示全部</param>
        /// <param name="fileName">脚本文件名</param>
        /// <param name="statements">脚本中的语句</param>
        /// <returns>0成功</returns>
        public static long GetSqlScript(int count, string fileName, out string[] statements)
        {
            // The path is taken from the assembly's own directory, not the working directory.
            string path = Path.Combine(Path.GetDirectoryName(typeof(CommonDao).Assembly.Location), fileName);
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                // The line is trimmed and compared without regard to case, so "  go " counts as a
                // separator while "GO;" is kept as text.
                if (!string.Equals(line.Trim(), "GO", StringComparison.OrdinalIgnoreCase))
                {
                    sb.AppendLine(line);
                    continue;
                }
                // Leading or repeated GO lines add no empty statement.
                if (sb.ToString().Trim().Length > 0)
                {
                    list.Add(sb.ToString().Trim());
                }
                sb.Length = 0;
            }
            // Text after the last GO still counts as a statement.
            if (sb.ToString().Trim().Length > 0)
            {
                list.Add(sb.ToString().Trim());
            }
            // A count of -1, or one at least as large as the list, keeps everything. With 5
            // statements, count 2 keeps the first two and count 0 keeps none.
            if (count >= 0 && count < list.Count)
            {
                list.RemoveRange(count, list.Count - count);
            }
            statements = list.ToArray();
            // Always returns 0; a missing or unreadable file shows up as an exception from
            // File.ReadAllLines instead.
            return 0;
        }
    }
}
