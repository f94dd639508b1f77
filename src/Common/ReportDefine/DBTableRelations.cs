/*
 * Describes a relationship between two tables as a list of column pairs. Each pair matches Col1 in
 * the first table with Col2 in the second. AddTableColumnRelations appends pairs in call order and
 * accepts duplicates.
 */
using System;
using System.Collections.Generic;

namespace Brilator.KMS.Common.ReportDefine
{
    /// <summary>
    /// 两表间的关联关系
    /// </summary>
    [Serializable]
    public class DBTableRelations
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBTableRelations(string relationId, string tableId1, string tableId2)
        {
            RelationId = relationId;
            TableId1 = tableId1;
            TableId2 = tableId2;
            // The pair list starts empty, so a new relation has no linked columns until pairs are
            // added.
            TableColumnRelations = new List<DBTableColumnRelation>();
        }

        /// <summary>关联关系ID</summary>
        public string RelationId { get; set; }

        /// <summary>表1 ID</summary>
        public string TableId1 { get; set; }

        /// <summary>表2 ID</summary>
        public string TableId2 { get; set; }

        /// <summary>关联列</summary>
        public List<DBTableColumnRelation> TableColumnRelations { get; set; }

        /// <summary>
        /// 添加一对关联列
        /// </summary>
        public void AddTableColumnRelations(string id, string tableId, string col1, string col2)
        {
            // The tableId argument is stored as the pair's owning relation ID without being
            // compared to RelationId, so the caller has to pass the matching value.
            TableColumnRelations.Add(new DBTableColumnRelation(id, tableId, col1, col2));
        }
    }

    /// <summary>
    /// 表关联关系中的一对关联列
    /// </summary>
    [Serializable]
    public class DBTableColumnRelation
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBTableColumnRelation(string id, string tableId, string col1, string col2)
        {
            Id = id;
            TableId = tableId;
            Col1 = col1;
            Col2 = col2;
        }

        /// <summary>关联列ID</summary>
        public string Id { get; set; }

        /// <summary>所属关联关系ID</summary>
        public string TableId { get; set; }

        /// <summary>表1的列</summary>
        public string Col1 { get; set; }

        /// <summary>表2的列</summary>
        public string Col2 { get; set; }
    }
}
