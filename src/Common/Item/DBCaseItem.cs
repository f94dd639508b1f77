/*
 * Models a CASE expression as a node with an optional subject item and an ordered array of
 * WHEN/THEN branches. Every branch holds DBItem trees for its condition and its value, so CASE
 * nodes can nest inside other nodes. DefineId in each branch records the owning CASE node's ID.
 */
using System;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// case节点:CASE 表达式 WHEN 条件 THEN 值 ...
    /// </summary>
    [Serializable]
    public class DBCaseItem : DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBCaseItem(string itemId, string itemName, string dataType, DBItem caseItem, string defineType)
            : base(itemId, itemName, dataType, defineType)
        {
            CaseItem = caseItem;
            // Starting with an empty array rather than null lets AddCase and any loop over
            // CaseWhen work before a branch is added.
            CaseWhen = new DBCaseWhen[0];
        }

        /// <summary>CASE后的表达式,可为空</summary>
        public DBItem CaseItem { get; set; }

        /// <summary>WHEN THEN 分支</summary>
        public DBCaseWhen[] CaseWhen { get; set; }

        /// <summary>
        /// 添加一个WHEN THEN分支
        /// </summary>
        public void AddCase(DBCaseWhen caseWhen)
        {
            // Array.Resize allocates a new array and copies the old entries into it, so the new
            // branch always lands last and insertion order is kept. For example, with two branches
            // the third goes to index 2 and the length becomes 3. The result is assigned back to
            // CaseWhen because the resize replaces the array reference.
            DBCaseWhen[] all = CaseWhen;
            Array.Resize(ref all, all.Length + 1);
            all[all.Length - 1] = caseWhen;
            CaseWhen = all;
        }
    }

    /// <summary>
    /// case节点的一个WHEN THEN分支
    /// </summary>
    [Serializable]
    public class DBCaseWhen
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="defineId">所属case节点ID</param>
        public DBCaseWhen(DBItem boolDefineItem, DBItem valueDefineItem, string defineId)
        {
            BoolDefineItem = boolDefineItem;
            ValueDefineItem = valueDefineItem;
            // DefineId is stored as given and is not compared with the owning node's ItemId.
            DefineId = defineId;
        }

        /// <summary>所属case节点ID</summary>
        public string DefineId { get; set; }

        /// <summary>WHEN后的条件</summary>
        public DBItem BoolDefineItem { get; set; }

        /// <summary>THEN后的值,可为空</summary>
        public DBItem ValueDefineItem { get; set; }
    }
}
