using System;
using System.Data;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Xunit;

// Every collection gets its own database, and DaoManager.connCreator is static: collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// A MariaDB database made by the library's own VersionDao.CreateDataBase under a fresh name, one per test
    /// collection (an area of jobs derives its own fixture and collection, so that its rows stand alone);
    /// KMS_MYSQL gives the server's connection string. DaoManager.connCreator then points at that database.
    /// </summary>
    public class DbFixture : IDisposable
    {
        /// <summary>
        /// There is no Database part here, so the first connection reaches the server level, where
        /// CreateDataBase can run.
        /// </summary>
        public static readonly string ServerConnString = Environment.GetEnvironmentVariable("KMS_MYSQL")
            ?? "Server=127.0.0.1;Uid=kms;Pwd=kms;SslMode=None;CharSet=utf8";

        /// <summary>
        /// Minute-and-second stamp plus a number below 1000, e.g. "kms_test_1210083000_417".
        /// Fixtures built in the same second differ only by that number.
        /// </summary>
        public readonly string DbName = "kms_test_" + DateTime.Now.ToString("MMddHHmmss") + "_" + new Random().Next(1000);
        public readonly string ConnString;

        public DbFixture()
        {
            // The test database does not exist yet, so the static creator first points at the bare
            // server.
            DaoManager.connCreator = new MySqlCreator(ServerConnString);
            IversionDao versionDao;
            IExecuteSql ex = DaoManager.GetVersionDao(out versionDao);
            try
            {
                versionDao.CreateDataBase(DbName, "");
            }
            finally
            {
                // The connection goes back even when creation throws.
                DaoManager.Release_DbConnection(ex);
            }
            ConnString = ServerConnString + ";Database=" + DbName;
            // From here on, every DaoManager call in the running collection reaches this database,
            // until the next collection's fixture repoints it.
            DaoManager.connCreator = new MySqlCreator(ConnString);
        }

        /// <summary>
        /// A connection to the test database, as DaoManager hands it to a DAO.
        /// </summary>
        public DbExecute Open()
        {
            return (DbExecute)DaoManager.GetExecuteSql();
        }

        /// <summary>
        /// Runs statements that put a test's rows in.
        /// </summary>
        public void Sql(params string[] statements)
        {
            DbExecute db = Open();
            try
            {
                foreach (string s in statements)
                {
                    db.ExecuteNonQuery(s, null);
                }
            }
            finally
            {
                DaoManager.Release_DbConnection(db);
            }
        }

        /// <summary>
        /// The first value a query gives (null when it gives no row), for checks of what a job stored.
        /// </summary>
        public object Scalar(string sql)
        {
            DbExecute db = Open();
            try
            {
                IDataReader dr;
                db.ExcuteQuery(sql, out dr);
                object value = dr.Read() ? dr[0] : null;
                dr.Close();
                return value;
            }
            finally
            {
                DaoManager.Release_DbConnection(db);
            }
        }

        /// <summary>
        /// A punch of the employee with this code, saved by Rcd_Add; its CARDID.
        /// </summary>
        public static long Punch(string code, DateTime time)
        {
            // This method is static: it writes to whatever DaoManager.connCreator points at last.
            IRcdDao rcdDao;
            bool isNew;
            IExecuteSql ex = DaoManager.GetRcdDao(out rcdDao);
            long id = rcdDao.Rcd_Add(new RcdInfo { EmployeeCode = code, RcdTime = time, DevID = 1 }, false, new AdminInfo(), out isNew);
            DaoManager.Release_DbConnection(ex);
            return id;
        }

        public void Dispose()
        {
            // This goes through the server string on its own connection rather than DaoManager,
            // whose creator names the database being dropped.
            DbExecute server = new DbExecute(new MySqlCreator(ServerConnString).CreateConnection());
            server.ExecuteNonQuery("DROP DATABASE " + DbName, null);
            server.GetConn().Close();
        }
    }

    /// <summary>
    /// EmployeeDaoTests and ExecuteLayerTests share this one database, so their tables and rows
    /// meet.
    /// </summary>
    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }
}
