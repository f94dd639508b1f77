/*
 * Describes a table or view that reports can use, together with its columns. The table owns a list
 * of DBTableColumn entries. AddTableColumn builds each entry from its arguments, and
 * GetTableColumns hands out a copy of that list. TableShowName is not set by the constructor and
 * stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace Brilator.KMS.Common.Info
{
    /// <summary>
    /// 报表可用的表(或视图)及其列
    /// </summary>
    [Serializable]
    public class DBTable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBTable(string tableId, string tableName)
        {
            TableId = tableId;
            TableName = tableName;
            // The list is created here so AddTableColumn and GetTableColumns work immediately on a
            // new table.
            TableColumns = new List<DBTableColumn>();
        }

        /// <summary>表ID</summary>
        public string TableId { get; set; }

        /// <summary>数据库中的表名</summary>
        public string TableName { get; set; }

        /// <summary>显示名称</summary>
        public string TableShowName { get; set; }

        /// <summary>表的列</summary>
        public List<DBTableColumn> TableColumns { get; set; }

        /// <summary>
        /// 添加列
        /// </summary>
        public void AddTableColumn(string columnId, string columnName, string columnShowName, string tableId,
            DBDataType dataType, bool isPrimaryKey)
        {
            // The column's tableId comes from the caller, not from this table's TableId, so the
            // caller has to pass the matching ID.
            TableColumns.Add(new DBTableColumn(columnId, columnName, columnShowName, tableId, dataType, isPrimaryKey));
        }

        /// <summary>
        /// 返回所有列
        /// </summary>
        public DBTableColumn[] GetTableColumns()
        {
            // ToArray copies the list, so changes to the returned array do not affect the table.
            // The column objects themselves are shared, though, so edits to them are visible
            // through the table.
            return TableColumns.ToArray();
        }
    }

    /// <summary>
    /// 表的列
    /// </summary>
    [Serializable]
    public class DBTableColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBTableColumn(string columnId, string columnName, string columnShowName, string tableId,
            DBDataType dataType, bool isPrimaryKey)
        {
            ColumnId = columnId;
            ColumnName = columnName;
            ColumnShowName = columnShowName;
            TableId = tableId;
            DataType = dataType;
            // The flag is stored exactly as passed; nothing here derives it from the table's key.
            IsPrimaryKey = isPrimaryKey;
        }

        /// <summary>列ID</summary>
        public string ColumnId { get; set; }

        /// <summary>数据库中的列名</summary>
        public string ColumnName { get; set; }

        /// <summary>显示名称</summary>
        public string ColumnShowName { get; set; }

        /// <summary>所属表ID</summary>
        public string TableId { get; set; }

        /// <summary>列的数据类型</summary>
        public DBDataType DataType { get; set; }

        /// <summary>是否主键(读取时总为false)</summary>
        public bool IsPrimaryKey { get; set; }
    }
}
