/*
 * Runs xUnit tests of the version DAO against a MySQL database that the shared DbFixture provides.
 * Most tests get a DAO from DaoManager.GetVersionDao, which also returns the executor that must
 * later be passed to Release_DbConnection. OnServer briefly replaces DaoManager's static
 * connection creator so a test can reach the bare server or another database. The tests cover
 * schema creation from the script, version reading, refusing an existing name, script error
 * handling and the busy lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Remoting;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the fixture and do not run in parallel, which matters
    /// because OnServer changes static state.
    /// </summary>
    [Collection("db")]
    public class VersionDaoTests
    {
        private readonly DbFixture fixture;

        public VersionDaoTests(DbFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// When database is null, no Database clause is added, so the DAO connects to the server
        /// without choosing a schema; the finally block restores the previous creator even when the
        /// job throws.
        /// </summary>
        private static T OnServer<T>(Func<IversionDao, T> job, string database = null)
        {
            ConnCreator saved = DaoManager.connCreator;
            DaoManager.connCreator = new MySqlCreator(DbFixture.ServerConnString + (database == null ? "" : ";Database=" + database));
            IversionDao dao;
            IExecuteSql ex = DaoManager.GetVersionDao(out dao);
            try
            {
                return job(dao);
            }
            finally
            {
                DaoManager.Release_DbConnection(ex);
                DaoManager.connCreator = saved;
            }
        }

        [Fact]
        public void CreateDataBaseMakesEverythingTheScriptCreates()
        {
            string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql.sql"));
            List<string> missing = new List<string>();
            DbExecute db = fixture.Open();
            // With Multiline, ^ matches at the start of every line, so only statements beginning a
            // line are counted, and names are captured as word characters only.
            foreach (Match m in Regex.Matches(script, @"^CREATE (TABLE|VIEW|PROCEDURE|TRIGGER) (\w+)", RegexOptions.Multiline))
            {
                string kind = m.Groups[1].Value;
                // Views are listed in information_schema.TABLES along with tables, so CREATE VIEW
                // V_X is checked with the same query as CREATE TABLE.
                string sql = kind == "PROCEDURE"
                    ? "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_NAME = '" + m.Groups[2].Value + "'"
                    : kind == "TRIGGER"
                    ? "SELECT TRIGGER_NAME FROM information_schema.TRIGGERS WHERE TRIGGER_SCHEMA = DATABASE() AND TRIGGER_NAME = '" + m.Groups[2].Value + "'"
                    : "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '" + m.Groups[2].Value + "'";
                IDataReader dr;
                db.ExcuteQuery(sql, out dr);
                // No row means the object is absent; names are collected so that one failure
                // reports every missing object at once.
                if (!dr.Read())
                {
                    missing.Add(m.Groups[2].Value);
                }
                dr.Close();
            }
            DaoManager.Release_DbConnection(db);
            Assert.Empty(missing);
        }

        [Fact]
        public void VersionIsReadFromTheScriptsRow()
        {
            IversionDao dao;
            IExecuteSql ex = DaoManager.GetVersionDao(out dao);
            bool hasVersion;
            long version;
            // Both calls return 0 on success, and the database built from the script is expected
            // to report version 1.
            Assert.Equal(0, dao.Admin_hasVersionTable(out hasVersion));
            Assert.Equal(0, dao.GetDbVersion(out version));
            DaoManager.Release_DbConnection(ex);
            Assert.True(hasVersion);
            Assert.Equal(1, version);
        }

        [Fact]
        public void DatabaseWithoutVersionTableHasNone()
        {
            // The extra database gets an _empty suffix and is dropped in finally, even when the
            // assertion fails.
            fixture.Sql("CREATE DATABASE " + fixture.DbName + "_empty");
            try
            {
                bool hasVersion = OnServer(dao =>
                {
                    bool has;
                    dao.Admin_hasVersionTable(out has);
                    return has;
                }, fixture.DbName + "_empty");
                Assert.False(hasVersion);
            }
            finally
            {
                fixture.Sql("DROP DATABASE " + fixture.DbName + "_empty");
            }
        }

        [Fact]
        public void SecondCreateOfTheSameNameIsRefused()
        {
            // The fixture's database already exists, so creating it again must throw with the
            // VersionDao_DBExists message.
            ApplicationException e = Assert.Throws<ApplicationException>(() => OnServer(dao => dao.CreateDataBase(fixture.DbName, "")));
            Assert.Equal(ResPub.VersionDao_DBExists, e.Message);
        }

        [Fact]
        public void ScriptRunsPastAFailingStatementAndReportsIt()
        {
            IversionDao dao;
            IExecuteSql ex = DaoManager.GetVersionDao(out dao);
            // The result -1 reports a failed statement, yet reading 5 back shows that the
            // statement after the failure still ran.
            Assert.Equal(-1, dao.ExcuteSqlScript(new string[] { "CREATE TABLE T_SCRIPT (ID INT)", "INSERT INTO NO_SUCH_TABLE VALUES (1)", "INSERT INTO T_SCRIPT VALUES (5)" }));
            IDataReader dr;
            ((DbExecute)ex).ExcuteQuery("SELECT ID FROM T_SCRIPT", out dr);
            Assert.True(dr.Read());
            Assert.Equal(5, Convert.ToInt32(dr[0]));
            dr.Close();
            DaoManager.Release_DbConnection(ex);
        }

        [Fact]
        public void BusyLockIsReported()
        {
            IversionDao dao;
            IExecuteSql ex = DaoManager.GetVersionDao(out dao);
            try
            {
                // With the lock at 1, Get_LockStatus throws Busy, and at 0 it returns normally;
                // the finally block clears the lock so it does not affect later tests.
                dao.Update_LockStatus(1);
                ApplicationException e = Assert.Throws<ApplicationException>(() => dao.Get_LockStatus());
                Assert.Equal(ResPub.VersionDao_Busy, e.Message);
                dao.Update_LockStatus(0);
                dao.Get_LockStatus();
            }
            finally
            {
                dao.Update_LockStatus(0);
                DaoManager.Release_DbConnection(ex);
            }
        }
    }
}
