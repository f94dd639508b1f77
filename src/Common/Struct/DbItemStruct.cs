using System;
using Brilator.KMS.Common.Item;

namespace Brilator.KMS.Common.Struct
{
    /// <summary>
    /// 报表所用数据项
    /// </summary>
    [Serializable]
    public struct DbItemStruct
    {
        /// <summary>数据项</summary>
        public DBItem dbItem;
    }
}
