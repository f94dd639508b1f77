/*
 * Holds a provider-specific database type as a plain object so columns and casts can carry it in
 * serializable form.
 */
using System;

namespace Brilator.KMS.Common.Info
{
    /// <summary>
    /// 数据类型,保存执行类GetDbDataTypeByNumber返回的数据库类型(如FbDbType)
    /// </summary>
    [Serializable]
    public class DBDataType
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBDataType(object dataType)
        {
            DataType = dataType;
        }

        /// <summary>数据库类型</summary>
        public object DataType { get; set; }
    }
}
