/*
 * Abstract base of every expression-tree node. Subclasses pass the four shared fields through the
 * protected constructor. DefineType tells which kind of node an instance is, and the child
 * references held by subclasses form the tree.
 */
using System;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 数据项(表达式树节点)基类
    /// </summary>
    [Serializable]
    public abstract class DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected DBItem(string itemId, string itemName, string dataType, string defineType)
        {
            ItemId = itemId;
            ItemName = itemName;
            DataType = dataType;
            DefineType = defineType;
        }

        /// <summary>数据项ID</summary>
        public string ItemId { get; set; }

        /// <summary>数据项名称</summary>
        public string ItemName { get; set; }

        /// <summary>数据类型</summary>
        public string DataType { get; set; }

        /// <summary>数据项类型,取值见AllItemType</summary>
        public string DefineType { get; set; }
    }
}
