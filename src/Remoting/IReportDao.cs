/*
 * Reads report data and abnormal-attendance tables for a CalculateCondition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// ReportDao 的数据访问接口
    /// </summary>
    public interface IReportDao
    {
        /// <summary>
        /// Both methods return void and hand back only a DataTable, so there is no status code to
        /// check.
        /// </summary>
        void GetAbnormal(CalculateCondition calculateCondition, out DataTable retDt);
        void GetReportData(CalculateCondition calculateCondition, out DataTable dataTable);
    }
}
