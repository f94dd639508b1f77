/*
 * Gathers a complete report definition: its identifying fields, ordered data items, conditions,
 * three kinds of columns, table joins, data-item structures, condition table IDs and the generated
 * SQL. The entries point back to the report and to their data items through ReportId and DefineId
 * strings, not object references.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Common.Struct;

namespace Brilator.KMS.Common.Report
{
    /// <summary>
    /// 报表定义：报表基本信息及其数据项、条件、列、表连接
    /// </summary>
    [Serializable]
    public class ReportInfo
    {
        /// <summary>
        /// 构造函数,创建所有集合
        /// </summary>
        public ReportInfo()
        {
            // Every collection is created here, so callers can add to them at once. ReportSql and
            // the other string fields stay null until they are set.
            ListID = new List<ReportItem>();
            ListReportInfoWhere = new List<ReportInfoWhere>();
            BaseColumns = new List<ReportBaseCol>();
            HtoLColumns = new List<ReportHol>();
            ContentColumns = new List<ReportContent>();
            ListTableJoin = new List<ReportTableJoin>();
            ListDbItemStruct = new List<DbItemStruct>();
            listTables = new List<string>();
        }

        /// <summary>报表ID</summary>
        public string ReportID { get; set; }

        /// <summary>报表名称</summary>
        public string ReportName { get; set; }

        /// <summary>备注</summary>
        public string Comment { get; set; }

        /// <summary>是否显示星期</summary>
        public bool IsShowWeek { get; set; }

        /// <summary>起始日</summary>
        public short StartDay { get; set; }

        /// <summary>显示方式</summary>
        public bool ShowStyle { get; set; }

        /// <summary>报表数据项</summary>
        public List<ReportItem> ListID { get; set; }

        /// <summary>报表条件</summary>
        public List<ReportInfoWhere> ListReportInfoWhere { get; set; }

        /// <summary>基础列</summary>
        public List<ReportBaseCol> BaseColumns { get; set; }

        /// <summary>横转纵列(非基础列)</summary>
        public List<ReportHol> HtoLColumns { get; set; }

        /// <summary>内容列</summary>
        public List<ReportContent> ContentColumns { get; set; }

        /// <summary>表间连接关系</summary>
        public List<ReportTableJoin> ListTableJoin { get; set; }

        /// <summary>报表所用数据项</summary>
        public List<DbItemStruct> ListDbItemStruct { get; set; }

        /// <summary>条件所用表的ID</summary>
        public List<string> listTables { get; set; }

        /// <summary>报表查询sql</summary>
        public string ReportSql { get; set; }
    }
}
