/*
 * Records one table ID together with its primary-key column names. The constructor starts an empty
 * list, and AddTablePK appends names in call order without removing duplicates.
 */
using System;
using System.Collections.Generic;

namespace Brilator.KMS.Common.Info
{
    /// <summary>
    /// 表的主键信息(相同表判断用)
    /// </summary>
    [Serializable]
    public class DBSameTableInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBSameTableInfo(string tableId)
        {
            TableId = tableId;
            TablePKs = new List<string>();
        }

        /// <summary>表ID</summary>
        public string TableId { get; set; }

        /// <summary>主键列名</summary>
        public List<string> TablePKs { get; set; }

        /// <summary>
        /// 添加主键列
        /// </summary>
        public void AddTablePK(string pkName)
        {
            TablePKs.Add(pkName);
        }
    }
}
