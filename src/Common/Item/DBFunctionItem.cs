/*
 * Node that applies one catalog DBFunction to a single argument item. The argument can be any
 * DBItem subtree, and the node holds exactly one argument.
 */
using System;
using Brilator.KMS.Common.ReportDefine;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 函数节点:函数(参数数据项)
    /// </summary>
    [Serializable]
    public class DBFunctionItem : DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBFunctionItem(string itemId, string itemName, string dataType, DBFunction function,
            DBItem functionItem, string defineType)
            : base(itemId, itemName, dataType, defineType)
        {
            DBFuncitonInfo = function;
            FunctionItem = functionItem;
        }

        /// <summary>函数</summary>
        public DBFunction DBFuncitonInfo { get; set; }

        /// <summary>参数数据项</summary>
        public DBItem FunctionItem { get; set; }
    }
}
