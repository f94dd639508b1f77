using System.Collections.Generic;
using Brilator.KMS.Common.Info;

namespace Brilator.KMS.Common.DicInfo
{
    /// <summary>
    /// 报表设计的基础信息字典
    /// </summary>
    public static class DicBaseInfo
    {
        /// <summary>表信息 键 表ID</summary>
        public static Dictionary<string, DBTable> DicTableInfo = new Dictionary<string, DBTable>();
    }
}
