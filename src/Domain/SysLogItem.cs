/*
 * System log data: an entry with time, type, detail text and two spare string fields, plus the
 * filter that Log_Query takes.
 */
using System;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 系统日志类型
    /// </summary>
    public enum SysLogType : short
    {
        /// <summary>所有类型（查询用）</summary>
        LOGTYPE_ALL = 0
    }

    /// <summary>
    /// 系统日志
    /// </summary>
    [Serializable]
    public class SysLogItem
    {
        public long LogID { get; set; }
        public DateTime LogTime { get; set; }
        public SysLogType LogType { get; set; }
        public string LogDetail { get; set; }
        public string Reserved1 { get; set; }
        public string Reserved2 { get; set; }
    }

    /// <summary>
    /// 系统日志查询条件
    /// </summary>
    [Serializable]
    public class SysLogFilter
    {
        /// <summary>
        /// A default-constructed filter has LogType 0, which is LOGTYPE_ALL, and DateTime.MinValue
        /// for both bounds.
        /// </summary>
        public SysLogType LogType { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
