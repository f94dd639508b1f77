/*
 * Binary arithmetic node that applies an operator from the DBExpressCalcuted catalog to a left and
 * a right DBItem. Because either side can itself be an arithmetic node, (a+b)*c becomes a node
 * whose left item is the a+b node.
 */
using System;
using Brilator.KMS.Common.ReportDefine;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 高级算术运算节点:左项 运算符 右项
    /// </summary>
    [Serializable]
    public class DBExpressCalcutedItem : DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBExpressCalcutedItem(string itemId, string itemName, string dataType, DBExpressCalcuted expressCalcuted,
            DBItem leftItem, DBItem rightItem, string defineType)
            : base(itemId, itemName, dataType, defineType)
        {
            ExpressCalcuted = expressCalcuted;
            LeftItem = leftItem;
            RightItem = rightItem;
        }

        /// <summary>运算符</summary>
        public DBExpressCalcuted ExpressCalcuted { get; set; }

        /// <summary>左项</summary>
        public DBItem LeftItem { get; set; }

        /// <summary>右项</summary>
        public DBItem RightItem { get; set; }
    }
}
