using System;

namespace Brilator.KMS.Common.Report
{
    /// <summary>
    /// 报表条件
    /// </summary>
    [Serializable]
    public class ReportInfoWhere
    {
        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>数据项ID</summary>
        public string DefineId { get; set; }

        /// <summary>计算符ID</summary>
        public string CalId { get; set; }

        /// <summary>比较值</summary>
        public string CalValue { get; set; }

        /// <summary>连接符ID</summary>
        public string JoinId { get; set; }

        /// <summary>顺序</summary>
        public int Seq { get; set; }

        /// <summary>是否有左括号</summary>
        public int HasLeftBra { get; set; }

        /// <summary>是否有右括号</summary>
        public int HasRightBra { get; set; }

        /// <summary>父数据项ID</summary>
        public string ParentItemID { get; set; }

        /// <summary>父比较值</summary>
        public string CalValueparentID { get; set; }
    }

    /// <summary>
    /// 报表表间连接关系
    /// </summary>
    [Serializable]
    public class ReportTableJoin
    {
        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>表关联关系ID</summary>
        public string TableRelationId { get; set; }

        /// <summary>显示方式</summary>
        public int ShowStyle { get; set; }
    }
}
