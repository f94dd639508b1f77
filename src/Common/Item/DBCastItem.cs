/*
 * Node that casts one child item to a target type held as a DBDataType, with an optional length.
 * The shorter constructor chains to the full one with a length of 0, which the property documents
 * as "no length given". The child can be any DBItem, so a cast may wrap a whole expression.
 */
using System;
using Brilator.KMS.Common.Info;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 类型转换节点:CAST(数据项 AS 类型(长度))
    /// </summary>
    [Serializable]
    public class DBCastItem : DBItem
    {
        /// <summary>
        /// 构造函数,不指定长度
        /// </summary>
        public DBCastItem(string itemId, string itemName, string dataType, DBItem defineItem, string defineType,
            DBDataType castParam)
            : this(itemId, itemName, dataType, defineItem, defineType, castParam, 0)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DBCastItem(string itemId, string itemName, string dataType, DBItem defineItem, string defineType,
            DBDataType castParam, int castTypeLength)
            : base(itemId, itemName, dataType, defineType)
        {
            DefineItem = defineItem;
            CastParam = castParam;
            CastTypeLength = castTypeLength;
        }

        /// <summary>被转换的数据项</summary>
        public DBItem DefineItem { get; set; }

        /// <summary>目标类型</summary>
        public DBDataType CastParam { get; set; }

        /// <summary>目标类型长度,0为不指定</summary>
        public int CastTypeLength { get; set; }
    }
}
