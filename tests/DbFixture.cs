using System;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.DAO.DBAccess;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// One MariaDB database per test run, named afresh; KMS_MYSQL gives the server's connection string.
    /// </summary>
    public class DbFixture : IDisposable
    {
        public static readonly string ServerConnString = Environment.GetEnvironmentVariable("KMS_MYSQL")
            ?? "Server=127.0.0.1;Uid=kms;Pwd=kms;SslMode=None;CharSet=utf8";

        public readonly string DbName = "kms_test_" + DateTime.Now.ToString("MMddHHmmss") + "_" + new Random().Next(1000);
        public readonly string ConnString;

        public DbFixture()
        {
            DbExecute server = new DbExecute(new MySqlCreator(ServerConnString).CreateConnection());
            server.ExecuteNonQuery("CREATE DATABASE " + DbName + " DEFAULT CHARACTER SET UTF8", null);
            server.GetConn().Close();
            ConnString = ServerConnString + ";Database=" + DbName;
        }

        public DbExecute Open()
        {
            return new DbExecute(new MySqlCreator(ConnString).CreateConnection());
        }

        public void Dispose()
        {
            DbExecute server = new DbExecute(new MySqlCreator(ServerConnString).CreateConnection());
            server.ExecuteNonQuery("DROP DATABASE " + DbName, null);
            server.GetConn().Close();
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture>
    {
    }
}
