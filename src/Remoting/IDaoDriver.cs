/*
 * A factory that builds each DAO on an IExecuteSql supplied by the caller and hands it back
 * through an out parameter. Its methods return an int, whereas the DAO methods return a long. DAOs
 * created from one IExecuteSql instance are all given that same executor, with its StartTran,
 * CommitTran and RollbackTran.
 */
namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 数据访问对象的创建接口
    /// </summary>
    public interface IDaoDriver
    {
        int GetArrangeDao(out IArrangeDao arrangeDao, IExecuteSql iExecuteSql);
        int GetAttDao(out IAttDao attDao, IExecuteSql iExecuteSql);
        int GetCalculatedDao(out ICalculatedDao calDao, IExecuteSql iExecuteSql);
        int GetCommonDao(out ICommonDao commonDao, IExecuteSql iExecuteSql);
        int GetDevDao(out IDevDao devDao, IExecuteSql iExecuteSql);
        int GetEmployeeDao(out IEmployeeDao employeeDao, IExecuteSql iExecuteSql);
        int GetRcdDao(out IRcdDao rcdDao, IExecuteSql iExecuteSql);
        int GetReportDao(out IReportDao reportDao, IExecuteSql iExecuteSql);
        int GetReportDefineDao(out IReportDefineDao iReportDefineDao, IExecuteSql iExecuteSql);
        int GetRuleDao(out IRuleDao ruleDao, IExecuteSql iExecuteSql);
        int GetShiftDao(out IShiftDao shiftDao, IExecuteSql iExecuteSql);
        int GetSysLogDao(out ISysLogDao logDao, IExecuteSql iExecuteSql);
        /// <summary>
        /// The interface name IversionDao is spelled as declared, with a lowercase v.
        /// </summary>
        int GetVersionDao(out IversionDao versionDao, IExecuteSql iExecuteSql);
    }
}
