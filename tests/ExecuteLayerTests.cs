/*
 * Integration tests for the DbExecute layer, run against a live database shared through the "db"
 * collection fixture. The constructor opens a connection from the fixture, makes sure table T_EXEC
 * exists and empties it, and Dispose closes that connection. The tests cover a parameterised
 * insert read back through a data reader, stored procedures called by name or through an EXECUTE
 * statement, rollback of an open transaction, the message a failed statement surfaces with, and
 * the SQL that GetCastByColumnAndType builds for each DATE_TYPE.
 */
using System;
using System.Data;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// Sharing the "db" collection makes xUnit run these tests one after another with a single
    /// DbFixture, which they need because they all clear and refill the same table.
    /// </summary>
    [Collection("db")]
    public class ExecuteLayerTests : IDisposable
    {
        private readonly DbExecute db;

        public ExecuteLayerTests(DbFixture fixture)
        {
            db = fixture.Open();
            db.ExecuteUpdateDB("CREATE TABLE IF NOT EXISTS T_EXEC (ID BIGINT PRIMARY KEY, NAME VARCHAR(50), WHEN_AT DATETIME)");
            // The DELETE runs for every test instance, so rows left by one test never change
            // another test's counts.
            db.ExecuteNonQuery("DELETE FROM T_EXEC", null);
        }

        public void Dispose()
        {
            db.GetConn().Close();
        }

        /// <summary>
        /// The count goes through Convert.ToInt64, so the comparison does not depend on which boxed
        /// numeric type the reader returns, and the reader is closed before the connection is used
        /// again.
        /// </summary>
        private long Count()
        {
            IDataReader dr;
            db.ExcuteQuery("SELECT COUNT(*) FROM T_EXEC", out dr);
            dr.Read();
            long n = Convert.ToInt64(dr[0]);
            dr.Close();
            return n;
        }

        [Fact]
        public void StatementWithFbParametersIsReadBack()
        {
            FbParameter[] param = new FbParameter[3];
            param[0] = new FbParameter("@ID", FbDbType.BigInt) { Value = 7L };
            param[1] = new FbParameter("@NAME", FbDbType.VarChar) { Value = "张三" };
            param[2] = new FbParameter("@WHEN_AT", FbDbType.TimeStamp) { Value = new DateTime(2026, 12, 10, 8, 30, 0) };
            // The test expects ExecuteNonQuery to return 0 after a successful insert, not the
            // affected row count of 1.
            Assert.Equal(0, db.ExecuteNonQuery("INSERT INTO T_EXEC (ID, NAME, WHEN_AT) VALUES (@ID, @NAME, @WHEN_AT)", param));

            IDataReader dr;
            db.ExcuteQuery("SELECT ID, NAME, WHEN_AT FROM T_EXEC", out dr);
            Assert.True(dr.Read());
            Assert.Equal(7L, Convert.ToInt64(dr["ID"]));
            Assert.Equal("张三", dr["NAME"]);
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0), dr["WHEN_AT"]);
            // A second Read returning false proves that exactly one row was written.
            Assert.False(dr.Read());
            dr.Close();
        }

        [Fact]
        public void StoredProcedureReturnsItsOutputParameter()
        {
            db.ExecuteUpdateDB("DROP PROCEDURE IF EXISTS PRO_TEST_DOUBLE");
            db.ExecuteUpdateDB("CREATE PROCEDURE PRO_TEST_DOUBLE(IN IVALUE INT, OUT RESULT INT) BEGIN SET RESULT = IVALUE * 2; END");
            FbParameter[] param = new FbParameter[2];
            param[0] = new FbParameter("@IVALUE", FbDbType.Integer) { Value = 21 };
            // The output parameter starts with no value, and the test expects ExecuteScalar to
            // return it once the procedure has doubled 21 into 42.
            param[1] = new FbParameter("@RESULT", FbDbType.Integer) { Direction = ParameterDirection.Output };
            Assert.Equal(42L, Convert.ToInt64(db.ExecuteScalar("PRO_TEST_DOUBLE", param)));
        }

        [Fact]
        public void ExecuteStatementAndDoubleParameterRun()
        {
            db.ExecuteUpdateDB("DROP PROCEDURE IF EXISTS PRO_TEST_ADD");
            db.ExecuteUpdateDB("CREATE PROCEDURE PRO_TEST_ADD(IN IID BIGINT, IN INAME VARCHAR(50)) BEGIN INSERT INTO T_EXEC (ID, NAME) VALUES (IID, INAME); END");
            // @NAME is bound as a Double holding 2.5, and the concatenated result below shows the
            // column holds the text "2.5".
            Assert.Equal(0, db.ExecuteNonQuery("EXECUTE PRO_TEST_ADD(@ID, @NAME)", new FbParameter("@ID", FbDbType.BigInt) { Value = 1L },
                new FbParameter("@NAME", FbDbType.Double) { Value = 2.5 }));
            db.ExecuteUpdateDB("EXECUTE PRO_TEST_ADD(2, 'b')");
            IDataReader dr;
            // GROUP_CONCAT ordered by ID folds both rows into one string, so rows 1 and 2 give
            // "2.5,b".
            db.ExcuteQuery("SELECT GROUP_CONCAT(NAME ORDER BY ID) FROM T_EXEC", out dr);
            dr.Read();
            Assert.Equal("2.5,b", dr[0]);
            dr.Close();
        }

        [Fact]
        public void RolledBackTransactionLeavesNothing()
        {
            // Count runs inside the open transaction on the same connection, so it sees the
            // uncommitted row (1) before the rollback and none (0) after it.
            db.StartTran();
            db.ExecuteNonQuery("INSERT INTO T_EXEC (ID, NAME) VALUES (1, 'a')", null);
            Assert.Equal(1L, Count());
            db.RollbackTran();
            Assert.Equal(0L, Count());
        }

        [Fact]
        public void FailedStatementIsReportedAsDbError()
        {
            // A statement on a missing table is expected to surface as an ApplicationException
            // carrying the ResPub.AttDao_DB_Error message, not as the driver's own exception.
            ApplicationException e = Assert.Throws<ApplicationException>(() => db.ExecuteNonQuery("INSERT INTO NO_SUCH_TABLE VALUES (1)", null));
            Assert.Equal(ResPub.AttDao_DB_Error, e.Message);
        }

        [Theory]
        [InlineData(DATE_TYPE.BIGINT, "0042", "42")]
        [InlineData(DATE_TYPE.CHAR, "0042", "0042")]
        [InlineData(DATE_TYPE.DATE, "2026-12-10 08:30:00", "2026-12-10 00:00:00")]
        [InlineData(DATE_TYPE.DATETIME, "2026-12-10 08:30:00", "2026-12-10 08:30:00")]
        public void CastOfEachDateTypeRunsOnMariaDb(DATE_TYPE type, string value, string expected)
        {
            IDataReader dr;
            // The cast is applied to column C of a one-row derived table. DATE drops the time, so
            // 08:30:00 becomes 00:00:00, BIGINT turns "0042" into 42, and CHAR keeps the leading
            // zeros.
            db.ExcuteQuery(string.Format("SELECT {0} AS V FROM (SELECT '{1}' AS C) T", db.GetCastByColumnAndType("T.C", type), value), out dr);
            Assert.True(dr.Read());
            object v = dr["V"];
            dr.Close();
            // DateTime results are formatted to the second so they can be compared with the
            // expected strings, and every other type goes through Convert.ToString.
            Assert.Equal(expected, v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v));
        }
    }
}
