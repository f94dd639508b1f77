/*
 * DaoManager hands out data access objects through static methods. Each Get*Dao method creates a
 * fresh connection from the static connCreator and wraps it in a DbExecute. It then asks the
 * shared driver to build the requested DAO bound to that executor, and returns the executor so the
 * caller can later release its connection with Release_DbConnection. connCreator must be assigned
 * before any of these calls. A private path can instead load the driver by reflection from an
 * assembly in the application folder, throwing ApplicationException when the loaded object is not
 * an IDaoDriver.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <remarks>DaoManager</remarks>
    /// <created>2014年7月28日</created> 
    public class DaoManager
    {

        /********************************************负责初始化数据库访问部分****************************************************/
        public static ConnCreator connCreator = null;

        /// <summary>
        /// Backing field shared by the daoDriver property and GetDaoDriver; once set, the same
        /// driver instance serves every later call.
        /// </summary>
        private static IDaoDriver _daoDriver;

        public static IDaoDriver daoDriver
        {
            get
            {
                // Lazy creation here builds DaoDriver directly with new, not through the
                // reflection path in Initialize.
                if (_daoDriver == null)
                {
                    _daoDriver = new DaoDriver();
                }
                return _daoDriver;
            }
        }

        private static int GetDaoDriver(out IDaoDriver daoDriver)
        {
            int success = 0;
            daoDriver = null;
            // Reflection loading runs only when no driver exists yet; InitDaoDriver either returns
            // 0 or throws, so success is always 0 whenever this method returns.
            if (_daoDriver == null)
            {
                //初始化
                success = InitDaoDriver(out _daoDriver, false);
            }
            daoDriver = _daoDriver;
            return success;//若返回success不为0:未正确加载元数据访问模块
        }

        /**********************************业务访问****************************************/
        public static IExecuteSql GetArrangeDao(out IArrangeDao iArrangeDao)
        {
            // Every Get*Dao method follows this pattern: the DAO and the returned executor share
            // one new connection, so the caller keeps the executor to release that connection when
            // finished.
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetArrangeDao(out iArrangeDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetAttDao(out IAttDao iAttDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetAttDao(out iAttDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetCalculatedDao(out ICalculatedDao iCalculatedDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetCalculatedDao(out iCalculatedDao, iExecuteSql);
            return iExecuteSql;
        }

        public static IExecuteSql GetCommonDao(out ICommonDao iCommonDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetCommonDao(out iCommonDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetDevDao(out IDevDao iDevDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetDevDao(out iDevDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetEmployeeDao(out IEmployeeDao iemployeeDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetEmployeeDao(out iemployeeDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetRcdDao(out IRcdDao iRcdDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetRcdDao(out iRcdDao, iExecuteSql);
            return iExecuteSql;
        }

        public static IExecuteSql GetShiftDao(out IShiftDao iShiftDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetShiftDao(out iShiftDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetSysLogDao(out ISysLogDao iSysLogDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetSysLogDao(out iSysLogDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetRuleDao(out IRuleDao iRuleDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetRuleDao(out iRuleDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetVersionDao(out IversionDao iVersionDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetVersionDao(out iVersionDao, iExecuteSql);
            return iExecuteSql;
        }
        public static IExecuteSql GetReportDao(out IReportDao iReportDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetReportDao(out iReportDao, iExecuteSql);
            return iExecuteSql;
        }

        public static IExecuteSql GetReportDefineDao(out IReportDefineDao iReportDefineDao)
        {
            IExecuteSql iExecuteSql = GetExecuteSql();
            daoDriver.GetReportDefineDao(out iReportDefineDao, iExecuteSql);
            return iExecuteSql;
        }

        public static IExecuteSql GetExecuteSql()
        {
            // connCreator is a static field defaulting to null, so calling this before it is
            // assigned throws NullReferenceException.
            System.Data.IDbConnection iDbConnection = connCreator.CreateConnection();
            IExecuteSql iExecuteSql = new DbExecute(iDbConnection);
            return iExecuteSql;
        }

        /*****************************************************service 释放连接***************************************************/
        public static void Release_DbConnection(IExecuteSql iExecuteSql)
        {
            //一般数据库连接池会自动管理连接对象
            //调用IDbConnection.Close()实际只是将连接对象归还给连接池
            //而调用IDbConnection.Dispose()才会真正地关闭数据库连接
            iExecuteSql.GetConn().Close();
        }

        /*****连接测试********/
        public static void DBConnectionTest(ConnCreator connCreator)
        {
            // Uses the creator passed in rather than the static field; any failure in
            // CreateConnection propagates to the caller, and reaching Close means a connection
            // could be created.
            System.Data.IDbConnection iDbConnection = connCreator.CreateConnection();
            iDbConnection.Close();
        }

        private static int InitDaoDriver(out IDaoDriver daoDriver, bool pooling)
        {
            int success = 0;
            daoDriver = null;
            success = Initialize(ref daoDriver, pooling);
            // A nonzero result means the created object was null or not an IDaoDriver; the out
            // value is reset to null and an exception with the resource message is thrown, so the
            // method only ever returns 0.
            if (success != 0)
            {
                daoDriver = null;
                throw new ApplicationException(ResPub.DaoManager_Init_error);
            }
            return 0;
        }

        private static int Initialize( ref IDaoDriver daoDriver,bool pooling)
        {
            // The path is the executable's folder plus a fixed DLL name; if the file is missing,
            // LoadFrom throws and this exception is not turned into the -1 result.
            Assembly ass = Assembly.LoadFrom(Application.StartupPath + "\\Brilator.KMS.DAO.dll");
            // GetType returns null when the type is absent, and Activator.CreateInstance then
            // throws ArgumentNullException instead of reaching the -1 checks.
            Type type = ass.GetType("Brilator.KMS.DAO.DBAccess.DaoDriver");
            object _obj = Activator.CreateInstance(type);
            if (_obj == null)
            {
                //实例化失败
                return -1;
            }
            // This check rejects a type that exists and can be instantiated but does not implement
            // IDaoDriver.
            if (!(_obj is IDaoDriver))
            {
                //实例化失败
                return -1;
            }
            daoDriver = _obj as IDaoDriver;
            return 0;

        }
    }
}
