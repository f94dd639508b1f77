/*
 * Hands out data-access objects, one factory method per object type, each wrapping the caller's
 * IExecuteSql so that every object built here runs its SQL through that executor. A caller passes
 * an executor, receives the object through an out parameter and gets 0 back. No other code is ever
 * returned, so a failure shows up only as an ApplicationException carrying the shared ResPub
 * failure message. The class holds no state, so one instance can serve any number of calls in any
 * order.
 */
namespace Brilator.KMS.DAO.DBAccess {
    using Brilator.KMS.Remoting;
    using System;

    /// <summary>
    /// Nothing is cached: each call builds a fresh object, even when the same executor is passed
    /// again.
    /// </summary>
    public class DaoDriver : IDaoDriver {
        public int GetArrangeDao(out IArrangeDao arrangeDao, IExecuteSql iExecuteSql) {
            // The out parameter is set to null before the try block so it is assigned before
            // anything can throw. Every factory method below repeats this pattern.
            arrangeDao = null;
            try {
                arrangeDao = new ArrangeDao(iExecuteSql);
                return 0;
            } catch {
                // Any exception from the constructor is replaced by an ApplicationException with
                // only the shared message. The original exception is not attached, and the message
                // does not say which object type was being built.
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetAttDao(out IAttDao attDao, IExecuteSql iExecuteSql) {
            attDao = null;
            try {
                attDao = new AttDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetCalculatedDao(out ICalculatedDao calDao, IExecuteSql iExecuteSql) {
            calDao = null;
            try {
                calDao = new CalculatedDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetCommonDao(out ICommonDao commonDao, IExecuteSql iExecuteSql) {
            commonDao = null;
            try {
                commonDao = new CommonDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetDevDao(out IDevDao devDao, IExecuteSql iExecuteSql) {
            devDao = null;
            try {
                devDao = new DevDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetEmployeeDao(out IEmployeeDao employeeDao, IExecuteSql iExecuteSql) {
            employeeDao = null;
            try {
                employeeDao = new EmployeeDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetRcdDao(out IRcdDao rcdDao, IExecuteSql iExecuteSql) {
            rcdDao = null;
            try {
                rcdDao = new RcdDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetReportDao(out IReportDao reportDao, IExecuteSql iExecuteSql) {
            reportDao = null;
            try {
                reportDao = new ReportDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        /// <summary>
        /// This factory follows the same pattern, only under a different out parameter name, and it
        /// also gives a new instance on each call.
        /// </summary>
        public int GetReportDefineDao(out IReportDefineDao iReportDefineDao, IExecuteSql iExecuteSql) {
            iReportDefineDao = null;
            try {
                iReportDefineDao = new ReportDefineDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetRuleDao(out IRuleDao ruleDao, IExecuteSql iExecuteSql) {
            ruleDao = null;
            try {
                ruleDao = new RuleDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        public int GetShiftDao(out IShiftDao shiftDao, IExecuteSql iExecuteSql) {
            shiftDao = null;
            try {
                shiftDao = new ShiftDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        /// <summary>
        /// A log object that fails to construct reports the same generic message as the rest, not a
        /// log-specific one.
        /// </summary>
        public int GetSysLogDao(out ISysLogDao logDao, IExecuteSql iExecuteSql) {
            logDao = null;
            try {
                logDao = new SysLogDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }

        /// <summary>
        /// This is the last factory. IversionDao is the out type as declared, and a failure here is
        /// indistinguishable from a failure in any other factory.
        /// </summary>
        public int GetVersionDao(out IversionDao versionDao, IExecuteSql iExecuteSql) {
            versionDao = null;
            try {
                versionDao = new VersionDao(iExecuteSql);
                return 0;
            } catch {
                throw new ApplicationException(ResPub.DaoDriver_GetDao_Fail);
            }
        }
    }
}
