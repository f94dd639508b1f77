/*
 * Adds, queries and clears the system log.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// SysLogDao 的数据访问接口
    /// </summary>
    public interface ISysLogDao
    {
        long Log_Add(SysLogItem logObj);
        long Log_Query(SysLogFilter logFilter, out List<SysLogItem> listLog);
        long Log_Clear();
    }
}
