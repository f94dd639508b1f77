/*
 * Leaf node of the expression tree that refers to one column through its table name and table ID.
 * The shared fields go to DBItem. ItemShowName is not set by the constructor.
 */
using System;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 原子节点:表的一列
    /// </summary>
    [Serializable]
    public class DBAtomItem : DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBAtomItem(string itemId, string itemName, string dataType, string tableName, string defineType, string tableId)
            : base(itemId, itemName, dataType, defineType)
        {
            // The table name and table ID are stored independently and are not checked against
            // each other.
            TableName = tableName;
            TableId = tableId;
        }

        /// <summary>显示名称</summary>
        public string ItemShowName { get; set; }

        /// <summary>所属表名</summary>
        public string TableName { get; set; }

        /// <summary>所属表ID</summary>
        public string TableId { get; set; }
    }
}
