/*
 * Leaf node that holds a literal. The value is always kept as a string, and ConstantType records
 * whether it is meant as a number, so any conversion is left to whoever reads the node.
 */
using System;

namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 常数节点
    /// </summary>
    [Serializable]
    public class DBConstantItem : DBItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="constantType">常数类型(KQZ_DZ_EXPRESS_CONSTANT.CONSTANTTYPE)</param>
        public DBConstantItem(string itemId, string itemName, string dataType, string constantValue, string constantType, string defineType)
            : base(itemId, itemName, dataType, defineType)
        {
            ConstantValue = constantValue;
            ConstantType = constantType;
        }

        /// <summary>常数值</summary>
        public string ConstantValue { get; set; }

        /// <summary>常数类型,AllItemType.ConstantNumber为数字</summary>
        public string ConstantType { get; set; }
    }
}
