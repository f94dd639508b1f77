/*
 * Creates the database named by KMS_EXAMPLE_DB when it is missing, then reconnects to that
 * database, prints its version, adds one employee to the unclassed branch and lists that branch's
 * employees. DaoManager.connCreator is static shared state, so it must be set before each
 * GetXxxDao call that should use it. Each GetXxxDao call returns an IExecuteSql alongside the DAO,
 * and that handle is what Release_DbConnection takes back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Brilator.KMS.DAO;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.Example
{
    /// <summary>
    /// The library's caller in a few lines: make the database when it is missing, print its version, use a DAO.
    /// KMS_MYSQL is the server's connection string (no database); KMS_EXAMPLE_DB names the database (kms_example).
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Passing false means no byte-order mark is written, so the UTF-8 output of the
            // Chinese employee name starts with the text itself.
            Console.OutputEncoding = new UTF8Encoding(false);
            // The fallback string has no Database key, so this first connection is made at server
            // level, where a database can be created before it exists.
            string server = Environment.GetEnvironmentVariable("KMS_MYSQL") ?? "Server=127.0.0.1;Uid=kms;Pwd=kms;SslMode=None;CharSet=utf8";
            string dbName = Environment.GetEnvironmentVariable("KMS_EXAMPLE_DB") ?? "kms_example";

            DaoManager.connCreator = new MySqlCreator(server);
            IversionDao versionDao;
            IExecuteSql ex = DaoManager.GetVersionDao(out versionDao);
            try
            {
                // When the database already exists, the failure arrives as an ApplicationException
                // whose message equals ResPub.VersionDao_DBExists and is handled below. Any other
                // exception leaves Main, after the finally block has released the connection.
                versionDao.CreateDataBase(dbName, "");
                Console.WriteLine("created database " + dbName);
            }
            catch (ApplicationException e) when (e.Message == ResPub.VersionDao_DBExists)
            {
                Console.WriteLine("database " + dbName + " is there already");
            }
            finally
            {
                // Runs on success, on the handled exists case and on any other exception alike.
                DaoManager.Release_DbConnection(ex);
            }

            // Swapping the creator points every DAO obtained afterwards at the named database.
            // With the defaults, the string ends in ";CharSet=utf8;Database=kms_example".
            DaoManager.connCreator = new MySqlCreator(server + ";Database=" + dbName);
            ex = DaoManager.GetVersionDao(out versionDao);
            long version;
            // Only the out value is used; the method's return value is not read.
            versionDao.GetDbVersion(out version);
            DaoManager.Release_DbConnection(ex);
            Console.WriteLine("database version " + version);

            IEmployeeDao employeeDao;
            ex = DaoManager.GetEmployeeDao(out employeeDao);
            try
            {
                // The code is the current time as HHmmss, so a run at 14:03:27 adds code "140327"
                // and runs in different seconds give different codes.
                EmployeeInfo employee = new EmployeeInfo { EmployeeCode = DateTime.Now.ToString("HHmmss"), EmployeeName = "示例员工", BrchID = BranchInfo.UNCLASSED_ID, IsCheck = true };
                employeeDao.Employee_Add(employee);
                Console.WriteLine("added employee " + employee.EmployeeCode + " with id " + employee.EmployeeID);

                List<EmployeeInfo> list;
                // The list comes back through the out parameter and is printed below, so it will
                // include the employee just added.
                employeeDao.Employee_GetByBrchID(BranchInfo.UNCLASSED_ID, true, false, false, out list, null);
                Console.WriteLine(list.Count + " employee(s) in branch " + BranchInfo.UNCLASSED_ID + ":");
                foreach (EmployeeInfo e in list)
                {
                    Console.WriteLine("  " + e.EmployeeCode + " " + e.EmployeeName + " (" + e.BranchName + ")");
                }
            }
            finally
            {
                DaoManager.Release_DbConnection(ex);
            }
            // Reaching this line means every step succeeded; failures leave Main as exceptions
            // instead of returning a code.
            return 0;
        }
    }
}
