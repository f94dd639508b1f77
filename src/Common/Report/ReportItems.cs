/*
 * Small serializable records that tie a report to a data item through the pair ReportId and
 * DefineId. The constructors store their arguments unchanged and validate nothing.
 */
using System;

namespace Brilator.KMS.Common.Report
{
    /// <summary>
    /// 报表数据项
    /// </summary>
    [Serializable]
    public class ReportItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportItem(string reportId, string defineId, string sequence)
        {
            ReportId = reportId;
            DefineId = defineId;
            // Sequence is a string, so comparing two values as text puts "10" before "2". Numeric
            // ordering needs a conversion first.
            Sequence = sequence;
        }

        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>数据项ID</summary>
        public string DefineId { get; set; }

        /// <summary>顺序</summary>
        public string Sequence { get; set; }
    }

    /// <summary>
    /// 报表基础列
    /// </summary>
    [Serializable]
    public class ReportBaseCol
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportBaseCol(string reportId, string defineId)
        {
            // A base column carries no extra data beyond the report/item pair.
            ReportId = reportId;
            DefineId = defineId;
        }

        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>数据项ID</summary>
        public string DefineId { get; set; }
    }

    /// <summary>
    /// 报表横转纵列(非基础列)
    /// </summary>
    [Serializable]
    public class ReportHol
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportHol(string reportId, string defineId)
        {
            // Has the same shape as ReportBaseCol; only the list it sits in, HtoLColumns, sets it
            // apart.
            ReportId = reportId;
            DefineId = defineId;
        }

        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>数据项ID</summary>
        public string DefineId { get; set; }
    }

    /// <summary>
    /// 报表内容列
    /// </summary>
    [Serializable]
    public class ReportContent
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportContent(string reportId, string defineId, string splitValue)
        {
            ReportId = reportId;
            DefineId = defineId;
            // SplitValue is the only field that makes a content column differ from the other
            // column records.
            SplitValue = splitValue;
        }

        /// <summary>报表ID</summary>
        public string ReportId { get; set; }

        /// <summary>数据项ID</summary>
        public string DefineId { get; set; }

        /// <summary>分隔值</summary>
        public string SplitValue { get; set; }
    }
}
